/*
 * Reads, inserts, updates and deletes accounting rows through Entity Framework contexts. Writes go
 * to the kontirsav set, single reads come from kontirsavr, and list and date queries come from
 * kontirsavhp. Egykontirsavrkiolvas and KontirsavUjmodi work on a context the caller passes in and
 * leaves open, so the caller controls its lifetime. The list and date methods build their own
 * context from ConnString and dispose it. KontirsavTorol opens its own connection and wraps the
 * deletion of a row and its dependent records in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        #region Kontírsorok
        //Kontírsor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public kontirsav Egykontirsavrkiolvas(kontirdataEntities wkdcx, int kulcs)
        {
            // If no row has the key, the loop never runs and a new kontirsav with default field
            // values is returned rather than null. If several rows matched, the last one
            // enumerated would win.
            System.Linq.IQueryable<kontirsavr> kontirsorcs = null;
            kontirsav kontirsor = new kontirsav();
            var kulcs_lkp = kulcs;

            // The query is deferred and runs against the caller's context when the foreach
            // enumerates it.
            kontirsorcs = from kontirsorok in wkdcx.kontirsavr where kontirsorok.kulcs == kulcs_lkp select kontirsorok;
            foreach (var kontirsorok in kontirsorcs)
            {
                // Fields are copied one by one onto a new kontirsav that is never added to wkdcx.
                // Editing the returned object changes nothing in the database until it is passed
                // to KontirsavUjmodi.
                kontirsor.kulcs = kontirsorok.kulcs;
                kontirsor.idoszak_azonosito = kontirsorok.idoszak_azonosito;
                kontirsor.konyvtip = kontirsorok.konyvtip;
                kontirsor.fiokkod = kontirsorok.fiokkod;
                kontirsor.programkod = kontirsorok.programkod;
                kontirsor.sorazonosito = kontirsorok.sorazonosito;
                kontirsor.s05 = kontirsorok.s05;
                kontirsor.s20 = kontirsorok.s20;
                kontirsor.s25 = kontirsorok.s25;
                kontirsor.s27 = kontirsorok.s27;
                kontirsor.s30 = kontirsorok.s30;
                kontirsor.s35 = kontirsorok.s35;
                kontirsor.s40 = kontirsorok.s40;
                kontirsor.s45 = kontirsorok.s45;
                kontirsor.s50 = kontirsorok.s50;
                kontirsor.s55 = kontirsorok.s55;
                kontirsor.afatipid = kontirsorok.afatipid;
                kontirsor.s60 = kontirsorok.s60;
                kontirsor.s65 = kontirsorok.s65;
                kontirsor.s70 = kontirsorok.s70;
                kontirsor.partnerid = kontirsorok.partnerid;
                kontirsor.s85 = kontirsorok.s85;
                kontirsor.s90 = kontirsorok.s90;
                kontirsor.s95 = kontirsorok.s95;
                kontirsor.devertek = kontirsorok.devertek;
                kontirsor.devrovnev = kontirsorok.devrovnev;
                kontirsor.kerekit = kontirsorok.kerekit;
                kontirsor.afadat = kontirsorok.afadat;
                kontirsor.arfolyam = kontirsorok.arfolyam;
                kontirsor.devarf = kontirsorok.devarf;
                kontirsor.bankid = kontirsorok.bankid;
                kontirsor.fdat = kontirsorok.fdat;
                kontirsor.pbiz = kontirsorok.pbiz;
                kontirsor.afabais = kontirsorok.afabais;
                kontirsor.hivjell = kontirsorok.hivjell;
                kontirsor.valos = kontirsorok.valos;
                kontirsor.kruserid = kontirsorok.kruserid;
                kontirsor.sorszam = kontirsorok.sorszam;
                kontirsor.kipontoz = kontirsorok.kipontoz;
                kontirsor.bizonylatid = kontirsorok.bizonylatid;
                kontirsor.vegleges = kontirsorok.vegleges;
                kontirsor.rogzdat = kontirsorok.rogzdat;
                kontirsor.afagyujt = kontirsorok.afagyujt;
                kontirsor.devafa = kontirsorok.devafa;
                kontirsor.devnetto = kontirsorok.devnetto;
            }
            return kontirsor;
        }

        //Kontírsor felvitel/módosítás
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean KontirsavUjmodi(kontirdataEntities wkdcx, kontirsav kontirarucikk, short uj)
        {
            kontirsav betett = new kontirsav();
            // uj selects the action: 0 inserts a new row and 1 updates the rows with the same
            // kulcs. Any other value changes no row, but SaveChanges still runs and true is
            // returned.
            if (uj == 0)
            {
                betett.idoszak_azonosito = kontirarucikk.idoszak_azonosito;
                betett.konyvtip = kontirarucikk.konyvtip;
                betett.fiokkod = kontirarucikk.fiokkod;
                // On insert, null numeric values become 0. The update branch copies several of
                // these fields, such as programkod, s55 and s60, without a default, so a null
                // there is written as null.
                betett.programkod = kontirarucikk.programkod ?? 0;
                betett.sorazonosito = kontirarucikk.sorazonosito ?? 0;
                betett.s05 = kontirarucikk.s05;
                betett.s20 = kontirarucikk.s20;
                betett.s25 = kontirarucikk.s25;
                betett.s27 = kontirarucikk.s27;
                // Empty strings are stored as null. s35 and s40 are trimmed instead and are never
                // null: "  ab " becomes "ab", and null becomes an empty string.
                betett.s30 = string.IsNullOrEmpty(kontirarucikk.s30) ? null : kontirarucikk.s30;
                betett.s35 = (kontirarucikk.s35 ?? string.Empty).Trim();
                betett.s40 = (kontirarucikk.s40 ?? string.Empty).Trim();
                betett.s45 = string.IsNullOrEmpty(kontirarucikk.s45) ? null : kontirarucikk.s45;
                betett.s50 = string.IsNullOrEmpty(kontirarucikk.s50) ? null : kontirarucikk.s50;
                betett.s55 = kontirarucikk.s55 ?? 0;
                betett.afatipid = kontirarucikk.afatipid ?? 0;
                betett.s60 = kontirarucikk.s60 ?? 0;
                betett.s65 = kontirarucikk.s65 ?? 0;
                betett.s70 = kontirarucikk.s70 ?? 0;
                betett.partnerid = kontirarucikk.partnerid ?? 0;
                betett.s85 = kontirarucikk.s85;
                betett.s90 = string.IsNullOrEmpty(kontirarucikk.s90) ? null : kontirarucikk.s90;
                betett.s95 = string.IsNullOrEmpty(kontirarucikk.s95) ? null : kontirarucikk.s95;
                betett.devertek = kontirarucikk.devertek ?? 0;
                // A missing currency name defaults to "HUF" on insert, while the update branch
                // copies devrovnev as given.
                betett.devrovnev = kontirarucikk.devrovnev ?? "HUF";
                betett.kerekit = kontirarucikk.kerekit ?? 0;
                betett.afadat = kontirarucikk.afadat;
                betett.arfolyam = kontirarucikk.arfolyam ?? 0;
                betett.devarf = kontirarucikk.devarf;
                betett.bankid = kontirarucikk.bankid ?? 0;
                betett.fdat = kontirarucikk.fdat;
                betett.pbiz = string.IsNullOrEmpty(kontirarucikk.pbiz) ? null : kontirarucikk.pbiz;
                betett.afabais = kontirarucikk.afabais;
                betett.hivjell = kontirarucikk.hivjell;
                betett.valos = kontirarucikk.valos;
                betett.kruserid = kontirarucikk.kruserid;
                betett.sorszam = kontirarucikk.sorszam;
                betett.kipontoz = kontirarucikk.kipontoz ?? 0;
                betett.bizonylatid = kontirarucikk.bizonylatid;
                betett.vegleges = kontirarucikk.vegleges ?? 0;
                // The record date is always the current local time on insert. The update branch
                // sets neither rogzdat nor kruserid, so both keep their stored values.
                betett.rogzdat = DateTime.Now;
                betett.afagyujt = kontirarucikk.afagyujt;
                betett.devafa = kontirarucikk.devafa ?? 0;
                betett.devnetto = kontirarucikk.devnetto ?? 0;
                // Add only registers the new entity. The row is written when SaveChanges runs
                // below.
                wkdcx.kontirsav.Add(betett);
            }
            if (uj == 1)
            {
                // If no stored row has kontirarucikk.kulcs, nothing is updated and no error is
                // raised. Unlike the insert branch, s90, s95 and pbiz are copied here without
                // turning empty strings into null.
                var kir = from kontirsorok in wkdcx.kontirsav where kontirsorok.kulcs == kontirarucikk.kulcs select kontirsorok;
                foreach (var kontirsorok in kir)
                {
                    kontirsorok.idoszak_azonosito = kontirarucikk.idoszak_azonosito;
                    kontirsorok.konyvtip = kontirarucikk.konyvtip;
                    kontirsorok.fiokkod = kontirarucikk.fiokkod;
                    kontirsorok.programkod = kontirarucikk.programkod;
                    kontirsorok.sorazonosito = kontirarucikk.sorazonosito ?? 0;
                    kontirsorok.s05 = kontirarucikk.s05;
                    kontirsorok.s20 = kontirarucikk.s20;
                    kontirsorok.s25 = kontirarucikk.s25;
                    kontirsorok.s27 = kontirarucikk.s27;
                    kontirsorok.s30 = string.IsNullOrEmpty(kontirarucikk.s30) ? null : kontirarucikk.s30;
                    kontirsorok.s35 = (kontirarucikk.s35 ?? string.Empty).Trim();
                    kontirsorok.s40 = (kontirarucikk.s40 ?? string.Empty).Trim();
                    kontirsorok.s45 = string.IsNullOrEmpty(kontirarucikk.s45) ? null : kontirarucikk.s45;
                    kontirsorok.s50 = string.IsNullOrEmpty(kontirarucikk.s50) ? null : kontirarucikk.s50;
                    kontirsorok.s55 = kontirarucikk.s55;
                    kontirsorok.afatipid = kontirarucikk.afatipid ?? 0;
                    kontirsorok.s60 = kontirarucikk.s60;
                    kontirsorok.s65 = kontirarucikk.s65;
                    kontirsorok.s70 = kontirarucikk.s70;
                    kontirsorok.partnerid = kontirarucikk.partnerid ?? 0;
                    kontirsorok.s85 = kontirarucikk.s85;
                    kontirsorok.s90 = kontirarucikk.s90;
                    kontirsorok.s95 = kontirarucikk.s95;
                    kontirsorok.devertek = kontirarucikk.devertek;
                    kontirsorok.devrovnev = kontirarucikk.devrovnev;
                    kontirsorok.kerekit = kontirarucikk.kerekit;
                    kontirsorok.afadat = kontirarucikk.afadat;
                    kontirsorok.arfolyam = kontirarucikk.arfolyam;
                    kontirsorok.devarf = kontirarucikk.devarf;
                    kontirsorok.bankid = kontirarucikk.bankid ?? 0;
                    kontirsorok.fdat = kontirarucikk.fdat;
                    kontirsorok.pbiz = kontirarucikk.pbiz;
                    kontirsorok.afabais = kontirarucikk.afabais;
                    kontirsorok.hivjell = kontirarucikk.hivjell;
                    kontirsorok.valos = kontirarucikk.valos;
                    kontirsorok.sorszam = kontirarucikk.sorszam;
                    kontirsorok.kipontoz = kontirarucikk.kipontoz;
                    kontirsorok.bizonylatid = kontirarucikk.bizonylatid;
                    kontirsorok.vegleges = kontirarucikk.vegleges;
                    kontirsorok.afagyujt = kontirarucikk.afagyujt;
                    kontirsorok.devafa = kontirarucikk.devafa;
                    kontirsorok.devnetto = kontirarucikk.devnetto;
                }
            }
            // SaveChanges writes every pending change tracked by wkdcx, including any the caller
            // queued earlier. An exception from it propagates to the caller instead of producing
            // false.
            wkdcx.SaveChanges();
            // After an insert, the key held by betett once saved is copied back onto the caller's
            // object. The caller can then use it, for example to update the same row later with uj
            // = 1.
            if (uj == 0) kontirarucikk.kulcs = betett.kulcs;
            return true;
        }

        //Kontírsorok beolvasása
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<kontirsavhp> GetAllKontirsav(int iid)
        {
            List<kontirsavhp> kontirarucikk = new List<kontirsavhp>();
            // The context is disposed when the using block ends. ToList runs the query first, so
            // the returned list stays usable afterwards.
            using (kontirdataEntities engine = new kontirdataEntities(this.ConnString))
            {
                // Rows of one period come back in ascending kulcs order. If the period has no
                // rows, the list is empty.
                kontirarucikk = (from p in engine.kontirsavhp where p.idoszak_azonosito == iid select p).OrderBy(x => x.kulcs).ToList();
            }
            return kontirarucikk;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime UtolsoKonyvelesidatum(int iid)
        {
            DateTime datum = DateTime.Today;
            using (kontirdataEntities engine = new kontirdataEntities(this.ConnString))
            {
                // Max over the nullable s05 gives null when the period has no rows or every s05 is
                // null. In that case today's date is returned.
                datum = (from p in engine.kontirsavhp where p.idoszak_azonosito == iid select p.s05).Max() ?? DateTime.Today;
            }
            return datum;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime ElsoKonyvelesidatum(int iid = 0)
        {
            DateTime datum = DateTime.Today;
            using (kontirdataEntities engine = new kontirdataEntities(this.ConnString))
            {
                // iid = 0 (the default) drops the period filter, so the earliest s05 across all
                // periods is returned. A nonzero iid limits the search to that period. As in the
                // previous method, no rows yield today.
                datum = (from p in engine.kontirsavhp where (iid != 0 ? p.idoszak_azonosito == iid : true) select p.s05).Min() ?? DateTime.Today;
            }
            return datum;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean KontirsavModosithato(kontirsavdisplay kadat, Boolean Tools, ref string err)
        {
            Boolean van_e = true;
            // Rows whose konyvtip is 26, 27 or 28 are rejected with a message in err. Every other
            // type is allowed.
            if (strproc.Eleme_e(Convert.ToInt32(kadat.konyvtip), new int[] { 26, 27, 28 }))
            {
                err = "Zárt vagy nyitott kontírsort nem lehet módosítani/törölni/bizonylatot generálni, mert üres.";
                return false;
            }
            return van_e;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean KontirsavTorol(kontirsavdisplay kadat, ref string err)
        {
            Boolean rendbenvan = true;
            // The context is created here rather than in a using block; the finally block below
            // only closes its connection.
            kontirdataEntities kontirdata = new kontirdataEntities(this.ConnString);
            DbContextTransaction transaction = null;

            try
            {
                // Opening the connection explicitly keeps the queries, the helper calls and
                // SaveChanges on one connection under the transaction begun next.
                kontirdata.Database.Connection.Open();
                var urres = 0;
                transaction = kontirdata.Database.BeginTransaction();
                var kir = from kontirsorok in kontirdata.kontirsav where kontirsorok.kulcs == kadat.kulcs select kontirsorok;
                foreach (var kontirsorok in kir)
                {
                    // The two helper methods get the row's key and the same context before the row
                    // is removed. Anything they do through kontirdata runs under this transaction.
                    KontirsavTorolFelbontas(kontirdata, kontirsorok.kulcs);
                    KontirsavTorolVamhatarozat(kontirdata, kontirsorok.kulcs);
                    urres = kontirsorok.bizonylatid;
                    kontirdata.kontirsav.Remove(kontirsorok);
                }

                if (rendbenvan)
                {
                    // Changes are saved before Commit so the deletions are sent inside the
                    // transaction. If SaveChanges throws, the catch block rolls everything back,
                    // including the helpers' work done through this context.
                    kontirdata.SaveChanges();
                    transaction.Commit();
                }
                else
                {
                    transaction.Rollback();
                }
            }
            catch (Exception ex)
            {
                // transaction is still null if opening the connection failed, so Rollback is only
                // attempted once a transaction exists.
                if (transaction != null) transaction.Rollback();
                // err gets the exception message and, when present, the inner exception's message
                // on following lines. The method then returns false instead of throwing.
                err = ex.Message + (ex.InnerException != null ? "\r\nİbelű üzenet:\r\n" + ex.InnerException.Message : null);
                rendbenvan = false;

            }
            finally
            {
                // The connection is closed on both success and failure, but only when it is
                // actually open, for example not after a failed Open.
                if (kontirdata.Database.Connection.State == ConnectionState.Open) kontirdata.Database.Connection.Close();
            }
            return rendbenvan;
        }
        #endregion

        
    }
}
