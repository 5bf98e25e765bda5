// Stands in for Windows.UI.Color and MAUI's Windows-only ToWindowsColor
// (Microsoft.Maui.Platform.ColorExtensions).
namespace Windows.UI
{
    public struct Color
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new() { A = a, R = r, G = g, B = b };
    }
}

namespace Microsoft.Maui.Platform
{
    public static class WindowsColorExtensions
    {
        public static global::Windows.UI.Color ToWindowsColor(this Microsoft.Maui.Graphics.Color color)
        {
            color.ToRgba(out byte r, out byte g, out byte b, out byte a);
            return global::Windows.UI.Color.FromArgb(a, r, g, b);
        }
    }
}
