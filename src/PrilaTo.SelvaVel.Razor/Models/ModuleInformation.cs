/*
 * Describes a module by namespace, module and version Guids and server key, with optional expiry
 * and seat count.
 */
namespace PrilaTo.SelvaVel.Razor.Models;

public class ModuleInformation
{
    public string? Namespace { get; set; }
    public Guid GuidModule { get; set; }
    public Guid GuidModuleVersion { get; set; }
    public string? ServerKey { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public int? Seats { get; set; }
}
