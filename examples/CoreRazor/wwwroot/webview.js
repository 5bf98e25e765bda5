// Stands in for the WebView2 host of the example page: a browser has no window.chrome.webview, so
// this one hands every posted message straight back to the page's "message" listeners (an echo).
(function () {
    window.chrome = window.chrome || {};
    if (window.chrome.webview) return;
    const listeners = [];
    window.chrome.webview = {
        postMessage: function (message) {
            console.log("webview stand-in received", message);
            setTimeout(() => listeners.forEach(l => l({ data: message })), 0);
        },
        addEventListener: function (name, listener) {
            if (name === "message") listeners.push(listener);
        }
    };
})();

