/*
 * Builds a report of advance payments and their reductions for one period as either a PDF table or
 * a CSV file, depending on the requested output type. A single query supplies the rows, which are
 * reduced in memory to the rows with a nonzero elolegteljesiteskht. They are then deduplicated by
 * a composite key chosen by the requested order. The output gets a header row, a period-total row
 * and one line per remaining row, and for PDF a closing totals row. The row loop runs inside a
 * cancellable progress dialog and writes into the shared PDFReport or csv objects and running
 * totals. The method returns false on cancellation or on any exception.
 */
using System;
using System.Windows;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using naplodotnet.ProgressDialog;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Returns true only when every row was written without cancellation. The end of period in
        /// parx is moved to the last day of its month before querying.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool PBanallista(ref Listaparams parx)
        {
            // Előlegek és csökkentések listája
            try
            {
                Listaparams par = parx; // Lista paraméterek
                // Moves datumig to the last day of its month: the 15th of a 30-day month goes to
                // the 1st, then to the 1st of the next month, then back one day to the 30th.
                par.datumig = new DateTime(par.datumig.Year, par.datumig.Month, 1).AddMonths(1).AddDays(-1);
                bool breturn = true;                                            // Függvény sikeres vagy sem
                bool bbreak = false;
                var db = new kontirdataEntities(ConnString);
                int akt_userid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool bresult = true;
                string szoveg = GetIdoszakParam((int)parx.idoszak_azonosito); // Időszak paraméterben szöveges formában megjelenített időszak
                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);

                if (par.output == (int)outputtype.PDF)
                {
                    // Page headers are filled first, and the file name chosen by the report is
                    // handed back through par.pdffilename.
                    pdflistafejlecekkitolt(db, ref PDFReport, par, szoveg);             // Lap fejlecek PDF-hez
                    par.pdffilename = PDFReport.fname;                                  // Fájlnév továbbadása
                    int fontsize = 0;
                    if (par.pdfoldaltip == (int)pdfoldalbeallitas.allo)
                        fontsize = 8;    // Álló tájolás
                    else
                        fontsize = 9;    // Fekvő tájolás
                    PDFReport.r[1].fontsize = fontsize;                 // Normál fonsméret
                    PDFReport.r[1].fejfontstyle = 2;                    // Dőlt stílus
                    PDFReport.r[1].fejfontsize = 8;                     // Kisebb méret
                    PDFReport.r[1].fejlecalavonal = true;               // Fejléchez alávonal
                    PDFReport.r[1].tablaszelesseg = 100.0;              // Tábla teljes oldalszélességben megy
                    PDFReport.r[1].balmargo = 0.0;                      // Nincs bal oldali margó
                    // Table 1 uses nine columns, so fejlecadat, szelesseg and the adat cells below
                    // are indexed 0 to 8.
                    PDFReport.r[1].oszlopokszama = 9;

                    // Fejléc megírása
                    PDFReport.r[1].fejlecadat[0] = msnevtort;
                    PDFReport.r[1].fejlecadat[1] = msmegnevezestort;
                    PDFReport.r[1].fejlecadat[2] = mscimtort;
                    PDFReport.r[1].fejlecadat[3] = msszamlatort;
                    PDFReport.r[1].fejlecadat[4] = msdatumtort;
                    PDFReport.r[1].fejlecadat[5] = msteljesosszegtort;
                    PDFReport.r[1].fejlecadat[6] = msnapitarolas;
                    PDFReport.r[1].fejlecadat[7] = msnapicsokkent;
                    PDFReport.r[1].fejlecadat[8] = msosszesenvalt;
                    // The widths add up to 8+6+13+13+20+10*4 = 100, which matches the 100.0 table
                    // width set above.
                    PDFReport.r[1].szelesseg[0] = 8;                    // Név oszlop szélessége
                    PDFReport.r[1].szelesseg[1] = 6;
                    PDFReport.r[1].szelesseg[2] = 13;
                    PDFReport.r[1].szelesseg[3] = 13;
                    PDFReport.r[1].szelesseg[4] = 20;
                    PDFReport.r[1].szelesseg[5] = 10;
                    PDFReport.r[1].szelesseg[6] = 10;
                    PDFReport.r[1].szelesseg[7] = 10;
                    PDFReport.r[1].szelesseg[8] = 10;
                    // Alignment code 2 is set only on the four amount columns, 5 to 8.
                    PDFReport.r[1].igazitas[5] = 2;
                    PDFReport.r[1].igazitas[6] = 2;
                    PDFReport.r[1].igazitas[7] = 2;
                    PDFReport.r[1].igazitas[8] = 2;

                }
                csvcreate csv = new csvcreate();
                csv.Listakod = par.listakod;

                // The CSV header uses the same nine titles in the same order as the PDF table,
                // with cells numbered from 1.
                if (par.output == (int)outputtype.CSV)
                {
                    par.pdffilename = csv.filename;
                    short i = 1;
                    // Fejléc kiírása
                    csv.Cellamodi(i++, msnevtort, csvCellState.texString);
                    csv.Cellamodi(i++, msmegnevezestort, csvCellState.texString);
                    csv.Cellamodi(i++, mscimtort, csvCellState.texString);
                    csv.Cellamodi(i++, msszamlatort, csvCellState.texString);
                    csv.Cellamodi(i++, msdatumtort, csvCellState.texString);
                    csv.Cellamodi(i++, msteljesosszegtort, csvCellState.texString);
                    csv.Cellamodi(i++, msnapitarolas, csvCellState.texString);
                    csv.Cellamodi(i++, msnapicsokkent, csvCellState.texString);
                    csv.Cellamodi(i++, msosszesenvalt, csvCellState.texString);
                    csv.Write(true);
                }

                // The SQL text is built from par, and only the end date and the period id are
                // passed as parameters.
                string sqlstr = PBanallistasqlosszeallit(par);
                // Adatok lekérdezése 
                bool b1 = true;
                List<pbanalclass> sorok = db.Database.SqlQuery<pbanalclass>(sqlstr,
                    new SqlParameter(dbconst.PARAM_DATUMIG, par.datumig),
                    new SqlParameter(dbconst.PARAM_IDOSZAK_AZONOSITO, par.idoszak_azonosito)
                   ).ToList();

                // Period total: for each ID among rows with a nonzero elolegteljesiteskht, takes
                // the largest erteksuly+ktsuly, treating nulls as 0, and sums these. For example,
                // ID 5 with rows (10, null) and (20, 5) gives 25, and ID 7 with a single 40 gives
                // 40, so intelotti is 65.
                var queryintel = from a in sorok.Where(r => r.elolegteljesiteskht != 0)
                            group a by a.ID into res1
                            select res1.Max(r => (r.erteksuly ?? 0) + (r.ktsuly ?? 0));
                    
                decimal intelotti = 0;
                foreach (var i in queryintel)
                    intelotti += i;

                List<pbanalclass> results1 = new List<pbanalclass>();

                // Mindkettő rendezés kompozit kulcsos
                if (par.sorrend == (int)pbanalrendezes.azonositoszerint)
                    results1 = (from a in sorok.Where(r => r.elolegteljesiteskht != 0)
                                group a by new { idopont = a.datum, bizonylatszam = a.bizonylatszam } into res
                                select res.First()).ToList();

                if (par.sorrend == (int)pbanalrendezes.datumszerint)
                    results1 = (from a in sorok.Where(r => r.elolegteljesiteskht != 0)
                               group a by new { datum = a.datum, nev = a.partnernev } into res
                               select res.First()).ToList();

                var observable = new System.Collections.ObjectModel.ObservableCollection<pbanalclass>(results1);
                // The row count is fixed here, before the progress loop indexes observable.
                int jx = observable.Count();

                // PDF, CSV kiiratás
                if (par.output == (int)outputtype.PDF)
                {
                    // The period-total line puts its label in column 4 and intelotti in column 7.
                    PDFReport.r[1].adat[4] = "Időszak összeg";

                    PDFReport.r[1].adat[7] = string.Format(prgvar.numformat, intelotti);
                    // b1 is true only for the first table row drawn, so TablazatSorRajzol receives
                    // true exactly once.
                    PDFReport.TablazatSorRajzol(1, b1);
                    b1 = false;
                }
                if (par.output == (int)outputtype.CSV)
                {
                    // Same layout as the PDF period row: the label goes in the fifth cell and
                    // intelotti in the eighth, with empty text elsewhere.
                    short i = 1;
                    csv.Cellamodi(i++, string.Empty, csvCellState.texString);
                    csv.Cellamodi(i++, string.Empty, csvCellState.texString);
                    csv.Cellamodi(i++, string.Empty, csvCellState.texString);
                    csv.Cellamodi(i++, string.Empty, csvCellState.texString);
                    csv.Cellamodi(i++, "Időszak összeg", csvCellState.texString); 
                    csv.Cellamodi(i++, string.Empty, csvCellState.texString);
                    csv.Cellamodi(i++, string.Empty, csvCellState.texString);
                    csv.Cellamodi(i++, intelotti);
                    csv.Cellamodi(i++, string.Empty, csvCellState.texString);
                    csv.Write(true);
                }

                decimal sumnov = 0;
                decimal sumcsokk = 0;

                // The row loop runs as the dialog's work delegate. It writes into PDFReport, csv,
                // sumnov, sumcsokk and bbreak through the closure, and these are read after
                // Execute returns.
                var result2 = ProgressDialog.ProgressDialog.Execute(
                Application.Current.MainWindow, row240, (wo, wev) =>
                {
                    // bbreak is still false here, so the work starts uncancelled.
                    wev.Cancel = bbreak;
                    for (int i = 0; i < jx; i++)
                    {
                        pbanalclass element2 = observable[i];
                        // Kiírás PDF-ben :
                        if (par.output == (int)outputtype.PDF)
                        {
                            PDFReport.r[1].adat[0] = element2.partnernev;
                            PDFReport.r[1].adat[1] = element2.adoszam;

                            PDFReport.r[1].adat[2] = element2.cim;
                            PDFReport.r[1].adat[3] = element2.bizonylatszam;
                            PDFReport.r[1].adat[4] = Convert.ToString(element2.datum);

                            // Row amount: by default ktsuly+erteksuly with nulls as 0. If ktsuly
                            // is positive, erteksuly is subtracted instead, so ktsuly 100 with
                            // erteksuly 30 gives 70. A null ktsuly fails the > 0 test and keeps
                            // the sum.
                            decimal vegosszeg = (element2.ktsuly??0)+(element2.erteksuly??0) ;
                            // negalas
                            if(element2.ktsuly > 0)
                                vegosszeg = (element2.ktsuly ?? 0)-(element2.erteksuly ?? 0) ;
                            PDFReport.r[1].adat[5] = string.Format(prgvar.numformat, vegosszeg);
                            // Tárolás
                            if (element2.elolegteljesiteskht > 0) PDFReport.r[1].adat[6] = string.Format(prgvar.numformat, element2.elolegteljesiteskht); else PDFReport.r[1].adat[6] = string.Empty;
                            // Csökkentés
                            if (element2.elolegteljesiteskht < 0) PDFReport.r[1].adat[7] = string.Format(prgvar.numformat, -element2.elolegteljesiteskht); else PDFReport.r[1].adat[7] = string.Empty;

                            // The last column is tarweight (null as 0) plus the row's signed
                            // elolegteljesiteskht, so a stored 50 on tarweight 200 shows 250.
                            PDFReport.r[1].adat[8] = string.Format(prgvar.numformat, (element2.tarweight??0) + (element2.elolegteljesiteskht));
                            PDFReport.TablazatSorRajzol(1, b1);
                            b1 = false;
                        }
                        // Kiírás CSV-ben :
                        if (par.output == (int)outputtype.CSV)
                        {
                            // The CSV row mirrors the PDF row cell for cell, with null texts
                            // written as empty strings.
                            short ij = 1;
                            // sorbarakja
                            csv.Cellamodi(ij++, element2.partnernev ?? string.Empty, csvCellState.texString);
                            csv.Cellamodi(ij++, element2.adoszam ?? string.Empty, csvCellState.texString);
                            csv.Cellamodi(ij++, element2.cim ?? string.Empty , csvCellState.texString);
                            csv.Cellamodi(ij++, element2.bizonylatszam ?? string.Empty, csvCellState.texString);
                            csv.Cellamodi(ij++, Convert.ToString(element2.datum) ?? string.Empty, csvCellState.texString);

                            decimal vegosszeg = (element2.ktsuly??0)+(element2.erteksuly??0) ;
                            // negalas
                            if(element2.ktsuly > 0)
                                vegosszeg = (element2.ktsuly ?? 0)-(element2.erteksuly ?? 0) ;
                            csv.Cellamodi(ij++,vegosszeg);
                            // Tárolás :
                            if (element2.elolegteljesiteskht > 0) csv.Cellamodi(ij++, element2.elolegteljesiteskht); else csv.Cellamodi(ij++, string.Empty, csvCellState.texString);
                            // Csökkentés
                            if (element2.elolegteljesiteskht < 0) csv.Cellamodi(ij++, -element2.elolegteljesiteskht); else csv.Cellamodi(ij++, string.Empty, csvCellState.texString);
                            csv.Cellamodi(ij++,(element2.tarweight??0) + (element2.elolegteljesiteskht));
                            csv.Write(true);
                        }
                        // The totals gather the row's amounts as its Tárolás and Csökkentés cells
                        // show them.
                        if (element2.elolegteljesiteskht > 0) sumnov += element2.elolegteljesiteskht;
                        if (element2.elolegteljesiteskht < 0) sumcsokk += -element2.elolegteljesiteskht;
                        // Cancellation is checked after the row is written and added to the
                        // totals, so the cancelled row is still in the output and the sums.
                        if (wo.CancellationPending)
                        {
                            wev.Cancel = true;
                            bbreak = true;
                            break;
                        }
                        else
                            wo.ReportProgress(0);
                    }
                }, new ProgressDialogSettings(true, true, false));

                // The closing totals row is drawn only for PDF, after a full-width line.
                if (par.output == (int)outputtype.PDF)
                {
                    // Vonal rajzol a végén
                    PDFReport.Vonalrajzol(0.0, 100.0);
                    // Every cell of table 1 is cleared and set to font style 2, so that no values
                    // from the last data row carry over into the totals row.
                    for (int i = 0; i < PDFReport.r[1].oszlopokszama; i++)
                    {
                        PDFReport.r[1].adat[i] = "";
                        PDFReport.r[1].cfontsstyle[i] = 2;
                    }

                    // The totals row puts sumnov in column 5, sumcsokk in column 6, and their
                    // difference in column 7.
                    PDFReport.r[1].adat[4] = "ÖSSZESEN";
                    PDFReport.r[1].adat[5] = string.Format(prgvar.numformat, sumnov);
                    PDFReport.r[1].adat[6] = string.Format(prgvar.numformat, sumcsokk);
                    PDFReport.r[1].adat[7] = string.Format(prgvar.numformat, sumnov - sumcsokk);
                    PDFReport.TablazatSorRajzol(1, b1);
                    // The report is finalized and flagged for saving before pdfSave writes it.
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;

                    // Fájlba mentjük
                    byte[] ba = new byte[1];
                    PDFReport.pdfSave(ref ba);
                    }

                    // The CSV file is saved only here, after all rows have been written.
                    if (par.output == (int)outputtype.CSV)
                    {
                        csv.Save();
                    }


                // bresult never changes from true, so the result depends on whether the user
                // cancelled.
                breturn = bresult && !bbreak;
                return breturn;
            }
            catch {
                // Any exception from the query, the report or file writing is swallowed, and the
                // caller only sees false.
                return false;
            }
        }
    }
}
