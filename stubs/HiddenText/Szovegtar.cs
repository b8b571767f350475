// Stand-in for the text store Szovegtar.Get(int) (naplodataprovider.gazdasagiessql.cs), which hands out the
// program's hidden text by number. Nothing is decoded: every number gives an empty string.
namespace naplodotnet
{
    public static class Szovegtar
    {
        public static string Get(int id)
        {
            return string.Empty;
        }
    }
}
