/*
 * Request body with application name, numeric user id and password.
 */
namespace PrilaTo.Auth.Dto.Requests
{
    public class AuthenticateRequest
    {
        public string Application { get; set; }
        public int IdUser { get; set; }
        public string Password { get; set; }
    }
}
