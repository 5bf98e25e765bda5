/*
 * Manifest data for a module, with caption, version, description, install time and module
 * information as text, paired with a file path in ModuleManifestResult.
 */
namespace PrilaTo.SelvaVel.Razor.Models;

public class ModuleManifest
{
    public string? Caption { get; set; }
    public string? Version { get; set; }
    public string? Description { get; set; }
    public DateTime Installed { get; set; }
    public string? ModuleInformation { get; set; }
}

public class ModuleManifestResult
{
    public string FilePath { get; set; } = string.Empty;
    public ModuleManifest? ModuleManifest { get; set; }
}
