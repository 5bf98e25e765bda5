/*
 * Has the same fields as AddUserRight2UserRequest, with no checks on either value.
 */
namespace PrilaTo.UserRight.Dto.Requests
{
   public class RemoveUserRight2UserRequest
    {
        public int IdUser { get; set; }
        public string Type { get; set; }
    }
}
