using System;
using System.Globalization;

namespace naplodotnet
{
    /// <summary>Amounts as Hungarian text (space between thousands, decimal comma, two decimals).</summary>
    public static class HunFormat
    {
        private static readonly CultureInfo hu = new CultureInfo("hu-HU");

        /// <summary>The amount times szorzo (a rate; 1 leaves it as it is) in Hungarian format.</summary>
        public static string ToStringHUN(this decimal ertek, decimal szorzo = 1m)
        {
            return decimal.Round(ertek * szorzo, 2).ToString("N2", hu);
        }

        /// <summary>
        /// An amount already written as text (Hungarian or invariant) times szorzo, again in
        /// Hungarian format; empty text stays empty.
        /// </summary>
        public static string ToStringHUN(this string ertek, decimal szorzo = 1m)
        {
            if (string.IsNullOrWhiteSpace(ertek)) return ertek ?? string.Empty;
            return ((decimal)num.Szamstrtodb(ertek)).ToStringHUN(szorzo);
        }
    }
}
