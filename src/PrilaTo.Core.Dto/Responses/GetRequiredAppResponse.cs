/*
 * Gives the required app version as an integer and where to download it.
 */
namespace PrilaTo.Core.Dto.Responses
{
    public class GetRequiredAppResponse
    {
        public int RequiredVersion { get; set; }
        public string DownloadUri { get; set; }
    }
}
