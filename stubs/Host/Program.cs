// Starts the stand-in host (see BlazorWebViewHost) and prints the address it serves the app on.
using WebViewHost;

var app = BlazorWebViewHost.Create(args);
await app.StartAsync();
Console.WriteLine($"The app is served at {app.Urls.First()}/");
await app.WaitForShutdownAsync();
