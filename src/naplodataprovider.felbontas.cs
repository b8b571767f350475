/*
 * Checks and stores one felbontas row that belongs to a kontir entry. EgySorFelbontasaCheck first
 * works out a reference amount from the entry's book type and the settings of its accounting
 * period. It then checks the row against the three categories (m01, kh_kod, kv_kod): whether each
 * category is enabled, whether each code exists, and whether the amount already split stays within
 * the reference amount. Every failure is written to a message string. felbontasUjModi inserts,
 * updates or deletes the row in one of two tables, chosen by the tools flag, and saves at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Data.OleDb;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;

using Ionic.Zip;


namespace naplodotnet
{
    public partial class naplodataprovider
    {
        #region EgySorFelbontasaCheck
        #region procs
        /// <summary>
        /// Returns true only if every check passes. err is cleared first and then gets one line for
        /// each failed check, so the caller sees all problems together. The tools flag is only
        /// passed on to EddigFelbontott.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool EgySorFelbontasaCheck(kontirsav kadat, felbontasdisplay fadat, ref string err, bool tools)
        {
            bool ret = true;
            err = string.Empty;
            using (kontirdataEntities kdc = new kontirdataEntities(ConnString))
            {
                #region gyors
                // An entry whose period id is 0 is checked against the settings of the active
                // period.
                int iid = kadat.idoszak_azonosito;
                if (iid == 0)
                    iid = prgvar.Aktidoszak_id;
                var idopars = prgvar.idoszakok.Find(cs => cs.idoszak_azonosito == iid);
                // These flags enable the m01, kh_kod and kv_kod categories in turn. Each defaults
                // to false when the period's parameter string does not contain it.
                bool nemtargyieszkelj = strproc.FindBooleanParam(idopars.hpparam, sresobject.bHPParam_nemTargyiEszkLiab, false);
                bool kotelelj = strproc.FindBooleanParam(idopars.hpparam, sresobject.bHPParam_KotelLiab, false);
                bool kovetelelj = strproc.FindBooleanParam(idopars.hpparam, sresobject.bHPParam_KovetLiab, false);
                // koltsegv is true when the mode parameter is 0, and also when the parameter is
                // missing, because the default is 0.
                bool koltsegv = strproc.FindIntegerParam(idopars.hpparam, sresobject.iHPParam_Koltsegvetesikezelesmod, 0) == 0 ? true : false;

                // ertek stays 0 for any konyvtip outside 21 to 25. In that case any positive split
                // total found later is larger than ertek and fails.
                double ertek = 0;
                // Types 21 and 22 read the currency fields when s27 passes the Penztarvagybank_e
                // test, and read s65/s60 when it does not. Types 23 to 25 always read s65/s60. In
                // every branch, the net field (devnetto or s65) is chosen only when koltsegv is
                // true and s30 is not empty.
                switch (kadat.konyvtip)
                {
                    case 21:
                        // The Penztarvagybank_e test is done for this period, and each book type
                        // uses its own parameter name.
                        if (strproc.Penztarvagybank_e(kadat.s27, sresobject.bHPParam_UteroELJovairas, iid, ""))
                        {
                            // The three conditions exclude each other, so exactly one of them sets
                            // ertek. For example, koltsegv true with a non-empty s30 gives
                            // devnetto, koltsegv true with an empty s30 gives devertek, and
                            // koltsegv false gives devertek whatever s30 holds.
                            if (koltsegv == true && !string.IsNullOrEmpty(kadat.s30))
                                ertek = System.Convert.ToDouble(kadat.devnetto);
                            if (koltsegv == true && string.IsNullOrEmpty(kadat.s30))
                                ertek = System.Convert.ToDouble(kadat.devertek);
                            if (koltsegv == false)
                            {
                                ertek = System.Convert.ToDouble(kadat.devertek);
                            }
                        }
                        else
                        {
                            if (koltsegv == true && !string.IsNullOrEmpty(kadat.s30))
                                ertek = System.Convert.ToDouble(kadat.s65);
                            if (koltsegv == true && string.IsNullOrEmpty(kadat.s30))
                                ertek = System.Convert.ToDouble(kadat.s60);
                            if (koltsegv == false)
                            {
                                ertek = System.Convert.ToDouble(kadat.s60);
                            }
                        }
                        break;
                    case 22:
                        if (strproc.Penztarvagybank_e(kadat.s27, sresobject.bHPParam_BevETkeszAvasPenztar, iid, ""))
                        {
                            if (koltsegv == true && !string.IsNullOrEmpty(kadat.s30))
                                ertek = System.Convert.ToDouble(kadat.devnetto);
                            if (koltsegv == true && string.IsNullOrEmpty(kadat.s30))
                                ertek = System.Convert.ToDouble(kadat.devertek);
                            if (koltsegv == false)
                            {
                                ertek = System.Convert.ToDouble(kadat.devertek);
                            }
                        }
                        else
                        {
                            if (koltsegv == true && !string.IsNullOrEmpty(kadat.s30))
                                ertek = System.Convert.ToDouble(kadat.s65);
                            if (koltsegv == true && string.IsNullOrEmpty(kadat.s30))
                                ertek = System.Convert.ToDouble(kadat.s60);
                            if (koltsegv == false)
                            {
                                ertek = System.Convert.ToDouble(kadat.s60);
                            }
                        }
                        break;
                    case 23:
                    case 24:
                    case 25:
                        if (koltsegv == true && !string.IsNullOrEmpty(kadat.s30))
                            ertek = System.Convert.ToDouble(kadat.s65);
                        if (koltsegv == true && string.IsNullOrEmpty(kadat.s30))
                            ertek = System.Convert.ToDouble(kadat.s60);
                        if (koltsegv == false)
                        {
                            ertek = System.Convert.ToDouble(kadat.s60);
                        }
                        break;
                }
                // paraml becomes true if at least one category is both enabled and has a code. A
                // null code compares unequal to 0, so a null code counts as set here.
                bool paraml = false;
                paraml = paraml || nemtargyieszkelj && fadat.m01 != 0;
                paraml = paraml || kotelelj && fadat.kh_kod != 0;
                paraml = paraml || kovetelelj && fadat.kv_kod != 0;
                // The row fails if no enabled category is set, or if its two values add up to
                // exactly 0 (for example 100 and -100). If either value is null, the sum is null,
                // null == 0 is false, and the value test does not fail.
                if (!paraml || fadat.f_ertek + fadat.f_ertekvaluta == 0)
                {
                    ret = false;
                    err += sresobject.EgySorFelbontasaEz + Environment.NewLine;
                }
                if (nemtargyieszkelj && fadat.m01 != 0)
                {
                    // Category index 0 here, 1 and 2 below, matches m01, kh_kod and kv_kod. For
                    // example, with ertek 1000 and 1200 already split, the message shows 1000 in
                    // prgvar.numformat followed by the currency name in brackets.
                    double eddigfe = EddigFelbontott(null, fadat.kulcs, 0, 0, kadat.devrovnev, tools);
                    if (eddigfe > ertek)
                    {
                        err += sresobject.EgySorFelbontasaKapcsFelbontottNemTEr + string.Format(prgvar.numformat, ertek) + "(" + kadat.devrovnev + ")" + sresobject.EgySorFelbontasaEz + Environment.NewLine;
                        ret = false;
                    }
                }
                if (kotelelj && fadat.kh_kod != 0)
                {
                    double eddigfe = EddigFelbontott(null, fadat.kulcs, 1, 0, kadat.devrovnev, tools);
                    if (eddigfe > ertek)
                    {
                        err += sresobject.EgySorFelbontasaKapcsFelbontottKot + string.Format(prgvar.numformat, ertek) + "(" + kadat.devrovnev + ")" + sresobject.EgySorFelbontasaEz + Environment.NewLine;
                        ret = false;
                    }
                }
                if (kovetelelj && fadat.kv_kod != 0)
                {
                    double eddigfe = EddigFelbontott(null, fadat.kulcs, 2, 0, kadat.devrovnev, tools);
                    if (eddigfe > ertek)
                    {
                        err += sresobject.EgySorFelbontasaKapcsFelbontottKov + string.Format(prgvar.numformat, ertek) + "(" + kadat.devrovnev + ")" + sresobject.EgySorFelbontasaEz + Environment.NewLine;
                        ret = false;
                    }
                }
                // FelbonttipLetezik uses the same category index. A null code cannot reach this
                // call, because null != 0 is true and ?? 0 would then pass 0 as the code.
                if (fadat.m01 != 0 && !FelbonttipLetezik(kdc, 0, fadat.m01 ?? 0))
                {
                    err += sresobject.EgySorFelbontasaRosszNemTE + Environment.NewLine;
                    ret = false;
                }
                if (fadat.kh_kod != 0 && !FelbonttipLetezik(kdc, 1, fadat.kh_kod ?? 0))
                {
                    err += sresobject.EgySorFelbontasaRosszKot + Environment.NewLine;
                    ret = false;
                }
                if (fadat.kv_kod != 0 && !FelbonttipLetezik(kdc, 2, fadat.kv_kod ?? 0))
                {
                    err += sresobject.EgySorFelbontasaRosszKov + Environment.NewLine;
                    ret = false;
                }
                // A code set in a category the period does not enable adds its own message. This
                // is in addition to the general message added when no enabled category is set.
                if (!nemtargyieszkelj && fadat.m01 != 0)
                {
                    err += sresobject.EgySorFelbontasaHianyzoNemTE + Environment.NewLine;
                    ret = false;
                }
                if (!kotelelj && fadat.kh_kod != 0)
                {
                    err += sresobject.EgySorFelbontasaHianyzoKot + Environment.NewLine;
                    ret = false;
                }
                if (!kovetelelj && fadat.kv_kod != 0)
                {
                    err += sresobject.EgySorFelbontasaHianyzoKov + Environment.NewLine;
                    ret = false;
                }
            }
            #endregion
            // The context is already disposed here; only the collected result is returned.
            return ret;
        }
        #endregion // procs
        #endregion // EgySorFelbontasaCheck

        #region felbontasUjModi

        #region procs
        /// <summary>
        /// newormodi 0 inserts, 1 updates and 2 deletes. Any other value changes nothing but still
        /// calls SaveChanges. The given context is used when it is not null, otherwise wkdc. Any
        /// exception is caught and reported only as a false return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool felbontasUjModi(kontirdataEntities _wkdc, felbontasdisplay adat, short newormodi, bool tools)
        {
            kontirdataEntities kdc = _wkdc ?? wkdc;
            bool ret = true;
            try
            {
                // tools selects the felbontas_kont table, which also stores bizonylatid. Otherwise
                // the felbontasr table is used.
                if (tools)
                {
                    // Null display values are stored as 0. The entity is built in every mode, but
                    // it is added only on insert.
                    felbontas_kont ujz = new felbontas_kont()
                    {
                        f_ertek = adat.f_ertek ?? 0,
                        f_ertekvaluta = adat.f_ertekvaluta ?? 0,
                        f_id = adat.f_id,
                        f_szazalek = adat.f_szazalek ?? 0,
                        kh_kod = adat.kh_kod ?? 0,
                        kulcs = adat.kulcs,
                        kv_kod = adat.kv_kod ?? 0,
                        m01 = adat.m01 ?? 0,
                        bizonylatid = adat.bizonylatid ?? 0
                    };

                    if (newormodi == 0)
                    {
                        kdc.felbontas_kont.Add(ujz);
                    }
                    if (newormodi == 1)
                    {
                        // Update and delete match on f_id. They affect every row with that id, or
                        // none if no row has it. An update never changes bizonylatid.
                        var ffel = kdc.felbontas_kont.Where(ce => ce.f_id == adat.f_id);
                        foreach (var tff in ffel)
                        {
                            tff.f_ertek = adat.f_ertek ?? 0;
                            tff.f_ertekvaluta = adat.f_ertekvaluta ?? 0;
                            tff.f_szazalek = adat.f_szazalek ?? 0;
                            tff.kh_kod = adat.kh_kod ?? 0;
                            tff.kulcs = adat.kulcs;
                            tff.kv_kod = adat.kv_kod ?? 0;
                            tff.m01 = adat.m01 ?? 0;
                        }
                    }
                    if (newormodi == 2)
                    {
                        var ttff = kdc.felbontas_kont.Where(ce => ce.f_id == adat.f_id);
                        foreach (var tf in ttff)
                        {
                            kdc.felbontas_kont.Remove(tf);
                        }
                    }

                    // Saving comes before ujz.f_id is read. An id that the store assigns on insert
                    // can only be copied back after the save.
                    kdc.SaveChanges();
                    // Copying the id back into adat lets the same display object be used later for
                    // an update or delete by f_id.
                    if (newormodi == 0) adat.f_id = ujz.f_id;
                }
                else
                {
                    felbontasr ujz = new felbontasr()
                    {
                        f_ertek = adat.f_ertek ?? 0,
                        f_ertekvaluta = adat.f_ertekvaluta ?? 0,
                        f_id = adat.f_id,
                        f_szazalek = adat.f_szazalek ?? 0,
                        kh_kod = adat.kh_kod ?? 0,
                        kulcs = adat.kulcs,
                        kv_kod = adat.kv_kod ?? 0,
                        m01 = adat.m01 ?? 0
                    };


                    // Same mode handling as above, but for felbontasr, which has no bizonylatid.
                    if (newormodi == 0)
                    {
                        kdc.felbontasr.Add(ujz);
                    }
                    if (newormodi == 1)
                    {
                        // Every felbontasr row with this f_id gets the new values.
                        var ffel = kdc.felbontasr.Where(ce => ce.f_id == adat.f_id);
                        foreach (var tff in ffel)
                        {
                            tff.f_ertek = adat.f_ertek ?? 0;
                            tff.f_ertekvaluta = adat.f_ertekvaluta ?? 0;
                            tff.f_szazalek = adat.f_szazalek ?? 0;
                            tff.kh_kod = adat.kh_kod ?? 0;
                            tff.kulcs = adat.kulcs;
                            tff.kv_kod = adat.kv_kod ?? 0;
                            tff.m01 = adat.m01 ?? 0;
                        }
                    }
                    if (newormodi == 2)
                    {
                        var ttff = kdc.felbontasr.Where(ce => ce.f_id == adat.f_id);
                        foreach (var tf in ttff)
                        {
                            kdc.felbontasr.Remove(tf);
                        }
                    }
                    // Same as above: the save comes before the generated id is copied back to adat
                    // on insert.
                    kdc.SaveChanges();
                    if (newormodi == 0) adat.f_id = ujz.f_id;
                }
            }
            catch
            {
                // A failure in the query or in the save gives only false. No message is passed
                // back to the caller.
                ret = false;
            }
            return ret;
        }
        #endregion // procs
		#endregion // felbontasUjModi
    }
}
