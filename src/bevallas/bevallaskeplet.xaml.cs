using System.Windows;
using System.Windows.Controls;

namespace naplodotnet.bevallas
{
    /// <summary>
    /// Egy nyomtatvány cellái és képletei (apeh_nyo) a törzslapon, mellettük a képletekben
    /// használható változók (apeh_apv) és a kiértékelő függvényei. A cellának a képlete és a
    /// nullás kitöltése módosítható (Apeh_nyo_modi).
    /// </summary>
    public partial class bevallaskeplet : UserControl
    {
        private naplodataprovider dbclient = new naplodataprovider();

        public bevallaskeplet(string nyomtnev)
        {
            InitializeComponent();
            torzsek.torzslap lap = torzsek.torzslap.Uj<apeh_nyo>(nyomtnev + " cellái", () => dbclient.GetAllApeh_nyo(nyomtnev), (a, m) => dbclient.Apeh_nyo_modi(a));
            lap.Ujgomb = lap.Torlesgomb = false;
            cellak.Content = lap;
        }

        private void bevallaskeplet_Loaded(object sender, RoutedEventArgs e)
        {
            dgvaltozok.ItemsSource = dbclient.GetApeh_apvmodihoz();
            dgfuggvenyek.ItemsSource = dbclient.GetAllFuggvenyek();
        }
    }
}
