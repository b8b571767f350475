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
        private readonly PopupValaszto valaszto;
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
            valaszto = new PopupValaszto(this, _textbox, popup1, cdatagrid, (s, e) =>
            {
                if (_tukor == null) return;
                string keres = _textbox.Text.ToUpper();
                kiveszkoz k = _tukor.FirstOrDefault(x => (x.eszkkod ?? "").ToUpper().StartsWith(keres));
                valaszto.Mutat(k);
            }, (s, e) =>
            {
                if (e.Key == Key.Enter && popup1.IsOpen) Elfogad();
                if (e.Key == Key.Down && !popup1.IsOpen && !_textbox.IsReadOnly && _tukor != null) popup1.IsOpen = true;
            });
            this.GotFocus += (s, e) => valaszto.Nyit(_tukor);
            this.LostFocus += (s, e) => valaszto.Bezar();
        }

        private void Elfogad()
        {
            kiveszkoz k = cdatagrid.SelectedItem as kiveszkoz;
            if (k != null) Text = k.eszkkod;
            popup1.IsOpen = false;
        }

        private void cdatagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            valaszto.Valaszt(Elfogad);
        }
    }
}
