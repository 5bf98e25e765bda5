// Stands in for the XAML namespace declaration of .NET MAUI Blazor Hybrid
// (Microsoft.AspNetCore.Components.WebView.Maui): BlazorWebView and RootComponent are reached
// through the MAUI xmlns, so MainPage.xaml names them without a prefix.
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui", "Microsoft.AspNetCore.Components.WebView.Maui")]
