/*
 * Holds an empty class whose Execute method performs no work.
 */
namespace PrilaTo.SelvaVel.Maui
{
    public class _Imports
    {
        protected void Execute()
        {
        }
    }
}
