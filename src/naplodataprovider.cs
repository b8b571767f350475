/*
 * Loads and saves data through the kontirdataEntities context and builds one list report from it.
 * The constructor creates a shared context in wkdc. It uses prgvar.EFConnectionString, or a
 * fallback string when that is empty. Small IsNull helpers turn blank strings and
 * DateTime.MinValue into null or today. The other methods read and write the company profile in
 * krceg and the per-user list settings in listaparam. Alaplista runs a query built by
 * AkkpbListasqlosszeallit and writes its rows to a TPDFReport or a csvcreate inside a progress
 * dialog. Overloads that take _wkdc work on the caller's context instead of the shared one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.Runtime.CompilerServices;
using naplodotnet.ProgressDialog;
using Ionic.Zip;
using System.Data.SqlClient;
using System.Collections.ObjectModel;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Shared context built once in the constructor; every member here that has no context of
        /// its own uses it.
        /// </summary>
        public kontirdataEntities wkdc;
        /// <summary>
        /// Copied from prgvar at construction; Alaplista opens its own context with it. Unlike
        /// wkdc, this copy gets no fallback when it is empty.
        /// </summary>
        string ConnString;
        /// <summary>
        /// Filled in the constructor from iAGT7PZUW lookups and not read anywhere in this file.
        /// </summary>
        public string MN, HN, VN, DL;

        /// <summary>
        /// The connection string comes from prgvar.EFConnectionString when it is non-empty;
        /// otherwise the ConnDef string fetched below is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public naplodataprovider()
        {
            wkdc = null;

            ConnString = prgvar.EFConnectionString;

            MN=fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(50134);
            HN=fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(50156);
            VN=fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(50182);
            DL=fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(50212);
            string ConnDef=fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(50222);
            // wkdc was set to null just above, so this condition always holds and the constructor
            // always creates the context.
            if (wkdc == null)
                wkdc = new kontirdataEntities(!string.IsNullOrEmpty(prgvar.EFConnectionString) ? prgvar.EFConnectionString : ConnDef);

        }
        /// <summary>
        /// Maps null, empty or whitespace-only text to null: "  " gives null and "abc" gives "abc".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string IsNull(string s)
        {
            return string.IsNullOrWhiteSpace(s)?null:s;
        }

        /// <summary>
        /// The nullable overload treats DateTime.MinValue like null, so an unset date is stored as
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime? IsNull(DateTime? s)
        {
            return (s==null || s== DateTime.MinValue) ? null : s;
        }
        /// <summary>
        /// For a non-nullable date, DateTime.MinValue is replaced by DateTime.Today; any other
        /// value is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime IsNull(DateTime s)
        {
            return s == DateTime.MinValue ? DateTime.Today : s;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<string> GetTablabanattributumkiveveegy(kontirdataEntities _wkdc, string attr, string kiveve)
        {
            // A non-null _wkdc wins; otherwise the shared context runs the query.
            kontirdataEntities wkdc = _wkdc != null ? _wkdc : this.wkdc;
            string SQLst = "";
            // The command text comes from iAGT7PZUW; attr and kiveve are bound to it positionally,
            // in that order.
            SQLst = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(50776);
            // Each row must map to one string column; all rows are materialised into the list.
            return wkdc.Database.SqlQuery<string>(SQLst, new object[] { attr, kiveve }).ToList();
        }

        /// <summary>
        /// _wkdc must not be null here, because this method has no fallback to the shared context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool TableExist(kontirdataEntities _wkdc, string tablename)
        {
            // The table name is concatenated between two fetched text fragments and must yield at
            // most one int row. SingleOrDefault gives 0 when there are no rows and throws when
            // there is more than one.
            int lid = Convert.ToInt32(_wkdc.Database.SqlQuery<int>(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51176) + tablename + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51280), new object[] { }).SingleOrDefault());
            // Only an exact result of 1 counts as existing.
            return (lid == 1);

        }

        /// <summary>
        /// Reads the company profile through the shared context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCegadatok()
        {
            string profile = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51336);
            // Every krceg row is visited and the last one wins. With several rows and no ordering,
            // the result depends on the order the database returns.
            foreach (string i in from cc in wkdc.krceg
                      select cc.profile)
            {
                profile = i;
            }
            // No rows, or a blank last profile, both fall back to the default string.
            if (String.IsNullOrWhiteSpace(profile)) profile = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51336);
            return profile;
        }
        /// <summary>
        /// Same lookup as the overload above, but against the caller's context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCegadatok(kontirdataEntities _wkdc)
        {
            string profile = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51336);
            foreach (string i in from cc in _wkdc.krceg
                                 select cc.profile)
            {
                profile = i;
            }
            if (String.IsNullOrWhiteSpace(profile)) profile = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51336);
            return profile;
        }

        /// <summary>
        /// Writes the same profile to every krceg row and saves it through the shared context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveCegParam(string profile)
        {
            try
            {
                foreach (krceg I in wkdc.krceg.Select(p => p))
                {
                    I.profile = profile;
                }
                // One SaveChanges call persists all the modified rows together.
                wkdc.SaveChanges();
                return true;
            }
            catch
            {
                // Any exception, from loading the rows or from saving them, is reported only as
                // false.
                return false;
            }
        }
        /// <summary>
        /// This overload only assigns the profile on the tracked entities; the caller must call
        /// SaveChanges on _wkdc to persist them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveCegParam(kontirdataEntities _wkdc,string profile)
        {
            try
            {
                foreach (krceg I in _wkdc.krceg.Select(p => p))
                {
                    I.profile = profile;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Uses a short-lived context so the read does not depend on the shared wkdc.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetListaParam(int listakod)
        {

            string param = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51336);
            using (kontirdataEntities wkdc = new kontirdataEntities(prgvar.EFConnectionString))
            {
                // Matches on both the list code and the current user's kruserid and takes the
                // first match. A missing row, or a null param, gives the default string.
                param = (from cc in wkdc.listaparam
                           where cc.listakod == listakod && cc.kruserid == prgvar.Aktuseradat.kruserid
                           select cc.param).FirstOrDefault() ?? fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51336);
            }
            return param;
        }
        /// <summary>
        /// An upsert keyed by list code and current user. When no param is given, "&lt;params/&gt;"
        /// is stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetListaParam(int _listakod, string _param = "<params/>")
        {
            using (kontirdataEntities wkdc = new kontirdataEntities(prgvar.EFConnectionString))
            {
                var results = from cc in wkdc.listaparam
                              where cc.listakod == _listakod && cc.kruserid == prgvar.Aktuseradat.kruserid
                                 select cc;
                // Count() runs as its own query before the rows are enumerated.
                if (results.Count() > 0)
                {
                    // Every duplicate row for the same key gets the new value, not just one.
                    foreach (listaparam l in results)
                    {
                        l.param = _param;
                    }
                }
                else
                {
                    // A row is inserted only when none matched.
                    wkdc.listaparam.Add(new listaparam { param = _param, listakod = _listakod, kruserid = prgvar.Aktuseradat.kruserid });
                }
                wkdc.SaveChanges();
            }
        }

        /// <summary>
        /// Builds one report: output 0 writes a PDF through TPDFReport and output 1 writes a CSV
        /// file. Returns false when the user cancels or anything throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Alaplista(ref Listaparams parx)
        {
            try
            {
                Listaparams par = parx;
                bool bbreak = false;
                // A separate context from ConnString serves the header filling and the main query.
                kontirdataEntities wkdc = new kontirdataEntities(ConnString);
                int akkretipusid=Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                byte pdfoldaltip;

                bool ok = true;


                // The period parameter text is looked up once and passed to the PDF header filler.
                string ido_azonostipus = GetIdoszakParam((int)parx.idoszak_azonosito);
                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);
                if (par.output == 0)
                {
                    // The headers are filled before fname is read, so pdffilename gets the
                    // report's file name.
                    pdflistafejlecekkitolt(wkdc, ref PDFReport, par, ido_azonostipus);
                    par.pdffilename = PDFReport.fname;
                    pdfoldaltip = (byte)par.pdfoldaltip;
                    // Page type 0 uses font size 8; any other value uses 9.
                    byte ofs = 8;
                    if (pdfoldaltip == 0)
                    {
                        ofs = 8;
                    }
                    else
                    {
                        ofs = 9;
                    }
                    PDFReport.r[1].fontsize = ofs;
                    PDFReport.r[1].fontstyle = 0;
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].tablaszelesseg = 100;
                }
                // The CSV writer is created for both outputs but only written to when output is 1.
                csvcreate csv = new csvcreate();
                csv.Listakod = par.listakod;
                if (par.output == 1)
                {
                    par.pdffilename = csv.filename;
                    // j starts at 1 and is post-incremented, so the six header cells go to columns
                    // 1 to 6.
                    short j = 1;
                    csv.Cellamodi(j++, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51358), csvCellState.texString);
                    csv.Cellamodi(j++, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51398), csvCellState.texString);
                    csv.Cellamodi(j++, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51418), csvCellState.texString);
                    csv.Cellamodi(j++, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51444), csvCellState.texString);
                    csv.Cellamodi(j++, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51470), csvCellState.texString);
                    csv.Cellamodi(j++, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(49350), csvCellState.texString);
                    // Writes the header line before any data rows.
                    csv.Write(true);
                }
                string sqlosszeallit = AkkpbListasqlosszeallit(par);
                bool b1 = true;
                // tipus and idoszak_azonosito are bound positionally to the generated SQL, and
                // each row maps to akkpb.
                var retval = wkdc.Database.SqlQuery<akkpb>(sqlosszeallit, new object[] { par.tipus, par.idoszak_azonosito });
                int jx = 0;
                // The rows are materialised here so their count is known before the loop; jx is
                // the progress divisor.
                ObservableCollection<akkpb> observable = new ObservableCollection<akkpb>(retval);
                jx = observable.Count();

                // The lambda runs under the progress dialog. bw reports progress and exposes
                // cancellation, and we carries the Cancel flag back to the dialog.
                ProgressDialogResult result = ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51494), (bw, we) =>
                {
                    int cx = 0;
                    int sorok = 0, oldaldb = 0;
                    b1 = true;
                    // The widths are set only for page types 0 and 1, with eight entries for
                    // columns 0 to 7. Any other type leaves them null.
                    short[] listaszelesseg = null;
                    bool exc = false, nyitasrc = false;
                    bw.ReportProgress(10, fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51274));
                    if (par.output == 0)
                    {
                        PDFReport.r[1].van_listavonal = true;
                        PDFReport.r[1].listavonalleft = 0;
                        PDFReport.r[1].listavonalright = 0;
                        PDFReport.r[1].listavonaltop = null;
                        PDFReport.r[1].listavonaltop = null;
                        PDFReport.r[1].listavonalvastag = 1;
                        if (par.pdfoldaltip == 1)
                        {
                            listaszelesseg = new short[] { 1050, 50, 200, 200, 300, 100, 100, 100 };
                        }
                        if (par.pdfoldaltip == 0)
                        {
                            listaszelesseg = new short[] { 600, 30, 100, 100, 200, 60, 60, 50 };
                        }
                    }

                    // Each record becomes one CSV line, or one or two PDF table rows.
                    foreach (akkpb periodus in observable)
                    {
                        cx++;
                        // On cancel, the loop stops and bbreak makes the method return false; rows
                        // already written stay in the output.
                        if (bw.CancellationPending)
                        {
                            we.Cancel = true;
                            bw.ReportProgress(0, string.Concat(fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51352), " -- ", periodus.nevu));
                            exc = true;
                            bbreak = true;
                            break;
                        }
                        else
                        {
                            if (par.output == 1)
                            {
                                csv.WriteFromDResultSet(periodus);
                                csv.Write(true);

                            }
                            else if (par.output == 0)
                            {
                                // kellujsor marks a row that needs an extra printed line. Columns
                                // are checked from the last one down.
                                bool kellujsor = false;
                                sorok = sorok + 1;
                                if (PDFReport.r.Count() > 1)
                                {
                                    if (PDFReport.r[1].tablafn.fonts.Count > 1)
                                    {
                                        var v = PDFReport.r[1].GetBspawLastIndex();
                                        int colx = 0;
                                        int maxi = PDFReport.r[1].tablafn.fonts[PDFReport.r[1].tablafn.fonts.Count - 1].Count;
                                        int maxj = v.x;
                                        // When the report is close to the page bottom, 20 is taken
                                        // off the column limit.
                                        if (PDFReport.closer(PDFReport.r[1].PdfPageY))
                                        {
                                            maxj -= 20;
                                        }
                                        if (maxi >= maxj)
                                        {
                                            maxi = maxj;
                                        }
                                        if (maxi >0)
                                        {
                                            for (int i = maxi; i > 0; i--)
                                            {
                                                // Estimated column extent: StrLength*256 plus
                                                // Maxwidth. For example, a value of 1 with a width
                                                // of 300 gives 556.
                                                colx = PDFReport.r[1].tablafn.fonts[PDFReport.r[1].tablafn.fonts.Count - 1].StrLength(i - 1) * 256 +
                                                        (PDFReport.r[1].tablafn.fonts[PDFReport.r[1].tablafn.fonts.Count - 1].Maxwidth(i - 1));
                                                // With PdfPageX 800 and v.bal 100, 800-100-556=144,
                                                // which is below 250, so a new line is needed.
                                                if (PDFReport.r[1].PdfPageX - v.bal - colx < 250)
                                                {
                                                    kellujsor = true;
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }
                                // Line accounting: every record counts 1, and a wrapped record
                                // with free places (szabad>0) counts one more.
                                if (periodus.szabad > 0 && kellujsor)
                                {
                                    sorok = sorok + 1;
                                }
                                // Once more than 10 lines are used, a wrapped record adds 2 more
                                // when it prints a second row and 1 more otherwise.
                                if (kellujsor)
                                {
                                    if (periodus.szabad >0)
                                    {
                                        if (sorok >10) sorok += 2;
                                    }
                                    else
                                    {
                                        if (sorok > 10) sorok += 1;
                                    }

                                }
                                // Lines per page: PdfPageY/11 minus 13 in integer arithmetic, so
                                // PdfPageY 842 gives 76-13=63.
                                oldaldb = (int)(prgvar.PdfPageY / 11) - 13;
                                // On overflow the counter resets, a new page starts at y 40, and
                                // the table is rebuilt with its header redrawn.
                                if (sorok > oldaldb)
                                {
                                    sorok = 0;
                                    PDFReport.r[1].mjy = -100000;
                                    PDFReport.r[1].MarginRight = 0;
                                    PDFReport.Ujoldal();
                                    PDFReport.r[1].y = 40;
                                    PDFReport.r[1].michx = true;
                                    PDFReport.r[1].legyentablazat();
                                    PDFReport.r[1].michx = false;
                                    PDFReport.r[1].tablafn.vancime = false;
                                    PDFReport.r[1].tablafn.col = 0;
                                    PDFReport.r[1].tablafn.row = 0;
                                    // Numbering and column widths are set up on the first page
                                    // break only; later breaks also copy the widths into measures.
                                    if (!nyitasrc)
                                    {
                                        nyitasrc = true;
                                        PDFReport.MibenRendSzama = 0;
                                        PDFReport.MibenRendJSzama = 1;
                                        PDFReport.r[1].sornyitas = 0;
                                        PDFReport.r[1].minx = 0;
                                        PDFReport.r[1].fwidth = listaszelesseg;
                                    }
                                    else
                                    {
                                        PDFReport.r[1].fwidth = listaszelesseg;
                                        PDFReport.r[1].measures.widths = listaszelesseg;
                                    }

                                    PDFReport.TablaFejrajzol(0, listaszelesseg.Count() - 1);
                                }
                                // The first line of a page gets a fixed conty of 13.
                                if (sorok == 1)
                                {
                                    PDFReport.r[1].conty = 13;

                                }
                                PDFReport.r[1].jumptocolx(1);
                                // The progress value is 10 + cx*100/jx: 5 of 20 records gives 35,
                                // and the last record reaches 110.
                                bw.ReportProgress(10 + Convert.ToInt32(cx * 100 / jx), periodus.nevu);
                                // Columns 0 to 7 of row 0 are filled first and then drawn as one
                                // table row.
                                PDFReport.r[1].tablafn.fonts[0][0][PDFReport.r[1].tablafn.col] = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51352);
                                PDFReport.r[1].tablafn.col = 1;
                                PDFReport.r[1].tablafn.fonts[0][0][PDFReport.r[1].tablafn.col] = periodus.nevu;
                                PDFReport.r[1].tablafn.col = 2;
                                PDFReport.r[1].tablafn.fonts[0][0][PDFReport.r[1].tablafn.col] = periodus.azonosito.ToString();
                                PDFReport.r[1].tablafn.col = 3;
                                PDFReport.r[1].tablafn.fonts[0][0][PDFReport.r[1].tablafn.col] = periodus.telephely;
                                PDFReport.r[1].tablafn.col = 4;
                                PDFReport.r[1].tablafn.fonts[0][0][PDFReport.r[1].tablafn.col] = periodus.telephelynev;
                                // When intezetkod is 1, column 4 is overwritten with intezetcikk,
                                // a fetched separator and intezet instead of telephelynev.
                                if (periodus.intezetkod == 1)
                                {
                                    PDFReport.r[1].tablafn.fonts[0][0][PDFReport.r[1].tablafn.col] = periodus.intezetcikk + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51272) + periodus.intezet;
                                }
                                PDFReport.r[1].tablafn.col = 5;
                                PDFReport.r[1].tablafn.fonts[0][0][PDFReport.r[1].tablafn.col] = periodus.felso.ToString();
                                PDFReport.r[1].tablafn.col = 6;
                                PDFReport.r[1].tablafn.fonts[0][0][PDFReport.r[1].tablafn.col] = periodus.szabad.ToString();
                                PDFReport.r[1].tablafn.col = 7;
                                PDFReport.r[1].tablafn.fonts[0][0][PDFReport.r[1].tablafn.col] = periodus.szazalek.ToString();
                                PDFReport.r[1].tablafn.col = 0;
                                PDFReport.r[1].tablafn.row = 1;
                                PDFReport.r[1].TablaSorRajzol(0, listaszelesseg.Count() - 1, null, 1, true);
                                // Records with free places also get a second row built from the
                                // alternate fields, with the same three numeric columns.
                                if (periodus.szabad > 0)
                                {
                                    PDFReport.r[1].tablafn.col = 0;
                                    PDFReport.r[1].tablafn.fonts[0][1][PDFReport.r[1].tablafn.col] = fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51276);
                                    PDFReport.r[1].tablafn.col = 1;
                                    PDFReport.r[1].tablafn.fonts[0][1][PDFReport.r[1].tablafn.col] = periodus.neve;
                                    PDFReport.r[1].tablafn.col = 2;
                                    PDFReport.r[1].tablafn.fonts[0][1][PDFReport.r[1].tablafn.col] = periodus.azon;
                                    PDFReport.r[1].tablafn.col = 3;
                                    PDFReport.r[1].tablafn.fonts[0][1][PDFReport.r[1].tablafn.col] = periodus.telkod;
                                    PDFReport.r[1].tablafn.col = 4;
                                    PDFReport.r[1].tablafn.fonts[0][1][PDFReport.r[1].tablafn.col] = periodus.telnev;
                                    // Same column 4 override as above, driven by intkod.
                                    if (periodus.intkod == 1)
                                    {
                                        PDFReport.r[1].tablafn.fonts[0][1][PDFReport.r[1].tablafn.col] = periodus.intcikk + fSxStKlmqHyEdGRUYu.m4bpguG5abU260W8Ln.iAGT7PZUW(51272) + periodus.intnev;
                                    }
                                    PDFReport.r[1].tablafn.col = 5;
                                    PDFReport.r[1].tablafn.fonts[0][1][PDFReport.r[1].tablafn.col] = periodus.felso.ToString();
                                    PDFReport.r[1].tablafn.col = 6;
                                    PDFReport.r[1].tablafn.fonts[0][1][PDFReport.r[1].tablafn.col] = periodus.szabad.ToString();
                                    PDFReport.r[1].tablafn.col = 7;
                                    PDFReport.r[1].tablafn.fonts[0][1][PDFReport.r[1].tablafn.col] = periodus.szazalek.ToString();

                                    PDFReport.r[1].TablaSorRajzol(0, listaszelesseg.Count() - 1, null, 1, true);
                                }
                            }
                        }
                    }
                }, new ProgressDialogSettings(true, true, false));
                // After the dialog, the PDF is finalised and saved, even when the run was
                // cancelled.
                if (par.output == 0)
                {
                    PDFReport.Vonalrajzol(0, 100);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    byte[] pdfadat = new byte[1];
                    // pdfSave receives a one-byte buffer by reference.
                    PDFReport.pdfSave(ref pdfadat);
                }
                if (par.output == 1)
                {
                    // The CSV rows written so far are saved to csv.filename.
                    csv.Save();
                }
                // ok is never changed in the code shown, so the result depends on bbreak alone.
                return (ok && !bbreak);
            }
            catch
            {

                // Any exception, including one from the query or the dialog, ends the report with
                // false.
                return false;
            }
        }




    }
}
