namespace PrilaTo.Auth.Dto.Responses
{
    /// <summary>
    /// AccessToken is a JWT whose "exp" claim tells when it runs out.
    /// </summary>
    public class AuthenticateResponse
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }
}
