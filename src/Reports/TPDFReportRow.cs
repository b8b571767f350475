using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using PdfSharp.Drawing;

namespace naplodotnet
{
    /// <summary>
    /// A row format of TPDFReport: column count, widths (percent of the table width), alignment
    /// (0 left, 1 centre, 2 right), header texts and the texts of the row to draw, fonts, the
    /// table's width (percent of the usable width) and left margin (mm). It also carries the
    /// cell-by-cell writers (Cells..., cells/uj) and the free table (tablafn) some lists fill.
    /// </summary>
    public class TPDFReportRow
    {
        internal const int MAX = 30;
        internal TPDFReport szulo;
        internal bool szabad;

        public string[] adat = Ures(), fejlecadat = Ures();
        public double[] szelesseg = Enumerable.Repeat(10.0, MAX).ToArray();
        public int[] igazitas = new int[MAX], cfontsstyle = new int[MAX], minusjellel = new int[MAX];
        internal int[] fejlecigazitas;
        public int oszlopokszama = 10;
        public double fontsize = 8, fejfontsize, balmargo, tablaszelesseg = 100;
        public TPDFBetustilus fontstyle, fejfontstyle;
        /// <summary>nyomtat: the row is drawn; feher: white background (else every second row is shaded); sbold: bold row.</summary>
        public bool fejlecalavonal, nyomtat = true, feher = true, sbold, szegely, alavonal;
        public string felirat, felirat1, felirat2, felirat3, felirat4;
        /// <summary>Rows drawn since the header; with fejlecshowmode a 0 here asks for the header again.</summary>
        public int fejlecsorvalt;
        public bool fejlecshowmode;

        public TPDFReportRow() { }

        /// <param name="old">columns</param>
        /// <param name="sz">cell frames</param>
        /// <param name="v">rule under each row</param>
        /// <param name="fsize">font size, 0 for the default 8</param>
        /// <param name="nyomtat">the row is drawn</param>
        /// <param name="feher">white background</param>
        /// <param name="nc">columns left out of the print</param>
        public TPDFReportRow(TPDFTABLAOSZLOP[] old, bool sz, bool v, double fsize, bool nyomtat, bool feher, int[] nc)
        {
            oszlopokszama = old.Length;
            fejlecigazitas = new int[MAX];
            for (int c = 0; c < old.Length; c++)
            {
                fejlecadat[c] = old[c].felirat ?? string.Empty;
                adat[c] = old[c].adat ?? string.Empty;
                szelesseg[c] = nc.Contains(c) ? 0 : old[c].szelesseg;
                igazitas[c] = (int)old[c].adatigazitas;
                fejlecigazitas[c] = (int)old[c].feliratigazitas;
            }
            szegely = sz;
            alavonal = v;
            if (fsize > 0) fontsize = fsize;
            this.nyomtat = nyomtat;
            this.feher = feher;
        }

        static string[] Ures()
        {
            return Enumerable.Repeat(string.Empty, MAX).ToArray();
        }

        /// <summary>Left edge and width of the table in points; html: widths and table width in millimetres.</summary>
        internal double[] Tabla(bool html)
        {
            double x = szulo.BalSzel + balmargo * TPDFReport.MM;
            double max = szulo.BalSzel + szulo.Hasznos - x;
            double w = html ? tablaszelesseg * TPDFReport.MM : szulo.Hasznos * (tablaszelesseg > 0 && tablaszelesseg <= 100 ? tablaszelesseg : 100) / 100;
            return new[] { x, Math.Max(Math.Min(w, max), 1) };
        }

        /// <summary>
        /// Cells of this format for the texts: widths scaled down when they add up to more than the
        /// table. oszlopok, when more than oszlopokszama, is the number of columns the line fills;
        /// a column past the set count is laid out as the last set column (width, alignment, style).
        /// </summary>
        internal List<TPDFCella> Cellak(string[] szovegek, bool fej, bool html, int oszlopok = 0)
        {
            double[] xw = Tabla(html);
            int n = Math.Min(Math.Max(oszlopokszama, oszlopok), MAX);
            Func<int, int> m = c => c < oszlopokszama || oszlopokszama <= 0 ? c : oszlopokszama - 1;
            double egyseg = html ? TPDFReport.MM : xw[1] / 100;
            double osszeg = Enumerable.Range(0, n).Sum(c => szelesseg[m(c)]) * egyseg;
            double arany = osszeg > xw[1] ? xw[1] / osszeg : 1;
            List<TPDFCella> ki = new List<TPDFCella>();
            double x = xw[0];
            for (int c = 0; c < n; c++)
            {
                double w = szelesseg[m(c)] * egyseg * arany;
                if (w <= 0) continue;
                string sz = c < szovegek.Length ? szovegek[c] ?? string.Empty : string.Empty;
                int st = fej ? (int)fejfontstyle : fontstyle | cfontsstyle[m(c)] | (sbold ? 1 : 0);
                if (html)
                {
                    if (Regex.IsMatch(sz, "<(b|strong)>", RegexOptions.IgnoreCase)) st |= 1;
                    if (Regex.IsMatch(sz, "<(i|em)>", RegexOptions.IgnoreCase)) st |= 2;
                    sz = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(sz, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", string.Empty));
                }
                double meret = fej && fejfontsize > 0 ? fejfontsize : fontsize;
                ki.Add(new TPDFCella { szoveg = sz, x = x, w = w, igazitas = fej && fejlecigazitas != null ? fejlecigazitas[c] : igazitas[m(c)], font = szulo.Font(meret, st, html) });
                x += w;
            }
            return ki;
        }

        #region cells[,] and uj

        public string[,] cells = new string[10, MAX];
        /// <summary>Line of cells being filled.</summary>
        public int sor;
        public int oszlopok { get { return oszlopokszama; } set { oszlopokszama = value; } }

        /// <summary>
        /// Draws the lines filled in cells, clears them and starts again at line 0, leaving n - 1
        /// empty lines. Lines that other row formats were given before and have not drawn yet go
        /// first.
        /// </summary>
        public void uj(int n)
        {
            szulo.CellakKi(this);
            sor = 0;
            if (n > 1 && szulo != null) szulo.Soremeles((n - 1) * fontsize * 1.2 / TPDFReport.MM);
        }

        /// <summary>Draws the lines of cells that hold text, each as far as its last filled column, and clears them.</summary>
        internal void CellakRajzol()
        {
            for (int l = 0; l < cells.GetLength(0); l++)
            {
                int utolso = MAX - 1;
                while (utolso >= 0 && string.IsNullOrEmpty(cells[l, utolso])) utolso--;
                if (utolso < 0) continue;
                string[] sz = Enumerable.Range(0, MAX).Select(c => cells[l, c] ?? string.Empty).ToArray();
                for (int c = 0; c < MAX; c++) cells[l, c] = null;
                szulo.SorKezd(this);
                szulo.Rajzol(Cellak(sz, false, false, utolso + 1), szegely, null, alavonal);
            }
        }

        #endregion

        #region cell by cell writing

        readonly List<Tuple<string, int, int, int>> cellasor = new List<Tuple<string, int, int, int>>();
        int kovoszlop;

        /// <summary>Starts a line: the first cell goes to column oszlop.</summary>
        public void CellSor(object ertek, int oszlop, string formatum, int igazit)
        {
            cellasor.Clear();
            kovoszlop = oszlop;
            Cells(ertek, formatum, igazit);
        }

        /// <summary>Next cell of the line: bold, hidden (drawn empty) or empty when zero, as asked.</summary>
        public void Cells(object ertek, string formatum, int igazit, bool vastag = false, bool rejtett = false, bool nullaures = false)
        {
            CellaBe(ertek, formatum, igazit, 1, vastag, rejtett, nullaures);
        }

        /// <summary>A cell that spans oszlopszam columns, starting at column oszlop when that is further right.</summary>
        public void CellsSor(string ertek, int oszlop, string formatum, int igazit, int oszlopszam)
        {
            kovoszlop = Math.Max(kovoszlop, oszlop);
            CellaBe(ertek, formatum, igazit, oszlopszam, false, false, false);
        }

        /// <summary>Last cell of the line; then the line is drawn, with a rule under it or cell frames when asked.</summary>
        public void CellSorVege(object ertek, string formatum, bool vastag, bool rejtett, bool nullaures, bool vonal, bool keret)
        {
            CellaBe(ertek, formatum, 0, 1, vastag, rejtett, nullaures);
            double[] xw = Tabla(false);
            int n = Math.Min(oszlopokszama, MAX);
            double osszeg = szelesseg.Take(n).Sum() * xw[1] / 100;
            double arany = osszeg > xw[1] ? xw[1] / osszeg : 1;
            List<TPDFCella> ki = new List<TPDFCella>();
            foreach (Tuple<string, int, int, int> c in cellasor)
            {
                if (c.Item2 >= n) continue;
                double x = xw[0] + szelesseg.Take(c.Item2).Sum() * xw[1] / 100 * arany;
                double w = szelesseg.Skip(c.Item2).Take(Math.Min(c.Item3, n - c.Item2)).Sum() * xw[1] / 100 * arany;
                if (w > 0) ki.Add(new TPDFCella { szoveg = c.Item1, x = x, w = w, igazitas = c.Item4 & 3, font = szulo.Font(fontsize, fontstyle | cfontsstyle[c.Item2] | (sbold ? 1 : 0) | (c.Item4 >> 2)) });
            }
            cellasor.Clear();
            kovoszlop = 0;
            szulo.SorKezd(this);
            szulo.Rajzol(ki, keret || szegely, null, vonal || alavonal);
        }

        void CellaBe(object ertek, string formatum, int igazit, int span, bool vastag, bool rejtett, bool nullaures)
        {
            string sz;
            IFormattable f = ertek as IFormattable;
            if (rejtett || ertek == null || (nullaures && f != null && !(ertek is DateTime) && Convert.ToDecimal(ertek) == 0)) sz = string.Empty;
            else if (!string.IsNullOrEmpty(formatum) && f != null) sz = f.ToString(formatum, null);
            else if (ertek is decimal || ertek is double || ertek is float) sz = string.Format(prgvar.numformat, ertek);
            else if (ertek is DateTime) sz = ((DateTime)ertek).ToString("yyyy.MM.dd");
            else sz = Convert.ToString(ertek);
            cellasor.Add(Tuple.Create(sz, kovoszlop, Math.Max(span, 1), (igazit > 2 ? 0 : igazit) | (vastag ? 4 : 0)));
            kovoszlop += Math.Max(span, 1);
        }

        #endregion

        #region free table (tablafn)

        public TPDFTablaFn tablafn = new TPDFTablaFn();
        public TPDFMeretek measures = new TPDFMeretek();
        /// <summary>Column widths of the free table in relative parts; the same array as measures.widths.</summary>
        public short[] fwidth { get { return measures.widths; } set { measures.widths = value; } }
        /// <summary>Extra left offset and right margin of the free table, points.</summary>
        public double minx, MarginRight;
        /// <summary>Lowest position a free-table line may start at; extra space before each line; one-off space before the next line (points).</summary>
        public double mjy, sornyitas, conty;
        /// <summary>With michx set, legyentablazat also puts the left offset back to 0.</summary>
        public bool michx;
        /// <summary>Rule under the free-table lines: on/off, insets left and right, offset under the line (null: at its foot), thickness.</summary>
        public bool van_listavonal;
        public double listavonalleft, listavonalright, listavonalvastag = 1;
        public double? listavonaltop;

        public double PdfPageX { get { return szulo.OldalSz; } }
        public double PdfPageY { get { return szulo.OldalM; } }
        /// <summary>Position on the page, points from the top.</summary>
        public double y { get { return szulo.aktY; } set { szulo.aktY = value; } }

        /// <summary>Starts a new free table at the current position.</summary>
        public void legyentablazat()
        {
            tablafn = new TPDFTablaFn();
            if (michx) minx = 0;
        }

        public void jumptocolx(int oszlop)
        {
            tablafn.col = oszlop;
        }

        /// <summary>Last filled column of the current line of the free table and its left edge in points.</summary>
        public TPDFSpan GetBspawLastIndex()
        {
            string[] sorx = tablafn.fonts[0][Math.Max(tablafn.row - 1, 0)];
            int x = Array.FindLastIndex(sorx, s => !string.IsNullOrEmpty(s));
            short[] sz = fwidth ?? new short[0];
            double osszeg = sz.Sum(v => (double)v);
            double teljes = szulo.Hasznos - MarginRight - minx - balmargo * TPDFReport.MM;
            double bal = szulo.BalSzel + balmargo * TPDFReport.MM + minx + (osszeg > 0 ? teljes * sz.Take(Math.Max(x, 0)).Sum(v => (double)v) / osszeg : 0);
            return new TPDFSpan { x = Math.Max(x, 0), bal = bal };
        }

        /// <summary>Draws the filled lines of the free table, columns tol..ig, ruled when vonal and van_listavonal; torol clears them.</summary>
        public void TablaSorRajzol(int tol, int ig, XBrush hatter, int vonal, bool torol)
        {
            TPDFTablaBlokk b = tablafn.fonts[0];
            for (int l = 0; l < b.sorok.Count; l++)
            {
                if (b.sorok[l].All(string.IsNullOrEmpty)) continue;
                double y0 = szulo.aktY;
                szulo.FtSor(this, b.sorok[l], tol, ig, false, hatter);
                szulo.MibenRendSzama += szulo.MibenRendJSzama;
                if (vonal > 0 && van_listavonal)
                {
                    double ly = listavonaltop.HasValue ? y0 + listavonaltop.Value : szulo.aktY;
                    double x0 = szulo.BalSzel + balmargo * TPDFReport.MM + minx + listavonalleft;
                    double x1 = szulo.BalSzel + szulo.Hasznos - MarginRight - listavonalright;
                    szulo.Vonalat(x0, x1, ly, listavonalvastag * 0.5);
                }
                if (torol) for (int c = 0; c < b.sorok[l].Length; c++) b.sorok[l][c] = null;
            }
        }

        #endregion
    }

    public class TPDFTablaFn
    {
        /// <summary>Blocks of lines of cells; fonts[0][line][column] is the text of a cell.</summary>
        public List<TPDFTablaBlokk> fonts = new List<TPDFTablaBlokk> { new TPDFTablaBlokk() };
        public int col, row;
        public bool vancime;
    }

    public class TPDFTablaBlokk
    {
        internal readonly List<string[]> sorok = new List<string[]>();

        public string[] this[int sor]
        {
            get
            {
                while (sorok.Count <= sor) sorok.Add(new string[TPDFReportRow.MAX]);
                return sorok[sor];
            }
        }

        /// <summary>Number of columns in use: one past the last filled column of any line.</summary>
        public int Count { get { return sorok.Count == 0 ? 0 : sorok.Max(s => Array.FindLastIndex(s, x => !string.IsNullOrEmpty(x)) + 1); } }

        /// <summary>Longest text of a column, in characters.</summary>
        public int StrLength(int oszlop)
        {
            return sorok.Select(s => (s[oszlop] ?? string.Empty).Length).DefaultIfEmpty(0).Max();
        }

        /// <summary>Longest word of a column, in characters.</summary>
        public int Maxwidth(int oszlop)
        {
            return sorok.SelectMany(s => (s[oszlop] ?? string.Empty).Split(' ')).Select(w => w.Length).DefaultIfEmpty(0).Max();
        }
    }

    public class TPDFMeretek
    {
        public short[] widths;
    }

    public class TPDFSpan
    {
        public int x;
        public double bal;
    }
}
