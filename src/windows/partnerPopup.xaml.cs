/*
 * Shows a dialog that either enters a new partner (partnerid left at 0) or edits the partner whose
 * id the caller puts into partnerid before the window loads. partnerPopup_Loaded fetches that
 * partner's data and the group list into adat and fills the boxes. btOk_Click writes the trimmed
 * boxes back into the same adat.p and saves it with PartnerMuv. While a new partner's name is
 * typed, similar existing partners are listed, and a double click ends the dialog with the chosen
 * partner's id instead of creating one.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace naplodotnet
{
    /// <summary>
    /// Partner felvitele (partnerid 0) vagy módosítása. Sikeres rögzítés után partnerid a
    /// rögzített partner azonosítója és DialogResult true. Új partnernél a hasonló nevű meglévő
    /// partnerek közül is lehet választani; ekkor partnerid a választotté.
    /// </summary>
    public partial class partnerPopup : Window
    {
        public int partnerid = 0;
        /// <summary>
        /// One provider serves the loading, the similar-name search and the save.
        /// </summary>
        private naplodataprovider dbclient = new naplodataprovider();
        /// <summary>
        /// Filled in partnerPopup_Loaded and edited in place by btOk_Click, so OK relies on Loaded
        /// having run first.
        /// </summary>
        private PartnerModiAdat adat;

        public partnerPopup()
        {
            InitializeComponent();
            Loaded += partnerPopup_Loaded;
        }

        private void partnerPopup_Loaded(object sender, RoutedEventArgs e)
        {
            adat = dbclient.GetPartnerModiAdat(partnerid);
            partner p = adat.p;
            nev1.Text = p.nev1;
            nev2.Text = p.nev2;
            orszag.Text = p.orszag;
            irsz.Text = p.irsz;
            telepules.Text = p.telepules;
            utca.Text = p.utca;
            kozterjell.Text = p.kozterjell;
            hazszam.Text = p.hazszam;
            adoszam.Text = p.adoszam;
            euadoszam.Text = p.euadoszam;
            bankszam.Text = p.bankszam;
            // csoportot csak új partner kap (PartnerMuv a csoportkapcsolatot hozzáadja)
            csoport.ItemsSource = adat.cs;
            // If the group list is empty nothing gets selected, so btOk_Click sends group 0.
            csoport.SelectedIndex = 0;
            csoport.Visibility = txtcsoport.Visibility = hasonlok.Visibility = prgvar.BooleanToVisibility(partnerid == 0);
            nev1.Focus();
        }

        private void nev1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Edits of an existing partner never search, and under three trimmed characters the
            // list is cleared.
            if (partnerid != 0 || nev1.Text.Trim().Length < 3) { lbhasonlo.ItemsSource = null; return; }
            List<PartnerDisplay> h = dbclient.PartnerPopupAdatok(nev1.Text.Trim(), 20);
            lbhasonlo.ItemsSource = h;
            hasonlok.IsExpanded = h.Count > 0;
        }

        private void lbhasonlo_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PartnerDisplay pd = lbhasonlo.SelectedItem as PartnerDisplay;
            if (pd == null) return;
            // The existing partner is returned as the result and nothing is saved.
            partnerid = pd.partnerid;
            DialogResult = true;
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(nev1.Text))
            {
                MessageBox.Show("A partner nevét meg kell adni!");
                nev1.Focus();
                return;
            }
            partner p = adat.p;
            p.nev1 = nev1.Text.Trim();
            p.nev2 = nev2.Text.Trim();
            p.orszag = orszag.Text.Trim();
            p.irsz = irsz.Text.Trim();
            p.telepules = telepules.Text.Trim();
            p.utca = utca.Text.Trim();
            p.kozterjell = kozterjell.Text.Trim();
            p.hazszam = hazszam.Text.Trim();
            p.adoszam = adoszam.Text.Trim();
            p.euadoszam = euadoszam.Text.Trim();
            p.bankszam = bankszam.Text.Trim();
            if (partnerid == 0) p.kruserid = prgvar.Aktuseradat.kruserid;
            pcsoptip cs = csoport.SelectedItem as pcsoptip;
            // An edited partner never gets a group, even if one is selected.
            adat.pcstipid = (partnerid == 0 && cs != null) ? cs.pcstipid : 0;
            // The last argument is 0 for a new partner and 1 for a modification. A result of 0 or
            // less means failure, and the window stays open.
            int ujid = dbclient.PartnerMuv(null, adat, (short)(partnerid == 0 ? 0 : 1));
            if (ujid <= 0)
            {
                MessageBox.Show("A partner rögzítése nem sikerült.", "Hiba");
                return;
            }
            partnerid = ujid;
            DialogResult = true;
        }
    }
}
