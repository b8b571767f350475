/*
 * A WPF control for choosing a partner by typing, with a popup grid over the tukor list. Typing
 * filters the grid and selects the best match. The arrow and page keys move the grid selection.
 * Enter, a double click or the popup OK button copy the selected row into aktadat and the
 * LastPartner id. Several handlers detach TextChanged and GotFocus while they write the text, so
 * their own writes do not refilter the grid or rebind it. After Enter, Controleanble enables,
 * clears or focuses the dependent fields, depending on whether a partner name is present.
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
    /// Partner Textobosoz
    /// üres, vagy nem ismert a partner szöveg esetén megnevezés mezőt ajánl fel.
    /// </summary>
    public partial class PartnerTextBox : UserControl
    {
        /// <summary>
        /// Dereferenced only in btNew_Click to reload tukor after a new partner is saved, so it has
        /// to be set before the F3 key or the new button is used.
        /// </summary>
        public naplodataprovider dbclient;
        /// <summary>
        /// Holds the name and id of the chosen row. Aktadatnakertekad overwrites its fields from
        /// the grid selection, and the instance itself is kept.
        /// </summary>
        public PartnerDisplay aktadat = new PartnerDisplay();
        /// <summary>
        /// Filled on LostFocus. F2 writes its name back into the text box.
        /// </summary>
        public PartnerDisplay elozodat = new PartnerDisplay();
        /// <summary>
        /// PartnerDisplay lista
        /// </summary>
        private List<PartnerDisplay> _tukor;
        /// <summary>
        /// The grid binds to tukor here, while typing rebinds it to filtered copies, so ItemsSource
        /// and tukor can hold different lists.
        /// </summary>
        public List<PartnerDisplay> tukor
        {
            get
            {
                return _tukor;
            }
            set
            {
                // Assigning a list shows it unfiltered, replacing any filtered list from earlier
                // typing.
                cdatagrid.ItemsSource = value;
                _tukor = value;
            }
        }
        /// <summary>
        /// felveendő enabled vezérelt objektumok listája
        /// </summary>
        public List<UserControl> enabledcontrols = new List<UserControl>();
        /// <summary>
        /// Enabled only while the partner text is empty, and cleared as soon as a name is present.
        /// </summary>
        public naplodotnet.usercontrols.MyTextBox megnevezes;
        /// <summary>
        /// Focus target after Enter when a name is typed but pb is false.
        /// </summary>
        public naplodotnet.usercontrols.MyTextBox megjegyzes;
        /// <summary>
        /// Focus target after Enter when a name is present and pb is true.
        /// </summary>
        public HivTextBox hivtext;

        /// <summary>
        /// amikor kap nevet, akkor tru
        /// pl:
        /// hostra példányosítva és dbclient be van állítva
        /// </summary>
        public bool pb = false;
        /// <summary>
        /// The getter reads the inner text box. The setter writes both the inner box and the
        /// dependency property.
        /// </summary>
        public string Text
        {
            get { return _textbox.Text; }
            set {
                _textbox.Text = value;
                SetValue(TextProperty, value);
            }
        }
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(PartnerTextBox), new PropertyMetadata(""));

        /// <summary>
        /// The constructor sets this to true. When false, Enter commits nothing, and LostFocus
        /// stores the raw typed text as the previous value.
        /// </summary>
        public bool enterrekivalaszt { get; set; }
        private int _lastpartner = 0;
        /// <summary>
        /// The id of the committed partner. Handlers that must not trigger the setter's lookup
        /// assign _lastpartner directly.
        /// </summary>
        public int LastPartner
        {
            get { return _lastpartner; }
            set
            {
                // Handlers are detached so that writing the name neither runs the filter in
                // _textbox_TextChanged nor rebinds the grid through _textbox_GotFocus.
                _textbox.TextChanged -= _textbox_TextChanged;
                _textbox.GotFocus -= new RoutedEventHandler(_textbox_GotFocus);
                // With tukor null, only the id is stored and the text is left as it is.
                if (tukor != null)
                {
                    // The lookup runs against the full tukor list, not the possibly filtered list
                    // the grid shows, so only an id missing from tukor clears the text.
                    PartnerDisplay pd1 = tukor.Find(dsp => dsp.partnerid == value);
                    if (pd1 != null)
                    {
                        _textbox.Text = pd1.nev;
                        aktadat.nev = pd1.nev;
                        aktadat.partnerid = pd1.partnerid;
                    }
                    else
                    {
                        _textbox.Text = string.Empty;
                    }
                }
                _textbox.TextChanged += _textbox_TextChanged;
                _textbox.GotFocus += new RoutedEventHandler(_textbox_GotFocus);
                _lastpartner = value;
            }
        }
        public bool IsReadOnly
        {
            get { return _textbox.IsReadOnly; }
            set
            {
                _textbox.IsReadOnly = value;
                SetValue(ReadOnlyProperty, value);
            }
        }
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(PartnerTextBox), new PropertyMetadata(false));

        /// <summary>
        /// Mirrors btNew.IsEnabled. The constructor turns it off, and F3 also checks it.
        /// </summary>
        public bool NewPartnerEnable
        {
            get
            {
                return btNew.IsEnabled;
            }
            set
            {
                btNew.IsEnabled = value;
            }
        }
        /// <summary>
        /// konstruktor
        /// </summary>
        public PartnerTextBox()
        {
            // Must run first, because _textbox, the grid and the buttons are created here before
            // the handlers are attached.
            InitializeComponent();
            _textbox.TextChanged += _textbox_TextChanged;
            // PreviewKeyDown sees the arrow and page keys before the text box acts on them.
            _textbox.PreviewKeyDown += new KeyEventHandler(_textbox_KeyDown);
            _textbox.GotFocus += new RoutedEventHandler(_textbox_GotFocus);
            this.LostFocus += new RoutedEventHandler(_textbox_LostFocus);
            this.GotFocus += new RoutedEventHandler(PartnerTextBox_GotFocus);
            enterrekivalaszt = true;
            NewPartnerEnable = false;
        }

        /// <summary>
        /// finds is true only for a non-empty name with pb set. Empty text enables and focuses
        /// megnevezes and disables and clears each HivTextBox. A name with pb false clears
        /// megnevezes and focuses megjegyzes. A name with pb true enables the HivTextBox entries
        /// and focuses hivtext.
        /// </summary>
        private void Controleanble()
        {
            bool finds = (!string.IsNullOrEmpty(_textbox.Text) && pb);
            foreach (var item in enabledcontrols)
            {
                // The exact type comparison skips subclasses of HivTextBox and every other control
                // type in the list.
                if (item.GetType() == typeof(HivTextBox))
                {
                    (item as HivTextBox).IsEnabled = finds;
                    if (!finds) (item as HivTextBox)._textbox.Text = string.Empty;
                }
            }

            if (megnevezes != null)
            {
                megnevezes.IsEnabled = string.IsNullOrEmpty(_textbox.Text);
                if (!string.IsNullOrEmpty(_textbox.Text))
                    megnevezes.Text = string.Empty;
            }

            if (!finds)
            {
                if (!string.IsNullOrEmpty(_textbox.Text))
                {
                    if (megjegyzes != null)
                    {
                        megjegyzes.Focus();
                    }
                }
                else
                {
                    if (megnevezes != null)
                    {
                        megnevezes.Focus();
                    }
                }
            }
            else
            {
                if (hivtext != null)
                    hivtext._textbox.Focus();
            }

        }
        /// <summary>
        /// aselectedle cserélt esetén kurzorral kereséskor és 
        /// billentyű keresés esetén
        /// aktuáldad beállítása
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cdatagrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sends each selection change down the commit path of a double click, which copies the
            // selection into aktadat and the text box and closes the popup.
            cdatagrid_MouseDoubleClick(sender, null);
        }

        private void PartnerTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The popup opens only for an editable box.
            if (!_textbox.IsReadOnly)
                popup1.IsOpen = true;
        }

        private void _textbox_LostFocus(object sender, RoutedEventArgs e)
        {
                // When this mode is on, non-empty text reverts to the last committed name, so a
                // partial search string is not kept. Empty text only resets the id.
                if (enterrekivalaszt)
                {
                    if (!string.IsNullOrEmpty(_textbox.Text))
                        Text = aktadat.nev;
                    else
                        _lastpartner = 0;
                    // The null coalescing keeps elozodat.nev non-null for the F2 check.
                    elozodat.nev = aktadat.nev??string.Empty;
                }
                else
                {
                    elozodat.nev = _textbox.Text;
                }
 

            popup1.IsOpen = false;
        }

        private void _textbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Setting null first forces a rebind even when tukor is the same list, which drops the
            // filtered list left by earlier typing.
            cdatagrid.ItemsSource = null;
            cdatagrid.ItemsSource = tukor;
            if (tukor == null)
                return;
            // tukor is not null here, so the cast result can be used without a check.
            PartnerDisplay definedpartner = (cdatagrid.ItemsSource as List<PartnerDisplay>).Find(dsp => dsp.partnerid == LastPartner);
            // Reselects and scrolls to the committed partner, then copies it back into aktadat.
            if (definedpartner != null)
            {
                cdatagrid.SelectedItem = definedpartner;
                cdatagrid.UpdateLayout();
                // Columns[0] assumes the grid defines at least one column.
                cdatagrid.ScrollIntoView(cdatagrid.SelectedItem, cdatagrid.Columns[0]);
                Aktadatnakertekad();
            }
            else
            {
                // Writing the field, not the property, resets the id without clearing the text.
                _lastpartner = 0;
            }
        }



        /// <summary>
        /// tab enter esc kezelés
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _textbox_KeyDown(object sender, KeyEventArgs e)
        {
            // idx stays -1 while tukor is null or the grid list is empty, which blocks the grid
            // update at the end.
            int idx=-1;
            int lepes = 5; //pgup pgdown
            int max = 0;
            bool dogrid = false;
            if(tukor != null)
            {
                // Counts the list the grid currently shows, so after filtering, idx and max index
                // the filtered rows, not tukor.
                max = (cdatagrid.ItemsSource as List<PartnerDisplay>).Count;
                if (max > 0)
                {
                    idx = cdatagrid.SelectedIndex;
                }
            }

                switch (e.Key)
                {
                    case Key.Up:
                    case Key.Down:
                    case Key.PageUp:
                    case Key.PageDown:
                        // The first navigation key only opens the popup. Later presses move the
                        // selection.
                        if (!popup1.IsOpen)
                        {
                            if (!_textbox.IsReadOnly)
                            popup1.IsOpen = true;
                        }
                        else
                        {
                            switch (e.Key)
                            {
                                case Key.PageUp:
                                    // Example: from idx 3, PageUp gives -2, clamped to 0. With max
                                    // 7, PageDown from idx 4 gives 9, clamped to 6.
                                    idx = idx - lepes;
                                    if (idx < 0)
                                        idx = 0;
                                    dogrid = true;
                                    break;
                                case Key.PageDown:
                                    idx = idx + lepes;
                                    if (idx >= max)
                                        idx = max - 1;
                                    dogrid = true;
                                    break;
                                case Key.Down:
                                    // From idx -1 (no selection), Down moves to row 0, while Up
                                    // stays at -1 and so changes nothing.
                                    if (idx < max - 1)
                                        idx++;
                                    dogrid = true;
                                    break;
                                case Key.Up:
                                    if (idx> 0)
                                        idx--;
                                    dogrid = true;
                                    break;
                            }
                            e.Handled = false;
                        }
                        break;
                    case Key.Enter:
                        // Enter copies the grid selection into aktadat. The LastPartner setter
                        // then writes that partner's name from tukor without refiltering. Empty
                        // text clears the chosen partner entirely. Controleanble runs in both
                        // cases.
                        if (enterrekivalaszt)
                        {
                            if (!string.IsNullOrEmpty(_textbox.Text))
                            {
                                Aktadatnakertekad();
                                if ((tukor != null) && (aktadat != null))
                                {
                                    LastPartner = aktadat.partnerid;
                                }
                            }
                            else
                            {
                                aktadat.nev = string.Empty;
                                aktadat.partnerid = 0;
                                _lastpartner = 0;
                            }
                            Controleanble();
                        }
                        break;
                    case Key.Delete:
                    case Key.Back:
                    case Key.Tab:
                    case Key.NumLock:
                    case Key.Left:
                    case Key.Right:
                        e.Handled = false;
                        break;
                    case Key.F2:
                        // Restoring the previous name goes through TextChanged, so while the popup
                        // is open the grid is refiltered to it.
                        if (!string.IsNullOrEmpty(elozodat.nev))
                        {
                            _textbox.Text = elozodat.nev;
                        }
                        e.Handled = false;
                        break;
                    case Key.F3:
                        // F3 opens the new partner dialog only when the button is visible and
                        // enabled and the box is editable.
                        if (((Visibility)btNew.Visibility == Visibility.Visible) && btNew.IsEnabled && (!IsReadOnly))
                        {
                            btNew_Click(btNew, null);
                        }
                        e.Handled = false;
                        break;

                    default: e.Handled = false; break;

                    
                }
            
            // The clipboard shortcuts are left unhandled, so the text box still performs them.
            if(e.Key == Key.V)
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    Text = _textbox.Text;
                    e.Handled = false;
                }
            if (e.Key == Key.C)
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    e.Handled = false;
                }
            if (e.Key == Key.X)
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    e.Handled = false;
                }
            // The grid is updated only after a navigation key, with a valid index and the popup
            // open.
            if (dogrid && (idx != -1) && (tukor != null) && popup1.IsOpen && (max > 0))
            {
                cdatagrid.SelectedIndex = idx;
                cdatagrid.SelectedItem = (cdatagrid.ItemsSource as List<PartnerDisplay>)[idx];
                //Popup is open
                cdatagrid.UpdateLayout();
                cdatagrid.ScrollIntoView(cdatagrid.SelectedItem, cdatagrid.Columns[0]);
                Aktadatnakertekad();                
                // The text is written with TextChanged detached, because the filter would
                // otherwise narrow the list to this one name and lose the position.
                _textbox.TextChanged -= _textbox_TextChanged;
                _textbox.Text = aktadat.nev;
                _lastpartner = aktadat.partnerid;
                _textbox.TextChanged += _textbox_TextChanged;
            }
        }
        /// <summary>
        /// a kereső mező jelevtés változás
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The popup OK button is shown once any typing happens.
            btnPopupK.Visibility = naplodotnet.prgvar.BooleanToVisibility(true);
            if ((tukor != null) && popup1.IsOpen)
            {
                // Each space-separated word of the upper-cased text is one search term for
                // ContainsAnyAnd.
                string[] finds = (sender as System.Windows.Controls.TextBox).Text.ToUpper().Split(' ');
                PartnerDisplay selzett = cdatagrid.SelectedItem as PartnerDisplay;
                cdatagrid.ItemsSource = tukor.Where(x => (x.nev ?? "").ToUpper().ContainsAnyAnd(finds)).ToList();
                string firstw = (sender as System.Windows.Controls.TextBox).Text.ToUpper();
                // firstw is the whole upper-cased text. Example: for "KIS A", the first filtered
                // row whose name starts with "KIS A" in any case is chosen, otherwise the first
                // filtered row.
                selzett = (cdatagrid.ItemsSource as List<PartnerDisplay>).Where(x => x.nev != null && x.nev.Length >= firstw.Length && x.nev.Substring(0, firstw.Length).ToUpper() == firstw).FirstOrDefault();
                if (selzett == null)
                {
                    if ((cdatagrid.ItemsSource as List<PartnerDisplay>).Count > 0)
                        selzett = (cdatagrid.ItemsSource as List<PartnerDisplay>).First();
                }
                //selecteditemházas a rajzoláskor történtek miatt
                cdatagrid.SelectedItem = selzett;

                if (cdatagrid.SelectedItem == null)
                {
                    if ((cdatagrid.ItemsSource as List<PartnerDisplay>).Count > 0)
                        selzett = (cdatagrid.ItemsSource as List<PartnerDisplay>).First();
                }
                // The match is copied into aktadat and _lastpartner. The typed text itself is left
                // unchanged.
                if (selzett != null)
                {
                    cdatagrid.SelectedItem = selzett;
                    //Popup is open
                    cdatagrid.UpdateLayout();
                    cdatagrid.ScrollIntoView(cdatagrid.SelectedItem, cdatagrid.Columns[0]);
                    Aktadatnakertekad();
                    _lastpartner = selzett.partnerid;
                }
            }
        }
        /// <summary>
        /// LastPartner beállítása
        /// </summary>
        /// <param name="str"></param>
        private void LastPartnerSet(string str)
        {
            // Empty text resets the id through the setter. Otherwise the selected row's id is
            // used, or 0 when nothing is selected.
            if (string.IsNullOrEmpty(str))
            {
                LastPartner = 0;
            }
            else
            {
                PartnerDisplay partnerbidselezted = cdatagrid.SelectedItem as PartnerDisplay;
                if (partnerbidselezted != null)
                    LastPartner = partnerbidselezted.partnerid;
                else
                    LastPartner = 0;
            }
        }
        /// <summary>
        /// visszaadja a megtálatt adatot
        /// </summary>
        private void Aktadatnakertekad()
        {
            // With no row selected, aktadat keeps its earlier name and id, so a later commit
            // reuses the previous partner.
            if (tukor != null)
            {
                PartnerDisplay partnerbidselezted = cdatagrid.SelectedItem as PartnerDisplay;
                if (partnerbidselezted != null)
                {
                    aktadat.nev = partnerbidselezted.nev;
                    aktadat.partnerid = partnerbidselezted.partnerid;
                }
            }
        }
        /// <summary>
        /// bezárja a popupot ha dupla kattintás van a grddel
        /// aktueálisat beállítja
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cdatagrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Aktadatnakertekad();
            if ((tukor != null) && (aktadat != null))
            {
                // Both handlers are detached because the Focus call would otherwise rebind the
                // grid, and the text write would refilter it.
                _textbox.TextChanged -= _textbox_TextChanged;
                _textbox.GotFocus -= new RoutedEventHandler(_textbox_GotFocus);
                _textbox.Text = aktadat.nev;
                _textbox.Focus();                             
                _textbox.TextChanged += _textbox_TextChanged;
                _textbox.GotFocus += new RoutedEventHandler(_textbox_GotFocus);

                popup1.IsOpen = false;
            }
        }

        private void btnPopupK_Click(object sender, RoutedEventArgs e)
        {
           // One handler serves both popup buttons. The cancel button only closes the popup, and
           // the OK button commits like a double click.
           if(sender == btnPopupC)
            {
                popup1.IsOpen = false;
            }
           if(sender == btnPopupK)
            {
                cdatagrid_MouseDoubleClick(sender, null);
            }
        }
        /// <summary>
        /// paste tiltás kivéve text
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _textbox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data may be pasted. Any other format cancels the paste.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                String pasting = (String)e.DataObject.GetData(typeof(String));
            }
            else
                e.CancelCommand();
        }

        private void btNew_Click(object sender, RoutedEventArgs e)
        {
            // The popup is closed first, so setting the text later does not run the filter.
            popup1.IsOpen = false;
                partnerPopup frmvevonevsegedpartner = new partnerPopup();
                frmvevonevsegedpartner.txtTitle.Text = "Új partner felvitele";
                // An id of 0 opens the dialog for a new partner. On OK, the id the dialog holds
                // becomes LastPartner.
                frmvevonevsegedpartner.partnerid = 0;
                frmvevonevsegedpartner.Owner = Application.Current.MainWindow;
                frmvevonevsegedpartner.ShowDialog();
                if (frmvevonevsegedpartner.DialogResult.HasValue && frmvevonevsegedpartner.DialogResult.Value)
                {
                    // The setter runs before the reload, so an id not yet in tukor clears the
                    // text. The lookup after the reload fills the text in again.
                    LastPartner = frmvevonevsegedpartner.partnerid;
                    dbclient.GetAllPartnerDisplayKontirozashoz(0, 0, 0, tukor);
                    // Setting null and then tukor forces the grid to show the list as it stands
                    // after the loader call.
                    cdatagrid.ItemsSource = null;
                    cdatagrid.ItemsSource = tukor;
                    PartnerDisplay selzett = (cdatagrid.ItemsSource as List<PartnerDisplay>).Find(dsp => dsp.partnerid == LastPartner);
                    if (selzett != null)
                    {
                        cdatagrid.SelectedItem = selzett;
                        cdatagrid.UpdateLayout();
                        cdatagrid.ScrollIntoView(cdatagrid.SelectedItem, cdatagrid.Columns[0]);
                        _textbox.Text = selzett.nev;
                        aktadat.nev = selzett.nev;
                        aktadat.partnerid = selzett.partnerid;
                    }
                    else
                    {
                        _lastpartner = 0;
                    }

                }
            // Focus returns in both dialog outcomes, which runs _textbox_GotFocus and reselects
            // the LastPartner row.
            _textbox.Focus();
        }
    }
}
