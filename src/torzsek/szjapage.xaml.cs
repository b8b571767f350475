/*
 * A user control lists every szjatabla row in dgItems and offers new, modify and delete actions.
 * New and modify open szjapopup modally. When it returns true, OnDialogClosed stores the id it
 * reports in szjatableid and reloads the grid. Each reload runs dgitems_databind, which reselects
 * the row with that id, or the first row when the id is 0. Delete calls SzjatablaMuv with 2 and
 * reloads from the first row.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ServiceModel;
using System.Data.SqlClient;

namespace naplodotnet.torzsek
{
    public partial class szja : UserControl
    {
        naplodataprovider dbclient;
        /// <summary>
        /// The list most recently returned by GetAllszja, which is also the grid's ItemsSource.
        /// </summary>
        List<szjatabla> save;
        /// <summary>
        /// Id of the row to reselect after the next reload. 0 means select the first row.
        /// </summary>
        int szjatableid;

        public szja()
        {
            InitializeComponent();
            dbclient = new naplodataprovider();
            szjatableid  = 0;
            Loaded += new RoutedEventHandler(szja_Loaded);
            
        }

        private void szja_Loaded(object sender, RoutedEventArgs e)
        {
            dgitems_databind();
        }

        private void dgitems_databind()
        {
            // The binding is cleared first so that the grid drops its old items before the new
            // list is assigned.
            dgItems.ItemsSource  = null;
            save = dbclient.GetAllszja();
            dgItems.ItemsSource = save;
            if ((dgItems.ItemsSource as List<szjatabla>).Count > 0)
            { 
                if (szjatableid != 0)
                {
                    // If no row has the remembered id, for example because it was deleted
                    // elsewhere, no row is selected.
                    szjatabla sv = (dgItems.ItemsSource as List<szjatabla>).Find(x => x.szjatablaid == szjatableid);
                    if (sv != null)
                    {
                        dgItems.SelectedItem = sv;
                        // The layout is updated before ScrollIntoView so that the grid has
                        // generated its rows and the selected one can be brought into view.
                        dgItems.UpdateLayout();
                        dgItems.ScrollIntoView(dgItems.SelectedItem, dgItems.Columns[0]);
                    }
                }
                else 
                { 
                    dgItems.SelectedIndex = 0;
                    dgItems.UpdateLayout();
                    dgItems.ScrollIntoView(dgItems.SelectedItem, dgItems.Columns[0]);
                }
            }
            else
            {
                // With an empty list only btn_uj stays usable.
                btn_modi.IsEnabled = false;
                btn_del.IsEnabled = false;
            }
        }

        private void dgItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            szjatabla sv = dgItems.SelectedItem as szjatabla;

            // The modify and delete buttons follow the selection, so the click handlers below
            // normally have a row to work on.
            btn_modi.IsEnabled = (sv != null);
            btn_del.IsEnabled = (sv != null);
        }

        private void btn_uj_Click(object sender, RoutedEventArgs e)
        {
            szjapopup ablak = new szjapopup();
            ablak.txtTitle.Text = nyelv.Dictionary.TryGetValue(142888);
            ablak.Owner = Application.Current.MainWindow;
            ablak.uj = true;
            ablak.ShowDialog();
            
            // DialogResult stays null if the window is closed without either button. In that case,
            // and when it is false, the grid is not reloaded.
            if (ablak.DialogResult != null)
            {
                if (ablak.DialogResult.Value == true)
                    OnDialogClosed(ablak.szjaid);
            }
        }

        private void btn_modi_Click(object sender, RoutedEventArgs e)
        {
            szjatabla sv = dgItems.SelectedItem as szjatabla;
            if (sv == null)
                return;

            szjapopup ablak = new szjapopup();
            ablak.txtTitle.Text = nyelv.Dictionary.TryGetValue(142940);
            ablak.Owner = Application.Current.MainWindow;
            ablak.uj = false;
            ablak.Datumtol.SelectedDate = sv.evkezd;
            ablak.Datumig.SelectedDate = sv.ervveg;
            ablak.ossztol.Value = (double)sv.ossztol;
            ablak.osszig.Value = (double)sv.osszig;
            ablak.szazalek.Value = (double)sv.szazalek;
            ablak.szjaossz.Value = (double)sv.szjaossz;
            // Passing the existing id makes szjapopup save with operation 1 instead of inserting a
            // new row.
            ablak.szjaid = sv.szjatablaid;
            ablak.ShowDialog();

            if (ablak.DialogResult != null)
            {
                if (ablak.DialogResult.Value == true)
                    OnDialogClosed(ablak.szjaid);
            }
        }

        private void btn_del_Click(object sender, RoutedEventArgs e)
        {
            szjatabla sv = dgItems.SelectedItem as szjatabla;
            if (sv == null)
                return;

            if (MessageBox.Show(nyelv.Dictionary.TryGetValue(124344), nyelv.Dictionary.TryGetValue(124386), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Operation code 2 is sent for delete. If the call fails, nothing is shown and the
                // grid keeps its current state.
                if (dbclient.SzjatablaMuv(sv, 2))
                {
                    // The deleted id cannot be reselected, so the reload falls back to the first
                    // row.
                    szjatableid = 0;
                    dgitems_databind();
                }
            }
        }

        private void OnDialogClosed(int szjaid)
        {
            this.szjatableid = szjaid;
            dgitems_databind();
        }

    }

}
