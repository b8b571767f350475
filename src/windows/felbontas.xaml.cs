/*
 * Lets the user split one ledger item (kulcs) into rows, each with a work number, cost centre and
 * cost bearer code, a value and a percentage of maxertek. The caller sets the public fields before
 * showing the window. On load, the code columns are shown according to their flags, the pickers
 * get their lists, and Betolt reads the rows and fills the editor. muvelet holds the edit state,
 * and Szerkeszt switches between browsing and editing. btOk validates, saves through
 * felbontasUjModi and reloads. The value and the percentage recompute each other when focus leaves
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace naplodotnet
{
    /// <summary>
    /// Egy könyvelési tétel (kulcs) felbontása munkaszámra, költséghelyre, költségviselőre.
    /// A felbontott értékek összege legfeljebb maxertek lehet. tools: a végleges könyvelés
    /// felbontásai (felbontas_kont), egyébként a rögzítettéi (felbontasr). rogzit: a tétel
    /// rögzítése után nyílik, új felbontási sorral indul.
    /// </summary>
    public partial class felbontas : Window
    {
        public bool khkell = false;
        public bool kvkell = false;
        public bool mkell = false;
        public bool tools = false;
        public bool rogzit = false;
        public int kulcs = 0;
        /// <summary>
        /// The amount to split. Row totals may exceed its absolute value by at most 0.005. When it
        /// is zero, the value-to-percent conversion is skipped.
        /// </summary>
        public double maxertek = 0;

        private naplodataprovider dbclient = new naplodataprovider();
        private List<felbontasdisplay> tetelek = new List<felbontasdisplay>();
        /// <summary>0: új sor, 1: módosítás, -1: nincs szerkesztés</summary>
        private short muvelet = -1;
        /// <summary>
        /// The percentage last derived from or applied to the value. It is NaN after Mezokbe, and
        /// NaN equals nothing, so the first time focus leaves the percent field after loading, the
        /// value is recomputed.
        /// </summary>
        private double szamoltszazalek = double.NaN;

        public felbontas()
        {
            InitializeComponent();
            Loaded += felbontas_Loaded;
        }

        private void felbontas_Loaded(object sender, RoutedEventArgs e)
        {
            // A code's column, label and picker are shown only when that code is required.
            colm.Visibility = txtm01.Visibility = m01.Visibility = prgvar.BooleanToVisibility(mkell);
            colkh.Visibility = txtkh.Visibility = kh_kod.Visibility = prgvar.BooleanToVisibility(khkell);
            colkv.Visibility = txtkv.Visibility = kv_kod.Visibility = prgvar.BooleanToVisibility(kvkell);
            m01.tukor = dbclient.GetAllFelbonttip(0);
            kh_kod.tukor = dbclient.GetAllFelbonttip(1);
            kv_kod.tukor = dbclient.GetAllFelbonttip(2);
            txtmax.Text = string.Format("{0:#,##0.00}", maxertek);
            // Selects the row whose f_id is 0 if there is one, otherwise the first row.
            Betolt(0);
            Szerkeszt(false);
            // A window opened after posting starts a new row at once. The handler uses neither
            // argument, so nulls are fine.
            if (rogzit) btUj_Click(btUj, null);
        }

        private double Felbontott(int kiveve_f_id)
        {
            // Sums every row except the one with kiveve_f_id; 0 sums all rows. Example: rows 200
            // (f_id 7) and 300 (f_id 9) give Felbontott(9) = 200 and Felbontott(0) = 500.
            return tetelek.Where(x => x.f_id != kiveve_f_id || kiveve_f_id == 0).Sum(x => Convert.ToDouble(x.f_ertek));
        }

        private void Betolt(int f_id)
        {
            tetelek = dbclient.GetAllFelbontas(kulcs, tools);
            dgItems.ItemsSource = tetelek;
            double eddig = Felbontott(0);
            txteddig.Text = string.Format("{0:#,##0.00}", eddig);
            // Remaining amount, e.g. 1000 - 500 = 500.
            txtmaradek.Text = string.Format("{0:#,##0.00}", maxertek - eddig);
            felbontasdisplay sel = tetelek.Find(x => x.f_id == f_id);
            // Restores the selection by f_id, so that the row just saved stays selected after a
            // reload.
            if (sel != null) dgItems.SelectedItem = sel;
            else if (tetelek.Count > 0) dgItems.SelectedIndex = 0;
            Mezokbe(dgItems.SelectedItem as felbontasdisplay);
        }

        private void Szerkeszt(bool be)
        {
            // Only leaving edit mode resets muvelet; callers set it after entering.
            if (!be) muvelet = -1;
            gridtetel.IsEnabled = be;
            btOk.IsEnabled = btCancel.IsEnabled = be;
            // The grid is locked while editing, so the selected row, which btOk treats as the row
            // being changed, cannot move.
            dgItems.IsEnabled = btUj.IsEnabled = btBezar.IsEnabled = !be;
            btModi.IsEnabled = btTorol.IsEnabled = !be && dgItems.SelectedItem != null;
        }

        private void Mezokbe(felbontasdisplay f)
        {
            // A missing code shows as 0, and a null row clears every field to zero.
            m01.LastId = f == null ? 0 : (f.m01 ?? 0);
            kh_kod.LastId = f == null ? 0 : (f.kh_kod ?? 0);
            kv_kod.LastId = f == null ? 0 : (f.kv_kod ?? 0);
            f_ertek.Value = f == null ? 0 : Convert.ToDouble(f.f_ertek);
            f_szazalek.Value = f == null ? 0 : Convert.ToDouble(f.f_szazalek);
            szamoltszazalek = double.NaN;
        }

        private void dgItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // While editing, selection changes do not overwrite the editor fields.
            if (muvelet != -1) return;
            Mezokbe(dgItems.SelectedItem as felbontasdisplay);
            btModi.IsEnabled = btTorol.IsEnabled = dgItems.SelectedItem != null;
        }

        private void f_ertek_LostFocus(object sender, RoutedEventArgs e)
        {
            if (maxertek == 0) return;
            // Example: 250 of 1000 gives 25.00 percent.
            szamoltszazalek = Math.Round(f_ertek.Value / maxertek * 100, 2);
            f_szazalek.Value = szamoltszazalek;
        }

        private void f_szazalek_LostFocus(object sender, RoutedEventArgs e)
        {
            // csak a kézzel átírt százalékból számol értéket
            if (f_szazalek.Value == szamoltszazalek) return;
            // Example: typing 40 with maxertek 1000 sets the value to 400.00. Recording 40 stops a
            // second exit from recomputing.
            f_ertek.Value = Math.Round(maxertek * f_szazalek.Value / 100, 2);
            szamoltszazalek = f_szazalek.Value;
        }

        private void ElsoKodra()
        {
            // Focuses the first visible code picker in m, kh, kv order; with none visible, the
            // value field gets focus.
            if (mkell) m01._textbox.Focus();
            else if (khkell) kh_kod._textbox.Focus();
            else if (kvkell) kv_kod._textbox.Focus();
            else f_ertek._textbox.Focus();
        }

        private void btUj_Click(object sender, RoutedEventArgs e)
        {
            Mezokbe(null);
            // A new row starts with the remaining amount, e.g. 1000 - 700 = 300, which gives 30
            // percent.
            double maradek = maxertek - Felbontott(0);
            f_ertek.Value = Math.Round(maradek, 2);
            // Called directly to fill in the percentage; the handler reads neither argument.
            f_ertek_LostFocus(f_ertek, null);
            Szerkeszt(true);
            muvelet = 0;
            ElsoKodra();
        }

        private void btModi_Click(object sender, RoutedEventArgs e)
        {
            if (dgItems.SelectedItem == null) return;
            Szerkeszt(true);
            muvelet = 1;
            ElsoKodra();
        }

        private void btTorol_Click(object sender, RoutedEventArgs e)
        {
            felbontasdisplay f = dgItems.SelectedItem as felbontasdisplay;
            if (f == null) return;
            if (MessageBox.Show("Biztosan törli a felbontási sort?", "Figyelem", MessageBoxButton.OKCancel) != MessageBoxResult.OK) return;
            // Operation 2 deletes the row. The list is reloaded even when the delete fails.
            if (!dbclient.felbontasUjModi(null, f, 2, tools))
                MessageBox.Show("A törlés nem sikerült.", "Hiba");
            Betolt(0);
            Szerkeszt(false);
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            felbontasdisplay regi = dgItems.SelectedItem as felbontasdisplay;
            felbontasdisplay adat = new felbontasdisplay();
            adat.kulcs = kulcs;
            // For a change, the old key and bizonylatid are carried over, so the existing row is
            // the one written; a new row leaves f_id at its default.
            if (muvelet == 1 && regi != null)
            {
                adat.f_id = regi.f_id;
                adat.bizonylatid = regi.bizonylatid;
            }
            // A code that is not required is saved as 0, whatever its picker holds.
            adat.m01 = mkell ? m01.LastId : 0;
            adat.kh_kod = khkell ? kh_kod.LastId : 0;
            adat.kv_kod = kvkell ? kv_kod.LastId : 0;
            adat.f_ertek = Convert.ToDecimal(Math.Round(f_ertek.Value, 2));
            // forintos tétel: a devizaérték azonos a forintértékkel
            adat.f_ertekvaluta = adat.f_ertek;
            adat.f_szazalek = Convert.ToDecimal(f_szazalek.Value);

            if (adat.m01 == 0 && adat.kh_kod == 0 && adat.kv_kod == 0)
            {
                MessageBox.Show("Legalább egy felbontási kódot meg kell adni!");
                ElsoKodra();
                return;
            }
            if (f_ertek.Value == 0)
            {
                MessageBox.Show("A felbontott érték nem lehet nulla!");
                f_ertek._textbox.Focus();
                return;
            }
            // The edited row's old value is left out and the new value added. Example: rows 200
            // (f_id 7) and 300 (f_id 9), maxertek 1000, changing f_id 9 to 900 gives 1100, which
            // is rejected. Absolute values let negative splits of a negative amount pass the same
            // check.
            double osszes = Felbontott(muvelet == 1 ? adat.f_id : 0) + f_ertek.Value;
            if (Math.Abs(osszes) > Math.Abs(maxertek) + 0.005)
            {
                MessageBox.Show(string.Format("A felbontások összege ({0:#,##0.00}) több, mint a felbontandó érték ({1:#,##0.00})!", osszes, maxertek));
                f_ertek._textbox.Focus();
                return;
            }
            // On failure the window stays in edit mode, so the user can retry.
            if (!dbclient.felbontasUjModi(null, adat, muvelet, tools))
            {
                MessageBox.Show("A rögzítés nem sikerült.", "Hiba");
                return;
            }
            Szerkeszt(false);
            // Called after Szerkeszt(false), so the selection change during the reload refills the
            // fields.
            Betolt(adat.f_id);
            // rögzítés utáni felbontásnál a maradékra rögtön új sor indul
            if (rogzit && maxertek - Felbontott(0) > 0.005) btUj_Click(btUj, null);
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            Szerkeszt(false);
            // Discards the edits by refilling the fields from the selected row.
            Mezokbe(dgItems.SelectedItem as felbontasdisplay);
        }

        private void btBezar_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
