/*
 * Builds two economic journal listings, each as a PDF report or a CSV file chosen by par.output (0
 * PDF, 1 CSV). Both methods move the period end to the last day of its month and set up the chosen
 * output's table layout or header row. They then hand the rows to a callback run inside a
 * cancellable progress dialog, and afterwards finalize and save the output. The state they work
 * through lives in class fields (par, R, CSV, bbreak, jx, b1 and the sum counters), so these must
 * be set before the dialog starts. The result is true unless bbreak ends up set or an exception is
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using naplodotnet.ProgressDialog;
using System.Data.Entity;
using System.Collections.ObjectModel;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
		#region Gazdasagi islista
        /// <summary>
        /// Lists the query rows of the period grouped by document, with an optional serial column.
        /// feldolgoz1 writes the rows inside the progress dialog, and the two total rows are
        /// printed here afterwards. An output value other than 0 or 1 still runs the query and the
        /// dialog but saves nothing.
        /// </summary>
        public bool Gazdasagieslista1(ref  Listaparams parx)
        {
            try
            {
                // par is the field feldolgoz1 reads; it is assigned before datumig is changed, so
                // the query and the callback see the month-end date.
                par = parx;
                // Moves datumig to the last day of its month by taking the first of the month,
                // adding one month and subtracting one day; e.g. the 15th of a 30-day month
                // becomes the 30th.
                DateTime inddate = new DateTime(par.datumig.Year, par.datumig.Month, 1);
                inddate = inddate.AddMonths(1);
                par.datumig = inddate.AddDays(-1);

                // bbreak is a field, so it is cleared here; otherwise a flag left set by an
                // earlier run would make this run return false.
                bbreak = false;
                kontirdataEntities wkdc = new kontirdataEntities(ConnString);
                Int32 wkuserid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool inditasieredm = true;

                // The period text is used only by the PDF header filler.
                string idostring = GetIdoszakParam((int)parx.idoszak_azonosito);

                // The report object is created for both outputs, but only the output 0 branches
                // configure, finalize and save it.
                R = new prdchh.TPDFReport(strproc.PdfDllPath(), false);

                if (par.output == 0)
                {
                    pdflistafejlecekkitolt(wkdc, ref R, par, idostring);
                    par.pdffilename = R.fname;
                    int w1 = 0;
                    // The body font is 8 for page type 0 and 9 for any other page type.
                    if (par.pdfoldaltip == 0)
                    {
                        w1 = 8;
                    }
                    else
                    {
                        w1 = 9;
                    }
                    // Table style 1 is the 11-column detail row; its header labels follow the same
                    // order as the CSV header below.
                    R.r[1].fontsize = w1;
                    R.r[1].fejfontstyle = 2;
                    R.r[1].fejfontsize = 8;
                    R.r[1].fejlecalavonal = true;
                    R.r[1].tablaszelesseg = 100;
                    R.r[1].balmargo = 0;
                    R.r[1].oszlopokszama = 11;
                    R.r[1].fejlecadat[0] = "Sorszám";
                    R.r[1].fejlecadat[1] = "Bizonylatsz.";
                    R.r[1].fejlecadat[2] = "Afa kulcs";
                    R.r[1].fejlecadat[3] = "ÁFA nélk. ÉH.";
                    R.r[1].fejlecadat[4] = "Nettó érték HUF";
                    R.r[1].fejlecadat[5] = "ÁFA érték";
                    R.r[1].fejlecadat[6] = "Forgalmi érték";
                    R.r[1].fejlecadat[7] = "Számlaszám";
                    R.r[1].fejlecadat[8] = "Partner név";
                    R.r[1].fejlecadat[9] = "Bizonylat kelte";
                    R.r[1].fejlecadat[10] = "Teljesítés kelte";

                    // Widths are shares of tablaszelesseg 100 and add up to it either way: with
                    // the serial column 10+8+6+6+10+10+10+10+10+10+10 = 100. Without it the serial
                    // width is 0 and the partner name column takes the freed 10, going from 10 to
                    // 20.
                    R.r[1].szelesseg[0] = par.sorszamis ? 10 : 0;
                    R.r[1].szelesseg[1] = 8;
                    R.r[1].szelesseg[2] = 6;
                    R.r[1].szelesseg[3] = 6;
                    R.r[1].szelesseg[4] = 10;
                    R.r[1].szelesseg[5] = 10;
                    R.r[1].szelesseg[6] = 10;
                    R.r[1].szelesseg[7] = 10;
                    R.r[1].szelesseg[8] = par.sorszamis ? 10 : 20;
                    R.r[1].szelesseg[9] = 10;
                    R.r[1].szelesseg[10] = 10;

                    // The two date columns get alignment 2, the same code style 2 uses for its
                    // amount cells.
                    R.r[1].igazitas[9] = 2;
                    R.r[1].igazitas[10] = 2;
                    // Table style 2 is the four-cell total row (label, amount, label, amount),
                    // each cell 25 wide; alignment 2 is set on the amount cells 1 and 3.
                    R.r[2].fontsize = 8;
                    R.r[2].fontstyle = 2;
                    R.r[2].fontsize = 8;
                    R.r[2].fejlecalavonal = true;
                    R.r[2].tablaszelesseg = 100;
                    R.r[2].balmargo = 0;
                    R.r[2].oszlopokszama = 4;
                    R.r[2].igazitas[1] = 2;
                    R.r[2].igazitas[3] = 2;
                    R.r[2].szelesseg[0] = 25;
                    R.r[2].szelesseg[1] = 25;
                    R.r[2].szelesseg[2] = 25;
                    R.r[2].szelesseg[3] = 25;
                }

                // The CSV writer is created whatever the output. Only output 1 writes its header
                // and saves it, and in that case par.pdffilename holds the CSV file name.
                CSV = new csvcreate();
                CSV.Listakod = par.listakod;
                if (par.output == 1)
                {
                    par.pdffilename = CSV.filename;
                    short i = 1;
                    // Header cells are numbered from 1; with sorszamis off the serial cell is
                    // skipped, so the CSV has 10 columns instead of 11.
                    if (par.sorszamis)
                    {
                        CSV.Cellamodi(i++, "Sorszám", csvCellState.texString);
                    }
                    CSV.Cellamodi(i++, "Bizonylatsz.", csvCellState.texString);
                    CSV.Cellamodi(i++, "Afa kulcs", csvCellState.texString);
                    CSV.Cellamodi(i++, "ÁFA nélk. ÉH.", csvCellState.texString);
                    CSV.Cellamodi(i++, "Nettó érték HUF", csvCellState.texString);
                    CSV.Cellamodi(i++, "ÁFA érték", csvCellState.texString);
                    CSV.Cellamodi(i++, "Forgalmi érték", csvCellState.texString);
                    CSV.Cellamodi(i++, "Számlaszám", csvCellState.texString);
                    CSV.Cellamodi(i++, "Partner név", csvCellState.texString);
                    CSV.Cellamodi(i++, "Bizonylat kelte", csvCellState.texString);
                    CSV.Cellamodi(i++, "Teljesítés kelte", csvCellState.texString);
                    CSV.Write(true);
                }
                // The SQL text passes the dates and the period id as named parameters datumtol,
                // datumig and idoszak_azonosito, so the built query must use exactly those names.
                string sqlst = Gazdasagieslistasqlosszeallit(par, string.Empty);
                b1 = true;
                // Every query row is materialised into the sorok field before grouping.
                sorok = wkdc.Database.SqlQuery<pbanalclass>(sqlst, new System.Data.SqlClient.SqlParameter("datumtol", par.datumtol), new System.Data.SqlClient.SqlParameter("datumig", par.datumig), new System.Data.SqlClient.SqlParameter("idoszak_azonosito", par.idoszak_azonosito)).ToList();
                List<pbanalclass> wksorok = new List<pbanalclass>();
                List<pbanalclass> fwksorok = new List<pbanalclass>();
                // Keeps one head row of each (s05, s35) group for sorrend 0 and (s05, pbiz) group for
                // sorrend 1, sorted by date: PbHaviNaplo.Feldolgoz prints each head's whole group from
                // sorok on the same key. Any other sorrend leaves the list empty.
                if (par.sorrend == 0) wksorok = sorok.GroupBy(x => new {x.s05, x.s35}).OrderBy(x => x.Key.s05).Select(y => y.FirstOrDefault()).ToList();
                if (par.sorrend == 1) wksorok = sorok.GroupBy(x => new { x.s05, x.pbiz }).OrderBy(x => x.Key.s05).Select(y => y.FirstOrDefault()).ToList();
                // observable and jx are fields: jx holds the number of group heads, which is 0
                // when sorrend is neither 0 nor 1.
                observable = new ObservableCollection<pbanalclass>(wksorok);
                jx = observable.Count();
                // These counters and srsz are fields, so they are reset here and do not carry over
                // from a previous run.
                sumnov = 0;
                sumcsokk = 0;
                hosumnov = 0;
                hosumcsokk = 0;
                srsz = 1;
                // The dialog's result rm is not inspected; cancellation reaches this method only
                // through bbreak.
                ProgressDialogResult rm = ProgressDialog.ProgressDialog.Execute(System.Windows.Application.Current.MainWindow, "Nyomtatvány készítése", (bw, e) => { feldolgoz1(bw, e); }, new ProgressDialogSettings(true, true, false));
                if (par.output == 0)
                {
                    R.Vonalrajzol(0, 100);
                    // The last hosum pair is added into the grand sums before printing. For
                    // example, sumnov 1000 and hosumnov 250 print 250 on the first total row and
                    // 1250 on the Összesen row.
                    sumnov = sumnov + hosumnov;
                    sumcsokk = sumcsokk + hosumcsokk;
                    R.r[2].adat[0] = "Afa nélk. ÉH. összesen";
                    R.r[2].adat[1] = String.Format(prgvar.numformat, hosumnov);
                    R.r[2].adat[2] = "ÁFA érték összesen";
                    R.r[2].adat[3] = String.Format(prgvar.numformat, hosumcsokk);
                    R.TablazatSorRajzol(2, false);
                    R.r[2].adat[0] = "Összesen"; ;
                    R.r[2].adat[1] = String.Format(prgvar.numformat, sumnov);
                    R.r[2].adat[2] = "Összesen";
                    R.r[2].adat[3] = String.Format(prgvar.numformat, sumcsokk);
                    R.TablazatSorRajzol(2, false);
                    R.Vonalrajzol(0, 100);
                    // The report is finalized and kellsave is set before pdfSave; the one-byte
                    // array passed by ref is not read afterwards.
                    R.Veglegesit();
                    R.kellsave = true;
                    Byte[] tomb = new Byte[1];
                    R.pdfSave(ref tomb);
                }
                if (par.output == 1)
                {
                    CSV.Save();
                }
                // inditasieredm never changes, so the result is simply !bbreak.
                bool eredm = (inditasieredm && !bbreak);
                return eredm;
            }
            catch 
            { return false; }
        }
        #endregion

        #region Gazdasagi naplo lista
        /// <summary>
        /// Journal list for one document type (bizonylattipus) in the chosen period, as a PDF or
        /// CSV. It has no serial column; each account ends with its own total line, and no grand
        /// total is printed.
        /// </summary>
        public bool Gazdasagieslista2(ref  Listaparams parx)
        {
            try
            {
                par = parx;
                // The same month-end rule as in the first list moves datumig to the last day of
                // its month.
                DateTime inddate = new DateTime(par.datumig.Year, par.datumig.Month, 1);
                inddate = inddate.AddMonths(1);
                par.datumig = inddate.AddDays(-1);

                bbreak = false;
                kontirdataEntities wkdc = new kontirdataEntities(ConnString);
                Int32 wkuserid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool inditasieredm = true;

                string idostring = GetIdoszakParam((int)parx.idoszak_azonosito);

                R = new prdchh.TPDFReport(strproc.PdfDllPath(), false);
                if (par.output == 0)
                {
                    pdflistafejlecekkitolt(wkdc, ref R, par, idostring);
                    par.pdffilename = R.fname;
                    int w1 = 0;
                    if (par.pdfoldaltip == 0)
                    {
                        w1 = 8;
                    }
                    else
                    {
                        w1 = 9;
                    }
                    R.r[1].fontsize = w1;
                    R.r[1].fejfontstyle = 2;
                    R.r[1].fejfontsize = 8;
                    R.r[1].fejlecalavonal = true;
                    R.r[1].tablaszelesseg = 100;
                    R.r[1].balmargo = 0;
                    R.r[1].oszlopokszama = 11;
                    R.r[1].fejlecadat[0] = "Sorszám";
                    R.r[1].fejlecadat[1] = "Bizonylatsz.";
                    R.r[1].fejlecadat[2] = "Afa kulcs";
                    R.r[1].fejlecadat[3] = "ÁFA nélk. ÉH.";
                    R.r[1].fejlecadat[4] = "Nettó érték HUF";
                    R.r[1].fejlecadat[5] = "ÁFA érték";
                    R.r[1].fejlecadat[6] = "Forgalmi érték";
                    R.r[1].fejlecadat[7] = "Számlaszám";
                    R.r[1].fejlecadat[8] = "Partner név";
                    R.r[1].fejlecadat[9] = "Bizonylat kelte";
                    R.r[1].fejlecadat[10] = "Teljesítés kelte";

                    // This list has no serial column: its width is fixed at 0 and the partner name
                    // takes 20, so the widths still add up to 100.
                    R.r[1].szelesseg[0] = 0;
                    R.r[1].szelesseg[1] = 8;
                    R.r[1].szelesseg[2] = 6;
                    R.r[1].szelesseg[3] = 6;
                    R.r[1].szelesseg[4] = 10;
                    R.r[1].szelesseg[5] = 10;
                    R.r[1].szelesseg[6] = 10;
                    R.r[1].szelesseg[7] = 10;
                    R.r[1].szelesseg[8] = 20;
                    R.r[1].szelesseg[9] = 10;
                    R.r[1].szelesseg[10] = 10;

                    R.r[1].igazitas[9] = 2;
                    R.r[1].igazitas[10] = 2;
                    R.r[2].fontsize = 8;
                    R.r[2].fontstyle = 2;
                    R.r[2].fontsize = 8;
                    R.r[2].fejlecalavonal = true;
                    R.r[2].tablaszelesseg = 100;
                    R.r[2].balmargo = 0;
                    R.r[2].oszlopokszama = 4;
                    R.r[2].igazitas[1] = 2;
                    R.r[2].igazitas[3] = 2;
                    R.r[2].szelesseg[0] = 25;
                    R.r[2].szelesseg[1] = 25;
                    R.r[2].szelesseg[2] = 25;
                    R.r[2].szelesseg[3] = 25;
                }

                CSV = new csvcreate();
                CSV.Listakod = par.listakod;
                if (par.output == 1)
                {
                    // The CSV header has no serial cell, so the file has 10 columns.
                    par.pdffilename = CSV.filename;
                    short i = 1;
                    CSV.Cellamodi(i++, "Bizonylatsz.", csvCellState.texString);
                    CSV.Cellamodi(i++, "Afa kulcs", csvCellState.texString);
                    CSV.Cellamodi(i++, "ÁFA nélk. ÉH.", csvCellState.texString);
                    CSV.Cellamodi(i++, "Nettó érték HUF", csvCellState.texString);
                    CSV.Cellamodi(i++, "ÁFA érték", csvCellState.texString);
                    CSV.Cellamodi(i++, "Forgalmi érték", csvCellState.texString);
                    CSV.Cellamodi(i++, "Számlaszám", csvCellState.texString);
                    CSV.Cellamodi(i++, "Partner név", csvCellState.texString);
                    CSV.Cellamodi(i++, "Bizonylat kelte", csvCellState.texString);
                    CSV.Cellamodi(i++, "Teljesítés kelte", csvCellState.texString);
                    CSV.Write(true);
                }
                // Loads every account row of the period into memory, then keeps those whose
                // typeazon equals bizonylattipus, ordered by intper. Because Equals runs in memory
                // on typeazon, a null typeazon throws, and the catch then returns false.
                List<szamlatukornaplo> werw = wkdc.szamlatukornaplo.Where(a => a.idoszak_azonosito == par.idoszak_azonosito).ToList();
                List<szamlatukornaplo> wksorok = werw.Where(a=>a.typeazon.Equals(par.bizonylattipus)).OrderBy(x => x.intper).ToList();
                b1 = true;
                // The accounts of the type go to egyhavafa, which queries and lists each account's
                // rows with its own total line; this local holds them, not the class field.
                ObservableCollection<szamlatukornaplo> observable = new ObservableCollection<szamlatukornaplo>(wksorok);
                jx = observable.Count();
                // Only hosumnov is reset here: egyhavafa keeps no other counter.
                hosumnov = 0;
                // Unlike the first list, the state is handed to egyhavafa as arguments. hosumnov
                // and bbreak are passed by ref, so its changes reach these fields.
                ProgressDialogResult rm = ProgressDialog.ProgressDialog.Execute(System.Windows.Application.Current.MainWindow, "Nyomtatvány készítése", (bw, e) => { egyhavafa(bw, e, par, observable, wkdc, R, b1, ref hosumnov, CSV, jx, ref bbreak); }, new ProgressDialogSettings(true, true, false));
                if (par.output == 0)
                {
                    // No closing line or total rows are drawn here; the PDF is finalized and saved
                    // directly.
                    R.Veglegesit();
                    R.kellsave = true;
                    Byte[] tomb = new Byte[1];
                    R.pdfSave(ref tomb);
                }
                if (par.output == 1)
                {
                    CSV.Save();
                }
                // inditasieredm stays true, so the result is again !bbreak.
                bool eredm = (inditasieredm && !bbreak);
                return eredm;
            }
            catch
            { return false; }
        }
        #endregion
    }
}
