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
            // Enables only the inputs that the chosen row type uses: a name for every type except
            // column and spacer, o1 for text, o2 and o3 for account sections.
            string sel = (sortip.SelectedValue as hotip).type;
            tb_nev.IsEnabled = sel != kellObjektum.aoszlop && sel != kellObjektum.aspacer;
            o1.IsEnabled = sel == kellObjektum.aszoveg;
            o2.IsEnabled = sel == kellObjektum.arovat;
            o3.IsEnabled = sel == kellObjektum.arovat;
        }

        void hoopopup_Loaded(object sender, RoutedEventArgs e)
        {
            List<hotip> sortiptipus = new List<hotip>();
            sortiptipus.Add(new hotip { type = kellObjektum.aoszlop, nev = kellObjektum.aNevOsz });
            sortiptipus.Add(new hotip { type = kellObjektum.aspacer, nev = kellObjektum.araKoz });
            sortiptipus.Add(new hotip { type = kellObjektum.aszoveg, nev = kellObjektum.aszov });
            sortiptipus.Add(new hotip { type = kellObjektum.arovat, nev = kellObjektum.aTablRov });
            sortiptipus.Add(new hotip { type = kellObjektum.aszeres, nev = kellObjektum.aOldalTor });
            sortiptipus.Add(new hotip { type = kellObjektum.aelkoz, nev = kellObjektum.aElkTorOsszesito });
            sortiptipus.Add(new hotip { type = kellObjektum.avonal, nev = kellObjektum.aHatVon });

            sortip.DisplayMemberPath = "nev";
            sortip.ItemsSource = sortiptipus;

            // The account chart is loaded for the period passed in by the caller, so
            // idoszak_azonosito has to be set before the window is shown.
            tukor = dbclient.GetAllSzamlatukor(idoszak_azonosito, true);
            o1.tukor = tukor;
            o2.tukor = tukor;
            o3.tukor = tukor;

            // If adat.type matches no entry, Find returns null and no type is selected.
            sortip.SelectedItem = sortiptipus.Find(x => x.type == adat.type);
            tb_nev.Text = adat.nev;
            o1.Text = adat.o1;
            o2.Text = adat.o2;
            o3.Text = adat.o3;

            sortip.Focus();
        }
        
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons share this handler; setting DialogResult closes the window.
            if (sender == btCancel) DialogResult = false;
            if (sender == btOk)
            {
                adat.type = (sortip.SelectedValue as hotip).type;
                // Fields the type does not use are cleared, so stale values from an earlier type
                // are never stored.
                adat.nev = adat.type != kellObjektum.aoszlop && adat.type != kellObjektum.aspacer ? tb_nev.Text : string.Empty;
                adat.o1 = adat.type == kellObjektum.aszoveg ? o1.Text : string.Empty;
                adat.o2 = adat.type == kellObjektum.arovat ? o2.Text : string.Empty;
                adat.o3 = adat.type == kellObjektum.arovat ? o3.Text : string.Empty;
                DialogResult = true;
            }
        }
    }
}
