// Stands in for MAUI's Windows lifecycle events (Microsoft.Maui.LifecycleEvents: AddWindows,
// IWindowsLifecycleBuilder, OnWindowCreated). The delegates are kept in MAUI's lifecycle event
// service, where the host (stubs/Host) invokes them for its window.
namespace Microsoft.Maui.LifecycleEvents;

public static class WindowsLifecycle
{
    public delegate void OnWindowCreated(Microsoft.UI.Xaml.Window window);
}

public interface IWindowsLifecycleBuilder : ILifecycleBuilder
{
}

public static class WindowsLifecycleExtensions
{
    public static ILifecycleBuilder AddWindows(this ILifecycleBuilder builder, Action<IWindowsLifecycleBuilder> configureDelegate)
    {
        configureDelegate(new WindowsLifecycleBuilder(builder));
        return builder;
    }

    public static IWindowsLifecycleBuilder OnWindowCreated(this IWindowsLifecycleBuilder lifecycle, WindowsLifecycle.OnWindowCreated del)
    {
        lifecycle.AddEvent(nameof(WindowsLifecycle.OnWindowCreated), del);
        return lifecycle;
    }

    private class WindowsLifecycleBuilder(ILifecycleBuilder builder) : IWindowsLifecycleBuilder
    {
        public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate => builder.AddEvent(eventName, action);
    }
}
