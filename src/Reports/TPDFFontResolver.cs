using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Fonts;

namespace naplodotnet
{
    /// <summary>
    /// Font resolver for the PDF lists. PDFsharp 6 finds no fonts by itself on Linux, so the
    /// report fonts are read from TrueType files: Debian's fonts-dejavu-core
    /// (/usr/share/fonts/truetype/dejavu) first, then the same DejaVu files or Arial, Times New
    /// Roman and Courier New in the Windows font folder. Both families hold the Hungarian ő and ű.
    /// Family 0 is the sans face, 1 the serif face, 2 the fixed-width face; italic is simulated.
    /// </summary>
    public class TPDFFontResolver : IFontResolver
    {
        public static readonly string[] Csaladok = { "naplo-sans", "naplo-serif", "naplo-mono" };

        static readonly string[][] Fajlok =
        {
            new[] { "DejaVuSans.ttf", "arial.ttf" }, new[] { "DejaVuSans-Bold.ttf", "arialbd.ttf" },
            new[] { "DejaVuSerif.ttf", "times.ttf" }, new[] { "DejaVuSerif-Bold.ttf", "timesbd.ttf" },
            new[] { "DejaVuSansMono.ttf", "cour.ttf" }, new[] { "DejaVuSansMono-Bold.ttf", "courbd.ttf" },
        };

        static readonly object zar = new object();
        static readonly Dictionary<string, byte[]> betoltott = new Dictionary<string, byte[]>();

        /// <summary>Sets this resolver once for the whole program, unless one is already set.</summary>
        public static void Beallit()
        {
            lock (zar)
            {
                if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = new TPDFFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            int cs = Array.IndexOf(Csaladok, familyName);
            if (cs < 0) cs = familyName.IndexOf("mono", StringComparison.OrdinalIgnoreCase) >= 0 || familyName.IndexOf("courier", StringComparison.OrdinalIgnoreCase) >= 0 ? 2
                : familyName.IndexOf("serif", StringComparison.OrdinalIgnoreCase) >= 0 && familyName.IndexOf("sans", StringComparison.OrdinalIgnoreCase) < 0 || familyName.IndexOf("times", StringComparison.OrdinalIgnoreCase) >= 0 ? 1 : 0;
            return new FontResolverInfo("naplo-" + (cs * 2 + (bold ? 1 : 0)), false, italic);
        }

        public byte[] GetFont(string faceName)
        {
            lock (zar)
            {
                byte[] adat;
                if (betoltott.TryGetValue(faceName, out adat)) return adat;
                int i = int.Parse(faceName.Substring(6));
                string fajl = Keres(Fajlok[i]) ?? Keres(Fajlok[i - i % 2]) ?? Keres(Fajlok[0]);
                if (fajl == null)
                    throw new FileNotFoundException("No TrueType font for the PDF lists: install fonts-dejavu-core (" + Fajlok[i][0] + ")");
                adat = File.ReadAllBytes(fajl);
                betoltott[faceName] = adat;
                return adat;
            }
        }

        static string Keres(string[] nevek)
        {
            string windir = Environment.GetFolderPath(Environment.SpecialFolder.Fonts);
            foreach (string mappa in new[] { "/usr/share/fonts/truetype/dejavu", windir, AppDomain.CurrentDomain.BaseDirectory })
                foreach (string nev in nevek)
                {
                    if (string.IsNullOrEmpty(mappa)) continue;
                    string ut = Path.Combine(mappa, nev);
                    if (File.Exists(ut)) return ut;
                }
            return null;
        }
    }
}
