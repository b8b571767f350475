/*
 * Loads exchange rates into the arfolyam table, and reads and writes the logged-in user's data.
 * Rates come either from MNB.MnbRequest XML, one request per currency type, or from the first
 * worksheet of an Excel file. Both paths run in one transaction on a fresh kontirdataEntities:
 * they update a row with the same currency, bank 1 and date, or add a new one. They save once at
 * the end and roll back if anything fails. The user methods fill the shared prgvar state
 * (Aktuseradat, Userjogok, Aktidoszak_id) from kruser rows and store the chosen period back into
 * the user's XML profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Data.SqlClient;
using System.Linq.Expressions;
using Ionic.Zip;
using Spire.Xls;
using System.Xml.Linq;
using System.Security.Cryptography;
using System.Data.Entity;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MnbSoap(DateTime d0, DateTime d1)
        {
            kontirdataEntities kdc = new kontirdataEntities(prgvar.EFConnectionString);

            DbContextTransaction t = null;

            try
            {
                // The connection is opened by hand so that the transaction and SaveChanges share
                // it; finally closes it on every path.
                kdc.Database.Connection.Open();
                t = kdc.Database.BeginTransaction();

                List<devizatip> lst_dt = new List<devizatip>();

                // Currency codes come from the wkdc context, not kdc; types with a null devrovnev
                // are skipped because they cannot be requested.
                lst_dt = (from dt in wkdc.devizatip where dt.devrovnev != null orderby dt.devrovnev select dt).ToList<devizatip>();

                foreach (devizatip dt_item in lst_dt)
                {
                    StringReader szr = new StringReader(MNB.MnbRequest(d0, d1, dt_item.devrovnev));

                    XElement xmlData = XElement.Load(szr);

                    // Each Day element is one rate; the date is read from its unit attribute and
                    // the rate from its Value child, and days missing either are ignored.
                    var Result = from Rates in xmlData.Elements("Day")
                                 select Rates;

                    foreach (XElement item in Result)
                    {
                        arfolyam arf = new arfolyam()
                        {
                            bankid = 1,
                            devrovnev = dt_item.devrovnev,
                        };

                        if (item.Attribute("unit") != null && item.Element("Value") != null)
                        {
                            arf.devdat = Convert.ToDateTime(item.Attribute("unit").Value);
                            arf.devertk = Convert.ToDecimal(item.Element("Value").Value);
                            // All three rate fields get the same value, so a later import of the
                            // same day overwrites all three.
                            arf.deverte = arf.devertk;  //alapból egységgel nem számolunk
                            arf.devertv = arf.devertk;

                            // The query runs against the database, so rows added earlier in this
                            // loop but not yet saved are not found here; Count and the foreach
                            // each run it once.
                            var q1 = from arfrow in kdc.arfolyam where
                                     (arfrow.devrovnev == arf.devrovnev &&
                                      arfrow.bankid == arf.bankid &&
                                      arfrow.devdat == arf.devdat) select arfrow;

                            if(q1.Count() > 0) //ha van ilyen bejegyzéssel update-eljük
                            {
                                foreach (arfolyam arffnd_rec in q1)
                                {
                                    arffnd_rec.deverte = arf.devertk;
                                    arffnd_rec.devertk = arf.devertk;
                                    arffnd_rec.devertv = arf.devertk;
                                    // An overwritten row has its three EUR rate fields reset to
                                    // zero.
                                    arffnd_rec.deverteure = 0;
                                    arffnd_rec.deverteurk = 0;
                                    arffnd_rec.deverteurv = 0;
                                }
                            }
                            else
                            {
                                kdc.arfolyam.Add(arf);
                            }
                        }
                    }
                }
                // Nothing is written until every currency has been fetched; one failing request or
                // unparsable value rolls back the whole period and returns false.
                kdc.SaveChanges();
                t.Commit();
                return true;
            }
            catch
            {
                if (t != null) t.Rollback();
                return false;
            }
            finally
            {
                if (kdc.Database.Connection.State == System.Data.ConnectionState.Open)
                    kdc.Database.Connection.Close();
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MnbExcelimport(DateTime d0, DateTime d1, string file)
        {

            kontirdataEntities kdc = new kontirdataEntities(prgvar.EFConnectionString);

            DbContextTransaction t = null;
            
            try
            {
                string dnem;
                kdc.Database.Connection.Open();
                t = kdc.Database.BeginTransaction();
                Workbook workbook = new Workbook();
                // Expected layout: row 1 holds currency headers, column 1 holds dates, and data
                // starts at row 3, column 3.
                workbook.LoadFromFile(file); //fájl beolvasása
                Worksheet sheet = workbook.Worksheets[0];
                int libor_row = 1;
                int libor_col = 1;
                CellRange range = sheet.Range[libor_row, libor_col];
                string libor = range.Value;
                int MaxSor = sheet.LastRow;
                int MaxOszlop = sheet.LastColumn;
                dnem = string.Empty;
                DateTime mifs;
                for (int i = 3; i <= MaxOszlop; i++) //oszlopok lépkedése
                {
                    // The first three characters of the header are the currency code, e.g. a
                    // header of "EUR rate" gives "EUR"; columns whose code is not in devizatip are
                    // skipped.
                    dnem = ExcelStringAdatOlvas(sheet, 1, i).SafeSubstring( 0, 3);
                    if (kdc.devizatip.FirstOrDefault(dt => dt.devrovnev == dnem) != null)//devizanem megvan
                    {
                        for (int j = 3; j <= MaxSor; j++) //sorok lépkedése
                        {
                            range = sheet.Range[j, 1];
                            // Every row from 3 to LastRow is converted to a date, even outside the
                            // range, so a cell that does not convert throws and the whole import
                            // rolls back.
                            mifs = Convert.ToDateTime(range.Value);
                            // Both ends are inclusive, so rows dated exactly d0 or d1 are
                            // imported.
                            if (mifs >= d0 && mifs <= d1)
                            {

                                arfolyam arf;

                                range = sheet.Range[j, i];
                                arf = new arfolyam();
                                arf.bankid = 1;
                                arf.devrovnev = dnem;
                                arf.devdat = mifs;
                                arf.devertk = Convert.ToDecimal(range.Value);
                                arf.deverte = arf.devertk; //alapból egységgel nem számolunk
                                arf.devertv = arf.devertk;

                                // The same match key as the XML import (currency, bank 1, date);
                                // only saved rows are seen, because pending Adds are not in the
                                // database query.
                                arfolyam arffnd_rec = kdc.arfolyam.Where(arfrow => (arfrow.devrovnev == arf.devrovnev &&
                                      arfrow.bankid == arf.bankid &&
                                      arfrow.devdat == arf.devdat)).FirstOrDefault();

                                if(arffnd_rec != null) //ha létezik BE frissítjük
                                {
                                    arffnd_rec.deverte = arf.devertk;
                                    arffnd_rec.devertk = arf.devertk;
                                    arffnd_rec.devertv = arf.devertk;
                                    arffnd_rec.deverteure = 0;
                                    arffnd_rec.deverteurk = 0;
                                    arffnd_rec.deverteurv = 0;
                                }
                                else //ha nem létezik BETESZÜNK
                                {
                                    kdc.arfolyam.Add(arf);
                                }
                            }

                        }
                    }
                }
                // The workbook is released before saving, so the file is no longer needed by the
                // time the transaction commits.
                workbook.Dispose();
                kdc.SaveChanges();
                t.Commit();
                return true;
            }
            catch
            {
                if (t != null) t.Rollback();
                return false;
            }
            finally
            {
                if (kdc.Database.Connection.State == System.Data.ConnectionState.Open)
                    kdc.Database.Connection.Close();
            }
        }

        //felhasználói adatok kiolvasása
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserParams UserAdatKiolvas(int uid, bool aktjogok)
        {
            // Returns a UserParams for uid; rights are loaded only when aktjogok is true.
            UserParams Userparamtomb = new UserParams();
            List<kruser> kr = new List<kruser>();
            kr = wkdc.kruser.Where(alk => alk.kruserid == uid).ToList<kruser>();
            if (kr.Count > 0)
            {
                Userparamtomb.User = kr[0];
                if (aktjogok)
                    Userparamtomb.userjogok = UserJogokKiolvas(Userparamtomb.User.kruserid, Userparamtomb.User.krusergroupid, aktjogok);
            }
            else
            {
                // The else branch and the profile check below use Userparamtomb.User directly, so
                // UserParams must start with a User object.
                Userparamtomb.User.kruserid = 0;
            }
            if (string.IsNullOrEmpty(Userparamtomb.User.userprofile))
            {
                // An empty profile gets the xml_min default, so callers can always parse it as
                // XML.
                Userparamtomb.User.userprofile = UserParamText.xml_min; 
            }
            return Userparamtomb;
        }

        // --------------------- adatok egyéb kiolvasások -----------------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void prgvar_altpar_feltolt()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UserParamsKiolvas()
        {
            // Reads the current user's profile; if several rows match, the last one wins.
            IQueryable<string> iqs_up = wkdc.kruser.Where(ku => ku.kruserid == prgvar.Aktuseradat.kruserid).Select(ku => ku.userprofile);
            foreach (string iqs_up_item in iqs_up)
            {
                prgvar.Aktuseradat.userprofile = iqs_up_item;
            }

            if (string.IsNullOrEmpty(prgvar.Aktuseradat.userprofile))
            {
                prgvar.Aktuseradat.userprofile = UserParamText.xml_min;
            }

            // A profile that is not valid XML throws here.
            XElement xel = XElement.Parse(prgvar.Aktuseradat.userprofile);

            // A missing or empty period element gives period 0; a non-numeric value or one outside
            // the Int16 range throws.
            if (xel.Element(UserParamText.xml_idoszakszama) != null && !string.IsNullOrEmpty(xel.Element(UserParamText.xml_idoszakszama).Value))
                prgvar.Aktidoszak_id = Convert.ToInt16(xel.Element(UserParamText.xml_idoszakszama).Value);
            else
                prgvar.Aktidoszak_id = 0;
        }

        //UserParamWrite
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UserParamWrite()
        {
            string iqs_up = string.Empty;
            // Opposite of UserParamsKiolvas: the stored profile is parsed, defaulting to xml_min
            // when empty, and the period element is created if missing and then set to
            // Aktidoszak_id.
            IQueryable<kruser> iqs_up1 = wkdc.kruser.Where(ku1 => ku1.kruserid == prgvar.Aktuseradat.kruserid);
            foreach (kruser iqs_up_item in iqs_up1)
            {
                iqs_up = iqs_up_item.userprofile;
                if (string.IsNullOrEmpty(iqs_up))
                {
                    iqs_up = UserParamText.xml_min;
                }

                XElement xel_i = XElement.Parse(iqs_up);
                XElement xel_i_idosz = xel_i.Element(UserParamText.xml_idoszakszama);
                if (xel_i_idosz == null)
                {
                    xel_i_idosz = new XElement(UserParamText.xml_idoszakszama);
                    xel_i.Add(xel_i_idosz);
                }
                xel_i_idosz.Value = prgvar.Aktidoszak_id.ToString();

                iqs_up = xel_i.ToString();
                iqs_up_item.userprofile = iqs_up;
            }
            // SaveChanges on wkdc also writes any other pending changes tracked by that shared
            // context.
            wkdc.SaveChanges();
        }

        //UserAdatKiolvasUj
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool UserAdatKiolvasUj(string unev, string pass)
        {
            try
            {

                DateTime minD = new DateTime(2011, 1, 1); ;
                kontirdataEntities gkdc = new kontirdataEntities(ConnString);
                List<kruser> lstkr = new List<kruser>();
                // With an empty password, only accounts whose stored password is null match;
                // otherwise the account name and password must both be equal.
                if (!string.IsNullOrEmpty(pass))
                {
                    lstkr = (from alk in gkdc.kruser where (alk.accnev == unev && alk.jelszo == pass) select alk).ToList<kruser>();
                }
                else
                {
                    lstkr = (from alk in gkdc.kruser where (alk.accnev == unev && alk.jelszo == null) select alk).ToList<kruser>();
                }

                if (lstkr.Count > 0)
                {
                    // The first match is copied field by field into the shared prgvar.Aktuseradat.
                    prgvar.Aktuseradat.accnev = lstkr[0].accnev;
                    prgvar.Aktuseradat.biztkod = lstkr[0].biztkod;
                    prgvar.Aktuseradat.biztszint = lstkr[0].biztszint;
                    prgvar.Aktuseradat.email = lstkr[0].email;
                    prgvar.Aktuseradat.ervveg = lstkr[0].ervveg;
                    prgvar.Aktuseradat.generalva = lstkr[0].generalva;
                    prgvar.Aktuseradat.jelszo = lstkr[0].jelszo;
                    prgvar.Aktuseradat.krusergroupid = lstkr[0].krusergroupid;
                    prgvar.Aktuseradat.kruserid = lstkr[0].kruserid;
                    prgvar.Aktuseradat.krusernev = lstkr[0].krusernev;
                    prgvar.Aktuseradat.mobilszam = lstkr[0].mobilszam;
                    prgvar.Aktuseradat.userprofile = lstkr[0].userprofile;

                    if (string.IsNullOrEmpty(prgvar.Aktuseradat.userprofile))
                    {
                        prgvar.Aktuseradat.userprofile = UserParamText.xml_min;
                    }

                    krusergroup qcsop = GaetUsergroup(prgvar.Aktuseradat.krusergroupid);
                    // The group counts as valid when it has no end date or its end is not yet past
                    // (compared with the current time); only then are rights, other parameters and
                    // the profile period loaded.
                    if (qcsop != null && (qcsop.ervveg == null || qcsop.ervveg >= DateTime.Now))
                    {
                        prgvar.Userjogok = UserJogokKiolvas(prgvar.Aktuseradat.kruserid, prgvar.Aktuseradat.krusergroupid, true);
                        prgvar_altpar_feltolt();
                        UserParamsKiolvas();
                    }
                    else
                    {
                        // A failed login is marked by kruserid 0 with blank password and account
                        // name; the other copied fields keep their values.
                        prgvar.Aktuseradat.kruserid = 0;
                        prgvar.Aktuseradat.jelszo = "";
                        prgvar.Aktuseradat.accnev = "";
                    }


                    // Compared with today's date, so an account ending today still logs in and one
                    // that ended yesterday is rejected. This check runs after rights and profile
                    // were loaded, so it only blanks the id, password and account name.
                    if (prgvar.Aktuseradat.ervveg != null && prgvar.Aktuseradat.ervveg < DateTime.Today)
                    {
                        prgvar.Aktuseradat.kruserid = 0;
                        prgvar.Aktuseradat.jelszo = "";
                        prgvar.Aktuseradat.accnev = "";
                    }

                    

                }
                else
                {
                    prgvar.Aktuseradat.kruserid = 0;
                    prgvar.Aktuseradat.jelszo = "";
                    prgvar.Aktuseradat.accnev = "";
                }
                // True means the lookup ran, not that login succeeded; callers must check
                // kruserid, and false is returned only when an exception occurs.
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
