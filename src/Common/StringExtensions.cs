namespace naplodotnet
{
    /// <summary>
    /// String helpers, called both as extensions and as StringExtensions.X(s, ...).
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>Replaces every occurrence of mit with mire.</summary>
        public static string MindStringCsere(this string s, string mit, string mire)
        {
            return string.IsNullOrEmpty(s) || string.IsNullOrEmpty(mit) ? s : s.Replace(mit, mire);
        }

        /// <summary>Like Substring, but a start or length past the end gives what there is; null stays null.</summary>
        public static string SafeSubstring(this string s, int start, int hossz)
        {
            if (s == null) return null;
            if (start >= s.Length) return string.Empty;
            return s.Substring(start, System.Math.Min(hossz, s.Length - start));
        }

        public static string UppercaseFirst(this string s)
        {
            return string.IsNullOrEmpty(s) ? s : char.ToUpper(s[0]) + s.Substring(1);
        }

        /// <summary>Pads with leading zeros to hossz characters: "7".strzero(4) is "0007".</summary>
        public static string strzero(this string s, int hossz)
        {
            return (s ?? string.Empty).PadLeft(hossz, '0');
        }

        /// <summary>The number in a zero-padded text ("0042" gives 42); 0 when it is not a number.</summary>
        public static int strzeroreverse(string s)
        {
            int i;
            return int.TryParse((s ?? string.Empty).Trim(), out i) ? i : 0;
        }

        /// <summary>The text without line breaks.</summary>
        public static string NoneSorInside(string s)
        {
            return (s ?? string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
        }
    }
}
