using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace naplodotnet.torzsek
{
    /// <summary>
    /// The one master-data page, in the manner of szja: a grid over the list that a table's getter
    /// returns, and Új / Módosítás / Mentés / Törlés calling that table's writer with 0 (new),
    /// 1 (change) or 2 (delete). Without an editor window the grid is edited in place: Új adds an
    /// empty row, Módosítás opens the selected row for editing and Mentés writes it. With an editor
    /// window (Szerkeszto) Új and Módosítás open it and Mentés is hidden. Torolheto, where the table
    /// has such a check, runs before a delete. Gomb adds a button that works on the selected row;
    /// Mezo adds an input above the grid.
    /// </summary>
    public partial class torzslap : UserControl
    {
        Func<IList> getter;
        Func<object, short, bool> iro;
        Type tipus;
        /// <summary>The row that Új added and Mentés has not written yet.</summary>
        object ujsor;

        public Func<object, bool> Torolheto;
        /// <summary>Opens the table's own editor for a row (null: a new one); true when it saved.</summary>
        public Func<object, bool> Szerkeszto;
        /// <summary>Whether the page offers Új, Módosítás and Törlés: off where the table's writer lacks that operation.</summary>
        public bool Ujgomb = true, Modigomb = true, Torlesgomb = true;

        public torzslap(string cim, Type tipus, Func<IList> getter, Func<object, short, bool> iro)
        {
            InitializeComponent();
            txtTitle.Text = cim;
            this.tipus = tipus;
            this.getter = getter;
            this.iro = iro;
            Loaded += new RoutedEventHandler(torzslap_Loaded);
        }

        public static torzslap Uj<T>(string cim, Func<IList> getter, Func<T, short, bool> iro)
        {
            return new torzslap(cim, typeof(T), getter, (a, m) => iro((T)a, m));
        }

        private void torzslap_Loaded(object sender, RoutedEventArgs e)
        {
            btn_mentes.Visibility = prgvar.BooleanToVisibility(Szerkeszto == null && iro != null && (Ujgomb || Modigomb));
            btn_uj.Visibility = prgvar.BooleanToVisibility(iro != null && Ujgomb);
            btn_modi.Visibility = prgvar.BooleanToVisibility(iro != null && Modigomb);
            btn_del.Visibility = prgvar.BooleanToVisibility(iro != null && Torlesgomb);
            dgitems_databind();
        }

        /// <summary>A further button on the page; its action gets the selected row (or null).</summary>
        public void Gomb(string felirat, Action<object> muvelet)
        {
            Button b = new Button();
            b.Content = felirat;
            b.MinWidth = 90;
            b.Margin = new Thickness(4);
            b.Click += (s, e) => muvelet(dgItems.SelectedItem);
            gombok.Children.Add(b);
        }

        /// <summary>A further input above the grid (e.g. a choice that the getter reads), with its caption.</summary>
        public void Mezo(string felirat, FrameworkElement elem)
        {
            TextBlock t = new TextBlock();
            t.Text = felirat;
            t.Margin = new Thickness(12, 4, 4, 4);
            t.VerticalAlignment = VerticalAlignment.Center;
            elem.Margin = new Thickness(4);
            mezok.Children.Add(t);
            mezok.Children.Add(elem);
        }

        public void dgitems_databind()
        {
            object sv = dgItems.SelectedItem;
            ujsor = null;
            // The rows are read anew, so an edit still open is dropped before ItemsSource changes.
            dgItems.CancelEdit(DataGridEditingUnit.Row);
            dgItems.IsReadOnly = true;
            dgItems.ItemsSource = null;
            dgItems.ItemsSource = getter();
            if (sv != null && dgItems.Items.Contains(sv))
                dgItems.SelectedItem = sv;
            else if (dgItems.Items.Count > 0)
                dgItems.SelectedIndex = 0;
            if (dgItems.SelectedItem != null)
            {
                dgItems.UpdateLayout();
                dgItems.ScrollIntoView(dgItems.SelectedItem);
            }
            dgItems_SelectionChanged(null, null);
        }

        private void dgItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btn_modi.IsEnabled = btn_del.IsEnabled = btn_mentes.IsEnabled = dgItems.SelectedItem != null;
        }

        private void btn_uj_Click(object sender, RoutedEventArgs e)
        {
            if (Szerkeszto != null)
            {
                if (Szerkeszto(null)) dgitems_databind();
                return;
            }
            IList l = dgItems.ItemsSource as IList;
            // ItemsSource cannot change while a row is being edited.
            if (l == null || ujsor != null || !dgItems.CommitEdit(DataGridEditingUnit.Row, true)) return;
            ujsor = Activator.CreateInstance(tipus);
            dgItems.ItemsSource = null;
            l.Add(ujsor);
            dgItems.ItemsSource = l;
            dgItems.SelectedItem = ujsor;
            dgItems.IsReadOnly = false;
            dgItems.ScrollIntoView(ujsor);
        }

        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            object sv = dgItems.SelectedItem;
            if (Szerkeszto != null)
            {
                if (Szerkeszto(sv)) dgitems_databind();
                return;
            }
            dgItems.IsReadOnly = false;
            dgItems.BeginEdit();
        }

        private void btn_mentes_Click(object sender, RoutedEventArgs e)
        {
            object sv = dgItems.SelectedItem;
            // A value the grid could not take (it marks the cell) stops the save.
            if (!dgItems.CommitEdit(DataGridEditingUnit.Row, true)) return;
            bool ok = iro(sv, (short)(sv == ujsor ? 0 : 1));
            prgvar.Eredmeny(txtTitle.Text, "A mentés", ok);
            if (ok) dgitems_databind();
        }

        private void btn_del_Click(object sender, RoutedEventArgs e)
        {
            object sv = dgItems.SelectedItem;
            if (sv == ujsor)
            {
                dgitems_databind();
                return;
            }
            if (Torolheto != null && !Torolheto(sv))
            {
                MessageBox.Show("A tétel nem törölhető, mert használatban van!", txtTitle.Text, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (MessageBox.Show("Biztosan törli a kijelölt tételt?", txtTitle.Text, MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                return;
            prgvar.Eredmeny(txtTitle.Text, "A törlés", iro(sv, 2));
            dgitems_databind();
        }
    }
}
