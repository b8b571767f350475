using System.Linq;

namespace naplodotnet
{
    /// <summary>
    /// The program's rights. Columns: name, code (stored in krgrjog.jog and kruserjog.jog), page,
    /// and the editions the right exists in (e, a, d); a right with none of them is not offered.
    /// </summary>
    public static class ujogok
    {
        public static readonly string[,] Jogok =
        {
            { "Könyvelés", "10", "1", "ead" },
            { "Könyvelés véglegesítése", "11", "1", "ead" },
            { "Új partner felvitele", "20", "2", "ead" },
            { "Partnerek módosítása", "21", "2", "ead" },
            { "Törzsadatok karbantartása", "30", "3", "ead" },
            { "Listák", "40", "4", "ead" },
            { "Időszakok kezelése", "50", "5", "ead" },
            { "Felhasználók és jogok kezelése", "60", "6", "ead" },
        };

        /// <summary>
        /// Whether the signed-in user holds the right jogkod (prgvar.Userjogok).
        /// </summary>
        public static bool JogaVan(int jogkod)
        {
            return prgvar.Userjogok != null && prgvar.Userjogok.Any(j => j.jogkod == jogkod && j.van);
        }
    }
}
