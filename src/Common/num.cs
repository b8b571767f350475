using System;
using System.Globalization;

namespace naplodotnet
{
    /// <summary>Number helpers of the data layer.</summary>
    public static class num
    {
        /// <summary>
        /// A number written as text ("27", "27%", "27,00", "27.00", "1 234,5") as a double, so that
        /// rates written in either form compare equal; 0 when the text holds no number.
        /// </summary>
        public static double Szamstrtodb(string s)
        {
            string t = (s ?? string.Empty).Replace("%", string.Empty).Replace(" ", string.Empty).Replace("\u00a0", string.Empty).Trim();
            int v = t.LastIndexOf(','), p = t.LastIndexOf('.');
            if (v >= 0 && p >= 0) t = v > p ? t.Replace(".", string.Empty) : t.Replace(",", string.Empty);
            double d;
            return double.TryParse(t.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }
    }
}
