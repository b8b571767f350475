/*
 * Loads partner rows through an Entity Framework context and turns each into a display record with
 * a joined name, a one-line address and a tax/fax summary. The query has three switches: a
 * non-zero pcsid keeps only partners linked through pcsop rows with that pcstipid, szur == 1 keeps
 * only rows with megjelenik == 1, and ord picks the sort order. A caller may pass in an existing
 * list, which is cleared and refilled instead of a new one being built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Data.Entity.Validation;
using System.Runtime.CompilerServices;
using Ionic.Zip;
using System.Xml.Serialization;
namespace naplodotnet
{   
    public partial class naplodataprovider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PartnerDisplay> GetAllPartnerDisplayKontirozashoz(short szur, short ord, int pcsid, List<PartnerDisplay> res = null)
        {
            
            kontirdataEntities entities = new kontirdataEntities(ConnString);
            List<PartnerDisplay> lp;
            // When res is given, the caller's own list object is filled and returned, so anything
            // bound to it sees the new rows.
            if (res == null)
                lp = new List<PartnerDisplay>();
            else lp = res;
            List<partner> dbp;
            // The group filter is a cross join narrowed by the where clause, so a partner with
            // several pcsop rows carrying the same pcstipid comes back once for each such row.
            if (pcsid != 0)
            {
                // Only the value 1 turns on the megjelenik filter; any other szur value returns
                // partners whatever megjelenik holds.
                if (szur == 1)
                {
                    // ord == 0 sorts by partnerid, and any other value sorts by nev1 and then
                    // nev2; the same rule is repeated in every branch below.
                    if (ord == 0)
                    {
                        dbp = (from c in entities.partner
                               from o in entities.pcsop
                               where
                               c.megjelenik == 1
                               && (c.partnerid == o.partnerid && o.pcstipid == pcsid)
                               select c
                              ).OrderBy(x => x.partnerid).ToList();
                    }
                    else
                    {
                        dbp = (from c in entities.partner
                               from o in entities.pcsop
                               where
                               c.megjelenik == 1
                               && (c.partnerid == o.partnerid && o.pcstipid == pcsid)
                               select c
                              ).OrderBy(x => x.nev1).ThenBy(x => x.nev2).ToList();
                    }
                }
                else
                {
                    if (ord == 0)
                    {
                        dbp = (from c in entities.partner
                               from o in entities.pcsop
                               where
                               (c.partnerid == o.partnerid && o.pcstipid == pcsid)
                               select c
                               ).OrderBy(x => x.partnerid).ToList();
                    }
                    else
                    {
                        dbp = (from c in entities.partner
                               from o in entities.pcsop
                               where
                               (c.partnerid == o.partnerid && o.pcstipid == pcsid)
                               select c
                                     ).OrderBy(x => x.nev1).ThenBy(x => x.nev2).ToList() ;
                    }
                }

            }
            else
            {
                if (szur == 1)
                {
                    if (ord == 0)
                    {
                        dbp = entities.partner.Where(c => c.megjelenik == 1).OrderBy(x => x.partnerid).ToList();
                    }
                    else
                    {
                        dbp = entities.partner.Where(c => c.megjelenik == 1).OrderBy(x => x.nev1).ThenBy(x => x.nev2).ToList();
                    }
                }
                else
                {
                    if (ord == 0)
                    {
                        dbp = entities.partner.OrderBy(x => x.partnerid).ToList();
                    }
                    else
                    {
                        dbp = entities.partner.OrderBy(x => x.nev1).ThenBy(x => x.nev2).ToList();
                    }
                }
                    
            }
            // Clearing comes after the query, so if the query throws, a passed-in list keeps its
            // old contents.
            lp.Clear();
            foreach(var v in dbp)
            {
                PartnerDisplay pd = new PartnerDisplay();
                // Concatenating a null part yields an empty string, so nev1 "Kiss" with nev2 null
                // gives "Kiss ", and Trim turns it into "Kiss".
                pd.nev = v.nev1 + " " + v.nev2;
                pd.nev = pd.nev.Trim();
                pd.partnerid = v.partnerid;
                // Each address part is added with a leading space only when it is non-empty, so
                // missing parts leave no double spaces; an empty orszag with irsz "1011" and
                // telepules "Budapest" gives " 1011 Budapest", which is trimmed to "1011
                // Budapest".
                pd.cim = string.IsNullOrEmpty(v.orszag) ? "" : v.orszag;
                pd.cim += string.IsNullOrEmpty(v.irsz) ? "" : " " + v.irsz;
                pd.cim += string.IsNullOrEmpty(v.telepules) ? "" : " " + v.telepules;
                pd.cim += string.IsNullOrEmpty(v.utca) ? "" : " " + v.utca;
                pd.cim += string.IsNullOrEmpty(v.hazszam) ? "" : " " + v.hazszam;
                pd.cim += string.IsNullOrEmpty(v.epulet) ? "" : " " + v.epulet;
                pd.cim += string.IsNullOrEmpty(v.lepcsohaz) ? "" : " " + v.lepcsohaz;
                pd.cim += string.IsNullOrEmpty(v.emelet) ? "" : " " + v.emelet;
                pd.cim += string.IsNullOrEmpty(v.ajto) ? "" : " " + v.ajto;
                pd.cim = pd.cim.Trim();
                // If adoszam is empty, the text begins with " EUADSZ:" or " Fax:", and the Trim
                // below removes that leading space.
                pd.egyeb = string.IsNullOrEmpty(v.adoszam) ? "" : "ADSZ: " + v.adoszam;
                pd.egyeb += string.IsNullOrEmpty(v.euadoszam) ? "" : " EUADSZ: " + v.euadoszam;
                pd.egyeb += string.IsNullOrEmpty(v.fax) ? "" : " Fax: " + v.fax;
                pd.egyeb = pd.egyeb.Trim();
                // A null hasznalt becomes 0, and a value outside the short range throws an
                // OverflowException that ends the whole call.
                pd.hasznalt = Convert.ToInt16(v.hasznalt);
                
                lp.Add(pd);
            }

            return lp;
        }
    }
}
