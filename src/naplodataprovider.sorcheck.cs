/*
 * Validates a single kontirsav posting line against the account chart, the accounting period and
 * its parameters, and the partner, VAT-type and VAT-collector readers. EgySorCheck opens one
 * kontirdataEntities context and reads the accounts named in s25, s27 and s30 once. It then runs a
 * series of independent rules, most of them gated by the book type konyvtip (21 to 25). No rule
 * stops the others: each failure clears the result flag and appends its message and a line break
 * to err, so the caller gets every problem at once.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.ServiceModel;
using System.Transactions;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Returns true only when no rule fires. Rules are checked in sequence and never
        /// short-circuit, so one bad line can produce several messages, some of them more than
        /// once. Some rules combine conditions with the non-short-circuit &amp; operator. Every
        /// operand there is evaluated, but the outcome matches &amp;&amp;.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean EgySorCheck(kontirsav kadat, ref string err)
        {
            // Starts true and is only ever set to false, so the order of the rules below does not
            // affect the result.
            Boolean b_result = true;
            // The caller's err value is discarded, so the messages describe only this call.
            err = string.Empty;
            // Every lookup below shares this context, and it is disposed before the result is
            // returned.
            using (kontirdataEntities mdc = new kontirdataEntities(ConnString))
            {
                jk ss = new jk();
                szamlatukornaplo Rsziveheto;
                szamlatukornaplo Rsztorheto;
                szamlatukornaplo Rsfizheto;
                idoszakwidthparams idoszakadat;
                Boolean afaalanyos;

                // The three account records are read with the line's own idoszak_azonosito, before
                // the fallback to the active period further down. A period id of 0 is passed
                // through unchanged here. A null result means the lookup found no record, and
                // several later rules treat that as an invalid account.
                Rsziveheto = EgySzamlatukoradatKiolvas(mdc, kadat.idoszak_azonosito, kadat.s25);
                Rsztorheto = EgySzamlatukoradatKiolvas(mdc, kadat.idoszak_azonosito, kadat.s27);
                Rsfizheto = EgySzamlatukoradatKiolvas(mdc, kadat.idoszak_azonosito, kadat.s30);

                //FI változat max 30 sor
                if (kadat.kulcs == 0 && prgvar.IsDemo)
                {
                    // Counts every row in the kontirsav table, not just the rows in this period.
                    // With 31 or more rows, a line with kulcs 0 fails in demo mode.
                    if (mdc.kontirsav.Select(x => x).Count() > 30)
                    {
                        b_result = false;
                        err = err + "DEMO verzió maximum 30 rekordot engedélyeza"+Environment.NewLine;
                    }
                }

                ss.iid = kadat.idoszak_azonosito;
                // A period id of 0 falls back to the active period. That value drives the later
                // cash-or-bank tests and the period lookup.
                if (ss.iid == 0)
                {
                    ss.iid = prgvar.Aktidoszak_id;
                }
                // If the period lookup fails, idoszakadat stays null. The date-range,
                // month-closure and VAT-collector rules below all read it.
                idoszakadat = prgvar.idoszakok.Find(ss.ccx);

                // For types 21 and 22 with s40 filled, at least one of the s25 or s27 accounts
                // must pass Penztarvagybank_e with "112" in this period. If neither passes, the
                // line fails.
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22 }) &&
                    !string.IsNullOrEmpty(kadat.s40)) //készpnzfizetés
                {
                    if (!strproc.Penztarvagybank_e(kadat.s25, "112", ss.iid, "")) //pitár nem PP
                    {
                        if (!(strproc.Penztarvagybank_e(kadat.s27, "112", ss.iid, "")))//pitár nem PIB
                        {
                            b_result = false;
                            err = err + "A készpénzeléshez nem lehet pénztár minősítésű tartozik számla" + Environment.NewLine;
                        }
                    }
                }


                // A type 25 line may fill only one of s25 and s27. Filling both fails.
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 25 }))
                {
                    if (!string.IsNullOrEmpty(kadat.s25) && !string.IsNullOrEmpty(kadat.s27))
                    {
                        b_result = false;
                        err = err + "Bevételi bizonylathoz csak követelésszámla rendelhető!" + Environment.NewLine;
                    }
                }



                // Applies the same cash-or-bank test as the s40 rule above, but triggered by s30.
                // When s40 and s30 are both filled, the same message is appended twice.
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22 }) && !string.IsNullOrEmpty(kadat.s30))
                {
                    if (!strproc.Penztarvagybank_e(kadat.s25, "112", ss.iid, "")) //pitár nem PP
                    {
                        if (!(strproc.Penztarvagybank_e(kadat.s27, "112", ss.iid, "")))//pitár nem PIB
                        {
                            b_result = false;
                            err = err + "A készpénzeléshez nem lehet pénztár minősítésű tartozik számla" + Environment.NewLine;
                        }
                    }
                }

                //Követelés számla napló SZIV ellenőrzése:
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 25 }))
                {
                    // For type 25, s25 is checked only when it is filled. Types 21 and 22 check it
                    // unconditionally further down.
                    if (!string.IsNullOrEmpty(kadat.s25))
                    {
                        if (Rsziveheto != null)
                        {
                            // An s25 (SZIV) account must not be a debit-side (Tartozik) account.
                            // It must also be bookable.
                            if (Rsziveheto.tartorkov == (int)enTartozik_e.Tartozik)
                            {
                                b_result = false;
                                err = err + "Hibás SZIV számla!" + Environment.NewLine;
                            }
                            if (Rsziveheto.konyvelheto == (int)engedely.Nem)
                            {
                                b_result = false;
                                err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s25 + Environment.NewLine;
                            }
                        }
                        else
                        {
                            b_result = false;
                            err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s25 + Environment.NewLine;
                        }
                    }
                }
                //Követelés számla napló SZDI ellenőrzése:
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 25 }))
                {
                    // The s27 (SZDI) account mirrors the SZIV rule: it must not be a credit-side
                    // (Kovetel) account, and it must be bookable.
                    if (!string.IsNullOrEmpty(kadat.s27))
                    {
                        if (Rsztorheto != null)
                        {
                            if (Rsztorheto.tartorkov == (int)enTartozik_e.Kovetel)
                            {
                                b_result = false;
                                err = err + "Hibás SZDI számla!" + Environment.NewLine;
                            }
                            if (Rsztorheto.konyvelheto == (int)engedely.Nem)
                            {
                                b_result = false;
                                err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s27 + Environment.NewLine;
                            }
                        }
                        else
                        {
                            b_result = false;
                            err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s27 + Environment.NewLine;
                        }
                    }
                }




                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 25 }))
                {
                    // An open-ended period uses today plus two months as its end. If s05 is null,
                    // both lifted comparisons are false, so a missing date passes this rule. For a
                    // period with no end, a date three months ahead fails, while a date one month
                    // ahead passes.
                    if (kadat.s05 < idoszakadat.idoszak_kezdete || (idoszakadat.idoszak_vege ?? DateTime.Today.AddMonths(2)) < kadat.s05)
                    {
                        b_result = false;
                        err = err + "  az időszakon kívüli dátum!" + Environment.NewLine;
                    }
                }
                //      Eladás számla napló
                // 1. Számla teljesítésének dátuma A zárás és nyitás csak a számlázási dátum  
                //  esetén érvényesül, tehát számlák dátuma, ha áttölönek
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 25 }))
                {
                    // The key has no zero padding, so month 3 gives a key ending in "_3", not
                    // "_03". A missing s05 falls back to today. A month whose prohibition flag is
                    // true is closed and fails the line; a missing parameter defaults to false, so
                    // the month stays open.
                    if (strproc.FindBooleanParam(idoszakadat.hpparam, "PARAM_STORNOTILT_HO" + (kadat.s05 ?? DateTime.Today).Year.ToString() + "_" + (kadat.s05 ?? DateTime.Today).Month.ToString(), false))
                    {
                        // The closure flag is the period parameter built by the key construction
                        // shown above. If the flag is true, the month counts as closed.
                        b_result = false;
                        err = err + "A  hónap le-vagy fel van zárva!" + Environment.NewLine;
                    }
                }

                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 23, 24, 25 }))
                {
                    // Types 21 to 25 all require a VAT key in s35, whatever account is used.
                    if (string.IsNullOrEmpty(kadat.s35))
                    {
                        b_result = false;
                        err = err + "Nincs megadva ÁFA kulcs!" + Environment.NewLine;
                    }
                }


                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22 }))
                {
                    // For types 21 and 22, an s25 account that is missing or unknown always fails,
                    // because the lookup returned null. The same Tartozik and bookable tests as
                    // the type 25 branch follow.
                    if (Rsziveheto != null)
                    {
                        if (Rsziveheto.tartorkov == (int)enTartozik_e.Tartozik)
                        {
                            b_result = false;
                            err = err + "Hibás SZIV számla!" + Environment.NewLine;
                        }
                        if (Rsziveheto.konyvelheto == (int)engedely.Nem)
                        {
                            b_result = false;
                            err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s25 + Environment.NewLine;
                        }
                    }
                    else
                    {
                        b_result = false;
                        err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s25 + Environment.NewLine;
                    }
                }


                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22 }))
                {
                    // Applies the matching s27 rule for types 21 and 22. Again, a null lookup
                    // always fails.
                    if (Rsztorheto != null)
                    {
                        if (Rsztorheto.tartorkov == (int)enTartozik_e.Kovetel)
                        {
                            b_result = false;
                            err = err + "Hibás SZDI számla!" + Environment.NewLine;
                        }
                        if (Rsztorheto.konyvelheto == (int)engedely.Nem)
                        {
                            b_result = false;
                            err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s27 + Environment.NewLine;
                        }
                    }
                    else
                    {
                        b_result = false;
                        err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s27 + Environment.NewLine;
                    }
                }


                //      Eladási és beszerzési számla napló
                //  SZIV   SZDI    SZDI
                //                 SZIV
                //                 SZFI
                //Az  SZIV, SZDI, SZFI csak különbözőek lehetnek (SZIV<>SZDI és SZIV<>SZFI stb.). ERRORjelzés! 
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 25 }))
                {
                    // Uses plain string equality. Two fields holding the same value collide, and
                    // that includes two null fields. For example, with s27 and s30 both null, the
                    // second comparison is true and the line fails.
                    if ((kadat.s25 == kadat.s27) || (kadat.s25 == kadat.s30) || (kadat.s27 == kadat.s30))
                    {
                        b_result = false;
                        err = err + "Hibás számlák!" + Environment.NewLine;
                    }
                }


                // True when either the s25 or the s27 account allows VAT. A missing account is
                // replaced by a new empty szamlatukornaplo, so the property read does not throw.
                afaalanyos = ((Rsziveheto ?? new szamlatukornaplo()).afalehete == (int)engedely.Igen ||
                            (Rsztorheto ?? new szamlatukornaplo()).afalehete == (int)engedely.Igen);
                // For types 21 and 22, a VAT-capable account requires s30. A non-VAT pair of
                // accounts forbids s30, which the next rule checks.
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22 }) & afaalanyos &
                    string.IsNullOrEmpty(kadat.s30))
                {
                    b_result = false;
                    err = err + "Hiányzik a számlaszám!" + Environment.NewLine;
                }
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22 }) & !afaalanyos &
                    !string.IsNullOrEmpty(kadat.s30))
                {
                    b_result = false;
                    err = err + "A számlaszám nem megengedett!" + Environment.NewLine;
                }

                //      Pénztári napló SZFI ellenőrzése:
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 25 }) & !string.IsNullOrEmpty(kadat.s30))
                {
                    // Type 25 lines must leave s30 empty. This makes the s30-dependent rules below
                    // irrelevant for that type.
                    b_result = false;
                    err = err + "Bevételi bizonylathoz nem rendelhető számla!" + Environment.NewLine;
                }
                //      Eladási és beszerzési számla napló
                //  SZFI             A törlés, csak abban az esetben lehetséges, ha az ÁFA paraméter Nem     Hiba OK
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 23, 24 }) & !string.IsNullOrEmpty(kadat.s30))
                {
                    // The s30 account must exist and be bookable, and its afaoszlop must not be
                    // Nem.
                    if (Rsfizheto != null)
                    {
                        if (Rsfizheto.afaoszlop == (int)enAfaoszlop_e.Nem)
                        {
                            b_result = false;
                            err = err + "A számla nem hordozhat ÁFA tartalmat: " + kadat.s30 + Environment.NewLine;
                        }
                        if (Rsfizheto.konyvelheto == (int)engedely.Nem)
                        {
                            b_result = false;
                            err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s30 + Environment.NewLine;
                        }
                    }
                    else
                    {
                        b_result = false;
                        err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s30 + Environment.NewLine;
                    }
                }

                //      Eladási és beszerzési számla napló
                // Ha az „ÁFA számla bekérése” paraméter megköveteli, akkor a     AFA-számla bekérése, és a törlés, csak abban az esetben lehetséges, ha az ÁFA paraméter Nem     Hiba OK
                // ÁFA dátum      Hiba NOK

                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22 }) && !string.IsNullOrEmpty(kadat.s30) && kadat.afadat == null)
                {
                    // For types 21 and 22, filling s30 also makes the VAT date afadat mandatory.
                    b_result = false;
                    err = err + "A telepítésben megadott AFA paraméter megköveteli az ÁFA dátum rögzítését!" + Environment.NewLine;
                }



                //Eladási és beszerzési számla napló
                //ÁFA gyűjtő rögzítése kötelező, ha az adott AFÁ-hoz (a tartozó SZFI-hez) van ÁFA gyűjtő rendelve, és ez kötelező paraméter az Idöszak_hány.ppar ÁFA gyűjtő kötelezőség
                //Eladási és beszerzési számla napló
                //ÁFA gyűjtő rögzítése esetén a Gyűjtő kódnak létezőnek kell hétni a rendszerben     Hiba OK
                //Az időszak paraméter határolja be az ÁFA gyűjtő kötelező státuszt.  Hiba OK
                bool afagyuj = strproc.FindBooleanParam(idoszakadat.hpparam, "AFAGYUJTO", false);

                // The AFAGYUJTO period parameter defaults to false. When it is missing, the
                // collector code is neither required nor validated.
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 23, 24 }) && !string.IsNullOrEmpty(kadat.s30) & afagyuj && string.IsNullOrEmpty(kadat.afagyujt))
                {
                    b_result = false;
                    err = err + "Az ÁFA gyűjtő megadása kötelező!" + Environment.NewLine;
                }
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 23, 24 }) & !string.IsNullOrEmpty(kadat.s30) & afagyuj && !string.IsNullOrEmpty(kadat.afagyujt))
                {
                    apeh_agy aa = new apeh_agy();
                    // The collector code fails if the reader reports failure or returns a record
                    // with an empty gyujto_kod.
                    if (!EgyAfagyujtoadatkiolvas(mdc, kadat.afagyujt, ref aa) || string.IsNullOrEmpty(aa.gyujto_kod))
                    {
                        b_result = false;
                        err = err + "Az ÁFA gyűjtőkódot hibásan adtál meg!" + Environment.NewLine;
                    }
                }

                //Eladási, pénztári és beszerzési számla napló – jogosítvány ellenőrzés

                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 25 }) && string.IsNullOrEmpty(kadat.s50) && kadat.partnerid == 0)
                {
                    // This fires only when partnerid equals 0. A null partnerid makes the
                    // comparison false, so a null id does not trigger this rule.
                    b_result = false;
                    err = err + "Partner adatok (s01=partner id) vagy s50 név mező nem lehet üres!" + Environment.NewLine;
                }

                //Eladási és beszerzési számla napló

                //oktat1k
                decimal? vegdijtip = kadat.s60;
                // s60 must equal s65 plus s70. If either addend is null, the sum is null and
                // differs from any non-null s60. For example, s60 = 1270, s65 = 1000 and s70 = 270
                // passes, but s70 = null fails.
                decimal? vegdijalap = kadat.s65;
                decimal? vegdijazafat = kadat.s70;
                decimal? vegdijalapsum = kadat.s65 + kadat.s70;
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 23, 24 }) && !string.IsNullOrEmpty(kadat.s30) &&
                         (vegdijtip != vegdijalapsum)) //Végösszegek kerekítése
                {
                    b_result = false;
                    err = err + "A végdíjnak tartalmaznia kell minden AFA nélküli és AFA tartalmú összeget!" + Environment.NewLine;
                }


                //Pénztári napló
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 25 }) &&
                       (vegdijalap != 0 ||
                       vegdijazafat != 0 ||
                       kadat.afatipid != 0))
                {
                    b_result = false;
                    err = err + "Hiányzó ÁFA kulcs!" + Environment.NewLine;
                }




                // A null partnerid also passes this test and is looked up as 0. The line fails if
                // the reader fails or returns a partner with id 0.
                if (kadat.partnerid != 0)
                {
                    partner p = new partner();
                    if (!Egypartnerkiolvas(mdc, kadat.partnerid ?? 0, ref p) || p.partnerid == 0)
                    {
                        b_result = false;
                        err = err + "Hibás partner azonosító (tábla: Partner)!" + Environment.NewLine;
                    }
                }


                //Pénztári és pénztárérték napló
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 23, 24 }) && kadat.partnerid == 0)
                {
                    b_result = false;
                    err = err + "Hiányzó partner azonosító (tábla: Partner)!" + Environment.NewLine;
                }

                //Eladási és beszerzési számla napló
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 23, 24 }) && kadat.afatipid != 0)
                {
                    afatip af = new afatip();
                    if (!EgyAfatipadatkiolvas(mdc, kadat.afatipid ?? 0, ref af) || af.afatipid == 0)
                    {
                        b_result = false;
                        err = err + "Hibás ÁFA tipus azonosító (tábla: Afatip)!" + Environment.NewLine;
                    }
                }

                // For types 23 and 24, s30 becomes mandatory only when the s25 account exists and
                // allows VAT.
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 23, 24 }) && string.IsNullOrEmpty(kadat.s30) && Rsziveheto != null && Rsziveheto.afalehete == (int)engedely.Igen)
                {
                    b_result = false;
                    err = err + "ÁFÁ-s számlánál a számlaszám kitöltése kötelező !" + Environment.NewLine;
                }


                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 23, 24 }) & string.IsNullOrEmpty(kadat.s25))
                {
                    b_result = false;
                    err = err + "A számla azonosítója kitöltése kötelező !" + Environment.NewLine;
                }

                //Pénztári napló Rszie ellenőrzése:
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 23, 24 }))
                {
                    // Types 23 and 24 check only that the s25 account exists and is bookable.
                    // There is no debit or credit side test here.
                    if (Rsziveheto != null)
                    {
                        if (Rsziveheto.konyvelheto == (int)engedely.Nem)
                        {
                            b_result = false;
                            err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s25 + Environment.NewLine;
                        }
                    }
                    else
                    {
                        b_result = false;
                        err = err + "Hibás vagy nem könyvelhető számlaszám: " + kadat.s25 + Environment.NewLine;
                    }
                }


                // This and the next rule share the same condition. A type 23 or 24 line without
                // afadat therefore receives two messages.
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 23, 24 }) && kadat.afadat == null)
                {
                    b_result = false;
                    err = err + "A telepítésben megadott AFA paraméter megköveteli az ÁFA dátum rögzítését!" + Environment.NewLine;
                }

                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 23, 24 }) && kadat.afadat == null)
                {
                    b_result = false;
                    err = err + "ÁFA mező kitöltése kötelező !" + Environment.NewLine;
                }


                // Only an explicit zero total fails. A null s60 makes the comparison false, so it
                // passes this rule.
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 23, 24, 25 }) && (kadat.s60 == 0))
                {
                    b_result = false;
                    err = err + "Nincs megadva végösszeg !" + Environment.NewLine;
                }


                // For types 21 to 24, filling s30 also requires a VAT type, and the test is for
                // exactly 0. A null afatipid is covered only by the earlier lookup rule.
                if (strproc.Eleme_e((int)kadat.konyvtip, new int[] { 21, 22, 23, 24 }) && !string.IsNullOrEmpty(kadat.s30) && kadat.afatipid == 0)
                {
                    b_result = false;
                    err = err + "Nincs megadva ÁFA tipus !" + Environment.NewLine;
                }
            }


            // All messages have already been accumulated in err, each ending in
            // Environment.NewLine.
            return b_result;
        }


    }
}
