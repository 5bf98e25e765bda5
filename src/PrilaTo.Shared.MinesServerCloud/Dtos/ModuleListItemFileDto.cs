/*
 * One downloadable file of a version; BasePath selects its install folder.
 */
using PrilaTo.Shared.MinesServerCloud.Enums;

namespace PrilaTo.Shared.MinesServerCloud.Dtos;

public class ModuleListItemFileDto
{
    public Guid GuidModuleFile { get; set; }
    public Guid GuidModuleVersion { get; set; }
    public ModulePath BasePath { get; set; }
}
