using System.Net.Http.Json;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Razor.Extensions;

namespace PrilaTo.Core.Razor.Services;

public class MsShortCutService
{
    private readonly ApiService _apiService;

    public MsShortCutService(ApiService apiService)
    {
        _apiService = apiService;
    }

    /// <summary>
    /// Retrieves a list of shortcuts associated with a specific table and object.
    /// </summary>
    /// <param name="idTable">The unique identifier of the table to which the objects belong.</param>
    /// <param name="idObject">The unique identifier of the object to which the shortcuts are associated.</param>
    /// <param name="idsShortcutMetaType">The array of id's to filter the shortcuts by metatype</param>
    /// <returns>A list of ShortCutDto containing the shortcuts associated with the specified table and object.</returns>
    public async Task<List<ShortCutDto>> GetShortCuts(int idTable, int idObject, int[] idsShortcutMetaType = null)
    {
        var result = new List<ShortCutDto>();

        var requestUri = string.Empty;

        // A null or empty filter omits the parameter entirely. Otherwise ids are joined by commas,
        // e.g. [3,7] becomes "idsShortcutMetaType=3,7".
        if (idsShortcutMetaType == null || idsShortcutMetaType.Length == 0)
        {
            requestUri = $"api.ms/core/shortcuts?idTable={idTable}&idObject={idObject}";
        }
        else
        {
            requestUri = $"api.ms/core/shortcuts?idTable={idTable}&idObject={idObject}&idsShortcutMetaType={string.Join(",", idsShortcutMetaType)}";
        }

        var shortCuts = await _apiService.GetAsync<List<ShortCutDto>>(requestUri);

        // A null or empty response both yield a new empty list, so callers never receive null.
        // Exceptions from the call are not caught here.
        if (shortCuts is { Count: > 0 })
        {
            result = shortCuts;
        }

        return result;
    }

    /// <summary>
    /// Retrieves a list of images shortcuts associated with a specific table and object.
    /// </summary>
    /// <param name="idTable">The unique identifier of the table to which the objects belong.</param>
    /// <param name="idObject">The unique identifier of the object to which the shortcuts are associated.</param>
    /// <param name="idsShortcutMetaType">The array of id's to filter the shortcuts by metatype</param>
    /// <returns>A list of ShortCutDto containing the images shortcuts associated with the specified table and object.</returns>
    public async Task<List<ShortCutDto>> GetImages(int idTable, int idObject, int[] idsShortcutMetaType = null)
    {
        var result = new List<ShortCutDto>();

        var requestUri = string.Empty;

        // Same filtering rule as GetShortCuts, but against the images endpoint.
        if (idsShortcutMetaType == null || idsShortcutMetaType.Length == 0)
        {
            requestUri = $"api.ms/core/shortcuts/images?idTable={idTable}&idObject={idObject}";
        }
        else
        {
            requestUri = $"api.ms/core/shortcuts/images?idTable={idTable}&idObject={idObject}&idsShortcutMetaType={string.Join(",", idsShortcutMetaType)}";
        }

        var shortCuts = await _apiService.GetAsync<List<ShortCutDto>>(requestUri);

        if (shortCuts is { Count: > 0 })
        {
            result = shortCuts;
        }

        return result;
    }

    /// <summary>
    /// Gets the image URL for the specified shortcut ID.
    /// </summary>
    /// <param name="idShortCut">The unique identifier of the shortcut for which the image URL is to be retrieved.</param>
    /// <returns>The image URL as a string. Returns an empty string if no valid shortcut ID is provided.</returns>
    public string GetImageUrl(int? idShortCut)
    {
        // Null, zero and negative ids give an empty string rather than a URL.
        if (idShortCut is null or <= 0)
        {
            return string.Empty;
        }

        // The path is resolved relative to BaseUri, so the result depends on BaseUri ending in a
        // slash.
        return new Uri(_apiService.BaseUri, $"api.ms/core/shortcuts/images/{idShortCut}").ToString();
    }

    /// <summary>
    /// Downloads the content of a specified shortcut as a byte array.
    /// </summary>
    /// <param name="idShortCut">The unique identifier of the shortcut to be downloaded.</param>
    /// <returns>Returns the downloaded file as a byte array.</returns>
    public async Task<byte[]> DownloadShortCutAsync(int idShortCut)
    {
        var requestUri = $"api.ms/core/shortcuts/download/{idShortCut}";
        return await _apiService.GetBytesAsync(requestUri);
    }
}
