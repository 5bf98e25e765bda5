/*
 * Entity for the User table, plus an extension that turns a list of users into UserDto objects.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PrilaTo.Core.Dto.Models;

namespace PrilaTo.SelvaVel.Razor.Models;

[Table("User")]
public class User
{
    [Key]
    public int IdUser { get; set; }
    public string? DisplayName { get; set; }
    public string? Password { get; set; }
    public string? Userlevel { get; set; }
    public long UserRightmask { get; set; }
}

public static class UserExtensions
{
    /// <summary>
    /// Copies the id, display name, level and right mask but leaves Password out; order is kept,
    /// and an empty list gives an empty list.
    /// </summary>
    public static List<UserDto> ToUserDtos(this List<User> users)
    {
        return users.Select(u => new UserDto
        {
            IdUser = u.IdUser,
            DisplayName = u.DisplayName,
            Userlevel = u.Userlevel,
            UserRightmask = u.UserRightmask
        }).ToList();
    }
}
