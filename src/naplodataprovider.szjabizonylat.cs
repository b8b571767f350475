/*
 * Reads and maintains accounting data through kontirdataEntities contexts: a partner's EU tax
 * number, the szjatabla rate table, the latest document or serial number for the current user, and
 * display rows built from kontirsavr and kontirsav records of one document. Every method except
 * GetEUadoszam opens its own context from the shared ConnString. UtolsoBizonylatszamvagysorszam
 * also depends on prgvar.Aktuseradat already holding the current user. The methods keep no state
 * between calls and need no particular call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Uses the caller's context rather than opening one. The loop keeps the euadoszam of the
        /// last matching partner, and returns an empty string when no partner has this pid.
        /// </summary>
        public string GetEUadoszam(kontirdataEntities _wkdcx, int pid)
        {
            string n_ftanev = string.Empty;
            var qry0 = _wkdcx.partner.Where(c => c.partnerid == pid);
            foreach (partner s in qry0)
            {
                n_ftanev = s.euadoszam;
            }
            return n_ftanev;
        }

        /// <summary>
        /// Sorts newest evkezd first, then ascending ossztol within the same evkezd. ToList loads
        /// the rows before the context is disposed.
        /// </summary>
        public List<szjatabla> GetAllszja()
        {
            using (kontirdataEntities adatbazis = new kontirdataEntities(ConnString))
            {
                return adatbazis.szjatabla.OrderByDescending(a => a.evkezd).ThenBy(a => a.ossztol).ToList();
            }
        }

        /// <summary>
        /// muv 0 inserts adat, muv 1 copies six fields onto the stored rows with the same
        /// szjatablaid, and muv 2 deletes those rows. Any other muv value saves nothing yet still
        /// returns true. Any exception inside the block, including one from SaveChanges, is caught
        /// and reported only as false.
        /// </summary>
        public bool SzjatablaMuv(szjatabla adat, short muv)
        {
            try
            {
                using (kontirdataEntities adatbazis = new kontirdataEntities(ConnString))
                {
                    // The query is deferred, so it only reaches the database in the muv 1 and muv
                    // 2 branches.
                    var qry = adatbazis.szjatabla.Where(b => b.szjatablaid == adat.szjatablaid);

                    if (muv == 0)
                    {
                        adatbazis.szjatabla.Add(adat);
                    }

                    if (muv == 1)
                    {
                        // The key szjatablaid is not copied. If no stored row matches, nothing
                        // changes and the call still returns true.
                        foreach (szjatabla modos in qry)
                        {
                            modos.ervveg = adat.ervveg;
                            modos.evkezd = adat.evkezd;
                            modos.osszig = adat.osszig;
                            modos.ossztol = adat.ossztol;
                            modos.szazalek = adat.szazalek;
                            modos.szjaossz = adat.szjaossz;
                        }
                    }

                    if (muv == 2)
                    {
                        foreach (szjatabla torol in qry)
                        {
                            adatbazis.szjatabla.Remove(torol);
                        }
                    }

                    // A single SaveChanges commits the add, the updates or the deletes together.
                    adatbazis.SaveChanges();
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only rows of the given konyvtip that belong to the current user are considered, and the
        /// row with the highest kulcs wins. s35e true returns that row's s35, otherwise its pbiz.
        /// With no row, the result is an empty string.
        /// </summary>
        public string UtolsoBizonylatszamvagysorszam(short konyvtip, bool s35e)
        {
            using (kontirdataEntities adatbazis = new kontirdataEntities(ConnString))
            {
                string n_ftanev = string.Empty;
                var qry = adatbazis.kontirsavr.Where(c => c.konyvtip == konyvtip && c.kruserid == prgvar.Aktuseradat.kruserid);
                kontirsavr modosit = qry.OrderByDescending(a => a.kulcs).FirstOrDefault();
                if (modosit != null)
                {
                    n_ftanev = s35e ? modosit.s35 : modosit.pbiz;
                }
                return n_ftanev;
            }
        }

        /// <summary>
        /// Könyvelés bizonylatfejadatokat adja vissza
        /// megjelenítéshez
        /// </summary>
        public List<kontirsavdisplay> GetAllKontirsavbizonylathoz(int bizonylatid, short konyvtip, string jelleg)
        {
            kontirdataEntities adatbazis = new kontirdataEntities(ConnString);
            List<kontirsavdisplay> kontirsavdisplaylist = new List<kontirsavdisplay>();

            // When jelleg is null or empty the s20 condition is always true, so every row type of
            // the document is returned. Otherwise s20 must equal jelleg exactly.
            var lekerdez = from k in adatbazis.kontirsavr
                           where k.bizonylatid == bizonylatid && k.konyvtip == konyvtip && (string.IsNullOrEmpty(jelleg) ? true : k.s20 == jelleg)
                           select new { k, nev1 = string.Empty, nev2 = string.Empty };
            foreach (var t in lekerdez)
            {
                kontirsavdisplay adat = new kontirsavdisplay();
                adat.afagyujt = t.k.afagyujt;
                adat.afatipid = t.k.afatipid;
                adat.devrovnev = t.k.devrovnev;
                adat.bankid = t.k.bankid;
                adat.rogzdat = t.k.rogzdat;
                adat.vegleges = t.k.vegleges;
                adat.bizonylatid = t.k.bizonylatid;
                adat.kipontoz = t.k.kipontoz;
                adat.sorszam = t.k.sorszam;
                adat.kruserid = t.k.kruserid;
                adat.valos = t.k.valos;
                adat.hivjell = t.k.hivjell;
                adat.afabais = t.k.afabais;
                adat.pbiz = t.k.pbiz;
                adat.fdat = t.k.fdat;
                adat.devarf = t.k.devarf;
                adat.arfolyam = t.k.arfolyam;
                adat.afadat = t.k.afadat;
                adat.kerekit = t.k.kerekit;
                adat.devnetto = t.k.devnetto;
                adat.devafa = t.k.devafa;
                adat.devertek = t.k.devertek;
                adat.s95 = t.k.s95;
                adat.s90 = t.k.s90;
                adat.s85 = t.k.s85;
                adat.partnerid = t.k.partnerid;
                adat.s70 = t.k.s70;
                adat.s65 = t.k.s65;
                adat.s60 = t.k.s60;
                adat.s55 = t.k.s55;
                adat.s50 = t.k.s50;
                adat.s45 = t.k.s45;
                // Only s40 and s35 are turned from null to empty and trimmed. The other fields are
                // copied unchanged.
                adat.s40 = (t.k.s40 ?? string.Empty).Trim();
                adat.s35 = (t.k.s35 ?? string.Empty).Trim();
                adat.s30 = t.k.s30;
                adat.s27 = t.k.s27;
                adat.s25 = t.k.s25;
                adat.s20 = t.k.s20;
                adat.s05 = t.k.s05;
                adat.sorazonosito = t.k.sorazonosito;
                adat.programkod = t.k.programkod;
                adat.fiokkod = t.k.fiokkod;
                adat.konyvtip = t.k.konyvtip;
                adat.kulcs = t.k.kulcs;
                adat.idoszak_azonosito = t.k.idoszak_azonosito;
                adat.pnev = (t.nev1 + "/" + t.nev2).Trim();
                // HUF rows take their amounts from s65 (net) and s60 (gross). Other currencies use
                // devnetto and devertek. A null value converts to 0.
                adat.netto = (t.k.devrovnev == CONST.HUF ? Convert.ToDecimal(t.k.s65) : Convert.ToDecimal(t.k.devnetto));
                adat.brutto = (t.k.devrovnev == CONST.HUF ? Convert.ToDecimal(t.k.s60) : Convert.ToDecimal(t.k.devertek));
                kontirsavdisplaylist.Add(adat);
            }
            return kontirsavdisplaylist;
        }

        /// <summary>
        /// Könyvelés bizonylatfejadatokat adja vissza
        /// megjelenítéshez
        /// </summary>
        public List<kontirsavdisplay> GetAllKontirsavpluszkontirsavrbizonylathoz(int bizonylatid)
        {
            // Rows from kontirsav come first in the list, followed by the kontirsavr rows of the
            // same bizonylatid. Both queries share this one context.
            kontirdataEntities adatbazis = new kontirdataEntities(ConnString);
            List<kontirsavdisplay> kontirsavdisplaylist = new List<kontirsavdisplay>();
            var lekerdez = from k in adatbazis.kontirsav
                           where k.bizonylatid == bizonylatid select new { k, nev1 = string.Empty, nev2 = string.Empty };

            foreach (var t in lekerdez)
            {
                kontirsavdisplay adat = new kontirsavdisplay();
                // The display flag is set by the table a row comes from, not by the row's own
                // vegleges field: kontirsav rows are shown as not final here and kontirsavr rows
                // as final below.
                adat.veglegesdispl = CONST.FAEZIN_ZARAS_NEM_VEGLEGES;
                // A null konyvtip is passed on as 0.
                adat.konyvtipdispl = strproc.KonyvtipToString(t.k.konyvtip ?? (short)0);
                adat.afagyujt = t.k.afagyujt;
                adat.devrovnev = t.k.devrovnev;
                adat.devnetto = t.k.devnetto;
                adat.devafa = t.k.devafa;
                adat.devertek = t.k.devertek;
                adat.s50 = t.k.s50;
                adat.s30 = t.k.s30;
                // For konyvtip 1 or 2 with s20 equal to CONST.BETA, s25 and s27 are swapped. For
                // example, konyvtip 2 with s25 "A" and s27 "B" displays s27 "A" and s25 "B". A
                // null konyvtip counts as 0 and is not swapped.
                adat.s27 = (strproc.Eleme_e(t.k.konyvtip ?? 0, new int[] { 1, 2 }) && t.k.s20 == CONST.BETA) ? t.k.s25 : t.k.s27;
                adat.s25 = (strproc.Eleme_e(t.k.konyvtip ?? 0, new int[] { 1, 2 }) && t.k.s20 == CONST.BETA) ? t.k.s27 : t.k.s25;
                adat.s20 = t.k.s20;
                adat.fiokkod = t.k.fiokkod;
                // As above, the gross amount comes from s60 for HUF rows and from devertek for
                // other currencies.
                adat.brutto = (t.k.devrovnev == CONST.HUF ? Convert.ToDecimal(t.k.s60) : Convert.ToDecimal(t.k.devertek));
                kontirsavdisplaylist.Add(adat);
            }

            // Runs after the first loop has finished reading, against the same context.
            var lekerdez2 = from k in adatbazis.kontirsavr
                            where k.bizonylatid == bizonylatid
                            select new { k, nev1 = string.Empty, nev2 = string.Empty };
            foreach (var t in lekerdez2)
            {
                kontirsavdisplay adat = new kontirsavdisplay();
                adat.veglegesdispl = CONST.FAEZIN_ZARAS_VEGLEGES;
                adat.konyvtipdispl = strproc.KonyvtipToString(t.k.konyvtip ?? (short)0);
                adat.afagyujt = t.k.afagyujt;
                adat.devrovnev = t.k.devrovnev;
                adat.devnetto = t.k.devnetto;
                adat.devafa = t.k.devafa;
                adat.devertek = t.k.devertek;
                adat.s50 = t.k.s50;
                adat.s30 = t.k.s30;
                // The same s25/s27 swap as for the kontirsav rows, so both kinds of row display
                // alike.
                adat.s27 = (strproc.Eleme_e(t.k.konyvtip ?? 0, new int[] { 1, 2 }) && t.k.s20 == CONST.BETA) ? t.k.s25 : t.k.s27;
                adat.s25 = (strproc.Eleme_e(t.k.konyvtip ?? 0, new int[] { 1, 2 }) && t.k.s20 == CONST.BETA) ? t.k.s27 : t.k.s25;
                adat.s20 = t.k.s20;
                adat.fiokkod = t.k.fiokkod;
                adat.brutto = (t.k.devrovnev == CONST.HUF ? Convert.ToDecimal(t.k.s60) : Convert.ToDecimal(t.k.devertek));
                kontirsavdisplaylist.Add(adat);
            }
            return kontirsavdisplaylist;
        }
    }
}
