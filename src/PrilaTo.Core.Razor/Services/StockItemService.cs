namespace PrilaTo.Core.Razor.Services
{
    /// <summary>
    /// Registered by AddPrilaToApplication for the stock parts of the business services; it has no
    /// members yet.
    /// </summary>
    public class StockItemService
    {
    }
}
