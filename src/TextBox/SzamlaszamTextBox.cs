/*
 * A user control for entering a code, with a popup grid of szamlatukornaplo rows (bound through
 * tukor) to pick from. Typed keys, assigned Text and pasted strings are checked against an allowed
 * character set, _ertekkeszlet. When Mask is "postafiok_szam", commas are excluded, f02 is hidden
 * and the box is a single code; otherwise comma-separated codes are accepted and the last one is
 * looked up to show its oszlopnev in f02. Grid selections are copied field by field into aktadat,
 * and on losing focus its fokszam is kept in elozodat for F2 recall. After each edit,
 * Controleanble enables or clears the controls in enabledcontrols depending on whether the box is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using System.Reflection.Emit;
using System.Windows.Threading;
using naplodotnet;

namespace TextBox
{
    /// <summary>
    /// Interaction logic for SzamlaszamTextBox.xaml
    /// </summary>
    public partial class SzamlaszamTextBox : UserControl
    {

        /// <summary>
        /// When true, SzamlaszamTextBox_GotFocus moves the caret to the end of the existing text.
        /// </summary>
        public bool Vegerepositional = false;
        /// <summary>
        /// Reads and writes the grid's ItemsSource directly; the getter yields null when the source
        /// is not a List&lt;szamlatukornaplo&gt;, which is why most lookups test tukor first.
        /// </summary>
        public List<szamlatukornaplo> tukor
        {
            get { return cdatagrid.ItemsSource as List<szamlatukornaplo>; }
            set { cdatagrid.ItemsSource = value; }
        }
        /// <summary>
        /// Holds a copy of the current grid row, filled by Aktadatnakertekad; the code here updates
        /// its fields rather than reassigning the instance.
        /// </summary>
        public szamlatukornaplo aktadat = new szamlatukornaplo();
        /// <summary>
        /// Only fokszam is maintained here, set on lost focus, and F2 writes it back into the box.
        /// </summary>
        public szamlatukornaplo elozodat = new szamlatukornaplo();



        /// <summary>
        /// The mode switch lives in the CLR setter; bindings and styles call SetValue directly and
        /// skip it, so the Text setter, TextChanged, GotFocus and IsTextAllowed each recompute
        /// _ertekkeszlet from Mask again.
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(nameof(Mask), typeof(string), typeof(SzamlaszamTextBox), new PropertyMetadata("", new PropertyChangedCallback(SzamlaszamTextBox.MaskChanged)));
        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set
            {
                SetValue(MaskProperty, value);
                // postafiok_szam mode: the allowed set is prgvar.operators alone, so a comma can
                // never be entered; f02 is hidden and the text box spans both grid columns.
                if (value == nameof(naplodotnet.szamlatukornaplo.postafiok_szam))
                {
                    _ertekkeszlet = prgvar.operators;
                    f02.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(_textbox, 2);
                }
                else
                {
                    // Any other Mask adds the comma so several codes can be listed, and f02 stays
                    // visible to show the name of the last one.
                    _ertekkeszlet = prgvar.operators + ",";
                    f02.Visibility = Visibility.Visible;
                    Grid.SetColumnSpan(_textbox, 1);
                }
            }
        }

        private static void MaskChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            string st = (string)e.NewValue;
        }

        /// <summary>
        /// Registered with default "", but the getter reads _textbox.Text, so the dependency value
        /// only mirrors what this setter last wrote.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(SzamlaszamTextBox), new PropertyMetadata(""));

        public string Text
        {
            get => _textbox.Text;
            // The allowed set is recomputed before filtering because the filter below depends on
            // the current mode.
            set
            {
                SetValue(TextProperty, value);
                if (Mask == nameof(naplodotnet.szamlatukornaplo.postafiok_szam))
                {
                    _ertekkeszlet = prgvar.operators;
                    f02.Visibility = Visibility.Collapsed;
                    Grid.SetColumnSpan(_textbox, 2);
                }
                else
                {
                    _ertekkeszlet = prgvar.operators + ",";
                    f02.Visibility = Visibility.Visible;
                    Grid.SetColumnSpan(_textbox, 1);
                }

                // A null value leaves the box untouched, though Controleanble still runs.
                if (value != null)
                {
                    f02.Text = String.Empty;
                    string StrAllowedCharacters = value;
                    string StrValidOperators = _ertekkeszlet;
                    string StrFilteredText = string.Empty;
                    // Characters are kept in order and any not in _ertekkeszlet are dropped, so in
                    // postafiok_szam mode every comma in value disappears.
                    foreach (char CR in StrAllowedCharacters)
                    {
                        if (StrValidOperators.IndexOf(CR) != -1)
                            StrFilteredText += CR.ToString();
                    }
                    _textbox.Text = StrFilteredText;
                    // LastSzamlaszam becomes the last comma segment; f02 was cleared above, so
                    // when no row's fokszam equals it exactly, f02 stays empty.
                    LastSzamlaszamSet(StrFilteredText);


                    if (Mask != nameof(naplodotnet.szamlatukornaplo.postafiok_szam))
                    {
                        if (tukor != null && !String.IsNullOrEmpty(LastSzamlaszam))
                        {
                            szamlatukornaplo rec = (cdatagrid.ItemsSource as List<szamlatukornaplo>).Find(dsp => dsp.fokszam == LastSzamlaszam);
                            if (rec != null)
                            {
                                f02.Text = rec.oszlopnev;
                            }
                        }
                    }
                }
                Controleanble();

            }
        }



        /// <summary>
        /// Controls whose enabled state follows whether this box has text; Controleanble walks them
        /// after every edit and focus change.
        /// </summary>
        public List<UserControl> enabledcontrols = new List<UserControl>();
        public SzamlaszamTextBox afacontrol;
        /// <summary>
        /// An AfagyujtoTextBox in enabledcontrols is enabled only while this is true and the box is
        /// non-empty.
        /// </summary>
        public bool afagyujtokell =false;
        /// <summary>
        /// Types are matched with exact GetType equality, so an item is only handled if its runtime
        /// type is one of the four listed. A disabled AfagyujtoTextBox is cleared; an MDatePicker
        /// is cleared when the box is empty, and when the box has text and no date is selected it
        /// receives its own elozodat.
        /// </summary>
        void Controleanble()
        {
            foreach (UserControl item in enabledcontrols)
            {
                bool szamlaszamylehet = !String.IsNullOrEmpty(_textbox.Text);
                if (item.GetType()==typeof(AfagyujtoTextBox))
                {
                    (item as AfagyujtoTextBox).IsEnabled = szamlaszamylehet && afagyujtokell;
                    if (!(item as AfagyujtoTextBox).IsEnabled) (item as AfagyujtoTextBox).Text = string.Empty;
                }
                if (item.GetType() == typeof(AfaTextBox)) (item as AfaTextBox).IsEnabled = szamlaszamylehet;
                if (item.GetType() == typeof(NumericTextBox)) (item as NumericTextBox).IsEnabled = szamlaszamylehet;
                if (item.GetType() == typeof(naplodotnet.usercontrols.MDatePicker))
                {
                    (item as naplodotnet.usercontrols.MDatePicker).IsEnabled = szamlaszamylehet;
                    if (!szamlaszamylehet) (item as naplodotnet.usercontrols.MDatePicker).datum.Text = string.Empty;
                    else
                    {
                        if (!(item as naplodotnet.usercontrols.MDatePicker).datum.SelectedDate.HasValue) (item as naplodotnet.usercontrols.MDatePicker).datum.SelectedDate = (item as naplodotnet.usercontrols.MDatePicker).elozodat;
                    }
                }
            }
        }

        /// <summary>
        /// Null until the first edit; afterwards String.Empty for empty text, otherwise the last
        /// comma segment.
        /// </summary>
        public string LastSzamlaszam { get; set; } = null;

        /// <summary>
        /// Registered under the name "IsReadOnly"; the getter reads the inner text box, and
        /// read-only mode also stops the popup from opening.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(SzamlaszamTextBox), new PropertyMetadata(false));

        public bool IsReadOnly
        {
            get { return _textbox.IsReadOnly; }
            set { _textbox.IsReadOnly = value; SetValue(ReadOnlyProperty, value); }
        }




        /// <summary>
        /// The allowed character set used by key filtering, the Text setter and paste checks; it
        /// starts without the comma until a handler applies the mode.
        /// </summary>
        string _ertekkeszlet = prgvar.operators;

        /// <summary>
        /// GotFocus and LostFocus are routed events, so the handlers attached to this control also
        /// fire when any child, including the inner text box, gains or loses focus.
        /// </summary>
        public SzamlaszamTextBox()
        {
            InitializeComponent();

            _textbox.TextChanged += _textbox_TextChanged;
            _textbox.PreviewKeyDown += _textbox_KeyDown;
            _textbox.GotFocus += _textbox_GotFocus;
            this.LostFocus += _textbox_LostFocus;
            this.GotFocus += SzamlaszamTextBox_GotFocus;

        }

        /// <summary>
        /// Changing the grid selection commits the row exactly as a double-click does: text
        /// replaced, focus back to the box, popup closed.
        /// </summary>
        private void cdatagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cdatagrid_MouseDoubleClick(sender, null);
        }

        private void SzamlaszamTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!_textbox.IsReadOnly)
            {
                popup1.IsOpen = true;
                if (Vegerepositional) _textbox.CaretIndex = _textbox.Text.Length;

                // An empty or whitespace Mask caps input at four characters.
                if (String.IsNullOrWhiteSpace(Mask)) _textbox.MaxLength = 4;

            }
        }


        /// <summary>
        /// Outside postafiok_szam mode a non-empty entry is replaced through the Text setter with
        /// aktadat.fokszam, so a prefix such as "38" that TextChanged matched to row "381" becomes
        /// "381" and is refiltered and looked up.
        /// </summary>
        private void _textbox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (Mask != nameof(naplodotnet.szamlatukornaplo.postafiok_szam))
            {
                if (!String.IsNullOrEmpty(_textbox.Text))
                {
                    Text = aktadat.fokszam;

                    f02.Text = aktadat.oszlopnev;
                }
            }
            // Null is stored as String.Empty, so F2 treats "no previous code" and an empty code
            // alike.
            elozodat.fokszam = aktadat.fokszam ?? String.Empty;

            popup1.IsOpen = false;

            Controleanble();


        }

        /// <summary>
        /// Reselects the row whose fokszam equals LastSzamlaszam and copies it into aktadat;
        /// ScrollIntoView uses Columns[0], so the grid needs at least one column.
        /// </summary>
        private void _textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Mask == nameof(naplodotnet.szamlatukornaplo.postafiok_szam)) _ertekkeszlet = prgvar.operators; else _ertekkeszlet = prgvar.operators + ",";

            // With no ItemsSource there is no row to select.
            szamlatukornaplo rec = (cdatagrid.ItemsSource as List<szamlatukornaplo>)?.Find(dsp => dsp.fokszam == LastSzamlaszam);
            if (rec != null)
            {
                cdatagrid.SelectedItem = rec;
                cdatagrid.UpdateLayout();
                cdatagrid.ScrollIntoView(cdatagrid.SelectedItem, cdatagrid.Columns[0]);
                Aktadatnakertekad();
            }
            Controleanble();


        }

        /// <summary>
        /// Attached to PreviewKeyDown, so the decision runs before the text box inserts the
        /// character. index starts from the grid selection, counter is the row count, and mozzanat
        /// is the PageUp/PageDown step.
        /// </summary>
        private void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            int index = -1;
            int mozzanat = 5;
            int counter = 0;
            bool ismozgatas = false;
            if (tukor != null)
            {
                counter =tukor.Count;
                if (counter > 0)
                {
                    index = cdatagrid.SelectedIndex;
                }
            }

            switch (e.Key)
            {
                case Key.F2:
                    // Setting _textbox.Text raises TextChanged, which updates LastSzamlaszam and,
                    // with the popup open, the grid selection.
                    if (!string.IsNullOrEmpty(elozodat.fokszam)) { _textbox.Text = elozodat.fokszam; }
                    e.Handled = false; break;
                case Key.Back:
                case Key.Left:
                case Key.Right:
                case Key.Delete:
                case Key.Tab:
                    e.Handled = false; break;
                // The first navigation key only opens the popup; later presses move. With index 2,
                // PageUp gives -3 and clamps to 0; with 10 rows and index 7, PageDown gives 12 and
                // clamps to 9.
                case Key.PageUp:
                    if (!popup1.IsOpen)
                    {
                        if (!_textbox.IsReadOnly) popup1.IsOpen = true;
                    }
                    else
                    {
                        index -= mozzanat;
                        if (index < 0) index = (counter > 0) ? 0 : -1;
                        ismozgatas = true;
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
                        index += mozzanat;
                        if (index >= counter) index = counter - 1;
                        ismozgatas = true;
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
                        if (index < counter - 1) index++;
                        ismozgatas = true;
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
                        if (index > 0) index--;
                        ismozgatas = true;
                        e.Handled = false;
                    }
                    break;
                // Enter commits only outside postafiok_szam mode; non-empty text takes the
                // selected row's fokszam.
                case Key.Return:

                    if (Mask != nameof(naplodotnet.szamlatukornaplo.postafiok_szam))
                    {
                        if (!String.IsNullOrEmpty(_textbox.Text))
                        {
                            Aktadatnakertekad();

                            if (tukor != null && aktadat != null)
                            {
                                _textbox.Text = aktadat.fokszam;
                            }
                        }
                        else
                        {
                            // Clearing the box resets these fields of aktadat; the afa fields and
                            // tartorkov keep their previous values.
                            aktadat.fokszam = String.Empty;
                            aktadat.oszlopnev = string.Empty;
                            aktadat.hasznalt = 0;
                            aktadat.idegen = string.Empty;
                            aktadat.konyvelheto = 0;
                            aktadat.idoszak_azonosito = 0;
                        }

                    }
                    break;
                default:
                    // Other keys are blocked unless their character appears in the allowed set;
                    // digit and comma keys are mapped to the characters they type.
                    e.Handled = !(_ertekkeszlet.Contains(KeyKarakter(e.Key)));
                    break;
            }
            //Paste
            if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                Text = _textbox.Text; e.Handled = false;
            }

            //copy
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = false;
            }

            //Cut
            if (e.Key == Key.X && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = false;
            }




            // A move is applied only when a navigation key moved, index is a real row and the
            // popup is open; with no rows counter is 0 and index stays -1, so nothing is selected.
            if ((ismozgatas) && (index != -1))
            {
                if (tukor != null)
                {
                    if (popup1.IsOpen)
                    {
                        cdatagrid.SelectedIndex = index;
                        cdatagrid.SelectedItem = (cdatagrid.ItemsSource as List<szamlatukornaplo>)[index];
                        cdatagrid.UpdateLayout();
                        cdatagrid.ScrollIntoView(cdatagrid.SelectedItem, cdatagrid.Columns[0]);
                        Aktadatnakertekad();
                        if (Mask != nameof(naplodotnet.szamlatukornaplo.postafiok_szam)) { _textbox.Text = aktadat.fokszam; f02.Text = aktadat.oszlopnev; }
                    }
                }
            }


        }



        /// <summary>
        /// Key.D5 and Key.NumPad5 both give "5", Key.OemComma gives ",", and Key.A gives "A".
        /// </summary>
        private static string KeyKarakter(Key key)
        {
            if (key >= Key.D0 && key <= Key.D9) return ((char)('0' + (key - Key.D0))).ToString();
            if (key >= Key.NumPad0 && key <= Key.NumPad9) return ((char)('0' + (key - Key.NumPad0))).ToString();
            if (key == Key.OemComma) return ",";
            return key.ToString();
        }

        /// <summary>
        /// btnPopupK, the commit button, is visible only in comma mode.
        /// </summary>
        private void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Mask == nameof(naplodotnet.szamlatukornaplo.postafiok_szam)) _ertekkeszlet = prgvar.operators; else _ertekkeszlet = prgvar.operators + ",";
            btnPopupK.Visibility = (_ertekkeszlet == prgvar.operators + ",").BooleanToVisibility();
            LastSzamlaszamSet((sender as System.Windows.Controls.TextBox).Text);
            szamlatukornaplo rec = null;
            // Lookup runs only with the popup open. postafiok_szam mode needs an exact fokszam
            // match; otherwise the first row whose fokszam starts with the whole typed text,
            // ignoring case, is chosen, so "38" selects "381" before "382" if it comes first,
            // while a fokszam shorter than the text never matches.
            if (tukor != null && popup1.IsOpen)
            {
                if (Mask == nameof(naplodotnet.szamlatukornaplo.postafiok_szam))
                {
                    rec = (cdatagrid.ItemsSource as List<szamlatukornaplo>).Find(dsp => dsp.fokszam == LastSzamlaszam);
                }
                else
                {

                    string keres = (sender as System.Windows.Controls.TextBox).Text.ToUpper();
                    rec = (cdatagrid.ItemsSource as List<szamlatukornaplo>).Find(dsp => String.Compare((dsp.fokszam.ToUpper()), 0, keres, 0, keres.Length, true) == 0);
                }
                if (rec != null)
                {
                    cdatagrid.SelectedItem = rec;
                    cdatagrid.UpdateLayout();
                    cdatagrid.ScrollIntoView(cdatagrid.SelectedItem, cdatagrid.Columns[0]);

                    Aktadatnakertekad();
                }

            }
            Controleanble();
        }
        /// <summary>
        /// One trailing comma is dropped before splitting: "12,345," gives "345", "12,," gives "",
        /// and "," gives "".
        /// </summary>
        private void LastSzamlaszamSet(string str)
        {
            if (String.IsNullOrEmpty(str))
            {
                LastSzamlaszam = String.Empty;
            }
            else
            {
                if (str[str.Length - 1] == ',') str = str.Substring(0, str.Length - 1);
                string[] words = str.Split(new char[] { ',' });
                LastSzamlaszam = words.Last();
            }
        }
        /// <summary>
        /// Copies the selected row into aktadat field by field; with no tukor or no selection
        /// aktadat keeps its previous values.
        /// </summary>
        private void Aktadatnakertekad()
        {
            if (tukor != null)
            {
                szamlatukornaplo egysor = cdatagrid.SelectedItem as szamlatukornaplo;
                if (egysor != null)
                {
                    aktadat.afafokszam = egysor.afafokszam;
                    aktadat.afalehete = egysor.afalehete;
                    aktadat.afaoszlop = egysor.afaoszlop;
                    aktadat.afatipid = egysor.afatipid;
                    aktadat.fokszam = egysor.fokszam;
                    aktadat.hasznalt = egysor.hasznalt;
                    aktadat.idegen = egysor.idegen;
                    aktadat.idoszak_azonosito = egysor.idoszak_azonosito;
                    aktadat.konyvelheto = egysor.konyvelheto;
                    aktadat.oszlopnev = egysor.oszlopnev;
                    aktadat.tartorkov = egysor.tartorkov;
                }
            }
        }

        /// <summary>
        /// TextChanged and GotFocus are detached while the text is written and focus returned, so
        /// the new text starts no prefix search and focusing does not reselect by LastSzamlaszam,
        /// which therefore keeps its old value. Focus also reopens the popup through the control's
        /// GotFocus, so closing it comes last.
        /// </summary>
        private void cdatagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Mask != nameof(naplodotnet.szamlatukornaplo.postafiok_szam))
            {
                Aktadatnakertekad();
                if (tukor != null && aktadat != null)
                {

                    _textbox.TextChanged -= _textbox_TextChanged;
                    _textbox.GotFocus -= _textbox_GotFocus;
                    _textbox.Text = aktadat.fokszam;
                    _textbox.Focus();
                    _textbox.TextChanged += _textbox_TextChanged;
                    _textbox.GotFocus += _textbox_GotFocus;
                    popup1.IsOpen = false;

                }
            }
        }

        /// <summary>
        /// Shared click handler: btnPopupC only closes the popup, btnPopupK commits the selected
        /// row.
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
        /// textisokay stays false, so one character outside the allowed set makes the result false
        /// for good; an empty string is allowed.
        /// </summary>
        private bool IsTextAllowed(string _text)
        {
            bool textisokay = false;
            bool allowtext = true;
            if (Mask == nameof(naplodotnet.szamlatukornaplo.postafiok_szam)) _ertekkeszlet = prgvar.operators; else _ertekkeszlet = prgvar.operators + ",";
            string StrValidOperators = _ertekkeszlet;
            string StrFilteredText = string.Empty;
            foreach (char CR in _text)
            {
                if (StrValidOperators.IndexOf(CR) == -1)
                    allowtext &= textisokay;
            }
            return allowtext;
        }
        /// <summary>
        /// A paste without string data is cancelled, and a string with any disallowed character is
        /// rejected whole rather than filtered.
        /// </summary>
        private void _textbox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!IsTextAllowed(text)) e.CancelCommand();
            }
            else e.CancelCommand();
        }
    }
}
