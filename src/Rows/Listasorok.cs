using System;

namespace naplodotnet
{
    /// <summary>
    /// One row of the VAT analysis lists (afaanallista, afaanallistacsv and the summary CSVs).
    /// Filled by SqlQuery from afaanallistasqlosszeallit, so the names follow its column names.
    /// </summary>
    public class afaanalclass
    {
        public string adosz { get; set; }
        public string af { get; set; }
        public DateTime afadat { get; set; }
        public string afagyujt { get; set; }
        public int afatipid { get; set; }
        public decimal alap { get; set; }
        public int elojel { get; set; }
        public string euadosz { get; set; }
        public string euafa { get; set; }
        public string halaszemail { get; set; }
        public string halasztid { get; set; }
        public string hsznev { get; set; }
        public string hterulet { get; set; }
        public string jelkod { get; set; }
        public string kifi5 { get; set; }
        public short konyvtip { get; set; }
        public string megnev { get; set; }
        public string nev { get; set; }
        public string nkk { get; set; }
        public string s35 { get; set; }
        public string s40 { get; set; }
        public string s45 { get; set; }
        public decimal s55 { get; set; }
        public decimal s65 { get; set; }
        public decimal s68 { get; set; }
        public decimal s70 { get; set; }
        public string taj { get; set; }
        public DateTime teljdat { get; set; }
        public int tip { get; set; }
        public int valap { get; set; }
    }

    /// <summary>
    /// One row of the sales VAT analysis (vsafaanallista); the query groups by KozpontNeve and
    /// kozpontid. The amounts may be NULL, so they are nullable.
    /// </summary>
    public class vsafaanalclass
    {
        public string JogcKod { get; set; }
        public string KozpontKod { get; set; }
        public string KozpontNeve { get; set; }
        public string Num { get; set; }
        public string Szamlafajta { get; set; }
        public string VevAdoszam { get; set; }
        public string VevSzem { get; set; }
        public string VevSzemlSorsz { get; set; }
        public string adosz { get; set; }
        public decimal? afa { get; set; }
        public DateTime afadat { get; set; }
        public string afafokonyv { get; set; }
        public string afagyujt { get; set; }
        public decimal? alap { get; set; }
        public string azonosito { get; set; }
        public string bonszam { get; set; }
        public decimal? brutto { get; set; }
        public DateTime datum { get; set; }
        public int elojel { get; set; }
        public string euadosz { get; set; }
        public short konyvtip { get; set; }
        public string kozpVezH { get; set; }
        public int? kozpontid { get; set; }
        public string kozponttipkod { get; set; }
        public decimal? netto { get; set; }
        public decimal? nettoarsum { get; set; }
        public string nev { get; set; }
        public string nevezo { get; set; }
        public int partnerid { get; set; }
        public string s35 { get; set; }
        public string s45 { get; set; }
        public decimal? s55 { get; set; }
        public decimal? s70 { get; set; }
        public string stsz { get; set; }
        public decimal? szorzo { get; set; }
        public string tipus { get; set; }
        public string vafa { get; set; }
        public int valap { get; set; }
        public string vevnev { get; set; }
        public string vevneve { get; set; }
    }

    /// <summary>
    /// One document line of the partner account lists (folyoszamlalista, the open-items
    /// statements of naplodatamodell and the item analysis of .szallanallista), filled by SqlQuery or by the
    /// stored procedures through ExecuteStoreQuery.
    /// </summary>
    public class Folyoszamlalistaclass
    {
        public string aa { get; set; }
        public string afakod { get; set; }
        public decimal ar { get; set; }
        public decimal? arfolyam { get; set; }
        public string azon { get; set; }
        public DateTime? bdat { get; set; }
        public int bizszam { get; set; }
        public string bk { get; set; }
        public string bonyolsz { get; set; }
        public decimal br { get; set; }
        public string bsz { get; set; }
        public string btip { get; set; }
        public string cikkid { get; set; }
        public int csid { get; set; }
        public string csoport { get; set; }
        public string e2 { get; set; }
        public int elojel { get; set; }
        public DateTime? eskelt { get; set; }
        public decimal esszeg { get; set; }
        public decimal et { get; set; }
        public decimal eurosszeg { get; set; }
        public string fizmodok { get; set; }
        public string fizmodsz { get; set; }
        public int fokonyv { get; set; }
        public string folyoszamla { get; set; }
        public int fotip { get; set; }
        public string hv { get; set; }
        public string k2 { get; set; }
        public string k22 { get; set; }
        public string k3 { get; set; }
        public DateTime? kdat { get; set; }
        public string keltsor { get; set; }
        public string konyveles { get; set; }
        public short konyvtip { get; set; }
        public string kper { get; set; }
        public string kulfoldi { get; set; }
        public string megjegyzes { get; set; }
        public decimal nb { get; set; }
        public string ne { get; set; }
        public string neve { get; set; }
        public string nevtol { get; set; }
        public string np { get; set; }
        public string o5 { get; set; }
        public string oszior { get; set; }
        public int partnerid { get; set; }
        public string r4nev { get; set; }
        public string r5nev { get; set; }
        public string rback { get; set; }
        public string rmnev { get; set; }
        public string rnev { get; set; }
        public string rv { get; set; }
        public DateTime? s05 { get; set; }
        public string s35 { get; set; }
        public string s45 { get; set; }
        public decimal? s55 { get; set; }
        public string sor { get; set; }
        public int sorszam { get; set; }
        public string sssztol { get; set; }
        public int ssz { get; set; }
        public string st { get; set; }
        public string stor { get; set; }
        public int stype { get; set; }
        public string stype2 { get; set; }
        public int sz { get; set; }
        public DateTime? szbe { get; set; }
        public string szver { get; set; }
        public string teljescikkszam { get; set; }
        public string téma { get; set; }
        public int tip { get; set; }
        public string tipus { get; set; }
        public DateTime? tltes { get; set; }
        public string v3 { get; set; }
        public string valutanem { get; set; }

        // Filled in by the item listing of folyoszamlalista (.folyoszamla) for printing, not by the query.
        public int b200 { get; set; }
        public string DATB { get; set; }
        public string DATS { get; set; }
        public string dats { get; set; }
        public string elmnyszerj { get; set; }
        public string NetBeveteles { get; set; }
        public string NetKia { get; set; }
        public decimal nk { get; set; }
        public string nevtol_c1 { get; set; }
        public string nevtol_c2 { get; set; }
        public string nevtol_c3 { get; set; }
        public string nevtol_c4 { get; set; }
        public string nevtol_c5 { get; set; }
        public string nevtol_c6 { get; set; }
        public string nevtol_c7 { get; set; }
        public string nevtol_c8 { get; set; }
        public string nevtol_iranyitoszam { get; set; }
        public string nevtol_irszam { get; set; }
        public string nevtol_neve { get; set; }
        public string tenyleges_cikkszam { get; set; }
        public string upper_bizonylat { get; set; }
    }

    /// <summary>
    /// One posting of the work-number lists (munkaszamlista): t/k are the debit and credit
    /// accounts, ts/kt their totalling accounts, m/h/v the work number, cost centre and cost
    /// bearer group codes.
    /// </summary>
    public class munkaszamlistaclass
    {
        public int azon { get; set; }
        public string azonosito { get; set; }
        public int brsz { get; set; }
        public string bsz { get; set; }
        public int encyc_hcsoportkod { get; set; }
        public int encyc_mcsoportkod { get; set; }
        public int encyc_vcsoportkod { get; set; }
        public decimal? ertek { get; set; }
        public decimal? ertekt { get; set; }
        public int foszln { get; set; }
        public int h { get; set; }
        public string k { get; set; }
        public decimal kdevosszeg { get; set; }
        public int? khkod { get; set; }
        public string khleiras { get; set; }
        public string khnev { get; set; }
        public string kombinaciosmezo { get; set; }
        public decimal kovetel_osszeg { get; set; }
        public string kt { get; set; }
        public string kvkod { get; set; }
        public string kvleiras { get; set; }
        public string kvnev { get; set; }
        public int m { get; set; }
        public string mleiras { get; set; }
        public string mnev { get; set; }
        public string mtipsnev { get; set; }
        public string nap_megnevezes { get; set; }
        public int partnerid { get; set; }
        public string potlodosszeg { get; set; }
        public string potlodosszegview { get; set; }
        public DateTime? s05 { get; set; }
        public string s45 { get; set; }
        public string s50 { get; set; }
        public string szamla_kelte { get; set; }
        public string szamlaszamnev { get; set; }
        public string t { get; set; }
        public decimal tartoz_osszeg { get; set; }
        public decimal tdevosszeg { get; set; }
        public string ts { get; set; }
        public int v { get; set; }
        public int vszln { get; set; }
    }

    /// <summary>
    /// One posting of the cash and bank analysis lists (pbanallista, gazdasági esemény lista).
    /// T and K are the debit and credit accounts, ncs the kind of movement (1..4).
    /// </summary>
    public class pbanalclass
    {
        public int ID { get; set; }
        public string K { get; set; }
        public string T { get; set; }
        public string adoszam { get; set; }
        public string afakod { get; set; }
        public DateTime? bizonylatkelte { get; set; }
        public string bizonylatszam { get; set; }
        public string cim { get; set; }
        public DateTime? datum { get; set; }
        public decimal elolegteljesiteskht { get; set; }
        public string er { get; set; }
        public decimal? ertek { get; set; }
        public decimal? erteksuly { get; set; }
        public string kateg { get; set; }
        public decimal? ktsuly { get; set; }
        public string megnev { get; set; }
        public int ncs { get; set; }
        public string partnernev { get; set; }
        public string pbiz { get; set; }
        public DateTime? s05 { get; set; }
        public string s35 { get; set; }
        public string s40 { get; set; }
        public string s45 { get; set; }
        public decimal? tarweight { get; set; }
    }

    /// <summary>
    /// One line of the posting statistics (kontirstatcsv). The partner, account number and
    /// value columns come in four levels (no suffix, 1, 2, 3); the value columns end in e for the
    /// opening balance and k for the period movements.
    /// </summary>
    public class Kontirosszesitoclass
    {
        public string foszamla { get; set; }
        public string foszamlapelnev { get; set; }
        public string kat4 { get; set; }
        public string mezoique0e { get; set; }
        public string mezoique0k { get; set; }
        public string mezoique1e { get; set; }
        public string mezoique1k { get; set; }
        public string mezoique2e { get; set; }
        public string mezoique2k { get; set; }
        public string mezoique3e { get; set; }
        public string mezoique3k { get; set; }
        public string partner { get; set; }
        public string partner1 { get; set; }
        public string partner2 { get; set; }
        public string partner3 { get; set; }
        public string szamlaszam { get; set; }
        public string szamlaszam1 { get; set; }
        public string szamlaszam2 { get; set; }
        public string szamlaszam3 { get; set; }
    }

    /// <summary>
    /// One line of the invoice replacement list; bizszam -1 marks the opening line.
    /// </summary>
    public class szamlapotlolistaclass
    {
        public int bizszam { get; set; }
        public string konyveles { get; set; }
        public string téma { get; set; }
    }

    /// <summary>
    /// One account of the shadow (arnyék) trial balance built in .munkaszamlista1: f00 the state mark, f01 the
    /// account number, f02 its name, with debit, credit and balance.
    /// </summary>
    public class arnyekossz
    {
        public decimal egyenleg { get; set; }
        public string f00 { get; set; }
        public string f01 { get; set; }
        public string f02 { get; set; }
        public short? hasznalt { get; set; }
        public string idegen { get; set; }
        public decimal kovetel { get; set; }
        public decimal tartozik { get; set; }
    }
}

namespace SpeziLista
{
    /// <summary>
    /// Debit and credit total of one account on the work-number account cards. Both start at 0,
    /// so adding a posting's value works on a fresh entry.
    /// </summary>
    public class Kartonclass
    {
        public string szamla { get; set; }
        public decimal? tartozik { get; set; } = 0;
        public decimal? kovetel { get; set; } = 0;
    }
}
