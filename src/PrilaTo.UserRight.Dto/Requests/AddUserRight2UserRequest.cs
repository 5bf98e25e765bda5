/*
 * Pairs a user id with a type string; setters accept any value, including null.
 */
namespace PrilaTo.UserRight.Dto.Requests
{
   public class AddUserRight2UserRequest
    {
        public int IdUser { get; set; }
        public string Type { get; set; }
    }
}
