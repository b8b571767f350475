/*
 * Imports printed-form definitions into the database from two formats, each inside its own
 * transaction: an XML definition file (AnynetBetolt) and a comma-separated line file
 * (NavcsvBetolt). In the XML path, the nested bdokumtafej records under the root are walked three
 * times. Each pass turns every record's bdokumtasor name/value pairs into a different target: form
 * headers with their rows and elements (through Anyomtatvanyload), variable definitions, and the
 * parameter string of the period for the data year. The CSV path groups consecutive lines by their
 * first column, creates the form header or clears its rows, and then writes one row per line. Both
 * paths open the connection explicitly, commit only when no error was recorded, roll back on
 * failure or exception, and close the connection in finally.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.OleDb;
using System.IO;
using System.IO.Compression;
using System.Text;
using Ionic.Zip;
using System.Data.Entity;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Anyomtatvanylista + apeh_nytalapdef import
        /// input file nyomtatvany XML formátumban
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="err"></param>
        /// <returns>siker?</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AnynetBetolt(string filename, ref string err)
        {
            // Effective date taken from the root attribute; it stays MinValue only if the method
            // returns before reading it.
            DateTime d = DateTime.MinValue;
            // Data year from the root's adatev attribute; it becomes the hasznalt value of
            // imported headers and picks the period (January 1 of that year).
            Int32 e = 0;
            kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
            // Kept null until the transaction begins, so the catch block can tell whether there is
            // anything to roll back.
            DbContextTransaction _wkti = null;
            try
            {
                // The connection is opened by hand so that the transaction and every later query
                // share one connection until finally closes it.
                _wkdc.Database.Connection.Open();
                _wkti = _wkdc.Database.BeginTransaction();
                // A missing or malformed file throws here and is reported through the catch block
                // with the exception message.
                XElement tmp = XElement.Load(filename);
                if (tmp != null)
                {
                    ls idokereso = new ls();
                    // Both root attributes are required; a missing one sets err and returns false
                    // before anything has been written or saved.
                    if (tmp.Attribute("hatalyonidoatmsoditsa") != null)
                    {
                        // Convert.ToDateTime throws on an unparsable value, which ends in the
                        // catch block and rolls back.
                        d = Convert.ToDateTime(tmp.Attribute("hatalyonidoatmsoditsa").Value);
                    }
                    else {
                        err = "Nyomtatvany definíciós file beolvasása közben hiba történt.";
                        return false;
                    }
                    if (tmp.Attribute("adatev") != null)
                    {
                        e = Convert.ToInt32(tmp.Attribute("adatev").Value);
                    }
                    else {
                        err = "Nyomtatvany definíciós file beolvasása közben hiba történt.";
                        return false;
                    }
                    // First pass: the records are the bdokumtafej children of the root's
                    // bdokumtafej elements, so only the nested level is read.
                    var tb = from _c in tmp.Elements("bdokumtafej") where _c != null select _c;
                    if (tb != null)
                    {
                        IEnumerable<XElement> lista = tb.Elements("bdokumtafej").Select(t => t);
                        foreach (var l in lista)
                        {

                            IEnumerable<XElement> s = l.Elements("bdokumtasor").Select(t => t);

                            apeh_nyt _o = new apeh_nyt();
                            foreach (var x in s)
                            {
                                // A bdokumtasor without a mezonev attribute throws a
                                // NullReferenceException here and aborts the whole import through
                                // the catch block.
                                String ff = x.Attribute("mezonev").Value;
                                String ii = x.Value;

                                // Order matters: the semicolon form is reduced to the bare form
                                // first, so both end as a less-than sign, e.g. "a&lt;b" -> "a&ltb"
                                // -> "a<b".
                                ii = ii.MindStringCsere("&lt;", "&lt");
                                ii = ii.MindStringCsere("&lt", "<");
                                strproc.SetProperty(_o, ff, ii);
                            }
                            // Records that do not fill nyomtip_azon are skipped, so the same
                            // record list can also carry rows meant for the other passes.
                            if (!String.IsNullOrWhiteSpace(_o.nyomtip_azon))
                            {
                                _o.nyomtip_friss = d;
                                var o = Egyapeh_nytadatkiolvas(_wkdc, _o.nyomtip_azon);
                                // The file is applied when the stored header is absent, undated
                                // (treated as MinValue), or not newer than the file. For example,
                                // a stored date of 2020-01-01 and a file date of 2021-01-01 lead
                                // to an import, while a stored date of 2022-01-01 skips this
                                // header. Equal dates re-import.
                                if (o == null || (o.nyomtip_friss ?? DateTime.MinValue) <= _o.nyomtip_friss)
                                {
                                    // The narrowing cast keeps year values such as 2023 unchanged;
                                    // only values above 32767 would wrap.
                                    _o.hasznalt = (Int16)e;
                                    var ok = Apeh_nytadatujmodi(_wkdc, _o);
                                    // The non-short-circuit &= still runs the row and element
                                    // reload when the header write reported failure; any false
                                    // result returns before the commit.
                                    ok &= Anyomtatvanyload(_wkdc, tmp, _o.nyomtip_azon);
                                    if (!ok)
                                    {
                                        err = "Nyomtatvány definíciós állomány beolvasása közben hiba történt! (" + _o.nyomtip_azon + ")";
                                        return false;
                                    }
                                }
                            }
                        }
                    }

                    // Second pass over the same nested records, this time read as variable
                    // definitions matched by valt_nev.
                    var vt = from _c in tmp.Elements("bdokumtafej") where _c != null select _c;
                    if (vt != null)
                    {
                        #region foreach vt
                        IEnumerable<XElement> lista = vt.Elements("bdokumtafej").Select(t => t);
                        foreach (var l in lista)
                        {
                            apeh_apv _a = new apeh_apv();
                            IEnumerable<XElement> s = l.Elements("bdokumtasor").Select(t => t);

                            foreach (var x in s)
                            {
                                String ff = x.Attribute("mezonev").Value;
                                String ii = x.Value;

                                ii = ii.MindStringCsere("&lt;", "&lt");
                                ii = ii.MindStringCsere("&lt", "<");
                                strproc.SetProperty(_a, ff, ii);
                            }
                            var _tv = _wkdc.apeh_apv.Where(_c => _c.valt_nev == _a.valt_nev);
                            // Count() runs a store query, so the match is decided against rows
                            // already in the database.
                            if (_tv.Count() == 0)
                            {
                                _wkdc.apeh_apv.Add(_a);
                            }
                            else
                            {
                                // Every stored row with the same valt_nev gets the imported field
                                // values, not just the first one.
                                var _vtk = _wkdc.apeh_apv.Where(_c => _c.valt_nev == _a.valt_nev);
                                foreach (var item in _vtk)
                                {
                                    item.valt_formatum = _a.valt_formatum;
                                    item.valt_hint = _a.valt_hint;
                                    item.valt_hossz = _a.valt_hossz;
                                    item.valt_label = _a.valt_label;
                                    item.valt_mezo = _a.valt_mezo;
                                    item.valt_mezobol = _a.valt_mezobol;
                                    item.valt_sorrend = _a.valt_sorrend;
                                    item.valt_tabla = _a.valt_tabla;
                                    item.valt_tipus = _a.valt_tipus;

                                }
                            }
                        }
                        #endregion
                    }

                    var dok = from _c in tmp.Elements("bdokumtafej") where _c != null select _c;
                    // An adatev outside 1..9999 makes this DateTime constructor throw, which is
                    // handled by the catch block. The third pass runs only when a period exists
                    // for the year.
                    idokereso.ido_szak = GetIdoszak(new DateTime(e, 1, 1));
                    // Working copy of the period's parameter string, which the third pass edits in
                    // place.
                    string tempstr = idokereso.ido_szak != null ? idokereso.ido_szak.hpparam : null;
                    if (dok != null && idokereso.ido_szak != null)
                    {

                        IEnumerable<XElement> lista = dok.Elements("bdokumtafej").Select(t => t);
                        foreach (var l in lista)
                        {
                            IEnumerable<XElement> s = l.Elements("bdokumtasor").Select(t => t);
                            foreach (var x in s)
                            {
                                String ff = x.Attribute("mezonev").Value;
                                String ii = x.Value;

                                ii = ii.MindStringCsere("&lt;", "&lt");
                                ii = ii.MindStringCsere("&lt", "<");
                                // Every name/value pair of every nested record is written into the
                                // parameter string, not only the pairs of a particular record
                                // type.
                                strproc.SetStringParam(ref tempstr, ff, ii);
                            }
                        }
                        // The file's effective date is stored in the string under hatalyotolido
                        // after all field pairs are applied.
                        strproc.SetDatumParam(ref tempstr, "hatalyotolido", d);
                        if (SaveParam(_wkdc, (int)idokereso.ido_szak.idoszak_azonosito, tempstr))
                        {
                            // modify in Application list, too
                            idoszakwidthparams id = prgvar.idoszakok.Find(idokereso.cel);
                            // Runs only after SaveParam succeeded, so the in-memory period list is
                            // not changed when the store write fails.
                            id.hpparam = tempstr;
                        }
                    }

                }
                // err is a ref parameter, so a non-empty value passed in by the caller also leads
                // to rollback and a false return.
                if (string.IsNullOrEmpty(err))
                {
                    _wkdc.SaveChanges();
                    _wkti.Commit();
                }
                else
                {
                    if (_wkti != null)
                        _wkti.Rollback();
                }
                return string.IsNullOrEmpty(err);
            }
            catch (Exception ex)
            {
                if (_wkti != null)
                    _wkti.Rollback();
                err = "Hiba a nyoamtatványdef beolvasása közben!" + ex.Message + (ex.InnerException != null ? Environment.NewLine + ex.InnerException.Message : String.Empty);
                return false;
            }
            finally
            {
                // The connection is closed whether the method returned, failed or threw, because
                // it was opened by hand above.
                if (_wkdc.Database.Connection.State == System.Data.ConnectionState.Open)
                    _wkdc.Database.Connection.Close();
            }
        }

        /// <summary>
        /// Rebuilds the form rows (apeh_nyo) and form elements (apeh_ael) of one form identifier
        /// from the same nested records. The existing entries of each kind are removed first, and
        /// only records whose nyomtip_azon equals the argument are added back. The removal results
        /// are combined with &amp;, so both kinds are processed even when the first removal reports
        /// failure. The added entities are saved only by the caller's SaveChanges.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Anyomtatvanyload(kontirdataEntities _wkdc, XElement doc, String nyomtip_azon)
        {
            Boolean ok = true;
            var nyo = from _c in doc.Elements("bdokumtafej") where _c != null select _c;
            if (nyo != null)
            {
                ok &= Apeh_nyomindtorol(_wkdc, nyomtip_azon);
                IEnumerable<XElement> lista = nyo.Elements("bdokumtafej").Select(t => t);
                foreach (var l in lista)
                {
                    IEnumerable<XElement> s = l.Elements("bdokumtasor").Select(t => t);
                    apeh_nyo _n = new apeh_nyo();
                    foreach (var x in s)
                    {
                        String ff = x.Attribute("mezonev").Value;
                        String ii = x.Value;

                        ii = ii.MindStringCsere("&lt;", "&lt");
                        ii = ii.MindStringCsere("&lt", "<");
                        strproc.SetProperty(_n, ff, ii);
                    }
                    // Records belonging to other forms, or with no identifier, are built but
                    // discarded.
                    if (_n.nyomtip_azon == nyomtip_azon)
                    {
                        _wkdc.apeh_nyo.Add(_n);
                    }
                }

            }
            var ael = from _c in doc.Elements("bdokumtafej") where _c != null select _c;
            if (ael != null)
            {
                ok &= Apeh_aelmindtorol(_wkdc, nyomtip_azon);
                IEnumerable<XElement> lista = ael.Elements("bdokumtafej").Select(t => t);
                foreach (var l in lista)
                {
                    IEnumerable<XElement> s = l.Elements("bdokumtasor").Select(t => t);
                    apeh_ael _n = new apeh_ael();
                    foreach (var x in s)
                    {
                        String ff = x.Attribute("mezonev").Value;
                        String ii = x.Value;

                        ii = ii.MindStringCsere("&lt;", "&lt");
                        ii = ii.MindStringCsere("&lt", "<");
                        strproc.SetProperty(_n, ff, ii);
                    }
                    if (_n.nyomtip_azon == nyomtip_azon)
                    {
                        _wkdc.apeh_ael.Add(_n);
                    }
                }

            }
            return ok;
        }
        /// <summary>
        /// Splits on every comma with no quote handling, so a quoted field containing a comma
        /// spills into the next column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string[] NavcsvValues(string s0)
        {
            return s0.Split(',');
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        string Navcsvindexszerint(string[] csvtomb, int index)
        {
            // A short line yields an empty string instead of throwing. For example, a 3-column
            // array read at index 5 returns "".
            if (csvtomb.Count() <= index) return String.Empty;

            return csvtomb[index];
        }
        /// <summary>
        /// Input file CSV kiterjesztejű, nyomtatvány definíciót és annak sorait olvassa be.
        /// </summary>
        /// <param name="filename">CSV állomány</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool NavcsvBetolt(string filename, ref string err)
        {
            kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
            DbContextTransaction _wkti = null;
            try
            {
                _wkdc.Database.Connection.Open();
                _wkti = _wkdc.Database.BeginTransaction();

                // The file is decoded with Windows code page 1250, which keeps Central European
                // accented characters intact.
                String[] lines = File.ReadAllLines(filename, System.Text.Encoding.GetEncoding(1250));
                string ozon = string.Empty;
                Boolean ok = true;
                foreach (string line in lines)
                {
                    string[] systemValues = NavcsvValues(line);
                    // Any line whose first column is the header label is skipped, not only the
                    // first line.
                    if (Navcsvindexszerint(systemValues, 0) == "Nyomtatványazonosító")
                    {
                        continue;
                    }
                    // A new group starts whenever the first column differs from the previous line,
                    // so each form's lines are expected to be contiguous. Returning to an earlier
                    // identifier repeats the lookup and, for an existing form, the delete.
                    if (ozon != Navcsvindexszerint(systemValues, 0))
                    {
                        ozon = Navcsvindexszerint(systemValues, 0);
                        var o = Egyapeh_nytadatkiolvas(_wkdc, ozon);
                        if (o == null)
                        {
                            apeh_nyt data = new apeh_nyt();
                            short h = 0;
                            // The year is built from the identifier's first two characters, for
                            // example "21..." gives 2021. If they are not digits, TryParse leaves
                            // 0. An identifier shorter than two characters throws and rolls back.
                            short.TryParse("20" + ozon.Substring(0, 2), out h);
                            data.hasznalt = h;
                            data.nyomtip_azon = ozon;
                            data.tablazat = 0;
                            _wkdc.apeh_nyt.Add(data);
                        }
                        else
                        {
                            // For an existing form, the raw SQL delete runs at once rather than at
                            // SaveChanges, clearing its stored rows before the group's lines are
                            // written.
                            _wkdc.Database.ExecuteSqlCommand("DELETE FROM APEH_NYO WHERE NYOMTIP_AZON=@p0", ozon);
                        }
                    }
                    apeh_nyo datasor = Apeh_nyoEgysorkiolvas(_wkdc, ozon, Navcsvindexszerint(systemValues, 1));
                    Boolean firstTime = false;
                    // An empty identifier on the returned row marks it as new: it gets nemhaszn1 =
                    // 2 and zeroed flags, while a found row gets nemhaszn1 = 1. The result is
                    // assumed to be non-null.
                    if (string.IsNullOrEmpty(datasor.nyomtip_azon))
                    {
                        firstTime = true;
                        datasor.nemhaszn1 = 2;
                        datasor.kellnullas = 0;
                        datasor.nemhaszn2 = 0;
                        datasor.nemhaszn3 = 0;
                        datasor.nemhaszn4 = 0;
                        datasor.nemhaszn5 = 0;
                        datasor.nemhaszn6 = 0;
                    }
                    else
                    {
                        datasor.nemhaszn1 = 1;
                    }
                    datasor.nyomtip_azon = ozon;
                    // Column layout: 0 form id, 1 code, 2 adoazon, 3 data type, 4 max length, 5
                    // page, 6 row, 7 column, 8 "D" for dynamic, 9 eazon.
                    datasor.kod = Navcsvindexszerint(systemValues, 1);
                    datasor.adattip = Navcsvindexszerint(systemValues, 3);
                    datasor.adoazon = Navcsvindexszerint(systemValues, 2);
                    datasor.dinamikus = Navcsvindexszerint(systemValues, 8) == "D" ? (short)1 : (short)0;
                    datasor.eazon = Navcsvindexszerint(systemValues, 9);
                    datasor.lap = Navcsvindexszerint(systemValues, 5);
                    // An empty or non-numeric length, row or column makes Convert.ToInt16 throw,
                    // which aborts and rolls back the whole file.
                    datasor.max_hossz = Convert.ToInt16(Navcsvindexszerint(systemValues, 4));
                    datasor.oszlop = Convert.ToInt16(Navcsvindexszerint(systemValues, 7));
                    datasor.sor = Convert.ToInt16(Navcsvindexszerint(systemValues, 6));
                    ok &= Apeh_nyoadatujmodi(_wkdc, datasor, firstTime);
                }
                if (ok)
                {
                    _wkdc.SaveChanges();
                    _wkti.Commit();
                }
                else
                {
                    err = "Nyomtatványdefinició és sorainak betöltése nem sikerült";
                    if (_wkti != null)
                        _wkti.Rollback();
                }
                // Non-short-circuit &: when ok is false, err has just been set, so the result is
                // false. A non-empty err passed in by the caller also gives false, even after a
                // commit.
                return string.IsNullOrEmpty(err) & ok;
            }
            catch (Exception e)
            {
                if (_wkti != null)
                    _wkti.Rollback();
                err = "Hiba a nyoamtatványdef beolvasása közben!" + e.Message + (e.InnerException != null ? Environment.NewLine + e.InnerException.Message : String.Empty);
                return false;
            }
            finally
            {
                if (_wkdc.Database.Connection.State == System.Data.ConnectionState.Open)
                    _wkdc.Database.Connection.Close();
            }
        }
    }
}
