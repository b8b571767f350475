/*
 * Provides the Excel listing part of naplodataprovider. kt_valtozokcsere replaces "#NAP." tokens
 * in a text with values from two parameter strings and from apeh_apv rows, and GetMaxVersion
 * returns the latest exc_verzio of kexfej rows for the active period's year. excellistakieretekel
 * opens a template workbook and builds a KontirKiertekelo from ledger and VAT data for the date
 * range. It then walks the kexsor rows of one kexfej header under a progress dialog, evaluates
 * each formula into its cell and saves the workbook. The remaining methods add, copy, change and
 * delete kexfej headers together with their kexsor rows, each in its own kontirdataEntities
 * context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using System.Threading;
using naplodotnet.ProgressDialog;
namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Excel kiertekelés
        /// </summary>
        public string kt_valtozokcsere(string fgv, String hpparam, String cegparam,kontirdataEntities _wkdc)
        {
            String ltfgv = fgv;
            //cegadatok
            ltfgv = ltfgv.Replace("#NAP.CEGADAT.CEGNEV", strproc.FindStringParam(hpparam, "cegadatok_cegnev", String.Empty));
            ltfgv = ltfgv.Replace("#NAP.CEGADAT.CIM", strproc.FindStringParam(hpparam, "cegadatok_cegcim", String.Empty));

            //homonal
            ltfgv = ltfgv.Replace("#NAP.HOMON.ISMERTETO2", strproc.FindStringParam(hpparam, "homon_ismerteto_szoveg2", String.Empty));
            // The ISMERTETO2 token is replaced before ISMERTETO because the shorter token is a
            // prefix of the longer one and would otherwise consume it, leaving a stray "2" in the
            // text.
            ltfgv = ltfgv.Replace("#NAP.HOMON.ISMERTETO", strproc.FindStringParam(hpparam, "homon_ismerteto_szoveg", String.Empty));
            ltfgv = ltfgv.Replace("#NAP.HOMON.NKIERT", strproc.FindStringParam(hpparam, "homon_nkiertekeles_szoveg", String.Empty));
            ltfgv = ltfgv.Replace("#NAP.HOMON.FOKONYV", strproc.FindStringParam(hpparam, "homon_fokonyv_szoveg", String.Empty));
            // AFAAZON is replaced before AFA for the same prefix reason; reversing these two lines
            // would turn "#NAP.HOMON.AFAAZON" into the AFA text followed by "AZON".
            ltfgv = ltfgv.Replace("#NAP.HOMON.AFAAZON", strproc.FindStringParam(hpparam, "homon_afauss_szoveg", String.Empty));
            ltfgv = ltfgv.Replace("#NAP.HOMON.AFA", strproc.FindStringParam(hpparam, "homon_afa_szoveg", String.Empty));
            ltfgv = ltfgv.Replace("#NAP.HOMON.TAMAPLEIRAS", strproc.FindStringParam(hpparam, "homon_tamaplklemond_szoveg", String.Empty));
            ltfgv = ltfgv.Replace("#NAP.HOMON.VIZSGALATELN", strproc.FindStringParam(hpparam, "homon_vizsgalatelno_szoveg", String.Empty));
            ltfgv = ltfgv.Replace("#NAP.HOMON.NYILATKOZAT", strproc.FindStringParam(hpparam, "homon_nyilatkozat_szoveg", String.Empty));
            ltfgv = ltfgv.Replace("#NAP.HOMON.ALKALM", strproc.FindStringParam(hpparam, "homon_alkalmazhato_szoveg", String.Empty));
            ltfgv = ltfgv.Replace("#NAP.HOMON.EGYEBINF", strproc.FindStringParam(hpparam, "homon_egyebinformacio_szoveg", String.Empty));
            //APEH valtozokat az APEH APV táblából
            var valtquery = _wkdc.apeh_apv
                .Where(p => (p.valt_mezobol == 0 || p.valt_mezobol == 1 || p.valt_mezobol == 100)).OrderByDescending(p => p.valt_nev.Length);

            // Rows come ordered by descending name length, so a variable whose name extends
            // another's is substituted first, as with the fixed HOMON tokens above.
            foreach (apeh_apv valt in valtquery)
            {
                if (valt.valt_mezobol == 0)
                {
                    // For a mezobol value of 0, the lookup key in cegparam is the variable name
                    // itself.
                    ltfgv = ltfgv.Replace("#NAP." + valt.valt_nev, strproc.FindStringParam(cegparam, valt.valt_nev, string.Empty));
                }
                if (valt.valt_mezobol == 1 && !string.IsNullOrWhiteSpace(valt.valt_mezo) && !string.IsNullOrWhiteSpace(valt.valt_tabla))
                {
                    // For a mezobol value of 1, substitution happens only when the table is
                    // cegadatok, compared case-insensitively, and the lowercased field name is the
                    // lookup key; other tables leave the token untouched.
                    if (valt.valt_tabla.ToLower() == "cegadatok") ltfgv = ltfgv.Replace("#NAP." + valt.valt_nev, strproc.FindStringParam(cegparam, valt.valt_mezo.ToLower(), string.Empty));
                }
            }
            
            // Tokens that matched no rule stay in the returned text unchanged.
            return ltfgv;
        }
        /// <summary>
        ///  max átvezetési dátumot adja vissza excelhez, pdf-hez, ha nem hamis dátumot a felhsználó adott.
        /// </summary>
        /// <returns>aktuális máximum verzació a beállított időszakra.</returns>
        public DateTime GetMaxVersion()
        {
            // Starting from MinValue means an empty result set, or rows whose versions are all
            // null, returns DateTime.MinValue.
            DateTime dt = DateTime.MinValue;
            using (var _wkdc = new kontirdataEntities(prgvar.EFConnectionString))
            {
                // Only headers whose exc_ev equals the start year of the active period are
                // considered.
                var kquery = _wkdc.kexfej
                    .Where(p => p.exc_ev == prgvar.Aktidoszak.idoszak_kezdete.Year);

                foreach (kexfej k in kquery)
                {
                    // A null exc_verzio makes this comparison false, so null versions are skipped
                    // and the fallback to MinValue only satisfies the conversion.
                    if (k.exc_verzio > dt)
                    {
                        dt = k.exc_verzio ?? DateTime.MinValue;
                    }
                }
                return dt;
            }
        }

        /// <summary>
        /// Excel export 
        /// </summary>
        /// <returns>sikerult</returns>
        public bool excellistakieretekel(ref Listaparams parx)
        {
            // The culture is switched to invariant for the export and restored in the finally
            // block, including when an exception is thrown.
            CultureInfo oldCI = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Listaparams par = parx;
            // The workbook is opened from the company template folder plus the template name in
            // the header, inside the try block; the finally block closes it when it was opened.
            csvcreate exc = null;
            // bbreak is captured by the worker lambda and set there when the user cancels.
            bool bbreak = false;

            try
            {
                exc = new csvcreate(prgvar.TemplatePathCeg() + par.kfej.exc_sablonnev, "");
                var _wkdc = new kontirdataEntities(this.ConnString);
                
                idoszakwidthparams idoszak = GetIdoszak(par.datumtol);

                bool bret = true;
                // The helper carries the context, the active period and the date range; the VAT
                // rows and the monthly ledger values are attached to it before the evaluator is
                // built from it.
                var vseged = new ValtozoKiertekelesehezseged(_wkdc, prgvar.Aktidoszak);
                vseged.datumtol = par.datumtol;
                vseged.datumig = par.datumig;


                #region akkor kell az Afa üzemlap adatok newPKAfaUzem() hez
                vseged.afagyujtossorok = GetAllAfagyujtossorok(_wkdc, vseged.datumtol, vseged.datumig);
                #endregion akkor kell az Afa üzemlap adatok newPKAfaUzem() hez


                #region KLapResz
                vseged.fokonyvitorzsertekek = GettAllFokonyvitorzsertekHavibontasbanExcelhez(_wkdc, par);
                #endregion
                #region deli

                // The evaluator receives year and month bounds separately, so a range from the 3rd
                // to the 5th month gives Hotol 3 and Hoig 5.
                KontirKiertekelo kiertekelo = new KontirKiertekelo(vseged);

                kiertekelo.Evtol = vseged.datumtol.Year;
                kiertekelo.Evig = vseged.datumig.Year;
                kiertekelo.Hotol = vseged.datumtol.Month;
                kiertekelo.Hoig = vseged.datumig.Month;
                #endregion

                exc.Listakod = par.listakod; //listakod Excelfilename-ként használom (Nem választom szét)
                // pdffilename is read from the workbook only after Listakod has been assigned.
                par.pdffilename = exc.filename;

                // The rows are loaded into a collection before the dialog starts, so their count
                // is known for the progress percentage.
                var observable = new ObservableCollection<kexsor>(
                    from x in _wkdc.kexsor
                    where x.kexfejid == par.kfej.kexfejid
     
                    select x);

                int jx = observable.Count();
                ProgressDialogResult prs = ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, "Díjszabás alapján számított Excel összeállítása folyamatban...", (bw, e) =>
     {
         int i = 0;
         foreach(var rec in observable)
         {
             // On cancellation the loop stops, but the workbook is still saved afterwards and the
             // method returns false.
             if (bw.CancellationPending)
             {
                 bbreak = true;
                 break;
             }

             // The target cell is cleared first, so a row of an unknown type leaves an empty cell;
             // a null column or row falls back to 0.
             exc.GetCell(rec.range_col1 ?? 0, rec.range_row1 ?? 0).Value = string.Empty;
             // The C, T and N types all write the formula result as returned, D converts it to a
             // date, and NEWSHEET passes the result as a sheet name to SelectSheet.
             switch (rec.range_type)
             {
                 //cursor
                 case "C":
                     exc.SetCellValue(rec.range_col1 ?? 0, rec.range_row1 ?? 0, kiertekelo.f99KepletKiertekeles(rec.range_keplet));
                     break;
                 //szöveg
                 case "T":
                     exc.SetCellValue(rec.range_col1 ?? 0, rec.range_row1 ?? 0, kiertekelo.f99KepletKiertekeles(rec.range_keplet));
                     break;
                 // numerikus
                 case "N":
                     exc.SetCellValue(rec.range_col1 ?? 0, rec.range_row1 ?? 0, kiertekelo.f99KepletKiertekeles(rec.range_keplet));
                     break;
                 case "D":
                     object x = kiertekelo.f99KepletKiertekeles(rec.range_keplet);
                     DateTime d = DateTime.MinValue;
                     if (x is string)
                     {
                         // A string that fails to parse leaves d as DateTime.MinValue, because
                         // TryParse sets its out value to MinValue on failure.
                         DateTime.TryParse((string)x, out d);
                     }
                     if (x is DateTime)
                     {
                         d = (DateTime)x;
                     }
                     // A result that is neither a string nor a DateTime is written as
                     // DateTime.MinValue.
                     exc.SetCellValue(rec.range_col1 ?? 0, rec.range_row1 ?? 0, d);
                     break;
                 // új munkalap
                 case "NEWSHEET":
                     exc.SelectSheet(kiertekelo.f99KepletKiertekeles(rec.range_keplet).ToString());
                     break;
                 default:
                     break;
             }
             i++;
             // Integer arithmetic gives the percentage, so 3 of 8 rows reports 37; when there are
             // no rows the body never runs, so jx is never a zero divisor.
             bw.ReportProgress((int)(100 * i / jx));
         }
     }, new ProgressDialogSettings(true, true, false));

                exc.Saveas();

                // bret stays true, so the result is false only when the loop was cancelled.
                return (bret && (!bbreak));
            }
            catch (Exception ex)
            {
                Listaparams x = parx;
                // Both the exception message and its inner message, on a new line, are appended to
                // err, and the caller sees false.
                x.err += ex.Message + (ex.InnerException != null ? (Environment.NewLine + ex.InnerException.Message) : string.Empty);
                return false;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = oldCI;
                // The workbook is closed only if its constructor succeeded; a failure while
                // opening leaves exc null.
                if (exc != null) exc.Close();
            }
        }

        /// <summary>
        /// Excell range lista duplikálása
        /// </summary>
        /// <param name="akt">kiértékelő fej</param>
        /// <returns>Siker -> új fej id, Bukta -> 0</returns>
        public int excellistaduplical(kexfej akt)
        {
            using (var _wkdc = new kontirdataEntities(prgvar.EFConnectionString))
            {
                try
                {
                    //fej
                    kexfej nkf = new kexfej();
                    // The copy's name gets a 10-character suffix and is cut to 30 characters, so a
                    // 25-character name loses the last 5 characters of the suffix.
                    nkf.megnevezes = (akt.megnevezes + " (másolat)").SafeSubstring(0, 30);
                    nkf.exc_ev = akt.exc_ev;
                    nkf.exc_sablonnev = akt.exc_sablonnev;
                    _wkdc.kexfej.Add(nkf);
                    // The first save produces the generated kexfejid, which both the header code
                    // and the copied rows need.
                    _wkdc.SaveChanges();
                    _wkdc.kexfej.Attach(nkf);
                    // The new code is saved by the later SaveChanges together with the copied
                    // rows.
                    nkf.kexfejkod = "kiert.#" + nkf.kexfejid.ToString();
                    //elemek
                    var kquery = _wkdc.kexsor
                        .Where(p => p.kexfejid == akt.kexfejid);

                    foreach (kexsor k in kquery)
                    {
                        kexsor ks = new kexsor();
                        // Each copied row is linked to the new header; all other listed fields are
                        // taken over from the source row.
                        ks.kexfejid = nkf.kexfejid;
                        ks.munkafuzet_id = k.munkafuzet_id;
                        ks.range_col1 = k.range_col1;
                        ks.range_col2 = k.range_col2;
                        ks.range_din = k.range_din;
                        ks.range_keplet = k.range_keplet;
                        ks.range_name = k.range_name;
                        ks.range_row1 = k.range_row1;
                        ks.range_row2 = k.range_row2;
                        ks.range_type = k.range_type;
                        _wkdc.kexsor.Add(ks);
                    }
                    _wkdc.SaveChanges();

                    return nkf.kexfejid;
                }
                catch
                {

                    // Any exception yields 0, which callers read as failure since a saved header
                    // gets a generated id.
                    return 0;
                }
            }
        }

        /// <summary>
            /// törlés
            /// </summary>
            /// <param name="id">id</param>
        
        public bool excellistadel(int id)
        {
            using (var _wkdc = new kontirdataEntities(prgvar.EFConnectionString))
            {
                try
                {
                    //elemek
                    var kquery = _wkdc.kexsor
                            .Where(p => p.kexfejid == id);

                    foreach (kexsor k in kquery)
                    {
                        // The rows are marked for removal before the header, and the single
                        // SaveChanges below applies all the deletions together.
                        _wkdc.kexsor.Remove(k);
                    }
                    //fej
                    _wkdc.kexfej.Remove(_wkdc.kexfej
                        .First(p => p.kexfejid == id));

                    _wkdc.SaveChanges();

                    return true;
                }
                catch
                {

                    return false;
                }
            }
        }
        /// <summary>
        /// új fej
        /// </summary>
        /// <returns>siker</returns>
        public bool excellistaadd(kexfej nadat)
        {
            using (var _wkdc = new kontirdataEntities(prgvar.EFConnectionString))
            {
                try
                {
                    _wkdc.kexfej.Add(nadat);
                    // The first save assigns kexfejid, and the second save stores the kexfejkod
                    // built from it, such as "kiert.#12" for id 12.
                    _wkdc.SaveChanges();
                    _wkdc.kexfej.Attach(nadat);
                    nadat.kexfejkod = "kiert.#" + nadat.kexfejid.ToString();
                    _wkdc.SaveChanges();

                    return true;
                }
                catch
                {

                    return false;
                }
            }
        }
        /// <summary>
        /// módosítás
        /// </summary>
        /// <param name="nadat">átirandó adatok</param>
        /// <returns>siker vagy nem</returns>
        public bool excellistamodi(kexfej nadat)
        {
            using (var _wkdc = new kontirdataEntities(prgvar.EFConnectionString))
            {
                try
                {
                    //fej
                    kexfej akt = _wkdc.kexfej
                        .FirstOrDefault(p => p.kexfejid == nadat.kexfejid);
                    // If no header matches, akt is null, the Attach call throws, and the catch
                    // returns false.
                    _wkdc.kexfej.Attach(akt);
                    akt.megnevezes = nadat.megnevezes;
                    // Only the name and the template name are copied; exc_ev and kexfejkod keep
                    // their stored values.
                    akt.exc_sablonnev = nadat.exc_sablonnev;

                    _wkdc.SaveChanges();

                    return true;
                }
                catch
                {

                    return false;
                }
            }
        }
    }
}
