/*
 * Resolves a scanned barcode through the API's barcode endpoint; four flags choose which related
 * stock data the response includes.
 */
using PrilaTo.Core.Dto.Models;

namespace PrilaTo.Core.Razor.Services;

public class MsBarcodeService
{
    private readonly ApiService _apiService;
    
    public MsBarcodeService(ApiService apiService)
    {
        _apiService = apiService;
    }

    public async Task<MsBarcodeDto?> ParseBarcodeAsync(string barcode,
        bool includeStockType = false,
        bool includeStockItems = false,
        bool includeStockTypeReferences = false,
        bool includeStockType2TelnoviaSetting = false)
    {
        if (string.IsNullOrEmpty(barcode)) return null;
        //Deal with weird characters such as #
        barcode = Uri.EscapeDataString(barcode);
        // Escaping first keeps a value such as A#1 in the path as A%231 instead of starting a URL
        // fragment; each flag is sent as True or False.
        return await _apiService.GetAsync<MsBarcodeDto>($"api.ms/core/barcodes/{barcode}?includeStockType={includeStockType}&includeStockItems={includeStockItems}&includeStockTypeReferences={includeStockTypeReferences}&includeStockType2TelnoviaSetting={includeStockType2TelnoviaSetting}");
    }
}
