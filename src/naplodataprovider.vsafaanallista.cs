/*
 * Builds an analysis list from the rows of a parameterised SQL query and writes it either as a PDF
 * table (output 0) or as a CSV file (output 1). The query runs once and its rows are copied into
 * memory, where they are ordered by KozpontNeve and kozpontid. The PDF path draws a header row for
 * each name and id pair, then one detail row per record, and ends with a totals row. The CSV path
 * writes every record as one flat sixteen-column row. Both paths do their row work inside a
 * progress dialog that shares a cancellation flag with the method through a captured local, and
 * the method returns false when the work is cancelled or an exception escapes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Xsl;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Threading;
namespace naplodotnet
{
    public partial class  naplodataprovider
    {
        /// <summary>
        /// The produced file's name is stored in par.pdffilename, and the result is false when the
        /// user cancelled or any exception reached the outer catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool vsafaanallista(ref Listaparams parx)
        {
            
            try
            {
                Listaparams par = parx;
                // Set inside the progress-dialog lambdas when cancellation is seen, and read at
                // the end to turn the result into false.
                bool bbreak = false ;
               
                kontirdataEntities context = new kontirdataEntities(ConnString);
                int userid=System.Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool bresult = true;
                // The period text is only used by the PDF page header filled just below.
                string idoszakstr = GetIdoszakParam(System .Convert .ToInt32 (parx.idoszak_azonosito ));
              
                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);
                if (par.output == 0)
                {
                    pdflistafejlecekkitolt(context, ref PDFReport, par, idoszakstr);
                    par.pdffilename = PDFReport.fname;

                    int fs = 0;
                    // Page type 0 gets font size 8 and any other value gets 9, for both the table
                    // header and the body.
                    if (par.pdfoldaltip == 0)
                    {
                        fs = 0x8;
                    }
                    else
                    {
                        fs = 0x9;
                    }
                    PDFReport.r[1].fejfontsize = fs;
                    PDFReport.r[1].fontsize = fs;
                    PDFReport.r[1].fejfontstyle = 0x2;
                    // Detail rows use style 2 only when par.reszletes is set and style 0
                    // otherwise, while group header rows always use 2.
                    PDFReport.r[1].fontstyle = par.reszletes ? 0x2 : 0x0;
                    PDFReport.r[1].balmargo = 0.0;
                    PDFReport.r[1].tablaszelesseg = 100d;
                    // The four column widths 64+12+12+12 add up to the tablaszelesseg of 100.
                    PDFReport.r[1].oszlopokszama = 4;
                    PDFReport.r[1].fejlecadat[0] = "KöZpont neve";
                    PDFReport.r[1].szelesseg[0] = 64d;
                    PDFReport.r[1].fejlecadat[1] = "SZMSZ";
                    PDFReport.r[1].szelesseg[1] = 12d;
                    PDFReport.r[1].fejlecadat[2] = "KIFIR";
                    PDFReport.r[1].szelesseg[2] = 12d;
                    PDFReport.r[1].fejlecadat[3] = "UKT";
                    PDFReport.r[1].szelesseg[3] = 12d;
                    // Only the three numeric columns, 1 to 3, get igazitas 2, and column 0 keeps
                    // its default.
                    PDFReport.r[1].igazitas[0x1] = 0x2;
                    PDFReport.r[1].igazitas[0x2] = 0x2;
                    PDFReport.r[1].igazitas[0x3] = 0x2;

                }
                
                // The CSV writer is created for both outputs but is only filled and saved when
                // output is 1.
                csvcreate csv = new csvcreate();
                csv.Listakod = par.listakod;
                if (par.output == 1)
                {
                    par.pdffilename = csv.filename;
                    // col starts at 1 and is post-incremented, so the sixteen header cells land in
                    // columns 1 to 16, and the data rows below must keep the same order.
                    short col=1;
                    csv.Cellamodi(col ++, "Közp.Kód", csvCellState.texString);
                    csv.Cellamodi(col ++, "Köz.vez.H", csvCellState.texString);
                    csv.Cellamodi(col ++, "Közp.Neve", csvCellState.texString);
                    csv.Cellamodi(col ++, "Num.", csvCellState.texString);
                    csv.Cellamodi(col ++, "", csvCellState.texString);
                    csv.Cellamodi(col ++, "Vevő neve", csvCellState.texString);
                    csv.Cellamodi(col ++, "Vevő nev", csvCellState.texString);
                    csv.Cellamodi(col ++, "Vev.Szl.", csvCellState.texString);
                    csv.Cellamodi(col ++, "Vev.Adó", csvCellState.texString);
                    csv.Cellamodi(col ++, "Jogc.kód", csvCellState.texString);
                    csv.Cellamodi(col ++, "Vev.Szem", csvCellState.texString);
                    csv.Cellamodi(col ++, "SZMSZ", csvCellState.texString);
                    csv.Cellamodi(col ++, "Érkezés", csvCellState.texString);
                    csv.Cellamodi(col ++, "KIFIR", csvCellState.texString);
                    csv.Cellamodi(col ++, "Támog.", csvCellState.texString);
                    csv.Cellamodi(col ++, "S70", csvCellState.texString);
                    csv.Write(true);
                }

                string strsql = vsafaanallistasqlosszeallit(par);

                bool b1 = true;

                // @ingyvev is 1 when par.vevok is 0 and 2 for any other value. Database.SqlQuery
                // does not run the query here: it runs when the result is enumerated in the next
                // statement, so a database error surfaces there and is caught by the outer catch.
                IEnumerable<vsafaanalclass> vsafaanallista = context.Database.SqlQuery<vsafaanalclass>(strsql,
                       new SqlParameter("@ingyvev", (par.vevok == 0 ? 1 : 2)),
                       new SqlParameter("@pcsopid", par.pcsopid) ,
                       new SqlParameter("@userid", prgvar.Aktuseradat.kruserid) ,
                       new SqlParameter("@listakod", par.listakod) ,
                       new SqlParameter("@datumtol", par.datumtol) ,
                       new SqlParameter("@datumig", par.datumig)
                   );


                // Copying into a collection runs the query exactly once, and all later grouping,
                // filtering and ordering work on this in-memory copy.
                ObservableCollection<vsafaanalclass> observable = new ObservableCollection<vsafaanalclass>(vsafaanallista);
                // Keeps one row for each distinct pair of KozpontNeve and kozpontid, in
                // name-then-id order, because GroupBy keeps the order of first appearance. For
                // example, rows A/1, A/1, A/2 and B/1 give three entries: A/1, A/2 and B/1.
                var alsorok = observable
               .OrderBy(x => x.KozpontNeve)
               .ThenBy(x => x.kozpontid)
               .GroupBy(x => new { x.KozpontNeve, x.kozpontid })
               .Select(x => x.OrderBy(y => y.KozpontNeve).First())
               .ToList();

                int jx ;
                jx = alsorok.Count();

                   // These are the running totals for the PDF footer. alap and s70 are nullable,
                   // so they start at 0, since adding to a null would keep the sum null.
                   vsafaanalclass sumi = new vsafaanalclass();
                   sumi.alap = 0;
                   sumi.s70 = 0;

                if (par.output == 0)
                {
                    ProgressDialogResult taskresult = ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, "Lista készítése",
                   (bw, we) =>
                   {
                       // Cancellation is checked once per group, so the loop stops before drawing
                       // the next group's header row.
                       foreach (var row in alsorok)
                       {
                           if (bw.CancellationPending == true)
                           {
                               bbreak = true;
                               break ;
                           }

                           // The group header row carries the name in column 0, blank number
                           // columns and style 2.
                           PDFReport.r[1].adat[0] = row.KozpontNeve;
                           PDFReport.r[1].adat[1] = "";
                           PDFReport.r[1].adat[2] = "";
                           PDFReport.r[1].adat[3] = "";
                           PDFReport.r[1].fontstyle = 0x2;


                           PDFReport.TablazatSorRajzol(1, false);

                           // Scans the whole collection for each group and picks the rows with the
                           // same name and id as the group's representative.
                           foreach (var sor in observable
                            .Where(x => x.KozpontNeve == row.KozpontNeve)
                            .Where(x => x.kozpontid == row.kozpontid)
                            )
                           {
                               // An exception while formatting or drawing one detail row is
                               // swallowed, so the loop carries on with the next row.
                               try
                               {
                                   PDFReport.r[1].fontstyle = (par.reszletes ? 0x2 : 0x0);
                                   PDFReport.r[1].adat[0] = "";
                                   PDFReport.r[1].adat[1] = string.Format(prgvar.numformat, sor.alap);
                                   PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, sor.s70);
                                   // Null amounts count as 0 in both the row total and the running
                                   // sums. With alap 1000 and s70 700, the third column shows 1700
                                   // and sumi grows by 1000 and 700.
                                   PDFReport.r[1].adat[3] = string.Format(prgvar.numformat, (sor.alap ?? 0 )+ (sor.s70 ??0));
                                   sumi.alap = sumi.alap + (sor.alap ?? 0);
                                   sumi.s70 = sumi.s70 + (sor.s70 ?? 0);
                                   PDFReport.TablazatSorRajzol(1, false );
                               }
                               catch (Exception)
                               {
                               }
                           }
                       }

                       // Progress is reported once, after the loop, with the group count.
                       bw.ReportProgress(jx);
                       System.Threading.Thread.Sleep(5);
                   },
                   new ProgressDialogSettings(true, true, false)
               );
                }
                if (par.output == 1)
                {
                    jx = observable.Count();
                     ProgressDialogResult taskresult = ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, "Lista készítése",
                  (bw, we) =>
                     {
                         // In the CSV path cancellation is checked only before the first row, so
                         // once writing starts, every row is written.
                         if( bw.CancellationPending == true)
                         {
                             bbreak = true;
                             return;
                         }

                      foreach (var row in observable
                           .OrderBy(x => x.KozpontNeve)
                           .ThenBy(x => x.kozpontid))
                     {
                         short col=1;
                         csv.Cellamodi(col ++, row.KozpontKod, csvCellState.texString);
                          csv.Cellamodi(col ++, row.kozpVezH, csvCellState.texString);
                           csv.Cellamodi(col ++, row.KozpontNeve, csvCellState.texString);
                           csv.Cellamodi(col ++, row.Num, csvCellState.texString);
                            csv.Cellamodi(col ++, row.kozponttipkod, csvCellState.texString);
                            csv.Cellamodi(col ++, row.vevneve, csvCellState.texString);
                            csv.Cellamodi(col ++, row.vevnev, csvCellState.texString);
                            csv.Cellamodi(col ++, row.VevSzemlSorsz.ToString (), csvCellState.texString);
                            csv.Cellamodi(col ++, row.VevAdoszam.ToString(), csvCellState.texString);
                            csv.Cellamodi(col ++, row.JogcKod.ToString(), csvCellState.texString);
                            csv.Cellamodi(col ++, row.VevSzem.ToString(), csvCellState.texString);
                            csv.Cellamodi(col ++, row.Szamlafajta.ToString(), csvCellState.texString);
                            csv.Cellamodi(col ++, row.datum.ToString("yyyy.MM.dd"), csvCellState.texString);
                            csv.Cellamodi(col ++, row.stsz.ToString(), csvCellState.texString);
                            // The two amounts use the N0 format, with group separators and no
                            // decimals, and are marked Integer; a null amount passes null to
                            // Cellamodi.
                            csv.Cellamodi(col ++, row.alap?.ToString("N0"), csvCellState.Integer  );
                            csv.Cellamodi(col ++, row.s70?.ToString("N0"), csvCellState.Integer );
                            csv.Write(true);
                     }
                     },
                       new ProgressDialogSettings(true, true, false)
                   );
                }

                if (par.output == 0)
                {
                    // The totals block is a line, the sums gathered in the loop with their
                    // combined total, and another line. Only this row passes b1, which is true, to
                    // TablazatSorRajzol.
                    PDFReport.Vonalrajzol(0, 100);
                     PDFReport.r[1].fontstyle = 0x2;
                         PDFReport.r[1].adat[0] = "";
                                  PDFReport.r[1].adat[1] = string.Format(prgvar.numformat, sumi.alap);
                                  PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, sumi.s70);
                                  PDFReport.r[1].adat[3] = string.Format(prgvar.numformat, sumi.alap + sumi.s70);

                                  PDFReport.TablazatSorRajzol(1, b1);
                     PDFReport.Vonalrajzol(0, 100);

                    // Finishes the document, sets kellsave and then calls pdfSave with a one-byte
                    // array passed by ref. This also runs after cancellation, with whatever rows
                    // were drawn.
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    byte[] pdfCont = new byte[1];
                    PDFReport.pdfSave(ref pdfCont);
                }

                if (par.output == 1)
                {
                    // Like the PDF, the CSV is saved even after cancellation, because cancellation
                    // only changes the returned value.
                    csv.Save();
                }
                // Returns false when the dialog was cancelled.
                return bresult && !bbreak;
            }
            catch
            {return false;}

        }
    }

}
