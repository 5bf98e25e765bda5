/*
 * Three selectable languages; German has value 0, so it is the default.
 */
namespace PrilaTo.Core.Dto.Models
{
    public enum MsLanguage
    {
        German,
        English,
        French
    }
}
