// Stand-in for the WordsMatching string-similarity library (not served): the score of two partner
// names that naplodataprovider.partnerkereses.cs (PartnerekKeresHasonlo) compares against 80 percent.
// Score is 1 - edit distance / length of the longer name, over the names lower-cased with their
// runs of blanks made single: 1 for equal names, 0 for names with nothing in common.
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace WordsMatching
{
    public class MatchsMaker
    {
        public MatchsMaker(string left, string right)
        {
            string a = Normal(left), b = Normal(right);
            int hossz = Math.Max(a.Length, b.Length);
            Score = hossz == 0 ? 1f : 1f - (float)Tavolsag(a, b) / hossz;
        }

        public float Score { get; private set; }

        private static string Normal(string s)
        {
            return Regex.Replace((s ?? string.Empty).Trim().ToLower(CultureInfo.CurrentCulture), @"\s+", " ");
        }

        // Levenshtein distance: the fewest insertions, deletions and substitutions from a to b.
        private static int Tavolsag(string a, string b)
        {
            int[] elozo = new int[b.Length + 1], akt = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++) elozo[j] = j;
            for (int i = 1; i <= a.Length; i++)
            {
                akt[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    int csere = elozo[j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1);
                    akt[j] = Math.Min(csere, Math.Min(elozo[j] + 1, akt[j - 1] + 1));
                }
                int[] t = elozo; elozo = akt; akt = t;
            }
            return elozo[b.Length];
        }
    }
}
