/*
 * Builds a grouped entry report for one period and provides small data-access helpers for the
 * apeh_nyt, apeh_nyo, apeh_ael and apeh_apv tables. Munkaszamlista2 first sets up PDF row layouts
 * 2, 7 and 8 or opens a CSV file. It runs the SQL from Munkaszamlista1Sql once, then, inside a
 * progress dialog, writes a group line and its entry lines for each distinct group key. It also
 * adds local-currency amounts to captured totals, which become the grand-total row after the
 * dialog returns. The apeh helpers read, change, add or remove entities on a context the caller
 * passes in and never call SaveChanges, so nothing persists until the caller saves that context.
 * The write and delete helpers turn every exception into false, while the read helpers let
 * exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Net.Mail;
using Ionic.Zip;

namespace naplodotnet
{
    using System.Threading;
    public partial class naplodataprovider
    {
        /// <summary>
        /// This builds the grouped entry report as PDF or CSV, according to par.output. It returns
        /// true only when the report finished without a cancel or an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Munkaszamlista2(ref Listaparams parx)
        {
            try
            {
                // Set only inside the progress lambda when a cancel is seen. It is captured by the
                // lambda, so the value is read here after Execute returns.
                bool bbreak = false;
                // A fresh context is opened from ConnString for each report, so the report does
                // not share tracked entities with the class-level context.
                kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
                var par = parx;
                int ID = Convert.ToInt32(naplodotnet.prgvar.Aktuseradat.kruserid);
                var jbool = true;
                // The period description is built once and passed to pdflistafejlecekkitolt for
                // the page headers.
                string idopostr = GetIdoszakParam((int)parx.idoszak_azonosito);
                // The report object is created for every output type. For TXT output it is
                // configured and drawn to only when its row 2 header is set below, and it is never
                // saved.
                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);

                #region PDF fejlécek

                // Every PDF layout step is guarded by this same comparison. A value of par.output
                // that matches neither PDF nor TXT produces no file at all.
                if (par.output == (int)NLprinttipus.PDF)
                {
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, idopostr);
                    // The PDF file name is read only after pdflistafejlecekkitolt has filled in
                    // the report headers.
                    par.pdffilename = PDFReport.fname;
                    // Landscape or portrait choice: pdfoldaltip 0 gives 8-point rows 2 to 5, any
                    // other value gives 9-point rows. Rows 7 and 8 below stay at 8 points either
                    // way.
                    int fontme = 0;
                    

                    if (par.pdfoldaltip == 0)
                    {
                        fontme = 8;
                    }
                    else
                    {
                        fontme = 9;
                    }

                    // Rows 2 to 5 share one seven-column layout. Only row 2 is drawn in this
                    // method, as the grand-total line at the end.
                    for (int i = 2; i < 6; i++)
                    {
                        PDFReport.r[i].fontsize = fontme;
                        PDFReport.r[i].fejfontstyle = 1;
                        PDFReport.r[i].oszlopokszama = 7;
                        PDFReport.r[i].balmargo = 0;
                        PDFReport.r[i].tablaszelesseg = 100;

                        PDFReport.r[i].fejlecadat[0] = string.Empty;
                        PDFReport.r[i].fejlecadat[1] = string.Empty;
                        PDFReport.r[i].fejlecadat[2] = "Kontírozás";
                        // Only row 2 gets currency column titles, and only when tipus is not 4 or
                        // 5. Rows 3 to 5 leave those titles unset.
                        if (i == 2 && !strproc.Eleme_e(par.tipus, new int[] { 4, 5 }))
                        {
                            PDFReport.r[i].fejlecadat[3] = "Terhelés Ft:";
                            PDFReport.r[i].fejlecadat[4] = "Jóváírás Ft:";
                            PDFReport.r[i].fejlecadat[5] = "Terhelés dev:";
                            PDFReport.r[i].fejlecadat[6] = "Jóváírás dev:";
                        }
                        // The widths add up to tablaszelesseg: 0 + 10 + 38 + 4 × 13 = 100. Keep
                        // that sum in step when changing a column.
                        PDFReport.r[i].szelesseg[0] = 0;
                        PDFReport.r[i].szelesseg[1] = 10;
                        PDFReport.r[i].szelesseg[2] = 38;
                        PDFReport.r[i].szelesseg[3] = 13;
                        PDFReport.r[i].szelesseg[4] = 13;
                        PDFReport.r[i].szelesseg[5] = 13;
                        PDFReport.r[i].szelesseg[6] = 13;

                        // The value 2 is set on the four amount columns only, matching rows 7 and
                        // 8.
                        PDFReport.r[i].igazitas[3] = 2;
                        PDFReport.r[i].igazitas[4] = 2;
                        PDFReport.r[i].igazitas[5] = 2;
                        PDFReport.r[i].igazitas[6] = 2;

                        // No underline under these headers, unlike rows 7 and 8.
                        PDFReport.r[i].fejlecalavonal = false;
                    }

                    // Row 7 carries the per-group summary line. It has eight columns, one more
                    // than row 2, because the group label, date, document number and posting text
                    // each get their own cell.
                    PDFReport.r[7].fontsize = 8;
                    PDFReport.r[7].fejfontstyle = 2;
                    PDFReport.r[7].fejfontsize = 8;
                    PDFReport.r[7].fejlecalavonal = true;
                    PDFReport.r[7].oszlopokszama = 8;
                    PDFReport.r[7].tablaszelesseg = 100;
                    PDFReport.r[7].balmargo = 0;

                    PDFReport.r[7].fejlecadat[0] = "Azon";
                    PDFReport.r[7].fejlecadat[1] = "Dátum";
                    PDFReport.r[7].fejlecadat[2] = "BizonylatSzám";
                    PDFReport.r[7].fejlecadat[3] = "Kontírozás";
                    PDFReport.r[7].fejlecadat[4] = "Terhelés Ft:";
                    PDFReport.r[7].fejlecadat[5] = "Jóváírás Ft:";
                    PDFReport.r[7].fejlecadat[6] = "Terhelés dev:";
                    PDFReport.r[7].fejlecadat[7] = "Jóváírás dev:";

                    // The widths add up to 100: 8 + 10 + 12 + 18 + 4 × 13.
                    PDFReport.r[7].szelesseg[0] = 8;
                    PDFReport.r[7].szelesseg[1] = 10;
                    PDFReport.r[7].szelesseg[2] = 12;
                    PDFReport.r[7].szelesseg[3] = 18;
                    PDFReport.r[7].szelesseg[4] = 13;
                    PDFReport.r[7].szelesseg[5] = 13;
                    PDFReport.r[7].szelesseg[6] = 13;
                    PDFReport.r[7].szelesseg[7] = 13;

                    PDFReport.r[7].igazitas[4] = 2;
                    PDFReport.r[7].igazitas[5] = 2;
                    PDFReport.r[7].igazitas[6] = 2;
                    PDFReport.r[7].igazitas[7] = 2;

                    // Row 8 is the entry line under each group. It has the same widths and
                    // alignment as row 7, but with empty header texts, so entries line up under
                    // the group line's columns.
                    PDFReport.r[8].fejfontstyle = 2;
                    PDFReport.r[8].fejfontsize = 8;
                    PDFReport.r[8].fejlecalavonal = true;
                    PDFReport.r[8].oszlopokszama = 8;
                    PDFReport.r[8].tablaszelesseg = 100;
                    PDFReport.r[8].balmargo = 0;

                    PDFReport.r[8].fejlecadat[0] = string.Empty;
                    PDFReport.r[8].fejlecadat[1] = string.Empty;
                    PDFReport.r[8].fejlecadat[2] = string.Empty;
                    PDFReport.r[8].fejlecadat[3] = string.Empty;
                    PDFReport.r[8].fejlecadat[4] = string.Empty;
                    PDFReport.r[8].fejlecadat[5] = string.Empty;
                    PDFReport.r[8].fejlecadat[6] = string.Empty;
                    PDFReport.r[8].fejlecadat[7] = string.Empty;

                    // The widths add up to 100: 8 + 10 + 12 + 18 + 4 × 13.
                    PDFReport.r[8].szelesseg[0] = 8;
                    PDFReport.r[8].szelesseg[1] = 10;
                    PDFReport.r[8].szelesseg[2] = 12;
                    PDFReport.r[8].szelesseg[3] = 18;
                    PDFReport.r[8].szelesseg[4] = 13;
                    PDFReport.r[8].szelesseg[5] = 13;
                    PDFReport.r[8].szelesseg[6] = 13;
                    PDFReport.r[8].szelesseg[7] = 13;

                    PDFReport.r[8].igazitas[4] = 2;
                    PDFReport.r[8].igazitas[5] = 2;
                    PDFReport.r[8].igazitas[6] = 2;
                    PDFReport.r[8].igazitas[7] = 2;

                    // The font size is fixed at 8 here and is not tied to pdfoldaltip.
                    PDFReport.r[8].fontsize = 8;
                }

                #endregion

                #region CSV

                // The CSV object is created for every output type, so csv is never null when the
                // lambda refers to it.
                csvcreate csv = new csvcreate();
                csv.Listakod = par.listakod;
                // Only TXT output takes the CSV file name and opens the file. For PDF output, the
                // csv object is left unused.
                if (par.output == (int)NLprinttipus.TXT)
                {
                    par.pdffilename = csv.filename;
                    // This is called before any data line, so it runs once, ahead of all group
                    // lines.
                    csv.Write(true);
                }

                #endregion

                // This is set before Munkaszamlista1Sql builds the query from par.
                par.teljes = true;
                // The same SQL builder is used as for the working-account list, with teljes on, so
                // the rows carry the fields read below, such as brsz, foszln, vszln and the local
                // and foreign amounts.
                string sql = Munkaszamlista1Sql(par);
                // The positional parameters are bound in this order: datumtol, datumig,
                // idoszak_azonosito. The placeholders in the SQL from Munkaszamlista1Sql must
                // follow the same order.
                var xsorok = _wkdc.Database.SqlQuery<munkaszamlistaclass>(sql, par.datumtol, par.datumig, par.idoszak_azonosito);
                // The query runs once here. The distinct keys and every per-group filter below
                // then work in memory on this list.
                var sorok = xsorok.ToList();
                // Grand totals for the local-currency debit and credit. They are written only by
                // the lambda and read after it.
                decimal sumt = 0;
                decimal sumk = 0;
                var cur = new ObservableCollection<munkaszamlistaclass>(sorok);
                int jx = cur.Count();
                // Only the first '-' separated part of the display text picks the grouping. It is
                // matched against MN, HN or VN.
                string[] oszik = par.csoportszempont.display.Split('-');
                // string.Split always returns at least one element, so this branch is entered even
                // when the display text holds no '-'.
                int szint = oszik.Count();
                if (szint > 0)
                {
                    // Trimming lets a display such as "x - y" match MN, HN or VN without the
                    // spaces around the separator.
                    string mi = oszik[0].Trim();
                    List<int> dist = null;
                    List<munkaszamlistaclass> alsorok = null;

                    // The grouping name, with its first letter in upper case, becomes the title of
                    // the second column of the grand-total row. This is set whatever the output
                    // type is.
                    PDFReport.r[2].fejlecadat[1] = mi.UppercaseFirst();
                    // MN groups by brsz, HN by foszln and VN by vszln. The same key choice is
                    // repeated in the per-group filter inside the lambda, so the two must change
                    // together.
                    if (mi == MN) dist = sorok.Select(b => b.brsz).Distinct().ToList();
                    if (mi == HN) dist = sorok.Select(b => b.foszln).Distinct().ToList();
                    if (mi == VN) dist = sorok.Select(b => b.vszln).Distinct().ToList();

                    // If the first part matches none of MN, HN or VN, dist stays null. In that
                    // case no group rows are written and only the empty grand-total row follows.
                    if (dist != null)
                    {
                        // Execute runs the lambda and shows the dialog. The returned result is not
                        // inspected; cancellation is detected through bbreak instead.
                        ProgressDialogResult result =
                           ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, "Riport készítése",
                             (bw, wea) =>
                             {
                                 // The value from GetMSzamParam is fetched once per report, not
                                 // once per group, and then combined with each group key below.
                                 string msokes = StringExtensions.NoneSorInside(GetMSzamParam());
                                 int jm = dist.Count;
                                 // akti counts every group visited, including those skipped for
                                 // zero totals, so progress still reaches the end when many groups
                                 // are empty.
                                 int akti = 0;
                                 foreach (int ms in dist)
                                 {
                                     // This adds 10 ms per group. At 1,000 groups, that is about
                                     // 10 seconds of waiting on top of the work.
                                     Thread.Sleep(10);
                                     double p = 0;
                                     // Progress runs from 1 to 100 and never hits 0. With 4
                                     // groups, the third pass (akti = 2) gives 2 / 4 * 99.5 =
                                     // 49.75, reported as 49 + 1 = 50. The last pass (akti = 3)
                                     // gives 74.625, reported as 75, so the scale factor keeps the
                                     // value at 100 or below.
                                     if (akti > 0) p = ((double)akti / (double)jm) * 99.5;
                                     if (jm > 0) bw.ReportProgress((int)p + 1, "..." + akti + " / " + jm);
                                     // Each group scans every row, so the work grows with groups
                                     // times rows. For example, 200 groups over 10,000 rows means
                                     // 2,000,000 comparisons.
                                     alsorok = sorok.Where(x => mi == MN && x.brsz == ms ||
                                                         mi == HN && x.foszln == ms ||
                                                         mi == VN && x.vszln == ms).ToList();
                                     // These four sums are taken over the group's rows only. _t
                                     // and _k decide whether the group is printed, while _tdev and
                                     // _kdev are printed but never added to any total.
                                     var _t = alsorok.Sum(z => z.tartoz_osszeg);
                                     var _k = alsorok.Sum(z => z.kovetel_osszeg);
                                     var _tdev = alsorok.Sum(z => z.tdevosszeg);
                                     var _kdev = alsorok.Sum(z => z.kdevosszeg);

                                     // By default the value from GetMSzamParam goes in front of
                                     // the group key. When ms_novekv is 0, the key goes first.
                                     string keverikod = msokes + ms.ToString();
                                     if (par.ms_novekv == 0) keverikod = ms.ToString() + msokes;

                                     // A group whose local debit and credit sums are both 0 is
                                     // skipped entirely: no group line, no entries, no blank line
                                     // and no addition to the grand totals. The continue also
                                     // bypasses the cancel check, so a run of such groups is not
                                     // interrupted until a printed group follows.
                                     if (_t == 0 && _k == 0) { akti++; continue; }
                                     // The PDF group line puts the label in cell 0, leaves cells 1
                                     // to 3 empty, and formats local amounts with numformat and
                                     // foreign amounts with dvformat.
                                     if (par.output == (int)NLprinttipus.PDF)
                                     {
                                         PDFReport.TablazatSorRajzol(7, false);
                                         PDFReport.r[7].adat[0] = mi + keverikod.strzero(8);
                                         // For Listakod1 the group label drops the grouping name
                                         // and keeps only the padded key. The CSV branch does the
                                         // same.
                                         if (par.listakod == ListákKodjai.Listakod1) PDFReport.r[7].adat[0] = keverikod.strzero(8);
                                         PDFReport.r[7].adat[1] = string.Empty;
                                         PDFReport.r[7].adat[2] = string.Empty;
                                         PDFReport.r[7].adat[3] = string.Empty;
                                         PDFReport.r[7].adat[4] = string.Format(prgvar.numformat, _t);
                                         PDFReport.r[7].adat[5] = string.Format(prgvar.numformat, _k);
                                         PDFReport.r[7].adat[6] = string.Format(prgvar.dvformat, _tdev);
                                         PDFReport.r[7].adat[7] = string.Format(prgvar.dvformat, _kdev);
                                         PDFReport.TablazatSorRajzol(7, false);
                                         // These header changes stay on row 7 for every later
                                         // group, because the same row object is reused and its
                                         // settings are never restored in this method.
                                         PDFReport.r[7].fejlecsorvalt = 0;
                                         PDFReport.r[7].fejlecadat[0] = string.Empty;
                                         PDFReport.r[7].fejlecadat[1] = string.Empty;
                                         PDFReport.r[7].fejlecadat[2] = string.Empty;
                                         PDFReport.r[7].fejlecadat[3] = string.Empty;
                                         PDFReport.r[7].fejlecshowmode = true;
                                     }
                                     if (par.output == (int)NLprinttipus.TXT)
                                     {
                                         // The CSV group line has the same eight cells in the same
                                         // order as the PDF row 7, so both outputs share one
                                         // column layout.
                                         var ki = new string[8];
                                         ki[0] = mi + keverikod.strzero(8);
                                         if (par.listakod == ListákKodjai.Listakod1) ki[0] = keverikod.strzero(8);
                                         ki[1] = string.Empty;
                                         ki[2] = string.Empty;
                                         ki[3] = string.Empty;

                                         ki[4] = string.Format(prgvar.numformat, _t);
                                         ki[5] = string.Format(prgvar.numformat, _k);
                                         ki[6] = string.Format(prgvar.dvformat, _tdev);
                                         ki[7] = string.Format(prgvar.dvformat, _kdev);
                                         csv.WriteLine(ki);
                                         // In the CSV, every group line is followed by a "total"
                                         // label line, then its entries, then a blank line.
                                         ki[0] = mi + " összesen";
                                         if (par.listakod == ListákKodjai.Listakod1) ki[0] = " összesen";
                                         ki[1] = string.Empty;
                                         ki[2] = string.Empty;
                                         ki[3] = string.Empty;
                                         ki[4] = string.Empty;
                                         ki[5] = string.Empty;
                                         ki[6] = string.Empty;
                                         ki[7] = string.Empty;
                                         csv.WriteLine(ki);
                                     }
                                     // Entries are written in the order the SQL returned them.
                                     // Each entry fills the eight cells of row 8 or one CSV line:
                                     // id, date, document number, posting text, local debit and
                                     // credit, then foreign debit and credit.
                                     foreach (var item in alsorok)
                                     {
                                         if (par.output == (int)NLprinttipus.TXT)
                                         {
                                             var ki = new string[8];
                                             // azon is converted with ToString, while szamla_kelte
                                             // and azonosito are written as they come from the
                                             // query.
                                             ki[0] = item.azon.ToString();
                                             ki[1] = item.szamla_kelte;
                                             ki[2] = item.azonosito;
                                             ki[3] = item.nap_megnevezes;
                                             ki[4] = string.Format(prgvar.numformat, item.tartoz_osszeg);
                                             ki[5] = string.Format(prgvar.numformat, item.kovetel_osszeg);
                                             ki[6] = string.Format(prgvar.dvformat, item.tdevosszeg);
                                             ki[7] = string.Format(prgvar.dvformat, item.kdevosszeg);
                                             csv.WriteLine(ki);
                                         }
                                         if (par.output == (int)NLprinttipus.PDF)
                                         {
                                             PDFReport.TablazatSorRajzol(8, true);
                                             PDFReport.r[8].adat[0] = item.azon.ToString();
                                             PDFReport.r[8].adat[1] = item.szamla_kelte;
                                             PDFReport.r[8].adat[2] = item.azonosito;
                                             PDFReport.r[8].adat[3] = item.nap_megnevezes;
                                             PDFReport.r[8].adat[4] = string.Format(prgvar.numformat, item.tartoz_osszeg);
                                             PDFReport.r[8].adat[5] = string.Format(prgvar.numformat, item.kovetel_osszeg);
                                             PDFReport.r[8].adat[6] = string.Format(prgvar.dvformat, item.tdevosszeg);
                                             PDFReport.r[8].adat[7] = string.Format(prgvar.dvformat, item.kdevosszeg);
                                             PDFReport.TablazatSorRajzol(8, true);
                                         }
                                         // The lambda adds to these captured locals, and the grand
                                         // total below reads them once Execute has returned. Only
                                         // the local-currency amounts are added. The
                                         // foreign-currency totals are never added up.
                                         sumt = sumt + item.tartoz_osszeg;
                                         sumk = sumk + item.kovetel_osszeg;
                                     }
                                     // After each group, a blank CSV line or an empty PDF row
                                     // marks the gap before the next group.
                                     if (par.output == (int)NLprinttipus.TXT) csv.WriteLine(new string[8]); else PDFReport.TablazatSorRajzol(8, true);
                                     // The counter moves on only after the group is fully written,
                                     // so the progress text shows completed groups.
                                     akti++;
                                     // Cancellation is checked once per printed group, after its
                                     // last entry. Stopping never leaves a group half written.
                                     if (bw.CancellationPending)
                                     {
                                         // The flag is captured by the lambda. A cancel makes the
                                         // method return false, even though the PDF or CSV written
                                         // so far is still finalised and saved below.
                                         bbreak = true;
                                         break;
                                     }
                                 }
                             }, new ProgressDialogSettings(true, true, false));
                    }
                }
                // The grand-total row uses row 2's seven-column layout. The local totals go into
                // cells 3 and 4, which are under the "Terhelés Ft:" and "Jóváírás Ft:" titles when
                // tipus is not 4 or 5.
                if (par.output == (int)NLprinttipus.PDF)
                {
                    // fontstyle 2 is set only for this final row. It is the same value that
                    // Munkaszamlista1 uses for its own total row.
                    PDFReport.r[2].fontstyle = 2;
                    PDFReport.r[2].adat[0] = string.Empty;
                    PDFReport.r[2].adat[1] = string.Empty;
                    PDFReport.r[2].adat[2] = string.Empty;
                    // A zero total is left as a blank cell rather than printed as 0.
                    if (sumt != 0) PDFReport.r[2].adat[3] = string.Format(prgvar.numformat, sumt); else PDFReport.r[2].adat[3] = string.Empty;
                    if (sumk != 0) PDFReport.r[2].adat[4] = string.Format(prgvar.numformat, sumk); else PDFReport.r[2].adat[4] = string.Empty;
                    // Both foreign-currency cells of the grand total stay blank, because no
                    // foreign total is kept.
                    PDFReport.r[2].adat[6] = string.Empty;
                    PDFReport.r[2].adat[5] = string.Empty;
                    PDFReport.TablazatSorRajzol(2, false);
                    // Veglegesit is called before kellsave and pdfSave; the same order is used in
                    // Munkaszamlista1.
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    // A one-byte buffer is handed to pdfSave by reference, as in Munkaszamlista1.
                    byte[] ak = new byte[1];
                    PDFReport.pdfSave(ref ak);
                }
                if (par.output == (int)NLprinttipus.TXT)
                {
                    // The CSV is saved even after a cancel, so a partial file can exist while the
                    // method returns false.
                    csv.Save();
                }
                // jbool is never changed in this method, so the result depends only on whether a
                // cancel was seen.
                return (jbool && !bbreak);
            }
            catch
            {
                // Any exception returns false, the same as a cancel, so the caller cannot tell the
                // two apart.
                return false;
            }
        }

        /// <summary>
        /// Returns the first apeh_nyt row whose nyomtip_azon matches, or null when there is none.
        /// No ordering is applied, so with several matches the row chosen is whichever the database
        /// returns first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public apeh_nyt Egyapeh_nytadatkiolvas(kontirdataEntities _wkdc, string nyomtip_azon)
        {
            var q = _wkdc.apeh_nyt
                .Where(x => x.nyomtip_azon == nyomtip_azon)
                .FirstOrDefault();
            return (q);
        }

        /// <summary>
        /// Upserts by nyomtip_azon: every existing row with that key is overwritten field by field
        /// from adat, and adat itself is added only when no row matches. Nothing is saved here, and
        /// true means only that no exception occurred.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Apeh_nytadatujmodi(kontirdataEntities _wkdc, apeh_nyt adat)
        {
            try
            {
                var q = _wkdc.apeh_nyt
                    .Where(x => x.nyomtip_azon == adat.nyomtip_azon);

                // Count runs one query and the foreach below runs another, so the match is
                // evaluated twice against the database.
                if (q.Count() > 0)
                {
                    foreach (var item in q)
                    {
                        item.hasznalt = adat.hasznalt;
                        item.megnev = adat.megnev;
                        // nyomtip_azon is assigned the same value it was matched on, so the key of
                        // the updated rows does not change.
                        item.nyomtip_azon = adat.nyomtip_azon;
                        item.nyomtip_friss = adat.nyomtip_friss;
                        item.tablazat = adat.tablazat;
                    }
                }
                else
                {
                    // adat is attached to the context as a new entity and is written on the
                    // caller's next save.
                    _wkdc.apeh_nyt.Add(adat);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Marks every apeh_nyo row with the given nyomtip_azon for deletion on the context.
        /// Returns true even when no row matches, and the rows are removed only when the caller
        /// saves.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Apeh_nyomindtorol(kontirdataEntities _wkdc, string nyomtip_azon)
        {
            try
            {
                var q = _wkdc.apeh_nyo.Where(x => x.nyomtip_azon == nyomtip_azon);
                foreach (var item in q)
                {
                    _wkdc.apeh_nyo.Remove(item);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// When uj is true, adat is added as a new row without checking for an existing key. When
        /// uj is false, every row matching both nyomtip_azon and kod is overwritten from adat; if
        /// none match, nothing changes and true is still returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Apeh_nyoadatujmodi(kontirdataEntities _wkdc, apeh_nyo adat, bool uj)
        {
            try
            {
                if (!uj)
                {
                    var q = _wkdc.apeh_nyo.Where(x => x.nyomtip_azon == adat.nyomtip_azon && x.kod == adat.kod);
                    foreach (var item in q)
                    {
                        item.adattip = adat.adattip;
                        item.adoazon = adat.adoazon;
                        item.dinamikus = adat.dinamikus;
                        item.eazon = adat.eazon;
                        item.feltetel = adat.feltetel;
                        item.ig = adat.ig;
                        item.kellnullas = adat.kellnullas;
                        item.keplet = adat.keplet;
                        // kod and nyomtip_azon are copied back with the values they were matched
                        // on, so the matched rows keep their key.
                        item.kod = adat.kod;
                        item.lap = adat.lap;
                        item.max_hossz = adat.max_hossz;
                        item.nemhaszn1 = adat.nemhaszn1;
                        item.nemhaszn2 = adat.nemhaszn2;
                        item.nemhaszn3 = adat.nemhaszn3;
                        item.nemhaszn4 = adat.nemhaszn4;
                        item.nemhaszn5 = adat.nemhaszn5;
                        item.nemhaszn6 = adat.nemhaszn6;
                        item.nyomtip_azon = adat.nyomtip_azon;
                        item.oszlop = adat.oszlop;
                        item.sor = adat.sor;
                        item.tol = adat.tol;
                    }
                }
                else
                {
                    _wkdc.apeh_nyo.Add(adat);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the matching row into a new, detached apeh_nyo object. If several rows match
        /// nyomtip_azon and kod, later rows overwrite earlier ones, so the last one enumerated
        /// wins. If none match, an apeh_nyo with default field values is returned, never null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public apeh_nyo Apeh_nyoEgysorkiolvas(kontirdataEntities _wkdc, string nyomtip_azon, string kod)
        {
            var q = _wkdc.apeh_nyo.Where(x => x.nyomtip_azon == nyomtip_azon && x.kod == kod);
            // Changes to this copy do not reach the database. To write them back, use
            // Apeh_nyoadatujmodi.
            apeh_nyo adat = new apeh_nyo();
            foreach (var item in q)
            {
                adat.adattip = item.adattip;
                adat.adoazon = item.adoazon;
                adat.dinamikus = item.dinamikus;
                adat.eazon = item.eazon;
                adat.feltetel = item.feltetel;
                adat.ig = item.ig;
                adat.kellnullas = item.kellnullas;
                adat.keplet = item.keplet;
                adat.kod = item.kod;
                adat.lap = item.lap;
                adat.max_hossz = item.max_hossz;
                adat.nemhaszn1 = item.nemhaszn1;
                adat.nemhaszn2 = item.nemhaszn2;
                adat.nemhaszn3 = item.nemhaszn3;
                adat.nemhaszn4 = item.nemhaszn4;
                adat.nemhaszn5 = item.nemhaszn5;
                adat.nemhaszn6 = item.nemhaszn6;
                adat.nyomtip_azon = item.nyomtip_azon;
                adat.oszlop = item.oszlop;
                adat.sor = item.sor;
                adat.tol = item.tol;
            }
            return (adat);
        }

        /// <summary>
        /// Marks all apeh_ael rows for the given nyomtip_azon for deletion on the caller's context.
        /// Returns true even when none match, and the deletion takes effect only when the context
        /// is saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Apeh_aelmindtorol(kontirdataEntities _wkdc, string nyomtip_azon)
        {
            try
            {
                var q = _wkdc.apeh_ael.Where(x => x.nyomtip_azon == nyomtip_azon);
                foreach (var item in q)
                {
                    _wkdc.apeh_ael.Remove(item);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Marks every apeh_apv row for deletion, with no filter. Each row is loaded into the
        /// context first and then removed, so the caller's save issues one delete per row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Apeh_apvmindtorol(kontirdataEntities _wkdc)
        {
            try
            {
                var q = _wkdc.apeh_apv.Select(x => x);
                foreach (var item in q)
                {
                    _wkdc.apeh_apv.Remove(item);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the write helpers, this has no try/catch, so a database error reaches the caller
        /// as an exception instead of an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<apeh_apv> GetAllApeh_apv(kontirdataEntities _wkdc)
        {
            kontirdataEntities wkdc1 = null;

            // A null context falls back to the class-level wkdc.
            if (_wkdc == null)
            {
                wkdc1 = wkdc;
            }
            else
            {
                wkdc1 = _wkdc;
            }

            // The rows come back sorted by variable name.
            return wkdc1.apeh_apv.OrderBy(x => x.valt_nev).ToList();
        }
    }
}
