// Global functions that Services/JsRuntimeService and Services/WebView2CommunicationService call.
window.getUserAgent = () => navigator.userAgent;

// Messages to and from the desktop host go through the WebView2 channel (window.chrome.webview).
window.sendMessageToWebView = (type, payload) => window.chrome.webview.postMessage({ type, payload });
window.registerWebViewMessageHandler = dotNetRef =>
    window.chrome.webview.addEventListener('message', e =>
        dotNetRef.invokeMethodAsync('ReceiveMessage', e.data.type, e.data.payload ?? null));

window.jsObjectHelper = {
    // target true opens the link in a new window, false in this one.
    OpenExternalLink: (url, target) => window.open(url, target ? '_blank' : '_self')
};

// Keeps the chosen culture under the key the culture stand-in reads.
window.BlazorCulture = {
    get: () => localStorage.getItem('BlazorCulture'),
    set: value => localStorage.setItem('BlazorCulture', value)
};
