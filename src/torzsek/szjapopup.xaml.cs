/*
 * A dialog creates or modifies one szjatabla row. The caller sets uj, and for a modification it
 * prefills the controls and szjaid. On load, a new row gets default dates spanning from
 * idoszak_kezdete of the active period to the end of that year. OK checks both dates, builds a row
 * and saves it with SzjatablaMuv. It then leaves the row's id in szjaid for the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace naplodotnet.torzsek
{
    public partial class szjapopup : Window
    {
        /// <summary>
        /// Only affects the default dates on load. The save operation is chosen from szjaid
        /// instead.
        /// </summary>
        public bool uj;
        naplodataprovider dbclient;
        public int szjaid;

        public szjapopup()
        {
            InitializeComponent();
            uj = false;
            dbclient = new naplodataprovider();
            szjaid = 0;
            Loaded += new RoutedEventHandler(szjapopup_Loaded);            
        }

        private void szjapopup_Loaded(object sender, RoutedEventArgs e)
        {
            if (uj)
            {
                DateTime datar = Convert.ToDateTime(prgvar.Aktidoszak.idoszak_kezdete);
                // Adds one year to get the next January 1, then subtracts a day. A start date in
                // year Y therefore gives December 31 of year Y.
                DateTime datar2 = new DateTime(datar.Year + 1, 1, 1).AddDays(-1);
                Datumtol.datum.DisplayDate = datar;
                Datumtol.datum.SelectedDate = datar;
                // The date text is set explicitly as year.month.day with a trailing dot.
                Datumtol.datum.Text = datar.ToString("yyyy.MM.dd.");
                Datumig.datum.DisplayDate = datar2;
                Datumig.datum.SelectedDate = datar2;
                Datumig.datum.Text = datar2.ToString("yyyy.MM.dd.");
            }
            Datumtol.Focus();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            if (Datumtol.SelectedDate == null)
            {
                MessageBox.Show(nyelv.Dictionary.TryGetValue(143068));
                if (Datumtol.IsEnabled)
                    Datumtol.Focus();
            }
            else if (Datumig.SelectedDate == null)
            {
                MessageBox.Show(nyelv.Dictionary.TryGetValue(143128));
                if (Datumtol.IsEnabled)
                    Datumig.Focus();
            }
            else if ((Datumig.SelectedDate < Datumtol.SelectedDate))
            {
                // Equal start and end dates pass this check, so a range may cover a single day.
                MessageBox.Show(nyelv.Dictionary.TryGetValue(143186));
                Datumig.Focus();
            }
            else
            {
                szjatabla sv = new szjatabla();
                sv.ervveg = Convert.ToDateTime(Datumig.SelectedDate);
                sv.evkezd = Convert.ToDateTime(Datumtol.SelectedDate);
                sv.osszig = (decimal)osszig.Value;
                sv.ossztol = (decimal)ossztol.Value;
                sv.szazalek = (decimal)szazalek.Value;
                sv.szjaossz = (decimal)szjaossz.Value;
                sv.szjatablaid = szjaid;

                // szjaid 0 sends operation 0; any other id sends operation 1.
                bool sikeres = dbclient.SzjatablaMuv(sv, (Int16)(szjaid == 0 ? 0 : 1));
                if (sikeres == false)
                { MessageBox.Show(nyelv.Dictionary.TryGetValue(124244)); }
                
                // Ha új volt és sikerült, akkor megkapta az id-t
                szjaid = sv.szjatablaid;

                // On failure DialogResult false still closes the dialog after the error message,
                // and the caller then skips its reload.
                this.DialogResult = sikeres;
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult false closes the dialog, and the caller leaves its grid unchanged.
            this.DialogResult = false;
        }

    }
}
