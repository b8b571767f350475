/*
 * Computes balances from booked rows and maintains kontirsavr rows, as part of naplodataprovider.
 * Two balance methods read either kontirsavr or kontirsav rows for one konyvtip and bizonylatid
 * and accumulate amounts into the T and K fields of a PBEgyenleg. KontirsavrUjmodi either inserts
 * a kontirsavr row built from a kontirsav or overwrites the kontirsavr rows sharing its kulcs,
 * saving through a context the caller owns. Kontirsavrmodis40 rewrites s40 on the current user's
 * kontirsavr rows, and the two Egykontirsavkiolvas overloads look up single kontirsav rows.
 * Methods that open their own context use ConnString.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Reads kontirsavr rows. egyi.Dev decides the amount column: exactly "HUF"
        /// (case-sensitive) uses s60, and anything else, null included, uses devertek. Null amounts
        /// count as 0.
        /// </summary>
        public void RogzitettEgyenlegszamol_rogzitobol(PBEgyenleg egyi, short konyvtip, int bizonylatid)
        {
            // T and K are reset before the early return, so bizonylatid 0 leaves both at zero
            // rather than keeping stale values.
            egyi.T = 0;
            egyi.K = 0;
            if (bizonylatid == 0) return;

            using (kontirdataEntities wkdcx = new kontirdataEntities(ConnString))
            {

                var q = from kont in wkdcx.kontirsavr 
                        where kont.konyvtip == konyvtip && kont.bizonylatid == bizonylatid 
                        select kont;
                foreach (kontirsavr kontr in q)
                {
                    switch (konyvtip)
                    {
                        // For konyvtip 1, rows with s20 "T" add and all other rows subtract.
                        // Example: a "T" row of 1000 and another row of 300 give 700. With the
                        // amounts reversed the result is -700, which the final Math.Abs turns into
                        // 700.
                        case 1:
                            if (egyi.Dev == "HUF")
                            {
                                if (kontr.s20 == "T")
                                    egyi.T = egyi.T + (kontr.s60 ?? 0);
                                else
                                    egyi.T = egyi.T - (kontr.s60 ?? 0);
                            }
                            else
                            {
                                if (kontr.s20 == "T")
                                    egyi.T = egyi.T + (kontr.devertek ?? 0);
                                else
                                    egyi.T = egyi.T - (kontr.devertek ?? 0);
                            }
                            break;
                        // For konyvtip 2, "T" rows go to K and all other rows are added to T.
                        // Example: "T" 500 and another row 200 give K=500 and T=200. No sign is
                        // applied and no Math.Abs follows.
                        case 2:
                            if (egyi.Dev == "HUF")
                            {
                                if (kontr.s20 == "T")
                                    egyi.K = egyi.K + (kontr.s60 ?? 0);
                                else
                                    egyi.T = egyi.T + (kontr.s60 ?? 0);
                            }
                            else
                            {
                                if (kontr.s20 == "T")
                                    egyi.K = egyi.K + (kontr.devertek ?? 0);
                                else
                                    egyi.T = egyi.T + (kontr.devertek ?? 0);
                            }
                            break;
                        // Any other konyvtip ignores s20 and sums every row into T. K stays 0.
                        default:
                            if (egyi.Dev == "HUF")
                                egyi.T = egyi.T + (kontr.s60 ?? 0);
                            else
                                egyi.T = egyi.T + (kontr.devertek ?? 0);
                            break;
                    }
                }
                // Only konyvtip 1 can produce a negative T, since the other branches only add. So
                // only that type needs the absolute value.
                if (konyvtip == 1)
                    egyi.T = Math.Abs(egyi.T);
            }
        }

        /// <summary>
        /// Applies the same T/K accumulation rules as RogzitettEgyenlegszamol_rogzitobol, including
        /// the HUF/devertek choice, but sums kontirsav rows instead of kontirsavr rows.
        /// </summary>
        public void RogzitettEgyenlegszamol(PBEgyenleg egyi, short konyvtip, int bizonylatid)
        {
            egyi.T = 0;
            egyi.K = 0;
            if (bizonylatid == 0) return;

            using (kontirdataEntities wkdcx = new kontirdataEntities(ConnString))
            {

                var q = from kont in wkdcx.kontirsav
                        where kont.konyvtip == konyvtip && kont.bizonylatid == bizonylatid 
                        select kont;
                foreach (kontirsav kontr in q)
                {
                    switch (konyvtip)
                    {
                        case 1:
                            if (egyi.Dev == "HUF")
                            {
                                if (kontr.s20 == "T")
                                    egyi.T = egyi.T + (kontr.s60 ?? 0);
                                else
                                    egyi.T = egyi.T - (kontr.s60 ?? 0);
                            }
                            else
                            {
                                if (kontr.s20 == "T")
                                    egyi.T = egyi.T + (kontr.devertek ?? 0);
                                else
                                    egyi.T = egyi.T - (kontr.devertek ?? 0);
                            }
                            break;
                        case 2:
                            if (egyi.Dev == "HUF")
                            {
                                if (kontr.s20 == "T")
                                    egyi.K = egyi.K + (kontr.s60 ?? 0);
                                else
                                    egyi.T = egyi.T + (kontr.s60 ?? 0);
                            }
                            else
                            {
                                if (kontr.s20 == "T")
                                    egyi.K = egyi.K + (kontr.devertek ?? 0);
                                else
                                    egyi.T = egyi.T + (kontr.devertek ?? 0);
                            }
                            break;
                        default:
                            if (egyi.Dev == "HUF")
                                egyi.T = egyi.T + (kontr.s60 ?? 0);
                            else
                                egyi.T = egyi.T + (kontr.devertek ?? 0);
                            break;
                    }
                }
                // As in the kontirsavr variant, only the subtracting konyvtip 1 branch is folded
                // to its absolute value.
                if (konyvtip == 1)
                    egyi.T = Math.Abs(egyi.T);
            }
        }





        /// <summary>
        /// uj 0 inserts a new kontirsavr from a, and uj 1 overwrites the kontirsavr rows whose
        /// kulcs equals a.kulcs. Any other value changes nothing here but still calls SaveChanges
        /// on wkdcx, which commits whatever else that caller-owned context is tracking. There is no
        /// try/catch, so save errors reach the caller. Otherwise the method returns true.
        /// </summary>
        public bool KontirsavrUjmodi(kontirdataEntities wkdcx, kontirsav a, short uj)
        {

            #region kontirsavr
            kontirsavr dj = new kontirsavr();
            // On insert the values are normalized. Empty or null strings in s30, s45, s50, s90,
            // s95 and pbiz become null. s35 and s40 are trimmed, with null turned into "".
            // Nullable numbers default to 0, and devrovnev defaults to "HUF".
            if (uj == 0)
	        {
                dj.idoszak_azonosito = a.idoszak_azonosito;
                dj.konyvtip = a.konyvtip;
                dj.fiokkod = a.fiokkod;
                dj.programkod = a.programkod ?? 0;
                dj.sorazonosito = a.sorazonosito ?? 0;
                dj.s05 = a.s05;
                dj.s20 =a.s20;
                dj.s25 =a.s25;
                dj.s27 =a.s27;
                if (String.IsNullOrEmpty(a.s30))
                    dj.s30 = null;
                else
                    dj.s30 = a.s30;
                dj.s35 = a.s35 == null ? "" : a.s35.Trim();
                dj.s40 = a.s40 == null ? "" : a.s40.Trim();
                if (String.IsNullOrEmpty(a.s45))
                    dj.s45 = null;
                else
                    dj.s45 = a.s45;
                if (String.IsNullOrEmpty(a.s50))
                    dj.s50 = null;
                else
                    dj.s50 = a.s50;
                dj.s55 = a.s55 ?? 0;
                dj.afatipid = a.afatipid ?? 0;
                dj.s60 = a.s60 ?? 0;
                dj.s65 = a.s65 ?? 0;
                dj.s70 = a.s70 ?? 0;
                dj.partnerid = a.partnerid ?? 0;
                dj.s85 = a.s85;
                if (String.IsNullOrEmpty(a.s90))
                    dj.s90 = null;
                else
                    dj.s90 = a.s90;
                if (String.IsNullOrEmpty(a.s95))
                    dj.s95 = null;
                else
                    dj.s95 = a.s95;
                dj.devertek = a.devertek ?? 0;
                dj.devrovnev = a.devrovnev ?? "HUF";
                dj.kerekit = a.kerekit ?? 0;
                dj.afadat = a.afadat;
                dj.arfolyam = a.arfolyam ?? 0;
                dj.devarf = a.devarf;
                dj.bankid = a.bankid ?? 0;
                dj.fdat = a.fdat;
                if (String.IsNullOrEmpty(a.pbiz))
                    dj.pbiz = null;
                else
                    dj.pbiz = a.pbiz;
                dj.afabais = a.afabais;
                dj.hivjell = a.hivjell;
                dj.valos = a.valos;
                dj.kruserid = a.kruserid;
                dj.sorszam = a.sorszam;
                dj.kipontoz = a.kipontoz ?? 0;
                dj.bizonylatid = a.bizonylatid;
                dj.vegleges = a.vegleges ?? 0;
                // rogzdat gets the full current date and time on insert. The update branch below
                // uses DateTime.Today, which has no time part.
                dj.rogzdat = DateTime.Now;
                dj.afagyujt = a.afagyujt;
                dj.devafa = a.devafa ?? 0;
                dj.devnetto = a.devnetto ?? 0;

                // The row is only queued here. It is written by the shared SaveChanges call below.
                wkdcx.kontirsavr.Add(dj);
	        }

            



            // On update, most fields are assigned from a as they are, without the insert branch's
            // null/empty normalization. Only s35 and s40 are trimmed, and only sorazonosito and
            // partnerid get a 0 default. If no row has a.kulcs, nothing is changed.
            if (uj == 1)
	        {
		        var q =from bl in wkdcx.kontirsavr 
                               where bl.kulcs == a.kulcs
                               select bl;

                foreach (kontirsavr bl in q)
                {
                    bl.idoszak_azonosito = a.idoszak_azonosito;
                    bl.konyvtip = a.konyvtip;
                    bl.fiokkod = a.fiokkod;
                    bl.programkod = a.programkod;
                    bl.sorazonosito = a.sorazonosito ?? 0;
                    bl.s05 = a.s05;
                    bl.s20 = a.s20;
                    bl.s25 = a.s25;
                    bl.s27 = a.s27;
                    bl.s30 = a.s30;
                    bl.s35 = a.s35 == null ? "" : a.s35.Trim();
                    bl.s40 = a.s40 == null ? "" : a.s40.Trim();
                    bl.s45 = a.s45;
                    bl.s50 = a.s50;
                    bl.s55 = a.s55;
                    bl.afatipid = a.afatipid;
                    bl.s60 = a.s60;
                    bl.s65 = a.s65;
                    bl.s70 = a.s70;
                    bl.partnerid = a.partnerid ?? 0;
                    bl.s85 = a.s85;
                    bl.s90 = a.s90;
                    bl.s95 = a.s95;
                    bl.devertek = a.devertek;
                    bl.devrovnev = a.devrovnev;
                    bl.kerekit = a.kerekit;
                    bl.afadat = a.afadat;
                    bl.arfolyam = a.arfolyam;
                    bl.devarf = a.devarf;
                    bl.bankid = a.bankid;
                    bl.fdat = a.fdat;
                    bl.pbiz = a.pbiz;
                    bl.afabais = a.afabais;
                    bl.hivjell = a.hivjell;
                    bl.valos = a.valos;
                    bl.kruserid = a.kruserid;
                    bl.sorszam = a.sorszam;
                    bl.kipontoz = a.kipontoz;
                    bl.bizonylatid = a.bizonylatid;
                    bl.vegleges = a.vegleges;
                    bl.rogzdat = DateTime.Today;
                    bl.afagyujt = a.afagyujt;
                    bl.devafa = a.devafa;
                    bl.devnetto = a.devnetto;
                }
                
            }

            // For uj 0, a receives dj.kulcs only after this save, which is when the inserted row's
            // key value is in place. Reading it earlier would give the value of an unsaved entity.
            wkdcx.SaveChanges();
            if (uj == 0)
                a.kulcs = dj.kulcs;
            return true;
            #endregion

        }

        /// <summary>
        /// Sets s40 to the trimmed s40 argument on every kontirsavr row of this bizonylatid and
        /// konyvtip recorded by the current user (prgvar.Aktuseradat.kruserid). Rows of other users
        /// are left untouched. Any exception is swallowed and reported as false, including the one
        /// raised by Trim when s40 is null with at least one matching row.
        /// </summary>
        public bool Kontirsavrmodis40(int bizonylatid, short konyvtip, string s40)
        {
            try
            {
                using (kontirdataEntities wkdcx = new kontirdataEntities(ConnString))
                {

                    var q = from cc in wkdcx.kontirsavr
                            where cc.bizonylatid == bizonylatid && cc.konyvtip == konyvtip && cc.kruserid == prgvar.Aktuseradat.kruserid
                            select cc;

                    foreach (kontirsavr cc in q)
                    {
                        cc.s40 = s40.Trim();

                    }

                    // The save runs once after all matching rows are changed, so the rows are
                    // written together. Zero matches still returns true.
                    wkdcx.SaveChanges();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// Returns a new kontirsav filled field by field from the row with this kulcs. The result
        /// is an object created here, not the entity wkdcx tracks, so editing it and calling
        /// SaveChanges on wkdcx does not update the row. If nothing matches, the fresh instance
        /// comes back with default values rather than null. If several rows matched, the last one
        /// read would win.
        /// </summary>
        public kontirsav Egykontirsavkiolvas(kontirdataEntities wkdcx, int kulcs)
        {
            kontirsav beker = new kontirsav();

            var q = from kontir in wkdcx.kontirsav
                    where kontir.kulcs == kulcs
                    select kontir;
            foreach (kontirsav kontir in q)
            {
                beker.kulcs = kontir.kulcs;
                beker.idoszak_azonosito = kontir.idoszak_azonosito;
                beker.konyvtip = kontir.konyvtip;
                beker.fiokkod = kontir.fiokkod;
                beker.programkod = kontir.programkod;
                beker.sorazonosito = kontir.sorazonosito;
                beker.s05 = kontir.s05;
                beker.s20 = kontir.s20;
                beker.s25 = kontir.s25;
                beker.s27 = kontir.s27;
                beker.s30 = kontir.s30;
                beker.s35 = kontir.s35;
                beker.s40 = kontir.s40;
                beker.s45 = kontir.s45;
                beker.s50 = kontir.s50;
                beker.s55 = kontir.s55;
                beker.afatipid = kontir.afatipid;
                beker.s60 = kontir.s60;
                beker.s65 = kontir.s65;
                beker.s70 = kontir.s70;
                beker.partnerid = kontir.partnerid;
                beker.s85 = kontir.s85;
                beker.s90 = kontir.s90;
                beker.s95 = kontir.s95;
                beker.devertek = kontir.devertek;
                beker.devrovnev = kontir.devrovnev;
                beker.kerekit = kontir.kerekit;
                beker.afadat = kontir.afadat;
                beker.arfolyam = kontir.arfolyam;
                beker.devarf = kontir.devarf;
                beker.bankid = kontir.bankid;
                beker.fdat = kontir.fdat;
                beker.pbiz = kontir.pbiz;
                beker.afabais = kontir.afabais;
                beker.hivjell = kontir.hivjell;
                beker.valos = kontir.valos;
                beker.kruserid = kontir.kruserid;
                beker.sorszam = kontir.sorszam;
                beker.kipontoz = kontir.kipontoz;
                beker.bizonylatid = kontir.bizonylatid;
                beker.vegleges = kontir.vegleges;
                beker.rogzdat = kontir.rogzdat;
                beker.afagyujt = kontir.afagyujt;
                beker.devafa = kontir.devafa;
                beker.devnetto = kontir.devnetto;
            }
            return beker;

        }

        /// <summary>
        /// Unlike the kulcs overload, this returns the entity itself from wkdcx, or null when no
        /// row matches. The s35 comparison is exact with no trimming. No ordering is given, so with
        /// several matches the row chosen by FirstOrDefault is not defined.
        /// </summary>
        public kontirsav Egykontirsavkiolvas(kontirdataEntities wkdcx, int partnerid, string bszam)
        {

            return (from kont in wkdcx.kontirsav
                          where kont.partnerid == partnerid  && kont.s35 ==bszam
                          select kont).FirstOrDefault();
        }






    }



}
