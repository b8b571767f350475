/*
 * Reads and writes szamlatukornaplo rows for one idoszak_azonosito, and builds the raw SQL text
 * that other queries use. GetAllSzamlatukor, EgySzamlatukoradatKiolvas and SzamlatukorMuv work
 * through the shared wkdc context. GetAllSzamlatukorDisplay and SzamlatukorTorolheto each open
 * their own context from ConnString. The Fokonyviszamok2like variants turn a comma-separated list
 * of fokszam values into an "and (...)" clause. GetAlldevizaszamlaszamdisplay appends that clause
 * to a raw query. SzamlatukorTorolheto is the usage check for deletion, while SzamlatukorMuv
 * performs the deletion without checking.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;


namespace naplodotnet
{
    /// <summary>
    ///     <para>
    ///     Az adatbázis kezelése
    /// </para>
    /// </summary>
    public partial class naplodataprovider
    {
        /// <summary>
        /// Főkönyvi számla törzsadatok
        /// </summary>
        /// <param name="iid">Időszaknak azonosítója</param>
        /// <param name="osszesitois"></param>
        /// <param name="tartorkov"></param>
        /// <returns>Főkönyvi számla törzsadatok lista</returns>
        public List<szamlatukornaplo> GetAllSzamlatukor(int iid, bool osszesitois = true, short tartorkov = 0)
        {
            // Both branches filter on the period and the exact tartorkov and sort by fokszam. When
            // osszesitois is false, rows must also have konyvelheto == 1.
            if (osszesitois)
            {
                return wkdc.szamlatukornaplo.Where(r => (r.idoszak_azonosito == iid) && r.tartorkov == tartorkov).OrderBy(r => r.fokszam).ToList();
            }
            else
            {
                return wkdc.szamlatukornaplo.Where(r => (r.idoszak_azonosito == iid) && (r.konyvelheto == 1) && r.tartorkov == tartorkov).OrderBy(r => r.fokszam).ToList();
            }
        }

        /// <summary>
        /// Unlike GetAllSzamlatukor, this applies no tartorkov or konyvelheto filter, so every row
        /// of the period is returned.
        /// </summary>
        public List<fokonyvitorzsdisplay> GetAllSzamlatukorDisplay(int iid)
        {
            // This context is passed to EgyAfakulcskiolvas below, so the afa lookups run on the
            // same context as the row query.
            kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
            List<fokonyvitorzsdisplay> result = new List<fokonyvitorzsdisplay>();

            var sztukor = _wkdc.szamlatukornaplo.Where(r => (r.idoszak_azonosito == iid)).OrderBy(r => r.fokszam);
            foreach (var item in sztukor)
            {
                fokonyvitorzsdisplay ujadat = new fokonyvitorzsdisplay();
                ujadat.afafokszam = item.afafokszam;
                ujadat.afalehete = item.afalehete;
                ujadat.afaoszlop = item.afaoszlop;
                ujadat.afatipid = item.afatipid;
                ujadat.fokszam = item.fokszam;
                ujadat.hasznalt = item.hasznalt;
                ujadat.idegen = item.idegen;
                ujadat.idoszak_azonosito = item.idoszak_azonosito;
                ujadat.konyvelheto = item.konyvelheto;
                ujadat.oszlopnev = item.oszlopnev;
                ujadat.tartorkov = item.tartorkov;

                // Only 0 shows "Nem"; any other value shows "Igen". For example, tartorkov 2 gives
                // "Igen". The same rule applies to the three flags below.
                ujadat.tartorkovdisplay = item.tartorkov == 0 ? "Nem" : "Igen";
                ujadat.konyvelhetodisplay = item.konyvelheto == 0 ? "Nem" : "Igen";
                ujadat.afaoszlopdisplay = item.afaoszlop == 0 ? "Nem" : "Igen";
                ujadat.afalehetedisplay = item.afalehete == 0 ? "Nem" : "Igen";
                // afatipid 0 skips the lookup, so afa keeps the default value of
                // fokonyvitorzsdisplay.
                if (item.afatipid != 0) ujadat.afa = EgyAfakulcskiolvas(_wkdc, item.afatipid);
                result.Add(ujadat);
            }
            return result;
        }

        /// <summary>
        /// For example, "12,,12,38" splits into 12, empty, 12 and 38. Empty entries are dropped and
        /// duplicates removed, leaving 12 and 38. The result is "and ((f01 LIKE '%|12%|%') OR (f01
        /// LIKE '%|38%|%'))". The pattern also matches "|123|", because % follows the value.
        /// </summary>
        public string Fokonyviszamok2like(string szamlak)
        {
            string result = "and (";
            string[] szarray = szamlak.Split(',');
            // Distinct is what makes the Last() comparison below work. Only the final element can
            // equal Last(), so exactly one term goes without " OR ". Last() enumerates the query
            // again on each pass.
            var distinctszarray = szarray.Where(r => !string.IsNullOrEmpty(r)).Distinct();   //duplikációk kiszűrése,ahol nincs szám

            foreach (string s in distinctszarray)
            {
                //az utolsó esetében kizárólag s a feltéel
                if (s != distinctszarray.Last())
                    result = result + "(f01 LIKE " + "'%|" + s.Replace("'", "''") + "%|%')" + " OR ";
                else
                    result = result + "(f01 LIKE " + "'%|" + s.Replace("'", "''") + "%|%')"; ;

            }
            result = result + ")";
            // If the input is empty or holds only commas, no terms are added. The bare "and ()"
            // would then be replaced with an idegen comparison so the appended text stays a
            // complete condition.
            if (result == "and ()") result = "and (idegen=idegen)"; // amikor üres a szövegmező, akkor az SqlQuery nem jól működik

            return result;
        }

        /// <summary>
        /// Same as the one-argument version, but each column is prefixed with the attr alias. With
        /// attr "t", a term reads "(t.f01 LIKE '%|12%|%')". The empty-input fallback qualifies only
        /// the left side of idegen=idegen.
        /// </summary>
        public string Fokonyviszamok2like(string szamlak, string attr)
        {
            string result = "and (";
            string[] szarray = szamlak.Split(',');
            var distinctszarray = szarray.Where(r => !string.IsNullOrEmpty(r)).Distinct();   //duplikációk kiszűrése,ahol nincs szám

            foreach (string s in distinctszarray)
            {
                //az utolsó esetében kizárólag s a feltéel
                if (s != distinctszarray.Last())
                    result = result + "(" + attr + ".f01 LIKE " + "'%|" + s.Replace("'", "''") + "%|%')" + " OR ";
                else
                    result = result + "(" + attr + ".f01 LIKE " + "'%|" + s.Replace("'", "''") + "%|%')"; ;

            }
            result = result + ")";
            if (result == "and ()") result = "and (" + attr + ".idegen=idegen)"; // amikor üres a szövegmező, akkor az SqlQuery nem jól működik

            return result;
        }

        // nem adja hozzá azokat, amelyek üresek
        public string Fokonyviszamok2likeS27S27(string szamlak)  //kell hozzá úgy, hogy a count is jól működjön
        {
            // Each value yields two alternatives: the value wrapped in double quotes after the
            // pipe, or the value unquoted. For "12" the terms are (f01 LIKE '%|"12"%|%') OR (f01
            // LIKE '%|12%|%'). Single quotes in values are doubled, as in the other variants.
            string result = "and (";
            string[] szarray = szamlak.Split(',');
            var distinctszarray = szarray.Where(r => !string.IsNullOrEmpty(r)).Distinct();   //duplikációk kiszűrése,ahol nincs szám

            foreach (string s in distinctszarray)
            {
                //az utolsó esetében kizárólag s a feltéel
                if (s != distinctszarray.Last())
                    result = result + "(f01 LIKE " + "'%|\"" + s.Replace("'", "''") + "\"%|%') OR (f01 LIKE '%|" + s.Replace("'", "''") + "%|%')" + " OR ";
                else
                    result = result + "(f01 LIKE " + "'%|\"" + s.Replace("'", "''") + "\"%|%') OR (f01 LIKE '%|" + s.Replace("'", "''") + "%|%')"; ;

            }
            result = result + ")";
            if (result == "and ()") result = "and (idegen=idegen)"; // amikor üres a szövegmező, akkor az SqlQuery nem jól működik

            return result;
        }

        /// <summary>
        /// The clause from Fokonyviszamok2like is appended after the parameterised period filter.
        /// Matching rows are read as szamlatukor so that f01 and f02 can be copied.
        /// </summary>
        public List<devizaszamlaszamdisplay> GetAlldevizaszamlaszamdisplay(int iid, string szamlak, string hpparam)
        {
            List<devizaszamlaszamdisplay> result = new List<devizaszamlaszamdisplay>();
            string szamlakonditions = Fokonyviszamok2like(szamlak);
            var szamlakquery = wkdc.Database.SqlQuery<szamlatukor>("select * from dbo.szamlatukornaplo where idoszak_azonosito=@iid " + szamlakonditions, new SqlParameter("@iid", (object)iid));
            foreach (var a in szamlakquery)
            {
                devizaszamlaszamdisplay ujadat = new devizaszamlaszamdisplay();
                ujadat.f01 = a.f01;
                ujadat.f02 = a.f02;
                // GetAllDevizatipII is called once per row. The "minden devizanem" entry is then
                // inserted at index 0 of that row's list.
                ujadat.devizak = GetAllDevizatipII();
                devizatipdispl tmpdt = new devizatipdispl();
                tmpdt.displ = "minden devizanem";
                tmpdt.dt.devrovnev = "";
                tmpdt.devrovnev = "";

                ujadat.devizak.Insert(0, tmpdt);
                // The stored choice is looked up in hpparam under a key built from the row's f01.
                // For f01 "12", the key is "devizaszamlaszamdisplay_12".
                ujadat.selecteddeviza = strproc.FindStringParam(hpparam, "devizaszamlaszamdisplay_" + a.f01, "");
                result.Add(ujadat);
            }
            return result;
        }



        /// <summary>
        /// <para>
        /// Egy számlatükör adat megadása entitásban
        /// </para>
        /// </summary>
        /// <param name="iid">Időszaknak azonosítója</param>
        /// <param name="f01">Főkönyvi számának azonosítója</param>
        /// <returns>Adatokat entitásban visszaadó metódus</returns>
        public szamlatukornaplo EgySzamlatukoradatKiolvas(kontirdataEntities _wkdc, int iid, string f01)
        {
            kontirdataEntities _tmpt;
            // A null _wkdc falls back to the shared wkdc. FirstOrDefault returns null when no row
            // has this period and fokszam.
            _tmpt = _wkdc ?? wkdc;
            return _tmpt.szamlatukornaplo.Where(r => (r.idoszak_azonosito == iid) && (r.fokszam == f01)).FirstOrDefault();
        }

        /// <summary>
        /// Számlatükör rögzités, módositás,törlés adatbázisba
        /// </summary>
        /// <param name="adat">számlatükör adat entitásba</param>
        /// <param name="newormodi">Módositás, rögzites, törlés kapcsoló</param>
        /// <returns>Adatok átadása adatbázisba</returns>
        public bool SzamlatukorMuv(szamlatukornaplo adat, short newormodi)
        {
            // newormodi 0 adds, 1 updates and 2 deletes. Any other value only calls SaveChanges.
            // Any exception, including one from SaveChanges, is swallowed and reported as false.
            try
            {
                // An empty idegen is stored as null, so the add, update and delete paths never
                // write an empty string.
                adat.idegen = string.IsNullOrEmpty(adat.idegen) ? null : adat.idegen;

                if (newormodi == 0) { wkdc.szamlatukornaplo.Add(adat); }   //hozzáadás
                if (newormodi == 1)  //módosítás
                {
                    // Every row with the same period and fokszam gets the listed fields. The key
                    // fields and hasznalt are not copied from adat.
                    var akttuk = wkdc.szamlatukornaplo.Where(r => (r.idoszak_azonosito == adat.idoszak_azonosito) && (r.fokszam == adat.fokszam));

                    foreach (var b in akttuk)
                    {
                        b.afafokszam = adat.afafokszam;
                        b.afalehete = adat.afalehete;
                        b.afaoszlop = adat.afaoszlop;
                        b.afatipid = adat.afatipid;
                        b.idegen = adat.idegen;
                        b.konyvelheto = adat.konyvelheto;
                        b.oszlopnev = adat.oszlopnev;
                        b.tartorkov = adat.tartorkov;
                    }
                }
                if (newormodi == 2)      //törlés
                {
                    // All matching rows are removed. Whether they are still referenced by document
                    // rows is checked only by SzamlatukorTorolheto, not here.
                    var akttuk = wkdc.szamlatukornaplo.Where(r => (r.idoszak_azonosito == adat.idoszak_azonosito) && (r.fokszam == adat.fokszam));

                    foreach (var b in akttuk)
                    {
                        wkdc.szamlatukornaplo.Remove(b);
                    }
                }
                // One SaveChanges commits this call's changes together with any other pending
                // changes on the shared wkdc.
                wkdc.SaveChanges();
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Számlatükör törlesének ellenőrzése,
        /// nem törülhető idegen kulcs miatt a naplofoadat adatbázisban
        /// </summary>
        /// <param name="adat">számlatükör adat entitásba</param>
        /// <returns>Adat törölhetőség ellenörzése</returns>
        public bool SzamlatukorTorolheto(szamlatukornaplo adat
           )
        {
            // The three UNION ALL branches each return one count row: journal, cash-desk and
            // overhead document lines in the same period with this fokszam. The account is
            // deletable only when every count is 0. For example, counts 0, 2 and 0 give false.
            string sql = string.Empty;
            sql += " select count(*) as darab ";
            sql += " FROM      dbo.naplofokonyvadatok INNER JOIN ";
            sql += "                  dbo.naplofejadatok ON dbo.naplofejadatok.azonosito = dbo.naplofokonyvadatok.azonosito ";
            sql += " WHERE     (dbo.naplofejadatok.idoszak_azonosito = @iid) AND (fokszam = @f01) ";
            sql += " union all ";
            sql += " SELECT   count(*) as darab ";
            sql += " FROM      dbo.penztarbizonylatfokonyvadatok INNER JOIN ";
            sql += "                  dbo.penztarbizonylatfej ON dbo.penztarbizonylatfej.azonosito = dbo.penztarbizonylatfokonyvadatok.azonosito ";
            sql += " WHERE  (dbo.penztarbizonylatfej.idoszak_azonosito = @iid) AND (fokszam = @f01) ";
            sql += " union all ";
            sql += " SELECT count(*) as darab ";
            sql += " FROM      dbo.rezsibizonylatfokonyvadatok INNER JOIN ";
            sql += "                  dbo.rezsibizonylatfej ON dbo.rezsibizonylatfej.azonosito = dbo.rezsibizonylatfokonyvadatok.azonosito ";
            sql += " WHERE  (dbo.rezsibizonylatfej.idoszak_azonosito = @iid) AND (fokszam = @f01) ";

            // A separate context is created and disposed here, so the check does not touch the
            // shared wkdc.
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {


                return _wkdc.Database.SqlQuery<mennyi>(sql, new SqlParameter("@iid", (object)adat.idoszak_azonosito), new SqlParameter("@f01", (object)adat.fokszam)).ToList().All(r => r.darab == 0);
            }
            
        }

        /// <summary>
        /// Builds a SELECT with empty-string placeholders for the display columns. afatipid is
        /// taken from afakulcs.idfk, which is null when no afakulcs row matches under the left
        /// outer join. The text has no WHERE clause, so it spans all periods.
        /// </summary>
        public string SzamlatukorListasqlosszeallit(Listaparams par)
        {
            string result = string.Empty;
            result += " select dbo.szamlatukornaplo.azonosito,fokszam,'' as hasznalt ";
            result += "        ,'' as tartorkovdisplay,'' as konyvelhetodisplay ";
            result += "        ,'' as afaoszlopdisplay,'' as afalehetedisplay,'' afa, idegen, oszlopnev ";
            result += "        ,afafokszam,dbo.afakulcs.idfk as afatipid,dbo.szamlatukornaplo.idoszak_azonosito,konyvelheto,tartorkov,afaoszlop,afalehete ";
            result += "   from dbo.szamlatukornaplo left outer join dbo.idoszak on  dbo.szamlatukornaplo.idoszak_azonosito=dbo.idoszak.azonosito ";
            result += "   left outer join dbo.afakulcs on dbo.szamlatukornaplo.afatipid = dbo.afakulcs.azonosito ";
            result += "  ";
            return result;
        }
    }
}
