/*
 * Entity for the Properties table with an integer key, a required name, and an optional value and
 * type; other services look rows up by Name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PrilaTo.SelvaVel.Razor.Models;

[Table("Properties")]
public class Properties
{
    [Key]
    public int IdProperties { get; set; }
    [Required]
    public string Name { get; set; }
    public string? Value { get; set; }
    public int? Type { get; set; }
}
