using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Windows.Media;

namespace naplodotnet
{
    /// <summary>
    /// A posting line as the posting window and the deleted/detailed search lists show it: every
    /// column of kontirsav (so it can be passed where a kontirsav is expected) plus the display
    /// columns. NotMapped keeps Entity Framework from taking it for a kontirsav subtype.
    /// </summary>
    [NotMapped]
    public class kontirsavdisplay : kontirsav
    {
        public decimal brutto { get; set; }
        public DateTime? deldat { get; set; }
        public int fc { get; set; }
        public string fvan { get; set; }
        public string jelleg { get; set; }
        public string konyvtipdispl { get; set; }
        public decimal? kov { get; set; }
        public decimal netto { get; set; }
        public string pnev { get; set; }
        public int srsz { get; set; }
        public decimal? tart { get; set; }
        public string veglegesdispl { get; set; }
    }

    /// <summary>
    /// A chart-of-accounts line (szamlatukornaplo) with its yes/no flags as text and the VAT rate
    /// of its VAT type. NotMapped for the same reason as kontirsavdisplay.
    /// </summary>
    [NotMapped]
    public class fokonyvitorzsdisplay : szamlatukornaplo
    {
        public decimal afa { get; set; }
        public string afalehetedisplay { get; set; }
        public string afaoszlopdisplay { get; set; }
        public string konyvelhetodisplay { get; set; }
        public string tartorkovdisplay { get; set; }
    }

    /// <summary>A partner as the partner lists and the partner text box show it.</summary>
    public class PartnerDisplay
    {
        public int partnerid { get; set; }
        public string nev { get; set; }
        public string cim { get; set; }
        public string egyeb { get; set; }
        public short hasznalt { get; set; }
        /// <summary>Marked for the list being set up (kivpartner).</summary>
        public bool van { get; set; }
    }

    /// <summary>
    /// One split (felbontas) of a posting line with the names of its work number, cost centre
    /// and cost bearer. The values may be missing, so they are nullable.
    /// </summary>
    public class felbontasdisplay
    {
        public int? bizonylatid { get; set; }
        public decimal? f_ertek { get; set; }
        public decimal? f_ertekvaluta { get; set; }
        public int f_id { get; set; }
        public decimal? f_szazalek { get; set; }
        public int? kh_kod { get; set; }
        public string khname { get; set; }
        public int kulcs { get; set; }
        public int? kv_kod { get; set; }
        public string kvname { get; set; }
        public int? m01 { get; set; }
        public string mname { get; set; }
    }

    /// <summary>An Excel export range (kexsor) with its type name and a shortened formula.</summary>
    public class kexsordisplay
    {
        public string keplet { get; set; }
        public int kexfejid { get; set; }
        public int? munkafuzet_id { get; set; }
        public int? range_col1 { get; set; }
        public int? range_col2 { get; set; }
        public short? range_din { get; set; }
        public int range_id { get; set; }
        public string range_keplet { get; set; }
        public string range_name { get; set; }
        public int? range_row1 { get; set; }
        public int? range_row2 { get; set; }
        public string range_type { get; set; }
        public string range_type_name { get; set; }
    }

    /// <summary>
    /// A document (dokumentumok) with the category it is filed under; kategoriaid_old holds the
    /// category before an edit so the old link can be removed.
    /// </summary>
    public class dokdisplayseged
    {
        public int? biztipid { get; set; }
        public int? bszam { get; set; }
        public Guid? dokguid { get; set; }
        public int dokid { get; set; }
        public string dokmegjegyzes { get; set; }
        public string doknev { get; set; }
        public short? ev { get; set; }
        public int kategoriaid { get; set; }
        public int kategoriaid_old { get; set; }
        public int? partnerid { get; set; }
    }

    /// <summary>
    /// A node of the document tree: category (tipus 0), subcategory (1), year (2), partner or
    /// document (5). foid is the top-level category of the branch.
    /// </summary>
    public class dokTreeAdat
    {
        public int id { get; set; }
        public int foid { get; set; }
        public short ev { get; set; }
        public int biztipid { get; set; }
        public int bszam { get; set; }
        public int partnerid { get; set; }
        public Guid dokguid { get; set; }
        public int dokid { get; set; }
        public string Name { get; set; }
        public ImageSource imgsource { get; set; }
        public short tipus { get; set; }
        public List<dokTreeAdat> Children { get; set; }
    }

    /// <summary>A VAT return line definition (apeh_ael) with its line kind and basis as text.</summary>
    public class apeh_ael_display
    {
        public string afakulcsok { get; set; }
        public int azon { get; set; }
        public short ertekesit { get; set; }
        public string ertvagybesz { get; set; }
        public string gyujtokodok { get; set; }
        public string megnevezes { get; set; }
        public short nemkellafa { get; set; }
        public string nyomtip_azon { get; set; }
        public short sorfajta { get; set; }
        public decimal sorrend { get; set; }
        public string sortipus { get; set; }
    }

    /// <summary>A split type (felbonttipkhp) with its selection mark for a list.</summary>
    public class munkaszamDisplay
    {
        public string fbontleiras { get; set; }
        public string fbontnev { get; set; }
        public short fbonttip { get; set; }
        public short? felbaktiv { get; set; }
        public int felbonttipid { get; set; }
        public bool van { get; set; }
    }

    /// <summary>A referenced document offered to a posting line (GetAllHivbizonylat).</summary>
    public class HivDisplay
    {
        public string partnerazonosito { get; set; }
        public string partnernev { get; set; }
        public string partnerirsz { get; set; }
        public int? ikodszam { get; set; }
        public string izipkodszam { get; set; }
        public int? izipprazon { get; set; }
        public string izipkodszam2 { get; set; }
        public int? sorazon { get; set; }
        public string izkodszam { get; set; }
        public string izkodszam2 { get; set; }
        public string eszlelesisorszam2 { get; set; }
        public string partnerid { get; set; }
        public string partner_kodszam { get; set; }
        public string masodlagos_kodszam { get; set; }
        public string masodlagos_kodszam_c { get; set; }
        public string masodlagos_kodszam_e { get; set; }
        public int? masodlagos_sorazon { get; set; }
        public string masodlagos_orgneve { get; set; }
        public string polaraxis_split_helper { get; set; }
        public string ff_PARTNER_ID { get; set; }
        public int? ksz { get; set; }
        public string fokonyv_szamla { get; set; }
        public string alszamla { get; set; }
        public string kazon_szamla { get; set; }
        public string vezerlés { get; set; }
        public int? iid { get; set; }
        public int be { get; set; }
    }

    /// <summary>Who uploaded postings of which book type into which account (afafigyuhoz).</summary>
    public class afafigyudisplay
    {
        public int fiok { get; set; }
        public string naplo { get; set; }
        public string nev { get; set; }
    }

    /// <summary>A bank for the exchange-rate bank combo: display text and the bank row.</summary>
    public class banktipdispl
    {
        public string displ { get; set; }
        public bank dt { get; set; } = new bank();
    }

    /// <summary>A currency for the currency combos: display text, code and the devizatip row.</summary>
    public class devizatipdispl
    {
        public string displ { get; set; }
        public string devrovnev { get; set; }
        public devizatip dt { get; set; } = new devizatip();
    }

    /// <summary>A foreign-currency account with the currencies to choose from and the chosen one.</summary>
    public class devizaszamlaszamdisplay
    {
        public string f01 { get; set; }
        public string f02 { get; set; }
        public List<devizatipdispl> devizak { get; set; }
        public string selecteddeviza { get; set; }
    }

    /// <summary>An exchange-rate kind (buy, sell, middle): display text and its code.</summary>
    public class DevtipDisplay
    {
        public string displ { get; set; }
        public string ertek { get; set; }
    }

    /// <summary>A user with its selection mark for the statistics list.</summary>
    public class kruserkijelol
    {
        public int kruserid { get; set; }
        public string krusernev { get; set; }
        public bool van { get; set; }
    }

    /// <summary>A function offered in the VAT return formula editor and its description.</summary>
    public class Fuggvenyek
    {
        public string valt_nev { get; set; }
        public string valt_label { get; set; }
    }
}
