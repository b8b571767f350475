/*
 * Writes a listing of account rows to either a PDF report or a CSV file, and offers several
 * account lookups used by the rest of the data provider. The listing runs in this order: it sets
 * up headers for the chosen output kind, loads every row from a parameterized SQL query, then
 * emits each row on a background worker behind a cancellable progress dialog, and finally saves
 * the file on the calling thread. The lookups each open a kontirdataEntities context or reuse one.
 * Two of them build SQL from period parameters found in prgvar.idoszakok and filter the rows in
 * C#, one uses LINQ, one checks a single account, and one runs a large joined query. Methods that
 * take a context parameter fall back to the shared wkdc field when given null.
 */
using naplodotnet.ProgressDialog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Builds the listing for par.output 0 (PDF) or 1 (CSV). It returns true only when the row
        /// loop finishes without cancellation and nothing throws inside this method's try block;
        /// any such exception turns into false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Szamlatukorlista(ref Listaparams parx)
        {
            try
            {

                var par = parx;
                var bbreak = false;
                // This one context serves both the PDF header filling and the main listing query.
                var _wkdc = new kontirdataEntities(this.ConnString);

                int iid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool btres = true;

                // The period-dependent name is passed to the PDF header routine as the report
                // name.
                string RepName = GetIdoszakParam(par.idoszak_azonosito);
                var PDFReport= new TPDFReport(strproc.PdfDllPath(), false);
                // All column layout is set on the PDF object before any row is written, because
                // the row calls later rely on these eight columns.
                if (par.output == 0)
                {
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, RepName);
                    par.pdffilename = PDFReport.fname;

                    int pdfoldalszam = 0;
                    if (par.pdfoldaltip == 0) { pdfoldalszam = 8; } else { pdfoldalszam = 9; }
                    PDFReport.r[1].fontsize = pdfoldalszam;
                    PDFReport.r[1].fontstyle = 0;  //FontStyle.Regular;
                    PDFReport.r[1].fontsize = 8;
                    PDFReport.r[1].fejfontstyle = 2;
                    PDFReport.r[1].fejfontsize = 8;
                    PDFReport.r[1].fejlecalavonal = true;
                    // The column widths below add up to the table width: 10 + 42 + 6 × 8 = 100.
                    PDFReport.r[1].oszlopokszama = 8;
                    PDFReport.r[1].tablaszelesseg = 100;
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].fejlecadat[0] = "Azon";
                    PDFReport.r[1].fejlecadat[1] = "Szlasz";
                    PDFReport.r[1].fejlecadat[2] = "Dtum";
                    PDFReport.r[1].fejlecadat[3] = "Tlt";
                    PDFReport.r[1].fejlecadat[4] = "Krt";
                    PDFReport.r[1].fejlecadat[5] = "Brl";
                    PDFReport.r[1].fejlecadat[6] = "Tartoss";
                    PDFReport.r[1].fejlecadat[7] = "Kvetels";

                    PDFReport.r[1].szelesseg[0] = 10;
                    PDFReport.r[1].szelesseg[1] = 42;
                    PDFReport.r[1].szelesseg[2] = 8;
                    PDFReport.r[1].szelesseg[3] = 8;
                    PDFReport.r[1].szelesseg[4] = 8;
                    PDFReport.r[1].szelesseg[5] = 8;
                    PDFReport.r[1].szelesseg[6] = 8;
                    PDFReport.r[1].szelesseg[7] = 8;
                }

                // csv - re is akkor is kell
                var csv = new csvcreate();
                // The csv object is created for both output kinds, because the row loop also calls
                // csvAxelSort when producing a PDF.
                csv.Listakod = par.listakod;
                // For CSV output, the eight header cells take column indexes 1 to 8, since the
                // post-increment starts at 1. The header line is written before any data row.
                if (par.output == 1)
                {
                    // The pdffilename field is reused to carry the CSV file name back to the
                    // caller.
                    par.pdffilename = csv.filename;
                    short i = 1;
                    csv.Cellamodi(i++, "Azon", csvCellState.texString);
                    csv.Cellamodi(i++, "Szlasz", csvCellState.texString);
                    csv.Cellamodi(i++, "Dtum", csvCellState.texString);
                    csv.Cellamodi(i++, "Tlt", csvCellState.texString);
                    csv.Cellamodi(i++, "Krt", csvCellState.texString);
                    csv.Cellamodi(i++, "Brl", csvCellState.texString);
                    csv.Cellamodi(i++, "Tartoss", csvCellState.texString);
                    csv.Cellamodi(i++, "Kvetels", csvCellState.texString);
                    csv.Write(true);
                }

                // a query összerakása..
                string strsql = SzamlatukorListasqlosszeallit(par);

                bool bl = true;
                // EF binds these three values positionally to @p0, @p1 and @p2 in the generated
                // SQL, so their order must match the placeholders that
                // SzamlatukorListasqlosszeallit uses.
                var results1 = _wkdc.Database.SqlQuery<szamlatukornaplo>(strsql, par.fokonyviszamtol, par.fokonyviszamig, par.idoszak_azonosito);
                // The query is fully materialized here, so the total count jx is known before the
                // loop and can be used for the progress percentage.
                var observable = new ObservableCollection<szamlatukornaplo>(results1);
                var jx = observable.Count();


                // The delegate runs on the BackgroundWorker passed in as bw. Cancellation is seen
                // only through its CancellationPending flag, which is checked once per emitted
                // row.
                var result = ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, "Számlatükörlista kiíratása", (bw, e) =>
                {

                    for (int i = 0; i < observable.Count(); i++)
                    {
                        bool balfolif0netures = false;
                        var row = observable[i];
                        // When onlypassziv is 1, rows with fokonyvitipus 0 are skipped. A skipped
                        // row also bypasses the progress report and the cancellation check at the
                        // end of the loop body.
                        if (row.fokonyvitipus == 0 && par.onlypassziv == 1)
                        {
                            continue;
                        }

                        balfolif0netures = false;

                        // Rows with allapot 0 are printed in bold. The style is set back to
                        // regular after the row, so the bold does not carry over to later rows.
                        if (row.allapot == 0)
                        {//ha üres sor
                            if (par.output == 0)
                            {
                                PDFReport.r[1].fontstyle = 1;// FontStyle.Bold;
                            }
                        }

                        // a bal fogalomrész megjelenítése
                        if (!string.IsNullOrEmpty(row.bfogalom.Trim()))
                        {
                            // A non-empty bfogalom is printed in the PDF as its own bold line,
                            // indented by two spaces. The flag set here then stops the account's
                            // own data line from being printed for that row. For both output
                            // kinds, the same text is also passed to csvAxelSort.
                            if (par.output == 0)
                            {
                                PDFReport.r[1].fontstyle = 1;// FontStyle.Bold;
                                PDFReport.r[1].Cells(0, "", 2, false, true);
                                PDFReport.r[1].CellsSor("  " + row.bfogalom, 0, "", 3, 3);
                                PDFReport.r[1].CellSorVege(0, "", false, false, false, false, false);
                                PDFReport.r[1].fontstyle = 0;// FontStyle.Regular;
                                balfolif0netures = true;
                            }
                            //mindenképpen odarakja
                            csvAxelSort(csv, 8, "  " + row.bfogalom);

                        }

                        // In the PDF, a row gets its data line only when no bfogalom line was
                        // printed for it. For example, a row with a bfogalom shows only that
                        // heading and none of its amounts.
                        if (!balfolif0netures)
                        {
                            if (par.output == 0)
                            {
                                if (PDFReport.r[1].fontsize > 8)
                                {
                                    // The cells are written in header order: f01, fnev, mk01,
                                    // tartoss, kovet, egyenleg, then b and k. CellSor opens the
                                    // line and CellSorVege closes it.
                                    PDFReport.r[1].CellSor(row.f01, 0, "", 2);
                                    PDFReport.r[1].Cells(row.fnev, "", 2);
                                    PDFReport.r[1].Cells(row.mk01, "", 1, false, false, true);
                                    PDFReport.r[1].Cells(row.tartoss, "", 2);
                                    PDFReport.r[1].Cells(row.kovet, "", 2);
                                    PDFReport.r[1].Cells(row.egyenleg, "", 1, false, false, true);
                                    PDFReport.r[1].Cells(row.b, "", 2);
                                    PDFReport.r[1].CellSorVege(row.k, "", false, false, false, false, false);
                                }
                                else
                                {
                                    PDFReport.r[1].CellSor(row.f01, 0, "", 2);
                                    PDFReport.r[1].Cells(row.fnev, "", 2);
                                    PDFReport.r[1].Cells(row.mk01, "", 1, false, false, true);
                                    PDFReport.r[1].Cells(row.tartoss, "", 2);
                                    PDFReport.r[1].Cells(row.kovet, "", 2);
                                    PDFReport.r[1].Cells(row.egyenleg, "", 1, false, false, true);
                                    PDFReport.r[1].Cells(row.b, "", 2);
                                    PDFReport.r[1].CellSorVege(row.k, "", false, false, false, false, false);
                                }
                            }
                        }
                        // This reset runs for CSV output too. That is harmless, because PDFReport
                        // is constructed for every output kind.
                        if (row.allapot == 0)
                        {
                            PDFReport.r[1].fontstyle = 0;//FontStyle.Regular;
                        }

                        // csv - be mindegy
                        if (par.output == 1)
                        {
                            // The values are staged in the reusable xrow[8] buffer. The last
                            // column combines b and k, separated by a space.
                            xrow[8].Azon = row.f01;
                            xrow[8].Szlasz = row.fnev;
                            xrow[8].Dtum = row.mk01;
                            xrow[8].Tlt = row.tartoss.ToString();
                            xrow[8].Krt = row.kovet.ToString();
                            xrow[8].Brl = row.egyenleg;
                            xrow[8].Tartoss = row.b + " " + row.k;
                            csvformatkitolt(csv, xrow[8]);


                            // This writes the data line that csvformatkitolt has just filled. It
                            // is written even when a bfogalom line was emitted for the same row.
                            csv.Write(2);
                        }
                        //haladás jelzése
                        int i2 = i + 1;
                        // Progress is reported every tenth row, measured against the full row
                        // count including skipped rows. For example, i2 = 50 with jx = 200 gives
                        // (50 / 200) × 100 = 25 percent.
                        if (i2 % 10 == 0)
                        {
                            ((BackgroundWorker)bw).ReportProgress((int)((float)i2 / (float)jx * 100.0), "Kiírva: " + i2.ToString() + " darab");
                        }
                        // On cancellation, bbreak makes the method return false, and e.Cancel
                        // tells the worker that the run was cancelled. Rows already written stay
                        // in the output.
                        if (((BackgroundWorker)bw).CancellationPending == true)
                        {
                            bbreak = true;
                            e.Cancel = true;
                            return;
                        }
                    }
                    return;
                }, new ProgressDialogSettings(true, true, false));

                // Finalization and saving run after the dialog returns, whether or not the loop
                // was cancelled. A cancelled PDF run therefore still saves the rows it had
                // emitted.
                if (par.output == 0)
                {
                    PDFReport.Vonalrajzol(0, 100);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    byte[] b = new byte[1];
                    PDFReport.pdfSave(ref b);
                }
                // The CSV file is likewise saved after a cancelled run, holding the header plus
                // any rows already written.
                if (par.output == 1)
                {
                    csv.Save();
                }

                // btres is never set to false in the code shown, so the result depends only on
                // whether the loop was cancelled.
                return btres && !bbreak;
            }
            catch
            {
                // Failures in setup, the query or saving all collapse to a plain false, with no
                // detail passed to the caller.
                return false;
            }
        }


        /// <summary>
        /// Visszaadja a számlatükör pénztár, vagy bank sorait jellemző fogalomnév, nyitó és normál számlákra vonatkozóan.
        /// </summary>
        /// <param name="iid"></param>
        /// <param name="penztar">True, ha a pénztár fogalomhoz tartozó számlák kellenek, False, ha bank</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<szamlatukor> PenztarBankszamlaszamok(int iid, bool penztar = true)
        {
            List<szamlatukor> lst = new List<szamlatukor>();
            using (kontirdataEntities dc = new kontirdataEntities(this.ConnString))
            {
                string strsql = string.Empty;
                // top(2) is applied in SQL before the C# filter below, so the returned list holds
                // at most two rows and can hold fewer. Because the query orders by f01, those are
                // the two lowest account numbers that match.
                strsql += @"select top(2) szamlatukor.fonev,szamlatukor.f01,szamlatukor.Linkedhp,szamlatukor.mkod Mk,szamlatukor.egyenleg,szamlatukor.sormukodes,szamlatukor.sorid,szamlatukor.allapot,
szamlatukor.fokonyvitipus,szamlatukor.bft Bft,szamlatukor.idoszak_azonosito,szamlatukor.fjelleg,szamlatukor.ffajta,szamlatukor.fonev,szamlatukor.formatum,szamlatukor.fogalomtar,szamlatukor.fmertekegyseg,szamlatukor.fmegnevezes,szamlatukor.fegysegar,szamlatukor.forintertek
from szamlatukor where ";
                // List.Find returns null when no period has this identifier, and the hpparam
                // access below would then throw.
                idoszakwidthparams pars = prgvar.idoszakok.Find(x => x.idoszak_azonosito == iid);
                // The two concept names from the period parameters are joined with a plus sign.
                // Fokonyviszamok2like then turns that joined string into the condition that
                // follows the WHERE keyword.
                string s = penztar ? strproc.FindStringParam(pars.hpparam, @"PENZTARKEZELESFOGALOMNEV","") + "+" +strproc.FindStringParam(pars.hpparam, @"PENTARNYITOFOGALOMNEV","") :
                    strproc.FindStringParam(pars.hpparam, @"BANKSZAMLASZAMFOGALOMNEV", "") + "+" + strproc.FindStringParam(pars.hpparam, @"BANKSZAMLANYITOFOGALOMNEV", "");

                strsql += Fokonyviszamok2like(s);
                // The period is bound through @p0 from iid. Only rows with fokonyvitipus 0 or 2
                // are selected.
                strsql += @" and idoszak_azonosito=@p0 and fokonyvitipus in(0,2) order by f01";
                IEnumerable<szamlatukor> aktresults =  dc.Database.SqlQuery<szamlatukor>(strsql, iid);
                bool allowed=true;
                foreach (szamlatukor row in aktresults)
                {
                    allowed = true;
                    // A row for which Penztarvagybank_e returns true is kept only if a period
                    // parameter keyed by "3dbsz01_pvb" plus f01 is non-empty; every other row is
                    // kept. For example, f01 "381" looks up the key "3dbsz01_pvb381".
                    if (strproc.Penztarvagybank_e(row.f01, @"Z", iid) == true)
                    {
                        allowed = !String.IsNullOrEmpty(strproc.FindStringParam(pars.hpparam, "3dbsz01_pvb" + row.f01, String.Empty));
                    }
                    if (allowed)
                    {
                        szamlatukor x = new szamlatukor();
                        // Each row is copied into a new szamlatukor before it is added, so the
                        // list does not hold the instances read through the context that is
                        // disposed on leaving the using block.
                        strproc.CloneObject(row, x);
                        lst.Add(x);
                    }
                    
                }
            }
            return lst;
        }


        /// <summary>
        /// Visszaadja a számlatükörből Devizapénztár, vagy Devizabank számlákra vonatkozó sorokat
        /// </summary>
        /// <param name="iid"></param>
        /// <param name="penztar"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<szamlatukor> DevizaPenztarBankszamlaszamok(int iid, bool penztar = true)
        {
            List<szamlatukor> lst = new List<szamlatukor>();
            using (kontirdataEntities dc = new kontirdataEntities(this.ConnString))
            {
                string strsql = string.Empty;
                strsql += @"select top(2) szamlatukor.fonev,szamlatukor.f01,szamlatukor.Linkedhp,szamlatukor.mkod Mk,szamlatukor.egyenleg,szamlatukor.sormukodes,szamlatukor.sorid,szamlatukor.allapot,
szamlatukor.fokonyvitipus,szamlatukor.bft Bft,szamlatukor.idoszak_azonosito,szamlatukor.fjelleg,szamlatukor.ffajta,szamlatukor.fonev,szamlatukor.formatum,szamlatukor.fogalomtar,szamlatukor.fmertekegyseg,szamlatukor.fmegnevezes,szamlatukor.fegysegar,szamlatukor.forintertek
from szamlatukor where ";
                idoszakwidthparams pars = prgvar.idoszakok.Find(x => x.idoszak_azonosito == iid);
                // Unlike PenztarBankszamlaszamok, only the opening concept name is used, so the
                // condition is built from a single name with no plus sign.
                string s = penztar ? strproc.FindStringParam(pars.hpparam, @"PENTARNYITOFOGALOMNEV", "") :
                    strproc.FindStringParam(pars.hpparam, @"BANKSZAMLANYITOFOGALOMNEV", "");

                strsql += Fokonyviszamok2like(s);
                strsql += @" and idoszak_azonosito=@p0 and fokonyvitipus in(0,2) order by f01";
                IEnumerable<szamlatukor> aktresults = dc.Database.SqlQuery<szamlatukor>(strsql, iid);


                bool allowed = true;

                foreach (szamlatukor row in aktresults)
                {
                    // Here allowed starts false. A row is therefore kept only if Penztarvagybank_e
                    // returns true for it and its "3dbsz01_pvb" + f01 parameter is non-empty.
                    allowed = false;
                    if (strproc.Penztarvagybank_e(row.f01, @"Z", iid) == true)
                    {
                        allowed = !String.IsNullOrEmpty(strproc.FindStringParam(pars.hpparam, "3dbsz01_pvb" + row.f01, String.Empty));
                    }
                    if (allowed)
                    {
                        szamlatukor x = new szamlatukor();
                        strproc.CloneObject(row, x);
                        lst.Add(x);
                    }
                }
            }
            return lst;
        }


        /// <summary>
        /// Visszaadja az áfa számlaszámok listáját főkönyvi szám szerint növekvő sorrendben.
        /// </summary>
        /// <param name="iid"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<szamlatukornaplo> AFAszamlaszamok(int iid)
        {
            using (kontirdataEntities dc = new kontirdataEntities(ConnString))
            {
                // This selects rows with afaoszlop = 1 and konyvelheto = 1 for the given period.
                var results = from x in dc.szamlatukornaplo where (x.afaoszlop == 1 && x.konyvelheto == 1 && x.idoszak_azonosito == iid) select x;
                // ToList runs the query inside the using block, so the rows are loaded before the
                // context is disposed and the caller gets a plain list.
                return results.OrderBy(x => x.fokszam).ToList();
            }
        }


        /// <summary>
        /// Visszaadja, hogy egy adott főkönyvi szám létezik-e és könyvelhető-e.
        /// </summary>
        /// <param name="_wkdc">Ha null, akkor a global wkdc-t használja</param>
        /// <param name="iid"></param>
        /// <param name="f01"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool FokonyviszamExistesnemosszesito(kontirdataEntities _wkdc, int iid, string f01)
        {
            // When no context is passed, the shared wkdc field is used, and it is not disposed
            // here.
            kontirdataEntities dc = _wkdc == null ? wkdc : _wkdc;
            szamlatukornaplo row = EgySzamlatukoradatKiolvas(dc, iid, f01);
            if (row == null)
            {
                return false;                   // nincs ilyen szám
            }
            // An existing row counts only when konyvelheto equals exactly 1; any other value
            // returns false, just like a missing account.
            return ((row.konyvelheto == 1));
        }


        /// <summary>
        /// Returns one row per ledger master entry joined with its concept data. Each row is
        /// ordered by f00, fsorrend, f01 and f02, and carries eleje_e and vege_e flags computed
        /// from the concept's fjelleg.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<fokonyvitorzsertek> GettAllFokonyvitorzsertek(kontirdataEntities wkdcx, int iid)
        {
            // When null is passed, the shared wkdc context is used, and it is not disposed here.
            kontirdataEntities wkdccc = wkdcx == null ? wkdc : wkdcx;

            string strsql = string.Empty;

            // Each column prefers the grouped t1 value and falls back to the t00 value when it is
            // null. mkod and fnev are filled only when f01 has at least one character. The period
            // parameter filters only szamlatukorsegedlettabla, while idoszak_azonosito is returned
            // as a literal 0. The szembe join pairs a row with the row on the next pagenum, but
            // only when the first pagenum is odd: page 3 pairs with page 4, while page 4 gets no
            // pair from page 5.
            strsql += @"
select s1.linkedhp,s1.f00, s1.konyvelheto Kvh2, s1.f01 as szam,s1.fonev as nev, cast(s1.mkod as nvarchar(15) ) as mkod,s1.fnev,s1.allapot,s1.sormukodes, s1.bft,
s1.tartoss, s1.kovet, s1.egyenleg, s1.tartoss as gtartoss, s1.kovet as gkovet, s1.egyenleg as gegyenleg, s1.tartoss tartozasertek, s1.kovet kovetelesertek,s1.egyenleg egyenlegertek,
'                                    ' as gfok,
s1.afaertek, s1.deviza, s1.devizanem, s1.ifoldnem, s1.ifoldneveu, s1.foldkerules, s1.fjszam, s1.attrkod,
s1.osszegszoveg, s1.f06, s1.f07, s1.f08, s1.f09, s1.idoszak_azonosito, s1.sorszam, s1.mityen, s1.urtip, s1.tipusok, s1.szems, s1.szfano, s1.szfsznev,
0 csoportsor, ' ' as gfel,
0 greszsor, s1.fokonyvitipus,
fogalmak.fjelleg,fogalmak.ffajta,fogalmak.fonev,fogalmak.formatum,fogalmak.fogalomtar,fogalmak.fmertekegyseg,fogalmak.fmegnevezes,fogalmak.fegysegar,fogalmak.forintertek,fogalmak.bfogalom,
fogalmak.drhpkategoria,fogalmak.drhpvalasztek,fogalmak.drhpvalaszszam,fogalmak.drhprovnev,fogalmak.hbizbizonyl,fogalmak.hidegbizonyl,fogalmak.hnummutat,
(case when(s1.f00=cast(fogalmak.fjelleg as nvarchar(50)) and fogalmak.fjelleg>=1 and fogalmak.fjelleg <=20) then 1 else 0 end) eleje_e,
(case when (fogalmak.fjelleg=21 and s1.fokonyvitipus is not null) then 1 else 0 end) vege_e             ,s1.ujsor szembesor,s1.afaoszlop,modositas            

from
(
select 
tjelleg.linkedhp linkedhp,
tjelleg.naplofokonyvitipus fokonyvitipus,
tjelleg.allapot konyvelheto,
(case when (t1.f01 is null) then t00.f01 else (case when (t00.f01 is null) then t1.f01 else t00.f00 end) end) as f01,
(case when t1.f02 is null then t00.f02 else t1.f02 end) fonev,
 CAST((case when (case when(t1.f01 is null) then t00.f01 else (case when (t00.f01 is null) then t1.f01 else t00.f00 end) end)  like '_%' THEN (case when t1.f03 is null then t00.f03 else t1.f03 end )  ELSE '' END) as nvarchar(15)) AS mkod,
 CAST((case when (case when(t1.f01 is null) then t00.f01 else (case when (t00.f01 is null) then t1.f01 else t00.f00 end) end)  like '_%' THEN (case when t1.MKK01 is null then t00.MKK01 else t1.MKK01 end )  ELSE '' END) as nvarchar(50)) AS fnev,
(case when t1.allapot is null then t00.allapot else t1.allapot end) allapot,
(case when t1.f09 is null then t00.f09 else t1.f09 end) sormukodes,
(case when t1.sorid is null then t00.sorid else t1.sorid end) sorid,
(case when t1.bft is null then t00.bft else t1.bft end) bft,

t1.tartoss as tartoss,
t1.kovet as  kovet,
(isnull(t1.tartoss,0)-isnull(t1.kovet,0)) as egyenleg,


(isnull(t00.ertek,0)) as afaertek,

isnull(b.deviza,0) deviza,
isnull(b.devizanem,'') devizanem,
b.ifoldnem ifoldnem,
isnull(b.ifoldneveu,'') ifoldneveu,
b.foldkerules foldkerules,
b.fjszam fjszam,
b.attrkod attrkod,

cast('' as nvarchar(50)) osszegszoveg,
(case when t1.f05 is null then t00.f05 else t1.f05 end) f06,
(case when t1.f07 is null then t00.f07 else t1.f07 end) f07,
(case when t1.f08 is null then t00.f08 else t1.f08 end) f08,
(case when t1.f09 is null then t00.f09 else t1.f09 end) f09,
0 idoszak_azonosito,
(case when t1.sorszam is null then t00.Pagenum else t1.sorszam end ) sorszam,
(case when t1.mit_naplozol is null then t00.mit_naplozol else t1.mit_naplozol end) mityen,
(case when t1.urtip='' then t00.urtip else t1.urtip end ) urtip,
t00.tipusok,
isnull(szamlametx.szamlan,0) as szems,
szamlametx.szamlaszam szfano,
szamlametx.szamlaszamev szfsznev,
(isnull(tjelleg.fsorrend,0)) fsorrend,
'                                    ' as gfok,
0 as hszam,
' ' as hdsz01,
' ' as fogla,
1 ujsor,
t1.afaoszlop afaoszlop,
1 as modositas
from

(select rowid,
linkedhp,naplofokonyvitipus,allapot,fsorrend from joinedhpfokonyvtorzs
) tjelleg


left outer join

((select rowid, f00 f0,f01, f02, f03, f04, f05, f06, f07, f08, f09, afaoszlop from txjoinedhpfokonyvtorzs
)
t00
full outer join

(
select 
CAST((case when (Izamla or kezdo) then osszszamla.f01 else (CASE WHEN SZUM1=1 THEN sum(t2.tartoss-t2.kovet) ELSE
SUM(t2.tartoss)
END) end) as nvarchar(140)) AS f01,
CAST((case when (Izamla or kezdo) then sum(osszszamla.tartoss-osszszamla.kovet) else(CASE WHEN SZUM1=1 THEN 0 ELSE
SUM(t2.tartoss)
END) end) as nvarchar(140)) AS tartoss,
CAST((case when (Izamla or kezdo) then 0 else (CASE WHEN SZUM1=1 THEN 0 ELSE
SUM(t2.kovet)
END) end) as nvarchar(140)) AS kovet,
CAST((case when (Izamla or kezdo) then 0 else (CASE WHEN SZUM1=1 THEN 0 ELSE
SUM(t2.tartoss-t2.kovet)
END) end) as nvarchar(140)) AS egyenleg, --!

CAST((case when (not Izamla or not kezdo) then t2.f01 else (case when t3.f01 is not null then t3.f02 else (case when t4.f01 is not null then t4.f02 else t2.f02 end)  end) end) as nvarchar(140)) AS f02, --!!


CAST((case when (Izamla or kezdo) then '' else t2.f03 end) as NVARCHar(140)) AS f03, 
CAST((case when (Izamla or kezdo) then '' else f04 end) as NVARCHar(140)) AS f04, 
CAST((case when (Izamla or kezdo) then ' ' else (case when AFAOSZLOP=1 then sum(osszszamla.tartoss) else ' ' end) end) as NVARCHAR(140)) as f05,/*?*/   /*?  .. Jelenleg  az AFA tartalom???*/

CAST(f06 as NVARCHar(140)) AS f06, 
CAST(f07 as NVARCHar(140)) AS f07, 
CAST(f08 as NVARCHar(140)) AS f08, 
CAST(f09 as NVARCHar(140)) AS f09,
AFAOSZLOP,
Pagenum,mit_naplozol,urtip,
CAST((case when (Izamla or kezdo) then t2.f01 else (case when izero=0 then '&' else '*' end) end) as NVARCHAR(140)) as tipusok
from txjoinedhpfokonyvtorzs t2 with(NOLOCK)  left outer join
(select f01 from txjoinedhpfokonyvtorzs k1 where f01 like '%[-/]' And
not EXISTS( select f01 from txjoinedhpfokonyvtorzs k2 with(NOLOCK) where k1.f01=k2.f01 and k1.f00=k2.f00 and k1.f02=k2.f02 and k1.f03=k2.f03 and
k1.f04=k2.f04 and k1.f05=k2.f05 and k1.f06=k2.f06 and k1.f07=k2.f07 and k1.f08=k2.f08 and k1.f09=k2.f09 and not k2.f01 like '%[-/]')
) osszszamla 
on 
t2.f00<>14 and (t2.f01 like (osszszamla.f01+'-[0-9][0-9][0-9][0-9][0-9][0-9]') or t2.f01 like (osszszamla.f01+'-[0-9][0-9][0-9][0-9][0-9]') or t2.f01 like (osszszamla.f01+'-[0-9][0-9][0-9][0-9]') or t2.f01 like (osszszamla.f01+'-[0-9][0-9][0-9]')  or t2.f01 like (osszszamla.f01+'-[0-9][0-9]') or t2.f01 like (osszszamla.f01+'-[0-9]') or t2.f01 like (osszszamla.f01+'[0-9][0-9][0-9][0-9][0-9][0-9]') or t2.f01 like (osszszamla.f01+'[0-9][0-9][0-9][0-9][0-9]') or t2.f01 like (osszszamla.f01+'[0-9][0-9][0-9][0-9]') or t2.f01 like (osszszamla.f01+'[0-9][0-9][0-9]')  or t2.f01 like (osszszamla.f01+'[0-9][0-9]') or t2.f01 like (osszszamla.f01+'[0-9]')  or t2.f01 like (osszszamla.f01+'/[0-9][0-9][0-9][0-9][0-9][0-9]') or t2.f01 like (osszszamla.f01+'/[0-9][0-9]') or t2.f01 like (osszszamla.f01+'/[0-9]'))

left outer join
(select SZUM=1,f00,f01,f02 from txjoinedhpfokonyvtorzs where f00=10) t3
on    
(t3.f01 like t2.f01 + '%')

left outer join (select SZUM1=1,f00,f01,f02 from txjoinedhpfokonyvtorzs where f00=12) t4
on    
(t4.f01 like t2.f01 + '%')

left outer join

(select ', 1 /*gyerek*/' Izamla, ', 0 /*gyerek*/' kezdo) tizamlakezdo
on
(t2.f01 like osszszamla.f01+'%')


--and (t2.f00 = 11 or t2.f00 = 12)
-- Mintha.. KÉLL EGEST/nem is tudom..  --  **and(t2.f01 not like ('%/[9][0-9][0-9][0-9][0-9][0-9]'))


group by osszszamla.f01, t2.f00,t2.f01,t2.f02,t2.f03,f04,t2.f05, t2.f06,t2.f07, t2.f08, t2.f09,Izamla,kezdo,f00,AFAOSZLOP,pagenum,mit_naplozol,t3.f01,t3.f02,izero,t4.f02,urtip
/*order by t2.f09,t2.f01,t2.f02*/
) t1

on t00.f1+t00.f2+t00.f3+t00.f4+t00.f5+t00.f6+t00.f7+t00.f8+t00.f9 = t1.f00+t1.f02+t1.f03+t1.f04+t1.f05+t1.f06+t1.f07+t1.f08+t1.f09 /*collate Hungarian_CI_AI*/
left outer join
(

select fsem_szamlaszam Fszam,fsem_hatalyevtol Szev,fsem_deviza deviza,fsem_bizonylatok bizonyl,fsem_devizanem devizanem,fsem_ifoldnem ifoldnem,fsem_ifoldneveu ifoldneveu, foldkerules=isnull(fsem_orszagkod,'HUN'),fjszam fjszam,factual attrkod,
modositas
from szamlatukorsegedlettabla where fsem_idoszak=@p0) b
on (t1.f01=b.Fszam)
) as s1
left outer join(select
szembesor=(case when s1.f06+s1.f07+s1.f08+s1.f09+s1.f00+isnull(s1.f01,'')+isnull(s1.f02,'')+isnull(s1.f03,'')+isnull(s1.f04,'')+isnull(s1.f05,'')<>'' and s2.f06+s2.f07+s2.f08+s2.f09+s2.f00+s2.f01+s2.f02+s2.f03+s2.f04+s2.f05<>'' then 1 else 0 end),
(case when isnull(s2.f06,'')='' and s1.f06+'<'=isnull(s2.f06,'<') and s2.f07+'<'=isnull(s2.f07,'<') and s2.f08+'<'=isnull(s2.f08,'<') and s2.f09+'<'=isnull(s2.f09,'<') then 1 else 0 end) ujsor,
s1.f00,s1.f01,s1.f02,s1.f03,s1.f04,s1.f05,s1.f06,s1.f07,s1.f08,s1.f09
from
(select t0.f06,t0.f07,t0.f08,t0.f09,t0.pagenum,t0.f00,t0.f01,t0.f02,t0.f03,t0.f04,t0.f05 from txjoinedhpfokonyvtorzs t0 with(NOLOCK) left outer join joinedhpfokonyvtorzs t1 with(NOLOCK) on t0.pagenum=t1.rowid ) s1
left outer join
(select t0.f06,t0.f07,t0.f08,t0.f09,t0.pagenum,t0.f00,t0.f01,t0.f02,t0.f03,t0.f04,t0.f05 from txjoinedhpfokonyvtorzs t0  with(NOLOCK) left outer join joinedhpfokonyvtorzs t1 with(NOLOCK) on t0.pagenum=t1.rowid ) s2
on
(case when (s1.pagenum % 2 = 1) THEN (1) ELSE(0) end = (case when (s2.pagenum % 2 = 1) THEN(2) ELSE(1) END)        and s1.pagenum+1=s2.pagenum)) szembe
on (s1.f06=szembe.f06 and s1.f07=szembe.f07 and s1.f08=szembe.f08 and s1.f09=szembe.f09 and s1.f00=szembe.f00 and s1.f01=szembe.f01 and s1.f02=szembe.f02 and s1.f03=szembe.f03 and s1.f04=szembe.f04 and s1.f05=szembe.f05),
(select f01 fcsoport,fonev csnev,fnev mkcsnev,drhpkategoria,drhpvalasztek,drhpvalaszszam,drhprovnev,hbizbizonyl,hidegbizonyl,hnummutat,
case when FJELLEG=21 THEN NULLIF(FGER,'') ELSE NULL END as kozosfogaerteke
from foga zzz
where FJELLEG>=1 and FJELLEG<=21) fogalmak 
where (s1.f00 collate Hungarian_CI_AI=cast(fogalmak.fjelleg as nvarchar(140)) or s1.f00=NULL collate Hungarian_CI_AI) order by  s1.f00,s1.fsorrend,s1.f01,s1.f02
";

            // The SqlParameter is named p0 to match the @p0 placeholder in the segedlet subquery.
            IEnumerable<fokonyvitorzsertek> listkozosfognsz = wkdccc.Database.SqlQuery<fokonyvitorzsertek>(strsql, new SqlParameter("p0", iid));
            // ToList loads every row before returning, so the caller does not re-run the query
            // when it enumerates the list.
            return listkozosfognsz.ToList();
        }

    }
}
