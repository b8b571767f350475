using System;
using System.Collections.Generic;

namespace naplodotnet
{
    /// <summary>
    /// A list's parameters: the list screens fill it, the list builders of naplodataprovider read it
    /// and hand the file name (pdffilename) and any error text (err) back through it.
    /// </summary>
    public class Listaparams
    {
        public int listakod;
        /// <summary>0 PDF, 1 CSV (see outputtype, Listakimenet, OUTPUT, RiportOutput, NLprinttipus).</summary>
        public short output;
        /// <summary>0 portrait, 1 landscape (pdfoldalbeallitas).</summary>
        public int pdfoldaltip;
        public int pdffont;
        public string pdffilename = string.Empty;
        public string err = string.Empty;

        public short idoszak_azonosito;
        public string idoszak_nev = string.Empty;
        public DateTime datumtol = DateTime.Today;
        public DateTime datumig = DateTime.Today;
        public string datumstring = string.Empty;
        public DateTime datumszallitoanaltol = DateTime.Today;
        public DateTime datumszallitoanalig = DateTime.Today;

        public short tipus;
        public short teteltipus;
        public short sorrend;
        public int konyvtip;
        public int vevok;
        public int partnerek;
        public int pcsopid;
        public int kapcsolat;
        public int eztolig;
        public int halaszt;
        public int ms_novekv;
        public int onlypassziv;
        public short bizonylattipus;
        public string nyomtip_azon = string.Empty;
        public string devrovnev = string.Empty;
        public string tag1 = string.Empty;
        public string felainfo = string.Empty;
        public string summdif = string.Empty;
        public string szamlazhatofolott = string.Empty;
        public string tételesbontás = string.Empty;

        public string fokonyviszamtol = string.Empty;
        public string fokonyviszamig = string.Empty;
        public string munkszamtol = string.Empty;
        public string munkszamig = string.Empty;
        public string koltseghelytol = string.Empty;
        public string koltseghelyig = string.Empty;
        public string koltsegviselotol = string.Empty;
        public string koltsegviseloig = string.Empty;
        /// <summary>Breakdown kinds: whether each is kept (period parameters MEGTAKA, TARTKOV, KVKH),
        /// how it is filtered (1 range of codes, 2 linked codes) and whether inactive codes are listed.</summary>
        public bool mkell;
        public bool khkell;
        public bool kvkell;
        public int mtipus;
        public int khtipus;
        public int kvtipus;
        public bool nemaktivmkell;
        public bool nemaktivkhkell;
        public bool nemaktivkvkell;

        public bool reszletes;
        public bool nemnulla;
        public bool folyamatos;
        public bool sorszamis;
        public bool teljes;
        public bool magyar;
        public bool lejartsem;
        public bool beszerzes;
        public bool ertekesites;
        public bool devpenztare;
        public bool devbanke;

        public Listacsoportszempont csoportszempont;
        public kexfej kfej;
        public List<osziparam> osziparams = new List<osziparam>();
        public List<konyvelesinaplocheck> konyvelesinaplochecks = new List<konyvelesinaplocheck>();
        public List<kruserkijelol> userek = new List<kruserkijelol>();
    }

    /// <summary>
    /// The grouping of a breakdown list: display is the levels joined with '-' (e.g. "MN-HN"),
    /// orderbyteljes the ORDER BY text of the query for the same grouping.
    /// </summary>
    public class Listacsoportszempont
    {
        public string display = string.Empty;
        public string orderbyteljes = string.Empty;
    }
}
