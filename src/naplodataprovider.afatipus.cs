/*
 * Reads and maintains VAT rate data in an Entity Framework context: rate types (afatipusok) and
 * their dated rate rows (afatip), each row linked to a type by afatipusid and effective from
 * ervkezd. Most methods work on the shared wkdc context, while the XML import opens its own
 * context and transaction so that all import steps commit or roll back together. Lookup helpers
 * resolve an afatipid from a mapping list, a rate value, or a type plus a date. Edit methods
 * encode new, modify or delete as 0, 1 or 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Management;
using System.Windows;
using Microsoft.Win32;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// A zero key short-circuits to 0. Otherwise the first entry matching both key and year
        /// wins, so if key 7 appears for two years, only the entry whose ev equals the argument is
        /// used. 0 is also returned when nothing matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        int Afaosszerendelesbenkeres(List<Afaosszerendeles> afaossze, int afakey, int ev)
        {
            if (afakey == 0) return 0;

            foreach (Afaosszerendeles asd in afaossze)
            {
                if (asd.afakey == afakey && asd.ev == ev)
                    return asd.aktafatip.afatipid;
            }

            return 0;
        }

        /// <summary>
        /// Enumerating _wkdc.afatip loads the whole table and compares rates in memory. The first
        /// row with an equal rate, in enumeration order, supplies the id, and 0 means no row has
        /// that rate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        int Afaosszerendelesbenkeres(kontirdataEntities _wkdc, decimal afa)
        {
            foreach (afatip a in _wkdc.afatip)
            {
                if (a.afa == afa)
                    return a.afatipid;
            }

            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool NaploXmlImport(string filename, ref string err, List<Afaosszerendeles> afaossze)
        {
            err = string.Empty;

            // A separate context is used here instead of wkdc, so the import's pending changes and
            // transaction stay apart from the shared context.
            kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
            DbContextTransaction _tr = null;

            try
            {
                // The connection is opened explicitly before BeginTransaction, and the finally
                // block closes it only if it is still open.
                _wkdc.Database.Connection.Open();
                _tr = _wkdc.Database.BeginTransaction();

                XElement xml = XElement.Load(filename);
                XElement msg = xml.Element("Msg");

                XElement cegek = msg.Element("cegek");
                XElement cegek_ek = msg.Element("cegek_ek");

                // Partners are imported before company data, and both before work numbers and
                // postings, all in the same context and transaction.
                NaploXmlImport_partnerek(_wkdc, cegek); //partnerek
                NaploXmlImport_cegadat(_wkdc, cegek, cegek_ek); //cegek

                XElement munkaszamok = msg.Element("munkaszamok");

                NaploXmlImport_munkaszamok(_wkdc, munkaszamok);

                // The postings element is read from the root element rather than from Msg, and it
                // is optional: when it is absent, that step is skipped.
                XElement konyvelesek = xml.Element("konyvelesek");

                if (konyvelesek != null)
                {
                    NaploXmlImport_konyvelesek(_wkdc, konyvelesek, afaossze);
                }

                // Nothing is persisted until this single SaveChanges and Commit. Any exception in
                // an earlier step rolls the transaction back and returns false with the message in
                // err.
                _wkdc.SaveChanges();
                _tr.Commit();
                return true;
            }
            catch (Exception ex)
            {
                if (_tr != null)
                    _tr.Rollback();
                err = ex.Message + Environment.NewLine + ex.InnerException ?? string.Empty;
                return false;
            }
            finally
            {
                if (_wkdc.Database.Connection.State == ConnectionState.Open)
                    _wkdc.Database.Connection.Close();
            }
        }

        /// <summary>
        /// Returns false when either staging-table count is positive, meaning some partner ending
        /// differs from the company endings in tmp01_u, or from one of the three comparison columns
        /// in tmp01. NULL partner endings are excluded from both checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Importalnilehete()
        {
            bool ret = true;

            var nincseveg = wkdc.Database.SqlQuery<int>("select count(1) from tmp01_u where tmp01_u.partnervege <> tmp01_u.cegvege and tmp01_u.partnervege <> tmp01_u.cegkulfvege and tmp01_u.partnervege is not null");
            foreach (int i in nincseveg)
            {
                if (i > 0)
                    ret = false;
            }

            var nincseveg2 = wkdc.Database.SqlQuery<int>("select count(1) from tmp01 where tmp01.partnervege is not null and (tmp01.partnervege <> tmp01.partnervege_ekod or tmp01.partnervege <> tmp01.partnervege_kozi or tmp01.partnervege <> tmp01.partnervege_us)");
            foreach (int i in nincseveg2)
            {
                if (i > 0)
                    ret = false;
            }

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<afatipusok> GetAllAfatipus()
        {
            List<afatipusok> ret = new List<afatipusok>();

            ret = wkdc.afatipusok.OrderBy(x => x.afatipusid).ToList();
            return ret;
        }

        /// <summary>
        /// For new rows, hasznalt is forced to 0. A modify changes only afatipus_nev, a delete
        /// removes every row with the given id, and any other code just saves. The id held by adat
        /// is returned, or -1 if anything throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AfatipusokMuv(afatipusok adat, short newormodi)
        {
            //0-new
            //1-modi
            //2-del

            try
            {
                if (newormodi == 0)
                {
                    adat.hasznalt = 0;
                    wkdc.afatipusok.Add(adat);
                }

                if (newormodi == 1)
                {
                    var fr = from a in wkdc.afatipusok
                             where a.afatipusid == adat.afatipusid
                             select a;
                    foreach (afatipusok a in fr)
                    {
                        a.afatipus_nev = adat.afatipus_nev;
                    }
                }

                if (newormodi == 2)
                {
                    var fr = from a in wkdc.afatipusok
                             where a.afatipusid == adat.afatipusid
                             select a;
                    foreach (afatipusok a in fr)
                    {
                        wkdc.afatipusok.Remove(a);
                    }
                }

                wkdc.SaveChanges();

                return adat.afatipusid;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Newest start date first, so the first element is the type's most recently started rate
        /// row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<afatip> GetAllAfatipusAfaja(int afatipusid)
        {
            List<afatip> ret = new List<afatip>();

            var e = from a in wkdc.afatip
                    where a.afatipusid == afatipusid
                    orderby a.ervkezd descending
                    select a;

            ret = e.ToList();

            return ret;
        }

        /// <summary>
        /// Keeps every row started on or before ma, including rows already superseded by a later
        /// start, sorted from the highest rate down.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<afatip> GetAllAfatip(DateTime ma)
        {
            List<afatip> ret = new List<afatip>();

            var e = from a in wkdc.afatip
                    where a.ervkezd <= ma
                    orderby (a.afa) descending
                    select a;

            ret = e.ToList();

            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<afatip> GetAllAfakulcs()
        {
            List<afatip> ret = new List<afatip>();

            ret = wkdc.afatip.OrderBy(x => x.afa).ToList();

            return ret;
        }

        /// <summary>
        /// A modify copies afa, both names, afatipusid and ervkezd onto the stored row, leaving
        /// hasznalt and modidate as stored. Like AfatipusokMuv, it returns adat's id, or -1 on any
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AfaMuv(afatip adat, short newormodi)
        {
            //0-new
            //1-modi
            //2-del

            try
            {
                if (newormodi == 0)
                {
                    wkdc.afatip.Add(adat);
                }

                if (newormodi == 1)
                {
                    var fr = from a in wkdc.afatip
                             where a.afatipid == adat.afatipid
                             select a;
                    foreach (afatip a in fr)
                    {
                        a.afa = adat.afa;
                        a.afabiznev = adat.afabiznev;
                        a.afatetnev = adat.afatetnev;
                        a.afatipusid = adat.afatipusid;
                        a.ervkezd = adat.ervkezd;
                    }
                }

                if (newormodi == 2)
                {
                    var fr = from a in wkdc.afatip
                             where a.afatipid == adat.afatipid
                             select a;
                    foreach (afatip a in fr)
                    {
                        wkdc.afatip.Remove(a);
                    }
                }

                wkdc.SaveChanges();

                return adat.afatipid;
            }
            catch
            {
                return -1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double ervenyes_afakulcs(kontirdataEntities wkdcx, int afatipusid, DateTime mikor)
        {
            afatip a;
            // Among rows of this type started on or before mikor, the latest start wins.
            var e = from i in wkdcx.afatip
                    where i.afatipusid == afatipusid && i.ervkezd <= Convert.ToDateTime(mikor)
                    orderby i.ervkezd descending
                    select i;
            a = e.FirstOrDefault();

            // A missing row gives 0 rather than an exception. With rows of a type starting before
            // and after mikor, only the earlier ones qualify, and the latest of those supplies the
            // rate.
            if (a == null) return 0;
            return Convert.ToDouble(a.afa);
        }

        /// <summary>
        /// Among the type's rows started on or before mikor, this picks the one with the largest
        /// afatipid, not the latest ervkezd. With no qualifying row, dereferencing null throws and
        /// the catch returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ervenyes_afakulcs_afatipidje(kontirdataEntities wkdcx, int afatipusid, DateTime mikor)
        {
            try
            {
                afatip a;
                var e = from i in wkdcx.afatip
                        where i.afatipusid == afatipusid && i.ervkezd <= Convert.ToDateTime(mikor)
                        orderby ((int?)i.afatipid) ?? 0 descending
                        select i;
                a = e.FirstOrDefault();

                return Convert.ToInt32(a.afatipid);
            }
            catch
            {
                return 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool EgyAfatipadatkiolvas(kontirdataEntities _wkdcx, int afatipid, ref afatip adat)
        {
            // A null context falls back to the shared wkdc.
            kontirdataEntities wkdcx = _wkdcx ?? wkdc;
            try
            {
                // afatipid is cleared first, so when no row matches the method still returns true
                // but leaves afatipid at 0, while the other fields keep their previous values.
                // Callers must check afatipid to detect a miss. false is returned only when the
                // query throws.
                adat.afatipid = 0;
                var eg = from a in wkdcx.afatip
                         where a.afatipid == afatipid
                         select a;
                foreach (afatip a in eg)
                {
                    adat.afa = a.afa;
                    adat.afabiznev = a.afabiznev;
                    adat.afatetnev = a.afatetnev;
                    adat.afatipid = a.afatipid;
                    adat.afatipusid = a.afatipusid;
                    adat.ervkezd = a.ervkezd;
                    adat.hasznalt = a.hasznalt;
                    adat.modidate = a.modidate;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool EgyTAfatipadatkiolvas(kontirdataEntities wkdcx, int afatipid, ref afatipadat adat)
        {
            try
            {
                // Works like EgyAfatipadatkiolvas but writes into the nested afatipdat object, and
                // it maps a null afatetnev to an empty string. The context is used as given,
                // without a fallback.
                adat.afatipdat.afatipid = 0;
                var eg = from a in wkdcx.afatip
                         where a.afatipid == afatipid
                         select a;
                foreach (afatip a in eg)
                {
                    adat.afatipdat.afa = a.afa;
                    adat.afatipdat.afabiznev = a.afabiznev;
                    adat.afatipdat.afatetnev = a.afatetnev ?? string.Empty;
                    adat.afatipdat.afatipid = a.afatipid;
                    adat.afatipdat.afatipusid = a.afatipusid;
                    adat.afatipdat.ervkezd = a.ervkezd;
                    adat.afatipdat.hasznalt = a.hasznalt;
                    adat.afatipdat.modidate = a.modidate;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the in-memory overload of Afaosszerendelesbenkeres, the comparison runs in the
        /// query. FirstOrDefault has no ordering, so if several rows share a rate, which id is
        /// returned is not fixed. 0 means no match or an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int afakulcs_afatipidje(kontirdataEntities wkdcx, decimal afa)
        {
            try
            {
                afatip a;
                var e = from i in wkdcx.afatip
                        where i.afa == afa
                        select i;
                a = e.FirstOrDefault();

                return Convert.ToInt32(a == null ? 0 : a.afatipid);
            }
            catch
            {
                return 0;
            }
        }
    }
}
