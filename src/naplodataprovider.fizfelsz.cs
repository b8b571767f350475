/*
 * Reads bookkeeping rows and open-item lists from the database through kontirdataEntities, lists
 * XML template files found on disk, and stages add, update or delete operations on fizfelsz rows.
 * Torlesinaplo and Reszleteskeres run SQL text supplied by the caller and reshape each row for
 * display. Getallegyenlegkozlo and Getallfizfelsz build their own SQL around a predicate from
 * Fokonyviszamok2like and bind the other values as parameters. Each read method opens its own
 * context on ConnString and fills its result list before that context is disposed. FizfelszMuv
 * instead works on a context that the caller creates, owns and disposes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Xml.Linq;
using System.IO;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Runs the caller's SQL and returns one display row per result row, copying most columns
        /// unchanged and deriving the display-only fields. The SQL must return columns whose names
        /// match kontirsavdisplay properties, including fc, pnev and deldat.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<kontirsavdisplay> Torlesinaplo(string sql)
        {
            List<kontirsavdisplay> esko = new List<kontirsavdisplay>();
            // The query is lazy, so it must be fully enumerated inside this using block;
            // enumerating it after the context is disposed would fail.
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                var query =
                      _wkdc.Database.SqlQuery<kontirsavdisplay>(sql);
                foreach (kontirsavdisplay qs in query)
                {
                    // s40 and s35 become trimmed and never null. pnev falls back to s50 when
                    // partnerid is 0. For devrovnev "NT", netto and brutto come from s65 and s60;
                    // otherwise from devnetto and devertek; a null source becomes 0 through
                    // Convert.ToDecimal. konyvtip null is passed as 0. fvan gets the first message
                    // when fc is 0 and the second for any other value.
                    kontirsavdisplay displ = new kontirsavdisplay
                    {
                        afagyujt = qs.afagyujt,
                        afatipid = qs.afatipid,
                        devrovnev = qs.devrovnev,
                        bankid = qs.bankid,
                        rogzdat = qs.rogzdat,
                        vegleges = qs.vegleges,
                        bizonylatid = qs.bizonylatid,
                        kipontoz = qs.kipontoz,
                        sorszam = qs.sorszam,
                        kruserid = qs.kruserid,
                        valos = qs.valos,
                        hivjell = qs.hivjell,
                        afabais = qs.afabais,
                        pbiz = qs.pbiz,
                        fdat = qs.fdat,
                        devarf = qs.devarf,
                        arfolyam = qs.arfolyam,
                        afadat = qs.afadat,
                        kerekit = qs.kerekit,
                        devnetto = qs.devnetto,
                        devafa = qs.devafa,
                        devertek = qs.devertek,
                        s95 = qs.s95,
                        s90 = qs.s90,
                        s85 = qs.s85,
                        partnerid = qs.partnerid,
                        s70 = qs.s70,
                        s65 = qs.s65,
                        s60 = qs.s60,
                        s55 = qs.s55,
                        s50 = qs.s50,
                        s45 = qs.s45,
                        s40 = (qs.s40 ?? string.Empty).Trim(),
                        s35 = (qs.s35 ?? string.Empty).Trim(),
                        s30 = qs.s30,
                        s27 = qs.s27,
                        s25 = qs.s25,
                        s20 = qs.s20,
                        s05 = qs.s05,
                        sorazonosito = qs.sorazonosito,
                        programkod = qs.programkod,
                        fiokkod = qs.fiokkod,
                        konyvtip = qs.konyvtip,
                        kulcs = qs.kulcs,
                        idoszak_azonosito = qs.idoszak_azonosito,
                        pnev = qs.partnerid!=0 ? qs.pnev : qs.s50,
                        netto = qs.devrovnev == "NT" ? System.Convert.ToDecimal(qs.s65) : System.Convert.ToDecimal(qs.devnetto),
                        brutto = qs.devrovnev == "NT" ? System.Convert.ToDecimal(qs.s60) : System.Convert.ToDecimal(qs.devertek),
                        konyvtipdispl = strproc.KonyvtipToString(qs.konyvtip??0),
                        tart =qs.tart,
                        kov =qs.kov,
                        jelleg=qs.jelleg,
                        fvan=qs.fc==0 ? "Naplófőkönyv kartotékban szerepel!" : "Naplófőkönyv kartotéka el van távolítva!",
                        deldat=qs.deldat
                    };

                    esko.Add(displ);
                }
                // Returning inside the using still disposes the context; the list is already
                // complete by this point.
                return esko;    
            }
        }

        /// <summary>
        /// Same mapping as Torlesinaplo, except that deldat is not copied, so it keeps the default
        /// value of kontirsavdisplay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<kontirsavdisplay> Reszleteskeres(string sql)
        {
            List<kontirsavdisplay> esko = new List<kontirsavdisplay>();
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                var query =
                      _wkdc.Database.SqlQuery<kontirsavdisplay>(sql);
                foreach (kontirsavdisplay qs in query)
                {
                    // The same derivation rules as in Torlesinaplo apply here; a change to one
                    // mapping usually needs the same change in the other.
                    kontirsavdisplay displ = new kontirsavdisplay
                    {
                        afagyujt = qs.afagyujt,
                        afatipid = qs.afatipid,
                        devrovnev = qs.devrovnev,
                        bankid = qs.bankid,
                        rogzdat = qs.rogzdat,
                        vegleges = qs.vegleges,
                        bizonylatid = qs.bizonylatid,
                        kipontoz = qs.kipontoz,
                        sorszam = qs.sorszam,
                        kruserid = qs.kruserid,
                        valos = qs.valos,
                        hivjell = qs.hivjell,
                        afabais = qs.afabais,
                        pbiz = qs.pbiz,
                        fdat = qs.fdat,
                        devarf = qs.devarf,
                        arfolyam = qs.arfolyam,
                        afadat = qs.afadat,
                        kerekit = qs.kerekit,
                        devnetto = qs.devnetto,
                        devafa = qs.devafa,
                        devertek = qs.devertek,
                        s95 = qs.s95,
                        s90 = qs.s90,
                        s85 = qs.s85,
                        partnerid = qs.partnerid,
                        s70 = qs.s70,
                        s65 = qs.s65,
                        s60 = qs.s60,
                        s55 = qs.s55,
                        s50 = qs.s50,
                        s45 = qs.s45,
                        s40 = (qs.s40 ?? string.Empty).Trim(),
                        s35 = (qs.s35 ?? string.Empty).Trim(),
                        s30 = qs.s30,
                        s27 = qs.s27,
                        s25 = qs.s25,
                        s20 = qs.s20,
                        s05 = qs.s05,
                        sorazonosito = qs.sorazonosito,
                        programkod = qs.programkod,
                        fiokkod = qs.fiokkod,
                        konyvtip = qs.konyvtip,
                        kulcs = qs.kulcs,
                        idoszak_azonosito = qs.idoszak_azonosito,
                        pnev = qs.partnerid != 0 ? qs.pnev : qs.s50,
                        netto = qs.devrovnev == "NT" ? System.Convert.ToDecimal(qs.s65) : System.Convert.ToDecimal(qs.devnetto),
                        brutto = qs.devrovnev == "NT" ? System.Convert.ToDecimal(qs.s60) : System.Convert.ToDecimal(qs.devertek),
                        konyvtipdispl = strproc.KonyvtipToString(qs.konyvtip ?? 0),
                        tart = qs.tart,
                        kov = qs.kov,
                        jelleg = qs.jelleg,
                        fvan=qs.fc==0 ? "Naplófőkönyv kartotékban szerepel!" : "Naplófőkönyv kartotéka el van távolítva!",
                    };

                    esko.Add(displ);
                }
                return esko;
            }
        }

        /// <summary>
        /// Returns one sablon entry for each template file whose root element has both a comment
        /// and a sablon attribute, with sablon equal to tipus by case-sensitive string comparison.
        /// The list is in the order Directory.GetFiles returns, and an empty list means no file
        /// matched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]

        public List<sablon> GetAllSablon(string tipus)
        {
            List<sablon> esko = new List<sablon>();
            // Searches subfolders too; an error from GetFiles itself, such as a missing template
            // folder, is not caught here and reaches the caller.
            string[] fajlok = Directory.GetFiles(prgvar.TemplatePath(), "jogdatahelyfunkciok_*.xml", SearchOption.AllDirectories);
            foreach (string sn in fajlok)
            {
                // Any exception while loading or reading a single file is swallowed, so an
                // unreadable or malformed XML file is silently left out of the list.
                try
                {
                    XElement nezet = XElement.Load(sn);
                    if (nezet.Attribute("comment") != null && nezet.Attribute("sablon") != null && nezet.Attribute("sablon").Value==tipus)
                    {
                        sablon uj = new sablon
                        {
                            displnev = nezet.Attribute("comment").Value,
                            filenev = sn
                        };
                        // filenev holds the full path returned by GetFiles, so callers can load
                        // the file again from it.
                        esko.Add(uj);
                    }
                }
                catch
                {

                }
            }

            return esko;
        }

        /// <summary>
        /// newormodi selects the operation: 0 adds adat, 1 copies four fields onto the stored row
        /// with the same fizfelszid, and 2 deletes rows with that id. Any other value stages
        /// nothing, but SaveChanges still runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int FizfelszMuv(kontirdataEntities _wkdc, fizfelsz adat,short newormodi)
        {
            try
            {
                
                short hibaszam = 0;
                if (newormodi == 0)
                {
                    _wkdc.fizfelsz.Add(adat);
                }

                // Only biztipid, bszam, ev and fizfelsz_dat are updated; other fields of adat are
                // ignored. If no row matches, nothing changes and the id is still returned.
                if (newormodi == 1)
                {
                    var query = from x in _wkdc.fizfelsz
                                where x.fizfelszid == adat.fizfelszid
                                select x;
                    foreach (fizfelsz wr in query)
                    {
                        wr.biztipid = adat.biztipid;
                        wr.bszam = adat.bszam;
                        wr.ev = adat.ev;
                        wr.fizfelsz_dat = adat.fizfelsz_dat;
                    }

                }

                // Rows are loaded before removal because Remove needs tracked entities; an id with
                // no row deletes nothing.
                if (newormodi == 2)
                {
                    var query = from x in _wkdc.fizfelsz
                                where x.fizfelszid == adat.fizfelszid
                                select x;
                    foreach (fizfelsz wr in query)
                    {
                        _wkdc.fizfelsz.Remove(wr);
                    }
                }




                
                // SaveChanges commits every pending change in the caller's context, including
                // changes staged before this call, not only the one made here.
                _wkdc.SaveChanges();
                // A delete returns 0 (hibaszam is never changed), so 0 means success for operation
                // 2.
                if (newormodi == 2) return hibaszam;
                // For add and update the result is adat.fizfelszid as it stands after SaveChanges.
                return adat.fizfelszid;
            }
            catch
            {
                // Any failure, including in SaveChanges, returns -1. The staged change is not
                // undone and stays in the caller's context.
                return -1;
            }
            
        }
        /// <summary>
        /// Builds a balance list as of zarodat. vevok true binds dbcr 1 and konyvtip 23; false
        /// binds -1 and 24. Rows come back ordered by partner name, then fordatum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FelszolitoTetelSeged> Getallegyenlegkozlo(string fszamok,bool vevok, DateTime zarodat)
        {
            // The returned text is spliced into both bek1 join conditions as SQL, so it must be a
            // valid predicate on bek1.fokonyvi.
            string fokonyvi = Fokonyviszamok2like(fszamok, "bek1.fokonyvi");
            string sqlstr = string.Empty;
            // szallitott amounts are devar totals minus pk totals, with a missing pk row counted
            // as 0: befnetto 1000 and rovnetto 200 give 800; with no pk row, 1000.
            sqlstr = sqlstr + "select ave.partnerid,p.pnev,p.adoszam,isnull(p.szekhely,'') as szekhely,ave.foszlaid,ave.fordatum,ave.lejdatum,ave.nevallis,ave.tartoss,devar.befnetto-coalesce(pk.rovnetto,0) as szallitottnetto,devar.befafa-coalesce(pk.rovafa,0) as szallitottafa,";
            sqlstr = sqlstr + "devar.befertek-coalesce(pk.rovertek,0) as szallitottertek,coalesce(ke.beanetto,0) as hatravannetto,coalesce(ke.beaafa,0) as hatravanafa,coalesce(ke.beaertek,0) as hatravanertek,";
            // foszlaisz is returned only when all three remaining amounts are 0; any nonzero
            // remainder blanks it.
            sqlstr = sqlstr + "case when coalesce(ke.beanetto,0)<>0 or coalesce(ke.beaafa,0)<>0 or coalesce(ke.beaertek,0)<>0 then '' else ave.foszlaisz end as foszlaisz";
            sqlstr = sqlstr + " from ";
            // ave lists distinct combinations of record key, partner and item. It keeps only rows
            // whose deldat equals the literal, whose bizonylatid is not 30 and whose rogzdat is on
            // or before zarodat. The bek1 line must match the account predicate and the bek2 line
            // must carry the bound dbcr. readpast skips rows locked by other transactions, so
            // those rows are missing from the result.
            sqlstr = sqlstr + "(select k.idoszak_azonosito,k.kulcs,bek1.partnerid,/*p.pnev,p.adoszam,p.szekhely,*/fos.foszlaid,fos.foszlaisz,fos.fordatum,fos.lejdatum,fos.nevallis,fos.tartoss from kontir k with (readpast) inner join bekonten bek1 with (readpast) on bek1.idoszak_azonosito=k.idoszak_azonosito and bek1.kulcs=k.kulcs and "+fokonyvi+" inner join bekonten bek2 with (readpast) on bek2.idoszak_azonosito=k.idoszak_azonosito and bek2.kulcs=k.kulcs and bek2.dbcr=@dbcr1 inner join foszla fos on fos.foszlaid=bek2.szamlaszam where k.deldat='1900.01.01' and k.konyvtip=@konyvtip and k.bizonylatid<>30 and k.rogzdat<=@zarodat group by k.idoszak_azonosito,k.kulcs,bek1.partnerid,/*p.pnev,p.adoszam,p.szekhely,*/fos.foszlaid,fos.foszlaisz,fos.fordatum,fos.lejdatum,fos.nevallis,fos.tartoss ) ave left join ";
            // devar sums the amounts over every row of a record key under the same filters,
            // without the account or dbcr conditions.
            sqlstr = sqlstr + "(select k.idoszak_azonosito,k.kulcs,sum(devnetto) as befnetto,sum(devafa) as befafa,sum(devertek) as befertek from kontir k with (readpast) where k.deldat='1900.01.01' and k.konyvtip=@konyvtip and k.bizonylatid<>30 and k.rogzdat<=@zarodat group by k.idoszak_azonosito,k.kulcs) devar on devar.idoszak_azonosito=ave.idoszak_azonosito and devar.kulcs=ave.kulcs left join ";
            // pk always uses konyvtip 24, whatever vevok is, and joins on foszlaid as well as on
            // the record key.
            sqlstr = sqlstr + "(select k.idoszak_azonosito,k.kulcs,bek1.partnerid,/*p.pnev,p.adoszam,p.szekhely,*/fos.foszlaid,fos.foszlaisz,fos.fordatum,fos.lejdatum,fos.nevallis,fos.tartoss,sum(devnetto) as rovnetto,sum(devafa) as rovafa,sum(devertek) as rovertek from kontir k with (readpast) inner join bekonten bek1 with (readpast) on bek1.idoszak_azonosito=k.idoszak_azonosito and bek1.kulcs=k.kulcs and " + fokonyvi + " inner join bekonten bek2 with (readpast) on bek2.idoszak_azonosito=k.idoszak_azonosito and bek2.kulcs=k.kulcs and bek2.dbcr=@dbcr1 inner join foszla fos on fos.foszlaid=bek2.szamlaszam where k.deldat='1900.01.01' and k.konyvtip=24 and k.bizonylatid<>30 and k.rogzdat<=@zarodat group by k.idoszak_azonosito,k.kulcs,bek1.partnerid,/*p.pnev,p.adoszam,p.szekhely,*/fos.foszlaid,fos.foszlaisz,fos.fordatum,fos.lejdatum,fos.nevallis,fos.tartoss) pk on pk.idoszak_azonosito=ave.idoszak_azonosito and pk.kulcs=ave.kulcs and pk.foszlaid=ave.foszlaid left join ";
            // idszz marks periods that have a closing linked to a disztabla row with honapid 11.
            // The final where clause drops every item in such a period. The inner join to
            // partnerek also drops items without a matching partner.
            sqlstr = sqlstr + "(select idoszaklezaras.idoszak_azonosito as tid,idoszaklezaras.lezaras_azonosito as lid from idoszaklezaras,disztabla where idoszaklezaras.lezaras_azonosito=disztabla.lezaras_azonosito and disztabla.honapid=11) idszz on  idszz.tid=ave.idoszak_azonosito inner join partnerek p on p.partnerid=ave.partnerid left join ";
            // ke sums the remaining amounts from kartoteknyil, counting only final records
            // (vegleges 2) and excluding lid 1 and 2 and lod 3 and 4. No ke row makes every
            // hatravan amount 0.
            sqlstr = sqlstr + "(select kg.idoszakazonosito as kid,kg.kulcs,kg.foszlaid,sum(beanetto) as beanetto,sum(beaafa) as beaafa,sum(beaertek) as beaertek from kartoteknyil kg with (readpast) inner join kontir k1 with (readpast) on k1.idoszak_azonosito=kg.idoszakazonosito and k1.kulcs=kg.kulcs where k1.deldat='1900.01.01' and k1.vegleges=2 and k1.bizonylatid<>30 and k1.rogzdat<=@zarodat and kg.lid<>2 and kg.lod<>3 and kg.lod<>4 and kg.lid<>1 group by kg.idoszakazonosito,kg.kulcs,kg.foszlaid) ke on ke.kid=ave.idoszak_azonosito and ke.kulcs=ave.kulcs and ke.foszlaid=ave.foszlaid where idszz.lid is null order by pnev,ave.fordatum;";
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                var query =
                    _wkdc.Database.SqlQuery<FelszolitoTetelSeged>(sqlstr, new SqlParameter("dbcr1", vevok ? 1 : -1), new SqlParameter("konyvtip", vevok ? 23 : 24), new SqlParameter("zarodat", zarodat));
                // ToList runs the query before the context is disposed.
                return query.ToList();
            }
        }

        /// <summary>
        /// Lists sales-side items (konyvtip 23) whose fordatum is more than napok days before
        /// today, together with the id of any fizfelsz row linked to the item. Rows come back
        /// ordered by partner name, then fordatum. Unlike Getallegyenlegkozlo, there is no cutoff
        /// date and no exclusion of closed periods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FelszolitoTetelSeged> Getallfizfelsz(string fszamok, int napok)
        {

            string fokonyvi = Fokonyviszamok2like(fszamok, "bek1.fokonyvi");
            string sqlstr = string.Empty;
            sqlstr = sqlstr + "select ave.partnerid,p.pnev,p.adoszam,isnull(p.szekhely,'') as szekhely,ave.foszlaid,ave.fordatum,ave.lejdatum,ave.nevallis,ave.tartoss,";
            sqlstr = sqlstr + "devar.befnetto-coalesce(pk.rovnetto,0) as szallitottnetto,devar.befafa-coalesce(pk.rovafa,0) as szallitottafa,devar.befertek-coalesce(pk.rovertek,0) as szallitottertek,";
            sqlstr = sqlstr + "coalesce(ke.beanetto,0) as hatravannetto,coalesce(ke.beaafa,0) as hatravanafa,coalesce(ke.beaertek,0) as hatravanertek,case when coalesce(ke.beanetto,0)<>0 or coalesce(ke.beaafa,0)<>0 or coalesce(ke.beaertek,0)<>0 then '' else ave.foszlaisz end as foszlaisz,fizf.fizfelszid ";
            sqlstr = sqlstr + "from (select k.idoszak_azonosito,k.kulcs,bek1.partnerid,fos.foszlaid,fos.foszlaisz,fos.fordatum,fos.lejdatum,fos.nevallis,fos.tartoss ";
            sqlstr = sqlstr + "from kontir k with (readpast) inner join bekonten bek1 with (readpast) on bek1.idoszak_azonosito=k.idoszak_azonosito and bek1.kulcs=k.kulcs and " + fokonyvi + " inner join bekonten bek2 with (readpast) on bek2.idoszak_azonosito=k.idoszak_azonosito and bek2.kulcs=k.kulcs and bek2.dbcr=1 ";
            // The comparison is strict: with napok 30, an item dated 31 days ago is included, but
            // one dated exactly 30 days ago is not, because its fordatum plus 30 days equals
            // today.
            sqlstr = sqlstr + "inner join foszla fos on fos.foszlaid=bek2.szamlaszam where k.deldat='1900.01.01' and k.konyvtip=@konyvtip and k.bizonylatid<>30 and cast(getdate() as date)>dateadd(day,@napok,cast(fos.fordatum as date)) ";
            sqlstr = sqlstr + "group by k.idoszak_azonosito,k.kulcs,bek1.partnerid,fos.foszlaid,fos.foszlaisz,fos.fordatum,fos.lejdatum,fos.nevallis,fos.tartoss ) ave left join ";
            sqlstr = sqlstr + "(select k.idoszak_azonosito,k.kulcs,sum(devnetto) as befnetto,sum(devafa) as befafa,sum(devertek) as befertek from kontir k with (readpast) where k.deldat='1900.01.01' and k.konyvtip=@konyvtip and k.bizonylatid<>30 group by k.idoszak_azonosito,k.kulcs) devar on devar.idoszak_azonosito=ave.idoszak_azonosito and devar.kulcs=ave.kulcs left join ";
            sqlstr = sqlstr + "(select k.idoszak_azonosito,k.kulcs,bek1.partnerid,fos.foszlaid,fos.foszlaisz,fos.fordatum,fos.lejdatum,fos.nevallis,fos.tartoss,sum(devnetto) as rovnetto,sum(devafa) as rovafa,sum(devertek) as rovertek ";
            // pk is fixed to dbcr -1 and konyvtip 24, while ave uses dbcr 1; these values are in
            // the SQL text, not parameters.
            sqlstr = sqlstr + "from kontir k with (readpast) inner join bekonten bek1 with (readpast) on bek1.idoszak_azonosito=k.idoszak_azonosito and bek1.kulcs=k.kulcs and " + fokonyvi + " inner join bekonten bek2 with (readpast) on bek2.idoszak_azonosito=k.idoszak_azonosito and bek2.kulcs=k.kulcs and bek2.dbcr=-1 ";
            sqlstr = sqlstr + "inner join foszla fos on fos.foszlaid=bek2.szamlaszam where k.deldat='1900.01.01' and k.konyvtip=24 and k.bizonylatid<>30 ";
            sqlstr = sqlstr + "group by k.idoszak_azonosito,k.kulcs,bek1.partnerid,fos.foszlaid,fos.foszlaisz,fos.fordatum,fos.lejdatum,fos.nevallis,fos.tartoss) pk on pk.idoszak_azonosito=ave.idoszak_azonosito and pk.kulcs=ave.kulcs and pk.foszlaid=ave.foszlaid left join  ";
            // ke is keyed here by the kontir record's idoszak_azonosito rather than by the
            // kartoteknyil column. Since the join condition makes the two equal, the grouping
            // matches Getallegyenlegkozlo.
            sqlstr = sqlstr + "(select k.idoszak_azonosito,k.kulcs,kg.foszlaid,sum(beanetto) as beanetto,sum(beaafa) as beaafa,sum(beaertek) as beaertek from kartoteknyil kg with (readpast) ";
            sqlstr = sqlstr + "inner join kontir k with (readpast) on k.idoszak_azonosito=kg.idoszakazonosito and k.kulcs=kg.kulcs where k.deldat='1900.01.01' and k.vegleges=2 and k.bizonylatid<>30 and kg.lid<>2 and kg.lod<>3 and kg.lod<>4 and kg.lid<>1 ";
            // fizfelsz is left-joined on foszlaid, so fizfelszid is null for items that have no
            // such row. An item with several fizfelsz rows appears once for each of them.
            sqlstr = sqlstr + "group by k.idoszak_azonosito,k.kulcs,kg.foszlaid) ke on ke.idoszak_azonosito=ave.idoszak_azonosito and ke.kulcs=ave.kulcs and ke.foszlaid=ave.foszlaid inner join partnerek p on p.partnerid=ave.partnerid left join fizfelsz fizf on fizf.foszlaid=ave.foszlaid order by pnev,ave.fordatum;";

            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                var query =
                    _wkdc.Database.SqlQuery<FelszolitoTetelSeged>(sqlstr, new SqlParameter("dbcr1", 1), new SqlParameter("konyvtip", 23), new SqlParameter("napok",napok));
                // Materialized before the context is disposed, as in the other readers.
                return query.ToList();
            }
        }

    }
}
