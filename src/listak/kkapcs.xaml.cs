/*
 * Shows and edits the per-period list of osziparam rows in a grid. Every add, insert, edit, delete
 * or checkbox change writes the whole list back for the period found from the datumtol picker.
 * When the date changes, the list is reloaded for the period containing that date. The akt field
 * remembers the row to reselect after each rebind. btnLista_Click fills a Listaparams from the
 * controls and the current list, then hands it to the report call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace naplodotnet.listak
    {
    /// <summary>
    /// Interaction logic for kkapcs.xaml
    /// </summary>
    public partial class kkapcs : UserControl
        {

        #region Adatok

        /// <summary>
        /// Creates the data client that is used for every period lookup, load and save in this
        /// control.
        /// </summary>
        private naplodataprovider dbclient;
        /// <summary>
        /// The in-memory rows for the selected period. It is replaced on each date change and saved
        /// as a whole after each edit.
        /// </summary>
        private List<osziparam> osziparams;
        /// <summary>
        /// The row that the next rebind selects and scrolls to. A null value makes the rebind fall
        /// back to the first row.
        /// </summary>
        private osziparam akt; // ez az aktuálisan megjelenített rekord
        private Listaparams par; // a listaparam
        #endregion Adatok


        #region Initialize and Load
        public kkapcs()
            {
            dbclient = new naplodataprovider();
            osziparams = new List<osziparam>();
            akt = null;
            par = new Listaparams();
            InitializeComponent();
            Loaded += new RoutedEventHandler(kkapcs_Loaded);
            }

        private void kkapcs_Loaded(object sender, RoutedEventArgs e)
            {
            // Sets the picker to the last day of the period's starting month: first of that month,
            // plus one month, minus one day.
            datumtol.Value = new DateTime(prgvar.Aktidoszak.idoszak_kezdete.Year, prgvar.Aktidoszak.idoszak_kezdete.Month, 1).AddMonths(1).AddDays(-1); // a hónap utolsó napja
            datumtol.ValueChanged += new RoutedPropertyChangedEventHandler<object>(datumtol_ValueChanged);

            // The value above was set before the handler was attached, so it triggered no load;
            // this call does the initial load.
            datumtol_ValueChanged(null, null);
            }
        #endregion Initialize and Load

        #region Eventek

        /// <summary>
        /// Resolves the period containing the picked date (today when the picker is empty), then
        /// loads and shows that period's rows.
        /// </summary>
        private void datumtol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
            {
            var idoszakrekord = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
            osziparams = dbclient.GetAllKKapcs(idoszakrekord.idoszak_azonosito);
            dgitemsb_databind();
            }

        /// <summary>
        /// The checkbox Tag holds the row's srsz. The matching row's kell flag is updated, and the
        /// whole list is then saved, even when no row matches.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
            {
            var currentor = osziparams.Find(x => x.srsz == Convert.ToInt32((sender as CheckBox).Tag));
            if (currentor != null)
                currentor.kell = Convert.ToBoolean((sender as CheckBox).IsChecked);
            var idoszakrekord = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
            dbclient.SetAllKkapcs(idoszakrekord.idoszak_azonosito, osziparams);
            }



        #endregion Eventek


        #region List- és egyéb műveletek
        /// <summary>
        /// Clearing ItemsSource before reassigning it makes the grid re-read the plain List, which
        /// sends no change notifications.
        /// </summary>
        private void dgitemsb_databind()
            {
            dgItemsb.ItemsSource = null;
            dgItemsb.ItemsSource = osziparams;
            if (osziparams.Count() > 0)
                {
                if (akt != null)
                    {
                    dgItemsb.SelectedItem = akt;
                    // Layout is forced so the row exists before ScrollIntoView is asked to reach
                    // it.
                    dgItemsb.UpdateLayout();
                    dgItemsb.ScrollIntoView(dgItemsb.SelectedItem);
                    }
                else
                    {
                    dgItemsb.SelectedIndex = 0;
                    dgItemsb.UpdateLayout();
                    dgItemsb.ScrollIntoView(dgItemsb.SelectedItem);
                    }
                }
            }
        /// <summary>
        /// Renumbers srsz in list order as 100, 200, 300, and so on, so the order stored with the
        /// saved list matches the list position.
        /// </summary>
        private void Atsorszamoz()
            {
            int i = 100;
            foreach (var or in osziparams)
                {
                or.srsz = i;
                i += 100;
                }
            }

        /// <summary>
        /// Appends a row after the last one. With an empty list, akt is a fresh object whose
        /// IndexOf is -1, so the insert goes to index 0.
        /// </summary>
        private void btn_uj_Click(object sender, RoutedEventArgs e)
            {
            akt = osziparams.LastOrDefault();
            if (akt == null)
                akt = new osziparam();
            osziparam elem = new osziparam();
            int k = osziparams.IndexOf(akt);
            elem.srsz = akt.srsz + 100;
            elem.type = "text";
            // The row is inserted and saved only if the dialog returned OK; a cancelled dialog
            // leaves the list unchanged.
            if (HooPopupPoup(elem, true))
                {
                osziparams.Insert(k + 1, elem);
                akt = elem;
                Atsorszamoz();
                var idoszakrekord = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
                if (dbclient.SetAllKkapcs(idoszakrekord.idoszak_azonosito, osziparams))
                    dgitemsb_databind();
                else
                    MessageBox.Show("Hiba történt a munkatárs adatok felvétele során!");
                }
            }

        /// <summary>
        /// Inserts a new row directly after the selected one.
        /// </summary>
        private void btn_ins_Click(object sender, RoutedEventArgs e)
            {
            akt = dgItemsb.SelectedItem as osziparam;
            if (akt == null)
                return;
            osziparam elem = new osziparam();
            int k = osziparams.IndexOf(akt);
            if (akt != osziparams.Last())
                {
                osziparam elem2 = osziparams[k + 1];
                // A provisional srsz halfway to the next row: for example, 200 and 300 give 250.
                // Atsorszamoz then renumbers every row in steps of 100.
                elem.srsz = akt.srsz + (elem2.srsz - akt.srsz) / 2;
                }
            else
                {
                elem.srsz = akt.srsz + 100;
                }
            elem.type = "text";
            if (HooPopupPoup(elem, true))
                {
                osziparams.Insert(k + 1, elem);
                akt = elem;
                Atsorszamoz();
                var idoszakrekord = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
                if (dbclient.SetAllKkapcs(idoszakrekord.idoszak_azonosito, osziparams))
                    dgitemsb_databind();
                else
                    MessageBox.Show("Hiba történt a munkatárs adatok felvétele során!");
                }
            }

        private void btn_del_Click(object sender, RoutedEventArgs e)
            {
            akt = dgItemsb.SelectedItem as osziparam;
            if (akt == null)
                return;
            // Removal happens only after the user confirms. On a successful save akt is cleared,
            // so the rebind selects the first row.
            if (MessageBox.Show("Biztosan törölni kívánja ezt az adatot?", "Törlés", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                osziparams.Remove(akt);
                var idoszakrekord = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
                if (dbclient.SetAllKkapcs(idoszakrekord.idoszak_azonosito, osziparams))
                    {
                    akt = null;
                    dgitemsb_databind();
                    }
                else
                    MessageBox.Show("Hiba történt a munkatárs adatok felvétele során!");
                }
            }

        /// <summary>
        /// The dialog writes into the selected object itself, so on OK the list already holds the
        /// edited values before it is renumbered and saved.
        /// </summary>
        private void btn_modi_Click(object sender, RoutedEventArgs e)
            {
            akt = dgItemsb.SelectedItem as osziparam;
            if (akt == null)
                return;
            if (HooPopupPoup(akt, false))
                {
                Atsorszamoz();
                var idoszakrekord = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
                if (dbclient.SetAllKkapcs(idoszakrekord.idoszak_azonosito, osziparams))
                    dgitemsb_databind();
                else
                    MessageBox.Show("Hiba történt a munkatárs adatok felvétele során!");
                }
            }

        /// <summary>
        /// Opens the modal editor for adat; newor picks the title. The period id is passed so the
        /// dialog can load its lookup data. Returns true only when the dialog closed with OK; a
        /// null DialogResult counts as false.
        /// </summary>
        private bool HooPopupPoup(osziparam adat, bool newor)
            {
            kkapcspopup hoopopup = new kkapcspopup();
            if (newor)
                hoopopup.txtTitle.Text = "Üres karakter rekord hozzáadása";
            else
                hoopopup.txtTitle.Text = "Üres karakter rekord szerkesztése";
            hoopopup.Owner = Application.Current.MainWindow;
            hoopopup.adat = adat;
            var idoszakrekord = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
            hoopopup.idoszak_azonosito = idoszakrekord.idoszak_azonosito;
            hoopopup.ShowDialog();
            return ((hoopopup.DialogResult.HasValue) ? hoopopup.DialogResult.Value : false);
            }
        #endregion List- és egyéb műveletek

        private void btnLista_Click(object sender, RoutedEventArgs e)
            {
            // DateTime.MinValue marks an empty picker, which stops the report with a message.
            DateTime datumtol = this.datumtol.Value ?? DateTime.MinValue;
            idoszakwidthparams idoszakrekord = dbclient.GetIdoszak(datumtol);
            if (datumtol == DateTime.MinValue)
                {
                MessageBox.Show("Nincs érvényes dátum megadva");
                return;
                }
            Listaparams par = new Listaparams();
            // par is filled from the controls and then passed by ref to KKapcslista; its
            // pdffilename and output then go to prgvar.ListaView.
            Controlbol(ref par);
            bool OK = false;
            // The wait cursor is shown only while the report call runs; disposing the override
            // restores the cursor.
            using (new StackedCursorOverride(Cursors.Wait))
                {
                OK = dbclient.KKapcslista(ref par);
                }
            if (OK)
                prgvar.ListaView(par.pdffilename, par.output);
            else
                MessageBox.Show("Lista készítése nem sikerült");
            }
        /// <summary>
        /// Copies the combo box selections by index. The date is moved to the last day of its
        /// month, the period is looked up for that day, and the list is shared by reference rather
        /// than copied.
        /// </summary>
        private void Controlbol(ref Listaparams par)
            {
            par.listakod = 108;
            par.output = (short)cbListatip.SelectedIndex;
            par.pdfoldaltip = cbOldaltip.SelectedIndex;
            par.pdffont = betutipcombo.SelectedIndex;

            var dt = this.datumtol.Value ?? DateTime.Today;
            par.datumtol = new DateTime(dt.Year, dt.Month, 1).AddMonths(1).AddDays(-1); // a hónap utolsó napja                        
            par.idoszak_azonosito = dbclient.GetIdoszak(par.datumtol).idoszak_azonosito;
            par.osziparams = this.osziparams;

            }
        }
    }
