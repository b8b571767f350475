/*
 * Partner-related data operations run against the entity context wkdc: partner groups (pcsoptip),
 * a partner's letter address (pkontakt rows with tipus 0), customer cards (partnerkulsoid), and
 * reads of single partner, site and card rows into caller-supplied objects passed by ref. The
 * modifying methods take a newormodi mode (0 adds, 1 updates, 2 deletes) and finish with
 * SaveChanges on the shared context, so any other changes pending on wkdc are saved along with
 * theirs. Exceptions are not thrown to callers; they come back as sentinel results: -1, false or
 * an empty string. The read methods reset the target object first and report a missing row only
 * through key fields left at 0 or empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows;
using System.ServiceModel;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<pcsoptip> GetAllPartnercsoport()
        {
            List<pcsoptip> result = new List<pcsoptip>();
            // OrderBy is part of the query, so the rows come back sorted by pcsnev; the empty list
            // built on the line above is simply replaced.
            result = wkdc.pcsoptip.OrderBy(m => m.pcsnev).ToList();
            return result;
        }

        /// <summary>
        /// Mode 0 adds adat, mode 1 copies five fields onto the tracked rows with the same
        /// pcstipid, and mode 2 calls the pcsoptip_torol function with an output parameter. Mode 2
        /// returns that parameter's value; every other mode returns adat.pcstipid. A newormodi
        /// outside 0 to 2 changes nothing here, yet SaveChanges still runs and adat.pcstipid is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PartnerCsoportMuv(pcsoptip adat, Int16 newormodi)
        {
            try
            {
                // Only mode 2 writes retval, so it keeps 0 in the other modes.
                Nullable<Int16> retval = 0;
                if (newormodi == 0) wkdc.pcsoptip.Add(adat);
                if (newormodi == 1)
                {
                    // If no row has this pcstipid, the loop does nothing, SaveChanges has nothing
                    // of this method's to write, and the id is still returned as if it had been
                    // updated.
                    foreach (pcsoptip item in
                        wkdc.pcsoptip.Where(m => m.pcstipid == adat.pcstipid)
                    )
                    {
                        item.engforg = adat.engforg;
                        item.engi = adat.engi;
                        item.engpartner = adat.engpartner;
                        item.engtermek = adat.engtermek;
                        item.pcsnev = adat.pcsnev;
                    }
                }
                if (newormodi == 2)
                {
                    // The name "ret" is how the function call finds its output parameter; the
                    // starting value 0 is what is read back if the call leaves it unchanged.
                    ObjectParameter retvalx = new ObjectParameter("ret", 0);
                    retvalx.Value = 0;
                    int r = wkdc.pcsoptip_torol(adat.pcstipid, retvalx);
                    // The result comes from the output parameter, not from r, the value the call
                    // itself returns.
                    retval = Convert.ToInt16(retvalx.Value);
                }
                // Saving runs after every mode, including 2, so changes already pending on wkdc
                // from other methods are written here too.
                wkdc.SaveChanges();
                if (newormodi == 2) return Convert.ToInt32(retval);
                else return adat.pcstipid;
            }
            catch
            {
                // Any exception, including one from SaveChanges, becomes -1. An entity added in
                // mode 0 is detached from wkdc, so a later SaveChanges on the same context does
                // not try to insert it again.
                if (newormodi == 0 && adat != null)
                    wkdc.Entry(adat).State = System.Data.Entity.EntityState.Detached;
                return -1;
            }
        }

        /// <summary>
        /// Reads the partner's first contact with tipus 0. When there is none, a new, untracked
        /// pkontakt is returned instead, so callers never get null and must check its fields to
        /// tell the two cases apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public pkontakt GetLevCim(int partnerid)
        {
            pkontakt response = wkdc.pkontakt.Where(m => m.partnerid == partnerid && m.tipus == 0).
                FirstOrDefault();
            if (response == null) response = new pkontakt();
            return response;
        }

        /// <summary>
        /// Forces tipus 0 and adds levcim only if the partner has no tipus 0 contact yet. When one
        /// exists, levcim is not added; its edits reach the database only if wkdc already tracks
        /// it, as it does the row GetLevCim returns from a query.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetLevCim(pkontakt levcim)
        {
            // The ObjectParameter serves only as a success flag: it becomes 1 once SaveChanges
            // returns, and any exception leaves it at 0, so the method returns false.
            ObjectParameter sikeres = new ObjectParameter("ret", 0);
            sikeres.Value = 0;
            // The letter address is the partner's tipus 0 contact, the row GetLevCim reads; it is
            // added when the partner has none.
            try
            {
                levcim.tipus = 0;
                if (!wkdc.pkontakt.Any(m => m.partnerid == levcim.partnerid && m.tipus == 0)) wkdc.pkontakt.Add(levcim);
                wkdc.SaveChanges();
                sikeres.Value = 1;
            }
            catch
            {
            }
            return (Convert.ToInt16(sikeres.Value) == 1);
        }

        /// <summary>
        /// Returns the saved kulsoid with every '#' removed, or an empty string when mode 0 finds a
        /// duplicate or anything throws. A null kulsoid throws before any change is made, so the
        /// result is an empty string. Example: "#123" becomes "123", which is returned after a
        /// successful save.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string VevokartyaMuv(partnerkulsoid adat, Int16 newormodi)
        {
            try
            {
                // Empty strings are turned into null before saving, so these four columns hold
                // null rather than "".
                adat.email = string.IsNullOrEmpty(adat.email) ? null : adat.email;
                adat.faxszam = string.IsNullOrEmpty(adat.faxszam) ? null : adat.faxszam;
                adat.szemely = string.IsNullOrEmpty(adat.szemely) ? null : adat.szemely;
                adat.telfonszam = string.IsNullOrEmpty(adat.telfonszam) ? null : adat.telfonszam;
                // Stripping happens before the duplicate check, so "12#3" and "123" count as the
                // same card.
                adat.kulsoid = adat.kulsoid.Replace("#", string.Empty);
                if (newormodi == 0)
                {
                    // The uniqueness check looks at every partner's cards, not only
                    // adat.partnerid's. On a clash nothing is added, kulsoid is cleared, and the
                    // empty string returned means the card was refused.
                    if (wkdc.partnerkulsoid.Where(m => m.kulsoid == adat.kulsoid).Count() == 0)
                    {
                        wkdc.partnerkulsoid.Add(adat);
                    }
                    else adat.kulsoid = string.Empty;
                }
                // Updates and deletes match on partnerid and the stripped kulsoid together, so a
                // card is only touched under the partner it belongs to.
                if (newormodi == 1)
                {
                    foreach (partnerkulsoid item in
                        wkdc.partnerkulsoid.Where(m => m.partnerid == adat.partnerid &&
                            m.kulsoid == adat.kulsoid
                        )
                    )
                    {
                        item.email = adat.email;
                        item.faxszam = adat.faxszam;
                        item.szemely = adat.szemely;
                        item.telfonszam = adat.telfonszam;
                    }
                }
                if (newormodi == 2)
                {
                    foreach (partnerkulsoid item in
                        wkdc.partnerkulsoid.Where(m => m.partnerid == adat.partnerid &&
                            m.kulsoid == adat.kulsoid
                        )
                    )
                    {
                        wkdc.partnerkulsoid.Remove(item);
                    }
                }
                // In mode 1 or 2 with no matching row, nothing of this method's changes, and the
                // kulsoid is still returned as if it had succeeded.
                wkdc.SaveChanges();
                return adat.kulsoid;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Egy partner adatainak kiolvasása
        /// </summary>
        /// <param name="_wkdcx">Adatbázis kapcsoló</param>
        /// <param name="partnerid">Kulcs mező</param>
        /// <param name="adat">Visszaadott érték</param>
        /// <returns>Sikeresség</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Egypartnerkiolvas(kontirdataEntities _wkdcx, int partnerid, ref partner adat)
        {
            // A null context falls back to the class's own wkdc.
            kontirdataEntities wkdcx = _wkdcx == null ? this.wkdc : _wkdcx;
            try
            {
                // Every field is first reset to a default, so when no partner matches, adat holds
                // zeros and empty strings and the method still returns true; partnerid 0 is how
                // callers can tell that nothing was found. A null adat throws here and gives
                // false.
                adat.partnerid = 0;
                adat.partnerid = 0;
                adat.pidregi = 0;
                adat.nev1 = string.Empty;
                adat.nev2 = string.Empty;
                adat.orszag = string.Empty;
                adat.irsz = string.Empty;
                adat.telepules = string.Empty;
                adat.utca = string.Empty;
                adat.megjegyzes = string.Empty;
                adat.vevofszam = string.Empty;
                adat.szallitofszam = string.Empty;
                adat.engtermek = 0;
                adat.engforg = 0;
                adat.engpartcsoport = 0;
                adat.megjelenik = 0;
                adat.fizmodtip = 0;
                adat.csodjelzo = 0;
                adat.csjelzoindok = string.Empty;
                adat.ugyintezo = string.Empty;
                adat.telefon = string.Empty;
                adat.fax = string.Empty;
                adat.email = string.Empty;
                adat.adoszam = string.Empty;
                adat.euadoszam = string.Empty;
                adat.bankszam = string.Empty;
                adat.artipid = 0;
                adat.atutalasnap = 0;
                adat.kruserid = 0;
                adat.hasznalt = 0;
                adat.kulsoid = string.Empty;
                adat.kozterjell = string.Empty;
                adat.hazszam = string.Empty;
                adat.epulet = string.Empty;
                adat.lepcsohaz = string.Empty;
                adat.emelet = string.Empty;
                adat.ajto = string.Empty;
                adat.engi = 0;
                adat.jovengszam = string.Empty;
                adat.mukengszam = string.Empty;
                adat.idegenid = string.Empty;
                // The default param is an XML declaration followed by an empty root element.
                adat.param = "<?xml version=\"1.0\" encoding=\"ISO-8859-2\" ?>" + Environment.NewLine +
                    "<root></root>";
                // If several rows matched, the last one would win, since each pass overwrites
                // adat.
                foreach (partner eadat in
                    wkdcx.partner.
                    Where(m => m.partnerid == partnerid)
                )
                {
                    adat.partnerid = eadat.partnerid;
                    adat.pidregi = eadat.pidregi;
                    adat.nev1 = (eadat.nev1 == null) ? string.Empty : eadat.nev1;
                    adat.nev2 = (eadat.nev2 == null) ? string.Empty : eadat.nev2;
                    adat.orszag = (eadat.orszag == null) ? string.Empty : eadat.orszag;
                    adat.irsz = (eadat.irsz == null) ? string.Empty : eadat.irsz;
                    adat.telepules = (eadat.telepules == null) ? string.Empty : eadat.telepules;
                    adat.utca = (eadat.utca == null) ? string.Empty : eadat.utca;
                    adat.megjegyzes = (eadat.megjegyzes == null) ? string.Empty : eadat.megjegyzes;
                    adat.vevofszam = (eadat.vevofszam == null) ? string.Empty : eadat.vevofszam;
                    adat.szallitofszam = (eadat.szallitofszam == null) ? string.Empty : eadat.szallitofszam;
                    adat.engtermek = eadat.engtermek;
                    adat.engforg = eadat.engforg;
                    adat.engpartcsoport = eadat.engpartcsoport;
                    adat.megjelenik = eadat.megjelenik;
                    adat.fizmodtip = eadat.fizmodtip;
                    adat.csodjelzo = eadat.csodjelzo;
                    adat.csjelzoindok = (eadat.csjelzoindok == null) ? string.Empty : eadat.csjelzoindok;
                    adat.ugyintezo = (eadat.ugyintezo == null) ? string.Empty : eadat.ugyintezo;
                    adat.telefon = (eadat.telefon == null) ? string.Empty : eadat.telefon;
                    adat.fax = (eadat.fax == null) ? string.Empty : eadat.fax;
                    adat.email = (eadat.email == null) ? string.Empty : eadat.email;
                    adat.adoszam = (eadat.adoszam == null) ? string.Empty : eadat.adoszam;
                    adat.euadoszam = (eadat.euadoszam == null) ? string.Empty : eadat.euadoszam;
                    adat.bankszam = (eadat.bankszam == null) ? string.Empty : eadat.bankszam;
                    adat.artipid = eadat.artipid;
                    adat.atutalasnap = eadat.atutalasnap;
                    adat.kruserid = eadat.kruserid;
                    adat.hasznalt = eadat.hasznalt;
                    // kulsoid, idegenid and param are copied as they are, so they can be null for
                    // a found partner even though their defaults are non-null.
                    adat.kulsoid = eadat.kulsoid;
                    adat.kozterjell = (eadat.kozterjell == null) ? string.Empty : eadat.kozterjell;
                    adat.hazszam = (eadat.hazszam == null) ? string.Empty : eadat.hazszam;
                    adat.epulet = (eadat.epulet == null) ? string.Empty : eadat.epulet;
                    adat.lepcsohaz = (eadat.lepcsohaz == null) ? string.Empty : eadat.lepcsohaz;
                    adat.emelet = (eadat.emelet == null) ? string.Empty : eadat.emelet;
                    adat.ajto = (eadat.ajto == null) ? string.Empty : eadat.ajto;
                    adat.engi = eadat.engi;
                    adat.jovengszam = (eadat.jovengszam == null) ? string.Empty : eadat.jovengszam;
                    adat.mukengszam = (eadat.mukengszam == null) ? string.Empty : eadat.mukengszam;
                    adat.idegenid = eadat.idegenid;
                    adat.param = eadat.param;
                }
                // True means only that no exception happened, not that the partner exists.
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Teljes szoveges partnercim
        /// </summary>
        /// <param name="item">Partner adat</param>
        /// <returns>Kepzett postai cim</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Partnercim(partner item)
        {
            // Non-empty parts are joined by single spaces in the order orszag, irsz, telepules,
            // utca, hazszam, epulet, lepcsohaz, emelet, ajto. Example: orszag empty, irsz "1234",
            // telepules "Town" gives " 1234 Town" before Trim and "1234 Town" after it. A null
            // item throws, since nothing here catches it.
            string result = string.Empty;
            result = string.IsNullOrEmpty(item.orszag) ? "" : item.orszag;
            result += string.IsNullOrEmpty(item.irsz) ? "" : " " + item.irsz;
            result += string.IsNullOrEmpty(item.telepules) ? "" : " " + item.telepules;
            result += string.IsNullOrEmpty(item.utca) ? "" : " " + item.utca;
            result += string.IsNullOrEmpty(item.hazszam) ? "" : " " + item.hazszam;
            result += string.IsNullOrEmpty(item.epulet) ? "" : " " + item.epulet;
            result += string.IsNullOrEmpty(item.lepcsohaz) ? "" : " " + item.lepcsohaz;
            result += string.IsNullOrEmpty(item.emelet) ? "" : " " + item.emelet;
            result += string.IsNullOrEmpty(item.ajto) ? "" : " " + item.ajto;
            return result.Trim();
        }

        /// <summary>
        /// Egy telephelyadat kiolvasása
        /// </summary>
        /// <param name="wkdcx">Adatbázis kapcsoló</param>
        /// <param name="telephelyid">Kulcs mező</param>
        /// <param name="adat">Visszaadott érték</param>
        /// <returns>Sikeresség</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EgyTelephelykiolvas(kontirdataEntities wkdcx, 
                int telephelyid, ref telephely adat)
        {
            // Unlike Egypartnerkiolvas, there is no fallback to wkdc here: a null wkdcx throws
            // inside the try and gives false.
            try
            {
                // Only the two key fields are reset. When no site matches, the other fields keep
                // whatever the caller had put in adat, and telephelyid 0 marks the miss. Found
                // values are copied as they are, nulls included.
                adat.partnerid = 0;
                adat.telephelyid = 0;
                foreach (telephely eadat in
                    wkdcx.telephely.Where(m => m.telephelyid == telephelyid)
                )
                {
                    adat.partnerid = eadat.partnerid;
                    adat.telephelyid = eadat.telephelyid;
                    adat.orszag = eadat.orszag;
                    adat.irsz = eadat.irsz;
                    adat.telepules = eadat.telepules;
                    adat.utca = eadat.utca;
                    adat.ugyintezo = eadat.ugyintezo;
                    adat.telefon = eadat.telefon;
                    adat.fax = eadat.fax;
                    adat.email = eadat.email;
                    adat.kozterjell = eadat.kozterjell;
                    adat.hazszam = eadat.hazszam;
                    adat.epulet = eadat.epulet;
                    adat.lepcsohaz = eadat.lepcsohaz;
                    adat.emelet = eadat.emelet;
                    adat.ajto = eadat.ajto;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Egy vevőkártya adatainak kiolvasása
        /// </summary>
        /// <param name="wkdcx">Adatbázis kapcsoló</param>
        /// <param name="partnerid">Partnerid</param>
        /// <param name="kulsoid">Kulcs mező</param>
        /// <param name="adat">Visszaadott érték</param>
        /// <returns>Sikeresség</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EgyVevokartyaadatkiolvas(kontirdataEntities wkdcx, 
                int partnerid, string kulsoid, ref partnerkulsoid adat)
        {
            try
            {
                // Only kulsoid and partnerid are reset, so a miss leaves the other fields as the
                // caller passed them and shows up as an empty kulsoid. This overload needs both
                // partnerid and kulsoid to match.
                adat.kulsoid = string.Empty;
                adat.partnerid = 0;
                foreach (partnerkulsoid eadat in
                    wkdcx.partnerkulsoid.
                    Where(m => m.partnerid == partnerid && m.kulsoid == kulsoid)
                )
                {
                    adat.partnerid = eadat.partnerid;
                    adat.faxszam = eadat.faxszam;
                    adat.kulsoid = eadat.kulsoid;
                    adat.szemely = eadat.szemely;
                    adat.telfonszam = eadat.telfonszam;
                    adat.email = eadat.email;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Egy vevőkártya adatainak kiolvasása
        /// </summary>
        /// <param name="wkdcx">Adatbázis kapcsoló</param>
        /// <param name="kulsoid">Kulcs mező</param>
        /// <param name="adat">Visszaadott érték</param>
        /// <returns>Sikeresség</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool EgyVevokartyaadatkiolvas(kontirdataEntities wkdcx, 
                string kulsoid, ref partnerkulsoid adat)
        {
            try
            {
                // This overload matches on kulsoid alone, across all partners; the partnerid of
                // the row it finds is copied into adat. If several rows matched, the last one read
                // would win.
                adat.kulsoid = string.Empty;
                adat.partnerid = 0;
                foreach (partnerkulsoid eadat in
                    wkdcx.partnerkulsoid.
                    Where(m => m.kulsoid == kulsoid)
                )
                {
                    adat.partnerid = eadat.partnerid;
                    adat.faxszam = eadat.faxszam;
                    adat.kulsoid = eadat.kulsoid;
                    adat.szemely = eadat.szemely;
                    adat.telfonszam = eadat.telfonszam;
                    adat.email = eadat.email;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
