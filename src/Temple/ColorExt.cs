/*
 * Parses HTML-style hex colour strings into Unity Colors, with a caller-given fallback for
 * anything that does not parse.
 */
using System.Globalization;
using UnityEngine;

namespace Temple
{
    public static class ColorExt
    {
        /// <summary>
        /// Reads an HTML hex colour (#RGB, #RGBA, #RRGGBB or #RRGGBBAA; the # is optional). Anything
        /// else gives the fallback.
        /// </summary>
        public static Color ParseHtmlColor(this string html, Color fallback = default(Color))
        {
            if (string.IsNullOrEmpty(html))
                return fallback;
            // TrimStart drops every leading #, so "##FFF" parses too.
            var hex = html.TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
            {
                // Short forms double each digit: "F80" becomes "FF8800", and "F80C" becomes
                // "FF8800CC".
                var doubled = new char[hex.Length * 2];
                for (int i = 0; i < hex.Length; i++)
                    doubled[i * 2] = doubled[i * 2 + 1] = hex[i];
                hex = new string(doubled);
            }
            uint value;
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                return fallback;
            // Six digits get opaque alpha as the low byte: "FF8800" becomes 0xFF8800FF, which
            // gives (1, 0.533, 0, 1).
            if (hex.Length == 6)
                value = (value << 8) | 0xFF;
            return new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
        }
    }
}
