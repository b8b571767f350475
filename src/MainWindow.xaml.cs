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

        /// <summary>The lists that have no page of their own, on one list page.</summary>
        private void miegyeblistak_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            tartalom.Content = new listak.egyeblistak();
        }
    }
}
