using System;
using System.Windows.Media;

namespace App
{
    /// <summary>
    /// Brightness of a colour (0 to 255) and colours made darker or brighter by a percentage, as SpinnerPalette uses them.
    /// </summary>
    public static class ColorMath
    {
        public static int GetBrightness(Color color)
        {
            return (color.R * 299 + color.G * 587 + color.B * 114) / 1000;
        }

        public static Color AdjustDark(Color color, byte percent)
        {
            int keep = 100 - Math.Min((int) percent, 100);
            return Color.FromArgb(color.A, (byte) (color.R * keep / 100), (byte) (color.G * keep / 100), (byte) (color.B * keep / 100));
        }

        public static Color AdjustBright(Color color, byte percent)
        {
            int add = Math.Min((int) percent, 100);
            return Color.FromArgb(color.A, (byte) (color.R + (255 - color.R) * add / 100), (byte) (color.G + (255 - color.G) * add / 100), (byte) (color.B + (255 - color.B) * add / 100));
        }
    }
}
