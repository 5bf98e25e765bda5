/*
 * Declares a class with no members beyond an empty parameterless constructor.
 */
namespace PrilaTo.Core.Razor
{
    public class CoreRazor
    {
        public CoreRazor()
        {
        }
    }
}
