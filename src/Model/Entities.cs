using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

// The tables of kontirdataEntities, one class a table, each with the columns the program reads and
// writes. Keys the program assigns itself are marked DatabaseGeneratedOption.None; a lone int key
// without it is an identity column whose value EF reads back after SaveChanges.
namespace naplodotnet
{
    /// <summary>ÁFA kulcs (rate with validity start).</summary>
    public class afatip
    {
        [Key] public int afatipid { get; set; }
        public decimal afa { get; set; }
        public string afabiznev { get; set; }
        public string afatetnev { get; set; }
        public int afatipusid { get; set; }
        public DateTime ervkezd { get; set; }
        public short? hasznalt { get; set; }
        public DateTime? modidate { get; set; }
        /// <summary>Years of validity (a missing bound is open) and the rate as text (e.g. "27,00").</summary>
        public DateTime? akttol { get; set; }
        public DateTime? aktig { get; set; }
        public string afakulcs { get; set; }
    }

    /// <summary>ÁFA típus (group of rates).</summary>
    public class afatipusok
    {
        [Key] public int afatipusid { get; set; }
        public string afatipus_nev { get; set; }
        public short? hasznalt { get; set; }
    }

    /// <summary>Analitika / pénzforgalmi kód of one period and type.</summary>
    public class akkpb
    {
        [Key, Column(Order = 0)] public short idoszak_azonosito { get; set; }
        [Key, Column(Order = 1)] public short tipus { get; set; }
        [Key, Column(Order = 2)] public string akkpbid { get; set; }
        public string akkpbmegnevezes { get; set; }
        public string akkfksz { get; set; }
        public string akkpbafa { get; set; }
        public string akkpbell { get; set; }
        public string akkpbkjell { get; set; }
        public string akkpbmegj { get; set; }
        public string gyujto_kod { get; set; }
        // The site list (Alaplista) reads these off the rows of its query: the code's name and
        // number, its site and institute, the upper limit, free places and their percentage, and
        // (for rows with free places) the second line's name, id, site and institute.
        public string nevu { get; set; }
        public int? azonosito { get; set; }
        public string telephely { get; set; }
        public string telephelynev { get; set; }
        public short? intezetkod { get; set; }
        public string intezetcikk { get; set; }
        public string intezet { get; set; }
        public int? felso { get; set; }
        public int? szabad { get; set; }
        public decimal? szazalek { get; set; }
        public string neve { get; set; }
        public string azon { get; set; }
        public string telkod { get; set; }
        public string telnev { get; set; }
        public short? intkod { get; set; }
        public string intcikk { get; set; }
        public string intnev { get; set; }
    }

    /// <summary>Row of an ÁFA return form (order, rates, collector codes).</summary>
    public class apeh_ael
    {
        [Key] public int azon { get; set; }
        public string nyomtip_azon { get; set; }
        public string afakulcsok { get; set; }
        public short ertekesit { get; set; }
        public string gyujtokodok { get; set; }
        public string megnevezes { get; set; }
        public short nemkellafa { get; set; }
        public short sorfajta { get; set; }
        public decimal sorrend { get; set; }
        /// <summary>The line's fill settings (parameters, see strproc.CellaKitoltesKeszit).</summary>
        public string CELAT { get; set; }
        /// <summary>The line's code (a site's cegkod) and kind ("100" site with ledger values, "300").</summary>
        public string ROVATAZON { get; set; }
        public string ROVATTIPUSA { get; set; }
        public string megjegyzes { get; set; }
    }

    /// <summary>ÁFA gyűjtőkód.</summary>
    public class apeh_agy
    {
        [Key] public string gyujto_kod { get; set; }
        public string megnevezes { get; set; }
    }

    /// <summary>Variable of the return forms: where its value comes from and how it is written.</summary>
    public class apeh_apv
    {
        [Key] public string valt_nev { get; set; }
        public string valt_formatum { get; set; }
        public string valt_hint { get; set; }
        public int? valt_hossz { get; set; }
        public string valt_label { get; set; }
        public string valt_mezo { get; set; }
        public int? valt_mezobol { get; set; }
        public int? valt_sorrend { get; set; }
        public string valt_tabla { get; set; }
        public string valt_tipus { get; set; }
    }

    /// <summary>Import VAT decision of a posting row (kulcs = the row's kulcs).</summary>
    public class apeh_ias
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)] public int kulcs { get; set; }
        public string bef_bizszam { get; set; }
        public decimal? fizetendo_ado { get; set; }
        public decimal? fizetett_ado { get; set; }
        public DateTime? hatarozat_datum { get; set; }
        public string hatarozat_szam { get; set; }
        public DateTime? megfiz_dat { get; set; }
    }

    /// <summary>The same as apeh_ias for the recorder's rows (kontirsavr).</summary>
    public class apeh_iasr
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)] public int kulcs { get; set; }
        public string bef_bizszam { get; set; }
        public decimal? fizetendo_ado { get; set; }
        public decimal? fizetett_ado { get; set; }
        public DateTime? hatarozat_datum { get; set; }
        public string hatarozat_szam { get; set; }
        public DateTime? megfiz_dat { get; set; }
    }

    /// <summary>Field of a return form (code, place, formula).</summary>
    public class apeh_nyo
    {
        [Key, Column(Order = 0)] public string nyomtip_azon { get; set; }
        [Key, Column(Order = 1)] public string kod { get; set; }
        public string adattip { get; set; }
        public string adoazon { get; set; }
        public short dinamikus { get; set; }
        public string eazon { get; set; }
        public string feltetel { get; set; }
        public string ig { get; set; }
        public short? kellnullas { get; set; }
        public string keplet { get; set; }
        public string lap { get; set; }
        public short? max_hossz { get; set; }
        public short? nemhaszn1 { get; set; }
        public short? nemhaszn2 { get; set; }
        public short? nemhaszn3 { get; set; }
        public short? nemhaszn4 { get; set; }
        public short? nemhaszn5 { get; set; }
        public short? nemhaszn6 { get; set; }
        public short? oszlop { get; set; }
        public short? sor { get; set; }
        public string tol { get; set; }
    }

    /// <summary>Return form type.</summary>
    public class apeh_nyt
    {
        [Key] public string nyomtip_azon { get; set; }
        public short hasznalt { get; set; }
        public string megnev { get; set; }
        public DateTime? nyomtip_friss { get; set; }
        public short? tablazat { get; set; }
    }

    /// <summary>Exchange rate of a currency at a bank on a day.</summary>
    public class arfolyam
    {
        [Key, Column(Order = 0)] public int bankid { get; set; }
        [Key, Column(Order = 1)] public string devrovnev { get; set; }
        [Key, Column(Order = 2)] public DateTime devdat { get; set; }
        public decimal deverte { get; set; }
        public decimal devertk { get; set; }
        public decimal devertv { get; set; }
        public decimal deverteure { get; set; }
        public decimal deverteurk { get; set; }
        public decimal deverteurv { get; set; }
    }

    public class bank
    {
        [Key] public int bankid { get; set; }
        public string banknev { get; set; }
        public string rnev { get; set; }
        public short? hasznalt { get; set; }
    }

    /// <summary>Currency (devrovnev is its short name, e.g. EUR).</summary>
    public class devizatip
    {
        [Key] public string devrovnev { get; set; }
        public string devnev { get; set; }
        public short? hasznalt { get; set; }
    }

    /// <summary>Link of a document to a category.</summary>
    public class dockat
    {
        [Key, Column(Order = 0)] public int dokid { get; set; }
        [Key, Column(Order = 1)] public int kategoriaid { get; set; }
    }

    /// <summary>Stored document (file named by dokguid in the company's document folder).</summary>
    public class dokumentumok
    {
        [Key] public int dokid { get; set; }
        public int? biztipid { get; set; }
        public int? bszam { get; set; }
        public short? ev { get; set; }
        public Guid? dokguid { get; set; }
        public string doknev { get; set; }
        public string dokmegjegyzes { get; set; }
        public int? partnerid { get; set; }
    }

    /// <summary>Breakdown (cost centre/bearer, job number) of a posted row.</summary>
    public class felbontas_kont
    {
        [Key] public int f_id { get; set; }
        public int kulcs { get; set; }
        public int? bizonylatid { get; set; }
        public decimal? f_ertek { get; set; }
        public decimal? f_ertekvaluta { get; set; }
        public decimal? f_szazalek { get; set; }
        public int? kh_kod { get; set; }
        public int? kv_kod { get; set; }
        public int? m01 { get; set; }
    }

    /// <summary>Breakdown of a row of kontirsavhp.</summary>
    public class felbontashp
    {
        [Key] public int f_id { get; set; }
        public int kulcs { get; set; }
        public int? bizonylatid { get; set; }
        public decimal? f_ertek { get; set; }
        public decimal? f_ertekvaluta { get; set; }
        public decimal? f_szazalek { get; set; }
        public int? kh_kod { get; set; }
        public int? kv_kod { get; set; }
        public int? m01 { get; set; }
    }

    /// <summary>Breakdown of a recorder's row (kontirsavr).</summary>
    public class felbontasr
    {
        [Key] public int f_id { get; set; }
        public int kulcs { get; set; }
        public decimal? f_ertek { get; set; }
        public decimal? f_ertekvaluta { get; set; }
        public decimal? f_szazalek { get; set; }
        public int? kh_kod { get; set; }
        public int? kv_kod { get; set; }
        public int? m01 { get; set; }
    }

    /// <summary>Breakdown kind (fbonttip 0 job number, 1 cost centre, 2 cost bearer).</summary>
    public class felbonttipkhp
    {
        [Key] public int felbonttipid { get; set; }
        public short fbonttip { get; set; }
        public string fbontnev { get; set; }
        public string fbontleiras { get; set; }
        public short? felbaktiv { get; set; }
    }

    /// <summary>Payment reminder sent for a document.</summary>
    public class fizfelsz
    {
        [Key] public int fizfelszid { get; set; }
        public int? biztipid { get; set; }
        public int? bszam { get; set; }
        public short? ev { get; set; }
        public DateTime? fizfelsz_dat { get; set; }
    }

    /// <summary>Accounting period.</summary>
    public class idoszak
    {
        [Key] public short idoszak_azonosito { get; set; }
        public string idoszak_nev { get; set; }
        public DateTime? idoszak_kezdete { get; set; }
        public DateTime? idoszak_vege { get; set; }
        public string hpparam { get; set; }
        public short? hasznalt { get; set; }
    }

    /// <summary>Document category (kategoria_szulo is the parent, 0 at the top).</summary>
    public class kategoria
    {
        [Key] public int kategoriaid { get; set; }
        public string kategorianev { get; set; }
        public int kategoria_szulo { get; set; }
    }

    /// <summary>Excel export template header.</summary>
    public class kexfej
    {
        [Key] public int kexfejid { get; set; }
        public string kexfejkod { get; set; }
        public string megnevezes { get; set; }
        public int? exc_ev { get; set; }
        public string exc_sablonnev { get; set; }
        public DateTime? exc_verzio { get; set; }
    }

    /// <summary>Cell (range) of an Excel export template.</summary>
    public class kexsor
    {
        [Key] public int range_id { get; set; }
        public int kexfejid { get; set; }
        public int? munkafuzet_id { get; set; }
        public string range_name { get; set; }
        public string range_type { get; set; }
        public string range_keplet { get; set; }
        public int? range_col1 { get; set; }
        public int? range_col2 { get; set; }
        public int? range_row1 { get; set; }
        public int? range_row2 { get; set; }
        public short? range_din { get; set; }
    }

    /// <summary>Posted row (kontír sor).</summary>
    public class kontirsav : kontirsavalap { }

    /// <summary>Row of the recorder (rögzítő), before posting.</summary>
    public class kontirsavr : kontirsavalap { }

    /// <summary>Row of the opening/closing (hp) postings.</summary>
    public class kontirsavhp : kontirsavalap { }

    /// <summary>
    /// The columns the three posting tables share. Not an entity itself (the model ignores it), so
    /// each table maps its own class with these properties.
    /// </summary>
    public abstract class kontirsavalap
    {
        [Key] public int kulcs { get; set; }
        public short idoszak_azonosito { get; set; }
        public short? konyvtip { get; set; }
        public int? fiokkod { get; set; }
        public int? programkod { get; set; }
        public int? sorazonosito { get; set; }
        public DateTime? s05 { get; set; }
        public string s20 { get; set; }
        public string s25 { get; set; }
        public string s27 { get; set; }
        public string s30 { get; set; }
        public string s35 { get; set; }
        public string s40 { get; set; }
        public string s45 { get; set; }
        public string s50 { get; set; }
        public decimal? s55 { get; set; }
        public int? afatipid { get; set; }
        public decimal? s60 { get; set; }
        public decimal? s65 { get; set; }
        public decimal? s70 { get; set; }
        public int? partnerid { get; set; }
        public DateTime? s85 { get; set; }
        public string s90 { get; set; }
        public string s95 { get; set; }
        public decimal? devertek { get; set; }
        public string devrovnev { get; set; }
        public decimal? kerekit { get; set; }
        public DateTime? afadat { get; set; }
        public decimal? arfolyam { get; set; }
        public string devarf { get; set; }
        public int? bankid { get; set; }
        public DateTime? fdat { get; set; }
        public string pbiz { get; set; }
        public string afabais { get; set; }
        public string hivjell { get; set; }
        public short? valos { get; set; }
        public int? kruserid { get; set; }
        public int? sorszam { get; set; }
        public short? kipontoz { get; set; }
        public int bizonylatid { get; set; }
        public short? vegleges { get; set; }
        public DateTime? rogzdat { get; set; }
        public string afagyujt { get; set; }
        public decimal? devafa { get; set; }
        public decimal? devnetto { get; set; }
    }

    /// <summary>Company settings (one row; profile holds the parameters).</summary>
    public class krceg
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)] public int krcegid { get; set; }
        public string profile { get; set; }
    }

    /// <summary>Right of a user group.</summary>
    public class krgrjog
    {
        [Key, Column(Order = 0)] public int krusergroupid { get; set; }
        [Key, Column(Order = 1)] public short jog { get; set; }
    }

    /// <summary>User.</summary>
    public class kruser
    {
        [Key] public int kruserid { get; set; }
        public string accnev { get; set; }
        public string jelszo { get; set; }
        public string krusernev { get; set; }
        public int krusergroupid { get; set; }
        public string email { get; set; }
        public string mobilszam { get; set; }
        public string userprofile { get; set; }
        public DateTime? ervveg { get; set; }
        public short? biztszint { get; set; }
        public string biztkod { get; set; }
        public DateTime? generalva { get; set; }
    }

    /// <summary>User group.</summary>
    public class krusergroup
    {
        [Key] public int krusergroupid { get; set; }
        public string ugnev { get; set; }
        public string ugprofile { get; set; }
        public DateTime? ervveg { get; set; }
    }

    /// <summary>Right of one user, with its validity.</summary>
    public class kruserjog
    {
        [Key, Column(Order = 0)] public int kruserid { get; set; }
        [Key, Column(Order = 1)] public short jog { get; set; }
        public DateTime? ervkezd { get; set; }
        public DateTime? ervveg { get; set; }
    }

    /// <summary>Saved parameters of a list, per user.</summary>
    public class listaparam
    {
        [Key, Column(Order = 0)] public int listakod { get; set; }
        [Key, Column(Order = 1)] public int kruserid { get; set; }
        public string param { get; set; }
    }

    /// <summary>Partner (customer/supplier).</summary>
    public class partner
    {
        [Key] public int partnerid { get; set; }
        public int? pidregi { get; set; }
        public string partner_kod { get; set; }
        public string megnev { get; set; }
        public string nev1 { get; set; }
        public string nev2 { get; set; }
        public string orszag { get; set; }
        public string irsz { get; set; }
        public string telepules { get; set; }
        public string utca { get; set; }
        public string kozterjell { get; set; }
        public string hazszam { get; set; }
        public string epulet { get; set; }
        public string lepcsohaz { get; set; }
        public string emelet { get; set; }
        public string ajto { get; set; }
        public string megjegyzes { get; set; }
        public string vevofszam { get; set; }
        public string szallitofszam { get; set; }
        public short? engtermek { get; set; }
        public short? engforg { get; set; }
        public short? engpartcsoport { get; set; }
        public short? megjelenik { get; set; }
        public short? fizmodtip { get; set; }
        public short? csodjelzo { get; set; }
        public string csjelzoindok { get; set; }
        public string ugyintezo { get; set; }
        public string telefon { get; set; }
        public string fax { get; set; }
        public string email { get; set; }
        public string adoszam { get; set; }
        public string euadoszam { get; set; }
        public string bankszam { get; set; }
        public int? artipid { get; set; }
        public short? atutalasnap { get; set; }
        public int? kruserid { get; set; }
        public short? hasznalt { get; set; }
        public string kulsoid { get; set; }
        public decimal? engi { get; set; }
        public string jovengszam { get; set; }
        public string mukengszam { get; set; }
        public string idegenid { get; set; }
        public string param { get; set; }
        /// <summary>The ledger account and name under which the account list (Folyoszamlalista) keeps a partner, with its extra fields c1..c8.</summary>
        public int? fokonyv { get; set; }
        public string neve { get; set; }
        public string c1 { get; set; }
        public string c2 { get; set; }
        public string c3 { get; set; }
        public string c4 { get; set; }
        public string c5 { get; set; }
        public string c6 { get; set; }
        public string c7 { get; set; }
        public string c8 { get; set; }
    }

    /// <summary>Main partner type (fotip) with its name.</summary>
    public class partner_fotip
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)] public int fotip { get; set; }
        public string notip { get; set; }
    }

    /// <summary>Customer card of a partner (kulsoid is the card number).</summary>
    public class partnerkulsoid
    {
        [Key, Column(Order = 0)] public int partnerid { get; set; }
        [Key, Column(Order = 1)] public string kulsoid { get; set; }
        public string szemely { get; set; }
        public string telfonszam { get; set; }
        public string faxszam { get; set; }
        public string email { get; set; }
    }

    /// <summary>Membership of a partner in a partner group (prim 1 = primary group).</summary>
    public class pcsop
    {
        [Key, Column(Order = 0)] public int partnerid { get; set; }
        [Key, Column(Order = 1)] public int pcstipid { get; set; }
        public short? prim { get; set; }
    }

    /// <summary>Partner group.</summary>
    public class pcsoptip
    {
        [Key] public int pcstipid { get; set; }
        public string pcsnev { get; set; }
        public short? engforg { get; set; }
        public decimal? engi { get; set; }
        public short? engpartner { get; set; }
        public short? engtermek { get; set; }
    }

    /// <summary>Contact address of a partner (tipus 0 = mailing address).</summary>
    public class pkontakt
    {
        [Key, Column(Order = 0)] public int partnerid { get; set; }
        [Key, Column(Order = 1)] public short tipus { get; set; }
    }

    /// <summary>General ledger account (f01 number, f02 name) of a period.</summary>
    public class szamlatukor
    {
        [Key, Column(Order = 0)] public short idoszak_azonosito { get; set; }
        [Key, Column(Order = 1)] public string f01 { get; set; }
        public string f02 { get; set; }
    }

    /// <summary>Chart of accounts of a period, as the journal uses it.</summary>
    public class szamlatukornaplo
    {
        [Key, Column(Order = 0)] public short idoszak_azonosito { get; set; }
        [Key, Column(Order = 1)] public string fokszam { get; set; }
        public string oszlopnev { get; set; }
        public string afafokszam { get; set; }
        public short? afalehete { get; set; }
        public short? afaoszlop { get; set; }
        public int afatipid { get; set; }
        public short? hasznalt { get; set; }
        public string idegen { get; set; }
        public short? konyvelheto { get; set; }
        public short? tartorkov { get; set; }
        /// <summary>Document type of the row and its order (the form list by type).</summary>
        public short? typeazon { get; set; }
        public int? intper { get; set; }
        // The chart of accounts list's line: account number (the table computes it from fokszam),
        // name, mk01, debit and credit turnover, balance, the b/k texts, the heading text bfogalom,
        // the line's state (0 printed bold) and account type (0 left out of liability-only lists).
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)] public string f01 { get; set; }
        public string fnev { get; set; }
        public string mk01 { get; set; }
        public decimal? tartoss { get; set; }
        public decimal? kovet { get; set; }
        public string egyenleg { get; set; }
        public string b { get; set; }
        public string k { get; set; }
        public string bfogalom { get; set; }
        public short? allapot { get; set; }
        public short? fokonyvitipus { get; set; }
        /// <summary>Not a column: its name is the input mask of mailbox-number fields.</summary>
        [NotMapped] public string postafiok_szam { get; set; }
    }

    /// <summary>
    /// Site of the NAV listing, found by its company code (the line's ROVATAZON), with its legal
    /// entity and sub-account (columns jogalany_jogcsoport, alszamla_alsz).
    /// </summary>
    [Table("kontirtelephelies")]
    public class krtelephely
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)] public string cegkod { get; set; }
        public krjogalany jogalany { get; set; } = new krjogalany();
        public kralszamla alszamla { get; set; } = new kralszamla();
    }

    /// <summary>Legal entity of a site: its group.</summary>
    [ComplexType]
    public class krjogalany
    {
        public string jogcsoport { get; set; }
    }

    /// <summary>Sub-account of a site: the account number whose ledger values the site gets.</summary>
    [ComplexType]
    public class kralszamla
    {
        public string alsz { get; set; }
    }

    /// <summary>Personal income tax table row.</summary>
    public class szjatabla
    {
        [Key] public int szjatablaid { get; set; }
        public DateTime? evkezd { get; set; }
        public DateTime? ervveg { get; set; }
        public decimal? ossztol { get; set; }
        public decimal? osszig { get; set; }
        public decimal? szazalek { get; set; }
        public decimal? szjaossz { get; set; }
    }

    /// <summary>Site of a partner.</summary>
    public class telephely
    {
        [Key] public int telephelyid { get; set; }
        public int partnerid { get; set; }
        public string orszag { get; set; }
        public string irsz { get; set; }
        public string telepules { get; set; }
        public string utca { get; set; }
        public string kozterjell { get; set; }
        public string hazszam { get; set; }
        public string epulet { get; set; }
        public string lepcsohaz { get; set; }
        public string emelet { get; set; }
        public string ajto { get; set; }
        public string ugyintezo { get; set; }
        public string telefon { get; set; }
        public string fax { get; set; }
        public string email { get; set; }
    }
}
