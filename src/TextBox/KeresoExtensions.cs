using System.Linq;

namespace TextBox
{
    public static class KeresoExtensions
    {
        /// <summary>
        /// Igaz, ha a szöveg a keresett szavak mindegyikét tartalmazza (sorrendtől függetlenül).
        /// </summary>
        public static bool ContainsAnyAnd(this string s, string[] szavak)
        {
            if (s == null) return false;
            return szavak == null || szavak.All(w => s.Contains(w));
        }
    }
}
