/*
 * Activation request pairing an API key with a server key.
 */
namespace PrilaTo.Shared.MinesServerCloud.Dtos;

public class ActivationRequestDto
{
    public string ApiKey { get; set; } = string.Empty;
    public string ServerKey { get; set; } = string.Empty;
}
