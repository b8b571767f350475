using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
    /// <summary>
    /// The recorder (rögzítő) calls of the posting screen: a drawer (fiók) is the rows of one book
    /// type (konyvtip) and drawer code (fiokkod) that the signed-in user keeps in kontirsavr until
    /// they are finalised into the journal (kontirsav).
    /// </summary>
    public partial class naplodataprovider
    {
        /// <summary>Copies the posting columns shared by kontirsav, kontirsavr and kontirsavhp.</summary>
        private static void KontirsavMasol(kontirsavalap honnan, kontirsavalap hova)
        {
            foreach (PropertyInfo p in typeof(kontirsavalap).GetProperties())
                p.SetValue(hova, p.GetValue(honnan));
        }

        /// <summary>A posting row as the lists show it, built the way GetAllKontirsavbizonylathoz does.</summary>
        private kontirsavdisplay KontirsavDisplayba(kontirsavalap k, string veglegesdispl)
        {
            kontirsavdisplay adat = new kontirsavdisplay();
            KontirsavMasol(k, adat);
            adat.s40 = (k.s40 ?? string.Empty).Trim();
            adat.s35 = (k.s35 ?? string.Empty).Trim();
            adat.veglegesdispl = veglegesdispl;
            adat.konyvtipdispl = strproc.KonyvtipToString(k.konyvtip ?? (short)0);
            adat.netto = (k.devrovnev == CONST.HUF ? Convert.ToDecimal(k.s65) : Convert.ToDecimal(k.devnetto));
            adat.brutto = (k.devrovnev == CONST.HUF ? Convert.ToDecimal(k.s60) : Convert.ToDecimal(k.devertek));
            return adat;
        }

        private IQueryable<kontirsavr> Fioksorai(kontirdataEntities _wkdc, short konyvtip, short fiok, short iid)
        {
            int userid = prgvar.Aktuseradat.kruserid;
            return _wkdc.kontirsavr.Where(k => k.konyvtip == konyvtip && k.fiokkod == fiok && k.kruserid == userid && k.idoszak_azonosito == iid);
        }

        /// <summary>The recorder rows of one drawer in period iid, in entry order.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<kontirsavdisplay> GetAllKontirsavr(short konyvtip, short fiok, short iid)
        {
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                List<kontirsavr> sorok = Fioksorai(_wkdc, konyvtip, fiok, iid).OrderBy(k => k.kulcs).ToList();
                Dictionary<int, partner> partnerek = PartnerekSorokhoz(_wkdc, sorok.Select(k => k.partnerid ?? 0));
                List<kontirsavdisplay> lista = new List<kontirsavdisplay>();
                int srsz = 1;
                foreach (kontirsavr k in sorok)
                {
                    kontirsavdisplay adat = KontirsavDisplayba(k, CONST.FAEZIN_ZARAS_NEM_VEGLEGES);
                    partner p;
                    if (partnerek.TryGetValue(k.partnerid ?? 0, out p)) adat.pnev = ((p.nev1 ?? string.Empty) + " " + (p.nev2 ?? string.Empty)).Trim();
                    adat.srsz = srsz++;
                    lista.Add(adat);
                }
                return lista;
            }
        }

        private static Dictionary<int, partner> PartnerekSorokhoz(kontirdataEntities _wkdc, IEnumerable<int> idk)
        {
            List<int> lista = idk.Where(i => i != 0).Distinct().ToList();
            return _wkdc.partner.Where(p => lista.Contains(p.partnerid)).ToList().ToDictionary(p => p.partnerid);
        }

        /// <summary>The rows of the recorder's drawer for the posting screen.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<kontirsavdisplay> GetAllKontirsavrbizonylathoz(short konyvtip, short fiok, short iid)
        {
            return GetAllKontirsavr(konyvtip, fiok, iid);
        }

        /// <summary>The journal rows (kontirsav) of a book type in period iid, for the tools mode of the posting screen.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<kontirsavdisplay> GetAllKontirsavbizonylathoz(short konyvtip, short fiok, short iid)
        {
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                List<kontirsav> sorok = _wkdc.kontirsav.Where(k => k.konyvtip == konyvtip && k.fiokkod == fiok && k.idoszak_azonosito == iid).OrderBy(k => k.s05).ThenBy(k => k.kulcs).ToList();
                Dictionary<int, partner> partnerek = PartnerekSorokhoz(_wkdc, sorok.Select(k => k.partnerid ?? 0));
                List<kontirsavdisplay> lista = new List<kontirsavdisplay>();
                foreach (kontirsav k in sorok)
                {
                    kontirsavdisplay adat = KontirsavDisplayba(k, CONST.FAEZIN_ZARAS_VEGLEGES);
                    partner p;
                    if (partnerek.TryGetValue(k.partnerid ?? 0, out p)) adat.pnev = ((p.nev1 ?? string.Empty) + " " + (p.nev2 ?? string.Empty)).Trim();
                    lista.Add(adat);
                }
                return lista;
            }
        }

        /// <summary>
        /// The breakdowns of posting row kulcs: from felbontas_kont in tools mode, otherwise from the
        /// recorder's felbontasr, with the names of their job number, cost centre and cost bearer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<felbontasdisplay> GetAllFelbontas(int kulcs, bool tools)
        {
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                List<felbontasdisplay> lista = tools
                    ? _wkdc.felbontas_kont.Where(f => f.kulcs == kulcs).OrderBy(f => f.f_id).ToList().Select(f => new felbontasdisplay
                    { bizonylatid = f.bizonylatid, f_ertek = f.f_ertek, f_ertekvaluta = f.f_ertekvaluta, f_id = f.f_id, f_szazalek = f.f_szazalek, kh_kod = f.kh_kod, kulcs = f.kulcs, kv_kod = f.kv_kod, m01 = f.m01 }).ToList()
                    : _wkdc.felbontasr.Where(f => f.kulcs == kulcs).OrderBy(f => f.f_id).ToList().Select(f => new felbontasdisplay
                    { f_ertek = f.f_ertek, f_ertekvaluta = f.f_ertekvaluta, f_id = f.f_id, f_szazalek = f.f_szazalek, kh_kod = f.kh_kod, kulcs = f.kulcs, kv_kod = f.kv_kod, m01 = f.m01 }).ToList();
                List<felbonttipkhp> tipusok = _wkdc.felbonttipkhp.ToList();
                foreach (felbontasdisplay f in lista)
                {
                    f.mname = tipusok.Where(t => t.fbonttip == 0 && t.felbonttipid == (f.m01 ?? 0)).Select(t => t.fbontnev).FirstOrDefault();
                    f.khname = tipusok.Where(t => t.fbonttip == 1 && t.felbonttipid == (f.kh_kod ?? 0)).Select(t => t.fbontnev).FirstOrDefault();
                    f.kvname = tipusok.Where(t => t.fbonttip == 2 && t.felbonttipid == (f.kv_kod ?? 0)).Select(t => t.fbontnev).FirstOrDefault();
                }
                return lista;
            }
        }

        /// <summary>The total (s60) of a drawer in the active period, confirmed before finalising.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Ellenorzovegosszeg(short konyvtip, short fiok)
        {
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                return Convert.ToDouble(Fioksorai(_wkdc, konyvtip, fiok, prgvar.Aktidoszak_id).Sum(k => k.s60) ?? 0m);
            }
        }

        /// <summary>
        /// Balance of the cash desks or bank accounts in period iid: postings of the journal and of
        /// the recorder debiting an account of novek raise it, those crediting an account of
        /// csokkentek lower it (comma-separated account beginnings, as the period parameters list
        /// them; an empty list takes no account). K is the decrease, T the balance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PBEgyenlegszamol(PBEgyenleg egy, int iid, string novek, string csokkentek)
        {
            string[] nov = (novek ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            string[] csokk = (csokkentek ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
            Func<string, string[], bool> benne = (szamla, lista) => szamla != null && lista.Any(e => szamla.StartsWith(e, StringComparison.Ordinal));
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                var sorok = _wkdc.kontirsav.Where(k => k.idoszak_azonosito == iid).Select(k => new { k.s25, k.s27, k.s60 }).ToList();
                sorok.AddRange(_wkdc.kontirsavr.Where(k => k.idoszak_azonosito == iid).Select(k => new { k.s25, k.s27, k.s60 }).ToList());
                decimal n = sorok.Where(k => benne(k.s25, nov)).Sum(k => k.s60 ?? 0m);
                decimal c = sorok.Where(k => benne(k.s27, csokk)).Sum(k => k.s60 ?? 0m);
                egy.K = c;
                egy.T = n - c;
            }
        }

        /// <summary>
        /// Balance of one recorder document (s35) in period iid: "T" rows add, the others subtract,
        /// as in RogzitettEgyenlegszamol.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PBEgyenlegszamol_bizonylat(PBEgyenleg egy, short iid, string s35)
        {
            egy.T = 0;
            egy.K = 0;
            if (string.IsNullOrEmpty(s35)) return;
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                foreach (kontirsavr k in _wkdc.kontirsavr.Where(k => k.idoszak_azonosito == iid && k.s35 == s35))
                {
                    if (k.s20 == "T") egy.T += k.s60 ?? 0m;
                    else egy.T -= k.s60 ?? 0m;
                }
            }
        }

        /// <summary>
        /// Runs munka on a context of its own in one transaction: saved and committed when it gives
        /// true, rolled back when it gives false or throws (err then holds the exception's message).
        /// </summary>
        private bool Tranzakcioban(Func<kontirdataEntities, bool> munka, out string err)
        {
            err = string.Empty;
            bool res = false;
            kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
            DbContextTransaction transaction = null;
            try
            {
                _wkdc.Database.Connection.Open();
                transaction = _wkdc.Database.BeginTransaction();
                res = munka(_wkdc);
                if (res)
                {
                    _wkdc.SaveChanges();
                    transaction.Commit();
                }
                else transaction.Rollback();
            }
            catch (Exception e)
            {
                if (transaction != null) transaction.Rollback();
                err = e.Message + ((e.InnerException != null) ? "\r\n" + e.InnerException.Message : null);
                res = false;
            }
            finally
            {
                if (_wkdc.Database.Connection.State == ConnectionState.Open) _wkdc.Database.Connection.Close();
            }
            return res;
        }

        /// <summary>
        /// Deletes a recorder row with its breakdowns and customs decision. kiti widens it: 1 also
        /// the rows that refer to it, 2 also the row it refers to, 3 the whole document (bizonylatid).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool KontirsavrTorol(kontirsavdisplay kadat, short kiti, out string err)
        {
            return Tranzakcioban(_wkdc =>
            {
                List<kontirsavr> torlendo = kiti == 3 && kadat.bizonylatid != 0
                    ? _wkdc.kontirsavr.Where(k => k.bizonylatid == kadat.bizonylatid && k.konyvtip == kadat.konyvtip).ToList()
                    : _wkdc.kontirsavr.Where(k => k.kulcs == kadat.kulcs).ToList();
                foreach (kontirsavr k in torlendo)
                {
                    if (kiti == 1) KontirsavrTorolHivatkozott(_wkdc, k.kulcs);
                    if (kiti == 2 && (k.sorazonosito ?? 0) != 0) KontirsavrTorolHivatkozo(_wkdc, k.sorazonosito ?? 0);
                    KontirsavrTorolFelbontas(_wkdc, k.kulcs);
                    KontirsavrTorolVamhatarozat(_wkdc, k.kulcs);
                    _wkdc.kontirsavr.Remove(k);
                }
                return true;
            }, out err);
        }

        /// <summary>
        /// Finalises a drawer in the active period (the rows the posting screen shows and checks):
        /// every recorder row goes into the journal (kontirsav) with its breakdowns (felbontas_kont)
        /// and customs decision (apeh_ias), and leaves the recorder. All or nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool veglegesitfiok(short konyvtip, short fiok, out string err)
        {
            bool res = Tranzakcioban(_wkdc =>
            {
                bool ok = true;
                foreach (kontirsavr r in Fioksorai(_wkdc, konyvtip, fiok, prgvar.Aktidoszak_id).OrderBy(k => k.kulcs).ToList())
                {
                    kontirsav k = new kontirsav();
                    KontirsavMasol(r, k);
                    k.kulcs = 0;
                    k.vegleges = 1;
                    ok &= KontirsavUjmodi(_wkdc, k, 0);
                    foreach (felbontasr f in _wkdc.felbontasr.Where(f => f.kulcs == r.kulcs).ToList())
                        _wkdc.felbontas_kont.Add(new felbontas_kont { kulcs = k.kulcs, bizonylatid = k.bizonylatid, f_ertek = f.f_ertek, f_ertekvaluta = f.f_ertekvaluta, f_szazalek = f.f_szazalek, kh_kod = f.kh_kod, kv_kod = f.kv_kod, m01 = f.m01 });
                    apeh_ias v = GetVamhatarozatrogzitobol(_wkdc, r.kulcs);
                    if (v.kulcs != 0) { v.kulcs = k.kulcs; ok &= VamhatarozatrInsertModi(_wkdc, v); }
                    KontirsavrTorolFelbontas(_wkdc, r.kulcs);
                    KontirsavrTorolVamhatarozat(_wkdc, r.kulcs);
                    _wkdc.kontirsavr.Remove(r);
                }
                return ok;
            }, out err);
            // A write that failed without an exception leaves no message of its own.
            if (!res && err.Length == 0) err = "A fiók véglegesítése nem sikerült.";
            return res;
        }
    }
}
