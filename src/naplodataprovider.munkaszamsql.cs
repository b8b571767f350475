/*
 * Builds the selection list and the SQL text for the work-number report.
 * GetAllFelbonttipmindkijeloleshez marks which breakdown kinds the current user has selected, and
 * MunkaszamKijeloltSave replaces that selection. Munkaszamlista1Sql joins the output of the
 * Munkaszamlista1Sql* helpers in a fixed order: columns, joins, filters, account-number range,
 * partner filter and sort keys. The helpers read the same Listaparams flags (mkell, khkell, kvkell
 * and their tipus values), so a join added in the FROM part is the one the WHERE part then filters
 * on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.Entity;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Returns every breakdown kind of type Tipus, ordered by fbontnev, with van set when the
        /// current user has that kind saved for listakod.
        /// </summary>
        public List<munkaszamDisplay> GetAllFelbonttipmindkijeloleshez(int listakod, Int16 Tipus)
        {
            List<munkaszamDisplay> ret = new List<munkaszamDisplay>();
            using (kontirdataEntities ctx = new kontirdataEntities(ConnString))
            {
                var q1 = from x in ctx.felbonttipkhp
                         where x.fbonttip == Tipus
                         orderby x.fbontnev
                         select x;
                // Materialized with ToList so that List.Find can be used for each row in the loop
                // below.
                var q2 = (from x in ctx.kiv_kv_kh
                          where x.listakod == listakod &&
                             x.kruserid == prgvar.Aktuseradat.kruserid &&
                             x.fbonttip == Tipus
                          select x.felbonttipid)
                      .ToList();
                foreach (var item in q1)
                {
                    munkaszamDisplay m = new munkaszamDisplay();
                    m.fbontleiras = item.fbontleiras;
                    m.fbontnev = item.fbontnev;
                    m.fbonttip = item.fbonttip;
                    m.felbaktiv = item.felbaktiv;
                    m.felbonttipid = item.felbonttipid;
                    // Find returns the matching id itself, or 0 when it is absent. For example, id
                    // 7 in q2 gives 7, so van is true, and an id not in q2 gives 0, so van is
                    // false.
                    int index = q2.Find(x => x.Equals(item.felbonttipid));
                    m.van = (index != 0);
                    ret.Add(m);
                }
            }
            return ret;
        }

        /// <summary>
        /// Replaces the current user's saved selection for listakod and Tipus with the rows whose
        /// van is true. Returns false after a rollback if any step throws.
        /// </summary>
        public bool MunkaszamKijeloltSave(List<munkaszamDisplay> adatok, int listakod, Int16 Tipus)
        {
            kontirdataEntities ctx = new kontirdataEntities(ConnString);
            System.Data.Entity.DbContextTransaction tran = null;
            try
            {
                // The connection is opened explicitly so that the transaction and SaveChanges run
                // on the same connection.
                ctx.Database.Connection.Open();
                tran = ctx.Database.BeginTransaction();
                var q = from x in ctx.kiv_kv_kh
                        where x.listakod == listakod &&
                           x.kruserid == prgvar.Aktuseradat.kruserid &&
                           x.fbonttip == Tipus
                        select x;
                // All existing selections are removed first, so unchecked rows disappear and
                // checked ones are not duplicated. Both the removals and the additions are written
                // by the single SaveChanges call.
                foreach (kiv_kv_kh item in q)
                {
                    ctx.kiv_kv_kh.Remove(item);
                }
                foreach (munkaszamDisplay item in adatok)
                {
                    if (item.van)
                    {
                        kiv_kv_kh ki = new kiv_kv_kh();
                        ki.kruserid = prgvar.Aktuseradat.kruserid;
                        ki.listakod = listakod;
                        ki.fbonttip = Tipus;
                        ki.felbonttipid = item.felbonttipid;
                        ctx.kiv_kv_kh.Add(ki);
                    }
                }
                ctx.SaveChanges();
                tran.Commit();
                return true;
            }
            catch
            {
                if (tran != null) tran.Rollback();
                return false;
            }
            finally
            {
                // Closes the connection whether the save succeeded or failed.
                if (ctx.Database.Connection.State == ConnectionState.Open) ctx.Database.Connection.Close();
            }
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling its quotes, so O'Neil
        /// becomes O''Neil. A null input gives null, which adds nothing when concatenated.
        /// </summary>
        private static string SqlSzoveg(object ertek)
        {
            if (ertek == null) return null;
            return ertek.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Builds the column list. Only the groups whose kell flag is set are included: work
        /// number, cost centre or cost bearer.
        /// </summary>
        public string Munkaszamlista1SqlOszlopok(Listaparams par)
        {
            string szov = string.Empty;
            szov += "      " + System.Environment.NewLine;
            if (par.mkell)
            {
                szov += "        a.kombinaciosmezo kombinaciosmezo, " + System.Environment.NewLine;
                szov += "        mtips.ertek mtipsnev " + System.Environment.NewLine;
            }
            if (par.khkell)
            {
                // With a combination field the name is shown with the combination in parentheses,
                // for example "Name  (X1)". Otherwise the plain name is shown.
                szov += "        ,(case when a.kombinaciosmezo is not null then CONCAT(kh.name, '  (', a.kombinaciosmezo, ')') ELSE kh.name END) khnev " + System.Environment.NewLine;
                szov += "        ,cast(kh.value as int) khkod      " + System.Environment.NewLine;
            }
            if (par.kvkell)
            {
                szov += "        ,(case when a.kombinaciosmezo is not null then CONCAT(kv.name, '  (', b.kombinaciosmezo, ')') ELSE kv.name END) kvnev " + System.Environment.NewLine;
                szov += "        ,kv.value kvkod      " + System.Environment.NewLine;
            }

            return szov + Environment.NewLine;
        }

        /// <summary>
        /// Builds FROM k4 a plus one inner join for each active dimension. Type 1 joins on the
        /// code. Type 2 joins on the combination field, using the …nem table when inactive rows are
        /// requested.
        /// </summary>
        public string Munkaszamlista1SqlFrom(Listaparams par)
        {

            string szov = "from k4 a ";
            if (par.mkell)
            {
                // Both sides use the Hungarian_CS_AS collation so that the comparison is case- and
                // accent-sensitive and the collations match.
                if (par.mtipus == 1) szov += "inner join kiv_kv_mt km on a.value collate Hungarian_CS_AS = km.munkaszam collate Hungarian_CS_AS ";
                if (par.mtipus == 2)
                { if (!par.nemaktivmkell) szov += "inner join kiv_kv_mt km on a.kombinaciosmezo collate Hungarian_CS_AS = km.kombinacio  collate Hungarian_CS_AS ";
                  else szov += "inner join kiv_kv_mtnem km on a.kombinaciosmezo collate Hungarian_CS_AS = km.kombinacio collate Hungarian_CS_AS "; }
            }
            if (par.khkell)
            {
                if (par.khtipus == 1) szov += "inner join kiv_kv_kh kk on a.name collate Hungarian_CS_AS = kk.kltseghely collate Hungarian_CS_AS ";
                if (par.khtipus == 2)
                { if (!par.nemaktivkhkell) szov += "inner join kiv_kv_kh kk on a.kombinaciosmezo collate Hungarian_CS_AS = kk.kombinacio  collate Hungarian_CS_AS ";
                  else szov += "inner join kiv_kv_khnem kk on a.kombinaciosmezo collate Hungarian_CS_AS = kk.kombinacio collate Hungarian_CS_AS "; }
            }
            if (par.kvkell)
            {
                if (par.kvtipus == 1) szov += "inner join kiv_kv_kv kv on b.name collate Hungarian_CS_AS = kv.koltsegviselo collate Hungarian_CS_AS ";
                if (par.kvtipus == 2)
                { if (!par.nemaktivkvkell) szov += "inner join kiv_kv_kv kv on b.kombinaciosmezo collate Hungarian_CS_AS = kv.kombinacio collate Hungarian_CS_AS ";
                  else szov += "inner join kiv_kv_kvnem kv on b.kombinaciosmezo collate Hungarian_CS_AS = kv.kombinacio collate Hungarian_CS_AS "; }
            }
            // Every fragment above ends in a space, and this removes the last one. With no joins,
            // "from k4 a " becomes "from k4 a".
            szov = szov.Substring(0, szov.Length - 1);
            if (par.partnerek == 1)
            {
                // The partner join for partnerek 1. Its listakod, user and group filters are added
                // by Munkaszamlista1SqlPartner.
                szov += " INNER JOIN kiv_kv_kh p ON a.value = p.kombinacio ";
            }

            return szov + Environment.NewLine;
        }

        /// <summary>
        /// Builds the WHERE clause. The first active dimension writes "where" and each later one
        /// writes "and", decided by whether szov is still empty.
        /// </summary>
        public string Munkaszamlista1SqlWhere(Listaparams par)
        {
            string szov = string.Empty;

            if (par.mkell)
            {
                szov += "where a.sorrend = 1 ";
                // Unless inactive items are requested, rows with nezoaktiv '0' are filtered out.
                if (!par.nemaktivmkell) szov += " and a.nezoaktiv <> '0' ";
                if (par.mtipus == 1)
                {
                    // Type 1 filters by an inclusive text range on the code, as an N'' literal.
                    szov += " and km.munkaszam >= N'" + SqlSzoveg(par.munkszamtol) + "' and km.munkaszam <= N'" + SqlSzoveg(par.munkszamig) + "' ";
                    if (!par.nemaktivmkell)
                    {
                        szov += "and km.felbaktiv = '1' ";
                    }
                }
                if (par.mtipus == 2)
                {
                    // Type 2 restricts the rows to the current user's saved selection for
                    // listakod.
                    szov += "and km.listakod = " + par.listakod.ToString() + " and km.kruserid = " + prgvar.Aktuseradat.kruserid.ToString() + " ";
                    // Each CASE pair requires two conditions to agree: a row of kind 100000002
                    // must have a non-null kbnt.munkaszam, and any other kind must have a null
                    // one. The next line applies the same rule to 100000003 and projektkod.
                    szov += "and (case when km.fbonttip = 100000002 then convert(bit, 1) ELSE convert(bit, 0) end) = (case when kbnt.munkaszam is not null then convert(bit,1) else convert(bit,0) end) ";
                    szov += "and (case when km.fbonttip = 100000003 then convert(bit, 1) ELSE convert(bit, 0) end) = (case when kbnt.projektkod is not null then convert(bit,1) else convert(bit, 0) end) ";
                }
                szov += Environment.NewLine;
            }
            if (par.khkell)
            {
                szov += (szov.Length == 0 ? "where" : "and") + " a.sorrend = 1 ";
                if (!par.nemaktivkhkell) szov += " and a.nezoaktiv <> '0' ";
                if (par.khtipus == 1)
                {
                    szov += " and kk.kltseghely >= N'" + SqlSzoveg(par.koltseghelytol) + "' and kk.kltseghely <= N'" + SqlSzoveg(par.koltseghelyig) + "' ";
                    if (!par.nemaktivkhkell)
                    {
                        szov += "and kk.khktgvaktiv = '1' ";
                    }
                }
                if (par.khtipus == 2)
                {
                    szov += "and kk.listakod = " + par.listakod.ToString() + " and kk.kruserid = " + prgvar.Aktuseradat.kruserid.ToString() + " ";
                    // A combination matching '_-%' (one character followed by a hyphen) must have
                    // felv_koltseghely set. The next line requires any other combination to have
                    // felv_telephely set instead.
                    szov += "and (case when kk.kombinacio like '_-%' then convert(bit, 1) ELSE convert(bit, 0) end) = (case when kbnt.felv_koltseghely is not null then convert(bit,1) else convert(bit,0) end) ";
                    szov += "and (case when kk.kombinacio like '_-%' then convert(bit, 0) ELSE convert(bit, 1) end) = (case when kbnt.felv_telephely is not null then convert(bit,1) else convert(bit, 0) end) ";
                }
                szov += Environment.NewLine;
            }
            if (par.kvkell)
            {
                szov += (szov.Length == 0 ? "where" : "and") + " a.sorrend = 1 ";
                if (!par.nemaktivkvkell) szov += " and a.nezoaktiv <> '0' ";
                if (par.kvtipus == 1)
                {
                    szov += " and kv.koltsegviselo >= N'" + SqlSzoveg(par.koltsegviselotol) + "' and kv.koltsegviselo <= N'" + SqlSzoveg(par.koltsegviseloig) + "' ";
                    if (!par.nemaktivkvkell)
                    {
                        szov += "and kv.kvktgvaktiv = '1' ";
                    }
                }
                if (par.kvtipus == 2)
                {
                    szov += "and kv.listakod = " + par.listakod.ToString() + " and kv.kruserid = " + prgvar.Aktuseradat.kruserid.ToString() + " ";
                    szov += "and (case when kv.kombinacio like '_-%' then convert(bit, 1) ELSE convert(bit, 0) end) = (case when kbnt.felv_koltsegviselo is not null then convert(bit,1) else convert(bit,0) end) ";
                    szov += "and (case when kv.kombinacio like '_-%' then convert(bit, 0) ELSE convert(bit, 1) end) = (case when kbnt.felv_hovaterheles is not null then convert(bit,1) else convert(bit, 0) end) ";
                }
                szov += Environment.NewLine;
            }
            return szov;
        }

        /// <summary>
        /// Adds the general-ledger account condition. When teljes is set, either o1 or o2 must fall
        /// in the inclusive range fokonyviszamtol to fokonyviszamig.
        /// </summary>
        public string Munkaszamlista1SqlFokszam(Listaparams par, string o1, string o2)
        {
            string szov = string.Empty;
            if (par.teljes)
            {
                szov += "and ((";
                szov += o1 + " >= '" + SqlSzoveg(par.fokonyviszamtol) + "' and " + o1 + " <= '" + SqlSzoveg(par.fokonyviszamig) + "') " + Environment.NewLine;
                szov += "or (";
                szov += o2 + " >= '" + SqlSzoveg(par.fokonyviszamtol) + "' and " + o2 + " <= '" + SqlSzoveg(par.fokonyviszamig) + "') " + Environment.NewLine;
                szov += ") ";
            }
            else
            {
                // Otherwise o1 must start with o2. For example, '4661' matches the pattern '466%'.
                szov += "and (" + o1 + " like " + o2 + " + '%') ";
            }
            return szov + Environment.NewLine;
        }

        /// <summary>
        /// For partnerek 1 only, adds the filters for the partner join added in
        /// Munkaszamlista1SqlFrom: the current list, the current user, group 998 and the listed
        /// breakdown types.
        /// </summary>
        public string Munkaszamlista1SqlPartner(Listaparams par)
        {
            string szov = string.Empty;
            if (par.partnerek == 1)
            {
                szov = "and p.listakod = " + par.listakod.ToString();
                szov += " and p.felhasznalo = " + prgvar.Aktuseradat.kruserid.ToString();
                szov += " and p.pcsoport = 998 and p.felbontipus in ( 1, 2, 3, 4, 5, 6, 100000003) " + Environment.NewLine;
            }
            return szov;
        }

        public string Munkaszamlista1Sql(Listaparams par)
        {

            string select1 = string.Empty;
            // For partnerek 2, the partner join is placed after the FROM part and filtered by
            // pcsopid instead of group 998.
            if (par.partnerek == 2) select1 = "INNER JOIN kiv_kv_kh p ON a.value = p.kombinacio and p.pcsoport = " + par.pcsopid.ToString() + " ";
            string a1 = string.Empty;
            a1 += Munkaszamlista1SqlOszlopok(par);
            a1 += "    ,fokonyvisz.Name szamlaszamnev ,b.value potlodosszeg ,b.name potlodosszegview " + System.Environment.NewLine;
            a1 += Munkaszamlista1SqlFrom(par);
            a1 += "    " + select1 + " " + System.Environment.NewLine;
            // The account row is looked up by b.name, or by a.name when b.name is empty.
            a1 += "inner join lot_uscodes fokonyvisz on fokonyvisz.lotuscode = Iif(b.name = '',a.name,b.name) " + System.Environment.NewLine;
            a1 = a1 + Munkaszamlista1SqlWhere(par) + System.Environment.NewLine;
            a1 = a1 + Munkaszamlista1SqlFokszam(par, "b.fokonyviszam", "fokonyvisz.fokonyviszam") + System.Environment.NewLine;
            a1 = a1 + Munkaszamlista1SqlPartner(par) + System.Environment.NewLine;
            a1 = a1 + "order by " + System.Environment.NewLine;
            // Sorts first by the account name when both account numbers match, otherwise by
            // b.fokonyviszamvalue. Ties are then broken by name and b.value.
            a1 = a1 + "     Isnull(Iif(fokonyvisz.fokonyviszam = b.fokonyviszam, fokonyvisz.Name, null), b.fokonyviszamvalue) " + System.Environment.NewLine;
            a1 = a1 + "    ,fokonyvisz.Name" + System.Environment.NewLine;
            a1 = a1 + "    ,b.value" + Environment.NewLine;
            a1 += "    ,";
            // The caller's grouping order is appended last, with no trailing newline.
            a1 += par.csoportszempont.orderbyteljes;
            return a1;
        }
    }
}
