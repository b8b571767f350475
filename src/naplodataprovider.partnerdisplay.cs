/*
 * Reads partner rows through an Entity Framework context and turns each one into a PartnerDisplay
 * with a combined name, a one-line address and a line of other details. Three arguments choose the
 * query. A szur of 1 keeps only rows whose megjelenik is 1. A nonzero pcsid keeps only partners
 * matched to a pcsop row of that pcstipid. A nonzero ord sorts by partnerid instead of nev1 then
 * nev2. A list passed in by the caller is cleared, refilled and returned in place of a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        //Összes partner, szűrhetően
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PartnerDisplay> GetAllPartnerDisplay(Int16 szur, Int16 ord, int pcsid, List<PartnerDisplay> res = null)
        {
            // The context is disposed when the method returns, and every query ends in ToList, so
            // all rows are loaded before that happens.
            using (var wkdcx = new kontirdataEntities(ConnString))
            {
                List<PartnerDisplay> cres = null;
                // When res is given, the caller's own list object is returned, so anything else
                // holding that list sees the new contents.
                if (res == null)
                {
                    cres = new List<PartnerDisplay>();
                }
                else
                {
                    cres = res;
                }


                List<partner> partnerek_;

                // A pcsid of 0 means no group filter; any other value is compared with
                // pcsop.pcstipid.
                if (pcsid == 0)
                {
                    // Only a value of 1 filters. Any other szur value, such as 0 or 2, lists every
                    // partner.
                    if (szur == 1)
                    {
                        if (ord != 0)
                        {
                            partnerek_ = wkdcx.partner.Where(t => t.megjelenik == 1).OrderBy(x => x.partnerid).ToList();
                        }
                        else
                        {
                            partnerek_ = wkdcx.partner.Where(t => t.megjelenik == 1).OrderBy(x => x.nev1).ThenBy(y => y.nev2).ToList();
                        }
                    }
                    else
                    {
                        if (ord != 0)
                        {
                            partnerek_ = wkdcx.partner.OrderBy(x => x.partnerid).ToList();
                        }
                        else
                        {
                            partnerek_ = wkdcx.partner.OrderBy(x => x.nev1).ThenBy(y => y.nev2).ToList();
                        }
                    }
                }
                else
                {
                    if (szur == 1)
                    {
                        if (ord != 0)
                        {
                            // Pairing every partner with every pcsop row and then requiring equal
                            // partnerid works as an inner join. A partner with two pcsop rows of
                            // the same pcstipid therefore appears twice.
                            partnerek_ = wkdcx.partner.SelectMany(c => wkdcx.pcsop, (c, pcsop) => new { c, pcsop })
                                .Where(x => x.c.megjelenik == 1 && x.c.partnerid == x.pcsop.partnerid && x.pcsop.pcstipid == pcsid)
                                .OrderBy(x => x.c.partnerid).Select(x => x.c).ToList();
                        }
                        else
                        {
                            partnerek_ = wkdcx.partner.SelectMany(c => wkdcx.pcsop, (c, pcsop) => new { c, pcsop })
                                .Where(x => x.c.megjelenik == 1 && x.c.partnerid == x.pcsop.partnerid && x.pcsop.pcstipid == pcsid)
                                .OrderBy(x => x.c.nev1).ThenBy(x => x.c.nev2).Select(x => x.c).ToList();
                        }
                    }
                    else
                    {
                        if (ord != 0)
                        {
                            partnerek_ = wkdcx.partner.SelectMany(c => wkdcx.pcsop, (c, pcsop) => new { c, pcsop })
                                .Where(x => x.c.partnerid == x.pcsop.partnerid && x.pcsop.pcstipid == pcsid)
                                .OrderBy(x => x.c.partnerid).Select(x => x.c).ToList();
                        }
                        else
                        {
                            partnerek_ = wkdcx.partner.SelectMany(c => wkdcx.pcsop, (c, pcsop) => new { c, pcsop })
                                .Where(x => x.c.partnerid == x.pcsop.partnerid && x.pcsop.pcstipid == pcsid)
                                .OrderBy(x => x.c.nev1).ThenBy(x => x.c.nev2).Select(x => x.c).ToList();
                        }
                    }
                }

                // Whatever the caller's list held before is dropped, so the result holds only this
                // query's partners.
                cres.Clear();

                foreach (partner ass in partnerek_)
                {
                    PartnerDisplay d = new PartnerDisplay();
                    // Null parts concatenate as empty and Trim removes the joining space, so nev1
                    // "Alfa" with nev2 null gives "Alfa".
                    d.nev = ass.nev1 + " " + ass.nev2;
                    d.nev = d.nev.Trim();
                    d.partnerid = ass.partnerid;
                    // The address starts from orszag with no leading space, and each later
                    // non-empty part is appended after a space. With only irsz "1111" and
                    // telepules "X", the result is " 1111 X", which is trimmed to "1111 X".
                    d.cim = string.IsNullOrEmpty(ass.orszag) ? "" : ass.orszag;
                    d.cim += string.IsNullOrEmpty(ass.irsz) ? "" : " " + ass.irsz;
                    d.cim += string.IsNullOrEmpty(ass.telepules) ? "" : " " + ass.telepules;
                    d.cim += string.IsNullOrEmpty(ass.utca) ? "" : " " + ass.utca;
                    d.cim += string.IsNullOrEmpty(ass.hazszam) ? "" : " " + ass.hazszam;
                    d.cim += string.IsNullOrEmpty(ass.epulet) ? "" : " " + ass.epulet;
                    d.cim += string.IsNullOrEmpty(ass.lepcsohaz) ? "" : " " + ass.lepcsohaz;
                    d.cim += string.IsNullOrEmpty(ass.emelet) ? "" : " " + ass.emelet;
                    d.cim += string.IsNullOrEmpty(ass.ajto) ? "" : " " + ass.ajto;
                    d.cim = d.cim.Trim();
                    // Each present field gets a ", " and a label. Trim strips only whitespace, so
                    // a partner with only telefon "555" gets ", Telefon: 555". A partner with none
                    // of these fields gets "".
                    d.egyeb = string.IsNullOrEmpty(ass.adoszam) ? "" : ", Adószám: " + ass.adoszam;
                    d.egyeb += string.IsNullOrEmpty(ass.euadoszam) ? "" : ", EU adóazonosító: " + ass.euadoszam;
                    d.egyeb += string.IsNullOrEmpty(ass.bankszam) ? "" : ", Bankszámla: " + ass.bankszam;
                    d.egyeb += string.IsNullOrEmpty(ass.ugyintezo) ? "" : ", Ügyintéző: " + ass.ugyintezo;
                    d.egyeb += string.IsNullOrEmpty(ass.telefon) ? "" : ", Telefon: " + ass.telefon;
                    d.egyeb += string.IsNullOrEmpty(ass.fax) ? "" : ", Fax: " + ass.fax;
                    d.egyeb = d.egyeb.Trim();
                    d.hasznalt = Convert.ToInt16(ass.hasznalt);
                    cres.Add(d);
                }

                return cres;
            }
        }
    }

}
