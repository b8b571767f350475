/*
 * Shows an apeh_ias record for editing. The caller fills adat before showing the dialog, and
 * vpop_Loaded copies its fields into the controls.
 */
using System;
using System.Windows;

namespace naplodotnet.konyveles
{
    public partial class vpop
    {
        public apeh_ias adat;

        public vpop()
        {
            adat = new apeh_ias();
            InitializeComponent();
            Loaded += new RoutedEventHandler(this.vpop_Loaded);
        }

        private void vpop_Loaded(object sender, RoutedEventArgs e)
        {
            hatarozat_szam.Text = adat.hatarozat_szam;
            hatarozat_datum.SelectedDate = adat.hatarozat_datum;
            fizetendo_ado.Value = Convert.ToDouble(adat.fizetendo_ado);
            bef_bizszam.Text = adat.bef_bizszam;
            megfiz_dat.SelectedDate = adat.megfiz_dat;
            fizetett_ado.Value = Convert.ToDouble(adat.fizetett_ado);
            hatarozat_szam.Focus();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // The result is true only when the sender is btOk. Any other button sharing this
            // handler closes the dialog with false.
            DialogResult = new bool?(sender == btOk);
        }
    }
}
