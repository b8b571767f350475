using System;
using System.Windows;

namespace naplodotnet.bevallas
{
    /// <summary>
    /// Bevallás készítése: a kiválasztott nyomtatvány bevallási állományát (XML) a
    /// naplodataprovider.Navabevjavaxmlfelad írja meg a megadott időszakra és állományba.
    /// </summary>
    public partial class bevallaskeszit : Window
    {
        /// <summary>A nyomtatvány azonosítója (apeh_nyt.nyomtip_azon); a megnyitás előtt kell beállítani.</summary>
        public string nyomtnev;
        private naplodataprovider dbclient = new naplodataprovider();

        public bevallaskeszit()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            tbnyomtatvany.Text = nyomtnev;
            dpdatumtol.SelectedDate = prgvar.Aktidoszak.idoszak_kezdete;
            dpdatumig.SelectedDate = prgvar.Aktidoszak.idoszak_vege ?? DateTime.Today;
            tbfilenev.Text = nyomtnev + ".xml";
        }

        private void btntallozas_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog { Filter = "XML (*.xml)|*.xml", FileName = tbfilenev.Text };
            if (dlg.ShowDialog(this) == true) tbfilenev.Text = dlg.FileName;
        }

        private void btnok_Click(object sender, RoutedEventArgs e)
        {
            if (dpdatumtol.SelectedDate == null || dpdatumig.SelectedDate == null || dpdatumig.SelectedDate < dpdatumtol.SelectedDate || string.IsNullOrWhiteSpace(tbfilenev.Text))
            {
                MessageBox.Show("Adja meg a kezdő dátumot, a kezdőnél nem korábbi záró dátumot és az állomány nevét!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            string err = string.Empty;
            if (dbclient.Navabevjavaxmlfelad(nyomtnev, dpdatumtol.SelectedDate.Value, dpdatumig.SelectedDate.Value, tbfilenev.Text, prgvar.Aktidoszak, ref err))
            {
                MessageBox.Show("A bevallás elkészült: " + tbfilenev.Text, Title, MessageBoxButton.OK, MessageBoxImage.Information);
                DialogResult = true;
            }
            else
            {
                MessageBox.Show("A bevallás nem készült el:" + Environment.NewLine + err, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
