/*
 * Imports an XML ledger export into the database. It first empties three tables with raw SQL.
 * Then, for each period header, it creates a calendar-year idoszak row whose hpparam string
 * collects company settings and two lists. It saves that row to obtain the generated id, which the
 * szamlatukornaplo, akkpb and ledger rows read from the same header then use. Ledger entries are
 * stored through KontirsavUjmodi, and their named breakdowns become felbontashp rows. Opening
 * entries are read once after all periods and attached to the period created last.
 */
#pragma warning disable 1591

namespace naplodotnet
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Linq;
    using System.Xml.Linq;
    
    public partial class naplodataprovider
    {
        /// <summary>
        /// Expects konyvelesek to hold idoszak elements, each with a konyvelesinaplofej child, and
        /// one nyitokonyvseg element. Each header needs the ev attribute and the mezolista,
        /// tablalista, afaadatrekordlista, szjatablaelemek, akkpbelemek and fokonyvielemek
        /// children, because each is dereferenced without a null check. afaossze is used only by
        /// the VAT type lookups for ledger and opening entries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void NaploXmlImport_konyvelesek(kontirdataEntities _wkdc, System.Xml.Linq.XElement konyvelesek, List<Afaosszerendeles> afaossze)
        {
            // The three tables are emptied in full, not filtered by period, before anything is
            // added. idoszak is not cleared here, so each run adds new period rows beside any
            // existing ones.
            _wkdc.Database.ExecuteSqlCommand("delete from szjatabla");
            _wkdc.Database.ExecuteSqlCommand("DELETE FROM szamlatukornaplo");
            _wkdc.Database.ExecuteSqlCommand("DELETE FROM akkpb");

            // Takes the first konyvelesinaplofej of each idoszak. An idoszak without one yields
            // null and fails when the ev attribute is read below.
            var feldarab = konyvelesek.Elements("idoszak").Select(bom => bom.Element("konyvelesinaplofej"));
            // Holds the id of the most recently saved period. After the loop the opening entries
            // use it, so they belong to the last period in document order.
            short idoszakid = 0;
            foreach (var fej in feldarab)
            {
                // The ev value sets the period bounds, the szjatabla dates and every ledger entry
                // date below. A missing attribute or non-numeric text throws.
                int konyvelesiev = Convert.ToInt32(fej.Attribute("ev").Value);


                idoszak ujidoszak = new idoszak();
                ujidoszak.hasznalt = 1;
                // The period always spans the whole calendar year: ev 2023 gives 1 January to 31
                // December 2023 and the name "2023. év".
                ujidoszak.idoszak_kezdete = new DateTime(konyvelesiev, 1, 1);
                ujidoszak.idoszak_vege = new DateTime(konyvelesiev,12 , 31);
                ujidoszak.idoszak_nev = konyvelesiev.ToString() + ". év";
                // hpparam starts empty, so the Set...Param calls below build the parameter string
                // from scratch.
                ujidoszak.hpparam = "";

                var fejadat = fej.Element("fejadat");
                if (fejadat != null)
                {
                    // A property cannot be passed by ref, so the string is edited in a local and
                    // written back afterwards.
                    string param_ideiglenes = ujidoszak.hpparam;
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.adoid", strproc.GetXElementStringValue(fejadat, "cegadoszam")??string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.cegnev1", strproc.GetXElementStringValue(fejadat, "cegnev1")??string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.cegnev2", strproc.GetXElementStringValue(fejadat, "cegnev2")??string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.cjegyszam", strproc.GetXElementStringValue(fejadat, "cegcjszam")??string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.cim", strproc.GetXElementStringValue(fejadat, "cegcim") ?? string.Empty);
                    // adozomod only switches ceges.nemfog, which is true unless the
                    // felbontasrekord text equals the deletion phrase. ceges.afamod is written as
                    // "0" in either case.
                    string adozomod = "0";
                    if (strproc.GetXElementStringValue(fejadat, "felbontasrekord") == "Az adózó adóalany kérelméhez kapcsolódó törlés")
                        adozomod = "Törölt";
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.afamod", "0");
                    strproc.SetBooleanParam(ref param_ideiglenes, "ceges.nemfog", adozomod == "0");

                    // The start value is stored minus one, so 5 becomes 4 and a missing element
                    // becomes -1. Non-numeric text throws.
                    strproc.SetIntegerParam(ref param_ideiglenes, "ceges.utlevuto", Convert.ToInt32(strproc.GetXElementStringValue(fejadat, "konyvelesiidoszakkezdodatum") ?? "0") - 1);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.gazdalkodo", strproc.GetXElementStringValue(fejadat, "gazdalkodo") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.telepules", strproc.GetXElementStringValue(fejadat, "konyvelesiidoszakvarosnev") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.cim1", strproc.GetXElementStringValue(fejadat, "konyvelesiidoszakcimsor1") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.cim2", strproc.GetXElementStringValue(fejadat, "konyvelesiidoszakcimsor2") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.cim3", strproc.GetXElementStringValue(fejadat, "konyvelesiidoszakcimsor3") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.cim4", strproc.GetXElementStringValue(fejadat, "konyvelesiidoszakcimsor4") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.cim5", strproc.GetXElementStringValue(fejadat, "konyvelesiidoszakcimsor5") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.cim6", strproc.GetXElementStringValue(fejadat, "konyvelesiidoszakcimsor6") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.parameter1", strproc.GetXElementStringValue(fejadat, "parameter1") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.parameter2", strproc.GetXElementStringValue(fejadat, "parameter2") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.parameter3", strproc.GetXElementStringValue(fejadat, "parameter3") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.parameter4", strproc.GetXElementStringValue(fejadat, "parameter4") ?? string.Empty);
                    strproc.SetStringParam(ref param_ideiglenes, "ceges.parameter5", strproc.GetXElementStringValue(fejadat, "parameter5") ?? string.Empty);
                    ujidoszak.hpparam = param_ideiglenes;
                }

                // Builds the list stored under lzsvalto: one string element per mezoelem, keyed
                // 10, 20, 30 and so on. The source fields map onto Value, Key, Name, Func and
                // Closed, and NonEditable is left empty.
                XElement ktsv = XElement.Parse(@"<list xmlns='http://schemas.microsoft.com/winfx/2006/xaml'></list>");
                var mezok = fej.Element("mezolista");
                var mezoelemek = mezok.Elements("mezoelem").Select(cg =>cg);
                // Keys step by 10, so the third mezoelem gets key "30". The counter is reset to 10
                // for the table list.
                int azndx = 10;
                foreach (var mezoelem in mezoelemek)
                {
                    XElement x = new XElement("string",new XAttribute("key", azndx.ToString()));
                    azndx += 10;
                    x.Add(new XElement("Value", strproc.GetXElementStringValue(mezoelem, "ossztol") ?? string.Empty));
                    x.Add(new XElement("Key", strproc.GetXElementStringValue(mezoelem, "osszig") ?? string.Empty));
                    x.Add(new XElement("Name", strproc.GetXElementStringValue(mezoelem, "szazalek") ?? string.Empty));
                    x.Add(new XElement("Func", strproc.GetXElementStringValue(mezoelem, "szjaossz") ?? string.Empty));
                    x.Add(new XElement("Closed", strproc.GetXElementStringValue(mezoelem, "oszlopzar") ?? string.Empty));
                    x.Add(new XElement("NonEditable", string.Empty));
                    ktsv.Add(x);
                }

                // The ltsvalto list uses the same layout, except that Value is empty, tablanev
                // fills both Key and Name, and NonEditable takes tablaloszto.
                XElement ltsv = XElement.Parse(@"<list xmlns='http://schemas.microsoft.com/winfx/2006/xaml'></list>");
                var ltablak = fej.Element("tablalista");
                var ltabla = ltablak.Elements("tablaelem").Select(cg =>cg);
                azndx = 10;
                foreach (var tablaelem in ltabla)
                {
                    XElement y = new XElement("string",new XAttribute("key",azndx.ToString()));
                    azndx += 10;
                    y.Add(new XElement("Value", string.Empty));
                    y.Add(new XElement("Key", strproc.GetXElementStringValue(tablaelem, "tablanev")??string.Empty));
                    y.Add(new XElement("Name", strproc.GetXElementStringValue(tablaelem, "tablanev") ?? string.Empty));
                    y.Add(new XElement("Func", strproc.GetXElementStringValue(tablaelem, "tablakodszoveg") ?? string.Empty));
                    y.Add(new XElement("Closed", strproc.GetXElementStringValue(tablaelem, "jogosult") ?? string.Empty));
                    y.Add(new XElement("NonEditable", strproc.GetXElementStringValue(tablaelem, "tablaloszto") ?? string.Empty));
                    ltsv.Add(y);

                }

                string s_ideiglenes = ujidoszak.hpparam;
                // Both lists are stored as XML under their own keys in the same hpparam string
                // that holds the company settings. The result is written back before the period is
                // added.
                strproc.SetStringParamXml(ref s_ideiglenes, "lzsvalto", ktsv);
                strproc.SetStringParamXml(ref s_ideiglenes, "ltsvalto", ltsv);
                ujidoszak.hpparam = s_ideiglenes;

                _wkdc.idoszak.Add(ujidoszak);
                // The period is saved here so that its generated idoszak_azonosito is known. Every
                // row below that references the period depends on that id.
                _wkdc.SaveChanges();
                
                idoszakid=ujidoszak.idoszak_azonosito;

                // Each afaadatsor becomes one szamlatukornaplo row of the new period. The yes/no
                // fields are 1 only for the exact text "igen", so a missing value counts as 0.
                var afaadatrekordok = fej.Element("afaadatrekordlista");
                var afaadatsorok = afaadatrekordok.Elements("afaadatsor").Select(dk =>dk);
                foreach (var afaadatsor in afaadatsorok)
                {
                    szamlatukornaplo ujafatuk = new szamlatukornaplo();
                    ujafatuk.idoszak_azonosito=idoszakid;
                    ujafatuk.afafokszam = strproc.GetXElementStringValue(afaadatsor, "afafokszam") ?? string.Empty;
                    ujafatuk.afalehete = (strproc.GetXElementStringValue(afaadatsor, "afalehete") ?? string.Empty) == "igen" ? (short)1 : (short)0;
                    ujafatuk.afaoszlop = (strproc.GetXElementStringValue(afaadatsor, "afaoszlop") ?? string.Empty) == "igen" ? (short)1 : (short)0;
                    // afatipid is looked up only for VAT column rows, through the overload that
                    // takes the context and the afalapadatbevallaskategoria number (0 when
                    // absent). Other rows leave it unset.
                    if(ujafatuk.afaoszlop == 1)
                        ujafatuk.afatipid = Afaosszerendelesbenkeres(_wkdc, Convert.ToDecimal(strproc.GetXElementStringValue(afaadatsor, "afalapadatbevallaskategoria") ?? "0"));
                    ujafatuk.fokszam = strproc.GetXElementStringValue(afaadatsor, "fokszam") ?? string.Empty;
                    ujafatuk.hasznalt=0;
                    ujafatuk.idegen = strproc.GetXElementStringValue(afaadatsor, "idegenfokszam")??string.Empty;
                    ujafatuk.oszlopnev = strproc.GetXElementStringValue(afaadatsor, "aafaosszesitonevtartalom") ?? string.Empty;
                    ujafatuk.konyvelheto = (strproc.GetXElementStringValue(afaadatsor, "konyvelheto") ?? string.Empty) == "igen" ? (short)1 : (short)0;
                    ujafatuk.tartorkov = (strproc.GetXElementStringValue(afaadatsor, "rlextakartalek") ?? string.Empty) == "igen" ? (short)1 : (short)0;
                    _wkdc.szamlatukornaplo.Add(ujafatuk);
                }

                // Saving here stores the account rows before the ledger entries below look
                // accounts up through EgySzamlatukoradatKiolvas.
                _wkdc.SaveChanges();


                var szjarekordok = fej.Element("szjatablaelemek");
                // Rows whose four amounts are all zero are skipped. The filter reads each of the
                // four elements directly, so one missing or non-numeric child makes the whole list
                // throw.
                var szjaadatok = szjarekordok.Elements("szjatablaelem").Where(cg =>(Convert.ToDecimal(cg.Element("ossztol").Value)!=0) || (Convert.ToDecimal(cg.Element("osszig").Value)!=0) || (Convert.ToDecimal(cg.Element("szazalek").Value)!=0) || (Convert.ToDecimal(cg.Element("szjaossz").Value) != 0));
                foreach (var szjaadat in szjaadatok)
                {
                    szjatabla ujszja = new szjatabla();
                    // szjatabla rows carry no period id; they are tied to the year only by these
                    // calendar-year dates.
                    ujszja.evkezd = new DateTime(konyvelesiev, 1, 1);
                    ujszja.ervveg = new DateTime(konyvelesiev, 12, 31);
                    ujszja.ossztol = Convert.ToDecimal(strproc.GetXElementStringValue(szjaadat, "ossztol")??"0");
                   ujszja.osszig = Convert.ToDecimal(strproc.GetXElementStringValue(szjaadat, "osszig") ?? "0");
                    ujszja.szazalek = Convert.ToDecimal(strproc.GetXElementStringValue(szjaadat, "szazalek") ?? "0");
                    ujszja.szjaossz = Convert.ToDecimal(strproc.GetXElementStringValue(szjaadat, "szjaossz") ?? "0");
                    _wkdc.szjatabla.Add(ujszja);
                }

                var akkpbrekordok = fej.Element("akkpbelemek");
                var akkpbadatok = akkpbrekordok.Elements("akkpbelem").Select(dk =>dk);
                foreach (var akkpbadat in akkpbadatok)
                {
                    akkpb ujakkpb = new akkpb();
                    ujakkpb.idoszak_azonosito=idoszakid;
                    // Every imported akkpb row gets tipus 10. Its text fields are copied as read,
                    // so absent elements leave them null.
                    ujakkpb.tipus = 10;
                    ujakkpb.akkpbid = strproc.GetXElementStringValue(akkpbadat, "akkpbkod");
                    ujakkpb.akkfksz = strproc.GetXElementStringValue(akkpbadat, "akkpbfoszamla");
                    ujakkpb.akkpbell = strproc.GetXElementStringValue(akkpbadat, "akkpbelleq");
                    ujakkpb.akkpbmegnevezes = strproc.GetXElementStringValue(akkpbadat, "akkpbnev");
                    ujakkpb.akkpbmegj = strproc.GetXElementStringValue(akkpbadat, "akkpbmegj");
                    _wkdc.akkpb.Add(ujakkpb);
                }

                var fokonyvielemek = fej.Element("fokonyvielemek");
                var fokonyvitetelek = fokonyvielemek.Elements("fokonyvielem").Select(id =>id);
                foreach (var tetel in fokonyvitetelek)
                {
                    // Each fokonyvielem becomes a kontirsav wrapped in an ff object, which the fe
                    // breakdown objects below point back to.
                    naplodataprovider.ff c_m = new ff();
                    c_m.kadat = new kontirsav();
                    c_m.kadat.afabais = "0";
                    // The all-zero date text marks an absent date and leaves afadat unset.
                    if ( strproc.GetXElementStringValue(tetel, "datum") != "00000000")  c_m.kadat.afadat = Convert.ToDateTime(strproc.GetXElementStringValue(tetel, "datum"));
                    // This overload resolves the VAT type from the afaossze list, using the source
                    // id and the period year.
                    c_m.kadat.afatipid = Afaosszerendelesbenkeres(afaossze,Convert.ToInt32(strproc.GetXElementStringValue(tetel, "afatipid")??"0"),konyvelesiev);
                    c_m.kadat.arfolyam =0;
                    c_m.kadat.bankid = 0;
                    c_m.kadat.bizonylatid = 0;
                    c_m.kadat.devafa = 0;
                    c_m.kadat.devarf = "1";
                    c_m.kadat.devertek = 0;
                    c_m.kadat.devnetto = 0;
                    c_m.kadat.devrovnev = "";
                    c_m.kadat.fiokkod = 1;
                    c_m.kadat.idoszak_azonosito=idoszakid;
                    c_m.kadat.kerekit = 0;
                    c_m.kadat.kipontoz = 0;
                    
                    // konyvtip defaults to 21. For months 1 to 12, a cash account on either side
                    // keeps 21 and a bank account on either side gives 22. The bank check runs
                    // second, so it wins when both match.
                    short konyvtip_id = 21;
                    int ho = Convert.ToInt32(strproc.GetXElementStringValue(tetel, "honap")??"0");
                    int nap = Convert.ToInt32(strproc.GetXElementStringValue(tetel, "honapnap") ?? "0");
                    string kovetelesell = strproc.GetXElementStringValue(tetel, "kovetelesell");
                    string tartozikell = strproc.GetXElementStringValue(tetel, "tartozikell");
                    
                    if ((ho >= 1) && (ho <= 12))
                    {
                        if (strproc.Penztarvagybank_e(kovetelesell, "PENZTAR", 0, ujidoszak.hpparam) || 
                            strproc.Penztarvagybank_e(tartozikell, "PENZTAR", 0, ujidoszak.hpparam))
                            konyvtip_id = 21;
                        if (strproc.Penztarvagybank_e(kovetelesell, "BANK", 0, ujidoszak.hpparam) || 
                            strproc.Penztarvagybank_e(tartozikell, "BANK", 0, ujidoszak.hpparam))
                            konyvtip_id = 22;
                    }
                    
                    // Month values outside 1 to 12 mark special entries: 0 gives type 28 dated 1
                    // January, while 13 gives 26 and 14 gives 27, both dated 31 December. For
                    // example, honap 13 with honapnap 5 is stored as type 26 on 31 December of ev.
                    // Any other month keeps type 21 and then throws when s05 is built, as does a
                    // day that is invalid for its month.
                    if (ho == 0)
                    {
                        konyvtip_id = 28;
                        ho = 1;
                        nap = 1;
                    }
                    
                    if (ho == 13)
                    {
                        konyvtip_id = 26;
                        ho = 12;
                        nap = 31;
                    }
                    if (ho == 14)
                    {
                        konyvtip_id = 27;
                        ho = 12;
                        nap = 31;
                    }

                    c_m.kadat.konyvtip = konyvtip_id;
                    // Every imported entry is recorded under the current user, with the import
                    // time as rogzdat.
                    c_m.kadat.kruserid = prgvar.Aktuseradat.kruserid;
                    c_m.kadat.partnerid = Convert.ToInt32(strproc.GetXElementStringValue(tetel, "partner")??"0");
                    c_m.kadat.pbiz = strproc.GetXElementStringValue(tetel, "szallszam");
                    c_m.kadat.rogzdat = DateTime.Now;
                    c_m.kadat.s05 = new DateTime(konyvelesiev, ho, nap);
                    c_m.kadat.s20 = "0";
                    c_m.kadat.s25 = kovetelesell;
                    c_m.kadat.s27 = tartozikell;
                    c_m.kadat.s30 = strproc.GetXElementStringValue(tetel, "tartozik");
                    
                    // s20 becomes "1" when the tartozik account exists in this period's
                    // szamlatukornaplo with tartorkov set. It stays "0" when the account is not
                    // found.
                    szamlatukornaplo miutan = EgySzamlatukoradatKiolvas(_wkdc, idoszakid,c_m.kadat.s30);
                    if (miutan != null) c_m.kadat.s20 = miutan.tartorkov == 0 ? "0" : "1";
                    
                    
                    // The ate and eloirataz codes are stored upper-cased, while null or empty
                    // values are kept as read.
                    c_m.kadat.s35 = strproc.GetXElementStringValue(tetel, "ate");
                    if (!string.IsNullOrEmpty(c_m.kadat.s35))
                        c_m.kadat.s35 = c_m.kadat.s35.ToUpper();
                    
                    c_m.kadat.s40 = strproc.GetXElementStringValue(tetel, "eloirataz");
                    if (!string.IsNullOrEmpty(c_m.kadat.s40))
                        c_m.kadat.s40 = c_m.kadat.s40.ToUpper();
                    
                    c_m.kadat.s45 = strproc.GetXElementStringValue(tetel, "szoveg");
                    c_m.kadat.s50 = strproc.GetXElementStringValue(tetel, "devnem");
                    c_m.kadat.s55 = Convert.ToDecimal(strproc.GetXElementStringValue(tetel, "ane")??"0");
                    c_m.kadat.s60 = Convert.ToDecimal(strproc.GetXElementStringValue(tetel, "bevet")??"0");
                    c_m.kadat.s65 = Convert.ToDecimal(strproc.GetXElementStringValue(tetel, "avet")??"0");
                    c_m.kadat.s70 = Convert.ToDecimal(strproc.GetXElementStringValue(tetel, "bavet")??"0");
                    // Entries are imported as real (valos 1), non-final (vegleges 0) rows with
                    // sorazonosito 0.
                    c_m.kadat.sorazonosito = 0;
                    c_m.kadat.valos = 1;
                    c_m.kadat.vegleges = 0;
                    // The entry is stored before its breakdowns, which copy kadat.kulcs from it
                    // afterwards.
                    KontirsavUjmodi(_wkdc,c_m.kadat, 0);

                    var felbontasok = tetel.Elements("felbontasrekord").Select(pr =>pr);
                    foreach (var felbontas in felbontasok)
                    {
                        naplodataprovider.fe f_y = new fe();
                        f_y.ccm = c_m;
                        // A breakdown record with an empty felbontas name is skipped.
                        f_y.mt02 = strproc.GetXElementStringValue(felbontas, "felbontas") ?? string.Empty;
                        if (!string.IsNullOrEmpty(f_y.mt02))
                        {
                            naplodataprovider.fg f_n = new fg();
                            f_n.ccn = f_y;
                            f_n.fadat = new felbontashp();
                            f_n.fadat.bizonylatid = 0;
                            f_n.fadat.f_ertek = Convert.ToDecimal(strproc.GetXElementStringValue(felbontas, "ertek")??"0");
                            f_n.fadat.f_ertekvaluta = 0;
                            f_n.fadat.kh_kod = 0;
                            f_n.fadat.kulcs = f_n.ccn.ccm.kadat.kulcs;
                            f_n.fadat.kv_kod = 0;
                            // Resolves the breakdown type by name among types with fbonttip 0.
                            // With no match the result is 0, and the next check skips the record.
                            f_n.fadat.m01 = Convert.ToInt32(_wkdc.felbonttipkhp.Where(v1 => (v1.fbontnev == f_n.ccn.mt02)&&((int)v1.fbonttip==0)).Select(v2 => v2.felbonttipid).FirstOrDefault());
                            if (!((f_n.fadat.m01 == null) || (f_n.fadat.m01 == 0)))
                            {
                                // Only one row is added per entry key and breakdown type. If a row
                                // with the same kulcs and m01 and with zero kh_kod and kv_kod
                                // already exists, this record is dropped, so a repeated name
                                // within one entry keeps the first value that was saved.
                                var f_i = _wkdc.felbontashp.Where(v3 => (v3.kulcs == f_n.ccn.ccm.kadat.kulcs) && (v3.kh_kod == 0) && (v3.kv_kod == 0) && (v3.m01 == f_n.fadat.m01)).FirstOrDefault();
                                if (f_i == null)
                                {
                                    // Each breakdown is saved on its own. If saving fails, the row
                                    // is detached so that it does not stay pending and fail again
                                    // on the next SaveChanges call.
                                    try
                                    {
                                        _wkdc.felbontashp.Add(f_n.fadat);
                                        _wkdc.SaveChanges();
                                    }
catch { _wkdc.Entry(f_n.fadat).State = EntityState.Detached; }
                                }
                            }
                        }
                    }
               }
            }
            
            // Opening entries sit directly under konyvelesek, not under a period, and are read
            // once after all periods. Each becomes a plain kontirsav with no breakdown records.
            var una = konyvelesek.Element("nyitokonyvseg");
            var una1 = una.Elements("nyitottkonyvseg").Select(uj =>uj);
            foreach (var unas in una1)
            {
                kontirsav c_m = new kontirsav();
                c_m.afabais = "0";
                if (strproc.GetXElementStringValue(unas,"datum") != "00000000") c_m.afadat = Convert.ToDateTime(strproc.GetXElementStringValue(unas,"datum"));
                // The year for the VAT type lookup comes from afadat; with no date, from the
                // period, as for the entries above.
                c_m.afatipid = Afaosszerendelesbenkeres(afaossze,Convert.ToInt32(strproc.GetXElementStringValue(unas, "afatipid")??"0"),Convert.ToDateTime(c_m.afadat ?? _wkdc.idoszak.Find(idoszakid).idoszak_kezdete).Year);
                c_m.arfolyam = 0;
                c_m.bankid = 0;
                c_m.bizonylatid = 0;
                c_m.devafa = 0;
                c_m.devarf = "1";
                c_m.devertek = 0;
                c_m.devnetto = 0;
                c_m.devrovnev = "";
                c_m.fiokkod = 1;
                c_m.idoszak_azonosito=idoszakid;
                c_m.kerekit = 0;
                c_m.kipontoz = 0;
                // Type 23 is used only for the exact text "Aktív"; anything else, including a
                // missing value, gives 24.
                c_m.konyvtip = strproc.GetXElementStringValue(unas,"aktivpas") == "Aktív" ? (short)23 : (short)24;
                c_m.kruserid = prgvar.Aktuseradat.kruserid;
                c_m.partnerid = Convert.ToInt32(strproc.GetXElementStringValue(unas,"partner")??"0");
                c_m.rogzdat = DateTime.Now;
                // s05 is left unset when the date is absent, unlike ledger entries, which always
                // get a date built from month and day.
                if (strproc.GetXElementStringValue(unas,"datum") != "00000000") c_m.s05 =Convert.ToDateTime(strproc.GetXElementStringValue(unas,"datum")) ;
                c_m.s20 = "0";
                // Only the tartozik side is filled; s27 is not set for opening entries.
                c_m.s25 = strproc.GetXElementStringValue(unas,"tartozikell");
                c_m.s30 = strproc.GetXElementStringValue(unas,"tartozik"); 
                szamlatukornaplo miutan =EgySzamlatukoradatKiolvas(_wkdc,idoszakid, c_m.s30);
                if (miutan != null) c_m.s20 = miutan.tartorkov == 0 ? "0" : "1";
                c_m.s35 = strproc.GetXElementStringValue(unas,"ate");
                if (!string.IsNullOrEmpty(c_m.s35))
                    c_m.s35 = c_m.s35.ToUpper();
                c_m.s45 = strproc.GetXElementStringValue(unas,"szoveg");
                c_m.s55 = Convert.ToDecimal(strproc.GetXElementStringValue(unas,"ane")??"0");
                c_m.s60 = Convert.ToDecimal(strproc.GetXElementStringValue(unas,"bevet")??"0");
                // When an account is present, the gross amount s60 is split by the percentage s55,
                // with arf = 100 / (100 + s55). For s55 = 27 and s60 = 1270, arf = 100/127, s65 =
                // mker(1000, 0) and s70 = 1270 minus s65. With s55 zero or absent, arf is 1 and
                // s65 = mker(s60, 0). Without an account both parts are zero.
                if (!string.IsNullOrEmpty(c_m.s30))
                {
                    decimal szaz;
                    decimal arf;
                    
                    szaz = (c_m.s55 ?? 0);
                    arf = 1 - (szaz / (100 + szaz));
                    c_m.s65 = strproc.mker(c_m.s60 * arf, 0);
                    c_m.s70 = c_m.s60 - c_m.s65;
                }
                else
                {
                    c_m.s70 = 0;
                    c_m.s65 = 0;
                }
                
                // An absent due date ("00000000") leaves s85 unset, as for datum above.
                if (strproc.GetXElementStringValue(unas,"esedekes") != "00000000") c_m.s85 = Convert.ToDateTime(strproc.GetXElementStringValue(unas,"esedekes"));
                

                c_m.sorazonosito = 0;
                c_m.valos = 1;
                c_m.vegleges = 0;
                // Opening entries are stored through the same KontirsavUjmodi call and 0 argument
                // as the ledger entries, under the last period's id.
                KontirsavUjmodi(_wkdc,c_m, 0);
            }
        }
    }
}
