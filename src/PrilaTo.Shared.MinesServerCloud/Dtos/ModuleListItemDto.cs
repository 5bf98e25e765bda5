/*
 * Catalogue entry of a cloud module with descriptions, licence data and its versions;
 * InstallService uses Namespace to name the module's folder and manifest file.
 */
using PrilaTo.Shared.MinesServerCloud.Enums;

namespace PrilaTo.Shared.MinesServerCloud.Dtos;

public class ModuleListItemDto
{
    public Guid GuidModule { get; set; }
    public string Namespace { get; set; } = string.Empty;
    public string Caption { get; set; } = string.Empty;
    public string ShortDescription { get; set; } = string.Empty;
    public string? Image { get; set; }
    public ModuleType ModuleType { get; set; }
    public ModuleListState State { get; set; }
    public ModuleListItemInformationDto ModuleInformation { get; set; } = new();
    /// <summary>
    /// Defaults to an empty list, so a module without versions enumerates nothing instead of
    /// throwing.
    /// </summary>
    public List<ModuleListItemVersionDto> ModuleVersions { get; set; } = [];
}

public class ModuleListItemInformationDto
{
    /// <summary>
    /// Seats and expiry of this customer's licence, encrypted as the app's other secrets are.
    /// </summary>
    public string LicenceInformation { get; set; } = string.Empty;
    public string? LongDescription { get; set; }
    public string? WebUrl { get; set; }
}
