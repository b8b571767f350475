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
    /// ÁFA gyűjtőkód választó: Text a gyűjtőkód, mellette a tukor (apeh_agy lista) szerinti megnevezés.
    /// </summary>
    public partial class AfagyujtoTextBox : UserControl
    {
        private readonly PopupValaszto valaszto;
        private List<apeh_agy> _tukor;
        public List<apeh_agy> tukor
        {
            get { return _tukor; }
            // The name is refreshed here too, so a code set through Text before the list arrives
            // still gets its name.
            set { _tukor = value; cdatagrid.ItemsSource = value; Megnevez(); }
        }

        public string Text
        {
            get { return _textbox.Text; }
            set { valaszto.Szovegir(value); Megnevez(); }
        }

        public AfagyujtoTextBox()
        {
            InitializeComponent();
            valaszto = new PopupValaszto(this, _textbox, popup1, cdatagrid, _textbox_TextChanged, _textbox_KeyDown);
            this.GotFocus += (s, e) => valaszto.Nyit(_tukor);
            this.LostFocus += AfagyujtoTextBox_LostFocus;
        }

        private apeh_agy Keres(string kod)
        {
            // This lookup is exact and case-sensitive, unlike the prefix search in
            // _textbox_TextChanged; it returns null when there is no list or no code.
            return (_tukor == null || string.IsNullOrEmpty(kod)) ? null : _tukor.Find(x => x.gyujto_kod == kod);
        }

        /// <summary>
        /// A kód megnevezése; ismeretlen kódnál üres.
        /// </summary>
        private void Megnevez()
        {
            apeh_agy a = Keres(_textbox.Text);
            f02.Text = a == null ? string.Empty : a.megnevezes;
        }

        private void Elfogad()
        {
            apeh_agy a = cdatagrid.SelectedItem as apeh_agy;
            if (a != null) Text = a.gyujto_kod;
            popup1.IsOpen = false;
        }

        private void AfagyujtoTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (IsKeyboardFocusWithin) return;
            // csak a listában szereplő kód maradhat a mezőben
            if (!string.IsNullOrEmpty(_textbox.Text) && _tukor != null && Keres(_textbox.Text) == null)
            {
                apeh_agy a = cdatagrid.SelectedItem as apeh_agy;
                // The typed text is completed from the selected row when that row's code starts
                // with it, ignoring case, and is cleared otherwise. For example, typed "1" with
                // row "12" selected becomes "12"; with row "34" selected it becomes empty.
                Text = (a != null && a.gyujto_kod.StartsWith(_textbox.Text, StringComparison.OrdinalIgnoreCase)) ? a.gyujto_kod : string.Empty;
            }
            popup1.IsOpen = false;
        }

        private void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Megnevez();
            // Megnevez runs before the null check, so the name field is cleared even when no list
            // has been set.
            if (_tukor == null) return;
            string keres = _textbox.Text.ToUpper();
            // The search is a case-insensitive prefix match, so the grid can point at a row that
            // Keres would not yet accept as the exact code.
            apeh_agy a = _tukor.FirstOrDefault(x => (x.gyujto_kod ?? "").ToUpper().StartsWith(keres));
            if (a != null) valaszto.Mutat(a);
        }

        private void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            // The accept action is ignored while the field is empty, so an empty field is not
            // filled from the grid.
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
