using System.Text;
using PrilaTo.Core.Dto.Models;
using PrilaTo.Core.Dto.Requests;

namespace PrilaTo.Core.Razor.Services;

public class MsIdentificationTagsService
{
    private readonly ApiService _apiService;
    public MsIdentificationTagsService(ApiService apiService)
    {
        _apiService = apiService;
    }

    /// <summary>
    /// Retrieves a list of identification tags based on the specified filter criteria.
    /// </summary>
    public async Task<List<IdentificationTagDto>> GetIdentificationTagsAsync(GetIdentificationTagsRequest request)
    {
        //Build query string.
        var queryString = new StringBuilder("api.ms/core/identificationtags?");
        // Optional filters are added only when set, each followed by '&'; the trailing separator
        // is trimmed after the last parameter.
        if (request.IdStockType.HasValue) queryString.Append($"idStockType={request.IdStockType.Value}&");
        if (request.IdStockItem.HasValue) queryString.Append($"idStockItem={request.IdStockItem.Value}&");
        // Whitespace-only values are dropped, and other values are escaped so characters like '&'
        // or '#' stay inside the parameter.
        if (!string.IsNullOrWhiteSpace(request.Value)) queryString.Append($"value={Uri.EscapeDataString(request.Value)}&");
        queryString.Append($"includeObject={request.IncludeObject}&");
        queryString.Append($"take={request.Take}&");
        queryString.Append($"skip={request.Skip}&");
        // OrderBy must not be null, since Uri.EscapeDataString throws ArgumentNullException on
        // null.
        queryString.Append($"orderBy={Uri.EscapeDataString(request.OrderBy)}&");
        // This last parameter has no trailing '&', so the trim below only applies if the order of
        // appends changes.
        queryString.Append($"descending={request.Descending}");

        //Ensure the query string ends correctly.
        if (queryString.Length > 0 && queryString[queryString.Length - 1] == '&') queryString.Length--;

        var msIdentificationTags = await _apiService.GetAsync<List<IdentificationTagDto>>(queryString.ToString());
        // A null body becomes an exception rather than an empty list, so callers never receive
        // null.
        if (msIdentificationTags == null) throw new Exception("No identification tags found.");
        return msIdentificationTags;
    }
    
    /// <summary>
    /// Retrieves a single identification tag by its ID.
    /// </summary>
    public async Task<IdentificationTagDto?> GetIdentificationTagAsync(int idIdentificationTag)
    {
        //Validate the ID.
        if (idIdentificationTag <= 0) throw new ArgumentException("Invalid identification tag ID.");

        //Retrieve the identification tag.
        var identificationTag = await _apiService.GetAsync<IdentificationTagDto>($"api.ms/core/identificationtags/{idIdentificationTag}");
        // Despite the nullable return type, a missing tag throws instead of returning null.
        if (identificationTag == null) throw new Exception("Identification tag not found.");
        return identificationTag;
    }

    /// <summary>
    /// Creates a new identification tag.
    /// </summary>
    public async Task<IdentificationTagDto?> CreateIdentificationTagAsync(IdentificationTagDto identificationTag)
    {
        //Validate the identification tag.
        if (identificationTag == null) throw new ArgumentNullException(nameof(identificationTag), "Identification tag cannot be null.");

        //Create the identification tag.
        var createdIdentificationTag = await _apiService.PostAsync<IdentificationTagDto>("api.ms/core/identificationtags", identificationTag);
        // A null result from the post is treated as a failed create and thrown.
        if (createdIdentificationTag == null) throw new Exception("Failed to create identification tag.");
        return createdIdentificationTag;
    }

    /// <summary>
    /// Deletes an identification tag by its ID.
    /// </summary>
    public async Task<bool> DeleteIdentificationTagAsync(int idIdentificationTag)
    {
        //Validate the ID.
        if (idIdentificationTag <= 0) throw new ArgumentException("Invalid identification tag ID.");

        //Delete the identification tag.
        var response = await _apiService.DeleteAsync($"api.ms/core/identificationtags/{idIdentificationTag}", null!);
        // Any non-success status throws, so the method either returns true or throws, never false.
        if (!response.IsSuccessStatusCode) throw new Exception("Failed to delete identification tag.");

        //Return true.
        return true;
    }
    
    /// <summary>
    /// Updates an existing identification tag.
    /// </summary>
    public async Task<IdentificationTagDto?> UpdateIdentificationTagAsync(IdentificationTagDto identificationTag)
    {
        //Validate the identification tag.
        if (identificationTag == null) throw new ArgumentNullException(nameof(identificationTag), "Identification tag cannot be null.");
        // The ID is checked here because it forms part of the URL; zero or negative would address
        // no tag.
        if (identificationTag.IdIdentificationTag <= 0) throw new ArgumentException("Invalid identification tag ID.");

        //Update the identification tag.
        var updatedIdentificationTag = await _apiService.PutAsync<IdentificationTagDto>($"api.ms/core/identificationtags/{identificationTag.IdIdentificationTag}", identificationTag);
        // A null result is thrown, so callers receive a tag or an exception.
        if (updatedIdentificationTag == null) throw new Exception("Failed to update identification tag.");
        return updatedIdentificationTag;
    }
}
