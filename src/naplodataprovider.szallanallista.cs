/*
 * Produces list report 118 either as a PDF (output 0) or as a CSV file (output 1). It fills
 * parx.listakod and parx.pdffilename and sets up the header rows for the chosen format. It then
 * runs a raw SQL query built by afaanallistasqlosszeallit with four date parameters and narrows
 * the rows by teteltipus, dropping whole azon groups according to their br value. Finally it
 * writes a totals row and saves the PDF, or saves the CSV. The caller sees false when any
 * exception is thrown anywhere in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

using naplodotnet.ProgressDialog;
using naplodotnet;

namespace naplodotnet
{
   public partial class naplodataprovider
   {


        /// <summary>
        /// parx is passed by ref, so the caller receives the listakod and the output file name set
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Szallanallista(ref Listaparams parx)
        {
            try
            {
                bool bbreak = false;
                kontirdataEntities _wkdc = new kontirdataEntities(this.ConnString);
                Int32 kruserid = System.Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool rEredmeny = true;
                // The period parameter string is only used by the PDF header fill below.
                string SqlId = GetIdoszakParam((int)parx.idoszak_azonosito);

                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);

                // The list code is set before either branch, so both the PDF header fill and
                // csv.Listakod (which copies it) see 118.
                parx.listakod = 118;
                if (parx.output == 0)
                    {

                    // fejléc elõkészítés
                    this.pdflistafejlecekkitolt(_wkdc, ref PDFReport, parx, SqlId);
                    // fname is read only after the header fill, so the caller gets the file name
                    // the report was set up with.
                    parx.pdffilename = PDFReport.fname;

                    // Base font size is 8 when pdfoldaltip is 0 and 9 otherwise; the group row
                    // uses ob + 1, so 9 or 10, and the detail row uses ob.
                    int ob = 0;
                    if (parx.pdfoldaltip == 0)
                        ob = 8;
                    else
                        ob = 9;

                    PDFReport.r[1].fontsize = ob + 1;
                    PDFReport.r[1].fontstyle = 2;
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].tablaszelesseg = 100;


                    // The four widths are 38 + 12 + 12 + 38 = 100, which matches tablaszelesseg
                    // 100.
                    PDFReport.r[1].oszlopokszama = 4;


                    PDFReport.r[1].fejlecadat[0] = "Gyűjt.szla. Követelés tárgya";
                    PDFReport.r[1].szelesseg[0] = 38;

                    PDFReport.r[1].fejlecadat[1] = "Gyűjt.szla. Azonosítója";
                    PDFReport.r[1].szelesseg[1] = 12;

                    PDFReport.r[1].fejlecadat[2] = "Folyszla. Követelés tárgya";
                    PDFReport.r[1].szelesseg[2] = 12;

                    PDFReport.r[1].fejlecadat[3] = "Folyszla. Azonosítója";
                    PDFReport.r[1].szelesseg[3] = 38;




                        PDFReport.r[2].fontsize = ob;
                        PDFReport.r[2].fontstyle = 0;
                        PDFReport.r[2].balmargo = 0;
                        PDFReport.r[2].tablaszelesseg = 100;

                        // Row 2 is the detail row with ten columns; its widths below add up to 10
                        // + 20 + 8 + 8 + 6 + 12 + 8 + 4 + 12 + 12 = 100.
                        PDFReport.r[2].oszlopokszama = 10;
                        PDFReport.r[2].fejlecadat[0] = "Költségelem";
                        PDFReport.r[2].fejlecadat[1] = "Azonosító";
                        PDFReport.r[2].fejlecadat[2] = "Mennyiség";
                        PDFReport.r[2].fejlecadat[3] = "MÉ";
                        PDFReport.r[2].fejlecadat[4] = "ÁFA Ért.";
                        PDFReport.r[2].fejlecadat[5] = "ÁFA Összesen";
                        PDFReport.r[2].fejlecadat[6] = "ÁFA adó.";
                        PDFReport.r[2].fejlecadat[7] = "%";
                        PDFReport.r[2].fejlecadat[8] = "Eloírt ÁFA";
                        PDFReport.r[2].fejlecadat[9] = "Kiegy ÁFA";

                        PDFReport.r[2].szelesseg[0] = 10;
                        PDFReport.r[2].szelesseg[1] = 20;
                        PDFReport.r[2].szelesseg[2] = 8;
                        PDFReport.r[2].szelesseg[3] = 8;
                        PDFReport.r[2].szelesseg[4] = 6;
                        PDFReport.r[2].szelesseg[5] = 12;
                        PDFReport.r[2].szelesseg[6] = 8;
                        PDFReport.r[2].szelesseg[7] = 4;
                        PDFReport.r[2].szelesseg[8] = 12;
                        PDFReport.r[2].szelesseg[9] = 12;

                        // Columns 5, 8 and 9 get their own igazitas value; these are the three
                        // cells that the totals row fills with amounts.
                        PDFReport.r[2].igazitas[5] = 2;
                        PDFReport.r[2].igazitas[8] = 2;
                        PDFReport.r[2].igazitas[9] = 2;

                    }




                // The csv object is created for every output value, but headers are written only
                // for output 1, and it is saved only for output 1.
                csvcreate csv = new csvcreate();
                csv.Listakod = parx.listakod;
                if (parx.output == 1)
                    {

                    parx.pdffilename = csv.filename;
                    // indx starts at 1 and is post-incremented, so the thirteen header cells land
                    // in columns 1 to 13. These are the four group columns and nine detail
                    // columns; there is no "%" column as in the PDF.
                    short indx = 1;

                    csv.Cellamodi(indx++, "Gyűjt.szla. Követelés tárgya", csvCellState.texString);
                    csv.Cellamodi(indx++, "Gyűjt.szla. Azonosítója", csvCellState.texString);
                    csv.Cellamodi(indx++, "Folyszla. Követelés tárgya", csvCellState.texString);
                    csv.Cellamodi(indx++, "Folyszla. Azonosítója", csvCellState.texString);

                    csv.Cellamodi(indx++, "Költségelem", csvCellState.texString);
                    csv.Cellamodi(indx++, "Azonosító", csvCellState.texString);

                    csv.Cellamodi(indx++, "Mennyiség", csvCellState.texString);

                    csv.Cellamodi(indx++, "MÉ", csvCellState.texString);
                    csv.Cellamodi(indx++, "ÁFA Ért.", csvCellState.texString);
                    csv.Cellamodi(indx++, "ÁFA Összes", csvCellState.texString);
                    csv.Cellamodi(indx++, "ÁFA adó", csvCellState.texString);
                    csv.Cellamodi(indx++, "Eloirt ÁFA", csvCellState.texString);
                    csv.Cellamodi(indx++, "Kiegyenlített ÁFA", csvCellState.texString);

                    csv.Write(true);

                }


                // sql elemek
                string gyujtoelem = afaanallistasqlosszeallit(parx);
                bool b1 = true;

                // The parameter names must match the placeholders in the SQL text that
                // afaanallistasqlosszeallit returns; the query is lazy and runs only when the list
                // below enumerates it.
                var q = _wkdc.Database.SqlQuery<Folyoszamlalistaclass>(gyujtoelem, new SqlParameter("datumszallitoanaltol", parx.datumszallitoanaltol),
                    new SqlParameter("datumszallitoanalig", parx.datumszallitoanalig),
                    new SqlParameter("datumtol", parx.datumtol),
                    new SqlParameter("datumig", parx.datumig)
                    );


                List<Folyoszamlalistaclass> observable = new List<Folyoszamlalistaclass>(q);

                // Keeps the first row of each (sorszam, azon) pair; for example, rows (1,A),
                // (1,A), (2,A) give two entries. observable itself still holds every row.
                List<Folyoszamlalistaclass> kibont = observable.GroupBy(p => new { p.sorszam, p.azon }).Select(grp => grp.First()).ToList();


                // költségelemek (technikaszraszátellenûrzés)
                if (strproc.Eleme_e(parx.teteltipus, new int[] { 0, 1 }))
                {
                    // The loop walks kibont rather than observable, so RemoveAll can change
                    // observable without disturbing the enumeration.
                    foreach (Folyoszamlalistaclass item in kibont)
                    {

                        // összes
                        if ((parx.teteltipus == 0) && (item.br != 0))
                        {
                            // With teteltipus 0, one representative row with non-zero br removes
                            // every row of that azon across all sorszam values. With 1, a zero br
                            // does the same. Other teteltipus values remove nothing.
                            observable.RemoveAll(p => p.azon == item.azon);
                        }

                        // kiírtak
                        if ((parx.teteltipus == 1) && (item.br == 0))
                        {
                            observable.RemoveAll(p => p.azon == item.azon);
                        }

                    }
                }


                // Distinct (sorszam, azon) pairs that survived filtering, ordered by azon; jx is
                // their count.
                var q2 = observable.OrderBy(p => p.azon).Select(p => new { p.sorszam, p.azon }).Distinct().ToList();



                // ha mégvalami akkor ez a rekordszám
                int jx = q2.Count();

                decimal sumeloir = 0;
                decimal sumkiegy = 0;
                ProgressDialogResult result;
                partner adat = new partner();
                
                result = ProgressDialog.ProgressDialog.Execute(System.Windows.Application.Current.MainWindow, @"Nyomtatvány elõkészítése...", (bw, we) => {

                

                
                }, new ProgressDialogSettings(true, true, false));







                if (parx.output == 0)
                {

                    PDFReport.Vonalrajzol(0, 100);

                    for (int yy = 0; yy < PDFReport.r[2].oszlopokszama; yy++)
                        PDFReport.r[2].adat[yy] = String.Empty;



                    // Clears every cell of row 2, so the totals line carries only the label and
                    // the three amounts.
                    for (int xx = 0; xx < PDFReport.r[2].oszlopokszama; xx++)
                        PDFReport.r[2].adat[xx] = String.Empty;
                    // The totals row takes style 2, the same style value as the group header row.
                    PDFReport.r[2].fontstyle = 2;
                    PDFReport.r[2].adat[1] = "Összesen:";

                    // legyen üresrõl kimutatás
                    PDFReport.r[2].adat[5] = string.Format(prgvar.numformat, sumeloir);
                    PDFReport.r[2].adat[8] = string.Format(prgvar.numformat, sumkiegy);
                    // The third amount is the difference of the two sums; for example, 1000
                    // prescribed and 400 settled print 600.
                    PDFReport.r[2].adat[9] = string.Format(prgvar.numformat, (sumeloir - sumkiegy));


                    PDFReport.TablazatSorRajzol(2, false);
                    PDFReport.Vonalrajzol(0, 100);

                    // The report is finalised and flagged for saving before pdfSave is called.
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;

                    byte[] _Source = new byte[1];
                    PDFReport.pdfSave(ref _Source);

                }


                if (parx.output == 1)
                {
                    csv.Save();
                }

                return ((rEredmeny) && (!bbreak));

            }
            catch
            {
                // The exception is discarded, so the caller learns only that the listing failed.
                return false;
            }



        }
   }
}
