using naplodotnet;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TextBox
{
    /// <summary>
    /// Eszközkód mező: Text az eszköz kódja, a tukor (kiveszkoz) kódjai közül választható.
    /// </summary>
    public partial class EszkozTextBox : UserControl
    {
        private List<kiveszkoz> _tukor;
        public List<kiveszkoz> tukor
        {
            get { return _tukor; }
            set { _tukor = value; cdatagrid.ItemsSource = value; }
        }

        public string Text
        {
            get { return _textbox.Text; }
            set { _textbox.Text = value ?? string.Empty; }
        }

        public EszkozTextBox()
        {
            InitializeComponent();
            _textbox.TextChanged += (s, e) =>
            {
                if (_tukor == null) return;
                string keres = _textbox.Text.ToUpper();
                kiveszkoz k = _tukor.FirstOrDefault(x => (x.eszkkod ?? "").ToUpper().StartsWith(keres));
                cdatagrid.SelectedItem = k;
                if (k != null) cdatagrid.ScrollIntoView(k);
            };
            _textbox.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter && popup1.IsOpen) Elfogad();
                if (e.Key == Key.Down && !popup1.IsOpen && !_textbox.IsReadOnly && _tukor != null) popup1.IsOpen = true;
            };
            this.GotFocus += (s, e) => { if (!visszafokusz && !_textbox.IsReadOnly && _tukor != null) popup1.IsOpen = true; };
            this.LostFocus += (s, e) => { if (!IsKeyboardFocusWithin) popup1.IsOpen = false; };
        }

        private void Elfogad()
        {
            kiveszkoz k = cdatagrid.SelectedItem as kiveszkoz;
            if (k != null) Text = k.eszkkod;
            popup1.IsOpen = false;
        }

        private void cdatagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Elfogad();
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
