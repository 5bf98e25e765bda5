/*
 * Request body carrying a single refresh token, as LogoutRequest does.
 */
namespace PrilaTo.Auth.Dto.Requests
{
    public class RefreshAccessTokenRequest
    {
        public string RefreshToken { get; set; }
    }
}
