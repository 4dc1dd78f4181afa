using System;
using UnityEngine;

namespace SeldaDex.Utils
{
    /// <summary>
    /// Conversions that the views use.
    /// </summary>
    public static class ExtraFunctions
    {
        /// <summary>
        /// Turns "#RRGGBB" or "#RRGGBBAA" into a colour; alpha is 1 when it is left out.
        /// </summary>
        public static Color CompileColor(string hex)
        {
            string digits = hex.TrimStart('#');
            float alpha = digits.Length >= 8 ? Channel(digits, 6) : 1f;
            return new Color(Channel(digits, 0), Channel(digits, 2), Channel(digits, 4), alpha);
        }

        private static float Channel(string digits, int start)
        {
            return Convert.ToInt32(digits.Substring(start, 2), 16) / 255f;
        }
    }
}
