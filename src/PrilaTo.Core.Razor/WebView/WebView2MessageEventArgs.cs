/*
 * Holds a message's type string and payload object, both set once in the constructor.
 */
namespace PrilaTo.Core.Razor.WebView
{
    public class WebView2MessageEventArgs : EventArgs
    {
        public string Type { get; }
        public object Payload { get; }

        public WebView2MessageEventArgs(string type, object payload)
        {
            Type = type;
            Payload = payload;
        }
    }

}
