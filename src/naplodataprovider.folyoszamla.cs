/*
 * Turns a ledger-account statement query into a PDF or CSV report, and separately builds and
 * prints a VAT analysis. Folyoszamlalista sets up the report layout for the chosen output and runs
 * the statement query on a fresh context. It then thins the rows and, inside a progress dialog,
 * matches each row to a partner record in a second local store, formats the row, writes it to the
 * PDF or CSV, and saves the local store in batches. The PDF total and balance rows and the final
 * file save come after the dialog. The VAT pair works in two steps: one method returns SQL text
 * whose date placeholders the caller binds, and the other draws one tax number's rows into table
 * row definition 2, setting up its columns only when none exist yet.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace naplodotnet
{
    public partial class naplodataprovider  {

        /// <summary>
        /// Returns true once the report is written. Any exception that escapes the body, whether
        /// from the query, the grouping or the dialog, is caught below and turns into false.
        /// par.pdffilename receives the output file name for both PDF and CSV output.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Folyoszamlalista(ref Listaparams parx)
        {
            try
            {
                Listaparams par = parx;
                bool bbreak = false;
                // The master query and nothing else runs on this context, which is built from
                // ConnString for this call rather than taken from the wkdc field.
                kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
                int fejszin;
                bool pipavan;
                string idoszak;
                int t;
                fejszin = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                // 0.Equals(1) is false, so pipavan is true. The final return therefore depends
                // only on bbreak.
                pipavan = (!0.Equals(1));
                // idoszak is the period text for idoszak_azonosito. Only the PDF header fill reads
                // it.
                idoszak = GetIdoszakParam((int)parx.idoszak_azonosito);
                // The PDF report object is created even for CSV output. Only the output == 0
                // branches draw into it.
                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);
                string q1;
                List<Folyoszamlalistaclass> egyedi;
                List<bi<int, string>> q2;
                List<Folyoszamlalistaclass> observable;
                csvcreate csv;
                bool b1;
                int jx;
                decimal sumeloir;
                decimal sumkiegy;
                partner adat;
                //****************
                // kezdőadatok
                //****************
                if (par.output == 0)
                {
                    // The header fill also sets PDFReport.fname, which is copied into
                    // par.pdffilename so the caller learns where the file goes.
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, idoszak);
                    par.pdffilename = PDFReport.fname;
                    t = 0;
                    // t is the body font size: 8 when pdfoldaltip is 0, otherwise 9. Row
                    // definition 1 uses t + 1 (9 or 10) in bold.
                    if (par.pdfoldaltip == 0) t = 8;
                    else t = 9;
                    PDFReport.r[1].fontsize = t + 1;
                    PDFReport.r[1].fontstyle = (int)TPDFReport.EnumfontStyle.Bold;
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].tablaszelesseg = 100;
                    // The four widths are 38 + 12 + 12 + 38, which adds up to the full table width
                    // of 100.
                    PDFReport.r[1].oszlopokszama = 4;
                    PDFReport.r[1].fejlecadat[0] = "jogcím megnevezése";
                    PDFReport.r[1].szelesseg[0] = 38;
                    PDFReport.r[1].fejlecadat[1] = "cikkszám";
                    PDFReport.r[1].szelesseg[1] = 12;
                    PDFReport.r[1].fejlecadat[2] = "tényleges cikkszám";
                    PDFReport.r[1].szelesseg[2] = 12;
                    PDFReport.r[1].fejlecadat[3] = "azonosító";
                    PDFReport.r[1].szelesseg[3] = 38;
                    PDFReport.r[2].fontsize = t;
                    PDFReport.r[2].fontstyle = (int)TPDFReport.EnumfontStyle.regular;
                    PDFReport.r[2].balmargo = 0;
                    PDFReport.r[2].tablaszelesseg = 100;
                    // The ten widths are 10 + 20 + 8 + 8 + 6 + 12 + 8 + 4 + 12 + 12, which adds up
                    // to 100.
                    PDFReport.r[2].oszlopokszama = 10;
                    PDFReport.r[2].fejlecadat[0] = "dátum";
                    PDFReport.r[2].fejlecadat[1] = "bizonylat";
                    PDFReport.r[2].fejlecadat[2] = "cikkszám";
                    PDFReport.r[2].fejlecadat[3] = "tényleges cikkszám";
                    PDFReport.r[2].fejlecadat[4] = "cikknév";
                    PDFReport.r[2].fejlecadat[5] = "mennyiség";
                    PDFReport.r[2].fejlecadat[6] = "egys.";
                    PDFReport.r[2].fejlecadat[7] = "M";
                    PDFReport.r[2].fejlecadat[8] = "Nettó bevétel";
                    PDFReport.r[2].fejlecadat[9] = "Nettó kiadás";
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
                    // The quantity and both net amount columns are right-aligned so the figures
                    // line up.
                    PDFReport.r[2].igazitas[5] = (int)TPDFReport.Enumalign.aright;
                    PDFReport.r[2].igazitas[8] = (int)TPDFReport.Enumalign.aright;
                    PDFReport.r[2].igazitas[9] = (int)TPDFReport.Enumalign.aright;
                }
                //****************
                // csv kezdőadatok
                //****************
                csv = new csvcreate();
                csv.Listakod = par.listakod;
                if (par.output == 1)
                {
                    // For CSV output, par.pdffilename carries the CSV file name, so this one field
                    // names the output file in either format.
                    par.pdffilename = csv.filename;
                    // dc is a 1-based column counter. Each call uses the current value and then
                    // increments it, so the thirteen headings land in columns 1 to 13 before Write
                    // emits the row.
                    short dc = 1;
                    csv.Cellamodi(dc++, "jogcím megnevezése", csvCellState.texString);
                    csv.Cellamodi(dc++, "cikkszám", csvCellState.texString);
                    csv.Cellamodi(dc++, "tényleges cikkszám", csvCellState.texString);
                    csv.Cellamodi(dc++, "azonosító", csvCellState.texString);
                    csv.Cellamodi(dc++, "dátum", csvCellState.texString);
                    csv.Cellamodi(dc++, "bizonylat", csvCellState.texString);
                    csv.Cellamodi(dc++, "cikkszám", csvCellState.texString);
                    csv.Cellamodi(dc++, "tényleges cikkszám", csvCellState.texString);
                    csv.Cellamodi(dc++, "cikknév", csvCellState.texString);
                    csv.Cellamodi(dc++, "mennyiség", csvCellState.texString);
                    csv.Cellamodi(dc++, "egys.", csvCellState.texString);
                    csv.Cellamodi(dc++, "Nettó bevétel", csvCellState.texString);
                    csv.Cellamodi(dc++, "Nettó kiadás", csvCellState.texString);
                    csv.Write(true);
                }
                // The query text comes from Folyolistasqlmaster. The values reach it only through
                // the five named parameters on the next line, whose names must match the
                // placeholders in q1.
                q1 = Folyolistasqlmaster(par);
                // b1 is not reassigned anywhere in this method, including inside the lambda, so
                // every row takes the income branch of the loop.
                b1 = true;

                var lekerdezes = _wkdc.Database.SqlQuery<Folyoszamlalistaclass>(q1, new SqlParameter("pcsopid", par.pcsopid), new SqlParameter("pkruserid", prgvar.Aktuseradat.kruserid), new SqlParameter("p_idLista", par.listakod), new SqlParameter("p_datumtol", par.datumtol), new SqlParameter("p_datumig", par.datumig));
                // Copying into a List runs the query at once and gives a list that RemoveAll can
                // filter in place.
                observable = new List<Folyoszamlalistaclass>(lekerdezes);
                // egyedi keeps the first row of each group of rows that agree on every listed
                // field. br is not a key, so its value in egyedi is whatever the first row of the
                // group had.
                egyedi = ((from y in observable
                           group y by new { y.szbe, y.bdat, y.aa, y.elojel, y.teljescikkszam, y.s35, y.neve, y.nevtol, y.ne, y.csoport, y.rnev, y.rmnev, y.r4nev, y.r5nev, y.ssz, y.kulfoldi, y.valutanem, y.cikkid, y.np, y.rback, y.bonyolsz, y.fizmodsz, y.stype, y.szver, y.fokonyv, y.sssztol, y.sor, y.oszior, y.v3, y.k3, y.et, y.ar, y.k2, y.e2, y.k22, y.kper, y.kdat, y.o5, y.stor, y.nb, y.bk, y.keltsor, y.hv, y.st, y.fizmodok, y.tip, y.stype2, y.btip, y.rv, y.folyoszamla, y.afakod } into xx
                           select xx.First()).ToList());
                if (strproc.Eleme_e(par.teteltipus, 0, 1))
                {
                    foreach (var item in egyedi)
                    {
                        // With teteltipus 0, each representative with a nonzero br removes every
                        // row in observable that has the same br. For example, representatives
                        // with br 0 and br 5 remove all br 5 rows and keep the br 0 rows.
                        if (par.teteltipus == 0 && item.br != (decimal)0)
                        {
                            observable.RemoveAll(y => y.br == item.br);
                        }

                        // With teteltipus 1, a representative whose br is zero removes every row
                        // whose br is zero.
                        if (par.teteltipus == 1 && item.br == (decimal)0)
                        {
                            observable.RemoveAll(y => y.br == item.br);
                        }
                    }
                }

                // q2 holds the distinct (fokonyv, nevtol) pairs, compared by bi's equality. Its
                // count seeds jx, so the batch counter starts at the pair count rather than 0.
                // With 3 pairs, jx reaches 100 on the 97th row.
                q2 = observable.OrderBy(x => x.ssz).Select(y => new bi<int, string>(y.fokonyv, y.nevtol)).Distinct().ToList();
                jx = q2.Count();
                sumeloir = (decimal)0;
                sumkiegy = (decimal)0;
                adat = new partner();
                // The code after this call reads sumeloir, sumkiegy, PDFReport and csv, all of
                // which the lambda fills while it walks observable.
                ProgressDialogResult result = ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, "Adatok tallózása adatbázison", (bw, e) =>
                {
                    log("30 perc várható generálási idő");
                    // The sqlseged field is replaced with a new instance on every call. All
                    // partner lookups, inserts and SaveChanges calls in the loop go through its
                    // StackContext.
                    sqlseged = new SQLseged_2012v2.SQLseged_2012v2("KontirWiefw");
                    log(sqlseged.Logger());
                    // The dat0007 row is found by pcsopid, then the dat0007m row by listakod and
                    // that row's azonosito. If either is missing, seged is null and no counter
                    // changes.
                    var seged1 = (from x in sqlseged.dat0007 where x.minid.Equals(par.pcsopid) select x).FirstOrDefault();
                    var seged = seged1 == null ? null : (from x in sqlseged.dat0007m where x.mintid.Equals(par.listakod) && x.miazon.Equals(seged1.azonosito) select x).FirstOrDefault();
                    // mindb goes up by one unless minose is 11.
                    if (seged != null && !seged.minose.Equals(11))
                    {
                        seged.mindb += 1;
                    }

                    foreach (var item in observable)
                    {
                        jx += 1;
                        // Find looks up the partner by the primary key item.fokonyv, checking
                        // entities the context already tracks before querying the database.
                        adat = sqlseged.StackContext.Find<partner>(item.fokonyv);
                        if (adat == null)
                        {
                            adat = new partner();
                            adat.fokonyv = item.fokonyv;
                            adat.neve = item.nevtol;
                            // A missing partner is inserted with raw SQL. IDENTITY_INSERT lets the
                            // identity column partnerid take fokonyv as an explicit value, so the
                            // new partner's key equals its fokonyv. A null name is sent as
                            // DBNull.Value. The adat object used below is the unattached new
                            // instance, so its c1 to c8 keep their default values.
                            int ix = sqlseged.StackContext.Database.ExecuteSqlCommand("SET IDENTITY_INSERT PARTNER ON; \r\n" + "INSERT INTO \r\n" + "PARTNER(partnerid,fokonyv,neve) \r\n" + "VALUES(@fokonyv,@fokonyv,@neve); \r\n" + "SET IDENTITY_INSERT PARTNER OFF ", new SqlParameter("@fokonyv", adat.fokonyv), new SqlParameter("@neve", (object)adat.neve ?? DBNull.Value));
                        }
                        else if (adat.neve != item.nevtol)
                        {
                            // Only a tracked partner reaches this branch, so the new name is
                            // written by the next SaveChanges.
                            adat.neve = item.nevtol;
                        }

                        // Partner fields are copied onto the row. The postal code is the
                        // exception: it is taken from the row's own nevtol_irszam, not from the
                        // partner.
                        item.nevtol_neve = adat.neve;
                        item.nevtol_c1 = adat.c1;
                        item.nevtol_iranyitoszam = item.nevtol_irszam;
                        item.nevtol_c2 = adat.c2;
                        item.nevtol_c3 = adat.c3;
                        item.nevtol_c4 = adat.c4;
                        item.nevtol_c5 = adat.c5;
                        item.nevtol_c6 = adat.c6;
                        item.nevtol_c7 = adat.c7;
                        item.nevtol_c8 = adat.c8;
                        item.DATS = strproc.yyyyMMddformat(item.szbe);
                        item.DATB = strproc.yyyyMMddformat(item.bdat);

                        // After this step teljescikkszam always equals tenyleges_cikkszam, and the
                        // PDF and CSV cells read the replaced value.
                        if (item.teljescikkszam != item.tenyleges_cikkszam)
                        {
                            item.teljescikkszam = item.tenyleges_cikkszam;
                        }

                        if (b1)
                        {
                            // The total grows by nb × stype / 100 and is rounded to two decimals
                            // after every row. For example, nb 1234.567 with stype 1 adds
                            // 12.34567, and the running total is then rounded.
                            sumeloir += item.nb * (decimal)item.stype / 100;
                            sumeloir = decimal.Round(sumeloir, 2);
                            // elmnyszerj is looked up in tablistype[0] by the row's stype. The
                            // other branch uses tablistype[1].
                            item.elmnyszerj = prgvar.lookup(prgws.tablistype[0].retrieveWhere("where azon=" + item.stype.ToString()), item.stype);
                            item.NetBeveteles = item.nb.ToStringHUN(0.19337348384588M);
                        }
                        else
                        {
                            // The expense total grows by nk × stype with no division by 100, again
                            // rounded to two decimals after every row.
                            sumkiegy += item.nk * (decimal)item.stype;
                            sumkiegy = decimal.Round(sumkiegy, 2);
                            item.elmnyszerj = prgvar.lookup(prgws.tablistype[1].retrieveWhere("where azon=" + item.stype.ToString()), item.stype);
                            // In this branch the income column shows nb + nk in the current
                            // culture's N number format, and the expense column is filled
                            // separately.
                            item.NetBeveteles = string.Format("{0:N}", item.nb + item.nk);
                            item.NetKia = item.nk.ToStringHUN(19.81923794622669M);
                        }

                        // Both net strings pass through ToStringHUN once more before either output
                        // reads them.
                        item.NetBeveteles = item.NetBeveteles.ToStringHUN(0.8991625129979211M);
                        item.NetKia = item.NetKia.ToStringHUN();
                        // If writing one row fails, the error goes to Hiba and the loop still
                        // reaches the batch save and the next row, so one bad row does not stop
                        // the report.
                        try
                        {
                            if (par.output == 0)
                            {
                                // **********************************************************
                                // PDF
                                // **********************************************************
                                PDFReport.r[2].adat[0] = item.dats;
                                PDFReport.r[2].adat[1] = item.upper_bizonylat;
                                PDFReport.r[2].adat[2] = item.s35;
                                PDFReport.r[2].adat[3] = item.teljescikkszam;
                                PDFReport.r[2].adat[4] = item.neve;
                                PDFReport.r[2].adat[5] = string.Format(prgvar.numformat, item.et);
                                PDFReport.r[2].adat[6] = "db";

                                // The unit-type column shows "B200" when b200 is 1, otherwise "B"
                                // when stype is 1, otherwise "M".
                                if (item.b200.Equals(1))
                                {
                                    PDFReport.r[2].adat[7] = "B200";
                                }
                                else
                                {
                                    if (item.stype.Equals(1))
                                    {
                                        PDFReport.r[2].adat[7] = "B";
                                    }
                                    else
                                    {
                                        PDFReport.r[2].adat[7] = "M";
                                    }
                                }

                                PDFReport.r[2].adat[8] = item.NetBeveteles;
                                PDFReport.r[2].adat[9] = item.NetKia;
                                // TablazatSorRajzol draws the current adat cells using the layout
                                // of row definition 2.
                                PDFReport.TablazatSorRajzol(2);
                            }
                            if (par.output == 1)
                            {
                                // ****************************
                                // csv
                                // ****************************
                                short dc = 1;
                                csv.Cellamodi(dc++, item.fokonyv, csvCellState.texString);
                                csv.Cellamodi(dc++, item.nevtol, csvCellState.texString);
                                csv.Cellamodi(dc++, item.ssz, csvCellState.texString);
                                csv.Cellamodi(dc++, item.bdat, csvCellState.texString);
                                csv.Cellamodi(dc++, item.teljescikkszam, csvCellState.texString);
                                csv.Cellamodi(dc++, item.neve, csvCellState.texString);
                                csv.Cellamodi(dc++, item.et, csvCellState.tdoublenum);
                                csv.Cellamodi(dc++, "db", csvCellState.texString);
                                csv.Cellamodi(dc++, "M", csvCellState.texString);
                                // The CSV amount cells hold the unrounded per-row products that
                                // also feed the two running totals.
                                csv.Cellamodi(dc++, item.nb * (decimal)item.stype / 100, csvCellState.tdoublenum);
                                csv.Cellamodi(dc++, item.nk * (decimal)item.stype, csvCellState.tdoublenum);
                                csv.Write();
                            }
                        }
                        catch (Exception e2)
                        {
                            Hiba(e2, "naplo_data_provider:folyoszamlalista:progressdialog");
                        }

                        // The last row always triggers a save, so changes made since the previous
                        // batch are persisted. Enumerable.Last reads a List by index, and the
                        // comparison is between row objects.
                        if (item == observable.Last())
                        {
                            sqlseged.StackContext.SaveChanges();
                            log("Lokális adatbázis mentése kész.");
                        }
                        else
                        {
                            // When jx is not a multiple of 100 the loop moves on without saving,
                            // and the pending changes stay tracked until a later save.
                            if (jx % 100 != 0)
                                continue;
                            sqlseged.StackContext.SaveChanges();
                            log(jx.ToString() + " szám mentve a lokális adatbázisba.");
                        }
                    }

                    log("Folyoszámlalista készül.");
                }, new ProgressDialogSettings(true, true, false));
                // After the dialog, the PDF gets a separator line, a totals row, a balance row,
                // another line, and then the finished file.
                if (par.output == 0)
                {
                    PDFReport.Vonalrajzol(0, 100);
                    // All ten cells are cleared so the summary rows show only their label and
                    // amounts.
                    for (int x = 0; x < PDFReport.r[2].oszlopokszama; x++) PDFReport.r[2].adat[x] = string.Empty;
                    for (int z = 0; z < PDFReport.r[2].oszlopokszama; z++) PDFReport.r[2].adat[z] = string.Empty;
                    PDFReport.r[2].fontstyle = (int)TPDFReport.EnumfontStyle.Bold;
                    PDFReport.r[2].adat[1] = "Összesen";
                    PDFReport.r[2].adat[8] = string.Format(prgvar.numformat, sumeloir);
                    PDFReport.r[2].adat[9] = string.Format(prgvar.numformat, sumkiegy);
                    PDFReport.TablazatSorRajzol(2, false);
                    PDFReport.r[2].adat[1] = "Egyenleg";
                    // The balance is the income total minus the expense total. For example, 150.00
                    // and 40.25 give 110.25 in the income column, and the expense cell is left
                    // empty.
                    PDFReport.r[2].adat[8] = string.Format(prgvar.numformat, sumeloir - sumkiegy);
                    PDFReport.r[2].adat[9] = string.Empty;
                    PDFReport.TablazatSorRajzol(2, false);
                    PDFReport.Vonalrajzol(0, 100);
                    PDFReport.Veglegesit();
                    // kellsave is set before pdfSave runs. The one-element array is passed by ref,
                    // so pdfSave can hand back a different array.
                    PDFReport.kellsave = true;
                    var bar = new byte[1];
                    PDFReport.pdfSave(ref bar);
                }

                if (par.output == 1)
                {
                     // The CSV rows built by the Write calls reach the file only when Save runs
                     // here.
                     csv.Save();
                }

                // Because pipavan is true, this returns true exactly when bbreak is false.
                return pipavan && !bbreak;
            }
            catch
            {
                // The exception itself is discarded here, so the caller sees only false. Row-level
                // failures were already reported through Hiba.
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string vsafaanallistasqlosszeallit(Listaparams par)
        {
            string q;
            string qlike;
            //****************
            // főüzletág szűrő
            //****************
            qlike = Fokonyviszamok2like(par.fokonyviszamtol, "teljesfokonyv");
            //****************
            // teljes alap
            //****************
            q = string.Empty;
            // The AFAPERSZ CTE sums vty8 lines per tax number, voucher, id, partner, VAT row,
            // sign, dates and VAT ledger account.
            q += " WITH AFAPERSZ AS" + Environment.NewLine;
            q += " (" + Environment.NewLine;
            q += " SELECT  afa.bev0002t2_2_2.aadosz as s35," + Environment.NewLine;
            q += "             vty8.bonszam AS bonszam, vty8.azonosito AS azonosito, vty8.partner AS nevezo," + Environment.NewLine;
            // The WHERE clause later keeps only lines with afakulcs > 0, so every returned row has
            // elojel '1'.
            q += "             CASE WHEN vty8.afakulcs > 0 THEN '1' ELSE '0' END AS elojel," + Environment.NewLine;
            // Because of the left outer join, lines with no matching VAT row have a NULL sor and
            // get valap 0. Only sor 12 gives valap 1.
            q += "             CASE WHEN AFA.sor=12 THEN 1 else 0 END AS valap," + Environment.NewLine;
            // afadat uses elszdat when it exists and falls back to szladat.
            q += "             CASE WHEN vty8.elszdat is not null THEN vty8.elszdat ELSE vty8.szladat END AS afadat," + Environment.NewLine;
            q += "             SUM(vty8.nettoarsum) AS nettoarsum," + Environment.NewLine;
            // szorzo is the VAT amount per unit of net amount; net 1000 with VAT 270 gives 0.27.
            // When the net sum is 0, the plain VAT sum is returned instead of dividing by zero.
            q += "             CASE WHEN SUM(vty8.nettoarsum) = 0 THEN SUM(vty8.adertek) ELSE SUM(vty8.adertek) / SUM(vty8.nettoarsum) END AS szorzo," + Environment.NewLine;
            q += "             vty8.afafokonyv" + Environment.NewLine;
            q += "             FROM vty8" + Environment.NewLine;
            // The table-valued function gets the same date bounds as the invoice-date filter
            // below.
            q += "             LEFT OUTER JOIN dbo.TESZT_AFASORHATAROZO(1, @datumtol, @datumig) AFA on AFA.dtemp=vty8.azonosito" + Environment.NewLine;
            q += "             JOIN az0002 ON vty8.azure = az0002.azonosito" + Environment.NewLine;
            q += "             WHERE (az0002.viszkontir = 0) AND (az0002.avdh_nepper = 0) AND (az0002.szamkiadas = 0)" + Environment.NewLine;
            // partnerek 0 excludes partner names containing "BA-", 1 keeps only those names, and 2
            // requires a non-null partner. Any other value adds no partner filter. Each condition
            // starts with AND, so its position among the fixed conditions does not change the
            // result.
            if (par.partnerek == 0) q += "             AND (vty8.partner NOT LIKE '%BA-%')" + Environment.NewLine;
            q += "             AND (az0002.viszmod <> -1)" + Environment.NewLine;
            if (par.partnerek == 1) q += "             AND (vty8.partner LIKE '%BA-%')" + Environment.NewLine;
            q += "             AND (az0002.viszaf = 1)" + Environment.NewLine;
            if (par.partnerek == 2) q += "             AND (vty8.partner IS NOT NULL)" + Environment.NewLine;
            q += "             AND (vty8.afakulcs > 0)" + Environment.NewLine;
            // Both invoice-date bounds are inclusive. The filter is on szladat, so afadat can fall
            // outside the range when elszdat is set.
            q += "             AND (vty8.szladat >= @datumtol)" + Environment.NewLine;
            q += "             AND (vty8.szladat <= @datumig)" + Environment.NewLine;
            q += "             AND (vty8.afafokonyv LIKE " + qlike + ")" + Environment.NewLine;
            // Every non-aggregated output column must be grouped, so the elojel CASE is repeated
            // word for word, and szladat and elszdat are both grouped because afadat is derived
            // from them.
            q += " GROUP BY afa.bev0002t2_2_2.aadosz, vty8.bonszam, vty8.azonosito, vty8.partner, afa.sor, CASE WHEN vty8.afakulcs > 0 THEN '1' ELSE '0' END, vty8.szladat, vty8.elszdat, vty8.afafokonyv )" + Environment.NewLine;
            // Rows with valap 1 come first, followed by tax number order and then date order.
            q += " SELECT * from AFAPERSZ order by valap desc,s35,afadat" + Environment.NewLine;
            return q;
        }

        /// <summary>
        /// Draws every row of observable that shares aktsor's s35 into row definition 2. The column
        /// layout is set only when oszlopokszama is 0, so later calls reuse the layout the first
        /// call built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void vsafaanallistareszletes(TPDFReport PDFReport, ObservableCollection<vsafaanalclass> observable, Listaparams par, vsafaanalclass aktsor)
        {
            // The filter runs over the whole collection, so aktsor itself is printed too whenever
            // it is in observable.
            var allobservable = (from x in observable where x.s35.Equals(aktsor.s35) select x).ToList();
            if (PDFReport.r[2].oszlopokszama == 0)
            {
                PDFReport.r[2].fejfontsize = 8;
                PDFReport.r[2].fontsize = 8;
                PDFReport.r[2].fejfontstyle = (int)TPDFReport.EnumfontStyle.regular;
                PDFReport.r[2].fontstyle = (int)TPDFReport.EnumfontStyle.regular;
                PDFReport.r[2].balmargo = 0;
                PDFReport.r[2].tablaszelesseg = 100;
                // The nine widths are 2 + 8 + 18 + 28 + 2 + 12 + 6 + 12 + 12, which adds up to
                // 100.
                PDFReport.r[2].oszlopokszama = 9;
                PDFReport.r[2].fejlecadat[0] = "";
                PDFReport.r[2].szelesseg[0] = 2;
                PDFReport.r[2].fejlecadat[1] = "Adósz";
                PDFReport.r[2].szelesseg[1] = 8;
                PDFReport.r[2].fejlecadat[2] = "Vevő neve";
                PDFReport.r[2].szelesseg[2] = 18;
                PDFReport.r[2].fejlecadat[3] = "Számla azon.";
                PDFReport.r[2].szelesseg[3] = 28;
                PDFReport.r[2].fejlecadat[4] = "";
                PDFReport.r[2].szelesseg[4] = 2;
                PDFReport.r[2].fejlecadat[5] = "Nettó";
                PDFReport.r[2].szelesseg[5] = 12;
                PDFReport.r[2].fejlecadat[6] = "Szorzó";
                PDFReport.r[2].szelesseg[6] = 6;
                PDFReport.r[2].fejlecadat[7] = "Bruttó";
                PDFReport.r[2].szelesseg[7] = 12;
                PDFReport.r[2].fejlecadat[8] = "Balap";
                PDFReport.r[2].szelesseg[8] = 12;
                PDFReport.r[2].igazitas[5] = (int)TPDFReport.Enumalign.aright;
                PDFReport.r[2].igazitas[6] = (int)TPDFReport.Enumalign.aright;
                PDFReport.r[2].igazitas[7] = (int)TPDFReport.Enumalign.aright;
                PDFReport.r[2].igazitas[8] = (int)TPDFReport.Enumalign.aright;
            }

            // pipavan is true for the first drawn row only and is passed as TablazatSorRajzol's
            // second argument. Every later row in the group gets false.
            bool pipavan = true;
            foreach (var item in allobservable)
            {
                // A "*" marks rows with valap 1, and the sign column shows "+" when elojel is 1.
                PDFReport.r[2].adat[0] = item.valap == 1 ? "*" : string.Empty;
                PDFReport.r[2].adat[1] = item.s35;
                PDFReport.r[2].adat[2] = item.nev;
                PDFReport.r[2].adat[3] = item.azonosito;
                PDFReport.r[2].adat[4] = item.elojel == 1 ? "+" : "-";
                PDFReport.r[2].adat[5] = string.Format(prgvar.numformat, item.alap);
                PDFReport.r[2].adat[6] = string.Format(prgvar.numformat, item.s55);
                PDFReport.r[2].adat[7] = string.Format(prgvar.numformat, item.s70);
                // Balap is alap plus s70; alap 1000 and s70 270 give 1270.
                PDFReport.r[2].adat[8] = string.Format(prgvar.numformat, item.alap + item.s70);
                PDFReport.TablazatSorRajzol(2, pipavan);
                pipavan = false;
            }

            // Each tax-number group ends with a full-width line from 0 to 100 and a Soremeles(2)
            // call.
            PDFReport.Vonalrajzol(0, 100);
            PDFReport.Soremeles(2);
        }
    }
}
