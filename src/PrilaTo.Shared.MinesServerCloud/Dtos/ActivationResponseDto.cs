/*
 * Activation reply: the customer's name and its identifying Guid.
 */
namespace PrilaTo.Shared.MinesServerCloud.Dtos;

public class ActivationResponseDto
{
    public string CustomerName { get; set; } = string.Empty;
    public Guid GuidCustomer { get; set; }
}
