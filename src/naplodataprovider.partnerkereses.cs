/*
 * Looks up partner records in the entity context: a partner's primary group settings, the
 * "eszamla" value kept in a partner's XML param column, name-based popup lists, exact and
 * tax-number-prefix matches, and name-similarity filtering. The XML helpers share one pattern:
 * read param, substitute an empty xmldata root when it is blank, then read or write the
 * /xmldata/eszamla node. The search methods take an optional context and fall back to the shared
 * wkdc field when it is null. Most methods catch every exception and return whatever they have
 * built so far (false, 0 or a partial list) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Fills adat from the partner group type linked to partnerid through a pcsop row whose
        /// prim flag is 1, and returns false only if an exception occurs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        private bool EgyPartnercsoportkiolvas(kontirdataEntities wkdcx, int partnerid, ref pcsoptip adat)
        {
            try
            {
                #region Törzsadatok

                // Reset first, so a caller can tell "no primary group" from a found one: with no
                // matching row the loop never runs and pcstipid stays 0.
                adat.pcstipid = 0;

                var query = from p in wkdc.pcsop
                            from t in wkdc.pcsoptip
                            where
                            (p.pcstipid == t.pcstipid) &&
                            (p.partnerid == partnerid) &&
                            (p.prim == 1)
                            select
                            t;

                // If several primary rows match, each overwrites the previous one, so the last row
                // returned wins.
                foreach (var item in query)
                {
                    adat.engforg = item.engforg;
                    adat.engi = item.engi;
                    adat.engpartner = item.engpartner;
                    adat.engtermek = item.engtermek;
                    adat.pcsnev = item.pcsnev;
                    adat.pcstipid = item.pcstipid;
                }
                #endregion

                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Loads the partner into padat through Egypartnerkiolvas, then returns the text of its
        /// /xmldata/eszamla node, or an empty string when the node is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string EgyPartnerESzamlaidkiolvas(int id, ref partner padat)
        {
            string s = String.Empty;

            #region Törzsadatok
            Egypartnerkiolvas(wkdc, id, ref padat);

            s = padat.param;
            // A blank param becomes an empty root document, so the XPath lookup below finds
            // nothing and the method returns an empty string.
            if (String.IsNullOrEmpty(s)) s = "<xmldata></xmldata>";

            XmlDocument doc = strproc.StrToXmlDocument(s);
            XmlNode xn = doc.SelectSingleNode("/xmldata/eszamla");
            if (xn != null)
            {
                s = xn.InnerText;
            }
            else
            {
                s = String.Empty;
            }
            #endregion


            return s;
        }



        /// <summary>
        /// Same result as the overload above, but reads only the param column straight from
        /// wkdc.partner, without filling a partner object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string EgyPartnerESzamlaidkiolvas(int id)
        {
            string s = String.Empty;

            #region Törzsadatok
            var query = from p in wkdc.partner
                        where p.partnerid == id
                        select p;
            // If no partner has this id, s stays empty and falls through to the empty-root
            // default. Otherwise the last matching row's param is used.
            foreach (var item in query) s = item.param;
            if (String.IsNullOrEmpty(s)) s = "<xmldata></xmldata>";

            XmlDocument doc = strproc.StrToXmlDocument(s);
            XmlNode xn = doc.SelectSingleNode("/xmldata/eszamla");
            if (xn != null)
            {
                s = xn.InnerText;
            }
            else
            {
                s = String.Empty;
            }
            #endregion


            return s;
        }



        /// <summary>
        /// Stores eid as the eszamla value inside the partner's param XML and saves it, returning
        /// false if any step throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool EgyPartnerESzamlaidir(int id, string eid)
        {
            bool valasz = true;
            try
            {
                string s = String.Empty;

                #region Törzsadatok
                var query = from p in wkdc.partner
                            where p.partnerid == id
                            select p;

                foreach (var item in query) s = item.param;
                // Starting from an empty root lets a partner with no param yet get a fresh
                // <xmldata><eszamla>…</eszamla></xmldata> document.
                if (String.IsNullOrEmpty(s)) s = "<xmldata></xmldata>";

                XmlDocument doc = strproc.StrToXmlDocument(s);
                XmlNode xn = doc.SelectSingleNode("/xmldata/eszamla");
                if (xn != null)
                {
                    xn.InnerText = eid;
                }
                else
                {
                    // If param holds XML whose root is not xmldata, parent is null and AppendChild
                    // throws, so the catch makes the method return false.
                    XmlNode parent = doc.SelectSingleNode("/xmldata");
                    XmlNode child = doc.CreateElement("eszamla");
                    child.InnerText = eid;
                    parent.AppendChild(child);
                }


                // Re-queries the rows and writes the whole serialized document back into every
                // partner matching the id.
                var query2 = from p in wkdc.partner
                             where p.partnerid == id
                             select p;


                foreach (var item in query2)
                {
                    item.param = doc.InnerXml;
                }

                // Nothing reaches the database until SaveChanges runs, so an exception before this
                // line leaves the stored param unchanged.
                wkdc.SaveChanges();


                #endregion
            }
            catch (Exception)
            {
                valasz = false;
            }

            return valasz;
        }


        /// <summary>
        /// Returns up to take partners accepted by ccv for the upper-cased search words, as display
        /// items sorted by nev1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PartnerDisplay> PartnerPopupAdatok(string pnevlike, int take)
        {
            kontirdataEntities wkdc_l = new kontirdataEntities(ConnString);

            List<PartnerDisplay> adat = new List<PartnerDisplay>();

            // A null search string is treated as empty, so Split yields a single empty word
            // instead of throwing.
            if (pnevlike == null) pnevlike = String.Empty;

            string[] keres = pnevlike.Split(' ');
            object[] param = new object[keres.Length];

            try
            {
                string[] finds = pnevlike.ToUpper().Split(' ');

                // The whole partner table is loaded into memory, and the ccv filter then runs in
                // LINQ to Objects rather than in the database.
                var pcst = (from p in wkdc.partner
                            select p).ToList();

                // Take is applied before sorting. With take = 10, the first ten accepted rows in
                // load order are kept, and only those ten are ordered by name.
                var pcst2 = pcst.Where(v => ccv(v, finds)).Take(take).ToList();

                pcst = pcst2.OrderBy(o => o.nev1).ToList();

                foreach (var item in pcst)
                {
                    PartnerDisplay partner = new PartnerDisplay();

                    // Concatenating with a null nev2 gives "nev1 " and Trim removes the trailing
                    // space, so single-name partners show without padding.
                    partner.nev = (item.nev1 + " " + item.nev2).Trim();
                    partner.partnerid = item.partnerid;
                    adat.Add(partner);
                }
            }
            catch
            {
            }


            return adat;
        }





        /// <summary>
        /// Returns the id of a partner matching adat exactly on name and tax number, or 0 when none
        /// matches or the query throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PartnerKeresXml(kontirdataEntities _wkdcx, partner adat)
        {
            #region Valtozok
            int partnerid = 0;
            #endregion

            kontirdataEntities wkdc_l = _wkdcx ?? wkdc;
            try
            {
                // nev1 and nev2 are compared case-insensitively. A null nev2 or adoszam in adat
                // matches only partners whose stored value is null or empty, not any value.
                var query = from p in wkdc_l.partner
                            where
                            (
                                (p.nev1.ToLower() == adat.nev1.ToLower()) &&
                                (
                                  adat.nev2 != null ? p.nev2.ToLower() == adat.nev2.ToLower() : String.IsNullOrEmpty(p.nev2)
                                )
                            )
                            &&
                            (
                              adat.adoszam != null ? p.adoszam == adat.adoszam : String.IsNullOrEmpty(p.adoszam)
                            )
                            select p;

                // With duplicates, the id of the last row returned is kept.
                foreach (var item in query)
                {
                    partnerid = item.partnerid;
                }
                return partnerid;
            }
            catch
            {
                return partnerid;
            }
        }



        /// <summary>
        /// Returns detached copies of all partners whose tax number starts with the first eight
        /// characters of adoszam. A null adoszam gives an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<partner> PartnerekKeresAdoszam(kontirdataEntities _wkdcx, string adoszam)
        {
            kontirdataEntities wkdc_l = _wkdcx ?? wkdc;
            List<partner> pcst = new List<partner>();
            if (adoszam == null) return pcst;

            try
            {
                // The prefix is capped at the input's length. For example, "12345678-2-41"
                // searches by "12345678", while "1234" uses all four characters.
                string has = adoszam.Substring(0, Math.Min(adoszam.Length, 8));

                var query = from p in wkdc_l.partner where p.adoszam.StartsWith(has) select p;

                foreach (var item in query)
                {
                    // Each row is copied into a new partner object, and null text fields become
                    // empty strings so callers can concatenate and compare without null checks.
                    partner pc = new partner();
                    pc.partnerid = item.partnerid;
                    pc.pidregi = item.pidregi;
                    pc.nev1 = item.nev1 == null ? String.Empty : item.nev1;
                    pc.nev2 = item.nev2 == null ? String.Empty : item.nev2;
                    pc.orszag = item.orszag == null ? String.Empty : item.orszag;
                    pc.irsz = item.irsz == null ? String.Empty : item.irsz;
                    pc.telepules = item.telepules == null ? String.Empty : item.telepules;
                    pc.utca = item.utca == null ? String.Empty : item.utca;
                    pc.megjegyzes = item.megjegyzes == null ? String.Empty : item.megjegyzes;
                    pc.vevofszam = item.vevofszam == null ? String.Empty : item.vevofszam;
                    pc.szallitofszam = item.szallitofszam == null ? String.Empty : item.szallitofszam;
                    pc.engtermek = item.engtermek;
                    pc.engforg = item.engforg;
                    pc.engpartcsoport = item.engpartcsoport;
                    pc.megjelenik = item.megjelenik;
                    pc.fizmodtip = item.fizmodtip;
                    pc.csodjelzo = item.csodjelzo;
                    pc.csjelzoindok = item.csjelzoindok == null ? String.Empty : item.csjelzoindok;
                    pc.ugyintezo = item.ugyintezo == null ? String.Empty : item.ugyintezo;
                    pc.telefon = item.telefon == null ? String.Empty : item.telefon;
                    pc.fax = item.fax == null ? String.Empty : item.fax;
                    pc.email = item.email == null ? String.Empty : item.email;
                    pc.adoszam = item.adoszam == null ? String.Empty : item.adoszam;
                    pc.euadoszam = item.euadoszam == null ? String.Empty : item.euadoszam;
                    pc.bankszam = item.bankszam == null ? String.Empty : item.bankszam;
                    pc.artipid = item.artipid;
                    pc.atutalasnap = item.atutalasnap;
                    pc.kruserid = item.kruserid;
                    pc.hasznalt = item.hasznalt;
                    pc.kulsoid = item.kulsoid;
                    pc.kozterjell = item.kozterjell == null ? String.Empty : item.kozterjell;
                    pc.hazszam = item.hazszam == null ? String.Empty : item.hazszam;
                    pc.epulet = item.epulet == null ? String.Empty : item.epulet;
                    pc.lepcsohaz = item.lepcsohaz == null ? String.Empty : item.lepcsohaz;
                    pc.emelet = item.emelet == null ? String.Empty : item.emelet;
                    pc.ajto = item.ajto == null ? String.Empty : item.ajto;
                    pc.engi = item.engi;
                    pc.jovengszam = item.jovengszam == null ? String.Empty : item.jovengszam;
                    pc.mukengszam = item.mukengszam == null ? String.Empty : item.mukengszam;
                    pc.idegenid = item.idegenid;
                    // param is copied as is, so it may still be null, unlike the other text
                    // fields.
                    pc.param = item.param;

                    pcst.Add(pc);
                }
                return pcst;
            }
            catch
            {
                return pcst;
            }
        }


        /// <summary>
        /// Filters pcst down to partners whose nev1+nev2 scores at least 80 percent similar to
        /// ujadat's name, and returns copies carrying the score.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<partner> PartnerekKeresHasonlo(kontirdataEntities _wkdcx, partner ujadat, List<partner> pcst)
        {
            kontirdataEntities wkdc_l = _wkdcx ?? wkdc;
            List<partner> pcset = new List<partner>();

            try
            {
                foreach (var pc in pcst)
                {
                    // The names are joined without a separator, so "Kis" + "Péter" and "Kisp" +
                    // "éter" compare as the same text.
                    WordsMatching.MatchsMaker CompareIt = new WordsMatching.MatchsMaker(pc.nev1 + pc.nev2, ujadat.nev1 + ujadat.nev2);
                    float matchingfactor = CompareIt.Score * 100;

                    // A perfect score is capped just below 100. For example, Score 1.0 gives 100,
                    // which is shown as 99.9999, while 0.85 gives 85 and passes, and 0.79 gives 79
                    // and is dropped.
                    if (matchingfactor == 100) matchingfactor = 99.9999F;

                    if (matchingfactor >= 80)
                    {
                        partner pc1 = new partner();
                        pc1.partnerid = pc.partnerid;
                        pc1.pidregi = pc.pidregi;
                        pc1.nev1 = pc.nev1 == null ? String.Empty : pc.nev1;
                        pc1.nev2 = pc.nev2 == null ? String.Empty : pc.nev2;
                        pc1.orszag = pc.orszag == null ? String.Empty : pc.orszag;
                        pc1.irsz = pc.irsz == null ? String.Empty : pc.irsz;
                        pc1.telepules = pc.telepules == null ? String.Empty : pc.telepules;
                        pc1.utca = pc.utca == null ? String.Empty : pc.utca;
                        pc1.megjegyzes = pc.megjegyzes == null ? String.Empty : pc.megjegyzes;
                        pc1.vevofszam = pc.vevofszam == null ? String.Empty : pc.vevofszam;
                        pc1.szallitofszam = pc.szallitofszam == null ? String.Empty : pc.szallitofszam;
                        pc1.engtermek = pc.engtermek;
                        pc1.engforg = pc.engforg;
                        pc1.engpartcsoport = pc.engpartcsoport;
                        pc1.megjelenik = pc.megjelenik;
                        pc1.fizmodtip = pc.fizmodtip;
                        pc1.csodjelzo = pc.csodjelzo;
                        pc1.csjelzoindok = pc.csjelzoindok == null ? String.Empty : pc.csjelzoindok;
                        pc1.ugyintezo = pc.ugyintezo == null ? String.Empty : pc.ugyintezo;
                        pc1.telefon = pc.telefon == null ? String.Empty : pc.telefon;
                        pc1.fax = pc.fax == null ? String.Empty : pc.fax;
                        pc1.email = pc.email == null ? String.Empty : pc.email;
                        pc1.adoszam = pc.adoszam == null ? String.Empty : pc.adoszam;
                        pc1.euadoszam = pc.euadoszam == null ? String.Empty : pc.euadoszam;
                        pc1.bankszam = pc.bankszam == null ? String.Empty : pc.bankszam;
                        pc1.artipid = pc.artipid;
                        pc1.atutalasnap = pc.atutalasnap;
                        pc1.kruserid = pc.kruserid;
                        pc1.hasznalt = pc.hasznalt;
                        pc1.kulsoid = pc.kulsoid;
                        pc1.kozterjell = pc.kozterjell == null ? String.Empty : pc.kozterjell;
                        pc1.hazszam = pc.hazszam == null ? String.Empty : pc.hazszam;
                        pc1.epulet = pc.epulet == null ? String.Empty : pc.epulet;
                        pc1.lepcsohaz = pc.lepcsohaz == null ? String.Empty : pc.lepcsohaz;
                        pc1.emelet = pc.emelet == null ? String.Empty : pc.emelet;
                        pc1.ajto = pc.ajto == null ? String.Empty : pc.ajto;
                        pc1.engi = pc.engi;
                        pc1.jovengszam = pc.jovengszam == null ? String.Empty : pc.jovengszam;
                        pc1.mukengszam = pc.mukengszam == null ? String.Empty : pc.mukengszam;
                        pc1.idegenid = pc.idegenid;
                        pc1.param = pc.param;
                        // The copied csjelzoindok value is overwritten with the similarity label,
                        // so 85 is stored as "Hasonlóság: 85.0000".
                        pc1.csjelzoindok = String.Format("Hasonlóság: {0,5:##.0000}", matchingfactor);

                        pcset.Add(pc1);
                    }
                }

                return pcset;
            }
            catch
            {
                return pcset;
            }
        }
    }
}
