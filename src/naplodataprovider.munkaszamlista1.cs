/*
 * Produces a per-account listing for one accounting period and draws nested grouped detail
 * sections into a PDF report. Munkaszamlista1 runs a SQL query once and totals debit and credit
 * turnover for each chart-of-accounts entry. It then writes one row per account and a closing
 * total row, either to a PDF table or to a CSV file, with the row loop running inside a progress
 * dialog. PdfReszletes2Alszint calls itself to walk grouping levels, splitting its rows on m, h or
 * v and drawing one row per group. At the last level it passes each group's rows to
 * PdfReszletes2AlszintFokonyviszamok or PdfReszletes2AlszintNaplo. The PDF methods share the row
 * layouts in PR.r[] and fill the adat cells before each TablazatSorRajzol call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using naplodotnet.ProgressDialog;
using SpeziLista;
using Kartonclass = SpeziLista.Kartonclass;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        #region Munkaszámlista1
        /// <summary>
        /// Builds the listing for par's period and output type (pdf or csv). result and bbreak are
        /// never changed here, so the method returns true when it completes, and false only from
        /// the catch, which swallows any exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean Munkaszamlista1(ref Listaparams parx)
        {

            try
            {
                Listaparams par = parx;
                Boolean result = true;
                var _wkdc = new kontirdataEntities(ConnString);


                Boolean bbreak = false;
                int iw;
                string sqlstr;
                string sqlstrnoname;
                decimal sumt;
                decimal sumk;
                int kruserid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);

                #region Munkaszámlista1 PDF fejléce 1

                // The period filter text from GetIdoszakParam is handed to the PDF header filler
                // together with the context and parameters.
                string listafilter = GetIdoszakParam((int)parx.idoszak_azonosito);

                var rc = new TPDFReport(strproc.PdfDllPath(), false);
                if (par.output == (byte)Listakimenet.pdf)
                {
                    pdflistafejlecekkitolt(_wkdc, ref rc, par, listafilter);
                    par.pdffilename = rc.fname;

                    int fs = 0;
                    // Size 8 is used when pdfoldaltip is 0 and 9 otherwise, for both body and
                    // header of row layout 1.
                    fs = par.pdfoldaltip == 0 ? 8 : 9;

                    #region
                    rc.r[1].fontsize = fs;
                    rc.r[1].fontstyle = 0;
                    rc.r[1].fejfontstyle = 2;
                    rc.r[1].fejfontsize = fs;
                    rc.r[1].balmargo = 0;
                    rc.r[1].tablaszelesseg = 100;
                    rc.r[1].fejlecalavonal = true;
                    // Layout 1 has seven columns. Column 0 is a two-wide marker column that shows
                    // "STOP" for non-postable accounts. It is followed by account number, name,
                    // debit, credit and the two balance columns. The widths 2+10+28+15*4 add up to
                    // 100, matching tablaszelesseg.
                    rc.r[1].oszlopokszama = 7;
                    rc.r[1].fejlecadat[0] = "";
                    rc.r[1].fejlecadat[1] = "Számlaszám";
                    rc.r[1].fejlecadat[2] = "Számlanév";
                    rc.r[1].fejlecadat[3] = "Tartozik";
                    rc.r[1].fejlecadat[4] = "Követelés";
                    rc.r[1].fejlecadat[5] = "Tartozik/Kövektelés";
                    rc.r[1].fejlecadat[6] = "Követelés/Tartozik";

                    rc.r[1].szelesseg[0] = 2;
                    rc.r[1].szelesseg[1] = 10;
                    rc.r[1].szelesseg[2] = 28;
                    rc.r[1].szelesseg[3] = 15;
                    rc.r[1].szelesseg[4] = 15;
                    rc.r[1].szelesseg[5] = 15;
                    rc.r[1].szelesseg[6] = 15;

                    // Alignment 2 is set only on the four amount columns.
                    rc.r[1].igazitas[3] = 2;
                    rc.r[1].igazitas[4] = 2;
                    rc.r[1].igazitas[5] = 2;
                    rc.r[1].igazitas[6] = 2;

                    #endregion

                }

                csvcreate csv;

                #region Munkaszámlista1 CSV fejléce
                // The csv object is created for every output type, but its header, rows and file
                // name are used only for csv output, which has six columns and no marker column.
                csv = new csvcreate();
                csv.Listakod = par.listakod;
                if (par.output == (byte)Listakimenet.csv)
                {
                    par.pdffilename = csv.filename;
                    // iw is a 1-based column counter advanced by each Cellamodi call and reset to
                    // 1 before every row.
                    iw = 1;
                    csv.Cellamodi(iw++, "Számlaszám", csvCellState.texString);
                    csv.Cellamodi(iw++, "Számlanév", csvCellState.texString);
                    csv.Cellamodi(iw++, "Tartozik", csvCellState.texString);
                    csv.Cellamodi(iw++, "Követelés", csvCellState.texString);
                    csv.Cellamodi(iw++, "Tartozik/Kövektelés", csvCellState.texString);
                    csv.Cellamodi(iw++, "Követelés/Tartozik", csvCellState.texString);
                    csv.Write(true);
                }
                #endregion

                #endregion

                #region Munkaszámlista1 Lekérdezés

                // Two SQL texts are built from the same parameters, with teljes set to true and
                // then to false, so teljes is false for the rest of the method.
                par.teljes = true;
                sqlstr = Munkaszamlista1Sql(par);
                par.teljes = false;
                sqlstrnoname = Munkaszamlista1Sql(par);

                var b1 = true;

                // The query takes three positional parameters in this order: datumtol, datumig,
                // idoszak_azonosito. Its rows are loaded into a list once so that every account
                // can scan them in memory.
                var tk = _wkdc.Database.SqlQuery<munkaszamlistaclass>(sqlstr, par.datumtol, par.datumig, par.idoszak_azonosito).ToList();
                var arn = new List<arnyekossz>();

                foreach (szamlatukornaplo item in _wkdc.szamlatukornaplo.Where(q => q.idoszak_azonosito == par.idoszak_azonosito))
                {
                    var arny = new arnyekossz
                    {
                        egyenleg = 0,
                        f00 = item.konyvelheto == 0 ? "STOP" : "   ",
                        f01 = item.fokszam,
                        f02 = item.oszlopnev,
                        hasznalt = item.hasznalt,
                        idegen = item.idegen,
                        tartozik = 0,
                        kovetel = 0,
                    };

                    // Postable accounts (konyvelheto 1) match query rows on the t and k columns,
                    // other accounts on ts and kt. Each matching row's ertek, with null counted as
                    // 0, goes through strproc.mker with 0 and is added to tartozik or kovetel.
                    if (item.konyvelheto == 1)
                    {
                        var x1 = tk.FindAll(q => q.t == item.fokszam);
                        foreach (munkaszamlistaclass s1 in x1)
                        {
                            arny.tartozik += strproc.mker(s1.ertek ?? 0, 0);
                        }
                        var x2 = tk.FindAll(q => q.k == item.fokszam);
                        foreach (munkaszamlistaclass s2 in x2)
                        {
                            arny.kovetel += strproc.mker(s2.ertek ?? 0, 0);
                        }
                    }
                    else
                    {
                        // nem konyvelheto
                        var x1 = tk.FindAll(q => q.ts == item.fokszam);
                        foreach (munkaszamlistaclass s1 in x1)
                        {
                            arny.tartozik += strproc.mker(s1.ertek ?? 0, 0);
                        }
                        var x2 = tk.FindAll(q => q.kt == item.fokszam);
                        foreach (munkaszamlistaclass s2 in x2)
                        {
                            arny.kovetel += strproc.mker(s2.ertek ?? 0, 0);
                        }
                    }

                    // With nemnulla set, accounts whose debit and credit are both zero are
                    // dropped; without it every account is kept. For example, tartozik 0 and
                    // kovetel 250 stays listed under nemnulla.
                    if (par.nemnulla && (arny.kovetel != 0 || arny.tartozik != 0) || !par.nemnulla)
                    {
                        arn.Add(arny);
                    }
                }

                // The totals are reset here; the worker below adds every written row to them.
                sumt = 0;
                sumk = 0;

                #endregion

                #region ProgressDialog

                var observable = new ObservableCollection<arnyekossz>(arn);
                var jx = observable.Count();
                // The worker writes one line per account: debit, credit and the balance on the
                // side where it lies. The total line is written after it returns.
                var res = ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, "Munkaszámlista lista készítése", (bw, e) =>
                {
                    Thread.Sleep(10);
                    foreach (arnyekossz item in observable)
                    {
                        // The balance is debit minus credit. A positive balance goes to column 5
                        // and a negative one, with its sign flipped, to column 6: 1000 debit and
                        // 300 credit print 700 under Tartozik/Követelés, 300 and 1000 print 700
                        // under Követelés/Tartozik, and a zero balance leaves both empty.
                        item.egyenleg = item.tartozik - item.kovetel;
                        // sumt and sumk are captured by the lambda and read after Execute returns
                        // to build the total row.
                        sumt += item.tartozik;
                        sumk += item.kovetel;
                        if (par.output == (byte)Listakimenet.pdf)
                        {
                            rc.r[1].adat[0] = item.f00;
                            rc.r[1].adat[1] = item.f01;
                            rc.r[1].adat[2] = item.f02;
                            rc.r[1].adat[3] = string.Format(prgvar.numformat, item.tartozik);
                            rc.r[1].adat[4] = string.Format(prgvar.numformat, item.kovetel);
                            rc.r[1].adat[5] = item.egyenleg > 0 ? string.Format(prgvar.numformat, item.egyenleg) : "";
                            rc.r[1].adat[6] = item.egyenleg < 0 ? string.Format(prgvar.numformat, -item.egyenleg) : "";
                            // b1 is true only for the first PDF row drawn and false from then on.
                            rc.TablazatSorRajzol(1, b1);
                            b1 = false;
                        }
                        if (par.output == (byte)Listakimenet.csv)
                        {
                            iw = 1;
                            csv.Cellamodi(iw++, item.f01, csvCellState.texString);
                            csv.Cellamodi(iw++, item.f02, csvCellState.texString);
                            csv.Cellamodi(iw++, item.tartozik);
                            csv.Cellamodi(iw++, item.kovetel);
                            // CSV amounts are written as values; they are boxed to object so the
                            // conditional can fall back to an empty string.
                            csv.Cellamodi(iw++, item.egyenleg > 0 ? (object)item.egyenleg : "");
                            csv.Cellamodi(iw++, item.egyenleg < 0 ? (object)(-item.egyenleg) : "");
                            csv.Write(true);
                        }
                    }
                }, new ProgressDialogSettings(true, true, false));
                if (par.output == (byte)Listakimenet.pdf)
                {
                    // The total row follows a full-width line and uses fontstyle 2. Zero totals
                    // print as blank, and both balance columns stay empty.
                    rc.Vonalrajzol(0, 100);

                    rc.r[1].fontstyle = 2;

                    rc.r[1].adat[0] = "";
                    rc.r[1].adat[1] = "";
                    rc.r[1].adat[2] = "";
                    if (sumt != decimal.Zero)
                        rc.r[1].adat[3] = string.Format(prgvar.numformat, sumt);
                    else
                        rc.r[1].adat[3] = "";
                    if (sumk != decimal.Zero)
                        rc.r[1].adat[4] = string.Format(prgvar.numformat, sumk);
                    else
                        rc.r[1].adat[4] = "";
                    rc.r[1].adat[6] = "";
                    rc.r[1].adat[5] = "";

                    rc.TablazatSorRajzol(1, false);

                    // The report is finalized and kellsave set before pdfSave runs; dt is passed
                    // to it by reference.
                    rc.Veglegesit();
                    rc.kellsave = true;

                    byte[] dt = { 0 };
                    rc.pdfSave(ref dt);
                }

                if (par.output == (byte)Listakimenet.csv)
                {
                    // The CSV file is saved only after the worker has written every row.
                    csv.Save();
                }

                #endregion

                return (result && !bbreak);
            }
            catch
            { return false; }
        }
        #endregion

        #region PdfReszletes2Alszint
        /// <summary>
        /// Draws one grouping level using row layout r, which defaults to 2. mi names the grouping
        /// and must equal MN, HN or VN; otherwise mv stays null and nothing is drawn for this
        /// level.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PdfReszletes2Alszint(kontirdataEntities _wkdc, TPDFReport PR, Listaparams par, List<munkaszamlistaclass> sorok, string mi, int r = 2)
        {
            // The indent grows by 3 for each level past 2 while the name column shrinks by the
            // same amount, so their sum stays 38: r=2 gives 0 and 38, and r=4 gives 6 and 32.
            PR.r[r].szelesseg[0] = (r - 2) * 3;
            PR.r[r].szelesseg[2] = 38 - ((r - 2) * 3);

            var elso = true;
            List<int> mv = null;
            List<munkaszamlistaclass> szeln = null;

            PR.r[r].fejlecadat[1] = StringExtensions.UppercaseFirst(mi);

            // The distinct values of the chosen key (m, h or v) define the groups, in the order
            // they first appear in sorok.
            if (mi == this.MN)
                mv = sorok.Select(q => q.m).Distinct().ToList();
            if (mi == this.HN)
                mv = sorok.Select(q => q.h).Distinct().ToList();
            if (mi == this.VN)
                mv = sorok.Select(q => q.v).Distinct().ToList();

            if (mv != null)
                foreach (var item in mv)
                {
                    if (mi == this.MN)
                        szeln = sorok.Where(q => q.m == item).ToList();
                    if (mi == this.HN)
                        szeln = sorok.Where(q => q.h == item).ToList();
                    if (mi == this.VN)
                        szeln = sorok.Where(q => q.v == item).ToList();

                    decimal ertektart = 0.0m;
                    decimal ertekkov = 0.0m;


                    var nev = "";
                    var leiras = "";

                    // Each key came from sorok, so szeln always has at least one row and First
                    // does not throw. The name and description come from mnev/mleiras,
                    // khnev/khleiras or kvnev/kvleiras, depending on mi.
                    var tlon = szeln.First();
                    if (tlon != null)
                    {
                        nev = mi == this.MN ? tlon.mnev : mi == this.HN ? tlon.khnev : tlon.kvnev;
                        leiras = mi == this.MN ? tlon.mleiras : mi == this.HN ? tlon.khleiras : tlon.kvleiras;
                    }

                    PR.r[r].adat[1] = nev;
                    // The description is cut to at most 30 characters, and a null description
                    // prints as empty.
                    PR.r[r].adat[2] = leiras != null ? leiras.Substring(0, Math.Min(30, leiras.Length)) : string.Empty;

                    // Amount columns are filled only when par.tipus.Eleme_e(2, 3) holds. Both
                    // sides are set from the same sum of ertekt (a null sum counts as 0), and
                    // column 5 takes the difference when debit is at least credit.
                    if (par.tipus.Eleme_e(2, 3))
                    {
                        ertektart = szeln.Sum(q => q.ertekt) ?? 0;
                        ertekkov = ertektart;
                        PR.r[r].adat[3] = string.Format(prgvar.numformat, ertektart);
                        PR.r[r].adat[4] = string.Format(prgvar.numformat, ertekkov);
                        if (ertektart >= ertekkov)
                        {
                            PR.r[r].adat[5] = string.Format(prgvar.numformat, ertektart - ertekkov);
                            PR.r[r].adat[6] = string.Empty;
                        }
                        else
                        {
                            PR.r[r].adat[5] = string.Empty;
                            PR.r[r].adat[6] = string.Format(prgvar.numformat, ertekkov - ertektart);
                        }
                    }

                    PR.TablazatSorRajzol(r, elso);

                    // elso stays true for every row at levels 2 and 3. At level 4 only the first
                    // group row is drawn with true.
                    if (r == 4)
                        elso = false;

                    // csoportok ki vannak-e töltve harmandik szinten??
                    var cstok = par.csoportszempont.display.Split('-');

                    // Recursion descends one level while the grouping display holds more than two
                    // '-' separated parts and r is at most 3. It uses cstok[r - 1], so each deeper
                    // call groups by the next criterion.
                    if (cstok.Count() > 2 && r <= 3)
                    {
                        //rekurzió
                        PdfReszletes2Alszint(_wkdc, PR, par, szeln, cstok[r - 1].Trim(), r + 1);
                    }
                    else
                    {
                        // At the last level, type 2 lists per-account totals and type 4 calls
                        // PdfReszletes2AlszintNaplo, both one level deeper. Each group then ends
                        // with a full-width line and two line feeds.
                        if (par.tipus == 2)
                            PdfReszletes2AlszintFokonyviszamok(_wkdc, PR, par, szeln, r + 1);
                        if (par.tipus == 4)
                            PdfReszletes2AlszintNaplo(_wkdc, PR, par, szeln, r + 1);
                        PR.Vonalrajzol(0, 100);
                        PR.Soremeles(2);
                    }
                }
        }
        #endregion

        #region PdfReszletes2AlszintFokonyviszamok
        /// <summary>
        /// Sums the group's rows into one Kartonclass per account. Each row's ertek is added to
        /// tartozik of its t account and to kovetel of its k account, so an account that appears on
        /// both sides still gets a single entry with both totals.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PdfReszletes2AlszintFokonyviszamok(kontirdataEntities _wkdc, TPDFReport PR, Listaparams par, List<munkaszamlistaclass> sorok, int r = 2)
        {
            PR.r[r].szelesseg[0] = (r - 2) * 3;
            PR.r[r].szelesseg[2] = 38 - ((r - 2) * 3);

            var jarr = new List<Kartonclass>();

            foreach (var item in sorok)
            {
                // Find is a linear search over jarr, so each input row costs a scan of the
                // accounts collected so far.
                var jtars = jarr.Find(q => q.szamla == item.t);
                if (jtars == null)
                {
                    jtars = new Kartonclass();
                    jtars.szamla = item.t;
                    jtars.tartozik = 0;
                    jtars.kovetel = 0;
                    jarr.Add(jtars);
                }
                jtars.tartozik += item.ertek;

                var jkov = jarr.Find(q => q.szamla == item.k);
                if (jkov == null)
                {
                    jkov = new Kartonclass();
                    jkov.szamla = item.k;
                    jkov.tartozik = 0;
                    jkov.kovetel = 0;
                    jarr.Add(jkov);
                }
                jkov.kovetel += item.ertek;
            }

            // Accounts are printed sorted by szamla.
            jarr = jarr.OrderBy(q => q.szamla).ToList();

            foreach (var item in jarr)
            {
                PR.r[r].adat[1] = item.szamla;
                // The account name is f02 of the period's szamlatukor entry whose f01 matches;
                // FirstOrDefault leaves it null when no entry matches.
                PR.r[r].adat[2] = _wkdc.szamlatukor.Where(q => q.idoszak_azonosito == par.idoszak_azonosito && q.f01 == item.szamla).Select(q => q.f02).FirstOrDefault();

                // Zero debit or credit prints blank. For the balance, tartozik 500 and kovetel 800
                // put 300 in column 6, while equal sides put a formatted zero in column 5.
                PR.r[r].adat[3] = item.tartozik == decimal.Zero ? string.Empty : string.Format(prgvar.numformat, item.tartozik);
                PR.r[r].adat[4] = item.kovetel == decimal.Zero ? string.Empty : string.Format(prgvar.numformat, item.kovetel);
                if (item.tartozik >= item.kovetel)
                {
                    PR.r[r].adat[5] = string.Format(prgvar.numformat, item.tartozik - item.kovetel);
                    PR.r[r].adat[6] = string.Empty;
                }
                else
                {
                    PR.r[r].adat[5] = string.Empty;
                    PR.r[r].adat[6] = string.Format(prgvar.numformat, item.kovetel - item.tartozik);
                }

                // Detail rows are always drawn with false as the second argument.
                PR.TablazatSorRajzol(r, false);
            }

        }
        #endregion
    }
}
