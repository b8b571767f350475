using System;

namespace naplodotnet
{
    /// <summary>Values stored in the posting rows and texts shown with them.</summary>
    public static class CONST
    {
        /// <summary>The home currency code (kontirsav.devrovnev).</summary>
        public const string HUF = "HUF";
        /// <summary>The credit side code of kontirsav.s20 (the debit side is "T").</summary>
        public const string BETA = "K";
        public const string FAEZIN_ZARAS_VEGLEGES = "Végleges";
        public const string FAEZIN_ZARAS_NEM_VEGLEGES = "Nem végleges";
    }

    /// <summary>Names of the SQL parameters the generated list queries use.</summary>
    public static class dbconst
    {
        public const string PARAM_DATUMIG = "datumig";
        public const string PARAM_IDOSZAK_AZONOSITO = "idoszak_azonosito";
    }

    /// <summary>The user profile XML (kruser.userprofile): an empty profile and its element names.</summary>
    public static class UserParamText
    {
        public const string xml_min = "<userprofile></userprofile>";
        public const string xml_idoszakszama = "idoszakszama";
    }

    /// <summary>List codes (Listaparams.listakod) that the list builders test for.</summary>
    public static class ListákKodjai
    {
        /// <summary>The breakdown (munkaszám) list grouped by csoportszempont.</summary>
        public const int Listakod1 = 109;
    }

    /// <summary>Cell alignment of the PDF tables: 1 is centre (0 left, 2 right).</summary>
    public static class L
    {
        public const int CENTER = 1;
    }

    /// <summary>
    /// Row types of the monthly summary layout (osziparam.type, stored as TIPUS in the period
    /// parameters), the ones the summary list (Haviosszlista) reads, with their names, and the
    /// texts of the layout screens. Every type has a name and an account expression (o1):
    /// OSSZESITO rows also give a summary line at the top (value and share), FORGALMI rows the
    /// value and share per month, OSZLOPOSSZEG rows the value per month.
    /// </summary>
    public static class kellObjektum
    {
        public const string aosszesito = "OSSZESITO";
        public const string aszoveg = "FORGALMI";
        public const string aoszloposszeg = "OSZLOPOSSZEG";

        public const string aOsszesito = "Összesítő sor";
        public const string aszov = "Forgalmi sor";
        public const string aOszloposszeg = "Oszlopösszeg sor";

        public const string aoszlopujBlt = "Új sor felvétele";
        public const string aoszlopmodBlt = "Sor módosítása";
        public const string txaoszlopok12 = "A sorok mentése nem sikerült!";
        public const string txAllistatorl = "Biztosan törli a kijelölt sort?";
        public const string txMindentorol = "Törlés";
        public const string aHaviosszlNincs = "Nincs megadva a kezdő dátum!";
        public const string aidoszakElso = "A kezdő dátum nem esik a könyvelési időszakba!";
        public const string adatumVegNincs = "Nincs megadva a záró dátum!";
        public const string adatumVegNincsIdoTart = "A záró dátum nem esik a kezdő dátum időszakába!";
        public const string aNemevGyarto = "A lista elkészítése nem sikerült!";
    }

    /// <summary>
    /// Period parameter names (hpparam) and messages of the breakdown check. The three breakdown
    /// switches are the same parameters the posting screen reads (MEGTAKA, TARTKOV, KVKH).
    /// </summary>
    public static class sresobject
    {
        public const string bHPParam_nemTargyiEszkLiab = "MEGTAKA";
        public const string bHPParam_KotelLiab = "TARTKOV";
        public const string bHPParam_KovetLiab = "KVKH";
        public const string iHPParam_Koltsegvetesikezelesmod = "KOLTSEGVETESIKEZELESMOD";
        /// <summary>Account kinds passed to strproc.Penztarvagybank_e for posting types 21 (cash) and 22 (bank).</summary>
        public const string bHPParam_UteroELJovairas = "PENZTAR";
        public const string bHPParam_BevETkeszAvasPenztar = "BANK";

        public const string EgySorFelbontasaEz = " A felbontás nem menthető.";
        public const string EgySorFelbontasaKapcsFelbontottNemTEr = "A munkaszámra felbontott összeg több, mint a tétel értéke: ";
        public const string EgySorFelbontasaKapcsFelbontottKot = "A költséghelyre felbontott összeg több, mint a tétel értéke: ";
        public const string EgySorFelbontasaKapcsFelbontottKov = "A költségviselőre felbontott összeg több, mint a tétel értéke: ";
        public const string EgySorFelbontasaRosszNemTE = "Nem létező munkaszám.";
        public const string EgySorFelbontasaRosszKot = "Nem létező költséghely.";
        public const string EgySorFelbontasaRosszKov = "Nem létező költségviselő.";
        public const string EgySorFelbontasaHianyzoNemTE = "Ebben az időszakban nincs munkaszám szerinti felbontás.";
        public const string EgySorFelbontasaHianyzoKot = "Ebben az időszakban nincs költséghely szerinti felbontás.";
        public const string EgySorFelbontasaHianyzoKov = "Ebben az időszakban nincs költségviselő szerinti felbontás.";
    }

    /// <summary>List output (Listaparams.output).</summary>
    public enum outputtype { PDF = 0, CSV = 1 }
    public enum OUTPUT { PDF = 0, CSV = 1 }
    public enum Listakimenet : byte { pdf = 0, csv = 1 }
    public enum RiportOutput { ToPDF = 0, ToExcel = 1 }
    public enum NLprinttipus { PDF = 0, TXT = 1 }

    /// <summary>Page orientation (Listaparams.pdfoldaltip): 0 portrait (1 landscape).</summary>
    public enum pdfoldalbeallitas { allo = 0 }

    /// <summary>Order of the cash/bank analysis list (Listaparams.sorrend).</summary>
    public enum pbanalrendezes { azonositoszerint = 0, datumszerint = 1 }

    /// <summary>szamlatukornaplo.tartorkov as the posting check reads it: the Számla (s25) account may not be
    /// Tartozik (1), the Ellenszámla (s27) account may not be Kovetel (0).</summary>
    public enum enTartozik_e { Kovetel = 0, Tartozik = 1 }

    /// <summary>Whether an account has a VAT column (szamlatukornaplo.afaoszlop): 0 no (1 yes).</summary>
    public enum enAfaoszlop_e { Nem = 0 }

    /// <summary>State of the posting screen: browsing, new or changed document, new or changed row.</summary>
    public enum kontirstate { koNorm, koBizKontIns, koBizModi, koKontIns, koKontModi }
}
