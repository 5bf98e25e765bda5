/*
 * Holds a cloud customer's Guid, name and API key; IsValid needs a non-empty Guid and a name and
 * key that are not blank.
 */
namespace PrilaTo.SelvaVel.Razor.Models;

public class CloudCustomer
{
    public Guid GuidCustomer { get; set; } = Guid.Empty;
    public string CustomerName { get; set; } = string.Empty;
    public string ApiKey { get; set; } = string.Empty;
    public bool IsValid => GuidCustomer != Guid.Empty && !string.IsNullOrWhiteSpace(CustomerName) && !string.IsNullOrWhiteSpace(ApiKey);
}
