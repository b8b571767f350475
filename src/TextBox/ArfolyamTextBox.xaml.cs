/*
 * A WPF user control pairs a numeric entry box with a popup grid of rate rows and with two combo
 * boxes: one picks the bank, one picks the rate type. The grid rows come from
 * `dbclient.GetAllArfolyam` for the current `_devrovnev` and `_bank`. Setting `Bank`, `Devrovnev`,
 * `Devdat` or `ArfolyamTipus` resynchronises the combos, the grid selection and the `f02x` label.
 * Arrow and page keys in the entry box move the grid selection and copy that row's rate into
 * `LastArfolyam`. The column read is `deverte`, `devertv` or `devertk`, chosen by `_arftip`.
 * Typing shows `f02` whenever the entered value differs from the stored row for `_devdat`.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TextBox
{
    public partial class ArfolyamTextBox : UserControl
    {
        /// <summary>
        /// Must be assigned before `Bank` or `Devrovnev` is set, or before the bank combo changes,
        /// because those paths call it without a null check.
        /// </summary>
        public naplodotnet.naplodataprovider dbclient;
        public naplodotnet.arfolyam aktadat, elozodat;
        /// <summary>
        /// Holds the three fixed type entries built in the constructor; the `ArfolyamTipus` setter
        /// walks this same list through `devtipcombo.ItemsSource`.
        /// </summary>
        private List<naplodotnet.DevtipDisplay> cbsrc;

        private string _devrovnev;
        private int _bank;
        private DateTime _devdat;
        /// <summary>
        /// Expected to be one of `"Eladas"`, `"Vetel"` or `"Kozep"`; any other value makes the rate
        /// switches below pick no column.
        /// </summary>
        private string _arftip;

        /// <summary>
        /// Reads the grid's `ItemsSource` back as a list; it is null until rows are loaded or if
        /// the source is not a `List`.
        /// </summary>
        public List<naplodotnet.arfolyam> tukor
        {
            get
            {
                return (cdatagrid.ItemsSource) as List<naplodotnet.arfolyam>;
            }
            set
            {
                cdatagrid.ItemsSource = value;
            }
        }
        /// <summary>
        /// Passes true, so every assignment refetches the rows for the new name.
        /// </summary>
        public string Devrovnev
        {
            get
            {
                return _devrovnev;
            }
            set
            {
                _devrovnev = value;
                DevrovnevChanged(true);
            }
        }

        /// <summary>
        /// `GetAllBanktip` runs first so the combo and label reflect the new bank before the rows
        /// are reloaded. Selecting a combo item also fires `banktipcombo_SelectionChanged`, which
        /// reloads once more.
        /// </summary>
        public int Bank
        {
            get
            {
                return _bank;
            }
            set
            {
                _bank = value;
                GetAllBanktip();
                DevrovnevChanged(true);
                f02xText();
            }
        }

        /// <summary>
        /// With a nonzero `_bank`, the last item whose `bankid` matches is selected, and no match
        /// leaves the selection as it was. With zero, the first item is selected.
        /// </summary>
        private void GetAllBanktip()
        {
            banktipcombo.ItemsSource = dbclient.GetAllBanktip();
            banktipcombo.DisplayMemberPath = "displ";
            banktipcombo.UpdateLayout();
            if (banktipcombo.Items.Count > 0)
            {
                if (_bank != 0)
                {
                    foreach (naplodotnet.banktipdispl d in banktipcombo.Items)
                    {
                        if (d.dt.bankid == _bank)
                            banktipcombo.SelectedItem = d;
                    }
                }
                else banktipcombo.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Does not refetch; it only reselects within the rows already in `tukor`.
        /// </summary>
        public DateTime Devdat
        {
            get
            {
                return _devdat;
            }
            set
            {
                _devdat = value;
                DevrovnevChanged();
            }
        }
        /// <summary>
        /// Does nothing until both a bank and a name are set, and `kell` decides whether rows are
        /// refetched. A set `_devdat` selects the row with exactly that `devdat` and scrolls to it,
        /// leaving the selection alone if none matches. `DateTime.MinValue` selects the first row.
        /// </summary>
        private void DevrovnevChanged(bool kell = false)
        {
            if (_bank != 0 && !String.IsNullOrEmpty(_devrovnev))
            {
                if (kell)
                    tukor = dbclient.GetAllArfolyam(_devrovnev, _bank);
                if (tukor.Count > 0)
                {
                    if (_devdat != DateTime.MinValue)
                    {
                        naplodotnet.arfolyam a = (cdatagrid.ItemsSource as List<naplodotnet.arfolyam>).Find(dsp => dsp.devdat == _devdat);
                        if (a != null)
                        {
                            cdatagrid.SelectedItem = a;
                            cdatagrid.UpdateLayout();
                            cdatagrid.ScrollIntoView(cdatagrid.SelectedItem, cdatagrid.Columns[0]);
                        }
                    }
                    else
                    {
                        cdatagrid.SelectedIndex = 0;
                    }
                }
            }
        }

        public double LastArfolyam
        {
            get
            {
                return _textbox.Value;
            }
            set
            {
                _textbox.Value = value;
                // A zero value also clears the label text and hides the `f02` mismatch marker.
                if (value == 0)
                {
                    f02x.Text = ""; f02.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// The getter prefers the combo's current item and falls back to `_arftip` when nothing is
        /// selected. The setter selects the matching item, which fires
        /// `devtipcombo_SelectionChanged` and rewrites `_arftip` from that item.
        /// </summary>
        public string ArfolyamTipus
        {
            get { 
                naplodotnet.DevtipDisplay c = devtipcombo.SelectedItem as naplodotnet.DevtipDisplay;
                return (c == null)?_arftip:c.ertek; 
            }
            set
            {
                _arftip = value;
                foreach (naplodotnet.DevtipDisplay d in devtipcombo.ItemsSource as List<naplodotnet.DevtipDisplay>)
                {
                    if (d.ertek == _arftip) devtipcombo.SelectedItem = d;
                }
                f02xText();
            }
        }

        /// <summary>
        /// The getter reads the inner box, so this dependency property matches it only when the
        /// value is written through `IsReadOnly`.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ArfolyamTextBox), new PropertyMetadata(false));
        public bool IsReadOnly
        {
            get
            {
                return _textbox.IsReadOnly;
            }
            set
            {
                _textbox.IsReadOnly = value;
                SetValue(ReadOnlyProperty, value);
            }
        }

        /// <summary>
        /// `_arftip` starts as `"Eladas"`, but the last line selects `k`. Because the selection
        /// handler is hooked before that, `_arftip` ends up as `"Kozep"`. `f02xText` does nothing
        /// at that point because no bank is selected yet.
        /// </summary>
        public ArfolyamTextBox()
        {
            aktadat = new naplodotnet.arfolyam();
            elozodat = new naplodotnet.arfolyam();
            cbsrc = new List<naplodotnet.DevtipDisplay>();
            _devrovnev = string.Empty;
            _bank = 0;
            _devdat = DateTime.MinValue;
            _arftip = "Eladas";

            // The named elements used by the following subscriptions exist only after this call.
            InitializeComponent();
            _textbox.PreviewKeyDown += _textbox_KeyDown;
            _textbox._textbox.TextChanged += _textbox_TextChanged;

            devtipcombo.SelectionChanged += devtipcombo_SelectionChanged;

            // Hooked on the whole control, so focus events bubbling up from inner elements also
            // close or open the popup.
            this.LostFocus += _textbox_LostFocus;
            this.GotFocus += ArfolyamTextBox_GotFocus;

            naplodotnet.DevtipDisplay w = new naplodotnet.DevtipDisplay();
            w.displ = "Vétel";
            w.ertek = "Vetel";
            cbsrc.Add(w);
            naplodotnet.DevtipDisplay s = new naplodotnet.DevtipDisplay();
            s.displ = "Eladás";
            s.ertek = "Eladas";
            cbsrc.Add(s);
            naplodotnet.DevtipDisplay k = new naplodotnet.DevtipDisplay();
            k.displ = "Középárfolyam";
            k.ertek = "Kozep";
            cbsrc.Add(k);
            devtipcombo.ItemsSource = cbsrc;
            devtipcombo.DisplayMemberPath = "displ";
            devtipcombo.SelectedItem = k;
        }

        /// <summary>
        /// Assumes an item is selected and copies its `ertek` into the rate-type state before
        /// relabelling.
        /// </summary>
        private void devtipcombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _arftip = (devtipcombo.SelectedItem as naplodotnet.DevtipDisplay).ertek;
            f02xText();
        }

        private void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Routes every text change into the same comparison that `ValueChanging` performs; the
            // arguments are not used there.
            _textbox_ValueChanging(null, null);
        }
        /// <summary>
        /// Finds the row for `_devdat` and takes the column chosen by `_arftip`. With no row or an
        /// unknown type, `m` stays 0. For example, with `deverte` 312.5 and "Eladas", typing 312.5
        /// hides `f02` and typing 310 shows it.
        /// </summary>
        private void _textbox_ValueChanging(object sender, RoutedEventArgs e)
        {
            List<naplodotnet.arfolyam> ak = tukor;

            if (ak != null)
            {
                naplodotnet.arfolyam dp = ak.Find(dsp => dsp.devdat == _devdat);
                decimal m = 0;
                if (dp != null)
                {
                    switch (_arftip)
                    {
                        case "Eladas":
                            m = dp.deverte;
                            break;
                        case "Vetel":
                            m = dp.devertv;
                            break;
                        case "Kozep":
                            m = dp.devertk;
                            break;
                    }

                }
                if (m == Convert.ToDecimal(_textbox.Value)) f02.Visibility = Visibility.Hidden; else f02.Visibility = Visibility.Visible;
            }
        }

        private void cdatagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void ArfolyamTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // A read-only box never opens the popup.
            if (!_textbox.IsReadOnly)
                popup1.IsOpen = true;
        }

        private void _textbox_LostFocus(object sender, RoutedEventArgs e)
        {
            popup1.IsOpen = false;
        }

        private void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            // `ak` is the current grid index (-1 with no rows), `agr` is the page step of five
            // rows, and `asz` is the row count.
            int ak = -1, agr = 5, asz = 0;
            bool cv = false;

            if (tukor != null)
            {
                asz = tukor.Count;
                if (asz > 0)
                {
                    ak = cdatagrid.SelectedIndex;
                }
            }
            switch (e.Key)
            {
                case Key.Back:
                case Key.Tab:
                case Key.Delete:
                case Key.Right:
                case Key.Left:
                case Key.F2:
                    e.Handled = false;
                    break;
                // The first navigation press only opens the popup; only while it is open do the
                // keys move the selection. For example, PageUp from index 3 gives -2, which is
                // clamped to 0.
                case Key.PageUp:
                    if (!popup1.IsOpen)
                    {
                        if (!_textbox.IsReadOnly) popup1.IsOpen = true;
                    }
                    else
                    {
                        ak = ak - agr;
                        if (ak < 0) ak = (asz > 0) ? 0 : -1;
                        cv = true;
                        e.Handled = false;
                    }
                    break;
                case Key.PageDown:
                    if (!popup1.IsOpen)
                    {
                        if (!_textbox.IsReadOnly) popup1.IsOpen = true;
                    }
                    else
                    {
                        // For example, with 12 rows, index 9 plus 5 is 14, which is clamped to 11.
                        ak = ak + agr;
                        if (ak >= asz) ak = asz - 1;
                        cv = true;
                        e.Handled = false;
                    }
                    break;
                case Key.Down:
                    if (!popup1.IsOpen)
                    {
                        if (!_textbox.IsReadOnly) popup1.IsOpen = true;
                    }
                    else
                    {
                        if (ak < asz - 1)
                            ak++;
                        cv = true;
                        e.Handled = false;
                    }
                    break;
                case Key.Up:
                    if (!popup1.IsOpen)
                    {
                        if (!_textbox.IsReadOnly) popup1.IsOpen = true;
                    }
                    else
                    {
                        // With no selection (`ak` -1), Up leaves -1, so the update block below is
                        // skipped; Down moves to row 0.
                        if (ak > 0)
                            ak--;
                        cv = true;
                        e.Handled = false;
                    }
                    break;
                case Key.Enter:
                    // Enter fills the box from the selected row only when it is empty or zero, so
                    // a typed value is not overwritten.
                    if (_textbox.Value == 0 || string.IsNullOrEmpty(_textbox._textbox.Text))
                    {
                        Aktadatnakertekad();
                    }
                    break;
                default:
                    e.Handled = false;
                    break;
            }
            // Ctrl+V, Ctrl+C and Ctrl+X are explicitly left unhandled so clipboard shortcuts reach
            // the box.
            if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = false;
            }
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = false;
            }
            if (e.Key == Key.X && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = false;
            }
            // Applies only after a navigation key moved the index while the popup is open. It then
            // selects, scrolls and copies that row's rate into the box.
            if (cv && ak != -1 && tukor != null && popup1.IsOpen)
            {
                cdatagrid.SelectedIndex = ak;
                cdatagrid.SelectedItem = (cdatagrid.ItemsSource as List<naplodotnet.arfolyam>)[ak];
                cdatagrid.UpdateLayout();
                cdatagrid.ScrollIntoView(cdatagrid.SelectedItem, cdatagrid.Columns[0]);
                Aktadatnakertekad();
            }
        }

        private void f02xText()
        {
            // The label joins the selected bank's `rnev` with the raw `_arftip` token; with no
            // bank selected the previous text stays.
            if (banktipcombo.SelectedItem != null)
                f02x.Text = (banktipcombo.SelectedItem as naplodotnet.banktipdispl).dt.rnev + " " + _arftip + " : ";
        }

        /// <summary>
        /// Copies the selected row's column for `_arftip` into `LastArfolyam` as a double, and does
        /// nothing when no row is selected.
        /// </summary>
        private void Aktadatnakertekad()
        {
            if (tukor != null)
            {
                naplodotnet.arfolyam de = cdatagrid.SelectedItem as naplodotnet.arfolyam;
                if (de != null)
                {
                    switch (_arftip)
                    {
                        case "Eladas":
                            LastArfolyam = Convert.ToDouble(de.deverte);
                            break;
                        case "Vetel":
                            LastArfolyam = Convert.ToDouble(de.devertv);
                            break;
                        case "Kozep":
                            LastArfolyam = Convert.ToDouble(de.devertk);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// After copying, focus returns to the inner text box so typing can continue.
        /// </summary>
        private void cdatagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Aktadatnakertekad();
            _textbox._textbox.Focus();
        }

        /// <summary>
        /// Shared click handler: `btnPopupC` closes the popup, and `btnPopupK` behaves like a grid
        /// double-click, which ignores its event arguments.
        /// </summary>
        private void btnPopupK_Click(object sender, RoutedEventArgs e)
        {
            if (sender == btnPopupC)
            {
                popup1.IsOpen = false;
            }
            if (sender == btnPopupK)
            {
                cdatagrid_MouseDoubleClick(sender, null);
            }
        }

        /// <summary>
        /// Always returns true, so pasted string data is never rejected here.
        /// </summary>
        private bool IsTextAllowed(string _text)
        {
            bool VanHiany = true;
            return VanHiany;
        }

        private void _textbox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data is considered; any other clipboard format cancels the paste.
            if (e.DataObject.GetDataPresent(typeof(System.String)))
            {
                String text = (String)e.DataObject.GetData(typeof(System.String));
                if (!IsTextAllowed(text)) e.CancelCommand();
            }
            else e.CancelCommand();
        }

        /// <summary>
        /// Runs both on user selection and when `GetAllBanktip` sets the selection. It copies the
        /// bank id into `_bank`, reloads the rows and relabels.
        /// </summary>
        private void banktipcombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (banktipcombo.SelectedItem != null)
            {
                _bank = (banktipcombo.SelectedItem as naplodotnet.banktipdispl).dt.bankid;
                DevrovnevChanged(true);
                f02xText();
            }
        }
    }
}
