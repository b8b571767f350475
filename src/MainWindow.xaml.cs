using System;
using System.Collections.Generic;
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
            if (w.ShowDialog() == true) Idoszakokbetolt();
        }

        /// <summary>
        /// Reloads the periods through a fresh data provider: the old one's context keeps the rows
        /// it read, with their old names, end dates and parameters.
        /// </summary>
        private void Idoszakokbetolt()
        {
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
        /// The Törzsek entries: each hands the one master-data page its table's getter and writer. The
        /// getter and each write go through a fresh data provider, so that the rows edited in the grid
        /// reach the table only as the writer stores them, and a failed save leaves nothing tracked
        /// for the next one.
        /// </summary>
        private void mitorzs_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            torzsek.torzslap lap = null;
            switch ((string)((MenuItem)sender).Tag)
            {
                case "afatipus": lap = torzsek.torzslap.Uj<afatipusok>("ÁFA típusok", () => new naplodataprovider().GetAllAfatipus(), (a, m) => new naplodataprovider().AfatipusokMuv(a, m) >= 0); break;
                case "afakulcs": lap = torzsek.torzslap.Uj<afatip>("ÁFA kulcsok", () => new naplodataprovider().GetAllAfakulcs(), (a, m) => new naplodataprovider().AfaMuv(a, m) >= 0); break;
                case "bank": lap = torzsek.torzslap.Uj<bank>("Bankok", () => new naplodataprovider().GetAllBanktip().ConvertAll(b => b.dt), (a, m) => new naplodataprovider().BanktipMuv(a, m) >= 0); break;
                case "deviza": lap = torzsek.torzslap.Uj<devizatip>("Devizák", () => new naplodataprovider().GetAllDevizatip(), (a, m) => new naplodataprovider().DevizatipMuv(a, m)); break;
                case "arfolyam": lap = Arfolyamlap(); break;
                case "munkaszam": lap = Felbontaslap(0, "Munkaszámok"); break;
                case "koltseghely": lap = Felbontaslap(1, "Költséghelyek"); break;
                case "koltsegviselo": lap = Felbontaslap(2, "Költségviselők"); break;
                case "akkpb": lap = torzsek.torzslap.Uj<akkpb>("Könyvelési alapadatok", () => new naplodataprovider().GetAllAkk((short)prgvar.Aktidoszak_id, 10),
                    (a, m) => { if (m == 0) { a.idoszak_azonosito = (short)prgvar.Aktidoszak_id; a.tipus = 10; } return new naplodataprovider().AkkpbMuv(a, m); }); break;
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
            torzsek.torzslap lap = torzsek.torzslap.Uj<fokonyvitorzsdisplay>("Számlatükör", () => db.GetAllSzamlatukorDisplay(iid), (a, m) => new naplodataprovider().SzamlatukorMuv(a, m));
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
            torzsek.torzslap lap = torzsek.torzslap.Uj<kruser>("Felhasználók", () => new naplodataprovider().GaetAllUser(), (a, m) => Sikeres(m, new naplodataprovider().UserMuv(a, m)));
            lap.Gomb("Jogok", o =>
            {
                kruser u = o as kruser;
                if (u != null) Jogszerkesztes("Felhasználó jogai: " + u.krusernev, d => d.UserJogokKiolvas(u.kruserid), (d, l) => d.JogokWrite(l, u.kruserid), true);
            });
            Kodgomb(lap, "Biztonsági kód", "módosítása", id => new naplodataprovider().UserbiztkodModi(id));
            Kodgomb(lap, "Biztonsági kód törlése", "törlése", id => new naplodataprovider().UserbiztkodDel(id));
            tartalom.Content = lap;
        }

        /// <summary>
        /// The rights of a user or a group in the rights window, read and written through a fresh data provider.
        /// </summary>
        private void Jogszerkesztes(string cim, Func<naplodataprovider, List<UserJog>> olvas, Func<naplodataprovider, List<UserJog>, bool> ir, bool datumok)
        {
            naplodataprovider jdb = new naplodataprovider();
            jogszerkeszto w = new jogszerkeszto(cim, olvas(jdb), l => ir(jdb, l), datumok);
            w.Owner = this;
            w.ShowDialog();
        }

        /// <summary>
        /// A users' page button that runs a security-code method on the selected user and says how it went.
        /// </summary>
        private static void Kodgomb(torzsek.torzslap lap, string felirat, string mi, Func<int, bool> muv)
        {
            lap.Gomb(felirat, o =>
            {
                kruser u = o as kruser;
                if (u == null) return;
                prgvar.Eredmeny("Felhasználók", "A biztonsági kód " + mi, muv(u.kruserid));
                lap.dgitems_databind();
            });
        }

        /// <summary>
        /// Beállítások / Felhasználói csoportok: the groups on the master-data page (GaetAllUsergroup /
        /// UserGroupMuv), with buttons for the group's members and rights.
        /// </summary>
        private void micsoportok_Click(object sender, RoutedEventArgs e)
        {
            naplodataprovider db = new naplodataprovider();
            torzsek.torzslap lap = torzsek.torzslap.Uj<krusergroup>("Felhasználói csoportok", () => new naplodataprovider().GaetAllUsergroup(), (a, m) => Sikeres(m, new naplodataprovider().UserGroupMuv(a, m)));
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
                if (g != null) Jogszerkesztes("Csoport jogai: " + g.ugnev, d => d.GroupJogokKiolvas(g.krusergroupid), (d, l) => d.GroupJogokWrite(l, g.krusergroupid), false);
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
        /// The Partnerek entries: the partner list (its buttons start the partner jobs), the
        /// partner groups on the master-data page, and the partner import from a file.
        /// </summary>
        private void mipartner_Click(object sender, RoutedEventArgs e)
        {
            naplodataprovider db = new naplodataprovider();
            switch ((string)((MenuItem)sender).Tag)
            {
                case "partnerek": tartalom.Content = torzsek.partnerlap.Uj(); break;
                // PartnerCsoportMuv gives the group's id for 0 and 1, and 1 for a delete done.
                case "partnercsoport": tartalom.Content = torzsek.torzslap.Uj<pcsoptip>("Partnercsoportok", () => new naplodataprovider().GetAllPartnercsoport(), (a, m) => new naplodataprovider().PartnerCsoportMuv(a, m) > 0); break;
                case "partnerimport":
                    Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog { Filter = "Táblázat vagy XML (*.xls;*.xlsx;*.xml)|*.xls;*.xlsx;*.xml" };
                    if (dlg.ShowDialog() != true) return;
                    bool ok;
                    using (new StackedCursorOverride(System.Windows.Input.Cursors.Wait))
                    {
                        ok = db.PartnerImport(dlg.FileName);
                    }
                    prgvar.Eredmeny("Partnerek importálása", "A partnerek importálása", ok);
                    break;
            }
        }

        private void midokumentumok_Click(object sender, RoutedEventArgs e)
        {
            tartalom.Content = new dokumentumlap();
        }

        private void mikategoriak_Click(object sender, RoutedEventArgs e)
        {
            tartalom.Content = Kategorialap(0, "Dokumentumkategóriák");
        }

        /// <summary>
        /// The document categories under szulo (0: the top level) on the master-data page, read by
        /// KategoriakRead and written by KatMuv on its provider's context. The document tree reads two levels, so a
        /// top-level category opens its subcategories on a page of their own.
        /// </summary>
        private torzsek.torzslap Kategorialap(int szulo, string cim)
        {
            torzsek.torzslap lap = torzsek.torzslap.Uj<kategoria>(cim, () => new naplodataprovider().KategoriakRead(szulo), (a, m) =>
            {
                if (m == 0) a.kategoria_szulo = szulo;
                naplodataprovider db = new naplodataprovider();
                return db.KatMuv(db.wkdc, a, m) >= 0;
            });
            if (szulo == 0)
                lap.Gomb("Alkategóriák", sel =>
                {
                    kategoria k = sel as kategoria;
                    if (k != null && k.kategoriaid != 0) tartalom.Content = Kategorialap(k.kategoriaid, cim + " / " + k.kategorianev);
                });
            return lap;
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
            lap.Gomb("Bevallás készítése", o => { if (o != null) Bevallaskeszites(((apeh_nyt)o).nyomtip_azon); });
            tartalom.Content = lap;
        }

        /// <summary>
        /// A form's return file (XML): the dates (the open period's by default) and the file, then
        /// Navabevjavaxmlfelad for them.
        /// </summary>
        private void Bevallaskeszites(string nyomtnev)
        {
            bekeropopup b = new bekeropopup("Bevallás készítése: " + nyomtnev);
            b.Datum("Kezdő dátum:", prgvar.Aktidoszak.idoszak_kezdete);
            b.Datum("Záró dátum:", prgvar.Aktidoszak.idoszak_vege ?? DateTime.Today);
            b.Owner = this;
            if (b.ShowDialog() != true) return;
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog { Filter = "XML (*.xml)|*.xml", FileName = nyomtnev + ".xml" };
            if (dlg.ShowDialog(this) != true) return;
            string err = string.Empty;
            bool ok = new naplodataprovider().Navabevjavaxmlfelad(nyomtnev, b.Datumertek(0), b.Datumertek(1), dlg.FileName, prgvar.Aktidoszak, ref err);
            prgvar.Eredmeny("Bevallás készítése", "A bevallás elkészítése", ok, err);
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
                prgvar.Eredmeny(Title, "Az átsorszámozás", db.Apeh_ael_atsorszamoz(nyomtnev));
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
            torzsek.torzslap lap = torzsek.torzslap.Uj<kexfej>("Excel listák definíciói", () => new naplodataprovider().GetAllKexfej(),
                (a, m) => m == 0 ? db.excellistaadd(a) : m == 1 ? db.excellistamodi(a) : db.excellistadel(a.kexfejid));
            lap.Gomb("Másolás", o =>
            {
                if (o == null) return;
                prgvar.Eredmeny(Title, "A másolás", db.excellistaduplical((kexfej)o) != 0);
                lap.dgitems_databind();
            });
            lap.Gomb("Tartományok", o =>
            {
                kexfej k = o as kexfej;
                if (k != null) tartalom.Content = new torzsek.torzslap(k.megnevezes + " tartományai", typeof(kexsordisplay), () => db.GetAllKexsor(k.kexfejid), null);
            });
            tartalom.Content = lap;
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
            prgvar.Eredmeny(Title, "A Napló XML import", ok, err);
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
            prgvar.Eredmeny(Title, (string)mi.Header + ":", ok, err);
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
            prgvar.Eredmeny(Title, (string)mi.Header + ":", ok, err);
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

        /// <summary>
        /// Törzsek / Munkaszámok, Költséghelyek, Költségviselők: the breakdown codes of one kind
        /// (fbonttip 0, 1, 2 as the split window reads them) through GetAllFelbonttipmind and
        /// FelbontastipkMuv, with FelbontastipTorolheto before a delete.
        /// </summary>
        private static torzsek.torzslap Felbontaslap(short tipus, string cim)
        {
            torzsek.torzslap lap = torzsek.torzslap.Uj<felbonttipkhp>(cim, () => new naplodataprovider().GetAllFelbonttipmind(tipus),
                (a, m) => { if (m == 0) a.fbonttip = tipus; return Sikeres(m, new naplodataprovider().FelbontastipkMuv(a, m)); });
            lap.Torolheto = o => new naplodataprovider().FelbontastipTorolheto((felbonttipkhp)o);
            return lap;
        }

        /// <summary>
        /// Törzsek / Árfolyamok: the rates of the chosen currency at the chosen bank (GetAllArfolyam /
        /// ArftipMuv; a new rate takes the chosen currency and bank), and the central bank's rates for
        /// a date range fetched (MnbSoap) or read from a spreadsheet (MnbExcelimport).
        /// </summary>
        private torzsek.torzslap Arfolyamlap()
        {
            naplodataprovider db = new naplodataprovider();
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
                () => new naplodataprovider().GetAllArfolyam(deviza() == null ? null : deviza().devrovnev, bank() == null ? 0 : bank().dt.bankid),
                (a, m) =>
                {
                    if (m == 0 && deviza() != null && bank() != null)
                    {
                        a.devrovnev = deviza().devrovnev;
                        a.bankid = bank().dt.bankid;
                    }
                    return new naplodataprovider().ArftipMuv(a, m);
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
                prgvar.Eredmeny("Árfolyamok", "Az árfolyamok betöltése", new naplodataprovider().MnbSoap(d0.SelectedDate.Value, d1.SelectedDate.Value));
                lap.dgitems_databind();
            });
            lap.Gomb("Árfolyamok táblázatból", o =>
            {
                if (d0.SelectedDate == null || d1.SelectedDate == null) return;
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Filter = "Excel munkafüzet (*.xlsx;*.xls)|*.xlsx;*.xls";
                if (dlg.ShowDialog(this) != true) return;
                prgvar.Eredmeny("Árfolyamok", "Az árfolyamok betöltése", new naplodataprovider().MnbExcelimport(d0.SelectedDate.Value, d1.SelectedDate.Value, dlg.FileName));
                lap.dgitems_databind();
            });
            return lap;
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
                w = new torzsek.parameterek("Cégadatok", db.GetCegadatok(), torzsek.parameterek.Cegparameterek(), p =>
                {
                    // The lists print the company name that the sign-in read: it follows what is saved.
                    if (!db.SaveCegParam(p)) return false;
                    prgvar.Cegnyitasbolcegadat.Nev = strproc.FindStringParam(p, "CegNev", "");
                    return true;
                });
            w.Owner = this;
            // The posting window and its checks read the period's parameters from prgvar.idoszakok.
            if (w.ShowDialog() == true && (string)((MenuItem)sender).Tag == "idoszak") Idoszakokbetolt();
        }

        /// <summary>The lists that have no page of their own, on one list page.</summary>
        private void miegyeblistak_Click(object sender, RoutedEventArgs e)
        {
            if (!Vanidoszak()) return;
            tartalom.Content = new listak.egyeblistak();
        }
    }
}
