/*
 * Shows deleted ledger rows. On load it reads them once through Torlesinaplo with torolt_sql under
 * a wait cursor and keeps them in torolt. Every later filter works only on that in-memory list,
 * without going back to the database. Szur applies the optional deletion-date range and the
 * active-period checkbox, binds the result to the grid, and shows the count and the gross total.
 * If the read fails, the error is shown and the list stays empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace naplodotnet
{
    /// <summary>
    /// Törlési napló: a törölt könyvelési sorok (kontir, deldat kitöltve) a törlés ideje szerint
    /// csökkenő sorrendben; az időszakra és a törlés dátumára a betöltött listában szűr.
    /// </summary>
    public partial class delnaplo : Window
    {
        /// <summary>
        /// A törölt sorok; minden oszlop, amit a Torlesinaplo a kontirsavdisplay-be olvas. A nem
        /// törölt sorok deldat értéke 1900.01.01.
        /// </summary>
        private const string torolt_sql =
            "select k.kulcs, k.idoszak_azonosito, k.konyvtip, k.fiokkod, k.programkod, k.sorazonosito, k.s05, k.s20, k.s25, k.s27, k.s30, k.s35, k.s40, k.s45, k.s50, k.s55, " +
            "k.afatipid, k.s60, k.s65, k.s70, k.partnerid, k.s85, k.s90, k.s95, k.devertek, k.devrovnev, k.kerekit, k.afadat, k.arfolyam, k.devarf, k.bankid, k.fdat, k.pbiz, " +
            "k.afabais, k.hivjell, k.valos, k.kruserid, k.sorszam, k.kipontoz, k.bizonylatid, k.vegleges, k.rogzdat, k.afagyujt, k.devafa, k.devnetto, " +
            "k.deldat, isnull(k.fc, 0) as fc, k.tart, k.kov, k.jelleg, p.pnev as pnev, " +
            "0 as srsz, cast(0 as decimal(19, 4)) as brutto, cast(0 as decimal(19, 4)) as netto, '' as konyvtipdispl, '' as fvan, '' as veglegesdispl " +
            "from kontir k left join partnerek p on p.partnerid = k.partnerid " +
            "where k.deldat <> '1900.01.01' order by k.deldat desc, k.kulcs";

        private naplodataprovider dbclient = new naplodataprovider();
        /// <summary>
        /// Starts as an empty list, so a failed read still leaves Szur a list to filter.
        /// </summary>
        private List<kontirsavdisplay> torolt = new List<kontirsavdisplay>();

        public delnaplo()
        {
            InitializeComponent();
            Loaded += delnaplo_Loaded;
        }

        private void delnaplo_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The using block restores the previous cursor even when Torlesinaplo throws,
                // before the catch shows the message.
                using (new StackedCursorOverride(Cursors.Wait))
                {
                    torolt = dbclient.Torlesinaplo(torolt_sql);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("A törlési napló nem olvasható:" + Environment.NewLine + ex.Message, "Hiba");
            }
            // Runs whether or not the read succeeded, so the grid is bound either way.
            Szur();
        }

        private void Szur()
        {
            // Without a start date, the lower bound stays open.
            DateTime tol = deltol.SelectedDate ?? DateTime.MinValue;
            // Makes the end date inclusive: a chosen day D becomes the start of D+1 minus one
            // tick, so rows deleted at any time on D still pass.
            DateTime ig = delig.SelectedDate.HasValue ? delig.SelectedDate.Value.Date.AddDays(1).AddTicks(-1) : DateTime.MaxValue;
            bool aktiv = csakaktidoszak.IsChecked ?? false;
            // A row without deldat counts as DateTime.MinValue, so it passes only when no start
            // date is set. The period filter compares against prgvar.Aktidoszak_id only when the
            // box is checked.
            List<kontirsavdisplay> l = torolt.Where(k => (!aktiv || k.idoszak_azonosito == prgvar.Aktidoszak_id)
                && (k.deldat ?? DateTime.MinValue) >= tol && (k.deldat ?? DateTime.MinValue) <= ig).ToList();
            dgItems.ItemsSource = l;
            // The total is the sum of brutto over the filtered rows, shown with thousands grouping
            // and two decimals.
            txtdarab.Text = string.Format("{0} tétel, bruttó {1:#,##0.00}", l.Count, l.Sum(k => k.brutto));
        }

        private void btSzur_Click(object sender, RoutedEventArgs e)
        {
            // Filters the list already loaded again; nothing is read from the database.
            Szur();
        }

        private void btBezar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
