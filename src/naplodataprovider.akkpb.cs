/*
 * Reads and maintains akkpb records of the partial naplodataprovider class through the Entity
 * Framework context kontirdataEntities, and looks up one afa value from afatip. The single-record
 * readers use the context passed in, or the shared wkdc field when that is null; GetAllAkk and
 * Akkpblista open a fresh context from ConnString. AkkpbMuv inserts, updates or deletes through
 * the shared wkdc, so its changes are saved together with anything else pending on that context.
 * Akkpblista runs the query text from AkkpbListasqlosszeallit, then, inside a progress dialog,
 * writes each row to a PDF table or a CSV file, with columns chosen by par.tipus, and finally
 * saves that file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Windows;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Returns the afa of the first afatip row whose afatipid matches, or the type's default
        /// when none matches; any exception also yields 0, so a caller cannot tell a zero rate, a
        /// missing row and a failed query apart.
        /// </summary>
        public decimal EgyAfakulcskiolvas(kontirdataEntities _wkdcx, int afatipid)
        {
            // A null argument falls back to the shared instance context, so callers inside a
            // larger unit of work can pass their own context.
            kontirdataEntities wkdc = _wkdcx ?? this.wkdc;
            try
            {
                return wkdc.afatip.Where(x => x.afatipid == afatipid).Select(x => x.afa).FirstOrDefault();
            }
            catch
            {
                return 0;
            }
        }

        //Akkpb alaprutinok
        public List<akkpb> GetAllAkk(short iid, short tipus)
        {
            // A new context is built on every call and the list is fully materialized with ToList
            // before returning, so the caller gets detached data that is unaffected by later
            // changes on wkdc.
            kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
            return _wkdc.akkpb.Where(x => ((int)x.idoszak_azonosito) == iid && ((int)x.tipus) == tipus).OrderBy(x => x.akkpbid).ToList();
        }

        public akkpb EgyAkkadatKiolvas(kontirdataEntities _wkdc, int iid, short tipus, string akkpbid)
        {
            kontirdataEntities wkdc = _wkdc ?? this.wkdc;
            // Period, type and id together identify one record; FirstOrDefault gives null when
            // nothing matches.
            return wkdc.akkpb.Where(x => ((int)x.idoszak_azonosito) == iid && ((int)x.tipus) == tipus && x.akkpbid == akkpbid).FirstOrDefault();
        }

        /// <summary>
        /// newormodi selects the operation: 0 adds adat, 1 copies its fields onto every stored row
        /// with the same period, type and id, 2 deletes those rows; any other value changes
        /// nothing, and SaveChanges then only flushes what is already pending on wkdc. Returns
        /// false on any exception.
        /// </summary>
        public bool AkkpbMuv(akkpb adat, short newormodi)
        {
            try
            {
                // Empty strings are stored as null, so a blank field and an unset field look the
                // same in the database; this runs before every mode, including delete.
                adat.akkpbmegj = string.IsNullOrEmpty(adat.akkpbmegj) ? null : adat.akkpbmegj;
                adat.akkpbmegnevezes = string.IsNullOrEmpty(adat.akkpbmegnevezes) ? null : adat.akkpbmegnevezes;
                adat.akkfksz = string.IsNullOrEmpty(adat.akkfksz) ? null : adat.akkfksz;
                adat.akkpbafa = string.IsNullOrEmpty(adat.akkpbafa) ? null : adat.akkpbafa;
                adat.akkpbell = string.IsNullOrEmpty(adat.akkpbell) ? null : adat.akkpbell;
                adat.gyujto_kod = string.IsNullOrEmpty(adat.gyujto_kod) ? null : adat.gyujto_kod;
                if (newormodi == 0)
                {
                    wkdc.akkpb.Add(adat);
                }
                if (newormodi == 1)
                {
                    // Enumerating the query loads and tracks the matching rows, so the assignments
                    // below become UPDATEs at SaveChanges; adat itself is never attached in this
                    // mode.
                    IQueryable<akkpb> _qqqx=wkdc.akkpb.Where(x => ((int)x.idoszak_azonosito) == ((int)adat.idoszak_azonosito) && ((int)x.tipus) == ((int)adat.tipus) && x.akkpbid==adat.akkpbid);
                    foreach (akkpb aa in _qqqx)
                    {
                        // Only these seven fields are copied; the key fields period, type and id
                        // are the match criteria and stay unchanged.
                        aa.akkfksz = adat.akkfksz;
                        aa.akkpbafa = adat.akkpbafa;
                        aa.akkpbell = adat.akkpbell;
                        aa.akkpbkjell = adat.akkpbkjell;
                        aa.akkpbmegj = adat.akkpbmegj;
                        aa.akkpbmegnevezes = adat.akkpbmegnevezes;
                        aa.gyujto_kod = adat.gyujto_kod;
                    }
                }
                if (newormodi == 2)
                {
                    // All rows matching the key are removed, so duplicate keys would all be
                    // deleted in one call; no match means nothing is deleted and the call still
                    // returns true.
                    IQueryable<akkpb> _qqqx= wkdc.akkpb.Where(x => ((int)x.idoszak_azonosito) == ((int)adat.idoszak_azonosito) && ((int)x.tipus) == ((int)adat.tipus) && x.akkpbid == adat.akkpbid);
                    foreach (akkpb aa in _qqqx)
                    {
                        wkdc.akkpb.Remove(aa);
                    }
                }
                // One SaveChanges covers all three modes; the return value reflects only whether
                // it and the steps before it threw.
                wkdc.SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The parameter is not read; the text is constant and expects its two values to be
        /// supplied by the caller in the order tipus, then period.
        /// </summary>
        public string AkkpbListasqlosszeallit(Listaparams par)
        {
            string retstr=string.Empty;
            // Every column of akkpb is selected, as SqlQuery needs each mapped property of the
            // entity. @p0 and @p1 are the names EF gives the SqlQuery arguments in order.
            retstr += "select akkpb.* from akkpb as akkpb where akkpb.tipus=@p0 and akkpb.idoszak_azonosito=@p1 order by akkpb.akkpbid";
            return retstr;
        }

        /// <summary>
        /// Builds a PDF or CSV list of all akkpb rows of par.tipus in par.idoszak_azonosito.
        /// Returns true only if the rows were written without error and the user did not cancel;
        /// any exception gives false.
        /// </summary>
        public bool Akkpblista(ref Listaparams parx)
        {
            try
            {
                Listaparams par = parx;
                // Set from the worker lambda when the user cancels; read after the dialog to turn
                // the result false.
                bool bbreak = false;
                kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
                int ruserid = Convert.ToInt32(naplodotnet.prgvar.Aktuseradat.kruserid);
                // Never changed below, so the result depends only on bbreak, the dialog error and
                // exceptions.
                bool boutput = true;
                string idoszakstr = GetIdoszakParam(parx.idoszak_azonosito);
                // The report object is created for every output type, because the Excel branch and
                // the row loop also refer to it.
                TPDFReport PDFReport = new TPDFReport(naplodotnet.strproc.PdfDllPath(), false);
                if (par.output == (int)RiportOutput.ToPDF)
                {
                    // Fills the page headers and assigns the output file name, which is then
                    // passed back through par.pdffilename.
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, idoszakstr);
                    par.pdffilename = PDFReport.fname;
                    int fontsizeselected = 0;
                    // pdfoldaltip 0 selects 8-point text for table 1, any other value 9-point.
                    if (par.pdfoldaltip == 0)
                    {
                        fontsizeselected = 8;
                    }
                    else
                    {
                        fontsizeselected = 9;
                    }
                    PDFReport.r[1].fontsize = fontsizeselected;
                    PDFReport.r[1].fontstyle = 0;
                    PDFReport.r[1].balmargo = 0.0;
                    // Table 1 gets a column count, header texts and widths per type; the header
                    // order must match the order in which the row loop adds values, and type 3
                    // defines no columns, so it yields an empty table.
                    switch (par.tipus)
                    {
                        case 0:
                        case 1:
                            PDFReport.r[1].oszlopokszama = 6;
                            PDFReport.r[1].fejlecadat[0] = "Azonosítószám";
                            PDFReport.r[1].szelesseg[0] = 10;
                            PDFReport.r[1].fejlecadat[1] = "Áfa";
                            PDFReport.r[1].szelesseg[1] = 5;
                            PDFReport.r[1].fejlecadat[2] = "Fő főkönyvi számla";
                            PDFReport.r[1].szelesseg[2] = 15;
                            PDFReport.r[1].fejlecadat[3] = "Előleg főkönyvi számla";
                            PDFReport.r[1].szelesseg[3] = 15;
                            PDFReport.r[1].fejlecadat[4] = "Kapcsolt fő fk. sz.";
                            PDFReport.r[1].szelesseg[4] = 20;
                            PDFReport.r[1].fejlecadat[5] = "Gyűjtő kód";
                            PDFReport.r[1].szelesseg[5] = 20;
                            break;
                        case 2:
                        case 10:
                            PDFReport.r[1].oszlopokszama = 7;
                            PDFReport.r[1].fejlecadat[0] = "Azonosítószám";
                            PDFReport.r[1].szelesseg[0] = 14;
                            PDFReport.r[1].fejlecadat[1] = "Áfa";
                            PDFReport.r[1].szelesseg[1] = 10;
                            PDFReport.r[1].fejlecadat[2] = "Kapcsolt sz.";
                            PDFReport.r[1].szelesseg[2] = 10;
                            PDFReport.r[1].fejlecadat[3] = "Fő főkönyvi számla";
                            PDFReport.r[1].szelesseg[3] = 10;
                            PDFReport.r[1].fejlecadat[4] = "Kapcsolt fő fk. sz.";
                            PDFReport.r[1].szelesseg[4] = 10;
                            PDFReport.r[1].fejlecadat[5] = "Gyűjtő kód";
                            PDFReport.r[1].szelesseg[5] = 23;
                            PDFReport.r[1].fejlecadat[6] = "Megjegyzés";
                            PDFReport.r[1].szelesseg[6] = 23;
                            break;
                        case 4:
                            PDFReport.r[1].oszlopokszama = 5;
                            PDFReport.r[1].fejlecadat[0] = "Azonosítószám";
                            PDFReport.r[1].szelesseg[0] = 15;
                            PDFReport.r[1].fejlecadat[1] = "Kapcsolt sz.";
                            PDFReport.r[1].szelesseg[1] = 15;
                            PDFReport.r[1].fejlecadat[2] = "Kapcsolt fő fk. sz.";
                            PDFReport.r[1].szelesseg[2] = 15;
                            PDFReport.r[1].fejlecadat[3] = "Gyűjtő kód";
                            PDFReport.r[1].szelesseg[3] = 20;
                            PDFReport.r[1].fejlecadat[4] = "Megjegyzés";
                            PDFReport.r[1].szelesseg[4] = 35;
                            break;
                        case 3:
                            break;
                    }
                    // Width of the whole table; the per-column widths above are given relative to
                    // this.
                    PDFReport.r[1].tablaszelesseg = 100.0;

                }
                // Created for both outputs, but written to only when par.output is ToExcel.
                csvcreate csv = new csvcreate();
                csv.Listakod = par.listakod;
                if (par.output == (int)RiportOutput.ToExcel)
                {
                    // For CSV output the file name also goes into pdffilename, so callers read the
                    // output path from the same field either way.
                    par.pdffilename = csv.filename;
                    // Header cells are numbered from 1, and i++ gives each title the next column,
                    // matching the fixed column numbers used for the data rows.
                    short i = 1;
                    switch (par.tipus)
                    {
                        case 0:
                        case 1:
                            csv.Cellamodi(i++, "Azonosítószám", csvCellState.texString);
                            csv.Cellamodi(i++, "Áfa", csvCellState.texString);
                            csv.Cellamodi(i++, "Fő főkönyvi számla", csvCellState.texString);
                            csv.Cellamodi(i++, "Előleg főkönyvi számla", csvCellState.texString);
                            csv.Cellamodi(i++, "Kapcsolt fő fk. sz.", csvCellState.texString);
                            csv.Cellamodi(i++, "Gyűjtő kód", csvCellState.texString);
                            break;
                        case 2:
                        case 10:
                            PDFReport.r[1].fejlecadat[0] = "Azonosítószám";
                            PDFReport.r[1].fejlecadat[1] = "Áfa";
                            PDFReport.r[1].fejlecadat[2] = "Kapcsolt sz.";
                            PDFReport.r[1].fejlecadat[3] = "Fő főkönyvi számla";
                            PDFReport.r[1].fejlecadat[4] = "Kapcsolt fő fk. sz.";
                            PDFReport.r[1].fejlecadat[5] = "Gyűjtő kód";
                            PDFReport.r[1].fejlecadat[6] = "Megjegyzés";
                            csv.Cellamodi(i++, "Azonosítószám", csvCellState.texString);
                            csv.Cellamodi(i++, "Áfa", csvCellState.texString);
                            csv.Cellamodi(i++, "Kapcsolt sz.", csvCellState.texString);
                            csv.Cellamodi(i++, "Fő főkönyvi számla", csvCellState.texString);
                            csv.Cellamodi(i++, "Kapcsolt fő fk. sz.", csvCellState.texString);
                            csv.Cellamodi(i++, "Gyűjtő kód", csvCellState.texString);
                            csv.Cellamodi(i++, "Megjegyzés", csvCellState.texString);
                            break;
                        case 4:
                            csv.Cellamodi(i++, "Azonosítószám", csvCellState.texString);
                            csv.Cellamodi(i++, "Kapcsolt sz.", csvCellState.texString);
                            csv.Cellamodi(i++, "Kapcsolt fő fk. sz.", csvCellState.texString);
                            csv.Cellamodi(i++, "Gyűjtő kód", csvCellState.texString);
                            csv.Cellamodi(i++, "Megjegyzés", csvCellState.texString);
                            break;
                        case 3:
                            break;
                    }
                    // Emits the header row, after which Cellamodi calls fill the next row.
                    csv.Write(true);

                }
                string sqlstr = AkkpbListasqlosszeallit(par);
                bool b1 = true;

                // The arguments bind to @p0 and @p1 in order, so tipus
                // must come before idoszak_azonosito, as in the WHERE clause of the query text.
                IEnumerable<akkpb> somedata = _wkdc.Database.SqlQuery<akkpb>(sqlstr, par.tipus,par.idoszak_azonosito);
                // SqlQuery is lazy; building the collection runs the query and loads all rows
                // before the dialog starts, so jx is the final row count.
                ObservableCollection<akkpb> observable = new ObservableCollection<akkpb>(somedata);
                int jx = observable.Count();
                // The lambda runs while the progress dialog is shown and may be cancelled; bbreak
                // and the report objects are shared with it by closure.
                ProgressDialogResult result = ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, "Adatok feltöltése",
                    (bw, we) =>
                    {
                        for (int i = 0; i < jx; i++)
                        {
                            // Cancellation is checked before each row, so rows written before it
                            // stay in the output, and the file is still finalized and saved below.
                            if (bw.CancellationPending == true)
                            {
                                bbreak = true;
                                we.Cancel = true;
                                break;
                            }

                            string idstr = string.Empty;
                            string kapcszstr = string.Empty;
                            string ostnevstr = string.Empty;
                            string tussznev = string.Empty;
                            // The percentage is computed only on every twentieth row and the other
                            // rows report the literal 0%; for jx = 50 and i = 20, 100.0 / 50 * 20
                            // = 40 gives "40%".
                            string megistr ="0%";
                            if ((i%20)==0)
                            {
                                double ddx = (double)(((double)100.0/jx)*i);
                                megistr = Convert.ToInt32(ddx).ToString() + "%";
                            }
                            // The counter shows i + 1, so the first row reads "Feltöltés 1/50-0%".
                            bw.ReportProgress(0, new[] { "Akkpb(k)", string.Format("Feltöltés {0}/{1}-{2}", i + 1, jx,megistr) });

                            // A fresh one-row collection per record, so each TablaSorokKiir call
                            // writes exactly one table line.
                            ObservableCollection<List<object>> valatombemaz;
                            valatombemaz = new ObservableCollection<List<object>>();
                            if (par.output == (int)RiportOutput.ToPDF)
                            {
                                List<object> valatomb = new List<object>();

                                // Null text fields become empty strings, and values are added in
                                // the same column order as the table 1 headers for each type.
                                switch (par.tipus)
                                {
                                    case 0:
                                    case 1:
                                        valatomb.Add(observable[i].akkpbid.ToString());
                                        valatomb.Add(observable[i].akkpbafa ?? string.Empty);
                                        valatomb.Add(observable[i].akkfksz ?? string.Empty);
                                        valatomb.Add(observable[i].akkpbell ?? string.Empty);
                                        valatomb.Add(observable[i].akkpbkjell ?? string.Empty);
                                        valatomb.Add(observable[i].gyujto_kod ?? string.Empty);
                                        break;
                                    case 2:
                                    case 10:
                                        valatomb.Add(observable[i].akkpbid.ToString());
                                        valatomb.Add(observable[i].akkpbafa ?? string.Empty);
                                        valatomb.Add(observable[i].akkpbkjell ?? string.Empty);
                                        valatomb.Add(observable[i].akkfksz ?? string.Empty);
                                        valatomb.Add(observable[i].akkpbell ?? string.Empty);
                                        valatomb.Add(observable[i].gyujto_kod ?? string.Empty);
                                        valatomb.Add(observable[i].akkpbmegj ?? string.Empty);
                                        break;
                                    case 4:
                                        valatomb.Add(observable[i].akkpbid.ToString());
                                        valatomb.Add(observable[i].akkpbkjell ?? string.Empty);
                                        valatomb.Add(observable[i].akkpbell ?? string.Empty);
                                        valatomb.Add(observable[i].gyujto_kod ?? string.Empty);
                                        valatomb.Add(observable[i].akkpbmegj ?? string.Empty);
                                        break;
                                    case 3:
                                        break;
                                }
                                // Type 3 adds no values, so no line is written for it.
                                if (valatomb.Count > 0)
                                    valatombemaz.Add(valatomb);
                                if (valatombemaz.Count > 0)
                                    PDFReport.TablaSorokKiir(1, valatombemaz);
                            }
                            if (par.output == (int)RiportOutput.ToExcel)
                            {
                                switch (par.tipus)
                                {
                                    case 0:
                                    case 1:
                                        csv.Cellamodi(1, observable[i].akkpbid.ToString(), csvCellState.texString);
                                        // Only for types 0 and 1 is the Áfa column written with a
                                        // numeric cell state; every other cell is text.
                                        csv.Cellamodi(2, observable[i].akkpbafa ?? string.Empty, csvCellState.texNumber4);
                                        csv.Cellamodi(3, observable[i].akkfksz ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(4, observable[i].akkpbell ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(5, observable[i].akkpbkjell ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(6, observable[i].gyujto_kod ?? string.Empty, csvCellState.texString);
                                        break;
                                    case 2:
                                    case 10:
                                        csv.Cellamodi(1, observable[i].akkpbid.ToString(), csvCellState.texString);
                                        csv.Cellamodi(2, observable[i].akkpbafa ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(3, observable[i].akkpbkjell ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(4, observable[i].akkfksz ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(5, observable[i].akkpbell ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(6, observable[i].gyujto_kod ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(7, observable[i].akkpbmegj ?? string.Empty, csvCellState.texString);
                                        break;
                                    case 4:
                                        csv.Cellamodi(1, observable[i].akkpbid.ToString(), csvCellState.texString);
                                        csv.Cellamodi(2, observable[i].akkpbkjell ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(3, observable[i].akkpbell ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(4, observable[i].gyujto_kod ?? string.Empty, csvCellState.texString);
                                        csv.Cellamodi(5, observable[i].akkpbmegj ?? string.Empty, csvCellState.texString);
                                        break;
                                    case 3:
                                        break;
                                }
                                // Writes the filled row, including for type 3, where no cell is
                                // set for this record.
                                csv.Write(true);
                            }
                        }
                    }, new ProgressDialogSettings(true, true, false));
                // An error raised in the worker returns false before the file is finalized or
                // saved.
                if (result.Error != null)
                {
                    return false;
                }
                if (par.output == (int)RiportOutput.ToPDF)
                {
                    // Finalization runs after all rows, whether the loop finished or was
                    // cancelled.
                    PDFReport.Vonalrajzol(0.0, 100.0);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    // A one-byte buffer is passed by ref to pdfSave, which may replace it; its
                    // content is not used afterwards.
                    byte[] pdfByteArray = new byte[1] { 0 };
                    PDFReport.pdfSave(ref pdfByteArray);
                }
                if (par.output == (int)RiportOutput.ToExcel)
                {
                    // The CSV file is written out only here, after all rows have been added.
                    csv.Save();
                }
                // A cancelled run still produces a saved file but returns false.
                return boutput && bbreak != true;
            }
            catch
            {
                // Any exception, including one from query execution or the report library, becomes
                // false with no further detail.
                return false;
            }
        }
    }
}
