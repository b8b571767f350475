/*
 * Shows the monthly summary rows stored for the period that contains the start date, and produces
 * the monthly summary list for a date range. The row list in osziparams is loaded from the data
 * provider, shown in the grid, and edited through the hoopopup dialog. After each successful add,
 * insert or edit, the rows are renumbered and the whole list is saved under the period's id; after
 * a delete it is saved without renumbering. The grid is then rebound, and akt decides which row is
 * selected afterwards. The list button checks both dates against the period, copies the on-screen
 * settings into a Listaparams, and shows the generated file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace naplodotnet.listak
{
    public partial class haviosszesito : UserControl
    {
        naplodataprovider dbclient;
        List<osziparam> osziparams;
        osziparam akt;
        Listaparams par;

        public haviosszesito()
        {
            dbclient = new naplodataprovider();
            osziparams = new List<osziparam>();
            akt = null;
            par = new Listaparams();

            InitializeComponent();
            this.Loaded += new RoutedEventHandler(haviosszesito_Loaded);
        }

        /// <summary>
        /// The dates are filled in before the handler is attached, so these assignments do not
        /// trigger a reload; the direct call then loads the rows once.
        /// </summary>
        void haviosszesito_Loaded(object sender, RoutedEventArgs e)
        {
            datumtol.Value = prgvar.Aktidoszak.idoszak_kezdete;
            datumig.Value = prgvar.Aktidoszak.idoszak_vege;
            datumtol.ValueChanged += new RoutedPropertyChangedEventHandler<object>(datumtol_ValueChanged);
            datumtol_ValueChanged(null, null);
        }

        /// <summary>
        /// Only the start date reloads the rows; a null date falls back to today. Changing the end
        /// date does not reload.
        /// </summary>
        private void datumtol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            idoszakwidthparams idoszak = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
            osziparams = dbclient.GetAllHaviossz(idoszak.idoszak_azonosito);
            dgitemsb_databind();
        }

        void dgitemsb_databind()
        {
            // Clearing the source first makes the grid read the same List instance again, because
            // assigning the same reference would not refresh it.
            dgItemsb.ItemsSource = null;
            dgItemsb.ItemsSource = osziparams;
            if (osziparams.Count() > 0)
            {
                // The row held in akt is selected again if there is one; otherwise the first row
                // is. UpdateLayout runs before ScrollIntoView so the row exists to scroll to.
                if (akt != null)
                {
                    dgItemsb.SelectedItem = akt;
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
        /// Renumbers in list order in steps of 100, so three rows get 100, 200 and 300, and the
        /// next insert has room for a midpoint.
        /// </summary>
        private void Atsorszamoz()
        {
            int sorszam = 100;
            foreach (var o in osziparams)
            {
                o.srsz = sorszam;
                sorszam += 100;
            }
        }

        #region Databázisművelelek

        private void btn_uj_Click(object sender, RoutedEventArgs e)
        {
            // On an empty list akt is a fresh object that is not in the list, so IndexOf gives -1
            // and the new row is inserted at index 0.
            akt = osziparams.LastOrDefault();
            if (akt == null) akt = new osziparam();
            osziparam o = new osziparam();
            int i = osziparams.IndexOf(akt);

            o.srsz = akt.srsz + 100;
            o.type = kellObjektum.aszoveg;

            // The dialog writes into o. The row is added and saved only when the dialog returns
            // true.
            if (HooPopupPoup(o, true))
            {
                osziparams.Insert(i + 1, o);
                akt = o;

                Atsorszamoz();
                idoszakwidthparams idoszak = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
                // The whole list is saved for the period of the start date. If the save fails, the
                // message is shown and the grid is not rebound.
                if (dbclient.SetAllHaviossz(idoszak.idoszak_azonosito, osziparams))
                {
                    dgitemsb_databind();
                }
                else
                {
                    MessageBox.Show(kellObjektum.txaoszlopok12);
                }
            }
        }

        private void btn_ins_Click(object sender, RoutedEventArgs e)
        {
            akt = dgItemsb.SelectedItem as osziparam;
            if (akt == null) return;

            osziparam o = new osziparam();
            int i = osziparams.IndexOf(akt);

            // The new row's number falls halfway between the selected row and the next one, for
            // example 250 between 200 and 300. After the last row it is 100 higher.
            if (akt != osziparams.Last())
            {
                osziparam to = osziparams[i + 1];
                o.srsz = akt.srsz + (to.srsz - akt.srsz) / 2;
            }
            else
            {
                o.srsz = akt.srsz + 100;
            }
            o.type = kellObjektum.aszoveg;

            if (HooPopupPoup(o, true))
            {
                osziparams.Insert(i + 1, o);
                akt = o;

                Atsorszamoz();
                idoszakwidthparams idoszak = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
                if (dbclient.SetAllHaviossz(idoszak.idoszak_azonosito, osziparams))
                {
                    dgitemsb_databind();
                }
                else
                {
                    MessageBox.Show(kellObjektum.txaoszlopok12);
                }
            }
        }

        private void btn_del_Click(object sender, RoutedEventArgs e)
        {
            akt = dgItemsb.SelectedItem as osziparam;
            if (akt == null) return;
            // The row is removed only after an OK confirmation. There is no renumbering here, so
            // removing 200 from 100, 200, 300 leaves 100 and 300.
            if (MessageBox.Show(kellObjektum.txAllistatorl, kellObjektum.txMindentorol, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                osziparams.Remove(akt);
                idoszakwidthparams idoszak = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
                if (dbclient.SetAllHaviossz(idoszak.idoszak_azonosito, osziparams))
                {
                    // akt is cleared so that the rebind selects the first row.
                    akt = null;
                    dgitemsb_databind();
                }
                else
                {
                    MessageBox.Show(kellObjektum.txaoszlopok12);
                }
            }
        }

        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            akt = dgItemsb.SelectedItem as osziparam;
            if (akt == null) return;
            // The dialog edits the selected object in place, so the list already holds the changes
            // when it is saved.
            if (HooPopupPoup(akt, false))
            {
                Atsorszamoz();
                idoszakwidthparams idoszak = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
                if (dbclient.SetAllHaviossz(idoszak.idoszak_azonosito, osziparams))
                {
                    dgitemsb_databind();
                }
                else
                {
                    MessageBox.Show(kellObjektum.txaoszlopok12);
                }
            }
        }
        #endregion

        /// <summary>
        /// Shows the dialog modally on the selected row object, with the title for a new row or an
        /// edited row chosen by newor. It returns true only when the dialog result is true; a null
        /// result counts as false.
        /// </summary>
        bool HooPopupPoup(osziparam adat, bool newor)
        {
            hoopopup dlg = new hoopopup();
            if (newor) dlg.txtTitle.Text = kellObjektum.aoszlopujBlt;
            else dlg.txtTitle.Text = kellObjektum.aoszlopmodBlt;
            dlg.Owner = Application.Current.MainWindow;
            dlg.adat = adat;
            idoszakwidthparams idoszak = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
            dlg.idoszak_azonosito = idoszak.idoszak_azonosito;
            dlg.ShowDialog();
            return dlg.DialogResult.HasValue && dlg.DialogResult.Value;
        }

        private void btnLista_Click(object sender, RoutedEventArgs e)
        {
            // A null start date becomes MinValue and is rejected below with a message.
            DateTime dattol = datumtol.Value ?? DateTime.MinValue;

            idoszakwidthparams idszak = dbclient.GetIdoszak(dattol);

            if (dattol == DateTime.MinValue)
            {
                MessageBox.Show(kellObjektum.aHaviosszlNincs);
                return;
            }
            // A period with no end date is treated as ending one year from today. Both dates must
            // fall inside the period of the start date.
            if (idszak.idoszak_kezdete > dattol || dattol > (idszak.idoszak_vege ?? DateTime.Today.AddYears(1)))
            {
                MessageBox.Show(kellObjektum.aidoszakElso);
                return;
            }

            DateTime datig = datumig.Value ?? DateTime.MinValue;
            if (datig == DateTime.MinValue)
            {
                MessageBox.Show(kellObjektum.adatumVegNincs);
                return;
            }
            if (idszak.idoszak_kezdete > datig || datig > (idszak.idoszak_vege ?? DateTime.Today.AddYears(1)))
            {
                MessageBox.Show(kellObjektum.adatumVegNincsIdoTart);
                return;
            }

            //PDF-Listát előállítani
            Listaparams par = new Listaparams();
            Controlbol(ref par);

            bool ret = false;
            // The wait cursor lasts only while the list is being produced, and it is restored when
            // the using block ends.
            using (new StackedCursorOverride(Cursors.Wait))
            {
                ret = dbclient.Haviosszlista(ref par);
            }
            if (ret)
            {
                prgvar.ListaView(par.pdffilename, par.output);
            }
            else
            {
                MessageBox.Show(kellObjektum.aNemevGyarto);
            }
        }

        /// <summary>
        /// Copies the screen settings into par; listakod is set to the fixed value 107.
        /// </summary>
        private void Controlbol(ref Listaparams par)
        {
            par.listakod = 107;
            par.output = (short)cbListatip.SelectedIndex;

            par.pdfoldaltip = cbOldaltip.SelectedIndex;
            par.pdffont = betutipcombo.SelectedIndex;

            par.datumtol = datumtol.Value ?? DateTime.Today;
            par.datumig = datumig.Value ?? DateTime.Today;
            // The period id is looked up for the middle of the range. Integer division means a
            // 31-day span gives the date 15 days after the start.
            TimeSpan ts = par.datumig - par.datumtol;
            DateTime date = par.datumtol.AddDays(ts.Days / 2);
            par.idoszak_azonosito = dbclient.GetIdoszak(date).idoszak_azonosito;
            par.tipus = (short)cbtipus.SelectedIndex;
            par.teteltipus = (short)cbtetelek.SelectedIndex;
            // An undetermined checkbox counts as checked.
            par.reszletes = cbreszletes.IsChecked ?? true;
            par.nemnulla = cbnemnulla.IsChecked ?? true;
            par.osziparams = osziparams;
        }
    }
}
