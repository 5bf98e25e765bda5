/*
 * One module version; InstallService orders versions by the three numeric parts, not the Version
 * string.
 */
namespace PrilaTo.Shared.MinesServerCloud.Dtos;

public class ModuleListItemVersionDto
{
    public Guid GuidModuleVersion { get; set; }
    public int VersionMajor { get; set; }
    public int VersionMinor { get; set; }
    public int VersionPatch { get; set; }
    public string Version { get; set; } = string.Empty;
    public List<ModuleListItemFileDto> Files { get; set; } = [];
}
