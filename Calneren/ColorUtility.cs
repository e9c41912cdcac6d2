using System;
using System.Globalization;
using System.Windows.Media;

namespace Calneren
{
    /// <summary>
    /// Reads colors written in hexadecimal.
    /// </summary>
    public static class ColorUtility
    {
        /// <summary>
        /// Gets the color of a "#AARRGGBB" or "#RRGGBB" value; the latter is opaque.
        /// </summary>
        /// <param name="hexValue">The hexadecimal value.</param>
        public static Color GetFromHexValue(string hexValue)
        {
            var hex = hexValue.TrimStart('#');
            if (hex.Length == 6) hex = "FF" + hex;
            if (hex.Length != 8) throw new FormatException("The color value must be #AARRGGBB or #RRGGBB.");

            var value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }
    }
}
