/*
 * A WPF control that collects the settings for a report with list code 111 and starts it. On load,
 * the date pickers take the current period's bounds and the chart of accounts for the start date's
 * period is loaded. That account list feeds both account-number boxes and the prefilled range, and
 * it is reloaded whenever the start date changes. The two type combos show or hide the matching
 * fields. The list button checks both dates against the start date's period, copies every control
 * into a Listaparams and runs one of two report queries.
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
    /// Interaction logic for gazdasagies.xaml
    /// </summary>
    public partial class gazdasagies : UserControl
    {
        naplodataprovider dbclient = new naplodataprovider();
        /// <summary>
        /// Chart of accounts for the period of the start date; account-field code reads its first
        /// and last entries, so it must be loaded and non-empty first.
        /// </summary>
        List<szamlatukornaplo> tukor;

        int listakod = 111;
        string listaparam = string.Empty;
        Listaparams par = new Listaparams();

        public gazdasagies()
        {
            InitializeComponent();
            this.Loaded += gazdasagies_Loaded;
        }

        /// <summary>
        /// Handlers are attached only after the pickers are filled, so those assignments raise no
        /// events. The two direct calls then load the account list and set field visibility by
        /// hand.
        /// </summary>
        void gazdasagies_Loaded(object sender, RoutedEventArgs e)
        {
            datumtol.Value = prgvar.Aktidoszak.idoszak_kezdete;
            datumig.Value = prgvar.Aktidoszak.idoszak_vege;
            listaparam = dbclient.GetListaParam(listakod);
            datumtol.ValueChanged += datumtol_ValueChanged;
            cbtipus.SelectionChanged += cblisttip_SelectionChanged;
            cbfksztipus.SelectionChanged += cbfksztipus_SelectionChanged;
            cbtipus.SelectionChanged += cbtipus_SelectionChanged;

            datumtol_ValueChanged(null, null);
            cbtipus_SelectionChanged(null, null);
        }

        /// <summary>
        /// Type 1 shows the account-range fields; type 0 shows the exclusion row and the
        /// serial-number checkbox instead.
        /// </summary>
        void cbtipus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            k0.Visibility = prgvar.BooleanToVisibility(cbtipus.SelectedIndex == 1);
            k1.Visibility = prgvar.BooleanToVisibility(cbtipus.SelectedIndex == 1);
            k2.Visibility = prgvar.BooleanToVisibility(cbtipus.SelectedIndex == 1);
            cbfksztipus.Visibility = prgvar.BooleanToVisibility(cbtipus.SelectedIndex == 1);
            fokszamtol.Visibility = prgvar.BooleanToVisibility(cbtipus.SelectedIndex == 1);
            fokszamig.Visibility = prgvar.BooleanToVisibility(cbtipus.SelectedIndex == 1);

            k01.Visibility = prgvar.BooleanToVisibility(cbtipus.SelectedIndex == 0);
            cbsorszam.Visibility = prgvar.BooleanToVisibility(cbtipus.SelectedIndex == 0);

            if (cbtipus.SelectedIndex == 0)
            {
                k00.Text = "Kért számlák kizárása: ";
            }
            else
            {
                k00.Text = "Folyamatos adatok: ";
                // Applies the account-mode layout, which the visibility lines above would
                // otherwise override.
                cbfksztipus_SelectionChanged(null, null);
            }
        }

        /// <summary>
        /// Mode 0 shows the upper bound and prefills the lower box with the first account. Other
        /// modes clear the box and apply a numeric mask.
        /// </summary>
        void cbfksztipus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            k2.Visibility = prgvar.BooleanToVisibility(cbfksztipus.SelectedIndex == 0);
            fokszamig.Visibility = prgvar.BooleanToVisibility(cbfksztipus.SelectedIndex == 0);

            if (cbfksztipus.SelectedIndex == 0)
            {
                k1.Text = "Főkönyvi számla: ";
                fokszamtol.Mask = "";
                fokszamtol.Text = tukor.First().fokszam;
            }
            else
            {
                k1.Text = "Tól: ";
                fokszamtol.Mask = "n999999999";
                fokszamtol.Text = string.Empty;
            }
        }

        void cblisttip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        void datumtol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // With no date chosen, today's period is used.
            idoszakwidthparams param = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
            tukor = dbclient.GetAllSzamlatukor((int)param.idoszak_azonosito, true);
            fokszamtol.tukor = tukor;
            fokszamig.tukor = tukor;
            // The range is prefilled only in mode 0, with the first and last accounts of the list.
            if (cbfksztipus.SelectedIndex == 0)
            {
                fokszamtol.Text = tukor.First().fokszam;
                fokszamig.Text = tukor.Last().fokszam;
            }
        }

        private void btnLista_Click(object sender, RoutedEventArgs e)
        {
            DateTime datumt = datumtol.Value ?? DateTime.MinValue;
            // A missing date becomes MinValue, which the next check rejects.
            idoszakwidthparams param = dbclient.GetIdoszak(datumt);
            if (datumt == DateTime.MinValue)
            {
                MessageBox.Show("Nem megfelelő \"Tól\" dátum!");
                return;
            }
            // Both dates must fall inside the start date's period; a period with no end is bounded
            // at one year from today.
            if (param.idoszak_kezdete > datumt || datumt > (param.idoszak_vege ?? DateTime.Today.AddYears(1)))
            {
                MessageBox.Show("Nem kezelhető a \"Tól\" dátum!");
                return;
            }

            DateTime datumi = datumig.Value ?? DateTime.MinValue;
            if (datumi == DateTime.MinValue)
            {
                MessageBox.Show("Nem megfelelő \"Ig\" dátum!");
                return;
            }
            if (param.idoszak_kezdete > datumi || datumi > (param.idoszak_vege ?? DateTime.Today.AddYears(1)))
            {
                MessageBox.Show("Nem kezelhető az \"Ig\" dátum!");
                return;
            }
            Listaparams par = new Listaparams();
            Controlbol(ref par);
            bool siker = false;
            using (new StackedCursorOverride(Cursors.Wait))
            {
                // Type 0 runs the first query and any other type runs the second. The wait cursor
                // is reset when the using block ends.
                if (par.tipus == 0)
                    siker = dbclient.Gazdasagieslista1(ref par);
                else
                    siker = dbclient.Gazdasagieslista2(ref par);
            }
            if (siker)
            {
                prgvar.ListaView(par.pdffilename, par.output);
            }
            else
            {
                MessageBox.Show("Elkészítése sikertelen.");
            }
        }



        void Controlbol(ref Listaparams par)
        {
            par.listakod = listakod;
            par.output = (short)cbListatip.SelectedIndex;
            par.pdfoldaltip = cbOldaltip.SelectedIndex;
            par.pdffont = betutipcombo.SelectedIndex;

            DateTime datum = datumtol.Value ?? DateTime.Today;
            // The range is widened to whole months: the start snaps to the 1st. The end goes to
            // the first of the following month minus a day, so a February value in a leap year
            // gives the 29th.
            par.datumtol = new DateTime(datum.Year, datum.Month, 1);
            datum = datumig.Value ?? DateTime.Today;
            par.datumig = new DateTime(datum.Year, datum.Month, 1).AddMonths(1).AddDays(-1);
            par.tipus = (short)cbtipus.SelectedIndex;
            par.teteltipus = (short)cbtetelek.SelectedIndex;

            TimeSpan t = par.datumig - par.datumtol;
            // The period is looked up for the middle day. For the 1st to the 31st, 30 days / 2 =
            // 15, which gives the 16th.
            DateTime idkozep = par.datumtol.AddDays(t.Days / 2);
            par.idoszak_azonosito = dbclient.GetIdoszak(idkozep).idoszak_azonosito;

            par.fokonyviszamtol = fokszamtol.Text;
            par.fokonyviszamig = fokszamig.Text;

            par.mtipus = (short)cbfksztipus.SelectedIndex;
            par.sorrend = (short)cbsorrend.SelectedIndex;

            // This is true only when the box is explicitly unchecked, so an indeterminate state
            // counts as false. sorszamis is true only when the box is checked.
            par.folyamatos = cbfolyamatos.IsChecked == false;
            par.sorszamis = cbsorszam.IsChecked == true;
        }

    }
}
