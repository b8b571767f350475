/*
 * Loads, saves and bulk-imports partner records and their group links through Entity Framework
 * contexts of type kontirdataEntities. GetPartnerModiAdat builds an edit model holding one partner
 * and the sorted group-type list, and PartnerMuv takes an edited model back, sending inserts and
 * updates to PartnerInsertModi and deletes to the partner_torol stored procedure. PartnerImport
 * reads partners from an XML file or from the first sheet of an Excel workbook. It inserts each
 * one through PartnerInsertModi on a single context inside a single transaction. PartnerInsertModi
 * is the one place where empty strings become null and missing numeric flags get defaults, and it
 * undoes its own pending partner changes when saving fails so that a shared context can still be
 * used.
 */
namespace naplodotnet
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.IO;

    using System.Data;
    using System.Data.OleDb;
    using Spire.Xls;
    using System.Xml.Linq;

    using Microsoft.Win32;
    using System.Windows.Forms;
    using System.Windows.Controls;
    using System.Runtime.CompilerServices;
    using System.Linq.Expressions;
    using System.Data.SqlClient;
    using System.Data.Common;

    public partial class naplodataprovider
    {

        #region Partnerek

        /// <summary>
        /// Builds the edit model for one partner. A pid of 0 gives a blank partner with zeroed
        /// price type, payment type and flag fields. Any other pid gives a field-by-field copy of
        /// the stored row. The group-type list is filled in both cases.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public PartnerModiAdat GetPartnerModiAdat(int pid)
       {
           int partnerid = pid;

           PartnerModiAdat val = new PartnerModiAdat();
           // Reads from the shared wkdc context, sorted by name, so the list order is alphabetical
           // apart from the entry inserted next.
           val.cs = wkdc.pcsoptip.OrderBy(s => s.pcsnev).ToList();
           // Puts an extra entry with pcstipid 0 at the head of the list. PartnerMuv treats a
           // pcstipid of 0 as "add no group link", so this entry stands for no group chosen.
           val.cs.Insert(0, new pcsoptip()
           {
               pcsnev = ">npJcDXejS7C9sUykI".Decrypt("xtxRcxcoi3c="),
               pcstipid = 0
           });
           if (partnerid == 0)
           {
               val.p = new partner() {
                    artipid = 0,
                    fizmodtip = 0,
                    csodjelzo = 0
                };
           }
           else
           {
               // A fresh context is used for the read, so the returned partner is not tied to the
               // shared wkdc context.
               kontirdataEntities kontirdataEntity = new kontirdataEntities(this.ConnString);
               IQueryable<partner> partners =
                   from s in kontirdataEntity.partner
                   where (int?)s.partnerid == (int?)partnerid
                   select s;
               // The copy starts as a new, unattached partner. If no row has this id, the loop
               // never runs and the caller gets an all-default partner whose partnerid is 0 rather
               // than the requested pid. A later save of that partner would then insert a new row
               // instead of updating one.
               partner partnerek = new partner();
               // Properties are copied one by one instead of returning the queried entity, so
               // edits made by the caller are not tracked by kontirdataEntity. A field added to
               // partner must also be added here, or it will come back unset.
               foreach (partner s in partners)
               {

                   partnerek.partnerid = s.partnerid;
                   partnerek.pidregi = s.pidregi;
                   partnerek.nev1 = s.nev1;
                   partnerek.nev2 = s.nev2;
                   partnerek.orszag = s.orszag;
                   partnerek.irsz = s.irsz;
                   partnerek.telepules = s.telepules;
                   partnerek.utca = s.utca;
                   partnerek.megjegyzes = s.megjegyzes;
                   partnerek.vevofszam = s.vevofszam;
                   partnerek.szallitofszam = s.szallitofszam;
                   partnerek.engtermek = s.engtermek;
                   partnerek.engforg = s.engforg;
                   partnerek.engpartcsoport = s.engpartcsoport;
                   partnerek.megjelenik = s.megjelenik;
                   partnerek.fizmodtip = s.fizmodtip;
                   partnerek.csodjelzo = s.csodjelzo;
                   partnerek.csjelzoindok = s.csjelzoindok;
                   partnerek.ugyintezo = s.ugyintezo;
                   partnerek.telefon = s.telefon;
                   partnerek.fax = s.fax;
                   partnerek.email = s.email;
                   partnerek.adoszam = s.adoszam;
                   partnerek.euadoszam = s.euadoszam;
                   partnerek.bankszam = s.bankszam;
                   partnerek.artipid = s.artipid;
                   partnerek.atutalasnap = s.atutalasnap;
                   partnerek.kruserid = s.kruserid;
                   partnerek.hasznalt = s.hasznalt;
                   partnerek.kulsoid = s.kulsoid;
                   partnerek.kozterjell = s.kozterjell;
                   partnerek.hazszam = s.hazszam;
                   partnerek.epulet = s.epulet;
                   partnerek.lepcsohaz = s.lepcsohaz;
                   partnerek.emelet = s.emelet;
                   partnerek.ajto = s.ajto;
                   partnerek.engi = s.engi;
                   partnerek.jovengszam = s.jovengszam;
                   partnerek.mukengszam = s.mukengszam;
                   partnerek.idegenid = s.idegenid;
                   partnerek.param = s.param;    
               }
               val.p = partnerek;
           }
           return val;
       }

        /// <summary>
        /// Saves one partner on the given context and returns its id. A nonzero adat.partnerid
        /// updates the tracked row with that id. A zero id adds adat itself as a new row. In both
        /// branches, empty or null strings are stored as null, and null flags default to 1
        /// (engtermek, engforg, engpartcsoport, megjelenik) or to 0 (the others, with engi as
        /// decimal 0).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int PartnerInsertModi(kontirdataEntities _wkdc, partner adat)
        {
            try
            {
                int num;
                // For an update, the values are copied onto the entity loaded by this context, not
                // onto adat. If no row matches, nothing is changed, SaveChanges has nothing to
                // write, and the method still returns the caller's id.
                if (adat.partnerid != 0)
                {
                    foreach (partner value in _wkdc.partner.Where<partner>((partner s) => (int?)s.partnerid == (int?)adat.partnerid))
                    {
                        value.partnerid = adat.partnerid;
                        value.pidregi = adat.pidregi ?? 0;
                        // Example: an nev1 of "" is stored as null, and an engforg of null is
                        // stored as 1.
                        value.nev1 = (string.IsNullOrEmpty(adat.nev1) ? null : adat.nev1);
                        value.nev2 = (string.IsNullOrEmpty(adat.nev2) ? null : adat.nev2);
                        value.orszag = string.IsNullOrEmpty(adat.orszag) ? null : adat.orszag;
                        value.irsz = (string.IsNullOrEmpty(adat.irsz) ? null : adat.irsz);
                        value.telepules = string.IsNullOrEmpty(adat.telepules) ? null : adat.telepules;
                        value.utca = (string.IsNullOrEmpty(adat.utca) ? null : adat.utca);
                        value.megjegyzes = (string.IsNullOrEmpty(adat.megjegyzes) ? null : adat.megjegyzes);
                        value.vevofszam = (string.IsNullOrEmpty(adat.vevofszam) ? null : adat.vevofszam);
                        value.szallitofszam = (string.IsNullOrEmpty(adat.szallitofszam) ? null : adat.szallitofszam);
                        value.engtermek = adat.engtermek ?? 1;
                        value.engforg = adat.engforg ?? 1;
                        value.engpartcsoport = adat.engpartcsoport ?? 1;
                        value.megjelenik = adat.megjelenik ?? 1;
                        value.fizmodtip = adat.fizmodtip ?? 0;
                        value.csodjelzo = adat.csodjelzo ?? 0;
                        value.csjelzoindok = (string.IsNullOrEmpty(adat.csjelzoindok) ? null : adat.csjelzoindok);
                        value.ugyintezo = (string.IsNullOrEmpty(adat.ugyintezo) ? null : adat.ugyintezo);
                        value.telefon = (string.IsNullOrEmpty(adat.telefon) ? null : adat.telefon);
                        value.fax = (string.IsNullOrEmpty(adat.fax) ? null : adat.fax);
                        value.email = (string.IsNullOrEmpty(adat.email) ? null : adat.email);
                        value.adoszam = (string.IsNullOrEmpty(adat.adoszam) ? null : adat.adoszam);
                        value.euadoszam = (string.IsNullOrEmpty(adat.euadoszam) ? null : adat.euadoszam);
                        value.bankszam = (string.IsNullOrEmpty(adat.bankszam) ? null : adat.bankszam);
                        value.artipid = adat.artipid ?? 0;
                        value.atutalasnap = adat.atutalasnap ?? 0;
                        // kruserid and idegenid are copied exactly as given, with no empty-to-null
                        // or default step.
                        value.kruserid = adat.kruserid;
                        value.hasznalt = adat.hasznalt ?? 0;
                        value.kulsoid = (string.IsNullOrEmpty(adat.kulsoid) ? null : adat.kulsoid);
                        value.kozterjell = (string.IsNullOrEmpty(adat.kozterjell) ? null : adat.kozterjell);
                        value.hazszam = (string.IsNullOrEmpty(adat.hazszam) ? null : adat.hazszam);
                        value.epulet = (string.IsNullOrEmpty(adat.epulet) ? null : adat.epulet);
                        value.lepcsohaz = (string.IsNullOrEmpty(adat.lepcsohaz) ? null : adat.lepcsohaz);
                        value.emelet = (string.IsNullOrEmpty(adat.emelet) ? null : adat.emelet);
                        value.ajto = (string.IsNullOrEmpty(adat.ajto) ? null : adat.ajto);
                        value.engi = adat.engi ?? new System.Nullable<decimal>(new decimal(0));
                        value.jovengszam = (string.IsNullOrEmpty(adat.jovengszam) ? null : adat.jovengszam);
                        value.mukengszam = (string.IsNullOrEmpty(adat.mukengszam) ? null : adat.mukengszam);
                        value.idegenid = adat.idegenid;
                    }
                }
                else
                {
                    // For an insert, the normalising is done on adat itself, so the caller's
                    // object is changed before it is added to the context.
                    adat.pidregi = adat.pidregi ?? 0;
                    adat.nev1 = (string.IsNullOrEmpty(adat.nev1) ? null : adat.nev1);
                    adat.nev2 = (string.IsNullOrEmpty(adat.nev2) ? null : adat.nev2);
                    adat.orszag = (string.IsNullOrEmpty(adat.orszag) ? null : adat.orszag);
                    adat.irsz = (string.IsNullOrEmpty(adat.irsz) ? null : adat.irsz);
                    adat.telepules = (string.IsNullOrEmpty(adat.telepules) ? null : adat.telepules);
                    adat.utca = (string.IsNullOrEmpty(adat.utca) ? null : adat.utca);
                    adat.megjegyzes = (string.IsNullOrEmpty(adat.megjegyzes) ? null : adat.megjegyzes);
                    adat.vevofszam = (string.IsNullOrEmpty(adat.vevofszam) ? null : adat.vevofszam);
                    adat.szallitofszam = (string.IsNullOrEmpty(adat.szallitofszam) ? null : adat.szallitofszam);
                    adat.engtermek = adat.engtermek ?? 1;
                    adat.engforg = adat.engforg ?? 1;
                    adat.engpartcsoport = adat.engpartcsoport ?? 1;
                    adat.megjelenik = adat.megjelenik ?? 1;
                    adat.fizmodtip = adat.fizmodtip ?? 0;
                    adat.csodjelzo = adat.csodjelzo ?? 0;
                    adat.csjelzoindok = (string.IsNullOrEmpty(adat.csjelzoindok) ? null : adat.csjelzoindok);
                    adat.ugyintezo = (string.IsNullOrEmpty(adat.ugyintezo) ? null : adat.ugyintezo);
                    adat.telefon = (string.IsNullOrEmpty(adat.telefon) ? null : adat.telefon);
                    adat.fax = (string.IsNullOrEmpty(adat.fax) ? null : adat.fax);
                    adat.email = (string.IsNullOrEmpty(adat.email) ? null : adat.email);
                    adat.adoszam = (string.IsNullOrEmpty(adat.adoszam) ? null : adat.adoszam);
                    adat.euadoszam = (string.IsNullOrEmpty(adat.euadoszam) ? null : adat.euadoszam);
                    adat.bankszam = (string.IsNullOrEmpty(adat.bankszam) ? null : adat.bankszam);
                    adat.artipid = adat.artipid ?? 0;
                    adat.atutalasnap = adat.atutalasnap ?? 0;
                    // kruserid is not defaulted here either, so callers set it before inserting,
                    // as PartnerImport does.
                    adat.hasznalt = adat.hasznalt ?? 0;
                    adat.kulsoid = (string.IsNullOrEmpty(adat.kulsoid) ? null : adat.kulsoid);
                    adat.kozterjell = (string.IsNullOrEmpty(adat.kozterjell) ? null : adat.kozterjell);
                    adat.hazszam = (string.IsNullOrEmpty(adat.hazszam) ? null : adat.hazszam);
                    adat.epulet = (string.IsNullOrEmpty(adat.epulet) ? null : adat.epulet);
                    adat.lepcsohaz = (string.IsNullOrEmpty(adat.lepcsohaz) ? null : adat.lepcsohaz);
                    adat.emelet = (string.IsNullOrEmpty(adat.emelet) ? null : adat.emelet);
                    adat.ajto = (string.IsNullOrEmpty(adat.ajto) ? null : adat.ajto);
                    adat.engi = adat.engi ?? new System.Nullable<decimal>(new decimal(0));
                    adat.jovengszam = (string.IsNullOrEmpty(adat.jovengszam) ? null : adat.jovengszam);
                    adat.mukengszam = (string.IsNullOrEmpty(adat.mukengszam) ? null : adat.mukengszam);
                    _wkdc.partner.Add(adat);
                }
                // SaveChanges writes both branches. After an insert, adat.partnerid is read
                // afterwards, so it holds whatever key value the context put on the added entity
                // when saving.
                _wkdc.SaveChanges();
                num = adat.partnerid;
                return num;
            }
            catch
            {
                // Pending partner changes are dropped from the context and the error is passed on.
                foreach (var entry in _wkdc.ChangeTracker.Entries<partner>().ToList())
                {
                    // Only partner entries are reset. Other pending entities on the same context,
                    // such as pcsop rows added by callers, stay pending. Added partners are
                    // detached so that a later SaveChanges on a reused context does not try them
                    // again.
                    if (entry.State == System.Data.Entity.EntityState.Added)
                    {
                        entry.State = System.Data.Entity.EntityState.Detached;
                    }
                    else if (entry.State == System.Data.Entity.EntityState.Modified)
                    {
                        // Modified partners go back to their loaded values and to Unchanged, so
                        // the failed edit is not saved by a later SaveChanges on the same context.
                        entry.CurrentValues.SetValues(entry.OriginalValues);
                        entry.State = System.Data.Entity.EntityState.Unchanged;
                    }
                }
                // Rethrows with the original stack. PartnerMuv and PartnerImport each catch this
                // and turn it into their own failure value.
                throw;
            }
        }

        /// <summary>
        /// Reads one cell of a Spire.Xls worksheet as text, with 1-based row and column numbers. An
        /// empty cell (null Value) gives an empty string, never null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ExcelStringAdatOlvas(Worksheet oSheet, int row, int col)
        {
            CellRange val = oSheet.Range[row, col];
            string g;
            g = ((val.Value != null) ? val.Value.ToString() : string.Empty);
            
            return g;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ExcelIntAdatOlvas(Worksheet oSheet, int row, int col)
        {
            // Goes through the text form, so a cell holding 12 yields "12" and then 12.
            string s = this.ExcelStringAdatOlvas(oSheet, row, col);
            try
            {
                // Any text that Convert.ToInt32 rejects gives 0. Examples are "" from an empty
                // cell, "12.5", "abc", or a value beyond the Int32 range. A real 0 therefore
                // cannot be told apart from an unreadable cell.
                return Convert.ToInt32(s);
            }
            catch
            {
                return 0;
            }
        }
         
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double ExceldoubleAdatOlvas(Worksheet oSheet, int row, int col)
        {
            try
            {
                CellRange val = oSheet.Range[row, col];
                // Uses the cell's numeric value directly instead of parsing text. Any exception
                // while reading yields 0.0.
                double doubleValue = val.NumberValue;
                return doubleValue;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Imports partners from file. A .xml or .xls/.xlsx extension chooses the reader, ignoring
        /// case. It returns true only when every row was inserted with a nonzero id and the
        /// transaction was committed. Errors are not thrown; they give false after a rollback. A
        /// file with any other extension reads no rows and commits an empty transaction, so it
        /// returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool PartnerImport(string file)
        {
            kontirdataEntities kontirdataEntity = new kontirdataEntities(this.ConnString);
            DbContextTransaction dbContextTransaction = null;
            try
            {
                bool flag = true;
                // The connection is opened explicitly so that the transaction and every
                // SaveChanges inside PartnerInsertModi run on this one connection until the
                // finally block closes it.
                kontirdataEntity.Database.Connection.Open();
                dbContextTransaction = kontirdataEntity.Database.BeginTransaction();
                string s = Path.GetExtension(file).ToLower();
                // value is the group type given to the pcsop links added after each insert. Those
                // links are only added when it is nonzero.
                int value = 0;
                if (s == ".xml")
                {
                    // Expects ROW child elements directly under the root. The axNKOD attribute
                    // feeds both kulsoid and idegenid. Reading .Value on a missing attribute or
                    // element throws, which ends in the catch block: the whole import is rolled
                    // back and the method returns false.
                    XElement xmLs = XElement.Load(file);
                    IEnumerable<XElement> elements = 
                        from xElement in xmLs.Elements("ROW")
                        select xElement;
                    foreach (XElement element in elements)
                    {
                        partner pDatum = new partner();
                        pDatum.partnerid = 0;
                        pDatum.kulsoid = element.Attribute("axNKOD").Value;
                        pDatum.idegenid = element.Attribute("axNKOD").Value;
                        pDatum.nev1 = element.Element("axNAME1").Value;
                        pDatum.orszag = element.Element("szOrszag").Value;
                        pDatum.telepules = element.Element("szCEGVAROS").Value;
                        pDatum.irsz = element.Element("szCEGIRANYITO").Value;
                        pDatum.utca = element.Element("vcCIM").Value;
                        pDatum.bankszam = element.Element("szBANK").Value;
                        pDatum.adoszam = element.Element("szAdoSzam").Value;
                        pDatum.megjegyzes = element.Element("memMEMO").Value;
                        pDatum.euadoszam = element.Element("szEUAdoSzam").Value;
                        pDatum.email = element.Element("email").Value;
                        if (!(pDatum.partnerid == 1))
                        {
                            pDatum.partnerid = 0;
                            pDatum.artipid = 0;
                            pDatum.atutalasnap = 0;
                            pDatum.csodjelzo = 0;
                            pDatum.engforg = 1;
                            pDatum.engi = new decimal(0);
                            pDatum.engpartcsoport = 1;
                            pDatum.engtermek = 1;
                            pDatum.fizmodtip = 0;
                            pDatum.hasznalt = 0;
                            pDatum.kruserid = prgvar.Aktuseradat.kruserid;
                            pDatum.megjelenik = 1;
                            pDatum.pidregi = 0;
                            // Each row is written at once through PartnerInsertModi, inside the
                            // still-open transaction. Later rows go on even if this one got id 0,
                            // because flag only remembers the failure.
                            pDatum.partnerid = this.PartnerInsertModi(kontirdataEntity, pDatum);
                            flag &= pDatum.partnerid != 0;
                            if (value != 0 && pDatum.partnerid > 0)
                            {
                                kontirdataEntity.pcsop.Add(new pcsop()
                                {
                                    partnerid = pDatum.partnerid,
                                    pcstipid = value,
                                    prim = 1
                                });
                            }
                        }
                    }
                }
                if (s == ".xls" || s == ".xlsx")
                {
                    int num = 0;
                    int num1 = 0;
                    int num2 = 0;
                    Workbook workbook = new Workbook();
                    workbook.LoadFromFile(file);
                    // Only the first worksheet is read. Row 1 is skipped as a header, and rows 2
                    // to LastRow are data, with one partner per row.
                    Worksheet item = workbook.Worksheets[0];
                    int num3 = 1;
                    int num4 = 1;


                    CellRange val = item.Range[num3, num4];

                    int lastRow = item.LastRow;
                    for (int j = 2; j <= lastRow; j++)
                    {
                        num4 = 1;
                        partner char1 = new partner();
                        char1.partnerid = 0;

                        // Column map: 1 nev1, 2 nev2, 3 orszag, 4 irsz, 5 telepules, 6 utca, then
                        // 7 to 12 for the address parts, 13 bankszam, 14 adoszam, 15 euadoszam, 16
                        // ugyintezo, 17 telefon, 18 fax, 19 email. Each value is passed through
                        // SafeSubstring with start 0 and a per-field length from 5 to 50.
                        char1.nev1 = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 1), 0, 40);
                        char1.nev2 = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 2), 0, 40);
                        char1.orszag = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 3), 0, 20);
                        char1.telepules = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 5), 0, 30);
                        char1.irsz = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 4), 0, 8);
                        char1.utca = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 6), 0, 30);
                        char1.kozterjell = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 7), 0, 10);
                        char1.hazszam = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 8), 0, 5);
                        char1.epulet = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 9), 0, 5);
                        char1.lepcsohaz = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 10), 0, 5);
                        char1.emelet = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 11), 0, 5);
                        char1.ajto = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 12), 0, 5);
                        char1.bankszam = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 13), 0, 40);
                        char1.adoszam = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 14), 0, 20);
                        char1.euadoszam = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 15), 0, 20);
                        char1.ugyintezo = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 16), 0, 40);
                        char1.telefon = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 17), 0, 20);
                        char1.fax = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 18), 0, 20);
                        char1.email = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 19), 0, 50);

                        string as1 = ExcelStringAdatOlvas(item, j, 20);

                        short emp = 0;
                        // TryParse sets emp to 0 on failure. For example, "15" gives 15, while "",
                        // "abc" or "40000" (beyond the short range) give 0.
                        short.TryParse(as1, out emp);

                        char1.atutalasnap = emp;

                        char1.kulsoid = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 21), 0, 20);
                        // Column 21 fills both kulsoid and idegenid. The ?? string.Empty guard
                        // keeps the Length check on the next line from meeting null.
                        char1.idegenid = StringExtensions.SafeSubstring(ExcelStringAdatOlvas(item, j, 21), 0, 20) ?? string.Empty;
                        if (char1.idegenid.Length <= 9)
                        {
                            // Only ids of at most 9 characters are passed to strzeroreverse. Its
                            // result updates num, the largest such value seen across all rows.
                            num1 = StringExtensions.strzeroreverse(char1.idegenid);
                        }
                        if (num1 > num)
                        {
                            num = num1;
                        }
                        if (!(char1.partnerid == 1))
                        {
                            char1.partnerid = 0;
                            char1.artipid = 0;
                            char1.csodjelzo = 0;
                            char1.engforg = new short?(Convert.ToInt16(1));
                            char1.engi = new decimal(0);
                            char1.engpartcsoport = new short?(Convert.ToInt16(1));
                            char1.engtermek = new short?(Convert.ToInt16(1));
                            char1.fizmodtip = 0;
                            char1.hasznalt = 0;
                            char1.kruserid = prgvar.Aktuseradat.kruserid;
                            char1.megjelenik = 1;
                            char1.pidregi = 0;
                            char1.partnerid = this.PartnerInsertModi(kontirdataEntity, char1);
                            // num2 ends up holding the id given to the last row processed. It is
                            // compared with num after the loop.
                            num2 = char1.partnerid;
                            flag &= char1.partnerid != 0;
                            if (value != 0 && char1.partnerid > 0)
                            {
                                kontirdataEntity.pcsop.Add(new pcsop()
                                {
                                    partnerid = char1.partnerid,
                                    pcstipid = value,
                                    prim = 1
                                });
                            }
                        }
                    }
                    // Runs a raw SQL command, with num as its only parameter, when the last
                    // inserted id is below the largest value taken from column 21. For example, a
                    // last id of 120 and a largest value of 500 run it with 500. An empty sheet
                    // leaves both values at 0 and skips it.
                    if (num2 < num)
                    {
                        kontirdataEntity.Database.ExecuteSqlCommand("20cq66DX3k+fzm18loTfJmX43f9wMwviXMW5XdbA3H9HfqJD1zv3IaltIy16NqEB".Decrypt("af5odZvnMqw="), new object[] { num });
                    }
                }
                // Commits only when no row came back with id 0. This SaveChanges also writes the
                // pcsop links added after the inserts. When flag is false, the method returns
                // false without committing.
                if (flag)
                {
                    kontirdataEntity.SaveChanges();
                    dbContextTransaction.Commit();
                }
                return flag;
            }
            catch
            {
                // The transaction is null only if opening the connection or beginning the
                // transaction failed. In that case there is nothing to roll back.
                if (dbContextTransaction != null)
                {
                    dbContextTransaction.Rollback();
                }
                return false;
            }
            finally
            {
                // Closes the connection opened before the transaction, whether the method
                // committed, returned false or failed.
                if (kontirdataEntity.Database.Connection.State == ConnectionState.Open)
                {
                    kontirdataEntity.Database.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Applies an edit model. newormodi 0 always inserts, 1 inserts or updates depending on
        /// adat.p.partnerid, and 2 deletes through the partner_torol stored procedure. It returns
        /// the partner id for 0 and 1, the procedure's Result for 2, and -1 on any exception. Other
        /// newormodi values only save the context and return the current id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int PartnerMuv(kontirdataEntities _wkdc, PartnerModiAdat adat, short newormodi)
        {
            int num;
            try
            {
                // A null context falls back to the shared wkdc field.
                if (_wkdc == null)
                {
                    _wkdc = this.wkdc;
                }
                short? nullable = new short?(0);
                if (newormodi == 0)
                {
                    // Clearing the id forces PartnerInsertModi into its insert branch, even for a
                    // model loaded from an existing partner. This is how an existing partner is
                    // saved as a copy.
                    adat.p.partnerid = 0;
                    adat.p.partnerid = this.PartnerInsertModi(_wkdc, adat.p);
                }
                if (newormodi == 1)
                {
                    adat.p.partnerid = this.PartnerInsertModi(_wkdc, adat.p);
                }
                if (newormodi == 2)
                {
                    System.Data.Entity.Core.Objects.ObjectParameter objectParameter1;
                    // Output parameter that the stored procedure fills. Its value is read back as
                    // a short after the call.
                    objectParameter1 = new System.Data.Entity.Core.Objects.ObjectParameter("Result", 0);
                    objectParameter1.Value = 0;

                    wkdc.partner_torol(new System.Nullable<int>(adat.p.partnerid), objectParameter1);
                    nullable = new Nullable<System.Int16>(System.Convert.ToInt16(objectParameter1.Value));
                }
                _wkdc.SaveChanges();
                // A nonzero group type adds one primary (prim 1) pcsop link for the partner, saved
                // separately. The id 0 entry from GetPartnerModiAdat's list therefore adds
                // nothing.
                if (adat.pcstipid != 0)
                {
                    pcsop pc = new pcsop()
                    {
                        partnerid = adat.p.partnerid,
                        pcstipid = adat.pcstipid,
                        prim = 1
                    };
                    _wkdc.pcsop.Add(pc);
                    _wkdc.SaveChanges();
                }
                if (newormodi == 2)
                {
                    num = Convert.ToInt32(nullable);
                }
                else
                {
                    num = adat.p.partnerid;
                }
                return num;
            }
            catch
            {
                // Every failure, including one rethrown by PartnerInsertModi, becomes -1, which
                // can never be a partner id returned by the other branches.
                return -1;
            }
        }

        /// <summary>
        /// Passes the partner id, group type id, prim flag and add flag to the pcsop_tool stored
        /// procedure on the shared wkdc context. It returns true only when the procedure's Result
        /// output is 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool PartnerCsoportModi(int pid, int pcsid, short prim, short add)
        {
            short num = 0;
            System.Data.Entity.Core.Objects.ObjectParameter objectParameterwithCount = new System.Data.Entity.Core.Objects.ObjectParameter("Result", num);
            int? nullable = pid;
            int? nullable1 = pcsid;
            short? nullable2 = prim;
            short? nullable3 = add;
            wkdc.pcsop_tool(nullable, nullable1, nullable2, nullable3, objectParameterwithCount);
            // A Result still null after the call converts to 0 and gives false. Exceptions from
            // the procedure call are not caught here and reach the caller.
            return (System.Convert.ToInt16(objectParameterwithCount.Value) == 1);
        }

        #endregion
    }
}
