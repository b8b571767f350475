/*
 * Authenticates users and loads their rights, and reads and edits user groups and group rights
 * through Entity Framework contexts. UserAdatKiolvas looks up the account by name and password,
 * checks group and user validity, and fills the rights through UserJogokKiolvas. That method
 * builds the candidate list from the in-memory ujogok.Jogok table and marks entries granted by
 * krgrjog (group) and kruserjog (user) rows. UserAdatKiolvas, GaetUsergroup, UserJogokKiolvas,
 * GroupJogokKiolvas and UserGroupMuv share the wkdc context field, which UserAdatKiolvas replaces
 * with a fresh one on each call, while the list readers and GroupJogokWrite open their own
 * contexts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Data.SqlClient;
using System.Data;
using Ionic.Zip;

namespace naplodotnet {
    /// <summary>
    /// Az adatbáis műveleteket koordináló osztály
    /// összes SQL utasítás van benne illetve átvezet a DB réteghez
    /// SQL DB szükséges a működéshez
    /// </summary>
    public partial class naplodataprovider {
        /// <summary>
        /// Kiolvassa a haszanló adatait amik a tábla ermezhetők attól függően, hogy a user jogokra is kíváncsiak vagyunk-e vagy sem
        /// </summary>
        public UserParams UserAdatKiolvas(string unev, string pass) {
            wkdc = null;
            // A new context is created here, so the later GaetUsergroup and UserJogokKiolvas calls
            // in this method read current data rather than entities cached by an earlier call.
            wkdc = new kontirdataEntities(this.ConnString);
            UserParams wres = new UserParams();
            List<kruser> wlist = new List<kruser>();
            // The query matches the account name and the stored password value exactly; if several
            // rows match, only the first one is used.
            wlist = wkdc.kruser.Where(x => x.accnev == unev && x.jelszo == pass).ToList<kruser>();
            if (wlist.Count > 0) {
                wres.User = wlist[0];

                krusergroup wgrup = GaetUsergroup(wres.User.krusergroupid);

                // The login is accepted only if the group exists and its ervveg is either empty or
                // not yet past, compared with the current date and time.
                if (wgrup != null && (wgrup.ervveg == null || wgrup.ervveg >= DateTime.Now)) {
                    wres.userjogok = this.UserJogokKiolvas(wres.User.kruserid, wres.User.krusergroupid, true);
                }
                else {
                    // A rejected login is signalled by a zero kruserid and an empty password and
                    // account name, and no rights are loaded on this path.
                    wres.User.kruserid = 0;
                    wres.User.jelszo = "";
                    wres.User.accnev = "";
                }

                // The user's own ervveg is compared with today's date at midnight, so an expiry
                // dated today still allows the login for the whole day.
                if (wres.User.ervveg != null && wres.User.ervveg != null && wres.User.ervveg < DateTime.Today) {
                    wres.User.kruserid = 0;
                    wres.User.jelszo = "";
                    wres.User.accnev = "";
                }
            }
            else {
                // No matching account gives the same cleared fields as an expired one.
                wres.User.kruserid = 0;
                wres.User.jelszo = "";
                wres.User.accnev = "";
            }
          
            return wres;
        }

       /// <summary>
        /// Kiolvassa a user jogokat amik tartoznak megadott userhez és group hez adatbázisból
       /// </summary>
       /// <param name="aktjogok"> true ha csak akt jogok ami a korlátozások miatt fontos</param>
        public List<UserJog> UserJogokKiolvas(int uid, int guid, bool aktjogok) {
            List<UserJog> wlist = new List<UserJog>();
            string wstr = string.Empty;

            // Each row of Jogok holds a name, a numeric code and a page number, followed by a flag
            // string. A row is listed if that flag string contains 'e', 'a' or 'd'; for example
            // "xa" is kept and "x" is dropped.
            for (int i = 0; i < ujogok.Jogok.GetLength(0); i++) {
                wstr = ujogok.Jogok[i, 3].Trim();
                if (!(wstr.IndexOf('e') == -1 && wstr.IndexOf('a') == -1 && wstr.IndexOf('d') == -1)) {
                    UserJog wjog = new UserJog();
                    wjog.jognev = ujogok.Jogok[i, 0].Trim();
                    // Convert.ToInt16 throws if the code or page column is not a valid 16-bit
                    // number, so the table must hold only numeric text in these columns.
                    wjog.jogkod = Convert.ToInt16(ujogok.Jogok[i, 1].Trim());
                    wjog.pager = Convert.ToInt16(ujogok.Jogok[i, 2].Trim());
                    wlist.Add(wjog);
                }
            }
            // Group 1 is treated as the system administrator group, and the else branch grants it
            // every listed right without reading any grant rows.
            if (guid != 1) {
                List<krgrjog> wgrlist = new List<krgrjog>();
                // Group grants only ever set van to true; codes that do not appear in the list are
                // ignored.
                wgrlist = wkdc.krgrjog.Where(x => x.krusergroupid == guid).ToList<krgrjog>();

                foreach (krgrjog item in wgrlist) {
                    foreach (UserJog item2 in wlist) {
                        if (item2.jogkod == item.jog) item2.van = true;
                    }
                }

                List<kruserjog> wuserjog = new List<kruserjog>();
                // When aktjogok is true, only user grants whose validity window contains the
                // current moment count, and an empty ervveg means open-ended. When it is false,
                // every user grant counts regardless of dates.
                if (aktjogok) 
                    wuserjog = wkdc.kruserjog
                        .Where(x => x.kruserid == uid && x.ervkezd <= DateTime.Now
                        && (x.ervveg >= DateTime.Now || x.ervveg == null)).ToList();
                else
                    wuserjog = wkdc.kruserjog.Where(x => x.kruserid == uid).ToList();

                foreach (kruserjog item in wuserjog) {
                    foreach (UserJog item2 in wlist) {
                        if (item2.jogkod == item.jog) {
                            item2.van = true;
                            // A user-level grant also copies its validity dates onto the matching
                            // entry, so entries granted only by the group keep their default
                            // dates.
                            item2.ervkezd = Convert.ToDateTime(item.ervkezd);
                            item2.ervveg = Convert.ToDateTime(item.ervveg);
                        }
                    }
                }

            }
            else {
                foreach (UserJog item in wlist) {
                    item.van = true;
                }
            }

            return wlist;
        }

        /// <summary>
        /// Returns only named groups, sorted by name; rows with a null ugnev are left out.
        /// </summary>
        public List<krusergroup> GaetAllUsergroup() {
            List<krusergroup> ret = new List<krusergroup>(); 

            ret = wkdc.krusergroup.Where(x => x.ugnev != null).OrderBy(x => x.ugnev).ToList<krusergroup>();
            return ret;
        }

        public krusergroup GaetUsergroup(int guid) {
            List<krusergroup> ret = new List<krusergroup>();

            ret = wkdc.krusergroup.Where(x => x.krusergroupid == guid).ToList<krusergroup>();
            // Returns null when no group has this id.
            return ret.FirstOrDefault();
        }

        public List<kruser> GaetAllGroupInUser(int grid) {
            List<kruser> ret = new List<kruser>();
            
            // A short-lived context is used and disposed here, so the returned users are no longer
            // tracked by any context.
            using (var dc = new kontirdataEntities(this.ConnString)) {
                ret = dc.kruser.Where(x => x.krusergroupid == grid).OrderBy(x => x.krusernev).ToList<kruser>();
            }

            return ret;
        }

        public List<kruser> GaetAllUser() {
            List<kruser> ret = new List<kruser>();

            using (var dc = new kontirdataEntities(this.ConnString)) {
                ret = dc.kruser.OrderBy(x => x.krusernev).ToList<kruser>();
            }

            return ret;
        }

        public int UserGroupMuv(krusergroup adat, short newormodi) {
            /*
             * Felhasználó csoport mozgató procedúra
             */
            try {
                // newormodi selects the action: 0 inserts, 1 copies the name, profile and ervveg
                // onto the stored group, and 2 deletes through the usergroup_torol procedure. Any
                // other value only saves pending changes.
                short? ret = 0;
                if (newormodi == 0) {
                    /* Felvitel */
                    wkdc.krusergroup.Add(adat);
                }
                if (newormodi == 1) {
                    /* modosítás */
                    foreach (krusergroup item in wkdc.krusergroup.Where(x => x.krusergroupid == adat.krusergroupid)) {
                        item.ugnev = adat.ugnev;
                        item.ugprofile = adat.ugprofile;
                        item.ervveg = adat.ervveg;
                    }
                }
                if (newormodi == 2) {
                    /* Törlés */
                    System.Data.Entity.Core.Objects.ObjectParameter ortn = new System.Data.Entity.Core.Objects.ObjectParameter("rtn", typeof(Int16));
                    wkdc.usergroup_torol(adat.krusergroupid, ortn);
                    // The procedure returns its result through the rtn output parameter, and that
                    // value becomes the method's result for deletions.
                    ret = Convert.ToInt16(ortn.Value);
                }
                wkdc.SaveChanges();
                if (newormodi == 2) return Convert.ToInt32(ret);
                // For inserts and updates the group id is returned; after an insert it holds the
                // key assigned during SaveChanges. Any exception makes the method return -1.
                return adat.krusergroupid;
            }
            catch {
                return -1;
            }
        }

        /* JOGOK SZERKESZTÉSE */
        public List<UserJog> GroupJogokKiolvas(int guid) {
            // Builds the same candidate list as UserJogokKiolvas but marks only group grants, then
            // sorts by name for editing.
            List<UserJog> wlist = new List<UserJog>();
            string wstr = string.Empty;

            for (int i = 0; i < ujogok.Jogok.GetLength(0); i++) {
                wstr = ujogok.Jogok[i, 3].Trim();
                if (!(wstr.IndexOf('e') == -1 && wstr.IndexOf('a') == -1 && wstr.IndexOf('d') == -1)) {
                    UserJog wjog = new UserJog();
                    wjog.jognev = ujogok.Jogok[i, 0].Trim();
                    wjog.jogkod = Convert.ToInt16(ujogok.Jogok[i, 1].Trim());
                    wjog.pager = Convert.ToInt16(ujogok.Jogok[i, 2].Trim());
                    wlist.Add(wjog);
                }
            }
            /* Ha nem sysadmin akkor bejelöljük azon jogokat amik az adminisztrácós csoporthoz tartozna */
            if (guid != 1) {
                List<krgrjog> wgrlist = new List<krgrjog>();
                wgrlist = wkdc.krgrjog.Where(x => x.krusergroupid == guid).ToList<krgrjog>();

                foreach (krgrjog item in wgrlist) {
                    foreach (UserJog item2 in wlist) {
                        if (item2.jogkod == item.jog) item2.van = true;
                    }
                }
            }
            else {
                foreach (UserJog item in wlist) {
                    item.van = true;
                }
            }

            wlist = wlist.OrderBy(jn => jn.jognev).ToList<UserJog>();
            return wlist;
        }

        public bool GroupJogokWrite(List<UserJog> jogok, int guid) {
            // The connection is opened explicitly so that the deletes, the inserts and the
            // transaction all use one connection.
            kontirdataEntities dcont = new kontirdataEntities(this.ConnString);
            System.Data.Entity.DbContextTransaction trans = null;
            try {
                dcont.Database.Connection.Open();
                trans = dcont.Database.BeginTransaction();
                // The whole grant set of the group is replaced: all existing rows are removed and
                // one row is added for each entry whose van is true. For example, a list with two
                // checked entries leaves exactly two rows.
                foreach (krgrjog item in dcont.krgrjog.Where(x => x.krusergroupid == guid)) {
                    dcont.krgrjog.Remove(item);
                }
                foreach (UserJog item in jogok) {
                    if (item.van) {
                        krgrjog wjog = new krgrjog();
                        wjog.krusergroupid = guid;
                        wjog.jog = item.jogkod;
                        dcont.krgrjog.Add(wjog);
                    }
                }
                dcont.SaveChanges();
                trans.Commit();
                return true;
            }
            catch {
                // On any failure the transaction is rolled back, so the previous grant set is kept
                // and false is returned.
                if (trans != null) trans.Rollback();
                return false;
            }
            finally {
                if (dcont.Database.Connection.State == System.Data.ConnectionState.Open) dcont.Database.Connection.Close();
            }

        }

    }
}
