using System;
using System.Collections.Generic;

namespace naplodotnet
{
    /// <summary>Result of a count(*) AS darab query.</summary>
    public class mennyi
    {
        public int darab { get; set; }
    }

    /// <summary>
    /// A key and text pair (id, ertek). Equal when both parts are equal, so Distinct() keeps one
    /// of each. partnerid is the same value as id, under the column name the folyószámla stored
    /// procedure returns it.
    /// </summary>
    public class bi<T1, T2>
    {
        public bi() { }

        public bi(T1 id, T2 ertek)
        {
            this.id = id;
            this.ertek = ertek;
        }

        public T1 id { get; set; }
        public T2 ertek { get; set; }

        public T1 partnerid
        {
            get { return id; }
            set { id = value; }
        }

        public override bool Equals(object obj)
        {
            bi<T1, T2> o = obj as bi<T1, T2>;
            return o != null && EqualityComparer<T1>.Default.Equals(id, o.id) && EqualityComparer<T2>.Default.Equals(ertek, o.ertek);
        }

        public override int GetHashCode()
        {
            return (EqualityComparer<T1>.Default.GetHashCode(id) * 397) ^ EqualityComparer<T2>.Default.GetHashCode(ertek);
        }
    }

    /// <summary>Holder for one VAT type row read by EgyTAfatipadatkiolvas.</summary>
    public class afatipadat
    {
        public afatip afatipdat { get; set; } = new afatip();
    }

    /// <summary>
    /// Data of the partner edit window: the partner (p), the partner group types to choose from
    /// (cs) and the group chosen as primary (pcstipid, 0 for none).
    /// </summary>
    public class PartnerModiAdat
    {
        public partner p { get; set; }
        public List<pcsoptip> cs { get; set; }
        public int pcstipid { get; set; }
    }

    /// <summary>
    /// One open item of a payment reminder or balance notice. The query columns (partner, invoice
    /// and amounts) come from Getallfizfelsz/Getallegyenlegkozlo; bizid, bizkelt, bszamstr, fizhat,
    /// osszeg and devrovnev are what the reminder template prints.
    /// </summary>
    public class FelszolitoTetelSeged
    {
        public int partnerid { get; set; }
        public string pnev { get; set; }
        public string adoszam { get; set; }
        public string szekhely { get; set; }
        public int foszlaid { get; set; }
        public string foszlaisz { get; set; }
        public DateTime? fordatum { get; set; }
        public DateTime? lejdatum { get; set; }
        public string nevallis { get; set; }
        public decimal? tartoss { get; set; }
        public decimal? szallitottnetto { get; set; }
        public decimal? szallitottafa { get; set; }
        public decimal? szallitottertek { get; set; }
        public decimal hatravannetto { get; set; }
        public decimal hatravanafa { get; set; }
        public decimal hatravanertek { get; set; }
        public int? fizfelszid { get; set; }

        public int bizid { get; set; }
        public DateTime? bizkelt { get; set; }
        public string bszamstr { get; set; }
        public DateTime? fizhat { get; set; }
        public decimal osszeg { get; set; }
        public string devrovnev { get; set; }
    }

    /// <summary>
    /// One account value of the ledger master (főkönyvi törzs) lists: account (fksz/fokszam),
    /// year, month (honap, Tho) and evhonap = ev * 100 + honap, debit/credit (tart, kov) and the
    /// value in thousands (tors_eft_so). torzs holds the master value summed per month.
    /// </summary>
    public class fokonyvitorzsertek
    {
        public int fid { get; set; }
        public string fksz { get; set; }
        public string fokszam { get; set; }
        public string sznev { get; set; }
        public int ev { get; set; }
        public int honap { get; set; }
        public int Tho { get; set; }
        public int evhonap { get; set; }
        public decimal tart { get; set; }
        public decimal kov { get; set; }
        public decimal tors_eft_so { get; set; }
        public fokonyvitorzs torzs { get; set; } = new fokonyvitorzs();
    }

    /// <summary>The master value part of a fokonyvitorzsertek row.</summary>
    public class fokonyvitorzs
    {
        public double torzsertek { get; set; }
    }
}
