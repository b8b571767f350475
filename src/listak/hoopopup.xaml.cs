/*
 * A modal dialog for editing one monthly summary row, passed in through adat. When it loads, it
 * offers three row types, gives o1, o2 and o3 the account list of the period set in
 * idoszak_azonosito, and fills the inputs from adat. OK writes the values back into that same
 * object.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TextBox;

namespace naplodotnet.listak
{
    public partial class hoopopup : Window
    {
        public osziparam adat;
        /// <summary>
        /// The caller must set this before the dialog is shown, because the Loaded handler reads
        /// it.
        /// </summary>
        public int idoszak_azonosito;
        naplodataprovider dbclient;
        List<szamlatukornaplo> tukor;

        public hoopopup()
        {
            adat = new osziparam();
            idoszak_azonosito = 0;
            dbclient = new naplodataprovider();

            InitializeComponent();
            this.Loaded += new RoutedEventHandler(hoopopup_Loaded);
            sortip.SelectionChanged += new SelectionChangedEventHandler(sortip_SelectionChanged);
        }

        void sortip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Enables the inputs the row types use: every type of the monthly summary has a name
            // and an account expression (o1); none reads o2 or o3.
            tb_nev.IsEnabled = true;
            o1.IsEnabled = true;
            o2.IsEnabled = false;
            o3.IsEnabled = false;
        }

        void hoopopup_Loaded(object sender, RoutedEventArgs e)
        {
            List<hotip> sortiptipus = new List<hotip>();
            sortiptipus.Add(new hotip { type = kellObjektum.aosszesito, nev = kellObjektum.aOsszesito });
            sortiptipus.Add(new hotip { type = kellObjektum.aszoveg, nev = kellObjektum.aszov });
            sortiptipus.Add(new hotip { type = kellObjektum.aoszloposszeg, nev = kellObjektum.aOszloposszeg });

            sortip.DisplayMemberPath = "nev";
            sortip.ItemsSource = sortiptipus;

            tukor = dbclient.GetAllSzamlatukor(idoszak_azonosito, true);
            o1.tukor = tukor;
            o2.tukor = tukor;
            o3.tukor = tukor;

            // If no type matches adat.type, Find returns null and no type is selected.
            sortip.SelectedItem = sortiptipus.Find(x => x.type == adat.type);
            tb_nev.Text = adat.nev;
            o1.Text = adat.o1;
            o2.Text = adat.o2;
            o3.Text = adat.o3;

            sortip.Focus();
        }
        
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons use this handler, and sender tells them apart. Setting DialogResult
            // also closes the window.
            if (sender == btCancel) DialogResult = false;
            if (sender == btOk)
            {
                // If no type is selected, the row keeps its previous type.
                adat.type = (sortip.SelectedValue as hotip)?.type ?? adat.type;
                // o2 and o3, which no type uses, are cleared, so stale values are never stored.
                adat.nev = tb_nev.Text;
                adat.o1 = o1.Text;
                adat.o2 = string.Empty;
                adat.o3 = string.Empty;
                DialogResult = true;
            }
        }
    }
}
