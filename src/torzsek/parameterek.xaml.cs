/*
 * Shows a parameter text as editable rows and writes the edits back into it. The caller builds the
 * row list (usually with Idoszakparameterek or Cegparameterek), and the constructor fills each
 * row's value from the text given. The grid edits that list in place. On Mentés the rows are
 * folded into a copy of the original text and handed to the caller's writer, and the window closes
 * only when that writer reports success.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace naplodotnet.torzsek
{
    /// <summary>One parameter of a parameter text: its name, value and what reads it.</summary>
    public class parametersor
    {
        /// <summary>
        /// The name is trimmed only when it is written. A row whose name is blank or only
        /// whitespace is skipped when saving.
        /// </summary>
        public string nev { get; set; }
        /// <summary>
        /// The constructor fills this through FindStringParam with a null default, so a name the
        /// text lacks shows as an empty cell. The value is written back untrimmed.
        /// </summary>
        public string ertek { get; set; }
        public string leiras { get; set; }

        /// <summary>
        /// The grid needs a parameterless constructor to create the blank row in which the user
        /// types a further name.
        /// </summary>
        public parametersor() { }

        public parametersor(string nev, string leiras)
        {
            this.nev = nev;
            this.leiras = leiras;
        }
    }

    /// <summary>
    /// The one parameter editor: a name/value parameter text (the form that strproc's Find…Param
    /// read and Set…Param write) shown as rows, the offered names first with their values, further
    /// names added in the grid's last row. Mentés writes every row through SetStringParam and hands
    /// the text to the caller's writer (the period's SaveParam, the company's SaveCegParam).
    /// </summary>
    public partial class parameterek : Window
    {
        /// <summary>
        /// Mentés starts from this text, not from the rows alone, so names in the text that no row
        /// shows are kept as they were. A failed save leaves this field unchanged.
        /// </summary>
        string param;
        /// <summary>
        /// Gets the whole rewritten text and returns whether it was stored. On false the window
        /// stays open with the edits.
        /// </summary>
        Func<string, bool> mento;
        List<parametersor> sorok;

        public parameterek(string cim, string param, List<parametersor> ajanlott, Func<string, bool> mento)
        {
            InitializeComponent();
            Title = cim;
            txtTitle.Text = cim;
            this.param = param;
            this.mento = mento;
            // This is the caller's own list, not a copy, so the loop below overwrites the ertek of
            // the caller's rows.
            sorok = ajanlott;
            foreach (parametersor s in sorok)
                s.ertek = strproc.FindStringParam(param, s.nev, null);
            dgItems.ItemsSource = sorok;
        }

        private void btn_mentes_Click(object sender, RoutedEventArgs e)
        {
            // If an edited cell holds a value the grid cannot accept, nothing is written and the
            // edit stays open for correction.
            if (!dgItems.CommitEdit(DataGridEditingUnit.Row, true)) return;
            string p = param;
            foreach (parametersor s in sorok)
            {
                if (string.IsNullOrWhiteSpace(s.nev)) continue;
                // A name the text does not hold yet is written only when it gets a value, so an
                // unset parameter keeps its default.
                if (string.IsNullOrEmpty(s.ertek) && strproc.FindStringParam(p, s.nev.Trim(), null) == null) continue;
                // For example, a row with name " KVKH " and value "True" sets KVKH to True in p.
                strproc.SetStringParam(ref p, s.nev.Trim(), s.ertek);
            }
            bool ok = mento(p);
            // Eredmeny reports the outcome under the window's title, whether or not the save
            // succeeded.
            prgvar.Eredmeny(Title, "A paraméterek mentése", ok);
            if (!ok) return;
            // Setting DialogResult closes the window and tells the caller that a save happened.
            DialogResult = true;
        }

        /// <summary>
        /// The names that the program reads from a period's parameters (hpparam) with a fixed name,
        /// and for each month of the period the month's closing switch as EgySorCheck reads it.
        /// </summary>
        public static List<parametersor> Idoszakparameterek(idoszakwidthparams ido)
        {
            List<parametersor> l = new List<parametersor>();
            // The start is moved to the first day of its month; for example, a start of 2023-03-15
            // becomes 2023-03-01.
            DateTime kezd = new DateTime(ido.idoszak_kezdete.Year, ido.idoszak_kezdete.Month, 1);
            // A period with no end counts as twelve months from kezd; for example, 2023-03-01
            // gives 2024-02-01.
            DateTime vege = ido.idoszak_vege ?? kezd.AddMonths(11);
            // Because d is always the first day of a month, the end date's own month is included.
            // An end of 2023-05-31 with kezd 2023-03-01 gives March, April and May. An end earlier
            // than kezd gives no month rows. The month is not padded in the name
            // (PARAM_STORNOTILT_HO2023_3) but is padded in the description.
            for (DateTime d = kezd; d <= vege; d = d.AddMonths(1))
                l.Add(new parametersor("PARAM_STORNOTILT_HO" + d.Year.ToString() + "_" + d.Month.ToString(),
                    d.Year.ToString() + ". " + d.Month.ToString("00") + ". hó: True = lezárva; False vagy üres = nyitva, könyvelhető"));
            l.Add(new parametersor("112", "Pénztár és bank számlák (kezdetek, vesszővel): hivatkozásos vagy ÁFA-s pénztár/bank tételnél a számla vagy az ellenszámla ilyen"));
            l.Add(new parametersor("AFAGYUJTO", "True: a könyvelésben ÁFA gyűjtő mező, ÁFA-s tételnél kötelező"));
            l.Add(new parametersor("TARTKOV", "True: költséghely felbontás"));
            l.Add(new parametersor("KVKH", "True: költségviselő felbontás"));
            l.Add(new parametersor("MEGTAKA", "True: munkaszám felbontás"));
            l.Add(new parametersor("FELBONTASNETTO", "Egész: 0 vagy üres = ÁFA-s tételnél a nettó összeg bontható"));
            l.Add(new parametersor("KOLTSEGVETESIKEZELESMOD", "Egész: 0 vagy üres = a felbontás felső határa ÁFA-s tételnél a nettó"));
            l.Add(new parametersor("PENZTAR", "Számlák (kezdetek, vesszővel): pénztár tételnél ilyen ellenszámlával a felbontás a devizaértékből"));
            l.Add(new parametersor("BANK", "Számlák (kezdetek, vesszővel): bank tételnél ilyen ellenszámlával a felbontás a devizaértékből"));
            l.Add(new parametersor("DEFBANKID", "Egész: az árfolyamok alapértelmezett bankja (üres: 1)"));
            l.Add(new parametersor("DEVKEREKIT", "True: devizaértékek kerekítése egészre (egyébként 2 tizedes)"));
            l.Add(new parametersor("KONYVNAPOK", "Egész: ennyi napnál későbbi kifizetésnél figyelmeztetés (szállítói bizonylat)"));
            l.Add(new parametersor("PENZTERNOVBANK", "Számlák vesszővel: pénztár növekedés választéka"));
            l.Add(new parametersor("PENZTERCSOKKBANK", "Számlák vesszővel: pénztár csökkenés választéka"));
            l.Add(new parametersor("BANKNYOVBANK", "Számlák vesszővel: bank növekedés választéka"));
            l.Add(new parametersor("BANKCSOKKBANK", "Számlák vesszővel: bank csökkenés választéka"));
            l.Add(new parametersor("NEMEUIMPORT", "ÁFA gyűjtő kódok vesszővel: nem EU-s import (vámhatározat kell)"));
            // One year-specific row is added per calendar year the period touches. For example,
            // 2023-03 to 2024-02 gives NEMEUIMPORT2023 and NEMEUIMPORT2024.
            for (int ev = kezd.Year; ev <= vege.Year; ev++)
                l.Add(new parametersor("NEMEUIMPORT" + ev.ToString(), "ÁFA gyűjtő kódok vesszővel: nem EU-s import " + ev.ToString() + "-ben (ha megadott, a NEMEUIMPORT helyett)"));
            l.Add(new parametersor("EUSZOLGALTATAS", "ÁFA gyűjtő kódok vesszővel: EU-s szolgáltatás (összesítő nyilatkozat)"));
            l.Add(new parametersor("FFI", "Számlák vesszővel: hivatkozható bizonylatok számlái"));
            l.Add(new parametersor("FH", "Számlák vesszővel: hivatkozható bizonylatok számlái"));
            l.Add(new parametersor("PENZTARKEZELESFOGALOMNEV", "Pénztár egyenleg számlái"));
            l.Add(new parametersor("PENTARNYITOFOGALOMNEV", "Pénztár nyitó egyenleg számlái"));
            l.Add(new parametersor("BANKSZAMLASZAMFOGALOMNEV", "Bank egyenleg számlái"));
            l.Add(new parametersor("BANKSZAMLANYITOFOGALOMNEV", "Bank nyitó egyenleg számlái"));
            l.Add(new parametersor("tolido", "Számlák: gazdasági eseménylista"));
            l.Add(new parametersor("torlotido", "Számlák: gazdasági eseménylista"));
            l.Add(new parametersor("olido", "Számlák: gazdasági eseménylista"));
            l.Add(new parametersor("orlotido", "Számlák: gazdasági eseménylista"));
            l.Add(new parametersor("uzemidb_ffszam", "Számlák: pénztár-bank analitika, üzemóra növekedés"));
            l.Add(new parametersor("uzemidl_ffszam", "Számlák: pénztár-bank analitika, üzemóra csökkenés"));
            l.Add(new parametersor("udizpb_fszam", "Számlák: pénztár-bank analitika, tüzelőanyag növekedés"));
            l.Add(new parametersor("udizpl_fszam", "Számlák: pénztár-bank analitika, tüzelőanyag csökkenés"));
            l.Add(new parametersor("nemrendszamines", "Egész: ÁFA gyűjtős sorok"));
            l.Add(new parametersor("tf", "Számla: ÁFA gyűjtős sorok számlái ettől"));
            l.Add(new parametersor("uf", "Számla: ÁFA gyűjtős sorok számlái eddig"));
            l.Add(new parametersor("tfgyujtve", "Számlák: ÁFA gyűjtős sorok, gyűjtve"));
            l.Add(new parametersor("tf2", "Számlák: ÁFA gyűjtős sorok, gyűjtve (2)"));
            l.Add(new parametersor("HELYESSEG", "Egész: 0 = HELYES, 1 = HIBAS, 2 = ELLENŐRZÖTT (nyomtatványok)"));
            l.Add(new parametersor("MSZAMELOTAG", "Munkaszám előtag"));
            l.Add(new parametersor("cegadatok_cegnev", "Cégnév a táblázatos kimutatásokban"));
            l.Add(new parametersor("cegadatok_cegcim", "Cégcím a táblázatos kimutatásokban"));
            return l;
        }

        /// <summary>The names that the program reads from the company profile (krceg) and the company import writes.</summary>
        public static List<parametersor> Cegparameterek()
        {
            // The list is fixed and independent of any input. Each call builds new rows, so the
            // values the editor writes into ertek do not carry over to the next call.
            List<parametersor> l = new List<parametersor>();
            l.Add(new parametersor("CegNev", "Cég neve"));
            l.Add(new parametersor("Adoszam", "Adószám"));
            l.Add(new parametersor("Cim", "Cím"));
            l.Add(new parametersor("default_orszag", "Ország"));
            l.Add(new parametersor("default_irszam", "Irányítószám"));
            l.Add(new parametersor("default_telepules", "Település"));
            l.Add(new parametersor("default_utca", "Közterület neve"));
            l.Add(new parametersor("default_kozterjelleg", "Közterület jellege"));
            l.Add(new parametersor("default_hazszam", "Házszám"));
            l.Add(new parametersor("default_epulet", "Épület"));
            l.Add(new parametersor("default_lepcsohaz", "Lépcsőház"));
            l.Add(new parametersor("default_emelet", "Emelet"));
            l.Add(new parametersor("default_ajto", "Ajtó"));
            l.Add(new parametersor("nev1", "Aláíró neve (fizetési felszólítás)"));
            l.Add(new parametersor("Telefon", "Telefon"));
            l.Add(new parametersor("Fax", "Fax"));
            l.Add(new parametersor("GiroSzamlaszam", "Bankszámlaszám"));
            l.Add(new parametersor("IgazgatoNev", "Igazgató neve"));
            l.Add(new parametersor("Beosztasnev", "Igazgató beosztása"));
            l.Add(new parametersor("OMKod", "OM kód"));
            return l;
        }
    }
}
