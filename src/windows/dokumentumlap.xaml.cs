using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace naplodotnet
{
    /// <summary>
    /// A dokumentumtár lapja: a GetTreeAdat fája (kategória, alkategória, év vagy partner,
    /// dokumentum) a GetMainIcon ikonjaival, a kiválasztott dokumentum a DokView-val a jobb oldali
    /// panelen, új dokumentum fájlból és a meglévő módosítása a DokumentumNewOrModi-val.
    /// </summary>
    public partial class dokumentumlap : UserControl
    {
        naplodataprovider dbclient;
        List<dokTreeAdat> fa;

        public dokumentumlap()
        {
            InitializeComponent();
            // The index is GetTreeAdat's tip: 0 hangs year nodes, 1 partner nodes under the subcategories.
            cbtip.ItemsSource = new string[] { "Év szerint", "Partner szerint" };
        }

        private void dokumentumlap_Loaded(object sender, RoutedEventArgs e)
        {
            // The tree's methods and DokView look for the files in the company's document folder.
            Directory.CreateDirectory(prgvar.DokDirCeg);
            if (cbtip.SelectedIndex < 0) cbtip.SelectedIndex = 0;
        }

        private void cbtip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            fabind();
        }

        public void fabind()
        {
            // A new provider each time: its context keeps the rows it has read, while
            // DokumentumNewOrModi saves through a context of its own.
            dbclient = new naplodataprovider();
            nezet.Children.Clear();
            btn_modi.IsEnabled = false;
            fa = dbclient.GetTreeAdat((short)cbtip.SelectedIndex);
            tvdok.ItemsSource = fa;
        }

        private void tvdok_Selected(object sender, RoutedEventArgs e)
        {
            TreeViewItem tvi = e.OriginalSource as TreeViewItem;
            dokTreeAdat adat = tvi == null ? null : tvi.DataContext as dokTreeAdat;
            if (adat == null) return;
            if (adat.tipus == 2)
            {
                // A year node's documents are read when it is chosen; the method rebuilds Children.
                dbclient.GetTreeAdatDokumentumokEvBiztipidBszam(adat);
                tvi.ItemsSource = null;
                tvi.ItemsSource = adat.Children;
                tvi.IsExpanded = true;
            }
            if (adat.tipus == 5) dbclient.DokView(adat.dokguid, nezet);
            else nezet.Children.Clear();
            btn_modi.IsEnabled = adat.tipus == 5;
        }

        /// <summary>The subcategories of the tree (the level documents are filed under), by their full name.</summary>
        private List<KeyValuePair<int, string>> Alkategoriak()
        {
            return (from k in fa
                    from a in k.Children
                    where a.tipus == 1
                    select new KeyValuePair<int, string>(a.id, k.Name + " / " + a.Name)).ToList();
        }

        private void btn_uj_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "Dokumentum kiválasztása";
            dlg.Filter = "Minden fájl (*.*)|*.*";
            if (dlg.ShowDialog() != true) return;
            // The chosen node gives the defaults: its subcategory, year and partner.
            dokTreeAdat adat = tvdok.SelectedItem as dokTreeAdat;
            dokdisplayseged d = new dokdisplayseged();
            d.doknev = Path.GetFileName(dlg.FileName);
            d.biztipid = 0;
            d.bszam = 0;
            d.ev = adat == null ? (short)0 : adat.ev;
            d.partnerid = adat == null ? 0 : adat.partnerid;
            d.kategoriaid = (adat == null || adat.tipus == 0) ? 0 : adat.id;
            Szerkeszt(d, dlg.FileName);
        }

        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            dokTreeAdat adat = tvdok.SelectedItem as dokTreeAdat;
            if (adat == null || adat.tipus != 5) return;
            dokumentumok dok = new dokumentumok();
            dbclient.EgyDokKiolvas(ref dok, adat.dokid);
            dokdisplayseged d = new dokdisplayseged();
            d.biztipid = dok.biztipid;
            d.bszam = dok.bszam;
            d.dokguid = dok.dokguid;
            d.dokid = dok.dokid;
            d.dokmegjegyzes = dok.dokmegjegyzes;
            d.doknev = dok.doknev;
            d.ev = dok.ev;
            d.partnerid = dok.partnerid;
            // The document's own link (dockat) is the one that a change of category replaces: the
            // node's subcategory where the document is filed under it, as a year node lists
            // documents of other categories too.
            List<int> katok = dbclient.wkdc.dockat.Where(x => x.dokid == dok.dokid).Select(x => x.kategoriaid).ToList();
            d.kategoriaid = katok.Contains(adat.id) ? adat.id : katok.FirstOrDefault();
            d.kategoriaid_old = d.kategoriaid;
            Szerkeszt(d, null);
        }

        /// <summary>The document window for a new (with its file) or a changed document; reloads the tree when it saved.</summary>
        private void Szerkeszt(dokdisplayseged d, string fajl)
        {
            dokumentumpopup w = new dokumentumpopup();
            w.adat = d;
            w.fajl = fajl;
            w.kategoriak = Alkategoriak();
            w.Owner = Window.GetWindow(this);
            if (w.ShowDialog() == true) fabind();
        }
    }
}
