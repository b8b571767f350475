// Stand-in for prineto.strcrypto.detxt(string) (naplodataprovider.folyoszamlasql.cs), which decodes the
// program's hidden text. Nothing is decoded: every call gives an empty string.
namespace naplodotnet
{
    public static class prineto
    {
        public static class strcrypto
        {
            public static string detxt(string s)
            {
                return string.Empty;
            }
        }
    }
}
