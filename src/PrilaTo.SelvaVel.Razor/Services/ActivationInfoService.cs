using PrilaTo.SelvaVel.Razor.Models;
using System.Xml.Serialization;

namespace PrilaTo.SelvaVel.Razor.Services;

/// <summary>
/// Service for accessing and managing activation information.
/// </summary>
public class ActivationInfoService
{
    private readonly PropertiesService _propertiesService;
    private readonly CryptoService _cryptoService;
    
    private ActivationInfo? _activationInfo;
    private bool _isInitialized;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActivationInfoService"/> class.
    /// </summary>
    /// <param name="propertiesService">Service for accessing properties.</param>
    /// <param name="cryptoService">Service for cryptographic operations.</param>
    public ActivationInfoService(PropertiesService propertiesService, CryptoService cryptoService)
    {
        _propertiesService = propertiesService;
        _cryptoService = cryptoService;
    }

    /// <summary>
    /// Initializes the activation information from the properties.
    /// </summary>
    /// <returns>Task representing the asynchronous operation.</returns>
    public async Task InitializeActivationInfoAsync()
    {
        // Returns early only when a value was loaded. If an earlier call ended with no data, the
        // stored setting is read and decrypted again on the next call.
        if (_isInitialized && _activationInfo != null)
        {
            return;
        }
        
        // The activation data is stored as a base64 encrypted property named ActivateInfo.
        var activeInfo = await _propertiesService.GetPropertiesAsync("ActivateInfo");
        // A missing or empty property counts as initialized with no info, so every getter returns
        // null instead of throwing.
        if (activeInfo == null || string.IsNullOrEmpty(activeInfo.Value))
        {
            _isInitialized = true;
            _activationInfo = null;
            return;
        }

        // A null result from decryption is handled like a missing property.
        var decryptedValue = _cryptoService.Decrypt(activeInfo.Value, isBase64: true);
        if (decryptedValue == null)
        {
            _isInitialized = true;
            _activationInfo = null;
            return;
        }
        
        // The decrypted text must be XML in the shape of ActivationInfo. Malformed XML makes
        // Deserialize throw, and _isInitialized then stays false.
        var serializer = new XmlSerializer(typeof(ActivationInfo));
        using var reader = new StringReader(decryptedValue);
        _activationInfo = (ActivationInfo)serializer.Deserialize(reader)!;
        _isInitialized = true;
    }

    /// <summary>
    /// Resets the activation information.
    /// </summary>
    public void Reset()
    {
        // After a reset the next InitializeActivationInfoAsync call reads and decrypts the
        // property again.
        _activationInfo = null;
        _isInitialized = false;
    }

    /// <summary>
    /// All getters go through Info, so until initialization finishes they return null even if a
    /// value is still held.
    /// </summary>
    private ActivationInfo? Info => _isInitialized ? _activationInfo : null;
    
    /// <summary>
    /// Options are matched by exact, case-sensitive name, and when names repeat the first match
    /// wins. Null means either no info or no such option.
    /// </summary>
    private string? GetOptionValue(string optionName)
    {
        return Info?.License?.Options?.OptionList.FirstOrDefault(o => o.Name == optionName)?.Value;
    }

    /// <summary>
    /// Gets the Easyjob edition.
    /// </summary>
    public string? EasyjobEdition => GetOptionValue("Edition") switch
    {
        null => null,
        "1" => "LX",
        "2" => "S",
        "3" => "M",
        "4" => "L",
        "5" => "XL",
        _ => string.Empty
    };
    
    /// <summary>
    /// Gets the major Easyjob version.
    /// </summary>
    public string? MajorVersion => Info?.EasyJob?.Version;
    
    /// <summary>
    /// Gets the last utilization date.
    /// </summary>
    public string? LastDayUse => Info?.EasyJob?.LastDayUse;
    
    /// <summary>
    /// Gets the valid version string.
    /// </summary>
    public string? ValidVersion => Info?.EasyJob?.ValidVersion;
    
    /// <summary>
    /// Gets the language.
    /// </summary>
    public string? Language => Info?.EasyJob?.Language;
    
    /// <summary>
    /// Gets the Easyjob Server key.
    /// </summary>
    public string? ServerKey => Info?.EasyJob?.ServerKey;
    
    /// <summary>
    /// Gets the database ID.
    /// </summary>
    public string? DatabaseId => Info?.EasyJob?.DatabaseId;
    
    /// <summary>
    /// Gets the customer code.
    /// </summary>
    public string? CustomerCode => Info?.Customer?.Code;
    
    /// <summary>
    /// Gets the customer name.
    /// </summary>
    public string? CustomerName => Info?.Customer?.Name1;
    
    /// <summary>
    /// Gets the secondary customer name.
    /// </summary>
    public string? CustomerName2 => Info?.Customer?.Name2;
    
    /// <summary>
    /// Gets the customer street.
    /// </summary>
    public string? CustomerStreet => Info?.Customer?.Street;
    
    /// <summary>
    /// Gets the secondary customer street.
    /// </summary>
    public string? CustomerStreet2 => Info?.Customer?.Street2;
    
    /// <summary>
    /// Gets the tertiary customer street.
    /// </summary>
    public string? CustomerStreet3 => Info?.Customer?.Street3;
    
    /// <summary>
    /// Gets the customer zip code.
    /// </summary>
    public string? CustomerZipCode => Info?.Customer?.ZipCode;
    
    /// <summary>
    /// Gets the customer city.
    /// </summary>
    public string? CustomerCity => Info?.Customer?.City;
    
    /// <summary>
    /// Gets the customer country.
    /// </summary>
    public string? CustomerCountry => Info?.Customer?.Country;
    
    /// <summary>
    /// Gets the customer state.
    /// </summary>
    public string? CustomerState => Info?.Customer?.State;
    
    /// <summary>
    /// Gets the customer email.
    /// </summary>
    public string? CustomerEmail => Info?.Customer?.Email;
    
    /// <summary>
    /// Gets the customer website.
    /// </summary>
    public string? CustomerWeb => Info?.Customer?.Web;
    
    /// <summary>
    /// Gets the customer phone.
    /// </summary>
    public string? CustomerPhone => Info?.Customer?.Phone;
    
    /// <summary>
    /// Gets the customer fax.
    /// </summary>
    public string? CustomerFax => Info?.Customer?.Fax;
    
    /// <summary>
    /// Gets the list of activated work items.
    /// </summary>
    public List<int>? ActivatedWorkItems => Info?.License?.WorkItems;
    
    /// <summary>
    /// Gets the companies option.
    /// </summary>
    public string? Companies => GetOptionValue("Companies");
    
    /// <summary>
    /// Gets the WebApp option.
    /// </summary>
    public string? WebApp => GetOptionValue("WebApp");
    
    /// <summary>
    /// Gets the Scanner option.
    /// </summary>
    public string? Scanner => GetOptionValue("Scanner");
    
    /// <summary>
    /// Gets the OBU option.
    /// </summary>
    public string? OBU => GetOptionValue("OBU");
    
    /// <summary>
    /// Gets the RPstock option.
    /// </summary>
    public string? RPstock => GetOptionValue("RPstock");
    
    /// <summary>
    /// Gets the FLCP option.
    /// </summary>
    public string? FLCP => GetOptionValue("FLCP");
    
    /// <summary>
    /// Gets the Multisite option.
    /// </summary>
    public string? Multisite => GetOptionValue("Multisite");
    
    /// <summary>
    /// Gets the TC option.
    /// </summary>
    public string? TC => GetOptionValue("TC");
    
    /// <summary>
    /// Gets the MC option.
    /// </summary>
    public string? MC => GetOptionValue("MC");
    
    /// <summary>
    /// Gets the VET option.
    /// </summary>
    public string? VET => GetOptionValue("VET");
    
    /// <summary>
    /// Gets the QA option.
    /// </summary>
    public string? QA => GetOptionValue("QA");
    
    /// <summary>
    /// Gets the CRM option.
    /// </summary>
    public string? CRM => GetOptionValue("CRM");
    
    /// <summary>
    /// Gets the TP option.
    /// </summary>
    public string? TP => GetOptionValue("TP");
    
    /// <summary>
    /// Gets the Batchload option.
    /// </summary>
    public string? Batchload => GetOptionValue("Batchload");
    
    /// <summary>
    /// Gets the ATP option.
    /// </summary>
    public string? ATP => GetOptionValue("ATP");
    
    /// <summary>
    /// Gets the PAT option.
    /// </summary>
    public string? PAT => GetOptionValue("PAT");
    
    /// <summary>
    /// Gets the BTP option.
    /// </summary>
    public string? BTP => GetOptionValue("BTP");
    
    /// <summary>
    /// Gets the DMS option.
    /// </summary>
    public string? DMS => GetOptionValue("DMS");
    
    /// <summary>
    /// Gets the LPF option.
    /// </summary>
    public string? LPF => GetOptionValue("LPF");
    
    /// <summary>
    /// Gets the CM option.
    /// </summary>
    public string? CM => GetOptionValue("CM");
    
    /// <summary>
    /// Gets the MDB option.
    /// </summary>
    public string? MDB => GetOptionValue("MDB");
    
    /// <summary>
    /// Gets the WF2 option.
    /// </summary>
    public string? WF2 => GetOptionValue("WF2");
    
    /// <summary>
    /// Gets the WS option.
    /// </summary>
    public string? WS => GetOptionValue("WS");
    
    /// <summary>
    /// Gets the SLM option.
    /// </summary>
    public string? SLM => GetOptionValue("SLM");
    
    /// <summary>
    /// Gets the OsTD option.
    /// </summary>
    public string? OsTD => GetOptionValue("OsTD");
    
    /// <summary>
    /// Gets the CC option.
    /// </summary>
    public string? CC => GetOptionValue("CC");
    
    /// <summary>
    /// Gets the DF option.
    /// </summary>
    public string? DF => GetOptionValue("DF");
    
    /// <summary>
    /// Gets the BIC option.
    /// </summary>
    public string? BIC => GetOptionValue("BIC");
    
    /// <summary>
    /// Gets the RP option.
    /// </summary>
    public string? RP => GetOptionValue("RP");
    
    /// <summary>
    /// Gets the WF option.
    /// </summary>
    public string? WF => GetOptionValue("WF");
    
    /// <summary>
    /// Gets the IPA option.
    /// </summary>
    public string? IPA => GetOptionValue("IPA");
}
