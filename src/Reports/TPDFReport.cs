using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace naplodotnet
{
    /// <summary>
    /// Table report writer of the lists. The report holds row formats in r[]: r[0] carries the
    /// title lines (felirat..felirat4), the others a column layout (widths in percent of the table
    /// width, alignment 0 left, 1 centre, 2 right, header texts) and the texts of the row being
    /// drawn (adat). TablazatSorRajzol draws one row of a format, with its header first when asked;
    /// a page break repeats the header in force. The drawing goes to PDFsharp; pdfSave writes the
    /// file named by fname. Sizes are in points unless a member says millimetres.
    /// </summary>
    public class TPDFReport
    {
        public enum Enumalign { aleft = 0, acenter = 1, aright = 2 }
        public enum EnumfontStyle { regular = 0, Bold = 1 }

        internal const double MM = 72 / 25.4;
        const double Bal = 15 * MM, Jobb = 15 * MM, Fent = 12 * MM, Lent = 16 * MM;

        public List<TPDFReportRow> r = new List<TPDFReportRow>();
        public TPDFFoFejlec FoFejlec = new TPDFFoFejlec();
        public string fname = string.Empty;
        public string cegnev = string.Empty, regfelh = string.Empty, PRGNEV = string.Empty, PRGVER = string.Empty;
        public bool b_landscape, b_header = true, b_footer = true, kellsave;
        /// <summary>0: A4 portrait, 1: A4 landscape.</summary>
        public int Oldaltipus;
        /// <summary>0: sans, 1: serif, 2: fixed-width face.</summary>
        public int Fonttipus;
        /// <summary>Text set by the caller for the next keszultsigiszovegbe.</summary>
        public string keszultsegiszoveg = string.Empty;
        /// <summary>Running number of the free-table lines drawn and the step it grows by per line.</summary>
        public int MibenRendSzama, MibenRendJSzama;
        /// <summary>Header lines of the Tablazat... functions (second line and the one above it).</summary>
        public string[] Tablazatfejlec, Tablazatfejlecseged;

        PdfDocument doc;
        PdfPage page;
        XGraphics gfx;
        internal double aktY;
        int aktfejlec = -1, utolsosor = -1, zebra, csaladhtml = -1;
        bool fofejlecvolt, tablazatfejlecvan, tablazatvonal, vegleges;
        /// <summary>Page and position right under the row header drawn last.</summary>
        PdfPage fejlecoldal;
        double fejlecalja;
        string utolsofelirat;
        readonly Dictionary<string, XFont> fontok = new Dictionary<string, XFont>();

        static TPDFReport()
        {
            TPDFFontResolver.Beallit();
        }

        public TPDFReport() : this(null, false) { }

        /// <param name="dllpath">folder of the program's report parts (kept for the callers; the drawing needs none)</param>
        /// <param name="fekvo">landscape pages</param>
        public TPDFReport(string dllpath, bool fekvo)
        {
            b_landscape = fekvo;
            for (int i = 0; i < 10; i++) r.Add(new TPDFReportRow { szulo = this });
        }

        internal double OldalSz { get { return (b_landscape || Oldaltipus == 1) ? 842 : 595; } }
        internal double OldalM { get { return (b_landscape || Oldaltipus == 1) ? 595 : 842; } }
        internal double Hasznos { get { return OldalSz - Bal - Jobb; } }
        internal double BalSzel { get { return Bal; } }

        #region page frame

        void Nyit()
        {
            if (doc == null)
            {
                doc = new PdfDocument();
                doc.Info.Title = FoFejlec.listanev ?? string.Empty;
                doc.Info.Subject = FoFejlec.tablak ?? string.Empty;
                doc.Info.Creator = (PRGNEV + " " + PRGVER).Trim();
            }
            if (page == null) Ujoldal();
        }

        /// <summary>Starts a new page; on pages after the first it draws the running header and repeats the table header in force.</summary>
        public void Ujoldal()
        {
            if (doc == null) { Nyit(); return; }
            if (gfx != null) gfx.Dispose();
            page = doc.AddPage();
            page.Width = OldalSz;
            page.Height = OldalM;
            gfx = XGraphics.FromPdfPage(page);
            aktY = Fent;
            if (b_header && fofejlecvolt && doc.PageCount > 1)
            {
                XFont f = Font(7, 0);
                gfx.DrawString(cegnev ?? string.Empty, f, XBrushes.Black, new XRect(Bal, aktY, Hasznos, 9), XStringFormats.TopLeft);
                gfx.DrawString(FoFejlec.listanev ?? string.Empty, f, XBrushes.Black, new XRect(Bal, aktY, Hasznos, 9), XStringFormats.TopRight);
                aktY += 10;
                Vonal(Bal, Bal + Hasznos, 0.5);
            }
            int fejlec = aktfejlec;
            utolsofelirat = null;
            FeliratokKi();
            aktfejlec = fejlec;
            if (tablazatfejlecvan) TablazatFejlecKi();
            if (aktfejlec >= 0 && aktfejlec < r.Count) FejlecRajzol(r[aktfejlec]);
        }

        /// <summary>Main header of a list on the first page: company, date, list title and the filter lines.</summary>
        public void FoFejlecPrint()
        {
            Nyit();
            double w = Hasznos;
            gfx.DrawString(cegnev ?? string.Empty, Font(9, 1), XBrushes.Black, new XRect(Bal, aktY, w, 11), XStringFormats.TopLeft);
            gfx.DrawString(DateTime.Now.ToString("yyyy.MM.dd HH:mm"), Font(7, 0), XBrushes.Black, new XRect(Bal, aktY, w, 11), XStringFormats.TopRight);
            aktY += 14;
            if (!string.IsNullOrEmpty(FoFejlec.listanev))
            {
                XFont cf = Font(12, 1);
                foreach (string sor in Tord(FoFejlec.listanev, cf, w))
                {
                    gfx.DrawString(sor, cf, XBrushes.Black, new XRect(Bal, aktY, w, 15), XStringFormats.TopCenter);
                    aktY += 15;
                }
            }
            XFont sf = Font(8, 0);
            foreach (string szuro in FoFejlec.szurok)
                foreach (string sor in Tord(szuro, sf, w))
                {
                    gfx.DrawString(sor, sf, XBrushes.Black, new XRect(Bal, aktY, w, 10), XStringFormats.TopLeft);
                    aktY += 10;
                }
            aktY += 2;
            Vonal(Bal, Bal + w, 0.8);
            aktY += 2;
            doc.Info.Title = FoFejlec.listanev ?? string.Empty;
            doc.Info.Subject = FoFejlec.tablak ?? string.Empty;
            fofejlecvolt = true;
        }

        /// <summary>Letter head: the company name over a rule, with no running header on later pages.</summary>
        public void FoFejlecPrintLevel()
        {
            b_header = false;
            Nyit();
            gfx.DrawString(cegnev ?? string.Empty, Font(11, 1), XBrushes.Black, new XRect(Bal, aktY, Hasznos, 14), XStringFormats.TopLeft);
            aktY += 15;
            Vonal(Bal, Bal + Hasznos, 0.5);
            aktY += 4 * MM;
        }

        /// <summary>Letters print in the serif face unless the fixed-width one is chosen.</summary>
        public void FontSelectHtml()
        {
            csaladhtml = Fonttipus == 2 ? 2 : 1;
        }

        /// <summary>Opens the document for the named file, with the title in its header when b_header is on.</summary>
        public void Inicpdf(string fajlnev, string cim)
        {
            fname = fajlnev;
            if (string.IsNullOrEmpty(FoFejlec.listanev)) FoFejlec.listanev = cim;
            if (b_header) FoFejlecPrint(); else Nyit();
        }

        /// <summary>Closes the pages: the footer with program, registered user and page x/n on every page.</summary>
        public void Veglegesit()
        {
            Lezar(false);
        }

        /// <summary>Closes a letter: only page numbers, and only when it has more than one page.</summary>
        public void VeglegesitLevel()
        {
            Lezar(true);
        }

        void Lezar(bool level)
        {
            if (vegleges) return;
            Nyit();
            foreach (TPDFReportRow s in r) s.uj(1);
            gfx.Dispose();
            gfx = null;
            int n = doc.PageCount;
            for (int i = 0; i < n; i++)
            {
                if (!b_footer || (level && n < 2)) break;
                PdfPage p = doc.Pages[i];
                using (XGraphics g = XGraphics.FromPdfPage(p, XGraphicsPdfPageOptions.Append))
                {
                    XFont f = Font(7, 0);
                    double fy = p.Height.Point - Lent + 4 * MM;
                    XRect sav = new XRect(Bal, fy, p.Width.Point - Bal - Jobb, 9);
                    if (!level)
                    {
                        g.DrawLine(new XPen(XColors.Black, 0.5), Bal, fy - 2, p.Width.Point - Jobb, fy - 2);
                        g.DrawString((PRGNEV + " " + PRGVER).Trim(), f, XBrushes.Black, sav, XStringFormats.TopLeft);
                        g.DrawString(regfelh ?? string.Empty, f, XBrushes.Black, sav, XStringFormats.TopCenter);
                    }
                    g.DrawString((i + 1) + "/" + n, f, XBrushes.Black, sav, XStringFormats.TopRight);
                }
            }
            vegleges = true;
        }

        /// <summary>Hands back the finished document and, when kellsave is set, writes it to fname.</summary>
        public void pdfSave(ref byte[] adat)
        {
            if (!vegleges) Veglegesit();
            using (MemoryStream ms = new MemoryStream())
            {
                doc.Save(ms, false);
                adat = ms.ToArray();
            }
            if (kellsave && !string.IsNullOrEmpty(fname))
            {
                string mappa = Path.GetDirectoryName(Path.GetFullPath(fname));
                if (!string.IsNullOrEmpty(mappa)) Directory.CreateDirectory(mappa);
                File.WriteAllBytes(fname, adat);
            }
        }

        /// <summary>Finishes the document and writes it to the file given to Inicpdf.</summary>
        public void Zarincpdf()
        {
            Veglegesit();
            kellsave = true;
            byte[] adat = null;
            pdfSave(ref adat);
        }

        #endregion

        #region rows

        public void AddRow(TPDFReportRow sor)
        {
            sor.szulo = this;
            int i = r.FindIndex(x => x.szabad);
            if (i >= 0) r[i] = sor; else r.Add(sor);
        }

        /// <summary>Frees the slot of a row format; the next AddRow fills it. Rows keep their indexes.</summary>
        public void DeleteRow(int i)
        {
            r[i] = new TPDFReportRow { szulo = this, szabad = true, nyomtat = false };
            if (aktfejlec == i) aktfejlec = -1;
        }

        /// <summary>Draws the texts of row format i; with fejlec its header comes first, unless the row
        /// continues a run of the same format under its header.</summary>
        public void TablazatSorRajzol(int i, bool fejlec = false)
        {
            SorKi(i, fejlec, false);
        }

        /// <summary>As TablazatSorRajzol for letter templates: cell texts may carry &lt;b&gt;, &lt;i&gt; and &lt;br&gt;, widths are millimetres.</summary>
        public void TablazatSorRajzolHtml(int i, bool fejlec)
        {
            SorKi(i, fejlec, true);
        }

        void SorKi(int i, bool fejlec, bool html)
        {
            TPDFReportRow s = r[i];
            if (!s.nyomtat) return;
            Nyit();
            CellakKi();
            FeliratokKi();
            if (fejlec && !FejlecFelette(i) && (aktfejlec != i || utolsosor != i || (s.fejlecshowmode && s.fejlecsorvalt == 0))) FejlecRajzol(s);
            Rajzol(s.Cellak(s.adat, false, html), s.szegely, !s.feher && (zebra++ % 2 == 1) ? Szurke : null, s.alavonal);
            s.fejlecsorvalt++;
            utolsosor = i;
        }

        /// <summary>Draws every list of cells as one row of format i, under its header.</summary>
        public void TablaSorokKiir(int i, ObservableCollection<List<object>> sorok)
        {
            TPDFReportRow s = r[i];
            foreach (List<object> sor in sorok)
            {
                for (int c = 0; c < s.adat.Length; c++) s.adat[c] = c < sor.Count && sor[c] != null ? Convert.ToString(sor[c]) : string.Empty;
                SorKi(i, true, false);
            }
        }

        /// <summary>Draws one row with the texts and layout given, outside the row formats.</summary>
        public void PDFtablazat(string[] szovegek, double[] szelesseg, int oszlopokszama, double balmargo, double fontsize, TPDFBetustilus fontstyle, double tablaszelesseg)
        {
            TPDFReportRow s = new TPDFReportRow { szulo = this, oszlopokszama = oszlopokszama, balmargo = balmargo, fontsize = fontsize, fontstyle = fontstyle, tablaszelesseg = tablaszelesseg };
            Array.Copy(szelesseg, s.szelesseg, Math.Min(szelesseg.Length, s.szelesseg.Length));
            Nyit();
            utolsosor = -1;
            Rajzol(s.Cellak(szovegek, false, false), false, null, false);
        }

        /// <summary>Before a line written cell by cell: titles, and the format's header unless a run of it is going on.</summary>
        internal void SorKezd(TPDFReportRow s)
        {
            Nyit();
            FeliratokKi();
            int i = r.IndexOf(s);
            if (i >= 0 && !FejlecFelette(i) && (aktfejlec != i || utolsosor != i)) FejlecRajzol(s);
            utolsosor = i;
        }

        /// <summary>True when the header of row format i stands right above the current position (a new page has just repeated it).</summary>
        bool FejlecFelette(int i)
        {
            return aktfejlec == i && page == fejlecoldal && aktY == fejlecalja;
        }

        /// <summary>Draws the header of s. While it is drawn no header is in force, so a page break it causes does not repeat it too.</summary>
        void FejlecRajzol(TPDFReportRow s)
        {
            int i = r.IndexOf(s);
            aktfejlec = -1;
            s.fejlecsorvalt = 0;
            if (!s.fejlecadat.Take(s.oszlopokszama).All(string.IsNullOrEmpty))
            {
                Rajzol(s.Cellak(s.fejlecadat, true, false), s.szegely, null, false);
                if (s.fejlecalavonal) { double[] xw = s.Tabla(false); Vonal(xw[0], xw[0] + xw[1], 0.5); aktY += 1; }
                fejlecoldal = page;
                fejlecalja = aktY;
            }
            aktfejlec = i;
        }

        /// <summary>Draws the lines of cells[,] that the row formats hold and have not drawn, those of utolso last.</summary>
        internal void CellakKi(TPDFReportRow utolso = null)
        {
            foreach (TPDFReportRow s in r) if (s != utolso) s.CellakRajzol();
            if (utolso != null) utolso.CellakRajzol();
        }

        void FeliratokKi()
        {
            TPDFReportRow f = r[0];
            string[] sorok = { f.felirat, f.felirat1, f.felirat2, f.felirat3, f.felirat4 };
            string kulcs = string.Join("\n", sorok.Select(x => x ?? string.Empty));
            if (kulcs == utolsofelirat) return;
            utolsofelirat = kulcs;
            if (sorok.All(string.IsNullOrEmpty)) return;
            for (int i = 0; i < sorok.Length; i++)
            {
                if (string.IsNullOrEmpty(sorok[i])) continue;
                XFont ft = Font(i == 0 ? 10 : 8, i == 0 ? 1 : 0);
                foreach (string sor in Tord(sorok[i], ft, Hasznos))
                {
                    Hely(ft.Size * 1.25);
                    gfx.DrawString(sor, ft, XBrushes.Black, new XRect(Bal, aktY, Hasznos, ft.Size * 1.25), XStringFormats.TopLeft);
                    aktY += ft.Size * 1.25;
                }
            }
            aktY += 2;
            aktfejlec = -1;
        }

        /// <summary>Sets the column widths (relative parts) of every row format, its cell frames and its left margin (mm).</summary>
        public void Tablazatformatum(short[] szelessegek, bool keret, int balmargo)
        {
            foreach (TPDFReportRow s in r.Skip(1))
            {
                s.oszlopokszama = szelessegek.Length;
                for (int c = 0; c < szelessegek.Length; c++) s.szelesseg[c] = szelessegek[c];
                s.szegely = keret;
                s.balmargo = balmargo;
            }
        }

        /// <summary>Sets the font size of the headers (fejlec) or of the rows of every row format.</summary>
        public void Tablazatsormeret(double meret, bool fejlec)
        {
            foreach (TPDFReportRow s in r)
            {
                if (fejlec) s.fejfontsize = meret; else s.fontsize = meret;
            }
        }

        /// <summary>Draws the header lines set in Tablazatfejlecseged and Tablazatfejlec, ruled when vonal; later pages repeat them.</summary>
        public void Tablazatrajzol(bool vonal)
        {
            Nyit();
            tablazatvonal = vonal;
            tablazatfejlecvan = true;
            aktfejlec = -1;
            TablazatFejlecKi();
        }

        void TablazatFejlecKi()
        {
            TPDFReportRow s = r[1];
            foreach (string[] sor in new[] { Tablazatfejlecseged, Tablazatfejlec })
                if (sor != null && sor.Any(x => !string.IsNullOrEmpty(x))) Rajzol(s.Cellak(sor, true, false), s.szegely, null, false);
            if (tablazatvonal) { double[] xw = s.Tabla(false); Vonal(xw[0], xw[0] + xw[1], 0.5); aktY += 1; }
        }

        /// <summary>Puts keszultsegiszoveg into cell oszlop of row format sor.</summary>
        public void keszultsigiszovegbe(int sor, int oszlop)
        {
            r[sor].adat[oszlop] = keszultsegiszoveg;
        }

        #endregion

        #region lines

        /// <summary>Rule across the table area from tol to ig percent of the usable width.</summary>
        public void Vonalrajzol(double tol, double ig)
        {
            Nyit();
            CellakKi();
            Hely(2);
            Vonal(Bal + Hasznos * tol / 100, Bal + Hasznos * ig / 100, 0.5);
            aktY += 2;
        }

        /// <summary>Rule in a letter: starts tol mm from the left margin and is hossz mm long.</summary>
        public void VonalrajzolLevel(double tol, double hossz)
        {
            Nyit();
            Hely(2);
            Vonal(Bal + tol * MM, Math.Min(Bal + (tol + hossz) * MM, Bal + Hasznos), 0.5);
            aktY += 2;
        }

        /// <summary>Rule over a row: as wide as the widths add up (percent of the usable width), from balmargo mm; tipus 1 solid, else dashed.</summary>
        public void Rajzol_TopSor(double[] szelesseg, double vastagsag, double balmargo, int tipus)
        {
            Nyit();
            double x = Bal + balmargo * MM;
            double w = Math.Min(Hasznos * Math.Min(szelesseg.Sum(), 100) / 100, Bal + Hasznos - x);
            XPen p = new XPen(XColors.Black, vastagsag);
            if (tipus != 1) p.DashStyle = XDashStyle.Dash;
            Hely(2);
            gfx.DrawLine(p, x, aktY, x + w, aktY);
            aktY += 1;
        }

        /// <summary>Moves down n millimetres.</summary>
        public void Soremeles(double n)
        {
            Nyit();
            CellakKi();
            aktY += n * MM;
            if (aktY > OldalM - Lent) Ujoldal();
        }

        /// <summary>True when y (points from the top) is less than three rows below the current position plus the bottom margin.</summary>
        public bool closer(double y)
        {
            return aktY + 3 * 10 > y - Lent;
        }

        /// <summary>Header of the free table of r[1] (tablafn): header texts of columns tol..ig.</summary>
        public void TablaFejrajzol(int tol, int ig)
        {
            Nyit();
            TPDFReportRow s = r[1];
            FtSor(s, s.fejlecadat, tol, ig, true);
        }

        #endregion

        #region drawing

        internal XFont Font(double meret, int stilus, bool html = false)
        {
            int cs = html && csaladhtml >= 0 ? csaladhtml : (Fonttipus >= 0 && Fonttipus <= 2 ? Fonttipus : 0);
            string kulcs = cs + "|" + meret + "|" + (stilus & 3);
            XFont f;
            if (!fontok.TryGetValue(kulcs, out f))
            {
                f = new XFont(TPDFFontResolver.Csaladok[cs], meret > 0 ? meret : 8, (XFontStyleEx)(stilus & 3));
                fontok[kulcs] = f;
            }
            return f;
        }

        static readonly XBrush Szurke = new XSolidBrush(XColor.FromArgb(235, 235, 235));

        void Vonal(double x1, double x2, double vastag)
        {
            Vonalat(x1, x2, aktY, vastag);
        }

        internal void Vonalat(double x1, double x2, double y, double vastag)
        {
            gfx.DrawLine(new XPen(XColors.Black, vastag), x1, y, x2, y);
        }

        /// <summary>Starts a new page when h points do not fit above the bottom margin.</summary>
        internal void Hely(double h)
        {
            Nyit();
            if (aktY + h > OldalM - Lent && aktY > Fent + 30) Ujoldal();
        }

        internal List<string> Tord(string szoveg, XFont f, double w)
        {
            List<string> ki = new List<string>();
            foreach (string bekezdes in (szoveg ?? string.Empty).Replace("\r", string.Empty).Split('\n'))
            {
                string sor = string.Empty;
                foreach (string egesz in bekezdes.Split(' '))
                {
                    string szo = egesz;
                    // A word wider than the column is cut where it reaches the edge.
                    while (szo.Length > 1 && Meret(szo, f) > w)
                    {
                        int n = szo.Length - 1;
                        while (n > 1 && Meret(szo.Substring(0, n), f) > w) n--;
                        if (sor.Length > 0) { ki.Add(sor); sor = string.Empty; }
                        ki.Add(szo.Substring(0, n));
                        szo = szo.Substring(n);
                    }
                    string proba = sor.Length == 0 ? szo : sor + " " + szo;
                    if (sor.Length > 0 && Meret(proba, f) > w) { ki.Add(sor); sor = szo; }
                    else sor = proba;
                }
                ki.Add(sor);
            }
            return ki;
        }

        internal double Meret(string s, XFont f)
        {
            if (gfx == null) Nyit();
            return gfx.MeasureString(s, f).Width;
        }

        /// <summary>Draws one row of cells at the current position, on a new page when it does not fit.</summary>
        internal void Rajzol(List<TPDFCella> cellak, bool keret, XBrush hatter, bool alavonal)
        {
            if (cellak.Count == 0) return;
            double h = 0;
            foreach (TPDFCella c in cellak)
            {
                c.sorok = Tord(c.szoveg, c.font, Math.Max(c.w - 3, 1));
                h = Math.Max(h, c.sorok.Count * c.font.Size * 1.2 + 2);
            }
            Hely(h);
            if (hatter != null) gfx.DrawRectangle(hatter, cellak.Min(c => c.x), aktY, cellak.Max(c => c.x + c.w) - cellak.Min(c => c.x), h);
            foreach (TPDFCella c in cellak)
            {
                double lh = c.font.Size * 1.2;
                XStringFormat fm = c.igazitas == 2 ? XStringFormats.TopRight : c.igazitas == 1 ? XStringFormats.TopCenter : XStringFormats.TopLeft;
                for (int i = 0; i < c.sorok.Count; i++)
                    gfx.DrawString(c.sorok[i], c.font, XBrushes.Black, new XRect(c.x + 1.5, aktY + 1 + i * lh, Math.Max(c.w - 3, 1), lh), fm);
                if (keret) gfx.DrawRectangle(new XPen(XColors.Black, 0.3), c.x, aktY, c.w, h);
            }
            aktY += h;
            if (alavonal) { Vonal(cellak.Min(c => c.x), cellak.Max(c => c.x + c.w), 0.3); aktY += 1; }
        }

        /// <summary>One line of the free table of row s: texts of columns tol..ig over the widths in s.fwidth.</summary>
        internal void FtSor(TPDFReportRow s, string[] szovegek, int tol, int ig, bool fej, XBrush hatter = null)
        {
            short[] sz = s.fwidth;
            if (sz == null || sz.Length == 0 || szovegek.Skip(tol).Take(ig - tol + 1).All(string.IsNullOrEmpty)) return;
            double x0 = Bal + s.balmargo * MM + s.minx;
            double teljes = Bal + Hasznos - s.MarginRight - x0;
            double osszeg = sz.Skip(tol).Take(ig - tol + 1).Sum(x => (double)x);
            List<TPDFCella> cellak = new List<TPDFCella>();
            double x = x0;
            for (int c = tol; c <= ig && c < sz.Length; c++)
            {
                double w = osszeg > 0 ? teljes * sz[c] / osszeg : 0;
                if (w > 0) cellak.Add(new TPDFCella { szoveg = c < szovegek.Length ? szovegek[c] ?? string.Empty : string.Empty, x = x, w = w, igazitas = s.igazitas[c], font = Font(fej ? (s.fejfontsize > 0 ? s.fejfontsize : s.fontsize) : s.fontsize, fej ? s.fejfontstyle | 1 : s.fontstyle | s.cfontsstyle[c]) });
                x += w;
            }
            utolsosor = -1;
            if (aktY < s.mjy) aktY = s.mjy;
            aktY += s.sornyitas + s.conty;
            s.conty = 0;
            Rajzol(cellak, false, hatter, false);
        }

        #endregion
    }

    /// <summary>Title, table list (kept in the document properties) and filter lines of the main header.</summary>
    public class TPDFFoFejlec
    {
        public string listanev = string.Empty;
        public string tablak = string.Empty;
        internal List<string> szurok = new List<string>();

        public void SzuroAdd(string szuro)
        {
            szurok.Add(szuro ?? string.Empty);
        }
    }

    internal class TPDFCella
    {
        public string szoveg;
        public double x, w;
        public int igazitas;
        public XFont font;
        public List<string> sorok;
    }

    /// <summary>Font style of a row: 0 regular, 1 bold, 2 italic (flags as System.Drawing.FontStyle and XFontStyleEx).</summary>
    public struct TPDFBetustilus
    {
        readonly int ertek;

        public TPDFBetustilus(int ertek)
        {
            this.ertek = ertek;
        }

        public static implicit operator TPDFBetustilus(int ertek) { return new TPDFBetustilus(ertek); }
        public static implicit operator int(TPDFBetustilus s) { return s.ertek; }
        public static implicit operator TPDFBetustilus(System.Drawing.FontStyle f) { return new TPDFBetustilus((int)f); }
        public static implicit operator TPDFBetustilus(System.Windows.FontStyle f) { return new TPDFBetustilus(f == System.Windows.FontStyles.Normal ? 0 : 2); }
    }

    public enum TPDFSZovegIgazitas { Bal = 0, Kozep = 1, Jobb = 2 }

    /// <summary>One column of a row format built from a list: header text, width (percent), starting text and alignments.</summary>
    public class TPDFTABLAOSZLOP
    {
        public string felirat, adat;
        public double szelesseg;
        public TPDFSZovegIgazitas adatigazitas, feliratigazitas;

        public TPDFTABLAOSZLOP(string felirat, double szelesseg, string adat, TPDFSZovegIgazitas adatigazitas, TPDFSZovegIgazitas feliratigazitas)
        {
            this.felirat = felirat;
            this.szelesseg = szelesseg;
            this.adat = adat;
            this.adatigazitas = adatigazitas;
            this.feliratigazitas = feliratigazitas;
        }
    }
}

namespace naplodotnet.prdchh
{
    /// <summary>The report writer under the name the VAT ledger lists create it by.</summary>
    public class TPDFReport : naplodotnet.TPDFReport
    {
        public TPDFReport(string dllpath, bool fekvo) : base(dllpath, fekvo) { }
    }
}
