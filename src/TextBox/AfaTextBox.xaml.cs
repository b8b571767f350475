/*
 * A VAT-rate picker. The list assigned to tukor feeds the grid, and the control keeps the chosen
 * row's id in _lastafatipid and that row's rate as LastAfa. Typing searches the list by a prefix
 * of the name or the rate, and a match already updates the id and the rate. Accepting takes the
 * grid's selected row through Elfogad, and leaving the control either restores the chosen row's
 * name or, if the field is empty, clears the choice. Keyboard, popup and grid handling go through
 * the PopupValaszto built in the constructor.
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
    /// ÁFA kulcs választó: a tukor (afatip lista) egy sorát választja, LastAfatipid az azonosítója,
    /// LastAfa a kulcs százaléka.
    /// </summary>
    public partial class AfaTextBox : UserControl
    {
        private readonly PopupValaszto valaszto;
        private List<afatip> _tukor;
        public List<afatip> tukor
        {
            get { return _tukor; }
            set
            {
                _tukor = value;
                cdatagrid.ItemsSource = value;
                // az új listában is a korábban választott kulcs marad kiválasztva
                Kivalaszt(_lastafatipid);
            }
        }

        private int _lastafatipid = 0;
        public int LastAfatipid
        {
            get { return _lastafatipid; }
            // If this is set before tukor, Kivalaszt returns early and only the id is stored; the
            // tukor setter applies it later, so the two can be set in either order.
            set { _lastafatipid = value; Kivalaszt(value); }
        }

        public double LastAfa { get; set; }

        public AfaTextBox()
        {
            InitializeComponent();
            // The helper is built after InitializeComponent because it needs the named parts
            // (_textbox, popup1, cdatagrid).
            valaszto = new PopupValaszto(this, _textbox, popup1, cdatagrid, _textbox_TextChanged, _textbox_KeyDown);
            this.GotFocus += (s, e) => valaszto.Nyit(_tukor);
            this.LostFocus += AfaTextBox_LostFocus;
        }

        /// <summary>
        /// A megadott azonosítójú kulcsot írja a mezőbe; ha nincs a listában, a szöveg üres és LastAfa 0.
        /// </summary>
        private void Kivalaszt(int afatipid)
        {
            if (_tukor == null) return;
            // An id with no row (such as the default 0) gives empty text and a rate of 0, not an
            // error.
            afatip a = _tukor.Find(x => x.afatipid == afatipid);
            if (a != null)
            {
                cdatagrid.SelectedItem = a;
                LastAfa = Convert.ToDouble(a.afa);
                valaszto.Szovegir(a.afatetnev);
            }
            else
            {
                LastAfa = 0;
                valaszto.Szovegir(string.Empty);
            }
        }

        private void Elfogad()
        {
            // With no grid selection, the id and rate stay as they were and only the popup closes.
            afatip a = cdatagrid.SelectedItem as afatip;
            if (a != null)
            {
                _lastafatipid = a.afatipid;
                LastAfa = Convert.ToDouble(a.afa);
                valaszto.Szovegir(a.afatetnev);
            }
            popup1.IsOpen = false;
        }

        private void AfaTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Focus moving between the control's own parts is ignored, so the choice is only fixed
            // when focus really leaves.
            if (IsKeyboardFocusWithin) return;
            // kilépéskor a beírt szöveg helyett a választott kulcs neve áll a mezőben
            if (string.IsNullOrEmpty(_textbox.Text)) { _lastafatipid = 0; LastAfa = 0; }
            else Kivalaszt(_lastafatipid);
            popup1.IsOpen = false;
        }

        private void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_tukor == null) return;
            // An empty search string matches the first row, because every string starts with "".
            // Clearing the field therefore picks the first rate for the moment, and LostFocus then
            // resets it to 0.
            string keres = _textbox.Text.Trim().ToUpper();
            // a kulcs nevének vagy százalékának elejére keres
            afatip a = _tukor.FirstOrDefault(x => (x.afatetnev ?? "").ToUpper().StartsWith(keres) || x.afa.ToString().StartsWith(keres));
            if (a != null)
            {
                valaszto.Mutat(a);
                _lastafatipid = a.afatipid;
                LastAfa = Convert.ToDouble(a.afa);
            }
        }

        private void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            valaszto.Billentyu(e, _tukor, Elfogad);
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
