/*
 * A picker for a reference (document number) on a posting line. The owner sets dbclient,
 * partnerid, fsz, iid, brutto and devizabiz. When the text box gets focus, the partner's open
 * documents are loaded into the grid. Typing moves to the first document number with a matching
 * prefix. Accepting writes the trimmed number and, when the amount field is still 0, fills it from
 * the invoice read back by partner and number. Leaving the control closes the popup.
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
    /// Hivatkozás (a partner számlájának bizonylatszáma). A partner (partnerid) nyitott bizonylatait
    /// az fsz főkönyvi számlán a GetAllHivbizonylat adja; választáskor, ha a brutto mező üres, a
    /// számla bruttója (devizabiz esetén devizaértéke) kerül bele.
    /// </summary>
    public partial class HivTextBox : UserControl
    {
        private readonly PopupValaszto valaszto;
        public naplodataprovider dbclient;
        public short iid = 0;
        public int partnerid = 0;
        public string fsz = string.Empty;
        public NumericTextBox brutto;
        public bool devizabiz = false;

        /// <summary>
        /// There is no backing field: the grid's ItemsSource is the list itself, and the cast gives
        /// null if anything else was set there.
        /// </summary>
        public List<HivDisplay> tukor
        {
            get { return cdatagrid.ItemsSource as List<HivDisplay>; }
            set { cdatagrid.ItemsSource = value; }
        }

        public string Text
        {
            get { return _textbox.Text; }
            // Unlike the other pickers, this writes the text box directly, so TextChanged runs; a
            // null value becomes empty.
            set { _textbox.Text = value ?? string.Empty; }
        }

        public HivTextBox()
        {
            InitializeComponent();
            valaszto = new PopupValaszto(this, _textbox, popup1, cdatagrid, _textbox_TextChanged, _textbox_KeyDown);
            _textbox.GotFocus += _textbox_GotFocus;
            this.LostFocus += (s, e) => valaszto.Bezar();
        }

        /// <summary>
        /// Belépéskor az aktuális partner bizonylatait tölti be.
        /// </summary>
        private void _textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (valaszto.visszafokusz) return;
            // Clearing the list here keeps documents of an earlier partner from being offered when
            // no new query can run.
            if (_textbox.IsReadOnly || dbclient == null || partnerid == 0) { tukor = null; return; }
            // The wait cursor lasts only for the query and is restored when the using block ends.
            using (new StackedCursorOverride(Cursors.Wait))
            {
                tukor = dbclient.GetAllHivbizonylat(partnerid, fsz ?? string.Empty, iid);
            }
            // Called with null arguments to select the row matching any text already in the field;
            // the handler does not use its arguments.
            _textbox_TextChanged(null, null);
            // The popup opens only when there is at least one document.
            popup1.IsOpen = tukor != null && tukor.Count > 0;
        }

        private void Elfogad()
        {
            HivDisplay h = cdatagrid.SelectedItem as HivDisplay;
            popup1.IsOpen = false;
            if (h == null) return;
            _textbox.Text = (h.izkodszam ?? string.Empty).Trim();
            // The amount is filled only while it is 0, so an amount the user already typed is
            // kept. With devizabiz set, the foreign-currency value (devertek) is used instead of
            // s60.
            if (brutto != null && brutto.Value == 0 && dbclient != null)
            {
                kontirsav szla = dbclient.Egykontirsavkiolvas(dbclient.wkdc, partnerid, _textbox.Text);
                if (szla != null) brutto.Value = Convert.ToDouble(devizabiz ? szla.devertek : szla.s60);
            }
        }

        private void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tukor == null) return;
            string keres = _textbox.Text.Trim().ToUpper();
            HivDisplay h = tukor.FirstOrDefault(x => (x.izkodszam ?? "").Trim().ToUpper().StartsWith(keres));
            valaszto.Mutat(h);
        }

        private void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            // The accept action only runs with the popup open and a row selected.
            valaszto.Billentyu(e, tukor, () => { if (popup1.IsOpen && cdatagrid.SelectedItem != null) Elfogad(); });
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
