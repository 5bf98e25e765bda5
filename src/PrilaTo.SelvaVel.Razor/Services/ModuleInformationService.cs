/*
 * Builds the list of modules this installation may use from the manifests that
 * ModuleManifestService loads. Each manifest's encrypted ModuleInformation is decrypted with
 * CryptoService and parsed as JSON. It is then checked for required fields, a server key matching
 * ActivationInfoService, an expiry date and a namespace not already taken. A manifest that fails
 * any step is logged and skipped, so one bad file never empties the result. Nothing is cached:
 * every read of ModuleInformations repeats the whole load, decryption and validation.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using PrilaTo.SelvaVel.Razor.Models;

namespace PrilaTo.SelvaVel.Razor.Services;

public class ModuleInformationService(CryptoService cryptoService,
    Microsoft.Extensions.Logging.ILogger<ModuleInformationService> logger,
    ActivationInfoService activationInfoService,
    ModuleManifestService moduleManifestService)
{
    private readonly CryptoService _cryptoService = cryptoService;
    private readonly Microsoft.Extensions.Logging.ILogger<ModuleInformationService> _logger = logger;
    private readonly ActivationInfoService _activationInfoService = activationInfoService;
    private readonly ModuleManifestService _moduleManifestService = moduleManifestService;

    public List<ModuleInformation> ModuleInformations
    {
        get
        {
            // Each access reloads the manifest files through ModuleManifestService and validates
            // them again, so callers holding the result should keep it rather than read the
            // property repeatedly.
            return ValidateModuleInformationsAsync();
        }
    }   

    /// <summary>
    /// Runs synchronously and keeps manifest order, so when two manifests share a namespace the
    /// first valid one is kept.
    /// </summary>
    private List<ModuleInformation> ValidateModuleInformationsAsync()
    {
        List<ModuleInformation> moduleInformations = new();
     
        List<ModuleManifestResult>? moduleManifestResults = _moduleManifestService.ModuleManifests;
        if (moduleManifestResults == null)
        {
            _logger.LogError("ModuleManifestResults is null");
            return moduleInformations;
        }

        // The try sits inside the loop so that a decryption failure or malformed JSON (which
        // throws) only drops that one manifest.
        foreach ( ModuleManifestResult moduleManifestResult in moduleManifestResults)
        {
            try
            {
                // A JSON document that is just null deserializes to null and is handled below
                // rather than throwing.
                ModuleInformation? moduleInformation = JsonSerializer.Deserialize<ModuleInformation>(_cryptoService.Decrypt(moduleManifestResult.ModuleManifest.ModuleInformation, false));
                if (moduleInformation == null)
                {
                    _logger.LogError("Failed to deserialize ModuleInformation in manifest file: " + moduleManifestResult.FilePath);
                    continue;
                }

                // The list built so far is passed in because the duplicate-namespace check
                // compares against modules already accepted.
                if (!ValidateModuleInformationAsync(moduleInformations, moduleManifestResult.FilePath, moduleInformation))
                {
                    _logger.LogError("Manifest is not valid: " + moduleManifestResult.FilePath);
                    continue;
                }

                moduleInformations.Add(moduleInformation);
                _logger.LogInformation("ModuleInformation validated: " + moduleManifestResult.FilePath);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to get moduleInformations for " + moduleManifestResult.FilePath);
            }
        }

        return moduleInformations;
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure logs and returns false, so only one reason
    /// is logged per rejected manifest.
    /// </summary>
    private bool ValidateModuleInformationAsync(List<ModuleInformation> moduleInformations, string filePath, ModuleInformation moduleInformation)
    {
        if (string.IsNullOrEmpty( moduleInformation.Namespace))
        {
            _logger.LogError("Module Namespace is empty in ModuleInformation");
            return false;
        }

        if ( moduleInformation.GuidModule == Guid.Empty)
        {
            _logger.LogError("GuidModule is empty in ModuleInformation: " + filePath);
            return false;
        }

        if ( moduleInformation.GuidModuleVersion == Guid.Empty)
        {
            _logger.LogError("GuidModuleVersion is empty in ModuleInformation: " + filePath);
            return false;
        }

        if (string.IsNullOrEmpty( moduleInformation.ServerKey))
        {
            _logger.LogError("ServerKey is empty in ModuleInformation: " + filePath);
            return false;
        }

        // The key is read from ActivationInfoService on every call, so a manifest written under
        // another activation fails here.
        string serverKey = _activationInfoService.ServerKey;

        if (string.IsNullOrEmpty(serverKey))
        {
            _logger.LogError("ServerKey is empty in ActivationInfo: " + filePath);
            return false;
        }
        
        // String inequality is ordinal and case-sensitive, so keys differing only in letter case
        // do not match.
        if (serverKey != moduleInformation.ServerKey)
        {
            _logger.LogError("ServerKey in ActivationInfo and ModuleInformation do not match: " + filePath);
            return false;
        }
        
        // A null ExpirationDate means the module never expires. Otherwise it is compared with
        // local time: a date of yesterday is rejected, while a date later today still passes until
        // that moment.
        if ( moduleInformation.ExpirationDate != null)
        {
            if (moduleInformation.ExpirationDate < DateTime.Now)
            {
                _logger.LogError("Module has expired: " + filePath);
                return false;
            }
        }

        // Namespaces are compared exactly; a second manifest with namespace "PrilaTo.A" after an
        // accepted "PrilaTo.A" is rejected.
        if ( moduleInformations.Exists(x => x.Namespace == moduleInformation.Namespace))
        {
            _logger.LogError("ModuleInformation already exists: " + moduleInformation.Namespace);
            return false;
        }

        return true;
    }
   
}
