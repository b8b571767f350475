/*
 * Stores list parameters as XML inside a period's parameter string, produces a PDF or CSV listing
 * behind a cancellable progress dialog, and builds a long SQL text for a bank-item listing.
 * SetAllKkapcs reads the period's parameter string and replaces one XML section in it. It then
 * saves the string through the same data context. KKapcslista adjusts the date range in the shared
 * Listaparams, opens the chosen output, and hands the data rows to FokszamKimutatas to fill it. It
 * then finalizes the output and reports whether the run completed. PBanallistasqlosszeallit only
 * concatenates text, so its result depends on the account range and the two selector fields in
 * par.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using naplodotnet.ProgressDialog;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        #region teszteleshez

        /// <summary>
        /// Replaces the stored list parameters of period iid with osziparams; a missing
        /// KKAPCSOLATPARAMS element is started empty. Returns false on any exception.
        /// </summary>
        public bool SetAllKkapcs(int iid, List<osziparam> osziparams)
        {
            try
            {
                bool ok = false;
                // The using block disposes the context even when a step throws; the catch below
                // then turns the failure into false, so the caller never sees the exception.
                using (kontirdataEntities kdb = new kontirdataEntities(ConnString))
                {
                    // paramok holds the period's whole parameter string; KKAPCSOLATPARAMS is only
                    // one section of it, and the other sections are written back unchanged.
                    string paramok = GetIdoszakParam(kdb, iid);
                    XElement xpe = strproc.FindStringParamXml(paramok, "KKAPCSOLATPARAMS") ?? new XElement("KKAPCSOLATPARAMS");
                    var xpek = from e in xpe.Elements("HAVIOSSZPARAM") select e;
                    // Existing param elements are cleared, so the saved set replaces the old one
                    // instead of adding to it. An empty osziparams leaves KKAPCSOLATPARAMS with no
                    // HAVIOSSZPARAM elements.
                    xpek.Remove();
                    foreach (var ora in osziparams)
                    {
                        // Each osziparam becomes one element; for example srsz 3 and nev "A" give
                        // a HAVIOSSZPARAM with attribute SORSZ="3" and child LABEL "A", followed
                        // by TIPUS, OSZLOP1-4 and KELL.
                        XElement xp = new XElement("HAVIOSSZPARAM");
                        xp.Add(new XAttribute("SORSZ", ora.srsz.ToString()));
                        xp.Add(new XElement("LABEL", ora.nev));
                        xp.Add(new XElement("TIPUS", ora.type));
                        xp.Add(new XElement("OSZLOP1", ora.o1));
                        xp.Add(new XElement("OSZLOP2", ora.o2));
                        xp.Add(new XElement("OSZLOP3", ora.o3));
                        xp.Add(new XElement("OSZLOP4", ora.o4));
                        xp.Add(new XElement("KELL", ora.kell.ToString()));
                        xpe.Add(xp);
                    }
                    // The edited section must be written back into paramok before SaveParam runs,
                    // or SaveParam would store the old text.
                    strproc.SetStringParamXml(ref paramok, "KKAPCSOLATPARAMS", xpe);
                    ok = SaveParam(kdb, iid, paramok);
                    // SaveChanges runs whatever SaveParam returned, and the method's result comes
                    // only from SaveParam.
                    kdb.SaveChanges();
                }
                return ok;
            }
            catch
            { return false; }
        }
        #endregion
        #region Kontírozott kapcsoltak listája
        /// <summary>
        /// parx is passed by ref because datumig, pdffilename and osziparams are changed here and
        /// the caller reads them back. Returns false when the user cancels the dialog or when any
        /// step throws.
        /// </summary>
        public bool KKapcslista(ref Listaparams parx)
        {
            try
            {

                // Moves datumig to the last day of its month: the first of the month plus one
                // month minus one day, so any day in a 30-day month becomes its 30th.
                DateTime d = new DateTime(parx.datumig.Year, parx.datumig.Month, 1);
                d = d.AddMonths(1);
                parx.datumig = d.AddDays(-1);
                bool bbreak = false;
                kontirdataEntities kdb = new kontirdataEntities(ConnString);
                int usid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool bStatus = true;

                

                string paramok = GetIdoszakParam((int)parx.idoszak_azonosito);
                TPDFReport pdfReport = new TPDFReport(strproc.PdfDllPath(), false);

                #region PDF fejlécek
                // Output 0 means PDF. Table r[1] gets three columns whose widths 40+40+20 add up
                // to its width of 100, and the third column ("Könyvelve") gets alignment 2. Table
                // r[2] is a single full-width column.
                if (parx.output == 0)
                {
                    pdflistafejlecekkitolt(kdb, ref pdfReport, parx, paramok);
                    parx.pdffilename = pdfReport.fname;
                    int fsz = 0;
                    // The body font is 8 for page type 0 and 9 for any other page type.
                    if (parx.pdfoldaltip == 0) fsz = 8;
                    else fsz = 9;

                    pdfReport.r[1].fontsize = fsz;
                    pdfReport.r[1].fejfontstyle = 2;
                    pdfReport.r[1].fejfontsize = 8;
                    pdfReport.r[1].fejlecalavonal = true;
                    pdfReport.r[1].tablaszelesseg = 100;
                    pdfReport.r[1].balmargo = 0;

                    pdfReport.r[2].tablaszelesseg = 100;
                    pdfReport.r[2].balmargo = 0;
                    pdfReport.r[2].oszlopokszama = 1;
                    pdfReport.r[2].szelesseg[0] = 100;

                    pdfReport.r[1].oszlopokszama = 3;
                    pdfReport.r[1].fejlecadat[0] = "Szám";
                    pdfReport.r[1].fejlecadat[1] = "";
                    pdfReport.r[1].fejlecadat[2] = "Könyvelve";
                    pdfReport.r[1].szelesseg[0] = 40;
                    pdfReport.r[1].szelesseg[1] = 40;
                    pdfReport.r[1].szelesseg[2] = 20;
                    pdfReport.r[1].igazitas[2] = 2;
                }
                #endregion
                #region csv fejlécek
                // The CSV object is built for every output type, but header cells are set and
                // written only for output 1. In that case pdffilename carries the CSV file name
                // back to the caller.
                csvcreate csvfile = new csvcreate();
                csvfile.Listakod = parx.listakod;
                if (parx.output == 1)
                {
                    parx.pdffilename = csvfile.filename;
                    int i = 1;
                    // i++ places "Szám" in column 1 and "Könyvelve" in column 2.
                    csvfile.Cellamodi(i++, "Szám", csvCellState.texString);
                    csvfile.Cellamodi(i++, "Könyvelve", csvCellState.texString);

                    csvfile.Write(true);
                }
                #endregion


                bool b2 = true;
                idoszakwidthparams queryIdoszak = GetIdoszak(kdb, (int)parx.idoszak_azonosito);
                // The rows cover the period from its start (idoszak_kezdete) up to parx.datumtol.
                var sorok = GettAllFokonyvitorzsertekHavibontasban(kdb, parx.idoszak_azonosito, queryIdoszak.idoszak_kezdete, parx.datumtol);

                #region paraméterek kiválogatása, elrendezése
                // Parameters of type "1" are removed from the caller's own list, not from a copy.
                // fc is the number of parameters left and is passed to the worker as jx.
                parx.osziparams.RemoveAll(a => a.type == "1");
                var observable = new System.Collections.ObjectModel.ObservableCollection<osziparam>(parx.osziparams);
                int fc = observable.Count();
                #endregion
                // January maps to 0 and December to 13, and other months keep their number; for
                // example, datumtol in March gives 3 and datumig in December gives 13.
                int p1 = parx.datumtol.Month == 1 ? 0 : parx.datumtol.Month;
                int p2 = parx.datumig.Month == 12 ? 13 : parx.datumig.Month;




                #region adatok begyujtese

                // Runs the worker behind a cancellable progress dialog owned by the main window:
                // FokszamKimutatas lists every parameter row from this method's state, and its
                // bbreak comes back here when the user cancels.
                FokszamKimutatas kimutatas = new FokszamKimutatas { cey = this, par = parx, observable = observable, sorok = sorok, aktidoszak = queryIdoszak, PDFReport = pdfReport, b2 = b2, jx = fc, bbreak = bbreak };
                var result = ProgressDialog.ProgressDialog.Execute(System.Windows.Application.Current.MainWindow,
                    "Számla jóváhagyási adatok beolvasása",
                    (bw, we) =>
                    {
                        kimutatas.Feldolgoz(bw, we);
                    }, // worker
                    new ProgressDialogSettings(true, true, false));
                // bbreak was copied into the initializer by value, so the local sees a cancel only
                // once it is read back here after Execute returns.
                bbreak = kimutatas.bbreak;
                #endregion

                if (parx.output == 0)
                {
                    // The closing line is drawn before Veglegesit, and kellsave is set before
                    // pdfSave.
                    pdfReport.Vonalrajzol(0, 100);
                    pdfReport.Veglegesit();
                    pdfReport.kellsave = true;
                    byte[] readBytes = new byte[1];
                    pdfReport.pdfSave(ref readBytes);
                }

                if (parx.output == 1)
                {
                    csvfile.Save();
                }

                // bStatus is true by this point, so the result is false exactly when the run was
                // cancelled.
                return (bStatus && !bbreak);
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Pénzforg. banki bev. tételek listája sqlje
        /// <summary>
        /// Builds three SQL blocks separated by blank lines. fokon1-3 turn fokonyviszamtol into
        /// match text against the `fo`, `kov` and `al` columns, and fokon4-6 do the same for
        /// fokonyviszamig. Block one pairs `fo` with `kov`, block two pairs `fo` with `al`, and
        /// block three pairs `kov` with `al`. The text is returned, not run.
        /// </summary>
        public string PBanallistasqlosszeallit(Listaparams par)
        {
            string fokon1 = Fokonyviszamok2like(par.fokonyviszamtol, "`fo`");
            string fokon2 = Fokonyviszamok2like(par.fokonyviszamtol, "`kov`");
            string fokon3 = Fokonyviszamok2like(par.fokonyviszamtol, "`al`");
            string fokon4 = Fokonyviszamok2like(par.fokonyviszamig, "`fo`");
            string fokon5 = Fokonyviszamok2like(par.fokonyviszamig, "`kov`");
            string fokon6 = Fokonyviszamok2like(par.fokonyviszamig, "`al`");

            string sql = String.Empty;
            sql += Environment.NewLine;
            sql += "<100600>" + Environment.NewLine;
            sql += "<74634>" + Environment.NewLine;
            sql += "<64962>" + Environment.NewLine;
            sql += "<106018>" + Environment.NewLine;
            sql += "<106084>" + Environment.NewLine;
            sql += "<106202>" + Environment.NewLine;
            sql += "<80084>" + Environment.NewLine;
            sql += "<106364>" + Environment.NewLine;
            sql += "<106418>" + Environment.NewLine;
            sql += "<80084>" + Environment.NewLine;
            sql += "<106466>" + Environment.NewLine;
            sql += "<82500>" + fokon1 + "<106518>" + Environment.NewLine;
            sql += "<82500>" + fokon2 + "<106536>" + Environment.NewLine;
            sql += "<106554>" + Environment.NewLine;
            sql += "<82500>" + fokon4 + "<106612>" + Environment.NewLine;
            sql += "<82500>" + fokon5 + "<106630>" + Environment.NewLine;
            sql += "<106648>" + Environment.NewLine;
            sql += "<106672>" + Environment.NewLine;
            sql += "<106822>" + Environment.NewLine;
            sql += "<106894>" + Environment.NewLine;
            sql += "<106930>" + Environment.NewLine;
            // teteltipus 0, 2 and 3 each add one extra line in every block; teteltipus 1 or any
            // other value adds none of them.
            if (par.teteltipus == 0) sql += "<106992>" + Environment.NewLine;
            sql += "<107054>" + Environment.NewLine;
            if (par.teteltipus == 2) sql += "<107086>" + Environment.NewLine;
            sql += "<107136>" + Environment.NewLine;
            if (par.teteltipus == 3) sql += "<107166>" + Environment.NewLine;
            sql += "<107216>" + Environment.NewLine;
            sql += "<107226>" + Environment.NewLine;
            sql += "<64962>" + Environment.NewLine;
            // This compares the range from the lower account number to the upper one for the first
            // column pair, then continues with the second pair.
            sql += fokon1 + "<107344>" + fokon4 + Environment.NewLine;
            sql += "<93606>" + fokon2 + "<107344>" + fokon5 + Environment.NewLine;
            sql += "<6302>" + Environment.NewLine;
            sql += Environment.NewLine;
            sql += "<79912>" + Environment.NewLine;
            sql += Environment.NewLine;

            sql += "<107356>" + Environment.NewLine;
            sql += "<107452>" + Environment.NewLine;
            sql += "<106202>" + Environment.NewLine;
            sql += "<107570>" + Environment.NewLine;
            sql += "<80084>" + Environment.NewLine;
            sql += "<106466>" + Environment.NewLine;
            sql += "<82500>" + fokon1 + "<106518>" + Environment.NewLine;
            sql += "<82500>" + fokon3 + "<106536>" + Environment.NewLine;
            sql += "<106554>" + Environment.NewLine;
            sql += "<82500>" + fokon4 + "<106612>" + Environment.NewLine;
            sql += "<82500>" + fokon6 + "<106630>" + Environment.NewLine;
            sql += "<106648>" + Environment.NewLine;
            sql += "<106672>" + Environment.NewLine;
            sql += "<106822>" + Environment.NewLine;
            sql += "<106894>" + Environment.NewLine;
            sql += "<106930>" + Environment.NewLine;
            if (par.teteltipus == 0) sql += "<106992>" + Environment.NewLine;
            sql += "<107054>" + Environment.NewLine;
            if (par.teteltipus == 2) sql += "<107086>" + Environment.NewLine;
            sql += "<107136>" + Environment.NewLine;
            if (par.teteltipus == 3) sql += "<107166>" + Environment.NewLine;
            // Blocks two and three have this extra line after the teteltipus 3 line, and block one
            // does not.
            sql += "<107600>" + Environment.NewLine;
            sql += "<107216>" + Environment.NewLine;
            sql += "<107642>" + Environment.NewLine;
            sql += "<64962>" + Environment.NewLine;
            sql += fokon1 + "<107344>" + fokon4 + Environment.NewLine;
            sql += "<93606>" + fokon3 + "<107344>" + fokon6 + Environment.NewLine;
            sql += "<6302>" + Environment.NewLine;
            sql += Environment.NewLine;
            sql += "<79912>" + Environment.NewLine;
            sql += Environment.NewLine;

            // The third block uses only the `kov` and `al` forms, so `fo` does not appear in its
            // range lines.
            sql += "<107760>" + Environment.NewLine;
            sql += "<107856>" + Environment.NewLine;
            sql += "<106202>" + Environment.NewLine;
            sql += "<107570>" + Environment.NewLine;
            sql += "<80084>" + Environment.NewLine;
            sql += "<106466>" + Environment.NewLine;
            sql += "<82500>" + fokon2 + "<106518>" + Environment.NewLine;
            sql += "<82500>" + fokon3 + "<106536>" + Environment.NewLine;
            sql += "<106554>" + Environment.NewLine;
            sql += "<82500>" + fokon5 + "<106630>" + Environment.NewLine;
            sql += "<82500>" + fokon6 + "<106612>" + Environment.NewLine;
            sql += "<106648>" + Environment.NewLine;
            sql += "<106672>" + Environment.NewLine;
            sql += "<106822>" + Environment.NewLine;
            sql += "<106894>" + Environment.NewLine;
            sql += "<106930>" + Environment.NewLine;
            if (par.teteltipus == 0) sql += "<106992>" + Environment.NewLine;
            sql += "<107054>" + Environment.NewLine;
            if (par.teteltipus == 2) sql += "<107086>" + Environment.NewLine;
            sql += "<107136>" + Environment.NewLine;
            if (par.teteltipus == 3) sql += "<107166>" + Environment.NewLine;
            sql += "<107600>" + Environment.NewLine;
            sql += "<107216>" + Environment.NewLine;
            sql += "<107974>" + Environment.NewLine;
            sql += "<64962>" + Environment.NewLine;
            sql += fokon2 + "<107344>" + fokon5 + Environment.NewLine;
            sql += "<93606>" + fokon3 + "<107344>" + fokon6 + Environment.NewLine;
            sql += "<6302>" + Environment.NewLine;
            // The lines after the third block close the query and set its ordering.
            sql += "<79802>" + Environment.NewLine;
            sql += "<108092>" + Environment.NewLine;
            // sorrend 0 or 1 each adds one ordering line around the common one; any other value
            // leaves only the common line.
            if (par.sorrend == 0) sql += "<108192>" + Environment.NewLine;
            sql += "<108228>" + Environment.NewLine;
            if (par.sorrend == 1) sql += "<108354>" + Environment.NewLine;

            return sql;
        }
    }
    #endregion
}
