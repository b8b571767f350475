/*
 * One page runs a table of lists. Each Listaleiro in listak matches the entry at the same position
 * in cblista and names, as space-separated keys, the page elements that list reads. Choosing a
 * list shows the elements whose Tag is among those keys and hides the rest, refills the type and
 * item choices, and reloads the selection grid. The list button checks the dates and the Excel
 * choice, copies every control into a Listaparams in Controlbol and calls the list's indit
 * delegate. Its result decides whether the output is opened. The account boxes share one list,
 * which follows the period of the start date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace naplodotnet.listak
{
    /// <summary>
    /// The lists that have no page of their own: the list is chosen, the page shows the Listaparams
    /// fields that list reads, and Lista calls the list's own method of naplodataprovider.
    /// </summary>
    public partial class egyeblistak : UserControl
    {
        private naplodataprovider dbclient;
        private List<szamlatukornaplo> tukor;

        /// <summary>One list: its code, the keys of the fields it reads (the Tags of the page), the
        /// items of its type and item choices, the selections it reads under its code (-1 partners,
        /// 0-2 the breakdown kinds) and the call of its method.</summary>
        private class Listaleiro
        {
            /// <summary>
            /// Sent as par.listakod; the selection grid is also loaded and saved under this code.
            /// </summary>
            public int listakod;
            public string mezok;
            /// <summary>
            /// Shown in cbtipus. When tipusertekek is null, the chosen index itself is sent as the
            /// type.
            /// </summary>
            public string[] tipusok = new string[0];
            /// <summary>
            /// Parallel to tipusok and holds the value sent for each shown type; index 5 of
            /// akktipusok sends 10.
            /// </summary>
            public short[] tipusertekek;
            /// <summary>
            /// Shown in cbtetelek; the chosen index is sent as teteltipus.
            /// </summary>
            public string[] tetelek = new string[0];
            /// <summary>
            /// Its order sets the entries of cbkijelol.
            /// </summary>
            public short[] kijelolesek = new short[0];
            /// <summary>
            /// Returns success; btnLista_Click then reads par.pdffilename, par.output and par.err.
            /// </summary>
            public Func<Listaparams, bool> indit;

            public bool Mezo(string kulcs)
            {
                // Padding both sides with spaces matches whole keys only: " fkszig kimenet " does
                // not contain " fksz ", so "fksz" does not match "fkszig".
                return (" " + mezok + " ").Contains(" " + kulcs + " ");
            }
        }

        /// <summary>
        /// Index i is shown and index i of akktipusertekek is sent, so the two arrays must stay the
        /// same length.
        /// </summary>
        private static readonly string[] akktipusok = { "0", "1", "2", "3", "4", "10" };
        private static readonly short[] akktipusertekek = { 0, 1, 2, 3, 4, 10 };
        /// <summary>
        /// No value array goes with this one, so the chosen index (0 to 2) is sent as the type.
        /// </summary>
        private static readonly string[] bontasok = { "Munkaszám", "Költséghely", "Költségviselő" };
        private static readonly string[] munkaszamtipusok = { "Analitikus", "Költségnem összesítő", "Költséghely összesítő", "Költségviselő összesítő", "Könyvelési napló", "Megrendelés összesítő" };
        private static readonly string[] brtetelek = { "Nulla bruttójú tételek", "Nem nulla bruttójú tételek", "Összes tétel" };
        /// <summary>
        /// Indexed by the breakdown kinds 0 to 2 held in kijelolesek.
        /// </summary>
        private static readonly string[] kijelolesnevek = { "Munkaszámok", "Költséghelyek", "Költségviselők" };

        private Listaleiro[] listak;

        public egyeblistak()
        {
            dbclient = new naplodataprovider();
            // In the order of the list choice of the page.
            listak = new Listaleiro[]
            {
                new Listaleiro { listakod = 130, mezok = "tipus kimenet", tipusok = akktipusok, tipusertekek = akktipusertekek, indit = p => dbclient.Alaplista(ref p) },
                new Listaleiro { listakod = 131, mezok = "datum tetel vevok fksz halaszt reszletes kimenet", tetelek = new string[] { "Típus szerint", "Név szerint" }, indit = p => dbclient.afaanallista(ref p) },
                new Listaleiro { listakod = 132, mezok = "datum vevok fksz partner reszletes kijelol kimenet", kijelolesek = new short[] { -1 }, indit = p => dbclient.vsafaanallista(ref p) },
                new Listaleiro { listakod = 118, mezok = "datum szall tetel vevok fksz kimenet", tetelek = brtetelek, indit = p => dbclient.Szallanallista(ref p) },
                new Listaleiro { listakod = 133, mezok = "datum tetel vevok partner sorrend kijelol kimenet", tetelek = brtetelek, kijelolesek = new short[] { -1 }, indit = p => dbclient.Folyoszamlalista(ref p) },
                new Listaleiro { listakod = 104, mezok = "fksz fkszig passziv kimenet", indit = p => dbclient.Szamlatukorlista(ref p) },
                new Listaleiro { listakod = 134, mezok = "tipus kimenet", tipusok = bontasok, indit = p => dbclient.felbonttipkhplista(ref p) },
                new Listaleiro { listakod = ListákKodjai.Listakod1, mezok = "datum tipus fksz fkszig partner nemnulla csoport bontas kijelol kimenet", tipusok = munkaszamtipusok, kijelolesek = new short[] { 0, 1, 2 }, indit = p => dbclient.Munkaszamlista1(ref p) },
                new Listaleiro { listakod = ListákKodjai.Listakod1, mezok = "datum tipus fksz fkszig partner novekv csoport bontas kijelol kimenet", tipusok = munkaszamtipusok, kijelolesek = new short[] { 0, 1, 2 }, indit = p => dbclient.Munkaszamlista2(ref p) },
                new Listaleiro { listakod = 135, mezok = "tipus kimenet", tipusok = akktipusok, tipusertekek = akktipusertekek, indit = p => dbclient.Akkpblista(ref p) },
                new Listaleiro { listakod = 106, mezok = "datum nyomtip", indit = p => dbclient.NAVEllista(ref p) },
                new Listaleiro { listakod = 136, mezok = "datum bontas kexfej", indit = p => dbclient.excellistakieretekel(ref p) }
            };
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(egyeblistak_Loaded);
        }

        void egyeblistak_Loaded(object sender, RoutedEventArgs e)
        {
            // Both date ranges start at the bounds of the open period.
            datumtol.Value = prgvar.Aktidoszak.idoszak_kezdete;
            datumig.Value = prgvar.Aktidoszak.idoszak_vege;
            datumszalltol.Value = prgvar.Aktidoszak.idoszak_kezdete;
            datumszallig.Value = prgvar.Aktidoszak.idoszak_vege;
            cbpcsop.ItemsSource = dbclient.GetAllPartnercsoport();
            cbnyomtip.ItemsSource = dbclient.GetAktBevallasok(prgvar.Aktidoszak_id);
            cbkexfej.ItemsSource = dbclient.GetAllKexfej();
            // The handlers are attached after the initial values, then called once by hand.
            datumtol.ValueChanged += new RoutedPropertyChangedEventHandler<object>(datumtol_ValueChanged);
            cblista.SelectionChanged += new SelectionChangedEventHandler(cblista_SelectionChanged);
            cbkijelol.SelectionChanged += new SelectionChangedEventHandler(Kijelolesbetolt);
            cbpcsop.SelectionChanged += new SelectionChangedEventHandler(Kijelolesbetolt);
            // Fills the account boxes once for the initial start date.
            datumtol_ValueChanged(null, null);
            // Selecting the first list lays out the page through cblista_SelectionChanged.
            cblista.SelectedIndex = 0;
        }

        void datumtol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The account boxes offer the accounts of the period of the start date.
            tukor = dbclient.GetAllSzamlatukor((int)dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today).idoszak_azonosito, true);
            // Both boxes get the same list instance.
            fokszamtol.tukor = tukor;
            fokszamig.tukor = tukor;
        }

        private Listaleiro Aktlista()
        {
            // An empty selection (-1) reads as the first list instead of failing the array index.
            return listak[Math.Max(cblista.SelectedIndex, 0)];
        }

        void cblista_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Listaleiro l = Aktlista();
            // gridkijelol is appended by hand because it lies outside MasodikGrid.
            foreach (FrameworkElement elem in Mezoelemek(MasodikGrid).Concat(new FrameworkElement[] { gridkijelol }))
            {
                elem.Visibility = prgvar.BooleanToVisibility(l.Mezo((string)elem.Tag));
            }
            cbtipus.ItemsSource = l.tipusok;
            cbtipus.SelectedIndex = 0;
            cbtetelek.ItemsSource = l.tetelek;
            cbtetelek.SelectedIndex = 0;
            // The choices are set without the handler, then the grid is loaded once for the list's
            // code.
            cbkijelol.SelectionChanged -= new SelectionChangedEventHandler(Kijelolesbetolt);
            // Each code becomes a display name: -1 gives "Partnerek" and 0 to 2 go through
            // kijelolesnevek, so {0, 1, 2} gives the three breakdown names.
            cbkijelol.ItemsSource = l.kijelolesek.Select(k => k < 0 ? "Partnerek" : kijelolesnevek[k]).ToList();
            cbkijelol.SelectedIndex = 0;
            cbkijelol.SelectionChanged += new SelectionChangedEventHandler(Kijelolesbetolt);
            // Loads the grid once for the new list; for a list without the kijelol key this clears
            // it.
            Kijelolesbetolt(null, null);
        }

        /// <summary>The elements of the grid and of its panels that carry a field key.</summary>
        private static IEnumerable<FrameworkElement> Mezoelemek(Panel p)
        {
            // An element with a string Tag is returned without searching inside it; only untagged
            // panels are walked, recursively.
            foreach (FrameworkElement elem in p.Children.OfType<FrameworkElement>())
            {
                if (elem.Tag is string) yield return elem;
                else if (elem is Panel)
                    foreach (FrameworkElement belso in Mezoelemek((Panel)elem)) yield return belso;
            }
        }

        private short Kijeloltfajta()
        {
            Listaleiro l = Aktlista();
            // Only reached for lists with the kijelol key, and each of those has at least one
            // code. With nothing chosen, the first code is used.
            return l.kijelolesek[Math.Max(cbkijelol.SelectedIndex, 0)];
        }

        void Kijelolesbetolt(object sender, SelectionChangedEventArgs e)
        {
            Listaleiro l = Aktlista();
            // With no grid source, btnkijelolmentes_Click saves nothing.
            if (!l.Mezo("kijelol") || cbkijelol.SelectedIndex < 0) { dgkijelol.ItemsSource = null; return; }
            short fajta = Kijeloltfajta();
            using (new StackedCursorOverride(Cursors.Wait))
            {
                // Partners are filtered by the chosen partner group, or 0 when none is chosen;
                // breakdown items are filtered by kind.
                if (fajta < 0)
                    dgkijelol.ItemsSource = dbclient.GetAllPartnerDisplayKijeloleshez(1, Convert.ToInt32(cbpcsop.SelectedValue ?? 0), l.listakod);
                else
                    dgkijelol.ItemsSource = dbclient.GetAllFelbonttipmindkijeloleshez(l.listakod, fajta);
            }
        }

        private void btnkijelolmentes_Click(object sender, RoutedEventArgs e)
        {
            Listaleiro l = Aktlista();
            if (dgkijelol.ItemsSource == null) return;
            // Commits a row still being edited, so its last change is included in the save.
            dgkijelol.CommitEdit(DataGridEditingUnit.Row, true);
            short fajta = Kijeloltfajta();
            bool sikerult;
            // The source type follows the kind: partner rows for -1, work-number rows for 0 to 2.
            if (fajta < 0)
                sikerult = dbclient.PartnerKijeloltSave(dgkijelol.ItemsSource as List<PartnerDisplay>, l.listakod);
            else
                sikerult = dbclient.MunkaszamKijeloltSave(dgkijelol.ItemsSource as List<munkaszamDisplay>, l.listakod, fajta);
            prgvar.Eredmeny("Kijelölés", "A kijelölés mentése", sikerult);
        }

        private void btnLista_Click(object sender, RoutedEventArgs e)
        {
            Listaleiro l = Aktlista();
            // Only lists with the datum key need both dates.
            if (l.Mezo("datum") && (datumtol.Value == null || datumig.Value == null))
            {
                MessageBox.Show("Kérem adjon meg egy dátumot!", "Lista");
                return;
            }
            if (l.Mezo("datum"))
            {
                // The list runs in the period of its start date: both dates must lie in it.
                idoszakwidthparams ido = dbclient.GetIdoszak(datumtol.Value.Value);
                // An id of 0 means that no period covers the start date.
                if (ido.idoszak_azonosito == 0)
                {
                    MessageBox.Show("Nem kezelhető a \"Tól\" dátum!");
                    return;
                }
                // The end date is refused when it falls outside the start date's period, even if
                // it comes after the start date.
                if (datumig.Value < ido.idoszak_kezdete || datumig.Value > ido.idoszak_vege)
                {
                    MessageBox.Show("Nem kezelhető az \"Ig\" dátum!");
                    return;
                }
            }
            if (l.Mezo("kexfej") && cbkexfej.SelectedItem == null)
            {
                MessageBox.Show("Kérem válasszon Excel listát!", "Lista");
                return;
            }
            Listaparams par = new Listaparams();
            Controlbol(l, par);

            bool sikerult = false;
            using (new StackedCursorOverride(Cursors.Wait))
            {
                // The delegate's bool alone chooses between opening the output and showing the
                // failure message.
                sikerult = l.indit(par);
            }
            if (sikerult)
            {
                // The Excel evaluation writes its workbook as CSV.
                prgvar.ListaView(par.pdffilename, l.Mezo("kexfej") ? (int)outputtype.CSV : par.output);
                // A list whose rows stopped on an error gives what it made, with the reason in err.
                if (!string.IsNullOrEmpty(par.err)) MessageBox.Show(par.err, "Lista");
            }
            else
            {
                // On failure, the err text, if any, is added to the message on a new line.
                MessageBox.Show("A lista elkészítése sikertelen volt!" + (string.IsNullOrEmpty(par.err) ? string.Empty : Environment.NewLine + par.err), "Lista");
            }
        }

        private void Controlbol(Listaleiro l, Listaparams par)
        {
            par.listakod = l.listakod;
            // Without the output choice a list writes its PDF.
            par.output = (short)(l.Mezo("kimenet") ? cbListatip.SelectedIndex : 0);
            // The page type and font indexes are sent for every list, whether or not it reads
            // them.
            par.pdfoldaltip = cbOldaltip.SelectedIndex;
            par.pdffont = betutipcombo.SelectedIndex;

            par.datumtol = datumtol.Value ?? DateTime.Today;
            par.datumig = datumig.Value ?? DateTime.Today;
            par.datumszallitoanaltol = datumszalltol.Value ?? DateTime.Today;
            par.datumszallitoanalig = datumszallig.Value ?? DateTime.Today;
            // A list that reads dates runs in the period of its start date, the others in the open
            // period.
            par.idoszak_azonosito = l.Mezo("datum") ? dbclient.GetIdoszak(par.datumtol).idoszak_azonosito : prgvar.Aktidoszak_id;

            int ti = Math.Max(cbtipus.SelectedIndex, 0);
            // akktipusok index 5 sends 10 through tipusertekek; for the other type lists the index
            // itself is sent.
            par.tipus = l.tipusertekek != null ? l.tipusertekek[ti] : (short)ti;
            par.teteltipus = (short)cbtetelek.SelectedIndex;
            par.vevok = cbvevok.SelectedIndex;
            par.sorrend = (short)cbsorrend.SelectedIndex;
            par.fokonyviszamtol = fokszamtol.Text;
            par.fokonyviszamig = fokszamig.Text;
            int halaszt;
            // Empty or non-numeric text sends 0, because TryParse sets its output to 0 when it
            // fails.
            int.TryParse(tbhalaszt.Text, out halaszt);
            par.halaszt = halaszt;

            par.partnerek = cbpartnerek.SelectedIndex;
            // The selected group id is converted to an int, or 0 when no group is chosen.
            par.pcsopid = Convert.ToInt32(cbpcsop.SelectedValue ?? 0);

            par.reszletes = cbreszletes.IsChecked == true;
            par.nemnulla = cbnemnulla.IsChecked == true;
            // Passive-only is sent as 1 or 0, not as a bool.
            par.onlypassziv = cbpassziv.IsChecked == true ? 1 : 0;
            // 0 puts the group key before the work-number parameter text.
            par.ms_novekv = cbkodelol.IsChecked == true ? 0 : 1;

            // The grouping levels joined with '-' as the lists split them, and the columns of the
            // same levels for the query's ORDER BY.
            string[] kulcsok = { dbclient.MN, dbclient.HN, dbclient.VN };
            string[] oszlopok = { "brsz", "foszln", "vszln" };
            // The first level is always taken. Levels two and three are skipped at index 0 and
            // otherwise shifted down by one, so they index the same arrays. With cbcsop1=2,
            // cbcsop2=1 and cbcsop3=0 the levels are [2, 0], which gives display VN-MN and ORDER
            // BY "vszln, brsz".
            List<int> szintek = new List<int> { cbcsop1.SelectedIndex };
            if (cbcsop2.SelectedIndex > 0) szintek.Add(cbcsop2.SelectedIndex - 1);
            if (cbcsop3.SelectedIndex > 0) szintek.Add(cbcsop3.SelectedIndex - 1);
            par.csoportszempont = new Listacsoportszempont
            {
                display = string.Join("-", szintek.Select(i => kulcsok[i])),
                orderbyteljes = string.Join(", ", szintek.Select(i => oszlopok[i]))
            };

            par.mkell = chmkell.IsChecked == true;
            par.khkell = chkhkell.IsChecked == true;
            par.kvkell = chkvkell.IsChecked == true;
            par.mtipus = cbmtipus.SelectedIndex;
            par.khtipus = cbkhtipus.SelectedIndex;
            par.kvtipus = cbkvtipus.SelectedIndex;
            par.munkszamtol = tbmtol.Text;
            par.munkszamig = tbmig.Text;
            par.koltseghelytol = tbkhtol.Text;
            par.koltseghelyig = tbkhig.Text;
            par.koltsegviselotol = tbkvtol.Text;
            par.koltsegviseloig = tbkvig.Text;
            par.nemaktivmkell = chmnemaktiv.IsChecked == true;
            par.nemaktivkhkell = chkhnemaktiv.IsChecked == true;
            par.nemaktivkvkell = chkvnemaktiv.IsChecked == true;

            // With no form chosen, empty text is sent instead of null.
            par.nyomtip_azon = (cbnyomtip.SelectedValue as string) ?? string.Empty;
            // Null when no Excel list is chosen; btnLista_Click has already refused that case for
            // kexfej lists.
            par.kfej = cbkexfej.SelectedItem as kexfej;
        }
    }
}
