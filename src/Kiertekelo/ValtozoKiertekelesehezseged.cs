using System;
using System.Collections.Generic;
using System.Linq;

namespace naplodotnet
{
    /// <summary>
    /// One EU summary line (EU export or import): a partner's totals in the window. Form
    /// variables read its properties by name (Valtertek, valt_mezobol 4 and 5).
    /// </summary>
    public class euosszesitoadat
    {
        public int partnerid { get; set; }
        public string nev { get; set; } = string.Empty;
        public string orszag { get; set; } = string.Empty;
        public string euadoszam { get; set; } = string.Empty;
        public decimal alap { get; set; }
        public decimal ado { get; set; }
    }

    /// <summary>The totals a NAV listing row's settings name (ValtozoKiertekelesehezseged.DtoToKonf).</summary>
    public class navdto
    {
        public string ALTALANOSFOKSZAM { get; set; } = "0";
        public string ALTALANOSBECSULTOSSZRES { get; set; } = "0";
    }

    /// <summary>
    /// The state of one tax-return evaluation: period, dates, company and period parameters,
    /// ledger totals, form variables, partner data, and the readers that step through the
    /// repeated rows of the annex pages (VPOP, EU export/import, 65M01/65M02 and their K forms).
    /// Each reader: its init flag is set by its first load, Next… moves to the following record
    /// and akt… holds the current one (an empty record when there is none); its end flag is true
    /// once the current record is the last. Lists not in use report ended, so the page loop of
    /// Dinamikusoldalkiertekel stops when every list in use has ended.
    /// </summary>
    public class ValtozoKiertekelesehezseged
    {
        public kontirdataEntities wkdc;
        public idoszakwidthparams idoszak;
        public DateTime datumtol, datumig;
        public string hpparam = string.Empty, cegparam = string.Empty;
        public string kpnev = string.Empty, kpadosz = string.Empty;
        public string SumErr = string.Empty;
        public List<apeh_apv> apeh_apv_ossz = new List<apeh_apv>();
        public List<fokonyvitorzsertek> fokonyvitorzsertekek = new List<fokonyvitorzsertek>();
        public List<kontirsav> afagyujtossorok;
        public decimal eha_kiertekelohoz;
        /// <summary>The row of the NAV tax listing (NAVEllista) that this copy fills.</summary>
        public apeh_ael nyomt_vany_tetel;
        /// <summary>The row's legal-entity group, as the row's site gives it.</summary>
        public object jogcsoport;
        /// <summary>The row's fill settings (CELAT).</summary>
        public CellKitoltesOs os = new CellKitoltesOs();
        /// <summary>The totals the row's settings name (DtoToKonf).</summary>
        public navdto dto = new navdto();
        /// <summary>A decision code and its text for the row (52: self-revision).</summary>
        public int dontokod;
        public string dontoma1 = string.Empty;

        public List<apeh_ias> vpoplista = new List<apeh_ias>();
        public List<euosszesitoadat> euexportlista = new List<euosszesitoadat>(), euimportlista = new List<euosszesitoadat>();
        public List<int> alap65mpartnerek = new List<int>();
        public List<bevallas65Mertekesites> alap65M01 = new List<bevallas65Mertekesites>();
        public List<bevallas65Mbeszerzes> alap65M02 = new List<bevallas65Mbeszerzes>();
        public List<bevallas65MertekesitesK> alap65M01k = new List<bevallas65MertekesitesK>();
        public List<bevallas65MbeszerzesK> alap65M02k = new List<bevallas65MbeszerzesK>();

        public apeh_ias aktvpopadat = new apeh_ias();
        public euosszesitoadat akteuexportadat = new euosszesitoadat(), akteuimportadat = new euosszesitoadat();
        public bevallas65Mertekesites akt65M01 = new bevallas65Mertekesites();
        public bevallas65Mbeszerzes akt65M02 = new bevallas65Mbeszerzes();
        public bevallas65MertekesitesK akt65M01K = new bevallas65MertekesitesK();
        public bevallas65MbeszerzesK akt65M02K = new bevallas65MbeszerzesK();

        public bool vpopinit, euexportinitt, euexportinitsz, euimportinitt, euimportinitsz;
        public bool alap65M01init, alap65M02init, alap65M01kinit, alap65M02kinit;
        public bool vpopend = true, euexportend = true, euimportend = true;
        public bool alap65M01end = true, alap65M02end = true, alap65M01kend = true, alap65M02kend = true;
        private int vpopix, euexportix, euimportix, ix65M01, ix65M02, ix65M01k, ix65M02k;

        private naplodataprovider adat;

        /// <summary>
        /// Reads the form variables (apeh_apv) and the company parameters (the krceg profile, the
        /// last row winning as in GetCegadatok) through _wkdc; the contact defaults to the company
        /// (CegNev, Adoszam) until Partneradatkitolt sets a partner.
        /// </summary>
        public ValtozoKiertekelesehezseged(kontirdataEntities _wkdc, idoszakwidthparams aidoszak)
        {
            wkdc = _wkdc;
            idoszak = aidoszak;
            if (aidoszak != null) hpparam = aidoszak.hpparam ?? string.Empty;
            if (_wkdc != null)
            {
                apeh_apv_ossz = _wkdc.apeh_apv.ToList();
                cegparam = _wkdc.krceg.Select(c => c.profile).ToList().LastOrDefault() ?? string.Empty;
            }
            kpnev = strproc.FindStringParam(cegparam, "CegNev", string.Empty);
            kpadosz = strproc.FindStringParam(cegparam, "Adoszam", string.Empty);
        }

        private naplodataprovider Adat
        {
            get { return adat ?? (adat = new naplodataprovider()); }
        }

        /// <summary>A copy for one row: lists are shared, the scalar per-row values are its own.</summary>
        public ValtozoKiertekelesehezseged Clone()
        {
            return (ValtozoKiertekelesehezseged)MemberwiseClone();
        }

        /// <summary>The setting nev of a row's parameters (comppromt), alap when it has none.</summary>
        public string DtoToKonf(string comppromt, string nev, string alap)
        {
            return strproc.FindStringParam(comppromt, nev, alap);
        }

        /// <summary>
        /// Loads the ledger totals of the window for the sub-account alsz (the accounts beginning
        /// with it) into fokonyvitorzsertekek, in place, so that the copies made by Clone see them
        /// too. False when there is no sub-account or the load fails.
        /// </summary>
        public bool ExtraLekeresfokonyvblokk(kontirdataEntities _wkdc, object alsz)
        {
            string szamla = Convert.ToString(alsz);
            if (string.IsNullOrWhiteSpace(szamla)) return false;
            try
            {
                var sorok = Adat.GettAllFokonyvitorzsertekHavibontasban(_wkdc, idoszak.idoszak_azonosito, datumtol, datumig)
                    .Where(x => strproc.SzamMeglel(szamla, x.fksz)).ToList();
                fokonyvitorzsertekek.Clear();
                fokonyvitorzsertekek.AddRange(sorok);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Step i over lista: the record at i, or a new empty one past the end.</summary>
        private static T Lep<T>(List<T> lista, int i, out bool end) where T : new()
        {
            end = i >= lista.Count - 1;
            return i < lista.Count ? lista[i] : new T();
        }

        #region VPOP
        /// <summary>The customs decisions of the window (GetAllVamhatarozatBevallashoz).</summary>
        public void Vamhatarozatfeltolt()
        {
            vpoplista = Adat.GetAllVamhatarozatBevallashoz(wkdc, datumtol, datumig);
            vpopinit = true;
            vpopix = 0;
            aktvpopadat = Lep(vpoplista, vpopix, out vpopend);
        }

        public void Nextvpopadat()
        {
            aktvpopadat = Lep(vpoplista, ++vpopix, out vpopend);
        }
        #endregion

        #region EU export/import
        /// <summary>
        /// Invoices of EU partners (community tax number given) in the window, summed per partner:
        /// konyvtip 24 (Vevő) for export, 23 (Szállító) for import. Services are the rows whose VAT
        /// collector code the period parameter EUSZOLGALTATAS lists (comma-separated); goods the
        /// others.
        /// </summary>
        private List<euosszesitoadat> EUlista(int konyvtip, bool szolgaltatas)
        {
            var szolg = strproc.FindStringParam(hpparam, "EUSZOLGALTATAS", string.Empty)
                .Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToArray();
            var sorok = (from k in wkdc.kontirsav
                         from p in wkdc.partner
                         where k.partnerid == p.partnerid && k.konyvtip == konyvtip && k.afadat >= datumtol && k.afadat <= datumig
                               && p.euadoszam != null && p.euadoszam != ""
                         select new { k, p }).ToList();
            return sorok.Where(x => szolg.Contains(x.k.afagyujt ?? string.Empty) == szolgaltatas)
                .GroupBy(x => x.p.partnerid)
                .Select(g => new euosszesitoadat
                {
                    partnerid = g.Key,
                    nev = ((g.First().p.nev1 ?? string.Empty) + " " + (g.First().p.nev2 ?? string.Empty)).Trim(),
                    orszag = g.First().p.orszag ?? string.Empty,
                    euadoszam = g.First().p.euadoszam,
                    alap = g.Sum(x => x.k.s65 ?? 0),
                    ado = g.Sum(x => x.k.s70 ?? 0)
                }).OrderBy(e => e.nev).ToList();
        }

        /// <summary>tipus 1: goods (euexportinitt), 3: services (euexportinitsz).</summary>
        public void EUexportfeltolt(int tipus)
        {
            euexportlista = EUlista(24, tipus == 3);
            if (tipus == 3) euexportinitsz = true; else euexportinitt = true;
            euexportix = 0;
            akteuexportadat = Lep(euexportlista, euexportix, out euexportend);
        }

        public void NextEUexportadat()
        {
            akteuexportadat = Lep(euexportlista, ++euexportix, out euexportend);
        }

        /// <summary>tipus 0: goods (euimportinitt), 2: services (euimportinitsz).</summary>
        public void EUimportfeltolt(int tipus)
        {
            euimportlista = EUlista(23, tipus == 2);
            if (tipus == 2) euimportinitsz = true; else euimportinitt = true;
            euimportix = 0;
            akteuimportadat = Lep(euimportlista, euimportix, out euimportend);
        }

        public void NextEUimportadat()
        {
            akteuimportadat = Lep(euimportlista, ++euimportix, out euimportend);
        }
        #endregion

        #region 65M
        /// <summary>
        /// A partner's VAT-bearing rows of the window (by VAT date), in date order. Vevő (24) rows
        /// are sales, Szállító (23) purchases; a row with a reference (hivjell) corrects an earlier
        /// invoice and belongs to the K forms.
        /// </summary>
        private List<kontirsav> Sorok65M(int partnerid, int konyvtip, bool korrekcio)
        {
            var l = wkdc.kontirsav.Where(k => k.partnerid == partnerid && k.konyvtip == konyvtip
                && k.afadat >= datumtol && k.afadat <= datumig && k.s70 != 0).ToList();
            return l.Where(k => string.IsNullOrEmpty(k.hivjell) != korrekcio).OrderBy(k => k.afadat).ToList();
        }

        /// <summary>The VAT date of the invoice that hivjell refers to, MinValue if not found.</summary>
        private DateTime Eredetidatum(int partnerid, string hivjell)
        {
            var e = wkdc.kontirsav.Where(k => k.partnerid == partnerid && (k.s20 == hivjell || k.pbiz == hivjell)).ToList().FirstOrDefault();
            return e == null ? DateTime.MinValue : (e.afadat ?? DateTime.MinValue);
        }

        private static int Elojel(decimal? alap, decimal? ado)
        {
            return (alap ?? 0) < 0 || ((alap ?? 0) == 0 && (ado ?? 0) < 0) ? -1 : 1;
        }

        /// <summary>The partners that have VAT-bearing invoices, cash or bank rows in the window.</summary>
        public void alap65mlistfeltoltese()
        {
            alap65mpartnerek = wkdc.kontirsav.Where(k => k.partnerid != null && k.partnerid != 0 && k.s70 != 0
                    && (k.konyvtip == 21 || k.konyvtip == 22 || k.konyvtip == 23 || k.konyvtip == 24)
                    && k.afadat >= datumtol && k.afadat <= datumig)
                .Select(k => k.partnerid.Value).Distinct().OrderBy(p => p).ToList();
        }

        /// <summary>Empties the partner's 65M lists: none in use, all ended.</summary>
        public void alap65Minit()
        {
            alap65M01 = new List<bevallas65Mertekesites>();
            alap65M02 = new List<bevallas65Mbeszerzes>();
            alap65M01k = new List<bevallas65MertekesitesK>();
            alap65M02k = new List<bevallas65MbeszerzesK>();
            alap65M01init = alap65M02init = alap65M01kinit = alap65M02kinit = false;
            alap65M01end = alap65M02end = alap65M01kend = alap65M02kend = true;
            eha_kiertekelohoz = 0;
        }

        public void alap65M01feltoltese(int partnerid)
        {
            alap65M01 = Sorok65M(partnerid, 24, false).Select(k => new bevallas65Mertekesites
            {
                penzforgtipus = string.Empty,
                vtdat = k.afadat ?? DateTime.MinValue,
                vbsz = k.s20 ?? string.Empty,
                valap = Math.Abs(k.s65 ?? 0),
                vado = Math.Abs(k.s70 ?? 0),
                szorzo = Elojel(k.s65, k.s70)
            }).ToList();
        }

        public void alap65M02feltoltese(int partnerid)
        {
            alap65M02 = Sorok65M(partnerid, 23, false).Select(k => new bevallas65Mbeszerzes
            {
                penzforgtipus = string.Empty,
                stdat = k.afadat ?? DateTime.MinValue,
                sbsz = string.IsNullOrEmpty(k.pbiz) ? k.s20 ?? string.Empty : k.pbiz,
                salap = Math.Abs(k.s65 ?? 0),
                sado = Math.Abs(k.s70 ?? 0),
                szorzo = Elojel(k.s65, k.s70)
            }).ToList();
        }

        public void alap65M01kfeltoltese(int partnerid)
        {
            alap65M01k = Sorok65M(partnerid, 24, true).Select(k => new bevallas65MertekesitesK
            {
                penzforgtipus = string.Empty,
                kvtdat = k.afadat ?? DateTime.MinValue,
                kvszkidat = Eredetidatum(partnerid, k.hivjell),
                kvbsz = k.s20 ?? string.Empty,
                kvebsz = k.hivjell,
                kvsztip = (k.s70 ?? 0) < 0 ? "S" : "M",
                kvalap = Math.Abs(k.s65 ?? 0),
                kvado = Math.Abs(k.s70 ?? 0),
                szorzo = Elojel(k.s65, k.s70)
            }).ToList();
        }

        public void alap65M02kfeltoltese(int partnerid)
        {
            alap65M02k = Sorok65M(partnerid, 23, true).Select(k => new bevallas65MbeszerzesK
            {
                penzforgtipus = string.Empty,
                kstdat = k.afadat ?? DateTime.MinValue,
                ksszkidat = Eredetidatum(partnerid, k.hivjell),
                ksbsz = string.IsNullOrEmpty(k.pbiz) ? k.s20 ?? string.Empty : k.pbiz,
                ksebsz = k.hivjell,
                kssztip = (k.s70 ?? 0) < 0 ? "S" : "M",
                ksalap = Math.Abs(k.s65 ?? 0),
                ksado = Math.Abs(k.s70 ?? 0),
                szorzo = Elojel(k.s65, k.s70)
            }).ToList();
        }

        /// <summary>The partner's VAT in cash and bank rows (Pénztár 21, Bank 22) of the window.</summary>
        public void alap65M6dfeltoltese(int partnerid)
        {
            eha_kiertekelohoz = wkdc.kontirsav.Where(k => k.partnerid == partnerid && (k.konyvtip == 21 || k.konyvtip == 22)
                && k.afadat >= datumtol && k.afadat <= datumig).ToList().Sum(k => k.s70 ?? 0);
        }

        /// <summary>
        /// Starts one 65M reader: 1 alap65M01, 2 alap65M02, 3 alap65M01k, 4 alap65M02k.
        /// </summary>
        public void InitProc65M(int melyik)
        {
            switch (melyik)
            {
                case 1:
                    alap65M01init = true;
                    ix65M01 = 0;
                    akt65M01 = Lep(alap65M01, ix65M01, out alap65M01end);
                    break;
                case 2:
                    alap65M02init = true;
                    ix65M02 = 0;
                    akt65M02 = Lep(alap65M02, ix65M02, out alap65M02end);
                    break;
                case 3:
                    alap65M01kinit = true;
                    ix65M01k = 0;
                    akt65M01K = Lep(alap65M01k, ix65M01k, out alap65M01kend);
                    break;
                case 4:
                    alap65M02kinit = true;
                    ix65M02k = 0;
                    akt65M02K = Lep(alap65M02k, ix65M02k, out alap65M02kend);
                    break;
            }
        }

        public void Next65M01adat()
        {
            akt65M01 = Lep(alap65M01, ++ix65M01, out alap65M01end);
        }

        public void Next65M02adat()
        {
            akt65M02 = Lep(alap65M02, ++ix65M02, out alap65M02end);
        }

        public void Next65M01kadat()
        {
            akt65M01K = Lep(alap65M01k, ++ix65M01k, out alap65M01kend);
        }

        public void Next65M02kadat()
        {
            akt65M02K = Lep(alap65M02k, ++ix65M02k, out alap65M02kend);
        }

        /// <summary>
        /// The partner of the next sheet: kpnev is its name, kpadosz its tax number (belfoldi) or
        /// its community tax number.
        /// </summary>
        public void Partneradatkitolt(int partnerid, bool belfoldi)
        {
            partner p = wkdc.partner.FirstOrDefault(x => x.partnerid == partnerid) ?? new partner();
            kpnev = ((p.nev1 ?? string.Empty) + " " + (p.nev2 ?? string.Empty)).Trim();
            kpadosz = (belfoldi ? p.adoszam : p.euadoszam) ?? string.Empty;
        }
        #endregion
    }
}
