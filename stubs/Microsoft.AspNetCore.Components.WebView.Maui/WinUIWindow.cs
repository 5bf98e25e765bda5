// Stands in for the WinUI window types: Microsoft.UI.Xaml.Window, WinRT.Interop.WindowNative,
// Microsoft.UI.Win32Interop/WindowId and Microsoft.UI.Windowing.AppWindow/AppWindowTitleBar.
// A window gets a handle, the handle an id, the id one AppWindow whose title bar keeps its colours.
using System.Collections.Concurrent;

namespace Microsoft.UI.Xaml
{
    public class Window
    {
        private static long _lastHandle;

        internal IntPtr Handle { get; } = new(Interlocked.Increment(ref _lastHandle));
    }
}

namespace WinRT.Interop
{
    public static class WindowNative
    {
        public static IntPtr GetWindowHandle(object target) => ((Microsoft.UI.Xaml.Window)target).Handle;
    }
}

namespace Microsoft.UI
{
    public struct WindowId
    {
        public ulong Value;
    }

    public static class Win32Interop
    {
        public static WindowId GetWindowIdFromWindow(IntPtr hwnd) => new() { Value = (ulong)hwnd };
    }
}

namespace Microsoft.UI.Windowing
{
    public class AppWindow
    {
        private static readonly ConcurrentDictionary<ulong, AppWindow> Windows = new();

        public AppWindowTitleBar TitleBar { get; } = new();

        public static AppWindow GetFromWindowId(WindowId windowId) => Windows.GetOrAdd(windowId.Value, _ => new AppWindow());
    }

    public class AppWindowTitleBar
    {
        public global::Windows.UI.Color? ForegroundColor { get; set; }

        public global::Windows.UI.Color? BackgroundColor { get; set; }

        public global::Windows.UI.Color? ButtonBackgroundColor { get; set; }

        public bool ExtendsContentIntoTitleBar { get; set; }
    }
}
