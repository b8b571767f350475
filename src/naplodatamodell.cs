/*
 * Produces a statement of open documents for each partner, written either as a landscape PDF table
 * (par.output 0) or as a CSV file (par.output 1). fonaplo2 first runs one stored procedure to list
 * the partners. It then runs a second procedure for each partner and collects every row into one
 * list before any output starts. Inside a progress dialog it walks the partners, loads each one's
 * details, groups its rows by bsz and writes them with a running balance. The PDF branch also adds
 * per-partner and grand totals, and the two classes at the end are plain property holders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
namespace naplodotnet
{


    public partial class naplodataprovider
    {


        /// <summary>
        /// Writes naplo.pdf or naplo.csv under loginwindow.PathPdf, depending on par.output; the
        /// PDF table and the CSV file follow different column layouts.
        /// </summary>
        public void fonaplo2(Listaparams par)
        {
            var PDFReport = new TPDFReport();
            PDFReport.b_landscape = true;
            PDFReport.b_header = false;
            PDFReport.b_footer = false;
            var _wkdc = new kontirdataEntities();
            // Inicpdf is called before the output mode is checked, so it also runs when CSV output
            // is chosen.
            PDFReport.Inicpdf(String.Format(Program.PathCombine(loginwindow.PathPdf , "naplo.pdf")), "naplo");
            // Ten widths, one for each column of the two header arrays set below.
            PDFReport.Tablazatformatum(new short[] { 36,30,16,13,21,13,22,21,15,15 },false, 0);
            string kesdatsor = "Érték (Ft)";
            // The last column's label shows kon.valutanem whenever valutanemid is not 1, and
            // "Érték (Ft)" otherwise.
            if (kon.valutanemid != 1) kesdatsor = "Érték ("+kon.valutanem+")";
            // Upper header row; its labels sit over columns of the lower row at the same index,
            // and empty strings leave a column without an upper label.
            PDFReport.Tablazatfejlecseged = new string[] { "Partner", "", "", "", "", "Kiegyenlítetlen számla", "", "","Kész" , "Hátralék" };
            PDFReport.Tablazatfejlec = new string[] { "megnevezés", "adószám", "EU ad.", "ir.n.","bsz", "bizonylatsorszám", "tipus", "Kelte","Esedékes",kesdatsor };
            PDFReport.Tablazatrajzol(true);
            PDFReport.Tablazatsormeret(9, true);


            PDFReport.Tablazatsormeret(9, false);

            // Grand totals summed over all partners; only the PDF closing row reads them.
            decimal sumeloir=0;
            decimal sumkiegy = 0;
            // True only until the first document row of the whole report has been drawn, then
            // false for every later row.
            bool b1 = true;
            // Set when the user cancels in the progress dialog; it is read after the dialog
            // returns.
            bool bbreak = false;
            partner adat = new partner();

            // N1 is the current partner id, N2 is par.eztolig and N3 is 1 or 0 from par.lejartsem;
            // jx is the partner count used for the progress percentage.
            List<bi<int, string>> q2 = _wkdc.ExecuteStoreQuery<bi<int, string>>("exec " + Program.adatbazisnev + ".dbo.spfolyoszamla " + " @N1={0}, @N2={1}, @N3={2}", prgvar.Partner.partnerid, par.eztolig, (par.lejartsem ? 1 : 0)).ToList(); 
            int jx = q2.Count;

            var observable = new List<Folyoszamlalistaclass>();
            // The document query runs once per listed partner with the same filters, plus the
            // current partner id as N4, and all rows are merged into observable.
            foreach (var item in q2)
                observable.AddRange(_wkdc.ExecuteStoreQuery<Folyoszamlalistaclass>("exec " + Program.adatbazisnev + ".dbo.spsfolyoszamlabizonylatokdatumsorrendben @N1={0}, @N2={1}, @N3={2}, @N4={3}", item.partnerid, par.eztolig, (par.lejartsem ? 1 : 0), prgvar.Partner.partnerid));

                // csv stays null unless par.output is 1, and only the output-1 branches use it.
                csvcreate csv=null;
            if(par.output==1)
            {
                csv = new CSVReport().create();

                // CSV header of 11 columns, indexes 0 to 10, matched by the 11 cells written for
                // each data row below.
                csv.Cellamodi(0, "Partner", csvCellState.texString);
                csv.Cellamodi(1, "\"Adószám\"", csvCellState.texString);
                csv.Cellamodi(2, "\"EU adószám\"", csvCellState.texString);
                csv.Cellamodi(3, "Partner címe", csvCellState.texString);
                csv.Cellamodi(4, "Bizonylatszám", csvCellState.texString);
                csv.Cellamodi(5, "Tipus", csvCellState.texString);
                csv.Cellamodi(6, "Kelte", csvCellState.texString);
                csv.Cellamodi(7, "Esedékes", csvCellState.texString);
                csv.Cellamodi(8, "Érték(" + kon.valutanem + ")", csvCellState.texString);
                csv.Cellamodi(9, "Kiegyenlítetlen számla(" + kon.valutanem + ")", csvCellState.texString);
                csv.Cellamodi(10, "Hátralék(" + kon.valutanem + ")", csvCellState.texString);
                csv.Write(true);
            }



            // The code after this call reads bbreak and the totals changed in the lambda, so it
            // depends on Execute returning only once the lambda has finished.
            ProgressDialog.ProgressDialog.Execute( prgao.mainW,String.Format("Dokumentum készítése"),(bw, we) =>
            {
                int a = 0;
                foreach (var item in q2)
                {
                    // The same adat object is refilled by reference for each partner.
                    Egypartnerkiolvas(_wkdc, item.partnerid, ref adat);

                    if (par.output == 0)
                    {
                        decimal sumeloirITEM = 0;
                        decimal sumkiegyITEM = 0;

                        // Partner heading row uses row template r[1]; the names are joined by one
                        // space and trimmed, so an empty nev2 leaves no trailing space.
                        PDFReport.r[1].adat[0] = (adat.nev1 +" "+ adat.nev2).Trim();
                        PDFReport.r[1].adat[1] = adat.adoszam;
                        PDFReport.r[1].adat[2] = adat.euadoszam;
                        PDFReport.r[1].adat[3] = Partnercim(adat);
                        PDFReport.TablazatSorRajzol(1, false);
                        PDFReport.Vonalrajzol(0, 100);

                        // One entry per distinct bsz of this partner, in bsz order; only the key
                        // is used from it.
                        foreach (var bitem in observable.Where(c => (c.partnerid == item.partnerid)).OrderBy(c => c.bsz).GroupBy(c => c.bsz).Select(d => d.First()))
                        {
                            // The rows of one document, ordered by s05; sumITEM restarts at zero
                            // for each document.
                            var bizonylatsorok = observable.Where(c => (c.partnerid == item.partnerid && c.bsz == bitem.bsz)).OrderBy(c => c.bsz).ThenBy(c => c.s05);
                            decimal sumITEM = 0;
                            foreach (var itemitem in bizonylatsorok)
                            {
                                // Clears every cell so values from the previous row do not carry
                                // into this one.
                                for(int jj = 0; jj < PDFReport.r[2].oszlopokszama; jj++) PDFReport.r[2].adat[jj]=string.Empty;

                                // The document number appears only on its first row. The check
                                // re-runs the query and compares object references.
                                if(itemitem == bizonylatsorok.First())
                                {
                                    PDFReport.r[2].adat[0] = itemitem.bsz;
                                }
                                // Running balance of signed amounts: rows with br 1000 and elojel
                                // 1, then br 400 and elojel -1, give 1000 and then 600.
                                sumITEM += itemitem.br * itemitem.elojel;
                                // Rows other than "kiegyenlítetlen tétel" fill columns 1–5 and add
                                // the signed amount to sumeloirITEM. The other rows fill columns 6
                                // and 8 and add the unsigned br to sumkiegyITEM.
                                if (itemitem.tipus != "kiegyenlítetlen tétel")
                                {
                                    PDFReport.r[2].adat[1] = itemitem.s45;
                                    PDFReport.r[2].adat[2] = Convert .ToDateTime( itemitem.s05).ToString("dd/MM/yy");
                                    PDFReport.r[2].adat[3] = Convert.ToDateTime(itemitem.eskelt).ToString("dd/MM/yy");
                                    PDFReport.r[2].adat[4] = string.Format(prgvar.numformat, itemitem.s55);
                                    PDFReport.r[2].adat[5] = string.Format(prgvar.numformat, itemitem.br);
                                    PDFReport.r[2].adat[9] = string.Format(prgvar.numformat, sumITEM);
                                    sumeloirITEM += itemitem.br * itemitem.elojel;
                                }
                                else
                                {
                                    PDFReport.r[2].adat[6] = Convert.ToDateTime(itemitem.s05).ToString("dd/MM/yy");
                                    PDFReport.r[2].adat[7] = string.Empty;
                                    PDFReport.r[2].adat[8] = string.Format(prgvar.numformat, itemitem.br);
                                    PDFReport.r[2].adat[9] = string.Format(prgvar.numformat, sumITEM);
                                    sumkiegyITEM += itemitem.br;
                                }
                                // The flag is true only for the first row of the report.
                                PDFReport.TablazatSorRajzol(2, b1);
                                b1 = false;
                            }
                        }
                        PDFReport.Vonalrajzol(0, 100);
                        // Partner total row: column 9 is sumeloirITEM minus sumkiegyITEM, so 1000
                        // and 400 give 600.
                        for (int i = 0; i < PDFReport.r[2].oszlopokszama; i++) PDFReport.r[2].adat[i] = string.Empty;
                        PDFReport.r[2].fontstyle = FontStyle.Bold;
                        PDFReport.r[2].adat[1]="Összesen:";
                        PDFReport.r[2].adat[5]= String.Format(prgvar.numformat, sumeloirITEM);
                        PDFReport.r[2].adat[8] = String.Format(prgvar.numformat, sumkiegyITEM);
                        PDFReport.r[2].adat[9] = String.Format(prgvar.numformat, sumeloirITEM-sumkiegyITEM);
                        PDFReport.TablazatSorRajzol(2, false);
                        PDFReport.Vonalrajzol(0, 100);
                        PDFReport.Soremeles(5);

                        sumeloir += sumeloirITEM;
                        sumkiegy += sumkiegyITEM;
                        // Switches back to regular style so the next partner's rows are not drawn
                        // bold.
                        PDFReport.r[2].fontstyle = FontStyle.Regular;
                    }

                    if (par.output == 1)
                    {
                        foreach (var bitem in observable.Where(c => (c.partnerid == item.partnerid)).OrderBy(c => c.bsz).GroupBy(c => c.bsz).Select(d => d.First()))
                        {
                            var bizonylatsorok = observable.Where(c => (c.partnerid == item.partnerid && c.bsz == bitem.bsz)).OrderBy(c => c.bsz).ThenBy(c => c.s05);
                            decimal sumITEM = 0;
                            foreach (var itemitem in bizonylatsorok)
                            {
                                // Column numbering starts at 0 here, the same as the header, so
                                // each value sits under its heading.
                                short ssz = 0;
                                // Unlike the PDF heading, the names here are joined with two
                                // spaces before trimming.
                                csv.Cellamodi(ssz, (adat.nev1 + "  " + adat.nev2).Trim(), csvCellState.texString); ssz += 1;
                                csv.Cellamodi(ssz, adat.adoszam, csvCellState.texString); ssz += 1;
                                csv.Cellamodi(ssz, adat.euadoszam, csvCellState.texString); ssz += 1;
                                csv.Cellamodi(ssz, Partnercim(adat), csvCellState.texString); ssz += 1;
                                csv.Cellamodi(ssz, itemitem.bsz, csvCellState.texString); ssz += 1;
                                sumITEM += itemitem.br * itemitem.elojel;
                                // Both branches write exactly seven cells, so the running balance
                                // always lands in column 11.
                                if (itemitem.tipus != "kiegyenlítetlen tétel")
                                {
                                    csv.Cellamodi(ssz, itemitem.s45, csvCellState.texString); ssz += 1;
                                    csv.Cellamodi(ssz, Convert.ToDateTime(itemitem.s05)); ssz += 1;
                                    csv.Cellamodi(ssz, Convert.ToDateTime(itemitem.eskelt)); ssz += 1;
                                    csv.Cellamodi(ssz, itemitem.s55); ssz += 1;
                                    csv.Cellamodi(ssz, itemitem.br); ssz += 1;
                                    csv.Cellamodi(ssz, string.Empty, csvCellState.texString); ssz += 1;
                                    csv.Cellamodi(ssz, string.Empty, csvCellState.texString); ssz += 1;
                                }
                                else
                                {
                                    csv.Cellamodi(ssz, string.Empty, csvCellState.texString); ssz += 1;
                                    csv.Cellamodi(ssz, string.Empty, csvCellState.texString); ssz += 1;
                                    csv.Cellamodi(ssz, string.Empty, csvCellState.texString); ssz += 1;
                                    csv.Cellamodi(ssz, string.Empty, csvCellState.texString); ssz += 1;
                                    csv.Cellamodi(ssz, string.Empty, csvCellState.texString); ssz += 1;
                                    csv.Cellamodi(ssz, Convert.ToDateTime( itemitem.s05)); ssz += 1;
                                    csv.Cellamodi(ssz, itemitem.br); ssz += 1;
                                }
                                csv.Cellamodi(ssz, sumITEM);
                                csv.Write(true);
                            }
                        }
                    }

                    // The percentage uses integer division: with a = 1 and jx = 3 it is 33. On
                    // cancel the loop stops and later partners are skipped.
                    a++;
                    if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we,
                              Convert.ToInt32((100 * a / jx)), "Feldolgozás {0}/{1}. ", a, jx))
                    { bbreak = true; break; }
                }
            });
            if ( par.output == 0)
            {
                // The grand total row is drawn only when the run was not cancelled; Zarincpdf is
                // called in both cases.
                if (!bbreak)
                {
                    for (int i = 0; i < PDFReport.r[2].oszlopokszama; i++) PDFReport.r[2].adat[i] = string.Empty;
                    PDFReport.r[2].fontstyle = FontStyle.Bold;
                    PDFReport.r[2].adat[0] = "összesen:";
                    PDFReport.r[2].adat[5] = String.Format(prgvar.numformat, sumeloir);
                    PDFReport.r[2].adat[8] = String.Format(prgvar.numformat, sumkiegy);
                    PDFReport.r[2].adat[9] = String.Format(prgvar.numformat, sumeloir - sumkiegy);
                    PDFReport.TablazatSorRajzol(2, false);
                    PDFReport.Vonalrajzol(0, 100);
                    PDFReport.r[2].fontstyle = FontStyle.Regular;
                    PDFReport.Soremeles(5);
                }
                PDFReport.Zarincpdf();
            }
            if (par.output == 1)
            {
                // The CSV file is written after the dialog, including the rows produced before any
                // cancellation.
                csv.Zarincsv(String.Format(Program.PathCombine(loginwindow.PathPdf , "naplo.csv")));
            }
        }
    }
    /// <summary>
    /// Holds one named record with nullable tipus and verzio fields and an XML text payload; no
    /// logic of its own.
    /// </summary>
    public class navfolyo
    {




        public int navfolyoid
        {
            get;
            set;
        }
        public string nev
        {
            get;
            set;
        }
        public short? tipus
        {
            get;
            set;
        }
        public short? verzio
        {
            get;
            set;
        }
        public string xmladat
        {
            get;
            set;
        }

    }
    /// <summary>
    /// Holds a period id, a cash register id and a nullable opening amount; no logic of its own.
    /// </summary>
    public class nyitohp
    {


        public short idoszak_azonosito
        {
            get;
            set;
        }
        public int hppenztarid
        {
            get;
            set;
        }
        public Decimal? nyito_ertek
        {
            get;
            set;
        }

    }


}
