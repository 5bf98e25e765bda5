using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json;
using PrilaTo.Core.Razor.Extensions;
using PrilaTo.Logging.Dto;
using PrilaTo.Property.Dto;
using PrilaTo.Property.Dto.Requests;

namespace PrilaTo.Core.Razor.Services;

public partial class MsPropertyService
{
    private readonly MsLoggingService<MsPropertyService> _msLogging;

    private readonly ApiService _apiService;

    public MsPropertyService(MsLoggingService<MsPropertyService> msLogging, ApiService apiService)
    {
        _msLogging = msLogging;
        _apiService = apiService;
    }

    /// <summary>
    /// Retrieves a string value for a specified property.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The string value of the specified property if it exists, otherwise null.</returns>
    public async Task<string?> GetStringAsync(string propertyName)
    {
        return await GetValueAsync<string?>(propertyName);
    }

    /// <summary>
    /// Retrieves an integer value for a specified property.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The integer value of the specified property if it exists, otherwise null.</returns>
    public async Task<int?> GetIntAsync(string propertyName)
    {
        return await GetValueAsync<int?>(propertyName);
    }

    /// <summary>
    /// Retrieves a boolean value for a specified property.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The boolean value of the specified property if it exists, otherwise null.</returns>
    public async Task<bool?> GetBoolAsync(string propertyName)
    {
        return await GetValueAsync<bool?>(propertyName);
    }

    /// <summary>
    /// Retrieves a decimal value for a specified property.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The decimal value of the specified property if it exists, otherwise null.</returns>
    public async Task<decimal?> GetDecimalAsync(string propertyName)
    {
        return await GetValueAsync<decimal?>(propertyName);
    }

    /// <summary>
    /// Retrieves a DateTime value for a specified property.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The DateTime value of the specified property if it exists, otherwise null.</returns>
    public async Task<DateTime?> GetDateTimeAsync(string propertyName)
    {
        return await GetValueAsync<DateTime?>(propertyName);
    }

    /// <summary>
    /// Sets the value of a property in the application.
    /// </summary>
    /// <param name="propertyName">The name of the property to set the value for.</param>
    /// <param name="value">The value to be set. Must be of type string.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Indicates whether to overwrite the existing property value. Defaults to true.</param>
    /// <returns>True if the property value is set successfully, otherwise false.</returns>
    public async Task<bool> SetStringAsync(string propertyName, string? value, int? type = null, bool overwrite = true)
    {
        return await SetValueAsync(propertyName, value, type, overwrite);
    }

    /// <summary>
    /// Sets the integer value of a property in the application.
    /// </summary>
    /// <param name="propertyName">The name of the property to set the value for.</param>
    /// <param name="value">The integer value to be set.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Indicates whether to overwrite the existing property value. Defaults to true.</param>
    /// <returns>True if the property value is set successfully, otherwise false.</returns>
    public async Task<bool> SetIntAsync(string propertyName, int value, int? type = null, bool overwrite = true)
    {
        return await SetValueAsync(propertyName, value, type, overwrite);
    }

    /// <summary>
    /// Sets the boolean value of a property in the application.
    /// </summary>
    /// <param name="propertyName">The name of the property to set the value for.</param>
    /// <param name="value">The boolean value to be set.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Indicates whether to overwrite the existing property value. Defaults to true.</param>
    /// <returns>True if the property value is set successfully, otherwise false.</returns>
    public async Task<bool> SetBoolAsync(string propertyName, bool value, int? type = null, bool overwrite = true)
    {
        return await SetValueAsync(propertyName, value, type, overwrite);
    }

    /// <summary>
    /// Sets the decimal value of a property in the application.
    /// </summary>
    /// <param name="propertyName">The name of the property to set the value for.</param>
    /// <param name="value">The decimal value to be set.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Indicates whether to overwrite the existing property value. Defaults to true.</param>
    /// <returns>True if the property value is set successfully, otherwise false.</returns>
    public async Task<bool> SetDecimalAsync(string propertyName, decimal value, int? type = null,
        bool overwrite = true)
    {
        return await SetValueAsync(propertyName, value, type, overwrite);
    }

    /// <summary>
    /// Sets the DateTime value of a property in the application.
    /// </summary>
    /// <param name="propertyName">The name of the property to set the value for.</param>
    /// <param name="value">The DateTime value to be set.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Indicates whether to overwrite the existing property value. Defaults to true.</param>
    /// <returns>True if the property value is set successfully, otherwise false.</returns>
    public async Task<bool> SetDateTimeAsync(string propertyName, DateTime value, int? type = null,
        bool overwrite = true)
    {
        return await SetValueAsync(propertyName, value, type, overwrite);
    }

    /// <summary>
    /// Retrieves a string value for a property specific to the current user.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The string value of the specified property for the current user if it exists, otherwise null.</returns>
    public async Task<string?> GetUserStringAsync(string propertyName)
    {
        return await GetUserValueAsync<string?>(propertyName);
    }

    /// <summary>
    /// Retrieves an integer value for a property specific to the current user.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The integer value of the specified property for the current user if it exists, otherwise null.</returns>
    public async Task<int?> GetUserIntAsync(string propertyName)
    {
        return await GetUserValueAsync<int?>(propertyName);
    }

    /// <summary>
    /// Retrieves a boolean value for a property specific to the current user.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The boolean value of the specified property for the current user if it exists, otherwise null.</returns>
    public async Task<bool?> GetUserBoolAsync(string propertyName)
    {
        return await GetUserValueAsync<bool?>(propertyName);
    }

    /// <summary>
    /// Retrieves a decimal value for a property specific to the current user.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The decimal value of the specified property for the current user if it exists, otherwise null.</returns>
    public async Task<decimal?> GetUserDecimalAsync(string propertyName)
    {
        return await GetUserValueAsync<decimal?>(propertyName);
    }

    /// <summary>
    /// Retrieves a DateTime value for a property specific to the current user.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The DateTime value of the specified property for the current user if it exists, otherwise null.</returns>
    public async Task<DateTime?> GetUserDateTimeAsync(string propertyName)
    {
        return await GetUserValueAsync<DateTime?>(propertyName);
    }

    /// <summary>
    /// Sets the value of a property specific to the current user in the application.
    /// </summary>
    /// <param name="propertyName">The name of the property to set the value for.</param>
    /// <param name="value">The value to be set. Must be of type string.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Indicates whether to overwrite the existing property value. Defaults to true.</param>
    /// <returns>True if the property value is set successfully, otherwise false.</returns>
    public async Task<bool> SetUserStringAsync(string propertyName, string? value, int? type = null,
        bool overwrite = true)
    {
        return await SetUserValueAsync(propertyName, value, type, overwrite);
    }

    /// <summary>
    /// Sets the integer value of a property specific to the current user in the application.
    /// </summary>
    /// <param name="propertyName">The name of the property to set the value for.</param>
    /// <param name="value">The integer value to be set.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Indicates whether to overwrite the existing property value. Defaults to true.</param>
    /// <returns>True if the property value is set successfully, otherwise false.</returns>
    public async Task<bool> SetUserIntAsync(string propertyName, int value, int? type = null, bool overwrite = true)
    {
        return await SetUserValueAsync(propertyName, value, type, overwrite);
    }

    /// <summary>
    /// Sets the boolean value of a property specific to the current user in the application.
    /// </summary>
    /// <param name="propertyName">The name of the property to set the value for.</param>
    /// <param name="value">The boolean value to be set.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Indicates whether to overwrite the existing property value. Defaults to true.</param>
    /// <returns>True if the property value is set successfully, otherwise false.</returns>
    public async Task<bool> SetUserBoolAsync(string propertyName, bool value, int? type = null, bool overwrite = true)
    {
        return await SetUserValueAsync(propertyName, value, type, overwrite);
    }

    /// <summary>
    /// Sets the decimal value of a property specific to the current user in the application.
    /// </summary>
    /// <param name="propertyName">The name of the property to set the value for.</param>
    /// <param name="value">The decimal value to be set.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Indicates whether to overwrite the existing property value. Defaults to true.</param>
    /// <returns>True if the property value is set successfully, otherwise false.</returns>
    public async Task<bool> SetUserDecimalAsync(string propertyName, decimal value, int? type = null,
        bool overwrite = true)
    {
        return await SetUserValueAsync(propertyName, value, type, overwrite);
    }

    /// <summary>
    /// Sets the DateTime value of a property specific to the current user in the application.
    /// </summary>
    /// <param name="propertyName">The name of the property to set the value for.</param>
    /// <param name="value">The DateTime value to be set.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Indicates whether to overwrite the existing property value. Defaults to true.</param>
    /// <returns>True if the property value is set successfully, otherwise false.</returns>
    public async Task<bool> SetUserDateTimeAsync(string propertyName, DateTime value, int? type = null,
        bool overwrite = true)
    {
        return await SetUserValueAsync(propertyName, value, type, overwrite);
    }

    /// <summary>
    /// Retrieves the value of a specified global property.
    /// </summary>
    /// <typeparam name="T">The type of the value to be retrieved. Must be one of the supported types: string, int, bool, decimal, DateTime.</typeparam>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The value of the specified property if it exists and is of the correct type, otherwise null.</returns>
    public async Task<T> GetValueAsync<T>(string propertyName)
    {
        // Any failure, including a failed conversion, yields default(T) rather than an exception.
        // A missing property and an unparseable one are therefore indistinguishable to the caller.
        try
        {
            var ejPropertyValueDto = await GetMsPropertyAsync(propertyName);
            if (ejPropertyValueDto is null)
            {
                return default;
            }

            return ConvertValue<T>(ejPropertyValueDto.Value);
        }
        catch (Exception ex)
        {
            await _msLogging.ErrorAsync($"Failed to get property value for {propertyName}", ex, nameof(GetValueAsync));
            return default;
        }
    }

    /// <summary>
    /// Retrieves the value of a specified user-specific property.
    /// </summary>
    /// <typeparam name="T">The type of the value to be retrieved. Must be one of the supported types: string, int, bool, decimal, DateTime.</typeparam>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    /// <returns>The value of the specified property if it exists and is of the correct type, otherwise null.</returns>
    public async Task<T> GetUserValueAsync<T>(string propertyName)
    {
        // Returns default both when no user id is in the claims and when the property is missing.
        try
        {
            var ejPropertyValueDto = await GetMsUserPropertyAsync(propertyName);
            if (ejPropertyValueDto is null)
            {
                return default;
            }

            return ConvertValue<T>(ejPropertyValueDto.Value);
        }
        catch (Exception ex)
        {
            await _msLogging.ErrorAsync($"Failed to get user property value for {propertyName}", ex,
                nameof(GetUserValueAsync));
            return default;
        }
    }

    /// <summary>
    /// Sets the value of a specified global property.
    /// </summary>
    /// <typeparam name="T">The type of the value to be set. Must be one of the supported types: string, int, bool, decimal, DateTime.</typeparam>
    /// <param name="name">The name of the property to set the value for.</param>
    /// <param name="value">The value to set for the specified property.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Determines whether to overwrite the existing property value if it already exists. Defaults to true.</param>
    /// <returns>True if the property was successfully set, otherwise false.</returns>
    public async Task<bool> SetValueAsync<T>(string name, T value, int? type = null, bool overwrite = true)
    {
        try
        {
            // Values are stored as strings, so the write format must stay parseable by
            // ConvertValue with the invariant culture.
            var stringValue = ConvertToString(value);
            var ejPropertyValueDto = new MsPropertyDto
            {
                Name = name,
                Value = stringValue,
                Type = type
            };

            return await SetMsPropertyAsync(ejPropertyValueDto, overwrite);
        }
        catch (Exception ex)
        {
            await _msLogging.ErrorAsync($"Failed to set property value for {name}", ex, nameof(SetValueAsync));
            return false;
        }
    }

    /// <summary>
    /// Sets the value of a specified user-specific property.
    /// </summary>
    /// <typeparam name="T">The type of the value to be set. Must be one of the supported types: string, int, bool, decimal, DateTime.</typeparam>
    /// <param name="name">The name of the property to set the value for.</param>
    /// <param name="value">The value to set for the specified property.</param>
    /// <param name="type">The MsPropertyDtoType of the property. Defaults to null.</param>
    /// <param name="overwrite">Determines whether to overwrite the existing property value if it already exists. Defaults to true.</param>
    /// <returns>True if the property was successfully set, otherwise false.</returns>
    public async Task<bool> SetUserValueAsync<T>(string name, T value, int? type = null, bool overwrite = true)
    {
        try
        {
            // IdUser comes from the current claims. Without a user nothing is written, as the read
            // path refuses too; else the request would be a global write.
            var idUser = _apiService.GetIdUserFromClaims();
            if (!idUser.HasValue)
            {
                return false;
            }

            var stringValue = ConvertToString(value);
            var msPropertyDto = new MsPropertyDto
            {
                Name = name,
                Value = stringValue,
                IdUser = idUser,
                Type = type
            };
            return await SetMsPropertyAsync(msPropertyDto, overwrite);
        }
        catch (Exception ex)
        {
            await _msLogging.ErrorAsync($"Failed to set user property value for {name}", ex, nameof(SetUserValueAsync));
            return false;
        }
    }

    /// <summary>
    /// Sets the value of a specified property.
    /// </summary>
    /// <param name="msPropertyDto">The property to set.</param>
    /// <param name="overwrite">Determines whether to overwrite the existing property value if it already exists. Defaults to true.</param>
    /// <returns>True if the property was successfully set, otherwise false.</returns>
    public async Task<bool> SetMsPropertyAsync(MsPropertyDto msPropertyDto, bool overwrite = true)
    {
        try
        {
            // Overwrite is passed to the server. Whether an existing value is kept when it is
            // false is decided there.
            var request = new SetMsPropertyRequest
            {
                MsPropertyDto = msPropertyDto,
                Overwrite = overwrite
            };

            var requestUri = "api.ms/msproperties";

            var response = await _apiService.PostAsync(requestUri, request);
            // Non-success status codes throw here and become false in the catch, so true always
            // means the server accepted the write.
            response.EnsureSuccessStatusCode();
            return true;
        }
        catch (Exception ex)
        {
            await _msLogging.ErrorAsync($"Failed to set property value for {msPropertyDto.Name}", ex,
                nameof(SetMsPropertyAsync));
            return false;
        }
    }

    /// <summary>
    /// Retrieves the value of a specified MsProperty.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    public async Task<MsPropertyDto?> GetMsPropertyAsync(string propertyName)
    {
        try
        {
            // The property name is inserted into the path as given, without escaping.
            var requestUri = $"api.ms/msproperties/{propertyName}";
            return await _apiService.GetAsync<MsPropertyDto>(requestUri);
        }
        catch (Exception ex)
        {
            await _msLogging.ErrorAsync($"Failed to get property value for {propertyName}", ex,
                nameof(GetMsPropertyAsync));
            return null;
        }
    }

    /// <summary>
    /// Retrieves the value of a specified EasyJob property from the EasyJob database.
    /// </summary>
    /// <param name="propertyName">The name of the EasyJob property to retrieve the value for.</param>
    /// <returns>The value of the specified EasyJob property if it exists, otherwise null.</returns>
    public async Task<string?> GetEjPropertyAsync(string propertyName)
    {
        try
        {
            var requestUri = $"api.ms/ejproperties/{propertyName}";
            return await _apiService.GetAsync<string?>(requestUri);
        }
        catch (Exception ex)
        {
            await _msLogging.ErrorAsync($"Failed to get Easyjob-property value for {propertyName}", ex,
                nameof(GetEjPropertyAsync));
            return null;
        }
    }

    /// <summary>
    /// Retrieves the value of a specified MsProperty.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve the value for.</param>
    public async Task<MsPropertyDto?> GetMsUserPropertyAsync(string propertyName)
    {
        try
        {
            // Without a user id in the claims no request is made, and null is returned as if the
            // property did not exist.
            var idUser = _apiService.GetIdUserFromClaims();
            if (!idUser.HasValue)
            {
                return null;
            }

            string requestUri = $"api.ms/msproperties/{propertyName}/{idUser}";
            return await _apiService.GetAsync<MsPropertyDto>(requestUri);
        }
        catch (Exception ex)
        {
            await _msLogging.ErrorAsync($"Failed to get user property value for {propertyName}", ex,
                nameof(GetMsUserPropertyAsync));
            return null;
        }
    }

    /// <summary>
    /// Converts a stored string to T using the invariant culture, so "1.5" parses the same on every
    /// device locale. Any parse failure, including a null value for int, decimal, float or
    /// DateTime, returns default instead of throwing.
    /// </summary>
    private T? ConvertValue<T>(string? value)
    {
        try
        {
            // A string target returns the raw value unchanged, including null.
            if (typeof(T) == typeof(string))
            {
                return (T)(object)value;
            }

            // Nullable bool goes through ConvertToBoolean, so it never fails. An unrecognised or
            // empty value becomes false, not null.
            if (typeof(T) == typeof(bool?))
            {
                return (T)(object)ConvertToBoolean(value);
            }

            if (typeof(T) == typeof(int?))
            {
                // int.Parse throws on null, on "1.0" or on text out of range. The outer catch
                // turns that into default, which callers receive as null.
                return (T)(object)int.Parse(value, CultureInfo.InvariantCulture);
            }

            if (typeof(T) == typeof(decimal?))
            {
                return (T)(object)decimal.Parse(value, CultureInfo.InvariantCulture);
            }

            if (typeof(T) == typeof(float?))
            {
                return (T)(object)float.Parse(value, CultureInfo.InvariantCulture);
            }

            if (typeof(T) == typeof(DateTime?))
            {
                return (T)(object)DateTime.Parse(value, CultureInfo.InvariantCulture);
            }

            // Types not listed above, such as non-nullable int, fall back to Convert.ChangeType. A
            // nullable type other than those handled above makes this throw and return default.
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return default;
        }
    }

    /// <summary>
    /// Case-insensitive, whitespace-trimmed match. For example, " YES " becomes true, and anything
    /// unrecognised becomes false.
    /// </summary>
    private bool ConvertToBoolean(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        // Trimming and lowercasing come first, so the switch only needs lowercase literals.
        value = value.Trim().ToLowerInvariant();
        return value switch
        {
            "true" or "yes" or "on" or "1" or "y" => true,
            "off" or "no" or "false" or "0" or "n" => false,
            _ => false
        };
    }
}
