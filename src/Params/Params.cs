using System;
using System.Collections.Generic;

namespace naplodotnet
{
    /// <summary>
    /// One row of a monthly summary or account link layout, kept in the period's parameter text
    /// (SORSZ, LABEL, TIPUS, OSZLOP1..4, KELL). type holds one of the kellObjektum codes.
    /// </summary>
    public class osziparam
    {
        public int srsz { get; set; }
        public string nev { get; set; }
        public string type { get; set; }
        public string o1 { get; set; }
        public string o2 { get; set; }
        public string o3 { get; set; }
        public string o4 { get; set; }
        public bool kell { get; set; } = true;
    }

    /// <summary>A row type offered in the monthly summary row editor.</summary>
    public class hotip
    {
        public string type { get; set; }
        public string nev { get; set; }
    }

    /// <summary>
    /// A period (idoszak) as the program keeps it in prgvar.idoszakok: a start date is always
    /// set, the end may be open.
    /// </summary>
    public class idoszakwidthparams
    {
        public short idoszak_azonosito { get; set; }
        public string idoszak_nev { get; set; }
        public DateTime idoszak_kezdete { get; set; }
        public DateTime? idoszak_vege { get; set; }
        public short hasznalt { get; set; }
        public string hpparam { get; set; }

        /// <summary>The year the period starts in.</summary>
        public int ev { get { return idoszak_kezdete.Year; } }
    }

    /// <summary>Looks a period up in prgvar.idoszakok by its id (iid).</summary>
    public class jk
    {
        public int iid;

        public bool ccx(idoszakwidthparams x)
        {
            return x.idoszak_azonosito == iid;
        }
    }

    /// <summary>Holds the period found for an import (ido_szak) and finds its entry in prgvar.idoszakok.</summary>
    public class ls
    {
        public idoszakwidthparams ido_szak;

        public bool cel(idoszakwidthparams x)
        {
            return ido_szak != null && x.idoszak_azonosito == ido_szak.idoszak_azonosito;
        }
    }

    /// <summary>Debit (T) and credit (K) totals of a cash desk or bank account in currency Dev.</summary>
    public class PBEgyenleg
    {
        public string Dev = "HUF";
        public decimal T;
        public decimal K;
    }

    /// <summary>
    /// One row of the cash/bank account chooser: an account counted as increase (onov, novjel)
    /// and one counted as decrease (ocsokk, csokkjel).
    /// </summary>
    public class penztarbankvalaszt
    {
        public string onov { get; set; }
        public bool novjel { get; set; }
        public string ocsokk { get; set; }
        public bool csokkjel { get; set; }
    }

    /// <summary>An imported VAT key of a year with the VAT type (aktafatip) it is matched to.</summary>
    public class Afaosszerendeles
    {
        public int ev;
        public int afakey;
        public double afaszazalek;
        public string nev;
        public List<afatip> afatipusok;
        public afatip aktafatip;
    }

    /// <summary>A template file: the name shown (displnev) and the full path (filenev).</summary>
    public class sablon
    {
        public string displnev { get; set; }
        public string filenev { get; set; }
    }

    /// <summary>A posting type of the posting journal list and whether it is ticked.</summary>
    public class konyvelesinaplocheck
    {
        public string nev { get; set; }
        public bool ischeck { get; set; }
    }

    /// <summary>
    /// Data of a payment reminder built from a template: the company (cegnev, address), the
    /// debtor (ados), its items (adatok) and the output file settings.
    /// </summary>
    public class TemplateParam
    {
        public int tip;
        public Guid gid = Guid.NewGuid();
        public partner ados;
        public List<FelszolitoTetelSeged> adatok = new List<FelszolitoTetelSeged>();
        public string templatefilename;
        public string pdffilename;
        public int pdfoldaltip;
        public int pdffont;
        public DateTime kelt = DateTime.Today;
        public DateTime viszonydat = DateTime.Today;
        public string cegnev;
        public string uvnev;
        public string orszag;
        public string irsz;
        public string telepules;
        public string utca;
        public string kozterjell;
        public string hazszam;
        public string epulet;
        public string lepcsohaz;
        public string emelet;
        public string ajto;
    }
}
