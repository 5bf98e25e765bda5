using System.Globalization;

namespace PrilaTo.Core.Razor.Services;

public partial class MsPropertyService
{
    /// <summary>
    /// The inverse of ConvertValue: writes a value with the invariant culture, so it parses back on
    /// every device locale. Null stays null, bool becomes "true" or "false", DateTime the
    /// round-trip format.
    /// </summary>
    private string? ConvertToString<T>(T value)
    {
        return value switch
        {
            null => null,
            string text => text,
            bool flag => flag ? "true" : "false",
            DateTime date => date.ToString("o", CultureInfo.InvariantCulture),
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString()
        };
    }
}
