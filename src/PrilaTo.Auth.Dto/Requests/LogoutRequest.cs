/*
 * Request body carrying a single refresh token for logout.
 */
namespace PrilaTo.Auth.Dto.Requests
{
    public class LogoutRequest
    {
        public string RefreshToken { get; set; }
    }
}
