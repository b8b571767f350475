/*
 * Each nested report class walks its observable collection and writes one block per entry, either
 * as rows of a PDF table (par.output 0) or as CSV records (par.output 1), while reporting progress
 * through a BackgroundWorker. The detail rows for each entry are taken from sorok, or from
 * cey.FokszamErtek in FokszamKimutatas. The classes keep running totals, row flags and counters in
 * public fields that persist between entries, so those fields must be set before Feldolgoz is
 * called. On cancellation each Feldolgoz sets bbreak and leaves its loop at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.ServiceModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Windows.Controls;
using System.Windows.Forms;
using System.ComponentModel;
using Ionic.Zip;
using TreeView = System.Windows.Controls.TreeView;
using TreeViewItem = System.Windows.Controls.TreeViewItem;
using DataTable = System.Data.DataTable;
using System.Data.SqlTypes;



namespace naplodotnet
{
    public partial class naplodataprovider
    {
        private sealed partial class FokszamKimutatas
        {
            /// <summary>
            /// For each entry, writes an opening row, one row per month, and three summary rows.
            /// FokszamKimutatas writes only in PDF mode; in any other output mode it only advances
            /// the progress count.
            /// </summary>
            internal void Feldolgoz(BackgroundWorker bw, DoWorkEventArgs we)
            {
                // Counts processed entries for the progress percentage.
                int a = 0;
                foreach (osziparam c in observable)
                {
                    if (par.output == 0)
                    {
                        double e, f, g;
                        // Clears every column and sets font style 0 so nothing from the previous
                        // entry's summary rows carries over.
                        for (int i = 0; i < PDFReport.r[1].oszlopokszama; i++)
                        {
                            PDFReport.r[1].cfontsstyle[i] = 0;
                            PDFReport.r[1].adat[i] = string.Empty;
                        }
                        // Month argument 0 asks for a value for the whole year; e is o1 minus o2,
                        // and f and g start from these opening values before the monthly amounts
                        // are added.
                        e = cey.FokszamErtek(sorok, c.o1, aktidoszak.idoszak_kezdete.Year, 0) - cey.FokszamErtek(sorok, c.o2, aktidoszak.idoszak_kezdete.Year, 0);
                        f = e;
                        g = cey.FokszamErtek(sorok, c.o3, aktidoszak.idoszak_kezdete.Year, 0) - cey.FokszamErtek(sorok, c.o4, aktidoszak.idoszak_kezdete.Year, 0);
                        PDFReport.r[1].adat[0] = c.nev;
                        PDFReport.r[1].adat[1] = "";
                        PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, e);
                        PDFReport.TablazatSorRajzol(1, b2);
                        // b2 goes only to the first row drawn in this call; every later row,
                        // across all entries, gets false.
                        b2 = false;
                        // The month step keeps the day of the period start, so a start on the 15th
                        // with datumtol on the 10th of the third month runs two months, because
                        // the third step lands past datumtol.
                        for (DateTime m = aktidoszak.idoszak_kezdete; m <= par.datumtol; m = m.AddMonths(1))
                        {
                            // e is replaced each month and printed alone, while f and g keep
                            // growing, so the summary rows show opening plus all monthly amounts.
                            e = cey.FokszamErtek(sorok, c.o1, m.Year, m.Month) - cey.FokszamErtek(sorok, c.o2, m.Year, m.Month);
                            f += e;
                            g += cey.FokszamErtek(sorok, c.o3, m.Year, m.Month) - cey.FokszamErtek(sorok, c.o4, m.Year, m.Month);
                            PDFReport.r[1].adat[0] = string.Empty;
                            PDFReport.r[1].adat[1] = m.ToString("");
                            PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, e);
                            PDFReport.TablazatSorRajzol(1, b2);
                        }
                        // Summary rows use font style 2 and start from empty columns, so only
                        // column 2 carries a value.
                        for (int o = 0; o < PDFReport.r[1].oszlopokszama; o++)
                        {
                            PDFReport.r[1].cfontsstyle[o] = 2;
                            PDFReport.r[1].adat[o] = string.Empty;
                        }
                        PDFReport.Vonalrajzol(1d, 100d);
                        PDFReport.Soremeles(1d);
                        PDFReport.r[1].adat[1] = "";
                        PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, f);
                        PDFReport.TablazatSorRajzol(1, b2);
                        PDFReport.r[1].adat[1] = "";
                        PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, g);
                        PDFReport.TablazatSorRajzol(1, b2);
                        PDFReport.r[1].adat[1] = "";
                        // Last summary row is the difference of the two totals: f = 100 and g = 40
                        // print 60.
                        PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, f - g);
                        PDFReport.TablazatSorRajzol(1, b2);
                        PDFReport.Soremeles(1d);
                        PDFReport.Vonalrajzol(1d, 100d);
                    }
                    a++;
                    // Integer percentage: a = 3 of jx = 8 gives 300 / 8 = 37. jx must be non-zero,
                    // or the division throws.
                    if (naplodotnet.ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), "", new object[] { a, jx }))
                    {
                        bbreak = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Lists rows from sorok grouped under each entry of observable, with a running balance and
        /// separate totals of increases and decreases.
        /// </summary>
        private sealed class PbAnalitika
        {
            public Listaparams par;
            public ObservableCollection<pbanalclass> observable;
            public List<pbanalclass> sorok;
            public TPDFReport PDFReport;
            /// <summary>
            /// Running balance that is never reset between groups, so each row shows the balance
            /// over everything listed so far.
            /// </summary>
            public decimal intelotti;
            public bool b1;
            public decimal sumnov;
            public decimal sumcsokk;
            public csvcreate csv;
            public int jx;
            public bool bbreak;

            /// <summary>
            /// A null s05 compares false here and in both KezdettolA and KezdettolB, so such rows
            /// pass none of the three filters.
            /// </summary>
            internal bool KezdetElott(pbanalclass c)
            {
                return c.s05 < par.datumtol;
            }

            /// <summary>
            /// Keeps rows dated on or after par.datumtol, the complement of KezdetElott for
            /// non-null dates.
            /// </summary>
            internal bool KezdettolA(pbanalclass c)
            {
                return c.s05 >= par.datumtol;
            }

            internal bool KezdettolB(pbanalclass c)
            {
                return c.s05 >= par.datumtol;
            }

            /// <summary>
            /// Each group's rows are printed or exported in a fixed order, the balance is updated,
            /// and one progress step is counted per group.
            /// </summary>
            internal void Feldolgoz(BackgroundWorker bw, DoWorkEventArgs we)
            {
                int a = 0;
                foreach (pbanalclass item in observable)
                {
                    // The group is the rows with the same s05 as the entry and the same s35
                    // (sorrend 0) or the same pbiz (any other sorrend). The query is deferred and
                    // runs again at each First() call below.
                    IOrderedEnumerable<pbanalclass> d = sorok
                        .Where(c => c.s05 == item.s05 && (par.sorrend == 0 ? c.s35 == item.s35 : c.pbiz == item.pbiz))
                        .OrderBy(de.bnr.bzm)
                        .ThenBy(SorrendKulcs)
                        .ThenBy(de.bnr.bzn)
                        .ThenBy(de.bnr.bzo);
                    // Output modes other than 0 and 1 write nothing but still count progress.
                    if (par.output == 0)
                    {
                        for (int g = 0; g < PDFReport.r[1].oszlopokszama; g++)
                        {
                            PDFReport.r[1].adat[g] = string.Empty;
                        }
                        foreach (pbanalclass l in d)
                        {
                            // ncs 1 or 2 adds the amount, any other ncs subtracts it, and a null
                            // amount counts as 0: balance 500 with an ncs 3 row of 120 becomes
                            // 380.
                            intelotti += strproc.Eleme_e(l.ncs, new int[] { 1, 2 }) ? (l.ertek ?? 0m) : -1 * (l.ertek ?? 0m);
                            PDFReport.r[1].adat[0] = (l.s05 ?? DateTime.MinValue).ToString("");
                            PDFReport.r[1].adat[1] = strproc.Eleme_e(l.ncs, new int[] { 1, 3 }) ? l.K : l.T;
                            PDFReport.r[1].adat[2] = l.s35;
                            PDFReport.r[1].adat[3] = l.s45;
                            PDFReport.r[1].adat[4] = l.megnev;
                            // Column 5 shows the amount only for ncs 1 or 2 and column 6 only for
                            // ncs 3 or 4; any other ncs shows 0 in both yet is still subtracted
                            // and added to sumcsokk.
                            PDFReport.r[1].adat[5] = string.Format(prgvar.numformat, strproc.Eleme_e(l.ncs, new int[] { 1, 2 }) ? l.ertek : 0m);
                            PDFReport.r[1].adat[6] = string.Format(prgvar.numformat, strproc.Eleme_e(l.ncs, new int[] { 3, 4 }) ? l.ertek : 0m);
                            PDFReport.r[1].adat[7] = string.Format(prgvar.numformat, intelotti);
                            // The entry's own amount is printed only beside the first row of its
                            // group, found by matching this row against the first element of the
                            // re-run ordered query.
                            PDFReport.r[1].adat[8] = l == d.First() ? string.Format(prgvar.numformat, item.ertek) : string.Empty;
                            PDFReport.TablazatSorRajzol(1, b1);
                            b1 = false;
                            // Same split as the balance: ncs 1 or 2 goes to sumnov, anything else
                            // to sumcsokk.
                            if (strproc.Eleme_e(l.ncs, new int[] { 1, 2 }))
                                sumnov += l.ertek ?? 0m;
                            else
                                sumcsokk += l.ertek ?? 0m;
                        }
                    }
                    if (par.output == 1)
                    {
                        foreach (pbanalclass v in d)
                        {
                            // Cell index restarts at 1 for each record, so every record has the
                            // same column layout as the PDF row.
                            int w = 1;
                            intelotti += strproc.Eleme_e(v.ncs, new int[] { 1, 2 }) ? (v.ertek ?? 0m) : -1 * (v.ertek ?? 0m);
                            csv.Cellamodi(w++, v.s05 ?? DateTime.MinValue);
                            csv.Cellamodi(w++, strproc.Eleme_e(v.ncs, new int[] { 1, 3 }) ? v.K : v.T, csvCellState.texString);
                            csv.Cellamodi(w++, v.s35, csvCellState.texString);
                            csv.Cellamodi(w++, v.s45, csvCellState.texString);
                            csv.Cellamodi(w++, v.megnev, csvCellState.texString);
                            csv.Cellamodi(w++, strproc.Eleme_e(v.ncs, new int[] { 1, 2 }) ? v.ertek : 0m);
                            csv.Cellamodi(w++, strproc.Eleme_e(v.ncs, new int[] { 3, 4 }) ? v.ertek : 0m);
                            csv.Cellamodi(w++, intelotti);
                            csv.Cellamodi(w++, v == d.First() ? string.Format(prgvar.numformat, item.ertek) : string.Empty, csvCellState.texString);
                            // One CSV record is written for each detail row.
                            csv.Write(true);
                            if (strproc.Eleme_e(v.ncs, new int[] { 1, 2 }))
                                sumnov += v.ertek ?? 0m;
                            else
                                sumcsokk += v.ertek ?? 0m;
                        }
                    }
                    a++;
                    if (naplodotnet.ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), "", new object[] { a, jx }))
                    {
                        bbreak = true;
                        break;
                    }
                }
            }

            internal string SorrendKulcs(pbanalclass c)
            {
                return par.sorrend == 0 ? c.s35 : c.pbiz;
            }
        }

        /// <summary>
        /// Monthly journal. Groups rows like PbAnalitika, but in PDF mode it also closes each
        /// calendar month with a month-total row and a cumulative-total row.
        /// </summary>
        private sealed class PbHaviNaplo
        {
            public ObservableCollection<pbanalclass> observable;
            public List<pbanalclass> sorok;
            public Listaparams par;
            public decimal sumnov;
            public decimal hosumnov;
            public decimal sumcsokk;
            public decimal hosumcsokk;
            public TPDFReport PDFReport;
            public bool b1;
            public int srsz;
            public csvcreate csv;
            public int jx;
            public bool bbreak;

            internal void Feldolgoz(BackgroundWorker bw, DoWorkEventArgs we)
            {
                int a = 0;
                int b = 0;
                // b holds year*100 + month of the first entry, so no month break is drawn before
                // the first group. An empty observable leaves b at 0 and the loop does not run.
                if (observable.Count() > 0)
                {
                    DateTime d = observable.First().s05 ?? DateTime.MinValue;
                    b = d.Year * 100 + d.Month;
                }
                foreach (pbanalclass item in observable)
                {
                    IOrderedEnumerable<pbanalclass> i = sorok
                        .Where(c => c.s05 == item.s05 && (par.sorrend == 0 ? c.s35 == item.s35 : c.pbiz == item.pbiz))
                        .OrderBy(de.bnr.bzx)
                        .ThenBy(SorrendKulcs)
                        .ThenBy(de.bnr.bzy)
                        .ThenBy(de.bnr.bzz);
                    if (par.output == 0)
                    {
                        DateTime m = item.s05 ?? DateTime.MinValue;
                        // A change in year*100 + month means the previous month is complete.
                        if (m.Year * 100 + m.Month != b)
                        {
                            b = m.Year * 100 + m.Month;
                            // Month totals are folded into the cumulative sums only here, when a
                            // new month starts.
                            sumnov += hosumnov;
                            sumcsokk += hosumcsokk;
                            PDFReport.Vonalrajzol(0d, 100d);
                            PDFReport.r[2].adat[0] = "";
                            PDFReport.r[2].adat[1] = string.Format(prgvar.numformat, hosumnov);
                            PDFReport.r[2].adat[2] = "";
                            PDFReport.r[2].adat[3] = string.Format(prgvar.numformat, hosumcsokk);
                            PDFReport.TablazatSorRajzol(2, false);
                            PDFReport.r[2].adat[0] = "";
                            PDFReport.r[2].adat[1] = string.Format(prgvar.numformat, sumnov);
                            PDFReport.r[2].adat[2] = "";
                            PDFReport.r[2].adat[3] = string.Format(prgvar.numformat, sumcsokk);
                            PDFReport.TablazatSorRajzol(2, false);
                            hosumcsokk = 0m;
                            hosumnov = 0m;
                            b1 = true;
                            PDFReport.Vonalrajzol(0d, 100d);
                            PDFReport.Soremeles(2d);
                            // Serial numbers restart at 1 in each month.
                            srsz = 1;
                            // Unless par.folyamatos is set, each new month starts on a new page.
                            if (!par.folyamatos)
                            {
                                PDFReport.Ujoldal();
                            }
                        }
                        for (int p = 0; p < PDFReport.r[1].oszlopokszama; p++)
                        {
                            PDFReport.r[1].adat[p] = string.Empty;
                        }
                        foreach (pbanalclass t in i)
                        {
                            // Without sorszamis, column 0 stays empty because it was cleared
                            // above.
                            if (par.sorszamis)
                            {
                                PDFReport.r[1].adat[0] = (srsz++).ToString() + "" + (t.s05 ?? DateTime.MinValue).ToString("");
                            }
                            PDFReport.r[1].adat[1] = (t.s05 ?? DateTime.MinValue).ToString("");
                            PDFReport.r[1].adat[2] = t.T;
                            PDFReport.r[1].adat[3] = t.K;
                            PDFReport.r[1].adat[4] = t.s45;
                            PDFReport.r[1].adat[5] = t.pbiz;
                            PDFReport.r[1].adat[6] = t.s35;
                            PDFReport.r[1].adat[7] = t.s40;
                            PDFReport.r[1].adat[8] = t.megnev;
                            PDFReport.r[1].adat[9] = string.Format(prgvar.numformat, t.ertek);
                            PDFReport.r[1].adat[10] = t == i.First() ? string.Format(prgvar.numformat, item.ertek) : string.Empty;
                            PDFReport.TablazatSorRajzol(1, b1);
                            b1 = false;
                            // ncs 1 adds to both month totals, ncs 2 only to hosumnov, ncs 3 only
                            // to hosumcsokk; any other ncs adds to neither.
                            if (t.ncs == 1)
                            {
                                hosumnov += t.ertek ?? 0m;
                                hosumcsokk += t.ertek ?? 0m;
                            }
                            if (t.ncs == 2)
                            {
                                hosumnov += t.ertek ?? 0m;
                            }
                            if (t.ncs == 3)
                            {
                                hosumcsokk += t.ertek ?? 0m;
                            }
                        }
                    }
                    if (par.output == 1)
                    {
                        DateTime br = item.s05 ?? DateTime.MinValue;
                        // CSV mode draws no totals on a month change; only the serial number
                        // restarts.
                        if (br.Year * 100 + br.Month != b)
                        {
                            b = br.Year * 100 + br.Month;
                            srsz = 1;
                        }
                        foreach (pbanalclass cc in i)
                        {
                            int cg = 1;
                            // Without sorszamis the serial cell is left out, so every following
                            // cell moves one column to the left.
                            if (par.sorszamis)
                            {
                                csv.Cellamodi(cg++, (srsz++).ToString() + "" + (cc.s05 ?? DateTime.MinValue).ToString(""), csvCellState.texString);
                            }
                            csv.Cellamodi(cg++, (cc.s05 ?? DateTime.MinValue).ToString(""), csvCellState.texString);
                            csv.Cellamodi(cg++, cc.T, csvCellState.texString);
                            csv.Cellamodi(cg++, cc.K, csvCellState.texString);
                            csv.Cellamodi(cg++, cc.s45, csvCellState.texString);
                            csv.Cellamodi(cg++, cc.pbiz, csvCellState.texString);
                            csv.Cellamodi(cg++, cc.s35, csvCellState.texString);
                            csv.Cellamodi(cg++, cc.s40, csvCellState.texString);
                            csv.Cellamodi(cg++, cc.megnev, csvCellState.texString);
                            csv.Cellamodi(cg++, cc.ertek);
                            // The entry's amount cell is added only to the group's first record,
                            // so later records are one cell shorter.
                            if (cc == i.First()) csv.Cellamodi(cg++, item.ertek);
                            csv.Write(true);
                        }
                    }
                    a++;
                    if (naplodotnet.ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), "", new object[] { a, jx }))
                    {
                        bbreak = true;
                        break;
                    }
                }
            }

            /// <summary>
            /// Secondary sort key; it uses the same field that the group filter matches on.
            /// </summary>
            internal string SorrendKulcs(pbanalclass c)
            {
                return par.sorrend == 0 ? c.s35 : c.pbiz;
            }
        }

        private sealed partial class TukornaploLista
        {
            public Listaparams par;
            public ObservableCollection<szamlatukornaplo> observable;
            public kontirdataEntities _wkdc;
            public TPDFReport PDFReport;
            public bool b1;
            public decimal hosumnov;
            public csvcreate csv;
            public int jx;
            public bool bbreak;
            public naplodataprovider szolgaltato;

            /// <summary>
            /// mtipus 0 keeps account numbers inside the inclusive range
            /// fokonyviszamtol..fokonyviszamig by string order, so with range "3" to "39", "385" is
            /// kept and "4" is not. Any other mtipus leaves the test to strproc.SzamMeglel and
            /// ignores fokonyviszamig.
            /// </summary>
            internal bool FokszamSzuro(szamlatukornaplo c)
            {
                return par.mtipus == 0
                    ? string.Compare(c.fokszam, par.fokonyviszamtol) >= 0 && string.Compare(c.fokszam, par.fokonyviszamig) <= 0
                    : strproc.SzamMeglel(par.fokonyviszamtol, c.fokszam);
            }
        }
    }
}
