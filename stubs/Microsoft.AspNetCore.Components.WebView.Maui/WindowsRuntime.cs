// Stands in for the Windows Runtime namespaces Windows.Foundation and Windows.Storage (one type
// each, none of their members is called) and for NativeMethods.WindowsAppRuntime_EnsureIsLoaded
// of the Windows App SDK bootstrap: there is no Windows App Runtime to load here, so it reports
// success (S_OK) when the runtime folder the bootstrap names exists.
namespace Windows.Foundation
{
    public interface IAsyncAction
    {
    }
}

namespace Windows.Storage
{
    public static class ApplicationData
    {
    }
}

namespace Microsoft.Windows.Foundation.UndockedRegFreeWinRTCS
{
    public static class NativeMethods
    {
        public static int WindowsAppRuntime_EnsureIsLoaded() =>
            Directory.Exists(Environment.GetEnvironmentVariable("MICROSOFT_WINDOWSAPPRUNTIME_BASE_DIRECTORY")) ? 0 : unchecked((int)0x80070002);
    }
}
