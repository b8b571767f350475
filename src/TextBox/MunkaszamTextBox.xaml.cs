/*
 * Lets the user pick one item from the tukor list, either by typing or from a popup grid, and
 * keeps the chosen item's id in LastId. A PopupValaszto hooks the text box's search and key
 * handlers and handles opening the popup, stepping through it and returning focus. Typing only
 * moves the grid selection. The choice is committed by Elfogad (Enter, double-click or the ok
 * button) or when focus leaves, and both go through the LastId setter.
 */
using naplodotnet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TextBox
{
    /// <summary>
    /// Felbontási tétel (munkaszám, költséghely, költségviselő: felbonttipkhp) választó.
    /// Text a tétel neve (fbontnev), LastId az azonosítója (felbonttipid), 0 ha nincs választva.
    /// </summary>
    public partial class MunkaszamTextBox : UserControl
    {
        private readonly PopupValaszto valaszto;
        private List<felbonttipkhp> _tukor;
        public List<felbonttipkhp> tukor
        {
            get { return _tukor; }
            // Re-running the LastId setter looks the stored id up in the new list, so an id set
            // before the list arrived is shown once it loads.
            set { _tukor = value; cdatagrid.ItemsSource = value; LastId = _lastid; }
        }

        private int _lastid = 0;
        public int LastId
        {
            get { return _lastid; }
            set
            {
                _lastid = value;
                // Id 0 or no list means no item; an id missing from the list also clears both
                // texts, while _lastid keeps that id.
                felbonttipkhp f = (_tukor == null || value == 0) ? null : _tukor.Find(x => x.felbonttipid == value);
                valaszto.Szovegir(f == null ? string.Empty : f.fbontnev);
                f02.Text = f == null ? string.Empty : f.fbontleiras;
                if (f != null) cdatagrid.SelectedItem = f;
            }
        }

        public MunkaszamTextBox()
        {
            InitializeComponent();
            // valaszto must exist before anything sets LastId, because the setter writes the text
            // through it.
            valaszto = new PopupValaszto(this, _textbox, popup1, cdatagrid, _textbox_TextChanged, _textbox_KeyDown);
            this.GotFocus += (s, e) => valaszto.Nyit(_tukor);
            this.LostFocus += MunkaszamTextBox_LostFocus;
        }

        private void Elfogad()
        {
            felbonttipkhp f = cdatagrid.SelectedItem as felbonttipkhp;
            if (f != null) LastId = f.felbonttipid;
            popup1.IsOpen = false;
        }

        private void MunkaszamTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Focus that is still inside this control does not commit the choice.
            if (IsKeyboardFocusWithin) return;
            // üres vagy a listában nem szereplő szöveg: nincs tétel; egyébként a beírtra illeszkedő tétel
            felbonttipkhp f = string.IsNullOrEmpty(_textbox.Text) ? null : cdatagrid.SelectedItem as felbonttipkhp;
            LastId = f == null ? 0 : f.felbonttipid;
            popup1.IsOpen = false;
        }

        private void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            f02.Text = string.Empty;
            if (_tukor == null) return;
            // The match ignores case on both sides. The first item whose name starts with the text
            // wins; failing that, the first whose description contains it. Typing "ab" picks a
            // name "ABC1" before a description containing "ab", and empty text matches the first
            // item.
            string keres = _textbox.Text.ToUpper();
            felbonttipkhp f = _tukor.FirstOrDefault(x => (x.fbontnev ?? "").ToUpper().StartsWith(keres))
                ?? _tukor.FirstOrDefault(x => (x.fbontleiras ?? "").ToUpper().Contains(keres));
            valaszto.Mutat(f);
        }

        private void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on an empty box commits nothing, and LastId keeps its value until focus
            // leaves.
            valaszto.Billentyu(e, _tukor, () => { if (!string.IsNullOrEmpty(_textbox.Text)) Elfogad(); });
        }

        private void cdatagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            valaszto.Valaszt(Elfogad);
        }

        private void btnPopupK_Click(object sender, RoutedEventArgs e)
        {
            valaszto.Gomb(sender, btnPopupK, Elfogad);
        }
    }
}
