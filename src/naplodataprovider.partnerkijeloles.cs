/*
 * Backs a partner selection list for the current user and one list code, in two calls that share
 * the kivpartner rows keyed by listakod and kruserid. GetAllPartnerDisplayKijeloleshez loads the
 * partners that have megjelenik equal to 1, optionally only those in one partner group. It formats
 * each one for display and sets van when the partner is already in the user's saved selection.
 * PartnerKijeloltSave takes that list back and replaces the saved selection with the entries whose
 * van is true, inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.Common;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<PartnerDisplay> GetAllPartnerDisplayKijeloleshez(short ord, int pcsid, int listakod)
        {
            kontirdataEntities dataContext = new kontirdataEntities(this.ConnString);
            List<PartnerDisplay> partnerDisplays = new List<PartnerDisplay>();
            List<partner> Lpartner;
            String approve = String.Empty;
            List<int> kivNyilvTartpartner;
            // A pcsid of 0 means no group filter. ord 0 orders by partnerid, and any other value
            // orders by nev1 and then nev2.
            if (pcsid == 0)
            {
                if (ord == 0) Lpartner = dataContext.partner.Where(a => a.megjelenik == 1).OrderBy(a => a.partnerid).ToList();
                else Lpartner = dataContext.partner.Where(a => a.megjelenik == 1).OrderBy(a => a.nev1).ThenBy(a => a.nev2).ToList();
            }
            else
            {
                // Pairs each partner with every pcsop row and keeps the pairs whose partnerid
                // matches and whose pcstipid equals pcsid. This works as an inner join, so a
                // partner appears once for each matching group row.
                if (ord == 0) Lpartner = wkdc.partner.SelectMany(b => wkdc.pcsop, (a, op) => new { c = a, pcsop = op }).Where(a => a.c.megjelenik == 1 && a.c.partnerid == a.pcsop.partnerid && a.pcsop.pcstipid == pcsid).OrderBy(a => a.c.partnerid).Select(b => b.c).ToList();
                else Lpartner = wkdc.partner.SelectMany(b => wkdc.pcsop, (a, op) => new { c = a, pcsop = op }).Where(a => a.c.megjelenik == 1 && a.c.partnerid == a.pcsop.partnerid && a.pcsop.pcstipid == pcsid).OrderBy(a => a.c.nev1).ThenBy(a => a.c.nev2).Select(b => b.c).ToList();
            }
            // Loads the ids already saved for this list and user once, so the loop below checks
            // the list in memory and does not query the database for each partner.
            kivNyilvTartpartner = dataContext.kivpartner.Where(a => a.listakod == listakod && a.kruserid == prgvar.Aktuseradat.kruserid).Select(a => a.partnerid).ToList();
            partnerDisplays.Clear();
            foreach (partner partner in Lpartner)
            {

                PartnerDisplay d = new PartnerDisplay();

                d.nev = partner.nev1 + " " + partner.nev2;
                d.nev = d.nev.Trim();

                d.partnerid = partner.partnerid;

                // Builds the address from the fields that are not empty, joined by single spaces;
                // for example orszag "HU", an empty irsz and telepules "Pécs" give "HU Pécs". The
                // Trim after the last field removes the leading space when orszag is empty.
                d.cim = string.IsNullOrEmpty(partner.orszag) ? "" : partner.orszag;
                d.cim += string.IsNullOrEmpty(partner.irsz) ? "" : (" " + partner.irsz);
                d.cim += string.IsNullOrEmpty(partner.telepules) ? "" : (" " + partner.telepules);
                d.cim += string.IsNullOrEmpty(partner.utca) ? "" : (" " + partner.utca);
                d.cim += string.IsNullOrEmpty(partner.hazszam) ? "" : (" " + partner.hazszam);
                d.cim += string.IsNullOrEmpty(partner.epulet) ? "" : (" " + partner.epulet);
                d.cim += string.IsNullOrEmpty(partner.lepcsohaz) ? "" : (" " + partner.lepcsohaz);
                d.cim += string.IsNullOrEmpty(partner.emelet) ? "" : (" " + partner.emelet);
                d.cim += string.IsNullOrEmpty(partner.ajto) ? "" : (" " + partner.ajto);
                d.cim = d.cim.Trim();

                // Builds the extra details as text separated by "<br>" line breaks, with a label
                // before each value that is present.
                d.egyeb = string.IsNullOrEmpty(partner.adoszam) ? "" : ("Adószám: " + partner.adoszam);
                d.egyeb += string.IsNullOrEmpty(partner.euadoszam) ? "" : ("<br> EU adószám: " + partner.euadoszam);
                d.egyeb += string.IsNullOrEmpty(partner.bankszam) ? "" : ("<br> Bank: " + partner.bankszam);
                d.egyeb += string.IsNullOrEmpty(partner.ugyintezo) ? "" : ("<br> Ügyintéző: " + partner.ugyintezo);
                d.egyeb += string.IsNullOrEmpty(partner.telefon) ? "" : ("<br> Telefon: " + partner.telefon);
                d.egyeb += string.IsNullOrEmpty(partner.fax) ? "" : ("<br> Fax: " + partner.fax);
                d.egyeb = d.egyeb.Trim();

                // Find returns the matching id, or 0 when no id matches, so van becomes true only
                // when a match with a nonzero id is found.
                Int32 s1 = kivNyilvTartpartner.Find(c =>
                    {
                        return c == partner.partnerid;
                    });
                d.van = (s1 == 0) ? false : true;

                partnerDisplays.Add(d);
            }
            return partnerDisplays;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean PartnerKijeloltSave(List<PartnerDisplay> adatok, Int32 listakod)
        {
            kontirdataEntities dataContext = new kontirdataEntities(this.ConnString);
            var transaction = (DbContextTransaction)null;
            try
            {
                // Opens the connection explicitly so the transaction and SaveChanges run on the
                // same open connection.
                dataContext.Database.Connection.Open();
                transaction = dataContext.Database.BeginTransaction();

                // Selects every saved row for this list and user. These rows are marked for
                // deletion, so the saved selection is replaced as a whole rather than merged.
                var regikivp = from a in dataContext.kivpartner
                               where a.listakod == listakod && a.kruserid == prgvar.Aktuseradat.kruserid
                               select a;

                foreach (kivpartner a in regikivp)
                {
                    dataContext.kivpartner.Remove(a);
                }

                foreach (PartnerDisplay d in adatok)
                {
                    if (d.van)
                    {
                        kivpartner a = new kivpartner();
                        a.kruserid = prgvar.Aktuseradat.kruserid;
                        a.listakod = listakod;
                        a.partnerid = d.partnerid;
                        dataContext.kivpartner.Add(a);
                    }
                }
                // The deletes and inserts are written together and commit at the same time. If any
                // step throws, the catch block rolls back, so the old selection stays in place and
                // the method returns false.
                dataContext.SaveChanges();
                transaction.Commit();
                return true;
            }
            catch (Exception)
            {
                if (null != transaction) transaction.Rollback();
                return false;
            }
            finally
            {
                // Closes the connection on every path, because it was opened by hand above.
                if (dataContext.Database.Connection.State == ConnectionState.Open)
                    dataContext.Database.Connection.Close();
            }
        }

    }
}
