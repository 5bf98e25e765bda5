/*
 * Reads and writes the JSON manifest files that describe installed modules. Loading collects
 * top-level "*.manifest" files from the Easyjob base path and, recursively, "PrilaTo.*.manifest"
 * files from the SelvaVel base path. It pairs each parsed manifest with its file path for
 * ModuleInformationService to decrypt and validate. Writing decrypts the licence data carried by a
 * module DTO and builds a ModuleInformation stamped with the current server key. That object is
 * serialized and encrypted, then stored in the manifest file named after the module namespace.
 * Encrypt is called with the same false argument that ModuleInformationService passes to Decrypt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.Extensions.Logging;

using PrilaTo.SelvaVel.Razor.Models;
using PrilaTo.Shared.MinesServerCloud.Dtos;
using PrilaTo.Shared.MinesServerCloud.Enums;

namespace PrilaTo.SelvaVel.Razor.Services;

public class ModuleManifestService(DataShareService dataShareService,
    Microsoft.Extensions.Logging.ILogger<ModuleManifestService> logger, 
    CryptoService cryptoService, ActivationInfoService activationInfoService,
    BasePathService basePathService)
{
    private readonly DataShareService _dataShareService = dataShareService;
    private readonly Microsoft.Extensions.Logging.ILogger<ModuleManifestService> _logger = logger;
    private readonly CryptoService _cryptoService = cryptoService;
    private readonly ActivationInfoService _activationInfoService = activationInfoService;
    private readonly BasePathService _basePathService = basePathService;
    /// <summary>
    /// Overwritten on every read of ModuleManifests; the getter never returns an earlier value from
    /// it.
    /// </summary>
    private List<ModuleManifestResult>? _moduleManifests;
    
    public List<ModuleManifestResult> ModuleManifests
    {
        get
        {
            _moduleManifests = LoadAndParseManifestFilesInDataSharePathPrilaTo();
            return _moduleManifests;
        }
    }

    /// <summary>
    /// Returns false on every failure path, including any exception, which is swallowed without
    /// logging. An existing manifest with the same name is overwritten.
    /// </summary>
    public bool CreateNewManifestFile(ModuleListItemDto module, ModuleListItemVersionDto moduleVersion)
    {
        try
        {
            // The DTO's licence data arrives encrypted; an empty decrypted string ends creation
            // with false.
            string licencInformation = _cryptoService.Decrypt(module.ModuleInformation.LicenceInformation, false);
            if (string.IsNullOrEmpty(licencInformation))
            {
                return false;
            }

            LicenceInformation? licenceInformationObject = JsonSerializer.Deserialize<LicenceInformation>(licencInformation);
            if (licenceInformationObject == null)
            {
                return false;
            }

            // ServerKey falls back to an empty string when activation has none.
            // ModuleInformationService rejects an empty key, so such a manifest is written but
            // never validates.
            ModuleInformation moduleInformation = new()
            {
                ExpirationDate = licenceInformationObject.ExpirationDate,
                GuidModule = module.GuidModule,
                GuidModuleVersion = moduleVersion.GuidModuleVersion,
                Namespace = module.Namespace,
                Seats = licenceInformationObject.Seats,
                ServerKey = _activationInfoService.ServerKey ?? string.Empty,
            };

            // Only ModuleInformation is encrypted; caption, description, version and install time
            // stay readable in the manifest JSON.
            string moduleInformationStr = JsonSerializer.Serialize(moduleInformation);

            ModuleManifest moduleManifest = new()
            {
                Caption = module.Caption,
                Description = module.ShortDescription,
                Installed = DateTime.Now,
                ModuleInformation = _cryptoService.Encrypt(moduleInformationStr, false),
                Version = moduleVersion.Version
            };

            string moduleManifestStr = JsonSerializer.Serialize(moduleManifest);

            // The file name must end in ".manifest" and, for modules in the second location, begin
            // with "PrilaTo." to match the search patterns used when loading.
            string fileName = module.Namespace + ".manifest";
            string directoryPath = string.Empty;
            // Namespaces starting with "PrilaTo" get their own subfolder under the SelvaVel path,
            // which is searched recursively; all others go flat into the Easyjob path, which is
            // searched only at the top level.
            if (module.Namespace.StartsWith("PrilaTo"))
            {
                // For example, "PrilaTo.Foo" is written to
                // SelvaVel/PrilaTo.Foo/PrilaTo.Foo.manifest, while "Other.Mod" is written to
                // Easyjob/Other.Mod.manifest.
                string? modulePath = _basePathService.GetBasePath(ModulePath.SelvaVel);
                if (modulePath == null)
                {
                    return false;
                }
                directoryPath = Path.Combine(modulePath, module.Namespace);
            }
            else
            {
                string? modulePath = _basePathService.GetBasePath(ModulePath.Easyjob);
                if (modulePath == null)
                {
                    return false;
                }

                directoryPath = modulePath;
            }

            // Guards against a base path that is an empty string rather than null.
            if (string.IsNullOrEmpty(directoryPath))
            {
                return false;
            }

            if ( !Directory.Exists(directoryPath))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(directoryPath);
            }

            //create file with manifest content
            File.WriteAllText(Path.Combine(directoryPath,fileName), moduleManifestStr);
            
            return true;
        }
        catch (Exception)
        {
            return false;
        }

    }

    /// <summary>
    /// Any missing share directory or base path yields an empty list. Errors are logged and never
    /// propagate, so callers always receive a list.
    /// </summary>
    private List<ModuleManifestResult> LoadAndParseManifestFilesInDataSharePathPrilaTo()
    {
        var moduleManifestResults =new List<ModuleManifestResult>();
        try
        {
            // Loading stops when no share directory is set, even though the search paths come from
            // BasePathService.
            if (_dataShareService.ShareDirectory == null)
            {
                return new List<ModuleManifestResult>();
            }

            string? easyjobPart = _basePathService.GetBasePath(ModulePath.Easyjob);
            if (easyjobPart == null)
            {
                return new List<ModuleManifestResult>();
            }

            string? prilaToParth = _basePathService.GetBasePath(ModulePath.SelvaVel);
            if (prilaToParth == null)
            {
                return new List<ModuleManifestResult>();
            }

            DirectoryInfo easyjobDirectory = new(easyjobPart);
            DirectoryInfo minesServerDirectory = new(prilaToParth);

            // GetFiles throws if a base directory does not exist; the outer catch then returns the
            // still-empty list.
            FileInfo[] easyjobPartFiles = easyjobDirectory.GetFiles("*.manifest", SearchOption.TopDirectoryOnly);
            FileInfo[] prilaToParthFiles = minesServerDirectory.GetFiles("PrilaTo.*.manifest", SearchOption.AllDirectories);

            // Easyjob manifests come first, so with duplicate namespaces ModuleInformationService
            // keeps the Easyjob one if it is valid.
            foreach (FileInfo manifestFile in easyjobPartFiles.Concat(prilaToParthFiles))
            {
                try
                {
                    string filePath = manifestFile.FullName;
                    Console.WriteLine($"Processing manifest file: {filePath}");
                    // Each file has its own try, so unreadable or malformed JSON skips only that
                    // file.
                    ModuleManifest? moduleManifest = JsonSerializer.Deserialize<ModuleManifest>(Helpers.LongPathHelper.ReadAllText(filePath));

                    if (moduleManifest == null)
                    {
                        _logger.LogError("Failed to deserialize manifest file: " + manifestFile.FullName);
                        continue;
                    }

                    // Manifests without ModuleInformation are dropped here, so
                    // ModuleInformationService never tries to decrypt an empty value.
                    if (string.IsNullOrEmpty(moduleManifest.ModuleInformation))
                    {
                        _logger.LogError("ModuleInformation is empty in manifest file: " + manifestFile.FullName);
                        continue;
                    }

                    ModuleManifestResult result = new()
                    {
                        FilePath = filePath,
                        ModuleManifest = moduleManifest
                    };
                    moduleManifestResults.Add(result);
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Error processing manifest file: " + manifestFile.FullName);
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to retrieve all manifests.");
        }

        return moduleManifestResults;    
    }
}
