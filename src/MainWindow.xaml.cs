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
            new naplodataprovider().UserParamWrite();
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
            if (w.ShowDialog() != true) return;
            dbclient = new naplodataprovider();
            dbclient.IdoszakToDrpdown(ref cbidoszak);
        }

        private void mikonyvel_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            konyveles.konyvel w = new konyveles.konyvel();
            w.Tools = (string)((MenuItem)sender).Tag == "tools";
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
                case "afakulcs": lap = torzsek.torzslap.Uj<afatip>("ÁFA kulcsok", db.GetAllAfakulcs, (a, m) => db.AfaMuv(a, m) >= 0); break;
                case "bank": lap = torzsek.torzslap.Uj<bank>("Bankok", () => db.GetAllBanktip().ConvertAll(b => b.dt), (a, m) => db.BanktipMuv(a, m) >= 0); break;
                case "deviza": lap = torzsek.torzslap.Uj<devizatip>("Devizák", db.GetAllDevizatip, db.DevizatipMuv); break;
                case "arfolyam": lap = Arfolyamlap(db); break;
                case "munkaszam": lap = Felbontaslap(db, 0, "Munkaszámok"); break;
                case "koltseghely": lap = Felbontaslap(db, 1, "Költséghelyek"); break;
                case "koltsegviselo": lap = Felbontaslap(db, 2, "Költségviselők"); break;
                case "akkpb": lap = torzsek.torzslap.Uj<akkpb>("Könyvelési alapadatok", () => db.GetAllAkk((short)prgvar.Aktidoszak_id, 10),
                    (a, m) => { if (m == 0) { a.idoszak_azonosito = (short)prgvar.Aktidoszak_id; a.tipus = 10; } return db.AkkpbMuv(a, m); }); break;
            }
            tartalom.Content = lap;
        }

        /// <summary>
        /// Törzsek / Számlatükör: the open period's accounts (GetAllSzamlatukorDisplay); Új and Módosítás
        /// open fokonyvitorzspopup (newormodi 0, or 1 with the account's number in f01), Törlés runs
        /// SzamlatukorTorolheto, then SzamlatukorMuv(…, 2).
        /// </summary>
        private void mifokonyv_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            naplodataprovider db = new naplodataprovider();
            short iid = (short)prgvar.Aktidoszak_id;
            torzsek.torzslap lap = torzsek.torzslap.Uj<fokonyvitorzsdisplay>("Számlatükör", () => db.GetAllSzamlatukorDisplay(iid), (a, m) => db.SzamlatukorMuv(a, m));
            lap.Torolheto = o => db.SzamlatukorTorolheto((fokonyvitorzsdisplay)o);
            lap.Szerkeszto = o =>
            {
                torzsek.fokonyvitorzspopup w = new torzsek.fokonyvitorzspopup();
                w.idoszak_id = iid;
                w.newormodi = (short)(o == null ? 0 : 1);
                if (o != null) w.f01 = ((fokonyvitorzsdisplay)o).fokszam;
                w.Owner = this;
                return w.ShowDialog() == true;
            };
            tartalom.Content = lap;
        }

        /// <summary>
        /// Beállítások / Felhasználók: the users on the master-data page (GaetAllUser / UserMuv), with
        /// buttons for the user's rights and security code.
        /// </summary>
        private void mifelhasznalok_Click(object sender, RoutedEventArgs e)
        {
            naplodataprovider db = new naplodataprovider();
            torzsek.torzslap lap = torzsek.torzslap.Uj<kruser>("Felhasználók", db.GaetAllUser, (a, m) => Sikeres(m, db.UserMuv(a, m)));
            lap.Gomb("Jogok", o =>
            {
                kruser u = o as kruser;
                if (u == null) return;
                naplodataprovider jdb = new naplodataprovider();
                jogszerkeszto w = new jogszerkeszto("Felhasználó jogai: " + u.krusernev, jdb.UserJogokKiolvas(u.kruserid, u.krusergroupid, false), l => jdb.JogokWrite(l, u.kruserid), true);
                w.Owner = this;
                w.ShowDialog();
            });
            lap.Gomb("Biztonsági kód", o =>
            {
                kruser u = o as kruser;
                if (u == null) return;
                if (db.UserbiztkodModi(u.kruserid))
                    MessageBox.Show("A biztonsági kód módosítása megtörtént.", "Felhasználók", MessageBoxButton.OK, MessageBoxImage.Information);
                else
                    MessageBox.Show("A biztonsági kód módosítása nem sikerült!", "Felhasználók", MessageBoxButton.OK, MessageBoxImage.Error);
                lap.dgitems_databind();
            });
            lap.Gomb("Biztonsági kód törlése", o =>
            {
                kruser u = o as kruser;
                if (u == null) return;
                if (db.UserbiztkodDel(u.kruserid))
                    MessageBox.Show("A biztonsági kód törlése megtörtént.", "Felhasználók", MessageBoxButton.OK, MessageBoxImage.Information);
                else
                    MessageBox.Show("A biztonsági kód törlése nem sikerült!", "Felhasználók", MessageBoxButton.OK, MessageBoxImage.Error);
                lap.dgitems_databind();
            });
            tartalom.Content = lap;
        }

        /// <summary>
        /// Beállítások / Felhasználói csoportok: the groups on the master-data page (GaetAllUsergroup /
        /// UserGroupMuv), with buttons for the group's members and rights.
        /// </summary>
        private void micsoportok_Click(object sender, RoutedEventArgs e)
        {
            naplodataprovider db = new naplodataprovider();
            torzsek.torzslap lap = torzsek.torzslap.Uj<krusergroup>("Felhasználói csoportok", db.GaetAllUsergroup, (a, m) => Sikeres(m, db.UserGroupMuv(a, m)));
            lap.Gomb("Tagok", o =>
            {
                krusergroup g = o as krusergroup;
                if (g == null) return;
                Window w = new Window();
                w.Title = "A csoport tagjai: " + g.ugnev;
                w.Content = new torzsek.torzslap(w.Title, typeof(kruser), () => db.GaetAllGroupInUser(g.krusergroupid), null);
                w.Width = 800;
                w.Height = 450;
                w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                w.Owner = this;
                w.ShowDialog();
            });
            lap.Gomb("Jogok", o =>
            {
                krusergroup g = o as krusergroup;
                if (g == null) return;
                naplodataprovider jdb = new naplodataprovider();
                jogszerkeszto w = new jogszerkeszto("Csoport jogai: " + g.ugnev, jdb.GroupJogokKiolvas(g.krusergroupid), l => jdb.GroupJogokWrite(l, g.krusergroupid), false);
                w.Owner = this;
                w.ShowDialog();
            });
            tartalom.Content = lap;
        }

        /// <summary>
        /// The users' and groups' writers return the id (-1 on failure), but on delete 1 when the row
        /// went and 0 when it stays.
        /// </summary>
        private static bool Sikeres(short newormodi, int ret)
        {
            return newormodi == 2 ? ret == 1 : ret >= 0;
        }

        /// <summary>
        /// Beállítások / Jelszó módosítása: the signed-in user's own password (PasswordModi).
        /// </summary>
        private void mijelszo_Click(object sender, RoutedEventArgs e)
        {
            jelszomodi w = new jelszomodi();
            w.Owner = this;
            w.ShowDialog();
        }

        /// <summary>
        /// Törzsek / Munkaszámok, Költséghelyek, Költségviselők: the breakdown codes of one kind
        /// (fbonttip 0, 1, 2 as the split window reads them) through GetAllFelbonttipmind and
        /// FelbontastipkMuv, with FelbontastipTorolheto before a delete.
        /// </summary>
        private static torzsek.torzslap Felbontaslap(naplodataprovider db, short tipus, string cim)
        {
            torzsek.torzslap lap = torzsek.torzslap.Uj<felbonttipkhp>(cim, () => db.GetAllFelbonttipmind(tipus),
                (a, m) => { if (m == 0) a.fbonttip = tipus; return Sikeres(m, db.FelbontastipkMuv(a, m)); });
            lap.Torolheto = o => db.FelbontastipTorolheto((felbonttipkhp)o);
            return lap;
        }

        /// <summary>
        /// Törzsek / Árfolyamok: the rates of the chosen currency at the chosen bank (GetAllArfolyam /
        /// ArftipMuv; a new rate takes the chosen currency and bank), and the central bank's rates for
        /// a date range fetched (MnbSoap) or read from a spreadsheet (MnbExcelimport).
        /// </summary>
        private torzsek.torzslap Arfolyamlap(naplodataprovider db)
        {
            ComboBox cbdeviza = new ComboBox();
            cbdeviza.Width = 100;
            cbdeviza.ItemsSource = db.GetAllDevizatip();
            cbdeviza.DisplayMemberPath = "devrovnev";
            cbdeviza.SelectedIndex = 0;
            ComboBox cbbank = new ComboBox();
            cbbank.Width = 220;
            cbbank.ItemsSource = db.GetAllBanktip();
            cbbank.DisplayMemberPath = "displ";
            cbbank.SelectedIndex = 0;
            DatePicker d0 = new DatePicker();
            d0.SelectedDate = prgvar.Aktidoszak.idoszak_kezdete;
            DatePicker d1 = new DatePicker();
            d1.SelectedDate = DateTime.Today;
            Func<devizatip> deviza = () => cbdeviza.SelectedItem as devizatip;
            Func<banktipdispl> bank = () => cbbank.SelectedItem as banktipdispl;

            torzsek.torzslap lap = torzsek.torzslap.Uj<arfolyam>("Árfolyamok",
                () => db.GetAllArfolyam(deviza() == null ? null : deviza().devrovnev, bank() == null ? 0 : bank().dt.bankid),
                (a, m) =>
                {
                    if (m == 0 && deviza() != null && bank() != null)
                    {
                        a.devrovnev = deviza().devrovnev;
                        a.bankid = bank().dt.bankid;
                    }
                    return db.ArftipMuv(a, m);
                });
            lap.Mezo("Deviza:", cbdeviza);
            lap.Mezo("Bank:", cbbank);
            lap.Mezo("Dátumtól:", d0);
            lap.Mezo("Dátumig:", d1);
            cbdeviza.SelectionChanged += (s, e) => lap.dgitems_databind();
            cbbank.SelectionChanged += (s, e) => lap.dgitems_databind();
            lap.Gomb("MNB árfolyamok letöltése", o =>
            {
                if (d0.SelectedDate == null || d1.SelectedDate == null) return;
                Arfolyambetoltes(db.MnbSoap(d0.SelectedDate.Value, d1.SelectedDate.Value));
                // The rates were written through the method's own context: read them afresh.
                db = new naplodataprovider();
                lap.dgitems_databind();
            });
            lap.Gomb("Árfolyamok táblázatból", o =>
            {
                if (d0.SelectedDate == null || d1.SelectedDate == null) return;
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Filter = "Excel munkafüzet (*.xlsx;*.xls)|*.xlsx;*.xls";
                if (dlg.ShowDialog(this) != true) return;
                Arfolyambetoltes(db.MnbExcelimport(d0.SelectedDate.Value, d1.SelectedDate.Value, dlg.FileName));
                db = new naplodataprovider();
                lap.dgitems_databind();
            });
            return lap;
        }

        private void Arfolyambetoltes(bool ok)
        {
            if (ok)
                MessageBox.Show("Az árfolyamok betöltése megtörtént.", "Árfolyamok", MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show("Az árfolyamok betöltése nem sikerült!", "Árfolyamok", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Időszak / Időszak paraméterei (GetIdoszakParam / SaveParam of the open period) and Törzsek /
        /// Cégadatok (GetCegadatok / SaveCegParam) in the one parameter editor.
        /// </summary>
        private void miparameter_Click(object sender, RoutedEventArgs e)
        {
            naplodataprovider db = new naplodataprovider();
            torzsek.parameterek w;
            if ((string)((MenuItem)sender).Tag == "idoszak")
            {
                if (!Vanidoszak()) return;
                int iid = prgvar.Aktidoszak_id;
                w = new torzsek.parameterek("Időszak paraméterei: " + prgvar.Aktidoszak.idoszak_nev, db.GetIdoszakParam(db.wkdc, iid),
                    torzsek.parameterek.Idoszakparameterek(prgvar.Aktidoszak), p => db.SaveParam(iid, p));
            }
            else
                w = new torzsek.parameterek("Cégadatok", db.GetCegadatok(), torzsek.parameterek.Cegparameterek(), p => db.SaveCegParam(p));
            w.Owner = this;
            if (w.ShowDialog() != true || (string)((MenuItem)sender).Tag != "idoszak") return;
            // The posting window and its checks read the period's parameters from prgvar.idoszakok.
            dbclient = new naplodataprovider();
            dbclient.IdoszakToDrpdown(ref cbidoszak);
        }
    }
}
