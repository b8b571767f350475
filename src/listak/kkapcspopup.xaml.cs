/*
 * Modal editor for one osziparam: on load it fetches the period's szamlatukor list for the four o
 * controls and shows the row's nev and o1–o4; OK copies the edited text back into the same object,
 * and Cancel sets DialogResult false.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TextBox;

namespace naplodotnet.listak
    {
    /// <summary>
    /// Interaction logic for kkapcspopup.xaml
    /// </summary>
    public partial class kkapcspopup : Window
        {
        #region Adatok

        /// <summary>
        /// The caller must set this, and idoszak_azonosito, before ShowDialog, because the Loaded
        /// handler reads both.
        /// </summary>
        public osziparam adat;
        public int idoszak_azonosito;
        private naplodataprovider dbclient;

        List<szamlatukornaplo> tukor;
        #endregion Adatok
        public kkapcspopup()
            {
            InitializeComponent();
            adat = new osziparam();
            idoszak_azonosito = 0;
            dbclient = new naplodataprovider();
            Loaded += new RoutedEventHandler(kkapcspopup_Loaded);
            }

        private void kkapcspopup_Loaded(object sender, RoutedEventArgs e)
            {
            // The same list instance is shared by all four input controls.
            tukor = dbclient.GetAllSzamlatukor(idoszak_azonosito, true);
            o1.tukor = tukor;
            o2.tukor = tukor;
            o3.tukor = tukor;
            o4.tukor = tukor;
            tb_nev.Text = adat.nev;
            o1.Text = adat.o1;
            o2.Text = adat.o2;
            o3.Text = adat.o3;
            o4.Text = adat.o4;
            tb_nev.Focus();
            }
        /// <summary>
        /// Handles both buttons by comparing sender. Setting DialogResult closes the dialog, and
        /// fields are written back only on OK.
        /// </summary>
        private void btOk_Click(object sender, RoutedEventArgs e)
            {
            if (sender == btCancel)
                DialogResult = false;
            if (sender == btOk)
                {
                adat.nev = tb_nev.Text;
                adat.o1 = o1.Text;
                adat.o2 = o2.Text;
                adat.o3 = o3.Text;
                adat.o4 = o4.Text;
                DialogResult = true;
                }
            }
        }
    }
