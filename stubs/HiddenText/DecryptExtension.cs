// Stand-in for the string extension "...".Decrypt(key) (naplodataprovider.partner.cs), which decodes
// the program's hidden text. Nothing is decoded: every call gives an empty string.
namespace naplodotnet
{
    public static class DecryptExtension
    {
        public static string Decrypt(this string s, string key)
        {
            return string.Empty;
        }
    }
}
