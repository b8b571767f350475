/*
 * Builds report 120. On load it shows the current period's dates and fills a grid with user rows
 * from the data provider. On click it copies the control values and that row list into a
 * Listaparams, sends it to the provider and opens the result on success. Dates are passed exactly
 * as picked and are only checked for being set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using naplodotnet.usercontrols;

namespace naplodotnet.listak
{
    public partial class statlista : UserControl
    {
        private naplodataprovider dbclient;
        public statlista()
        {
            dbclient = new naplodataprovider();
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(statlista_Loaded);
        }

        void statlista_Loaded(object sender, RoutedEventArgs e)
        {
            datumtol.SelectedDate = prgvar.Aktidoszak.idoszak_kezdete;
            datumig.SelectedDate = prgvar.Aktidoszak.idoszak_vege;
            dgItems.ItemsSource = dbclient.Stathozkruseradatok();
        }

        private void Controlbol(ref Listaparams par)
        {
            par.listakod = 120;
            par.output = (short)cbListatip.SelectedIndex;
            par.pdfoldaltip = cbOldaltip.SelectedIndex;
            par.pdffont = betutipcombo.SelectedIndex;
            // The today fallback is not reached from btnlista_Click, which rejects empty dates
            // before calling this.
            par.datumtol = datumtol.SelectedDate ?? DateTime.Today;
            par.datumig = datumig.SelectedDate ?? DateTime.Today;

            // The period is chosen from the start date.
            par.idoszak_azonosito = dbclient.GetIdoszak(par.datumtol).idoszak_azonosito;
            par.teteltipus = (short)this.cbteteltip.SelectedIndex;
            par.reszletes = cbreszletes.IsChecked ?? false;
            // Passes the list bound to the grid as is; the result is null if the source is not a
            // List<kruserkijelol>.
            par.userek = dgItems.ItemsSource as List<kruserkijelol>;
        }

        private void btnlista_Click(object sender, RoutedEventArgs e)
        {
            DateTime c = datumtol.SelectedDate ?? DateTime.MinValue;
            if (c == DateTime.MinValue) { MessageBox.Show("Kérem adjon meg egy dátumot!"); return; }

            DateTime h = datumig.SelectedDate ?? DateTime.MinValue;
            if (h == DateTime.MinValue) { MessageBox.Show("Kérem adjon meg egy dátumot!"); return; }
            Listaparams par = new Listaparams();
            Controlbol(ref par);

            bool sikerult = false;
            using (new StackedCursorOverride(Cursors.Wait))
            {
                // par is passed by ref; its pdffilename and output are read afterwards to show the
                // result.
                sikerult = dbclient.statlista(ref par);
            }
            if (sikerult)
            {
                prgvar.ListaView(par.pdffilename, par.output);
            }
            else
            {
                MessageBox.Show("A lista elkészítése sikertelen volt!");
            }

        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {

        }


    }
}
