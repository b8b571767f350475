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
        /// Adatok / Import / Napló XML: the import check, then the ÁFA mapping file and the posting
        /// file, each chosen in a dialog; the mapping goes to the import as it was read.
        /// </summary>
        private void minaploxml_Click(object sender, RoutedEventArgs e)
        {
            string err = string.Empty;
            bool ok = false;
            try
            {
                if (!dbclient.Importalnilehete())
                {
                    MessageBox.Show("Az importálás nem lehetséges: a partnerek végződése nem egyezik a cég végződéseivel.", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog() { Title = "ÁFA-összerendelés", Filter = "XML állomány (*.xml)|*.xml" };
                if (dlg.ShowDialog(this) != true) return;
                string ca = string.Empty;
                var afaossze = dbclient.ImportAfaosszerendeles(dlg.FileName, ref ca);
                dlg = new Microsoft.Win32.OpenFileDialog() { Title = "Napló XML", Filter = "XML állomány (*.xml)|*.xml" };
                if (dlg.ShowDialog(this) != true) return;
                ok = dbclient.NaploXmlImport(dlg.FileName, ref err, afaossze);
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            Eredmeny("Napló XML import", ok, err);
        }

        /// <summary>
        /// The Adatok / Import entries that read one file: the file chosen, the entry's method (by
        /// the MenuItem's Tag) called once, its result and err shown.
        /// </summary>
        private void miimport_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            string err = string.Empty;
            Func<string, bool> beolvas = null;
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog() { Title = (string)mi.Header };
            switch ((string)mi.Tag)
            {
                case "anynet": dlg.Filter = "XML állomány (*.xml)|*.xml"; beolvas = f => dbclient.AnynetBetolt(f, ref err); break;
                case "navcsv": dlg.Filter = "CSV állomány (*.csv)|*.csv"; beolvas = f => dbclient.NavcsvBetolt(f, ref err); break;
                case "aix": dlg.Filter = "XML állomány (*.xml)|*.xml|Minden állomány (*.*)|*.*"; beolvas = f => dbclient.AixConvertAndImport(f, ref err); break;
                case "edi": dlg.Filter = "Minden állomány (*.*)|*.*"; beolvas = dbclient.AnyFileConvert; break;
                case "excelparam": dlg.Filter = "ZIP állomány (*.zip)|*.zip"; beolvas = dbclient.Excelparamimport; break;
            }
            if (dlg.ShowDialog(this) != true) return;
            bool ok = false;
            try
            {
                ok = beolvas(dlg.FileName);
            }
            catch (Exception ex)
            {
                err = ex.Message;
            }
            Eredmeny((string)mi.Header, ok, err);
        }

        /// <summary>
        /// The Adatok / Export entries: the open period's parameter tables (IdoszakParam2Xml) or the
        /// NAV parameter tables of its year (NAVParam2Xml) into the XML file chosen.
        /// </summary>
        private void miexport_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            MenuItem mi = (MenuItem)sender;
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog() { Title = (string)mi.Header, Filter = "XML állomány (*.xml)|*.xml", DefaultExt = ".xml" };
            if (dlg.ShowDialog(this) != true) return;
            string err = string.Empty;
            bool ok;
            if ((string)mi.Tag == "idoszakparam")
                ok = dbclient.IdoszakParam2Xml(new string[] { "idoszak", "fokonyvi_konyvek", "penzkp_mappak", "penzugy_eszk_mappak" }, dlg.FileName, prgvar.Aktidoszak.idoszak_nev, prgvar.Aktidoszak_id);
            else
                ok = dbclient.NAVParam2Xml(new string[] { "Telephely", "Hitel" }, dlg.FileName, prgvar.Aktidoszak.idoszak_nev, (short)(prgvar.Aktidoszak.idoszak_kezdete.Year - 2000), ref err);
            Eredmeny((string)mi.Header, ok, err);
        }

        /// <summary>
        /// Súgó / Frissítés: asks the update service for the date and notes of the latest update, or
        /// downloads it into the folder chosen.
        /// </summary>
        private void mifrissit_Click(object sender, RoutedEventArgs e)
        {
            int ev = DateTime.Today.Year;
            if ((string)((MenuItem)sender).Tag == "info")
            {
                string leiras = string.Empty;
                DateTime datum = dbclient.FrissitInfoService(0, ev, ref leiras, prgvar.Cegnyitasbolcegadat.Licenszkod);
                if (datum == DateTime.MinValue)
                    MessageBox.Show("A frissítési szolgáltatás elutasította a kérést." + Environment.NewLine + leiras, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                else
                    MessageBox.Show("Utolsó frissítés: " + datum.ToShortDateString() + Environment.NewLine + leiras, Title, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            Microsoft.Win32.OpenFolderDialog dlg = new Microsoft.Win32.OpenFolderDialog() { Title = "A letöltés helye" };
            if (dlg.ShowDialog(this) != true) return;
            string tpath = dlg.FolderName + System.IO.Path.DirectorySeparatorChar;
            int allapot = dbclient.FileDownLoadService(0, ev, ref tpath, null);
            if (allapot == 0)
                MessageBox.Show("A frissítés letöltve: " + tpath, Title, MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("A frissítési szolgáltatás elutasította a letöltést (állapot: " + allapot + ").", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>The result of a file job: success, or failure with its error text.</summary>
        private void Eredmeny(string mi, bool ok, string err)
        {
            if (ok)
                MessageBox.Show(mi + ": kész.", Title, MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show(mi + ": nem sikerült." + Environment.NewLine + err, Title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
