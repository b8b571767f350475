/*
 * Runs the accounting-period operations in three modes, chosen through Muvelet before the window
 * is shown: split off a new period, change the current period (year opening), or delete it.
 * Window_Loaded prepares the fields for each mode. A new period is prefilled after the last
 * period. The other modes show prgvar.Aktidoszak, with fields locked as the mode allows. btnok
 * builds an idoszak, validates it, checks Idoszaktorolheto when deleting, and passes it to
 * IdoszakMuv with the chosen template and the mode number. DialogResult is set only on success.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace naplodotnet
{
    /// <summary>
    /// Időszakműveletek ablaka: új időszak leválasztása sablonból, az időszak nevének és végének
    /// módosítása (évnyitás), időszak törlése. A munkát a naplodataprovider.IdoszakMuv végzi, a
    /// muvelet az ő newormodi paramétere.
    /// </summary>
    public partial class frmidoszakmuveletek : Window
    {
        /// <summary>
        /// The values are cast to short and passed to IdoszakMuv as the mode number, so these
        /// numbers must stay as they are.
        /// </summary>
        public enum muvelet : short
        {
            idoszaklevalaszt = 0,
            evnyitas = 1,
            idoszaktorles = 2
        }

        /// <summary>A végzendő művelet; a megnyitás előtt kell beállítani.</summary>
        public muvelet Muvelet = muvelet.idoszaklevalaszt;
        private naplodataprovider dbclient = new naplodataprovider();

        public frmidoszakmuveletek()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (Muvelet == muvelet.idoszaklevalaszt)
            {
                Title = "Új időszak";
                // The new period follows the last one, for a year.
                DateTime kezdete = (dbclient.UtolsoIdoszak().idoszak_vege ?? DateTime.Today).AddDays(1);
                dpkezdete.SelectedDate = kezdete;
                // One year minus one day, so a period starting on a month's first day ends on the
                // last day before the same date a year later.
                dpvege.SelectedDate = kezdete.AddYears(1).AddDays(-1);
                tbnev.Text = kezdete.Year.ToString();
                // IdoszakParamFeldolgoz copies the previous period's rows for StandardTemplate.xml.
                List<sablon> sablonok = new List<sablon> { new sablon { displnev = "Az előző időszak adatai", filenev = "StandardTemplate.xml" } };
                // The previous-period entry comes first and is selected by default; the stored
                // templates follow it.
                sablonok.AddRange(dbclient.GetAllSablon((short)0));
                cbsablon.ItemsSource = sablonok;
                cbsablon.SelectedIndex = 0;
            }
            else
            {
                Title = Muvelet == muvelet.evnyitas ? "Évnyitás" : "Időszak törlése";
                tbnev.Text = prgvar.Aktidoszak.idoszak_nev;
                dpkezdete.SelectedDate = prgvar.Aktidoszak.idoszak_kezdete;
                dpvege.SelectedDate = prgvar.Aktidoszak.idoszak_vege;
                // An existing period's start cannot change; for deletion, the name and end are
                // also locked but shown.
                dpkezdete.IsEnabled = false;
                lblsablon.Visibility = cbsablon.Visibility = Visibility.Collapsed;
                tbnev.IsReadOnly = Muvelet == muvelet.idoszaktorles;
                dpvege.IsEnabled = Muvelet == muvelet.evnyitas;
            }
        }

        private void btnok_Click(object sender, RoutedEventArgs e)
        {
            // Id 0 marks a new period; the other modes act on the current one.
            idoszak adat = new idoszak
            {
                idoszak_azonosito = Muvelet == muvelet.idoszaklevalaszt ? (short)0 : prgvar.Aktidoszak_id,
                idoszak_nev = tbnev.Text,
                idoszak_kezdete = dpkezdete.SelectedDate,
                idoszak_vege = dpvege.SelectedDate,
                hasznalt = 0
            };
            // An end before the start is rejected; a one-day period with equal dates passes.
            if (string.IsNullOrWhiteSpace(adat.idoszak_nev) || adat.idoszak_kezdete == null || adat.idoszak_vege == null || adat.idoszak_vege < adat.idoszak_kezdete)
            {
                MessageBox.Show("Adja meg az időszak nevét, kezdetét és a kezdetnél nem korábbi végét!", Title);
                return;
            }
            // Checked only for deletion, before IdoszakMuv is called.
            if (Muvelet == muvelet.idoszaktorles && !dbclient.Idoszaktorolheto(adat.idoszak_azonosito))
            {
                MessageBox.Show("Az időszak nem törölhető!", Title);
                return;
            }
            string err = string.Empty;
            // In the modes other than a new period, cbsablon has no items, so the template passed
            // is null.
            if (dbclient.IdoszakMuv(adat, cbsablon.SelectedItem as sablon, (short)Muvelet, ref err))
            {
                DialogResult = true;
            }
            else
            {
                // err is filled in by IdoszakMuv through ref.
                MessageBox.Show("A művelet nem sikerült:" + Environment.NewLine + err, Title);
            }
        }
    }
}
