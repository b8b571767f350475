/*
 * Builds a small input dialog at run time. Each Szoveg, Valaszt or Datum call adds one grid row,
 * with a label in column 0 and an editor in column 1, and stores the editor in mezok, so its place
 * in that list is the row number that the getters take. Rows must be added before the window is
 * shown. Ertek, Index, Elem and Datumertek cast the stored control to the type they expect, so
 * asking for a row of another kind throws InvalidCastException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace naplodotnet
{
    /// <summary>
    /// Kis adatbekérő ablak az egyszerű hívásokhoz: a sorokat (felirat és szövegmező, választó vagy
    /// dátum) a ShowDialog előtt kell felvenni, az értékek a sor sorszámával olvashatók vissza.
    /// </summary>
    public partial class bekeropopup : Window
    {
        /// <summary>
        /// Editors in the order they were added; an editor's index here equals its grid row.
        /// </summary>
        private List<Control> mezok = new List<Control>();

        public bekeropopup(string cim)
        {
            InitializeComponent();
            Title = cim;
            // Focus is set on Loaded, after the caller has added its rows; with no rows nothing
            // gets focus.
            Loaded += (s, e) => { if (mezok.Count > 0) mezok[0].Focus(); };
        }

        public void Szoveg(string felirat, string ertek)
        {
            // A null value shows as empty text.
            Sor(felirat, new System.Windows.Controls.TextBox { Text = ertek ?? string.Empty });
        }

        /// <summary>Választó sor; mezo a megjelenített tulajdonság neve (null: az elem maga).</summary>
        public void Valaszt(string felirat, IEnumerable elemek, int index = 0, string mezo = null)
        {
            // ItemsSource is set before SelectedIndex in the initializer, so the index refers to
            // the given items.
            Sor(felirat, new ComboBox { ItemsSource = elemek, DisplayMemberPath = mezo, SelectedIndex = index });
        }

        public void Datum(string felirat, DateTime ertek)
        {
            Sor(felirat, new DatePicker { SelectedDate = ertek });
        }

        private void Sor(string felirat, Control mezo)
        {
            // The row number is the count before this add, so the first row is 0 and the rows stay
            // in step with the mezok indices.
            int i = mezok.Count;
            racs.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            TextBlock tb = new TextBlock { Text = felirat, Margin = new Thickness(0, 2, 6, 2), VerticalAlignment = VerticalAlignment.Center };
            Grid.SetRow(tb, i);
            racs.Children.Add(tb);
            mezo.Margin = new Thickness(0, 2, 0, 2);
            Grid.SetRow(mezo, i);
            Grid.SetColumn(mezo, 1);
            racs.Children.Add(mezo);
            mezok.Add(mezo);
        }

        public string Ertek(int sor)
        {
            // Returns the text with surrounding white space trimmed; a row index out of range
            // throws.
            return ((System.Windows.Controls.TextBox)mezok[sor]).Text.Trim();
        }

        public int Index(int sor)
        {
            return ((ComboBox)mezok[sor]).SelectedIndex;
        }

        public object Elem(int sor)
        {
            return ((ComboBox)mezok[sor]).SelectedItem;
        }

        public DateTime Datumertek(int sor)
        {
            // An empty date picker gives today.
            return ((DatePicker)mezok[sor]).SelectedDate ?? DateTime.Today;
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window, and ShowDialog then returns true.
            DialogResult = true;
        }
    }
}
