global using Xunit;

namespace PrilaTo.Tests
{
    internal static class TestSetup
    {
        /// <summary>Two cores running the whole suite render slower than bUnit's default wait.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void SlowMachine() => Bunit.BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(15);
    }
}
