using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace naplodotnet
{
    /// <summary>
    /// Egy dokumentum adatai: új dokumentumnál (fajl adott) a fájlt a cég dokumentummappájába
    /// másolja a dokumentum guidjával, és a DokumentumNewOrModi 0-val, módosításnál 1-gyel menti.
    /// </summary>
    public partial class dokumentumpopup : Window
    {
        naplodataprovider dbclient = new naplodataprovider();
        /// <summary>The document; on insert DokumentumNewOrModi writes its new key back here.</summary>
        public dokdisplayseged adat;
        /// <summary>The chosen file of a new document; null when an existing one is changed.</summary>
        public string fajl;
        /// <summary>The subcategories (id, name) a document can be filed under.</summary>
        public List<KeyValuePair<int, string>> kategoriak;

        public dokumentumpopup()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Title = fajl != null ? "Új dokumentum" : "Dokumentum módosítása";
            txtfajl.Text = fajl ?? adat.dokguid.ToString();
            tbnev.Text = adat.doknev;
            tbmegjegyzes.Text = adat.dokmegjegyzes;
            cbkategoria.ItemsSource = kategoriak;
            cbkategoria.SelectedValue = adat.kategoriaid;
            tbev.Text = (adat.ev ?? 0) == 0 ? string.Empty : adat.ev.ToString();
            List<PartnerDisplay> partnerek = dbclient.GetAllPartnerDisplayKontirozashoz(0, 1, 0, null);
            partnerek.Insert(0, new PartnerDisplay() { partnerid = 0, nev = string.Empty });
            cbpartner.ItemsSource = partnerek;
            cbpartner.SelectedValue = adat.partnerid ?? 0;
            // A change writes only the name, the comment and the category.
            tbev.IsEnabled = cbpartner.IsEnabled = fajl != null;
            tbnev.Focus();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            short ev = 0;
            if (cbkategoria.SelectedValue == null)
            {
                MessageBox.Show("Válasszon kategóriát!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                cbkategoria.Focus();
                return;
            }
            if (tbev.Text.Trim().Length > 0 && !short.TryParse(tbev.Text.Trim(), out ev))
            {
                MessageBox.Show("Hibás év!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                tbev.Focus();
                return;
            }
            adat.doknev = tbnev.Text;
            adat.dokmegjegyzes = tbmegjegyzes.Text;
            adat.kategoriaid = (int)cbkategoria.SelectedValue;
            string tarolt = null;
            if (fajl != null)
            {
                adat.ev = ev;
                adat.partnerid = cbpartner.SelectedValue == null ? 0 : (int)cbpartner.SelectedValue;
                // The stored file is named by the document's guid, as the tree and DokView look for it.
                adat.dokguid = Guid.NewGuid();
                tarolt = Path.Combine(prgvar.DokDirCeg, adat.dokguid.ToString() + Path.GetExtension(fajl));
                try
                {
                    File.Copy(fajl, tarolt);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            int ret = dbclient.DokumentumNewOrModi(ref adat, (short)(fajl != null ? 0 : 1));
            if (ret < 0)
            {
                if (tarolt != null) File.Delete(tarolt);
                prgvar.Eredmeny(Title, "A mentés", false);
                return;
            }
            DialogResult = true;
        }
    }
}
