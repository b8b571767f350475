/*
 * Builds three outputs for the naplodataprovider partial class: an XML export of named database
 * tables, a list over the rows of the kt_v_export_apeh_afa_okt20_tol view, and a monthly summary
 * (Haviosszlista) written to PDF or CSV from ledger balances. Haviosszlista loads the ledger rows
 * of the period once, then for each osziparam entry expands its OSZLOP1 formula through FokszamOk
 * and sums the matching rows with FokszamErtekHavi or FokszamErtek. GetAllHaviossz and
 * SetAllHaviossz read and rewrite the HAVIOSSZPARAMS section of a period's parameter string, and
 * GetAllKKapcs reads KKAPCSOLATPARAMS entries of the same shape. Both list methods do their
 * per-row work inside a progress dialog on the main window, and a cancel request makes them return
 * false.
 */
using naplodotnet.ProgressDialog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Writes each table named in tablak to filenev as XML. The root is NavExport with
        /// DisplayName, Ev and ExportDate attributes, each table becomes a Table element, each row
        /// an X element, and each value a child X element whose Name attribute holds the column
        /// name. The column list is read from information_schema.columns for every table, so no
        /// column names are hard-coded. The method returns true once the file is saved. Any
        /// exception returns false and puts its message, plus the message of one inner exception if
        /// there is one, into err.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool NAVParam2Xml(string[] tablak, string filenev, string Display, short ev, ref string err)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // The declaration is appended before the root element so that it comes first in
                // the saved file.
                XmlNode docNode = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmlDoc.AppendChild(docNode);
                XmlNode rootNode = xmlDoc.CreateElement("NavExport");
                XmlAttribute attrRoot = xmlDoc.CreateAttribute("DisplayName");
                attrRoot.Value = Display;
                rootNode.Attributes.Append(attrRoot);
                XmlAttribute attrRootEv = xmlDoc.CreateAttribute("Ev");
                // ev holds only the last two digits of the year. For example, 23 is written as
                // Ev="2023", which matches the 2000 + ev used for the period lookup below.
                attrRootEv.Value = "20" + ev.ToString();
                rootNode.Attributes.Append(attrRootEv);
                // ExportDate is today's date in yyyy.MM.dd. form, trailing dot included. The
                // attribute is appended before its value is set, and the assigned value still
                // appears in the output.
                XmlAttribute attrRootExp = xmlDoc.CreateAttribute("ExportDate");
                rootNode.Attributes.Append(attrRootExp);
                attrRootExp.Value = DateTime.Today.ToString("yyyy.MM.dd.");
                xmlDoc.AppendChild(rootNode);

                // The context lives only for the table loop. The document is saved after the loop,
                // so an exception on any table means this call writes no file.
                using (kontirdataEntities _wkdc = new kontirdataEntities(prgvar.EFConnectionString))
                {
                    // ObjectQuery<DbDataRecord> runs Entity SQL text against an ObjectContext, so
                    // the DbContext is adapted here. The DbContext itself is still used for the
                    // raw information_schema query.
                    ObjectContext _context = ((IObjectContextAdapter)_wkdc).ObjectContext;

                    foreach (string tn in tablak)
                    {
                        // Table elements follow the order of tablak. A name listed twice is
                        // exported twice.
                        XmlNode tableNode = xmlDoc.CreateElement("Table");
                        XmlAttribute attrTable = xmlDoc.CreateAttribute("Name");
                        attrTable.Value = tn;
                        tableNode.Attributes.Append(attrTable);
                        rootNode.AppendChild(tableNode);
                        // The table name goes in as parameter @p0. The returned column names are
                        // pasted into the Entity SQL text below, in ordinal_position order, so the
                        // child X elements keep the table's column order.
                        var ooColNames = _wkdc.Database.SqlQuery<string>("SELECT column_name FROM information_schema.columns WHERE table_name = @p0 ORDER BY ordinal_position", tn);
                        string SelectColNames = string.Empty;
                        foreach (string cn in ooColNames)
                        {
                            // Each column is prefixed with the query alias a and followed by a
                            // comma.
                            SelectColNames = SelectColNames + "a." + cn + ",";
                        }
                        // The Substring drops the trailing comma. For columns Id and Nev the text
                        // "a.Id,a.Nev," becomes "a.Id,a.Nev". If the table has no columns,
                        // Substring(0, -1) throws, and the catch turns that into false.
                        SelectColNames = SelectColNames.Substring(0, SelectColNames.Length - 1);
                        ObjectQuery<DbDataRecord> oo = null;
                        // The period is looked up for 1 January of 2000 + ev. Only the Telephely
                        // branch binds its idoszak_azonosito.
                        idoszakwidthparams pAkt = GetIdoszak(new DateTime(2000 + ev, 1, 1));
                        short aktiidoszakid = pAkt.idoszak_azonosito;
                        // This switch chooses the row filter. Telephely and the default case keep
                        // only rows for which dbo.get_naphistory_param on a.iroda_azonosito
                        // returns 0, while Hitel takes every row. All three queries sort by
                        // cegkod, so every exported table needs a cegkod column.
                        switch (tn)
                        {
                            case "Telephely":
                                // For Telephely, @datum is bound to aktiidoszakid, the short
                                // period id found above.
                                oo = new ObjectQuery<DbDataRecord>("SELECT  " + SelectColNames + "  FROM " + tn + " a WHERE dbo.get_naphistory_param(a.iroda_azonosito,@datum,2020,'VIRTUAL_RECORD') = 0 ORDER BY cegkod", _context);
                                oo.Parameters.Add(new ObjectParameter("datum", aktiidoszakid));
                                break;
                            case "Hitel":
                                oo = new ObjectQuery<DbDataRecord>("SELECT  " + SelectColNames + "  FROM " + tn + " a ORDER BY cegkod", _context);
                                break;
                            default:
                                oo = new ObjectQuery<DbDataRecord>("SELECT  " + SelectColNames + "  FROM " + tn + " a WHERE dbo.get_naphistory_param(a.iroda_azonosito,@datum,2020,'VIRTUAL_RECORD') = 0 ORDER BY cegkod", _context);
                                // The default case binds @datum to ev as text. For example, ev 23
                                // is sent as "23".
                                oo.Parameters.Add(new ObjectParameter("datum", ev.ToString()));
                                break;
                        }
                        // Enumerating the ObjectQuery runs it. Each returned record becomes one X
                        // element under the table's element, before its children are filled.
                        foreach (DbDataRecord dr in oo)
                        {
                            XmlNode xNode = xmlDoc.CreateElement("X");
                            tableNode.AppendChild(xNode);
                            // A second switch on the same table name decides what each row
                            // contains. Telephely expands only its components column, while Hitel
                            // and the default case emit one child per column.
                            switch (tn)
                            {
                                case "Telephely":
                                    // For Telephely every column except components is skipped. Its
                                    // row therefore holds only the eight year-suffixed entries
                                    // built from that one column.
                                    for (int n = 0; n < dr.FieldCount; n++)
                                    {
                                        string nev1 = dr.GetName(n);
                                        if (nev1 == "components")
                                        {
                                            string comp = Convert.ToString(dr.GetValue(n));
                                            // Each pattern gets the full year filled in. With ev
                                            // 23, "TIPUS{0}" becomes "TIPUS2023", which is both
                                            // the key looked up in comp and the child's Name.
                                            string[] namexx = { "ROVATAZON{0}", "TIPUS{0}", "ELOIRASMERET{0}", "KIUTALASMODJA{0}", "ROVATNEV{0}", "AFA{0}", "NYOMTATVANY{0}", "TTMEGJEGYZES{0}" };
                                            foreach (string sx in namexx)
                                            {
                                                // FindStringParam searches the components text for
                                                // the year-specific key. Its result becomes the
                                                // content of the child.
                                                string val1 = strproc.FindStringParam(comp, string.Format(sx, 2000 + ev), "");
                                                XmlNode xNode1 = xmlDoc.CreateElement("X");
                                                XmlAttribute attrX1 = xmlDoc.CreateAttribute("Name");
                                                attrX1.Value = string.Format(sx, 2000 + ev);
                                                xNode1.Attributes.Append(attrX1);
                                                xNode.AppendChild(xNode1);
                                                // This branch uses InnerXml, while the others use
                                                // InnerText, so the value is parsed as markup. A
                                                // value holding XML elements is nested as elements.
                                                // Text that is not well-formed, such as a bare & or
                                                // <, throws, and the outer catch reports false.
                                                xNode1.InnerXml = val1;
                                            }
                                        }
                                    }
                                    break;
                                case "Hitel":
                                    for (int n = 0; n < dr.FieldCount; n++)
                                    {
                                        string nev1 = dr.GetName(n);
                                        // Convert.ToString turns DBNull into an empty string, so
                                        // null database values appear as empty elements instead of
                                        // failing.
                                        string val1 = Convert.ToString(dr.GetValue(n));
                                        XmlNode xNode1 = xmlDoc.CreateElement("X");
                                        XmlAttribute attrX1 = xmlDoc.CreateAttribute("Name");
                                        attrX1.Value = nev1;
                                        xNode1.Attributes.Append(attrX1);
                                        // The parameterek column keeps its named element but
                                        // always with empty content. Every other column carries
                                        // its converted value.
                                        if (nev1 == "parameterek")
                                        {
                                            xNode1.InnerText = string.Empty;
                                        }
                                        else
                                        {
                                            xNode1.InnerText= val1;
                                        }
                                        xNode.AppendChild(xNode1);

                                    }
                                    break;
                                // The default case produces the same output per column as Hitel.
                                // The two differ only in the row filter chosen by the first
                                // switch.
                                default:
                                    for (int n = 0; n < dr.FieldCount; n++)
                                    {
                                        string nev1 = dr.GetName(n);
                                        string val1 = Convert.ToString(dr.GetValue(n));
                                        XmlNode xNode1 = xmlDoc.CreateElement("X");
                                        XmlAttribute attrX1 = xmlDoc.CreateAttribute("Name");
                                        attrX1.Value = nev1;
                                        xNode1.Attributes.Append(attrX1);
                                        if (nev1 == "parameterek")
                                        {
                                            xNode1.InnerText = string.Empty;
                                        }
                                        else
                                        {
                                            xNode1.InnerText = val1;
                                        }
                                        xNode.AppendChild(xNode1);
                                    }
                                    break;
                            }
                        }
                    }
                }
                // Save writes the whole document to filenev with the UTF-8 declaration added
                // above, replacing any existing file.
                xmlDoc.Save(filenev);
                return true;
            }
            catch (Exception e)
            {
                // Only one level of inner exception is added, on its own line. Deeper inner
                // messages are not included.
                err = "Hiba: " + e.Message + (e.InnerException != null ? Environment.NewLine + e.InnerException.Message : string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Produces the list over the rows of kt_v_export_apeh_afa_okt20_tol. For each row whose
        /// ROVATAZON matches a site cegkod, it prepares a copy of the shared
        /// ValtozoKiertekelesehezseged state and hands it to c_nav_lista. The report is written as
        /// PDF only when par.output is 0. It returns false when a cancel was requested, or when an
        /// exception escapes, in which case parx.err receives the message. Otherwise it returns
        /// true.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool NAVEllista(ref Listaparams parx)
        {
            try
            {
                Listaparams par = parx;
                // The query, the progress worker and the per-row helpers all share this one
                // context, so it has to stay open until the dialog returns.
                kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
                bool bbreak = false;
                int jogosultsag = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool b = true;
                // The period is taken from par.datumtol. Its hpparam goes to the PDF headers, and
                // the period itself is carried inside vseged.
                idoszakwidthparams idoszak = GetIdoszak(par.datumtol);
                #region szamlarendszer
                // vseged is the template state holding the context, period and date range. Each
                // row sets its own values on a Clone, vseged2, instead of on vseged.
                ValtozoKiertekelesehezseged vseged = new ValtozoKiertekelesehezseged(_wkdc, idoszak);
                vseged.datumtol = par.datumtol;
                vseged.datumig = par.datumig;
                #endregion

                // The report object is created for every output type. Headers, final line and save
                // run only when par.output is 0.
                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);
                if (par.output == 0)
                {
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, idoszak.hpparam);
                    par.pdffilename = PDFReport.fname;
                    int maxsor = 0;
                    // The table font size is 8 for pdfoldaltip 0 and 9 for any other page type.
                    if (par.pdfoldaltip == 0) maxsor = 8;
                    else maxsor = 9;
                    // r[1] gets its font size, style 0, left margin 0 and width 100 after
                    // pdflistafejlecekkitolt has filled the headers.
                    PDFReport.r[1].fontsize = maxsor;
                    PDFReport.r[1].fontstyle = 0;
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].tablaszelesseg = 100;
                }


                // An empty NyomtvanyTipus parameter matches every form type; any other value keeps
                // only the rows of that type.
                String SqlString = "SELECT kt_v_export_apeh_afa_okt20_tol.* FROM kt_v_export_apeh_afa_okt20_tol WHERE  dbo.get_naphistory_param(iroda_azonosito,comp_rovat_kerdes_tipus_azonosito,2020,'VIRTUAL_RECORD')=0 AND (NyomtvanyTipus=@NyomtvanyTipus OR @NyomtvanyTipus='') ";
                // SqlQuery runs lazily. Copying its result into the ObservableCollection executes
                // it once, so the count and the loop below see the same fixed set of rows.
                IEnumerable<apeh_ael> sor = _wkdc.Database.SqlQuery<apeh_ael>(SqlString, new SqlParameter("NyomtvanyTipus", par.nyomtip_azon));

                ObservableCollection<apeh_ael> observable = new ObservableCollection<apeh_ael>(sor);
                // jx is the denominator for progress. With zero rows the loop body never runs, so
                // no division by zero happens.
                int jx = observable.Count();

                // The lambda receives bgw for reporting progress and wx for the cancel flag. The
                // captured bbreak carries a cancel back out to the return value.
                ProgressDialogResult pr = ProgressDialog.ProgressDialog.Execute(System.Windows.Application.Current.MainWindow, "Progres",
                (bgw, wx) =>
                {
                    int i = 0;
                    TelephelyBuilder tpb = new TelephelyBuilder(false);

                    foreach (apeh_ael ssor in observable)
                    {
                        // A cancel request is cleared and bbreak is set, so only the current row
                        // is skipped. Later rows are processed again unless cancel is requested
                        // again, but the method will still return false.
                        if (wx.Cancel)
                        {
                            wx.Cancel = false;
                            bbreak = true;
                        }
                        else
                        {
                            // Progress is reported before the row is handled, so it counts
                            // completed rows. With 4 rows the reported values are 0, 25, 50 and
                            // 75.
                            double progress = ((double)(i) / jx * 100.0d);
                            bgw.ReportProgress((int)progress, new ReportState { OverallProgress = (int)progress, Log = "" });
                            try
                            {
                                // The progress text in the report names the current site before
                                // any lookup, so the text is set even for rows that have no
                                // matching site.
                                PDFReport.keszultsegiszoveg = "Telephely: " + ssor.ROVATAZON;
                                // ROVATAZON is matched against cegkod. A row with no match skips
                                // all the work below but still resets the text and advances the
                                // counter.
                                var iroda = _wkdc.kontirtelephelies.Where(p => p.cegkod == ssor.ROVATAZON).FirstOrDefault();
                                if (iroda != null)
                                {
                                    PDFReport.keszultsigiszovegbe(3, 2);
                                    // The builder reloads its objects for this single site before
                                    // the row state is copied from the template.
                                    tpb.telephelyobjectsreload(_wkdc, new List<krtelephely>() { iroda });
                                    ValtozoKiertekelesehezseged vseged2 = vseged.Clone();
                                    vseged2.nyomt_vany_tetel = ssor;
                                    vseged2.jogcsoport = iroda.jogalany.jogcsoport;
                                    PDFReport.keszultsigiszovegbe(3, 3);

                                    // CELAT is turned into a fill object, and its os becomes the
                                    // row's os. The checks below read os.comppromt and os.nyomtObj
                                    // from it.
                                    CellKitoltesObject cko = strproc.CellaKitoltesKeszit(ssor.CELAT);
                                    vseged2.os = cko.os;

                                    #region Önellenőrzés
                                    // When the row's megjegyzes contains the marker text, dontokod
                                    // is set to 52 and dontoma1 to a fixed label. This applies to
                                    // this row's copy only.
                                    if (vseged2.nyomt_vany_tetel.megjegyzes != null && vseged2.nyomt_vany_tetel.megjegyzes.Contains("ÖNELLENŐRZÉS:"))
                                    {
                                        vseged2.dontokod = 52;
                                        vseged2.dontoma1 = "Önellenőrzés!";
                                    }
                                    #endregion

                                    // back_allapotvizsg runs only when the comppromt key
                                    // REPRESENTATION.COUNTDEADLINE is exactly "1". It receives
                                    // vseged2.os by ref.
                                    if (strproc.FindStringParam(vseged2.os.comppromt, "REPRESENTATION.COUNTDEADLINE", "") == "1")
                                    {
                                        back_allapotvizsg(vseged2.wkdc, ref vseged2.os);
                                    }
                                    // The two dto totals are read from comppromt keys through
                                    // DtoToKonf, with "0" passed as the third argument in both
                                    // calls.
                                    vseged2.dto.ALTALANOSFOKSZAM = vseged2.DtoToKonf(vseged2.os.comppromt, "SUM.PASSIVE.DIRECT.ALL", "0");
                                    vseged2.dto.ALTALANOSBECSULTOSSZRES = vseged2.DtoToKonf(vseged2.os.comppromt, "CALC.DIRECT.COST.ALL", "0");
                                    // For ROVATTIPUSA "300", kozpontiadminkoltsegkeretketrendel is
                                    // called on the row's form object before the list step.
                                    if (vseged2.nyomt_vany_tetel.ROVATTIPUSA == "300")
                                    {
                                        vseged2.os.nyomtObj.kozpontiadminkoltsegkeretketrendel();
                                    }

                                    // For ROVATTIPUSA "100", ExtraLekeresfokonyvblokk is called on
                                    // vseged, not on vseged2, with the site's alsz. If it returns
                                    // false, the row is skipped, and for PDF output the progress
                                    // text is reset.
                                    bool kihagy = false;
                                    if (ssor.ROVATTIPUSA == "100")//* Telephely esetén főkönyvi értékek betöltése *
                                        if (!vseged.ExtraLekeresfokonyvblokk(_wkdc, iroda.alszamla.alsz))
                                        {
                                            if (par.output == 0) PDFReport.keszultsigiszovegbe(3, 0);
                                            kihagy = true;
                                        }
                                    // c_nav_lista receives the prepared copy and par by ref. A
                                    // false result breaks out of the foreach and ends the row loop
                                    // without setting bbreak.
                                    if (!kihagy)
                                    {
                                        if (c_nav_lista(vseged2, ref par, PDFReport, false)) ;
                                        else break;
                                    }
                                }
                                // Every row that reaches this point, matched or not, resets the
                                // progress text and advances i.
                                PDFReport.keszultsigiszovegbe(3, 0);
                                i++;
                            }
                            catch (Exception e)
                            {
                                // An exception on any row except the last is absorbed and the
                                // counter advances. When it happens on the last row (i equal to jx
                                // - 1), the exception is rethrown out of the worker lambda.
                                if (i < (jx - 1))
                                {
                                    PDFReport.keszultsigiszovegbe(3, 0);
                                    i++;
                                }
                                else throw;
                            }
                        }
                    }
                }, new ProgressDialogSettings(okButton: true, cancelButton: true, canCancel: false));

                // For PDF output the report is closed with a full-width line, finalized and saved.
                // The one-byte array is passed by ref to pdfSave.
                if (par.output == 0)
                {
                    PDFReport.Vonalrajzol(0.0d, 100.0d);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    byte[] pdfadat = new byte[1];
                    PDFReport.pdfSave(ref pdfadat);
                }
                // b is set once to true and never changed, so the result depends only on bbreak.
                return b && !bbreak;
            }
            catch (Exception e)
            {
                // The error text goes to parx, the caller's parameter, and not to the local par.
                parx.err = "Hiba: " + e.Message + (e.InnerException != null ? Environment.NewLine + e.InnerException.Message : string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Sums tors_eft_so for one account number, for Haviosszlista. Tipus 0 and 1 keep only rows
        /// with Tho from evhonaptol to evhonapig (month numbers: 0 the opening, 13 the closing
        /// slot), both ends included; any other tipus sums every month. Returns 0 when nothing
        /// matches. fokszam comes as FokszamOk reads it ("4111;1d"): the account is the part before
        /// the ';'.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public double FokszamErtekHavi(List<fokonyvitorzsertek> sorok, string fokszam, short tipus, int evhonaptol, int evhonapig)
        {
            // Worked example: fokszam "4111;1d" with tipus 0, evhonaptol 0 and evhonapig 13 sums
            // every 4111 row with Tho from 0 through 13. A fokszam without ';' is used whole.
            string szamla = fokszam.Split(';')[0];
            List<fokonyvitorzsertek> res = sorok.Where(p => p.fokszam == szamla).ToList();
            if (tipus == 0 || tipus == 1) res = res.Where(c => c.Tho >= evhonaptol && c.Tho <= evhonapig).ToList();
            // tors_eft_so is summed in its own type and converted to double only afterwards. An
            // empty filter result sums to 0.
            return Convert.ToDouble(res.Sum(r => r.tors_eft_so));
        }

        /// <summary>
        /// Sums tors_eft_so over the rows whose fokszam equals the argument exactly as passed and
        /// whose Tho equals honap. The ev argument is not part of the filter. If no row matches,
        /// the result is 0.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public double FokszamErtek(List<fokonyvitorzsertek> sorok, string fokszam, int ev, int honap)
        {
            List<fokonyvitorzsertek> res = sorok.Where(p => p.fokszam == fokszam && p.Tho == honap).ToList();
            return Convert.ToDouble(res.Sum(r => r.tors_eft_so));
        }

        /// <summary>
        /// Reads the HAVIOSSZPARAMS section from the parameter string of period iid into osziparam
        /// objects, in document order. A missing section gives an empty list. Each entry needs a
        /// SORSZ attribute and LABEL, TIPUS and OSZLOP1 to OSZLOP4 children. A missing one throws a
        /// NullReferenceException and a non-numeric SORSZ throws a FormatException, and neither is
        /// caught here.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public List<osziparam> GetAllHaviossz(int iid)
        {
            List<osziparam> osziparams = new List<osziparam>();
            // This overload of GetIdoszakParam takes only the id. SetAllHaviossz uses the overload
            // that also takes a context.
            string pp = GetIdoszakParam(iid);
            System.Xml.Linq.XElement iossziparams = strproc.FindStringParamXml(pp, "HAVIOSSZPARAMS");
            if (iossziparams != null)
            {
                IEnumerable<System.Xml.Linq.XElement> ie = iossziparams.Elements("HAVIOSSZPARAM").Select(x => x);
                foreach (System.Xml.Linq.XElement item in ie)
                {
                    osziparam ossz = new osziparam();
                    // SORSZ is stored as text and parsed with Convert.ToInt32, so "3" gives srsz
                    // 3.
                    ossz.srsz = Convert.ToInt32(item.Attribute("SORSZ").Value.ToString());
                    ossz.nev = item.Element("LABEL").Value;
                    ossz.type = item.Element("TIPUS").Value;
                    ossz.o1 = item.Element("OSZLOP1").Value;
                    ossz.o2 = item.Element("OSZLOP2").Value;
                    ossz.o3 = item.Element("OSZLOP3").Value;
                    ossz.o4 = item.Element("OSZLOP4").Value;

                    osziparams.Add(ossz);
                }
            }
            return osziparams;
        }

        /// <summary>
        /// Replaces every HAVIOSSZPARAM entry with the given list, in list order, and saves the
        /// result; a missing HAVIOSSZPARAMS section is started empty. It returns false on any
        /// failure.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool SetAllHaviossz(int iid, List<osziparam> osziparams)
        {
            try
            {
                bool b = false;
                using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
                {
                    // The parameter string is read and saved through the same context, and
                    // SaveChanges below commits on that context.
                    string pp = GetIdoszakParam(_wkdc, iid);
                    System.Xml.Linq.XElement iHavios = strproc.FindStringParamXml(pp, "HAVIOSSZPARAMS") ?? new System.Xml.Linq.XElement("HAVIOSSZPARAMS");
                    IEnumerable<System.Xml.Linq.XElement> ie = iHavios.Elements("HAVIOSSZPARAM").Select(x => x);
                    // Remove on this sequence collects the matched elements before detaching them,
                    // so removing while the query is lazy works. Every HAVIOSSZPARAM child is
                    // removed, and any other child of the section stays.
                    ie.Remove();

                    foreach (osziparam item in osziparams)
                    {
                        System.Xml.Linq.XElement ossz = new System.Xml.Linq.XElement("HAVIOSSZPARAM");
                        // Each entry is written in the shape GetAllHaviossz reads back: SORSZ as
                        // an attribute from srsz.ToString(), and the remaining fields as child
                        // elements.
                        ossz.Add(new System.Xml.Linq.XAttribute("SORSZ", item.srsz.ToString()),
                            new System.Xml.Linq.XElement("LABEL", item.nev),
                            new System.Xml.Linq.XElement("TIPUS", item.type),
                            new System.Xml.Linq.XElement("OSZLOP1", item.o1),
                            new System.Xml.Linq.XElement("OSZLOP2", item.o2),
                            new System.Xml.Linq.XElement("OSZLOP3", item.o3),
                            new System.Xml.Linq.XElement("OSZLOP4", item.o4));
                        iHavios.Add(ossz);
                    }
                    // SetStringParamXml writes the rebuilt section into pp by ref. Only after that
                    // is pp handed to SaveParam.
                    strproc.SetStringParamXml(ref pp, "HAVIOSSZPARAMS", iHavios);
                    // b takes SaveParam's result. SaveChanges runs after it whatever that result
                    // is, and an exception from either call makes the method return false.
                    b = SaveParam(_wkdc, iid, pp);
                    _wkdc.SaveChanges();
                }
                return b;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the monthly summary for par.osziparams. During the first entry's iteration it
        /// writes a total row for every OSSZESITO entry. After that, each entry gets a row holding
        /// its name, its formula and one value per month from January to m2x. Output goes to PDF
        /// when par.output is 0 and to CSV when it is 1, and par.tipus 1 adds value and percentage
        /// columns. It returns false on cancel or on any exception, with no error text set.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool Haviosszlista(ref Listaparams parx)
        {
            try
            {
                Listaparams par = parx;
                //par.datumig je az adott hónap utolsó napja kell legyen
                DateTime d = new DateTime(par.datumig.Year, par.datumig.Month, 1);
                d = d.AddMonths(1);

                par.datumig = d.AddDays(-1);
                bool bbreak = false;
                kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
                int jogosultsag = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool b = true;

                // This period parameter string is used only for the PDF headers.
                string pp = GetIdoszakParam((int)parx.idoszak_azonosito);

                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);
                if (par.output == 0)
                {
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, pp);
                    par.pdffilename = PDFReport.fname;
                    int maxsor = 0;
                    if (par.pdfoldaltip == 0) maxsor = 8;
                    else maxsor = 9;
                    PDFReport.r[1].fontsize = maxsor; // tábla betű
                    PDFReport.r[1].fejfontstyle = 2; // tábla fejléc betű
                    PDFReport.r[1].fejfontsize = 8; // tábla fejléc betű
                    PDFReport.r[1].fejlecalavonal = true;
                    PDFReport.r[1].tablaszelesseg = 100;
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[2].tablaszelesseg = 100;
                    PDFReport.r[2].balmargo = 0;
                    PDFReport.r[2].oszlopokszama = 1;
                    PDFReport.r[2].szelesseg[0] = 100;

                    // With tipus 1 the table has four columns: an empty column 0 of width 0, the
                    // name at 60, and value and percentage at 20 each. Otherwise it has three
                    // columns, with the value at 40. Widths add up to 100 in both layouts.
                    if (par.tipus == 1)
                    {
                        PDFReport.r[1].oszlopokszama = 4;
                        PDFReport.r[1].fejlecadat[0] = "";
                        PDFReport.r[1].fejlecadat[1] = "";
                        PDFReport.r[1].fejlecadat[2] = "Mutató értéke";
                        PDFReport.r[1].fejlecadat[3] = "Százaléka";
                        PDFReport.r[1].szelesseg[0] = 0;
                        PDFReport.r[1].szelesseg[1] = 60;
                        PDFReport.r[1].szelesseg[2] = 20;
                        PDFReport.r[1].szelesseg[3] = 20;
                        PDFReport.r[1].igazitas[2] = 2;
                        PDFReport.r[1].igazitas[3] = 2;
                    }
                    else
                    {
                        PDFReport.r[1].oszlopokszama = 3;
                        PDFReport.r[1].fejlecadat[0] = "";
                        PDFReport.r[1].fejlecadat[1] = "";
                        PDFReport.r[1].fejlecadat[2] = "Mutató értéke";
                        PDFReport.r[1].szelesseg[0] = 0;
                        PDFReport.r[1].szelesseg[1] = 60;
                        PDFReport.r[1].szelesseg[2] = 40;
                        PDFReport.r[1].igazitas[2] = 2;
                    }
                }
                // csv is created for every output type. Its header row and its Save run only when
                // par.output is 1, and par.pdffilename then holds the CSV file name.
                csvcreate csv = new csvcreate();
                csv.Listakod = par.listakod;
                if (par.output == 1)
                {
                    par.pdffilename = csv.filename;
                    // cella++ writes first and then increments. Tipus 1 therefore fills header
                    // cells 1 to 3, and any other tipus fills cells 1 and 2.
                    short cella = 1;
                    if (par.tipus == 1)
                    {
                        csv.Cellamodi(cella++, "", csvCellState.texString);
                        csv.Cellamodi(cella++, "Mutató értéke", csvCellState.texString);
                        csv.Cellamodi(cella++, "Százaléka", csvCellState.texString);
                    }
                    else
                    {
                        csv.Cellamodi(cella++, "", csvCellState.texString);
                        csv.Cellamodi(cella++, "Mutató értéke", csvCellState.texString);
                    }
                    csv.Write(true);
                }
                // b2 makes the OSSZESITO block run only during the iteration of the first entry.
                bool b2 = true;

                idoszakwidthparams aktidoszak = GetIdoszak(_wkdc, (int)par.idoszak_azonosito);
                // All ledger rows from the period start up to the month-end datumig are loaded
                // once. Every FokszamErtek and FokszamErtekHavi call then filters this in-memory
                // list.
                List<fokonyvitorzsertek> sorok = GettAllFokonyvitorzsertekHavibontasban(_wkdc, par.idoszak_azonosito, aktidoszak.idoszak_kezdete, par.datumig);

                ObservableCollection<osziparam> observable = new ObservableCollection<osziparam>(par.osziparams);
                int jx = observable.Count();

                // The month bounds are mapped onto Tho slots. A January start becomes 0, which
                // includes the opening slot, and a December end becomes 13, which includes the
                // closing slot. m2x caps the column count at 12. A June to September range gives
                // m1 6, m2 9 and m2x 9, and a full year gives 0, 13 and 12.
                int m1 = par.datumtol.Month == 1 ? 0 : par.datumtol.Month;
                int m2 = par.datumig.Month == 12 ? 13 : par.datumig.Month;
                int m2x = m2 == 13 ? 12 : m2;

                ProgressDialogResult pr = ProgressDialog.ProgressDialog.Execute(System.Windows.Application.Current.MainWindow, "Progres",
                (bgw, wx) =>
                {
                    int i = 0;
                    foreach (osziparam ossz in observable)
                    {
                        if (wx.Cancel)
                        {
                            wx.Cancel = false;
                            bbreak = true;
                        }
                        else
                        {
                            // Here progress counts the current entry as well. With 4 entries the
                            // reported values are 25, 50, 75 and 100.
                            double progress = ((double)(i + 1) / jx * 100.0d);
                            bgw.ReportProgress((int)progress, new ReportState { OverallProgress = (int)progress, Log = "" });
                            try
                            {
                                // q is the name column. Month j lands at column q + j, and after
                                // the month loop q moves past the m2x month columns.
                                int q = 1, szcella = 0, oszlopok = 1;
                                double ertekcella = 0, olv1 = 0, olv2 = 0;

                                if (b2)
                                {
                                    if (par.output == 0)
                                    {
                                        // The month header row gets m2x + 1 columns. Each month
                                        // column is 80 / m2x wide using integer division, so 80 /
                                        // 12 gives 6. Each label comes from HoviNyelvName for that
                                        // month of datumtol's year.
                                        PDFReport.r[3].sor = 0;
                                        for (int oo = 1; oo <= m2x; oo++)
                                        {
                                            PDFReport.r[3].szelesseg[oo] = 80 / m2x;
                                            PDFReport.r[3].oszlopok = m2x + 1;
                                            DateTime DateMeresTolDT = new DateTime(par.datumtol.Year, oo, 1);
                                            string HUM = strproc.HoviNyelvName(DateMeresTolDT);
                                            PDFReport.r[3].cells[0, oo] = HUM;
                                        }
                                    }
                                    // The OSSZESITO entries are written here ahead of the first
                                    // entry's own row. The main loop visits them again as ordinary
                                    // entries.
                                    var sor = par.osziparams.Where(p => p.type == "OSSZESITO");
                                    foreach (osziparam o in sor)
                                    {
                                        if (par.output == 0)
                                        {
                                            PDFReport.r[1].uj(1);
                                            PDFReport.r[1].cells[0, 1] = o.nev;
                                            // For tipus 1 the value and percentage cells are
                                            // filled only when the total of all loaded ledger rows
                                            // is non-zero.
                                            if (par.tipus == 1)
                                            {
                                                olv1 = 0;
                                                olv2 = Convert.ToDouble(sorok.Sum(x => x.tors_eft_so));
                                                if (olv2 != 0)
                                                    PDFReport.r[1].cells[0, 2] = strproc.Valutaformatum(olv1, false);
                                                if (olv2 != 0)
                                                    PDFReport.r[1].cells[0, 3] = strproc.Valutaformatum(0 / olv2 * 100, true);
                                            }
                                            if (par.tipus == 0)
                                            {
                                                olv1 = 0;
                                                per1 per1x = null;
                                                // Only the first ';'-separated term of o1 is taken,
                                                // and the operators are tested in the order + - / *.
                                                // With + or -, the first character becomes the sign
                                                // and the rest gets ";1d" appended, so "+4111;-4112"
                                                // gives o1 "4111;1d" with sign "+". With / or *, a
                                                // '-' is inserted after the operator and the sign is
                                                // "-".
                                                if (o.o1.Contains("+"))
                                                {
                                                    IEnumerable<per1> ie1 = o.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (o.o1.Contains("-"))
                                                {
                                                    IEnumerable<per1> ie1 = o.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (o.o1.Contains("/"))
                                                {
                                                    IEnumerable<per1> ie1 = o.o1.Split(';').Select(p => new per1 { o1 = p.Replace("/", "/-"), ossz = "-" });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (o.o1.Contains("*"))
                                                {
                                                    IEnumerable<per1> ie1 = o.o1.Split(';').Select(p => new per1 { o1 = p.Replace("*", "*-"), ossz = "-" });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                // The sign only sets the starting szcella, because
                                                // FokszamOk overwrites szcella through its out
                                                // parameter before the body reads it.
                                                string szz = per1x.o1;
                                                szcella = 0;
                                                if (per1x.ossz == "+") szcella = 1;
                                                if (per1x.ossz == "-") szcella = -1;
                                                oszlopok = 1;
                                                // Each successful FokszamOk adds one sum to olv1,
                                                // and the loop ends when FokszamOk returns false or
                                                // reports szcella 0. With oszlopok 1, the account's
                                                // slots m1 to m2 are summed. With 2, months 1 to m2x
                                                // are added one by one. With 3, tipus 1 is passed,
                                                // which filters the same m1 to m2 range.
                                                while (FokszamOk(szz, out szcella, out ertekcella, out oszlopok))
                                                {
                                                    if (oszlopok == 1) olv1 = olv1 + FokszamErtekHavi(sorok, szz, 0, m1, m2);
                                                    else if (oszlopok == 2)
                                                        for (int j = 1; j <= m2x; j++) olv1 = olv1 + FokszamErtek(sorok, szz, aktidoszak.ev, j);
                                                    else if (oszlopok == 3)
                                                        olv1 = olv1 + FokszamErtekHavi(sorok, szz, 1, m1, m2);
                                                    if (szcella == 0) break;
                                                }
                                                PDFReport.r[1].cells[0, 2] = strproc.Valutaformatum(olv1, false);
                                                // The second pass rebuilds szz from the same first
                                                // term and accumulates olv2, the base for the
                                                // percentage. The sign tests on szz are again
                                                // replaced by FokszamOk's out value.
                                                szz = per1x.o1;
                                                szcella = 0;
                                                if (szz.Contains("+")) szcella = 1;
                                                if (szz.Contains("-")) szcella = -1;
                                                if (szz.Contains("/")) szcella = -1;
                                                if (szz.Contains("*")) szcella = -1;
                                                oszlopok = 1;
                                                while (FokszamOk(szz, out szcella, out ertekcella, out oszlopok))
                                                {
                                                    if (oszlopok == 1) olv2 = olv2 + FokszamErtekHavi(sorok, szz, 0, m1, m2);
                                                    else if (oszlopok == 2)
                                                        for (int j = 1; j <= m2x; j++) olv2 = olv2 + FokszamErtek(sorok, szz, aktidoszak.ev, j);
                                                    else if (oszlopok == 3)
                                                        olv2 = olv2 + FokszamErtekHavi(sorok, szz, 1, m1, m2);
                                                    if (szcella == 0) break;
                                                }
                                                // The percentage is written only for a non-zero
                                                // olv2, which avoids an Infinity or NaN result. For
                                                // example, olv1 250 and olv2 1000 give 25.
                                                if (olv2 != 0)
                                                    PDFReport.r[1].cells[0, 3] = strproc.Valutaformatum(olv1 / olv2 * 100, true);
                                            }
                                        }
                                        // The CSV output repeats the same computation. A total row
                                        // is written only when olv2 is non-zero, so an entry with
                                        // a zero base leaves no line.
                                        if (par.output == 1)
                                        {
                                            if (par.tipus == 1)
                                            {
                                                olv1 = 0;
                                                olv2 = Convert.ToDouble(sorok.Sum(x => x.tors_eft_so));
                                                if (olv2 != 0)
                                                {
                                                    csv.Cellamodi(1, o.nev, csvCellState.texString);
                                                    csv.Cellamodi(2, olv1, csvCellState.strDouble);
                                                    csv.Cellamodi(3, olv1 / olv2 * 100, csvCellState.strDouble);
                                                    csv.Write();
                                                }
                                            }
                                            if (par.tipus == 0)
                                            {
                                                olv1 = 0;
                                                per1 per1x = null;
                                                if (o.o1.Contains("+"))
                                                {
                                                    IEnumerable<per1> ie1 = o.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (o.o1.Contains("-"))
                                                {
                                                    IEnumerable<per1> ie1 = o.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (o.o1.Contains("/"))
                                                {
                                                    IEnumerable<per1> ie1 = o.o1.Split(';').Select(p => new per1 { o1 = p.Replace("/", "/-"), ossz = "-" });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (o.o1.Contains("*"))
                                                {
                                                    IEnumerable<per1> ie1 = o.o1.Split(';').Select(p => new per1 { o1 = p.Replace("*", "*-"), ossz = "-" });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                string szz = per1x.o1;
                                                szcella = 0;
                                                if (per1x.ossz == "+") szcella = 1;
                                                if (per1x.ossz == "-") szcella = -1;
                                                oszlopok = 1;
                                                while (FokszamOk(szz, out szcella, out ertekcella, out oszlopok))
                                                {
                                                    if (oszlopok == 1) olv1 = olv1 + FokszamErtekHavi(sorok, szz, 0, m1, m2);
                                                    else if (oszlopok == 2)
                                                        for (int j = 1; j <= m2x; j++) olv1 = olv1 + FokszamErtek(sorok, szz, aktidoszak.ev, j);
                                                    else if (oszlopok == 3)
                                                        olv1 = olv1 + FokszamErtekHavi(sorok, szz, 1, m1, m2);
                                                    if (szcella == 0) break;
                                                }
                                                szz = per1x.o1;
                                                szcella = 0;
                                                if (szz.Contains("+")) szcella = 1;
                                                if (szz.Contains("-")) szcella = -1;
                                                if (szz.Contains("/")) szcella = -1;
                                                if (szz.Contains("*")) szcella = -1;
                                                oszlopok = 1;
                                                while (FokszamOk(szz, out szcella, out ertekcella, out oszlopok))
                                                {
                                                    if (oszlopok == 1) olv2 = olv2 + FokszamErtekHavi(sorok, szz, 0, m1, m2);
                                                    else if (oszlopok == 2)
                                                        for (int j = 1; j <= m2x; j++) olv2 = olv2 + FokszamErtek(sorok, szz, aktidoszak.ev, j);
                                                    else if (oszlopok == 3)
                                                        olv2 = olv2 + FokszamErtekHavi(sorok, szz, 1, m1, m2);
                                                    if (szcella == 0) break;
                                                }
                                                if (olv2 != 0)
                                                {
                                                    csv.Cellamodi(1, o.nev, csvCellState.texString);
                                                    // In the tipus 0 CSV total row, cell 2 receives the
                                                    // percentage itself.
                                                    csv.Cellamodi(2, olv1 / olv2 * 100, csvCellState.strDouble);
                                                    csv.Write();
                                                }
                                            }
                                        }
                                    }
                                    // Clearing b2 here keeps the OSSZESITO block from running
                                    // again for later entries.
                                    b2 = false;
                                }
                                if (par.output == 0)
                                {
                                    PDFReport.r[1].uj(1);
                                    // Each entry starts a new row showing its name and its raw o1
                                    // formula in column q.
                                    PDFReport.r[1].cells[0, q] = ossz.nev + "    (" + ossz.o1 + ")";
                                    // FORGALMI fills each month column with olv1, appends "/" and
                                    // a percentage when olv2 is non-zero, and sets minusjellel[j +
                                    // 1] to 1. OSZLOPOSSZEG writes only olv1 per month. Any other
                                    // type leaves the month cells empty.
                                    if (ossz.type == "FORGALMI")
                                    {
                                        for (int j = 1; j <= m2x; j++)
                                        {
                                            olv1 = 0; olv2 = 0;
                                            per1 per1x = null;
                                            if (ossz.o1.Contains("+"))
                                            {
                                                IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                per1x = ie1.FirstOrDefault();
                                            }
                                            else if (ossz.o1.Contains("-"))
                                            {
                                                IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                per1x = ie1.FirstOrDefault();
                                            }
                                            else if (ossz.o1.Contains("/"))
                                            {
                                                IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Replace("/", "/-"), ossz = "-" });
                                                per1x = ie1.FirstOrDefault();
                                            }
                                            else if (ossz.o1.Contains("*"))
                                            {
                                                IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Replace("*", "*-"), ossz = "-" });
                                                per1x = ie1.FirstOrDefault();
                                            }
                                            string szz = per1x.o1;
                                            szcella = 0;
                                            if (per1x.ossz == "+") szcella = 1;
                                            if (per1x.ossz == "-") szcella = -1;
                                            oszlopok = 1;
                                            while (FokszamOk(szz, out szcella, out ertekcella, out oszlopok))
                                            {
                                                // In the per-month rows the range sums stop at m2x
                                                // instead of m2. In a full year, oszlopok 1 and 3
                                                // therefore cover slots 0 to 12, while oszlopok 2
                                                // takes only month j.
                                                if (oszlopok == 1) olv1 = olv1 + FokszamErtekHavi(sorok, szz, 0, m1, m2x);
                                                else if (oszlopok == 2) olv1 = olv1 + FokszamErtek(sorok, szz, aktidoszak.ev, j);
                                                else if (oszlopok == 3) olv1 = olv1 + FokszamErtekHavi(sorok, szz, 1, m1, m2x);
                                                if (szcella == 0) break;
                                            }
                                            PDFReport.r[1].cells[0, q + j] = strproc.Valutaformatum(olv1, false);
                                            szz = per1x.o1;
                                            szcella = 0;
                                            if (szz.Contains("+")) szcella = 1;
                                            if (szz.Contains("-")) szcella = -1;
                                            if (szz.Contains("/")) szcella = -1;
                                            if (szz.Contains("*")) szcella = -1;
                                            oszlopok = 1;
                                            while (FokszamOk(szz, out szcella, out ertekcella, out oszlopok))
                                            {
                                                if (oszlopok == 1) olv2 = olv2 + FokszamErtekHavi(sorok, szz, 0, m1, m2x);
                                                else if (oszlopok == 2) olv2 = olv2 + FokszamErtek(sorok, szz, aktidoszak.ev, j);
                                                else if (oszlopok == 3) olv2 = olv2 + FokszamErtekHavi(sorok, szz, 1, m1, m2x);
                                                if (szcella == 0) break;
                                            }
                                            PDFReport.r[1].minusjellel[j + 1] = 1;
                                            if (olv2 != 0)
                                                PDFReport.r[1].cells[0, q + j] = PDFReport.r[1].cells[0, q + j] + "/" + strproc.Valutaformatum(olv1 / olv2 * 100, true) + "%";
                                        }
                                    }
                                    else if (ossz.type == "OSZLOPOSSZEG")
                                    {
                                        for (int j = 1; j <= m2x; j++)
                                        {
                                            olv1 = 0;
                                            per1 per1x = null;
                                            if (ossz.o1.Contains("+"))
                                            {
                                                IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                per1x = ie1.FirstOrDefault();
                                            }
                                            else if (ossz.o1.Contains("-"))
                                            {
                                                IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                per1x = ie1.FirstOrDefault();
                                            }
                                            else if (ossz.o1.Contains("/"))
                                            {
                                                IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Replace("/", "/-"), ossz = "-" });
                                                per1x = ie1.FirstOrDefault();
                                            }
                                            else if (ossz.o1.Contains("*"))
                                            {
                                                IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Replace("*", "*-"), ossz = "-" });
                                                per1x = ie1.FirstOrDefault();
                                            }
                                            string szz = per1x.o1;
                                            szcella = 0;
                                            if (per1x.ossz == "+") szcella = 1;
                                            if (per1x.ossz == "-") szcella = -1;
                                            oszlopok = 1;
                                            while (FokszamOk(szz, out szcella, out ertekcella, out oszlopok))
                                            {
                                                if (oszlopok == 1) olv1 = olv1 + FokszamErtekHavi(sorok, szz, 0, m1, m2x);
                                                else if (oszlopok == 2) olv1 = olv1 + FokszamErtek(sorok, szz, aktidoszak.ev, j);
                                                else if (oszlopok == 3) olv1 = olv1 + FokszamErtekHavi(sorok, szz, 1, m1, m2x);
                                                if (szcella == 0) break;
                                            }
                                            PDFReport.r[1].cells[0, q + j] = strproc.Valutaformatum(olv1, false);
                                        }
                                    }
                                    // q moves past the month columns. With m2x 12, q goes from 1
                                    // to 13, so the tipus 1 value and percentage land in columns
                                    // 14 and 15.
                                    q = q + m2x;
                                    if (par.tipus == 1)
                                    {
                                        // For FORGALMI and OSZLOPOSSZEG rows, olv1 here still
                                        // holds the value computed for the last month, m2x.
                                        PDFReport.r[1].cells[0, q + 1] = strproc.Valutaformatum(olv1, false);
                                        if (olv2 != 0)
                                            PDFReport.r[1].cells[0, q + 2] = strproc.Valutaformatum(olv1 / olv2 * 100, true) + "%";
                                    }
                                }
                                if (par.output == 1)
                                {
                                    {
                                        short cella = 0;
                                        // CSV cells start at 1 through the pre-increment. The
                                        // entry's name and formula come first, followed by the
                                        // cells produced for each month.
                                        csv.Cellamodi(++cella, ossz.nev + "    (" + ossz.o1 + ")", csvCellState.texString);
                                        if (ossz.type == "FORGALMI")
                                        {
                                            for (int j = 1; j <= m2x; j++)
                                            {
                                                olv1 = 0; olv2 = 0;
                                                per1 per1x = null;
                                                if (ossz.o1.Contains("+"))
                                                {
                                                    IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (ossz.o1.Contains("-"))
                                                {
                                                    IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (ossz.o1.Contains("/"))
                                                {
                                                    IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Replace("/", "/-"), ossz = "-" });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (ossz.o1.Contains("*"))
                                                {
                                                    IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Replace("*", "*-"), ossz = "-" });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                string szz = per1x.o1;
                                                szcella = 0;
                                                if (per1x.ossz == "+") szcella = 1;
                                                if (per1x.ossz == "-") szcella = -1;
                                                oszlopok = 1;
                                                while (FokszamOk(szz, out szcella, out ertekcella, out oszlopok))
                                                {
                                                    if (oszlopok == 1) olv1 = olv1 + FokszamErtekHavi(sorok, szz, 0, m1, m2x);
                                                    else if (oszlopok == 2) olv1 = olv1 + FokszamErtek(sorok, szz, aktidoszak.ev, j);
                                                    else if (oszlopok == 3) olv1 = olv1 + FokszamErtekHavi(sorok, szz, 1, m1, m2x);
                                                    if (szcella == 0) break;
                                                }
                                                csv.Cellamodi(++cella, olv1, csvCellState.texString);
                                                szz = per1x.o1;
                                                szcella = 0;
                                                if (szz.Contains("+")) szcella = 1;
                                                if (szz.Contains("-")) szcella = -1;
                                                if (szz.Contains("/")) szcella = -1;
                                                if (szz.Contains("*")) szcella = -1;
                                                oszlopok = 1;
                                                while (FokszamOk(szz, out szcella, out ertekcella, out oszlopok))
                                                {
                                                    if (oszlopok == 1) olv2 = olv2 + FokszamErtekHavi(sorok, szz, 0, m1, m2x);
                                                    else if (oszlopok == 2) olv2 = olv2 + FokszamErtek(sorok, szz, aktidoszak.ev, j);
                                                    else if (oszlopok == 3) olv2 = olv2 + FokszamErtekHavi(sorok, szz, 1, m1, m2x);
                                                    if (szcella == 0) break;
                                                }
                                                if (olv2 != 0)
                                                    csv.Cellamodi(++cella, olv1 / olv2 * 100, csvCellState.strDouble);
                                            }
                                        }
                                        else if (ossz.type == "OSZLOPOSSZEG")
                                        {
                                            for (int j = 1; j <= m2x; j++)
                                            {
                                                olv1 = 0;
                                                per1 per1x = null;
                                                if (ossz.o1.Contains("+"))
                                                {
                                                    IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (ossz.o1.Contains("-"))
                                                {
                                                    IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Substring(1) + ";1d", ossz = p.Substring(0, 1) });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (ossz.o1.Contains("/"))
                                                {
                                                    IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Replace("/", "/-"), ossz = "-" });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                else if (ossz.o1.Contains("*"))
                                                {
                                                    IEnumerable<per1> ie1 = ossz.o1.Split(';').Select(p => new per1 { o1 = p.Replace("*", "*-"), ossz = "-" });
                                                    per1x = ie1.FirstOrDefault();
                                                }
                                                string szz = per1x.o1;
                                                szcella = 0;
                                                if (per1x.ossz == "+") szcella = 1;
                                                if (per1x.ossz == "-") szcella = -1;
                                                oszlopok = 1;
                                                while (FokszamOk(szz, out szcella, out ertekcella, out oszlopok))
                                                {
                                                    if (oszlopok == 1) olv1 = olv1 + FokszamErtekHavi(sorok, szz, 0, m1, m2x);
                                                    else if (oszlopok == 2) olv1 = olv1 + FokszamErtek(sorok, szz, aktidoszak.ev, j);
                                                    else if (oszlopok == 3) olv1 = olv1 + FokszamErtekHavi(sorok, szz, 1, m1, m2x);
                                                    if (szcella == 0) break;
                                                }
                                                csv.Cellamodi(++cella, olv1, csvCellState.texString);
                                            }
                                        }
                                        if (par.tipus == 1)
                                        {
                                            // The tipus 1 value and percentage follow the month
                                            // cells, again with the percentage only for a non-zero
                                            // olv2.
                                            csv.Cellamodi(++cella, olv1, csvCellState.strDouble);
                                            if (olv2 != 0)
                                                csv.Cellamodi(++cella, olv1 / olv2 * 100, csvCellState.strDouble);
                                        }
                                        // Write is called once per entry, after all of that
                                        // entry's cells have been set.
                                        csv.Write();
                                    }
                                }
                                if (par.output == 1)
                                {
                                    if (par.tipus == 1)
                                    {
                                        csv.Cellamodi(3, olv1, csvCellState.strDouble);
                                        if (olv2 != 0)
                                            csv.Cellamodi(4, olv1 / olv2 * 100, csvCellState.strDouble);
                                    }
                                }
                                // i counts finished entries and drives the next progress
                                // percentage.
                                i++;
                            }

                            catch (Exception e)
                            {
                                // The exception is rethrown unchanged, so a failure on any entry
                                // leaves the loop at once.
                                throw;
                            }
                        }
                    }
                }, new ProgressDialogSettings(okButton: true, cancelButton: true, canCancel: false));
                // The PDF is closed, finalized and saved the same way as in NAVEllista.
                if (par.output == 0)
                {
                    PDFReport.Vonalrajzol(0.0d, 100.0d);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    byte[] pdfadat = new byte[1];
                    PDFReport.pdfSave(ref pdfadat);
                }
                if (par.output == 1)
                {
                    // csv.Save runs once, after every entry has been processed.
                    csv.Save();
                }
                // b stays true throughout, so the result reflects only bbreak. Exceptions reach
                // the bare catch below and return false with nothing written to parx.err.
                return b && !bbreak;
            }
            catch
            {
                return false;
            }
        }
        
        /// <summary>
        /// Reads the KKAPCSOLATPARAMS section using the same HAVIOSSZPARAM entry shape as
        /// GetAllHaviossz, and additionally the optional KELL element. When KELL is present, it is
        /// parsed with Convert.ToBoolean, which accepts "true" or "false" in any case. When it is
        /// absent, kell defaults to true. A missing section yields an empty list, and a missing
        /// required element throws as in GetAllHaviossz.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public List<osziparam> GetAllKKapcs(int iid)
        {
            List<osziparam> osziparams = new List<osziparam>();
            string pp = GetIdoszakParam(iid);

            System.Xml.Linq.XElement iossziparams = strproc.FindStringParamXml(pp, "KKAPCSOLATPARAMS");
            if (iossziparams != null)
            {
                IEnumerable<System.Xml.Linq.XElement> ie = iossziparams.Elements("HAVIOSSZPARAM").Select(x => x);
                foreach (System.Xml.Linq.XElement item in ie)
                {
                    osziparam ossz = new osziparam();
                    ossz.srsz = Convert.ToInt32(item.Attribute("SORSZ").Value.ToString());
                    ossz.nev = item.Element("LABEL").Value;
                    ossz.type = item.Element("TIPUS").Value;
                    ossz.o1 = item.Element("OSZLOP1").Value;
                    ossz.o2 = item.Element("OSZLOP2").Value;
                    ossz.o3 = item.Element("OSZLOP3").Value;
                    ossz.o4 = item.Element("OSZLOP4").Value;
                    if (item.Element("KELL") != null)
                        ossz.kell = Convert.ToBoolean(item.Element("KELL").Value); else ossz.kell = true;

                    osziparams.Add(ossz);
                }
            }
            return osziparams;
        }

    }
}
