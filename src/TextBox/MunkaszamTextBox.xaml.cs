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
        private List<felbonttipkhp> _tukor;
        public List<felbonttipkhp> tukor
        {
            get { return _tukor; }
            set { _tukor = value; cdatagrid.ItemsSource = value; LastId = _lastid; }
        }

        private int _lastid = 0;
        public int LastId
        {
            get { return _lastid; }
            set
            {
                _lastid = value;
                felbonttipkhp f = (_tukor == null || value == 0) ? null : _tukor.Find(x => x.felbonttipid == value);
                Szovegir(f == null ? string.Empty : f.fbontnev);
                f02.Text = f == null ? string.Empty : f.fbontleiras;
                if (f != null) cdatagrid.SelectedItem = f;
            }
        }

        public string Text
        {
            get { return _textbox.Text; }
        }

        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(MunkaszamTextBox), new PropertyMetadata(false));
        public bool IsReadOnly
        {
            get { return _textbox.IsReadOnly; }
            set { _textbox.IsReadOnly = value; SetValue(ReadOnlyProperty, value); }
        }

        public MunkaszamTextBox()
        {
            InitializeComponent();
            _textbox.TextChanged += _textbox_TextChanged;
            _textbox.PreviewKeyDown += _textbox_KeyDown;
            this.GotFocus += (s, e) => { if (!visszafokusz && !_textbox.IsReadOnly && _tukor != null) popup1.IsOpen = true; };
            this.LostFocus += MunkaszamTextBox_LostFocus;
        }

        private void Szovegir(string s)
        {
            _textbox.TextChanged -= _textbox_TextChanged;
            _textbox.Text = s ?? string.Empty;
            _textbox.TextChanged += _textbox_TextChanged;
        }

        private void Elfogad()
        {
            felbonttipkhp f = cdatagrid.SelectedItem as felbonttipkhp;
            if (f != null) LastId = f.felbonttipid;
            popup1.IsOpen = false;
        }

        private void MunkaszamTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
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
            string keres = _textbox.Text.ToUpper();
            felbonttipkhp f = _tukor.FirstOrDefault(x => (x.fbontnev ?? "").ToUpper().StartsWith(keres))
                ?? _tukor.FirstOrDefault(x => (x.fbontleiras ?? "").ToUpper().Contains(keres));
            cdatagrid.SelectedItem = f;
            if (f != null) cdatagrid.ScrollIntoView(f);
        }

        private void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (_tukor == null || _textbox.IsReadOnly) return;
            int idx = cdatagrid.SelectedIndex;
            switch (e.Key)
            {
                case Key.Down:
                case Key.Up:
                    if (!popup1.IsOpen) { popup1.IsOpen = true; break; }
                    idx = e.Key == Key.Down ? Math.Min(idx + 1, _tukor.Count - 1) : Math.Max(idx - 1, 0);
                    if (idx >= 0) { cdatagrid.SelectedIndex = idx; cdatagrid.ScrollIntoView(cdatagrid.SelectedItem); }
                    e.Handled = true;
                    break;
                case Key.Enter:
                    if (!string.IsNullOrEmpty(_textbox.Text)) Elfogad();
                    break;
            }
        }

        private void cdatagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Elfogad();
            Visszafokusz();
        }

        private void btnPopupK_Click(object sender, RoutedEventArgs e)
        {
            if (sender == btnPopupK) Elfogad(); else popup1.IsOpen = false;
            Visszafokusz();
        }

        private bool visszafokusz = false;

        /// <summary>
        /// Választás után a fókusz a mezőbe tér vissza, a lista újranyitása nélkül.
        /// </summary>
        private void Visszafokusz()
        {
            visszafokusz = true;
            _textbox.Focus();
            visszafokusz = false;
        }
    }
}
