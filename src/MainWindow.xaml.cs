using System;
using System.Windows;
using System.Windows.Controls;

namespace naplodotnet
{
    /// <summary>
    /// The main window: the period in use, and a menu that opens the posting window, the lists and the master data.
    /// </summary>
    public partial class MainWindow : Window
    {
        private naplodataprovider dbclient = new naplodataprovider();

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            dbclient.IdoszakToDrpdown(ref cbidoszak);
        }

        private void cbidoszak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            idoszakwidthparams akt = cbidoszak.SelectedItem as idoszakwidthparams;
            if (akt == null) return;
            prgvar.Aktidoszak = akt;
            prgvar.Aktidoszak_id = (short)akt.idoszak_azonosito;
            dbclient.UserParamWrite();
            tartalom.Content = null;
        }

        private bool Vanidoszak()
        {
            if (prgvar.Aktidoszak_id != 0) return true;
            MessageBox.Show("Nincs megnyitott időszak!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }

        private void miidoszak_Click(object sender, RoutedEventArgs e)
        {
            frmidoszakmuveletek.muvelet m = (frmidoszakmuveletek.muvelet)Enum.Parse(typeof(frmidoszakmuveletek.muvelet), (string)((MenuItem)sender).Tag);
            if (m != frmidoszakmuveletek.muvelet.idoszaklevalaszt && !Vanidoszak()) return;
            frmidoszakmuveletek w = new frmidoszakmuveletek();
            w.Muvelet = m;
            w.Owner = this;
            if (w.ShowDialog() == true) dbclient.IdoszakToDrpdown(ref cbidoszak);
        }

        private void mikonyvel_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            konyveles.konyvel w = new konyveles.konyvel();
            w.Owner = this;
            w.ShowDialog();
        }

        private void milista_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            switch ((string)((MenuItem)sender).Tag)
            {
                case "gazdasagies": tartalom.Content = new listak.gazdasagies(); break;
                case "haviosszesito": tartalom.Content = new listak.haviosszesito(); break;
                case "kkapcs": tartalom.Content = new listak.kkapcs(); break;
                case "pbanal": tartalom.Content = new listak.pbanal(); break;
                case "statlista": tartalom.Content = new listak.statlista(); break;
                case "szja": tartalom.Content = new torzsek.szja(); break;
            }
        }

        /// <summary>
        /// The Törzsek entries: each hands the one master-data page its table's getter and writer.
        /// </summary>
        private void mitorzs_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            naplodataprovider db = new naplodataprovider();
            torzsek.torzslap lap = null;
            switch ((string)((MenuItem)sender).Tag)
            {
                case "afatipus": lap = torzsek.torzslap.Uj<afatipusok>("ÁFA típusok", db.GetAllAfatipus, (a, m) => db.AfatipusokMuv(a, m) >= 0); break;
            }
            tartalom.Content = lap;
        }

        private void mifokonyv_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            torzsek.fokonyvitorzspopup w = new torzsek.fokonyvitorzspopup();
            w.idoszak_id = (short)prgvar.Aktidoszak_id;
            w.Owner = this;
            w.ShowDialog();
        }

        /// <summary>
        /// The tax-return forms of the period: delete a form (BevallasTorol), its rows, its cells
        /// with their formulas, and the making of its return file.
        /// </summary>
        private void mibevallas_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            naplodataprovider db = new naplodataprovider();
            torzsek.torzslap lap = torzsek.torzslap.Uj<apeh_nyt>("Bevallások", () => db.GetAktBevallasok(prgvar.Aktidoszak_id), (a, m) => db.BevallasTorol(a.nyomtip_azon));
            lap.Ujgomb = lap.Modigomb = false;
            lap.Gomb("Sorok", o => { if (o != null) tartalom.Content = Bevallassorok(((apeh_nyt)o).nyomtip_azon); });
            lap.Gomb("Cellák", o => { if (o != null) tartalom.Content = new bevallas.bevallaskeplet(((apeh_nyt)o).nyomtip_azon); });
            lap.Gomb("Bevallás készítése", o =>
            {
                if (o == null) return;
                bevallas.bevallaskeszit w = new bevallas.bevallaskeszit();
                w.nyomtnev = ((apeh_nyt)o).nyomtip_azon;
                w.Owner = this;
                w.ShowDialog();
            });
            tartalom.Content = lap;
        }

        /// <summary>
        /// A form's rows: Apeh_ael_ujmodi writes a new row (azon 0, no anchor row) or a changed one,
        /// Apeh_ael_del deletes, Apeh_ael_atsorszamoz renumbers.
        /// </summary>
        private torzsek.torzslap Bevallassorok(string nyomtnev)
        {
            naplodataprovider db = new naplodataprovider();
            torzsek.torzslap lap = torzsek.torzslap.Uj<apeh_ael_display>(nyomtnev + " sorai", () => db.GetAllApeh_ael(nyomtnev), (a, m) => m == 2 ? db.Apeh_ael_del(a.azon) :
                db.Apeh_ael_ujmodi(new apeh_ael
                {
                    azon = a.azon, nyomtip_azon = nyomtnev, afakulcsok = a.afakulcsok, ertekesit = a.ertekesit, gyujtokodok = a.gyujtokodok,
                    megnevezes = a.megnevezes, nemkellafa = a.nemkellafa, sorfajta = a.sorfajta, sorrend = a.sorrend
                }, 0));
            lap.Gomb("Átsorszámozás", o =>
            {
                if (!db.Apeh_ael_atsorszamoz(nyomtnev))
                    MessageBox.Show("Az átsorszámozás nem sikerült!", Title, MessageBoxButton.OK, MessageBoxImage.Error);
                lap.dgitems_databind();
            });
            return lap;
        }

        /// <summary>
        /// The Excel list definitions (kexfej): new, change, delete and copy, and a definition's
        /// ranges (kexsor) listed.
        /// </summary>
        private void miexceldef_Click(object sender, RoutedEventArgs e)
        {
            naplodataprovider db = new naplodataprovider();
            torzsek.torzslap lap = torzsek.torzslap.Uj<kexfej>("Excel listák definíciói", db.GetAllKexfej,
                (a, m) => m == 0 ? db.excellistaadd(a) : m == 1 ? db.excellistamodi(a) : db.excellistadel(a.kexfejid));
            lap.Gomb("Másolás", o =>
            {
                if (o == null) return;
                if (db.excellistaduplical((kexfej)o) == 0)
                    MessageBox.Show("A másolás nem sikerült!", Title, MessageBoxButton.OK, MessageBoxImage.Error);
                lap.dgitems_databind();
            });
            lap.Gomb("Tartományok", o =>
            {
                kexfej k = o as kexfej;
                if (k != null) tartalom.Content = new torzsek.torzslap(k.megnevezes + " tartományai", typeof(kexsordisplay), () => db.GetAllKexsor(k.kexfejid), null);
            });
            tartalom.Content = lap;
        }
    }
}
