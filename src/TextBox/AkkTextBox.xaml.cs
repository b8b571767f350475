/*
 * A picker for base posting data (akkpb). The grid's columns are rebuilt from Tipus. Typing finds
 * a row first by a prefix of its id and otherwise by its name. Accepting copies the row's
 * accounts, collection code, name and remark into linked controls, which the owner assigns to the
 * public fields, and then moves focus onward. Linked fields left null are skipped, and leaving the
 * control only closes the popup.
 */
using naplodotnet;
using naplodotnet.usercontrols;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace TextBox
{
    /// <summary>
    /// Könyvelési alapadat (akkpb) választó. Text az alapadat azonosítója; választáskor a
    /// számla (akkfksz), ellenszámla (akkpbell), ÁFA számla (akkpbafa), gyűjtőkód, megnevezés és
    /// megjegyzés a kapcsolt mezőkbe kerül. Tipus a lista oszlopait adja, mint az alapadat lista.
    /// </summary>
    public partial class AkkTextBox : UserControl
    {
        private readonly PopupValaszto valaszto;
        private List<akkpb> _tukor;
        public List<akkpb> tukor
        {
            get { return _tukor; }
            set { _tukor = value; cdatagrid.ItemsSource = value; }
        }

        public SzamlaszamTextBox s25;
        public SzamlaszamTextBox s27;
        public SzamlaszamTextBox s30;
        public AfagyujtoTextBox gyujtokod;
        public MyTextBox megnevezes;
        public MyTextBox megjegyzes;
        /// <summary>választás után ide kerül a fókusz</summary>
        public Control focuscontrol;
        /// <summary>ÁFA számlás alapadatnál ide kerül a fókusz (ÁFA dátum)</summary>
        public MDatePicker focuscontroldatum;

        /// <summary>
        /// The default 10 is not 4, so the general column set is used until Tipus is changed.
        /// </summary>
        private short _tipus = 10;
        public short Tipus
        {
            get { return _tipus; }
            set { _tipus = value; Oszlopok(); }
        }

        public string Text
        {
            get { return _textbox.Text; }
            set { valaszto.Szovegir(value); }
        }

        public AkkTextBox()
        {
            InitializeComponent();
            // The columns are built before the helper exists; Oszlopok does not use valaszto, so
            // this order works.
            Oszlopok();
            valaszto = new PopupValaszto(this, _textbox, popup1, cdatagrid, _textbox_TextChanged, _textbox_KeyDown);
            this.GotFocus += (s, e) => valaszto.Nyit(_tukor);
            this.LostFocus += (s, e) => valaszto.Bezar();
        }

        /// <summary>
        /// A lista oszlopai (a könyvelés 4-es típusa és az alap), az alapadat lista (Akkpblista) fejlécei szerint.
        /// </summary>
        private void Oszlopok()
        {
            string[] mezok;
            string[] fejek;
            if (_tipus == 4)
            {
                // mezok and fejek are parallel arrays: index i pairs a binding path with its
                // header. Any column added to one needs the same position in the other, or headers
                // shift or the loop goes out of range.
                mezok = new[] { "akkpbid", "akkpbkjell", "akkpbell", "gyujto_kod", "akkpbmegnevezes", "akkpbmegj" };
                fejek = new[] { "Azonosítószám", "Kapcsolt sz.", "Kapcsolt fő fk. sz.", "Gyűjtő kód", "Megnevezés", "Megjegyzés" };
            }
            else
            {
                mezok = new[] { "akkpbid", "akkpbafa", "akkfksz", "akkpbell", "akkpbkjell", "gyujto_kod", "akkpbmegnevezes" };
                fejek = new[] { "Azonosítószám", "Áfa", "Fő főkönyvi számla", "Előleg főkönyvi számla", "Kapcsolt fő fk. sz.", "Gyűjtő kód", "Megnevezés" };
            }
            // Clearing first keeps repeated Tipus changes from piling up duplicate columns.
            cdatagrid.Columns.Clear();
            for (int i = 0; i < mezok.Length; i++)
                cdatagrid.Columns.Add(new DataGridTextColumn() { Header = fejek[i], Binding = new Binding(mezok[i]) });
        }

        /// <summary>
        /// A kijelölt alapadat mezőit a kapcsolt vezérlőkbe írja, a fókuszt továbbadja.
        /// </summary>
        private void Elfogad()
        {
            // The popup closes even when nothing is selected.
            popup1.IsOpen = false;
            akkpb a = cdatagrid.SelectedItem as akkpb;
            if (a == null) return;
            valaszto.Szovegir(a.akkpbid);
            // s25, s27, megnevezes and megjegyzes are only overwritten when the row has a value,
            // so existing text survives. s30 and gyujtokod are always overwritten, so picking a
            // row without a VAT account clears one left from an earlier row.
            if (s25 != null && !string.IsNullOrEmpty(a.akkfksz)) s25.Text = a.akkfksz;
            if (s27 != null && !string.IsNullOrEmpty(a.akkpbell)) s27.Text = a.akkpbell;
            if (s30 != null) s30.Text = a.akkpbafa ?? string.Empty;
            if (gyujtokod != null) gyujtokod.Text = a.gyujto_kod ?? string.Empty;
            if (megnevezes != null && !string.IsNullOrEmpty(a.akkpbmegnevezes)) megnevezes.Text = a.akkpbmegnevezes;
            if (megjegyzes != null && !string.IsNullOrEmpty(a.akkpbmegj)) megjegyzes.Text = a.akkpbmegj;
            // A row with a VAT account sends focus to the VAT date, but only if that picker is
            // visible; in every other case focus goes to focuscontrol, if one is set.
            if (!string.IsNullOrEmpty(a.akkpbafa) && focuscontroldatum != null && focuscontroldatum.IsVisible)
                focuscontroldatum.datum.Focus();
            else if (focuscontrol != null)
                focuscontrol.Focus();
        }

        private void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_tukor == null) return;
            string keres = _textbox.Text.ToUpper();
            // The id prefix match wins. Only when no id starts with the text is the first row
            // whose name contains it (anywhere, ignoring case) shown.
            akkpb a = _tukor.FirstOrDefault(x => (x.akkpbid ?? "").ToUpper().StartsWith(keres))
                ?? _tukor.FirstOrDefault(x => (x.akkpbmegnevezes ?? "").ToUpper().Contains(keres));
            if (a != null) valaszto.Mutat(a);
        }

        private void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            // e.Handled is set only when a row is really accepted, so in other cases the key still
            // reaches other handlers.
            valaszto.Billentyu(e, _tukor, () => { if (!string.IsNullOrEmpty(_textbox.Text)) { Elfogad(); e.Handled = true; } }, true);
        }

        private void cdatagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click accepts directly, without going through valaszto.Valaszt as the other
            // pickers do.
            Elfogad();
        }

        private void btnPopupK_Click(object sender, RoutedEventArgs e)
        {
            valaszto.Gomb(sender, btnPopupK, Elfogad, false);
        }
    }
}
