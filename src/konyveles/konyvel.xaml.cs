/*
 * Drives a WPF window where kontirsav rows are entered, changed, checked, deleted and finalised
 * for one konyvtip and fiok inside the period iid. Changing cbkonyvtip or cbfiok runs
 * FiokValtozik, which reshapes the form for the type and calls dgitemssave_bind to reload
 * dgItemssave. Selecting a row copies it into the entry controls with KontirsaveControlba, and
 * btOk_Click reads the controls back with KontirsaveControlbol before saving through dbclient.
 * Setting State locks or unlocks control groups through Statechanged, while aktkulcs, modikulcs
 * and ureskontirsav carry the selected or edited row between handlers. With Tools set, the window
 * adds period switching, a detailed search panel and other delete buttons, and hides balances and
 * finalisation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Data;
using Visibility = System.Windows.Visibility;

namespace naplodotnet.konyveles
{
    public partial class konyvel : Window
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public konyvel()
        {
            // The XAML must be built before the Loaded and PreviewKeyDown handlers can touch any
            // named control.
            InitializeComponent();
            // Most setup runs in Loaded rather than here, because public flags such as Tools and
            // Indulok can still be set on the instance after construction.
            this.Loaded += new RoutedEventHandler(konyvel_Loaded);
            this.PreviewKeyDown += new KeyEventHandler(konyvel_PreviewKeyDown);
        }

        /// <summary>
        /// Set by the caller before the window loads; it switches between the normal entry layout
        /// and the variant with period selection and search.
        /// </summary>
        public bool Tools = false;
        /// <summary>
        /// True until Torzsekfeltolt has loaded the lists that do not depend on the period; later
        /// calls reload only the period-dependent lists.
        /// </summary>
        public bool Indulok = true;

        private kontirstate state;
        /// <summary>
        /// Every assignment, including one that repeats the current value, runs Statechanged, so
        /// setting State is how the form relocks itself.
        /// </summary>
        public kontirstate State
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return state; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                state = value;
                Statechanged();
            }
        }

        /// <summary>
        /// One-based index of cbfiok; FiokValtozik and dgitemssave_bind recompute it as
        /// SelectedIndex + 1.
        /// </summary>
        private short fiok = 1;
        /// <summary>
        /// Type code recomputed as cbkonyvtip.SelectedIndex + 21, so combo index 0 gives 21 and
        /// index 4 gives 25; the switches below branch on 21 to 25.
        /// </summary>
        private short konyvtip = 1;
        /// <summary>
        /// Period identifier used by every period-dependent query; it starts from
        /// prgvar.Aktidoszak_id and is replaced when another period is chosen in Tools mode.
        /// </summary>
        private short iid = 0;

        /// <summary>
        /// Parameter string of the current period, read with strproc.FindBooleanParam,
        /// FindIntegerParam and FindStringParam.
        /// </summary>
        private string Hpparam = string.Empty;
        /// <summary>
        /// Key of the row selected in dgItemssave, kept current by dgItemssave_SelectionChanged;
        /// zero means no row.
        /// </summary>
        private int aktkulcs = 0;
        /// <summary>
        /// Key of the row opened by btnkontmodi_Click, handed to the record that btOk_Click saves
        /// and then reset to zero.
        /// </summary>
        private int modikulcs = 0;
        /// <summary>
        /// egyp holds the balance computed from pnov/pcsokk and egyb the one from bnov/bcsokk; egyb
        /// is also overwritten with the balance of a single document when a row is selected.
        /// </summary>
        private PBEgyenleg egyp = new PBEgyenleg();
        private PBEgyenleg egyb = new PBEgyenleg();
        /// <summary>
        /// Filled only by btcheck2_Click for its message box.
        /// </summary>
        private PBEgyenleg rogzitettegyenleg = new PBEgyenleg();

        /// <summary>
        /// Bank used for exchange rates when a record carries no bank id; DEFBANKID parameter,
        /// default 1.
        /// </summary>
        private int defbankid = 1;
        /// <summary>
        /// Day tolerance for the late-payment warning in btOk_Click; KONYVNAPOK parameter, default
        /// 0.
        /// </summary>
        private int napok = 0;
        /// <summary>
        /// True when the AFAGYUJTO parameter is set; gates the collector-code fields.
        /// </summary>
        private bool afagyujtokell = false;
        /// <summary>
        /// True when any of TARTKOV, KVKH or MEGTAKA is set; gates the split dialog and its
        /// checkbox.
        /// </summary>
        private bool felbontaskell = false;
        /// <summary>
        /// True when FELBONTASNETTO is 0 or absent; Felbontasindit then caps a split at the net
        /// value where the row has s30.
        /// </summary>
        private bool felbontasnetto = true;

        private List<devizatip> devizak;
        private List<afatip> afak;
        private List<akkpb> akkpk;
        private List<szamlatukornaplo> tukor;
        private List<szamlatukornaplo> tukortart;
        private List<szamlatukornaplo> tukorkov;
        private List<szamlatukornaplo> tukorAFA;
        private List<apeh_agy> afagyujtok;
        private List<PartnerDisplay> partnerek;

        /// <summary>
        /// Copy of the row being modified; KontirsaveControlbol copies it into the new record in
        /// modify state, and btCancel_Click reads its kulcs to return to that row.
        /// </summary>
        private kontirsavdisplay ureskontirsav = new kontirsavdisplay();
        /// <summary>
        /// Last chosen VAT type id, shared by the cash/bank and the currency form; default 2.
        /// </summary>
        private int lastafatipid = 2;
        /// <summary>
        /// Decimal places passed to strproc.mker when a currency amount is converted: 2 unless
        /// DEVKEREKIT is set, then 0.
        /// </summary>
        private ushort devkerekit = 2;
        private naplodataprovider dbclient = new naplodataprovider();

        /// <summary>
        /// Comma-separated account lists that feed the balance queries; loaded from parameters and
        /// rebuilt by the checkbox handlers in the selection popup.
        /// </summary>
        private string pnov = string.Empty;
        private string pcsokk = string.Empty;
        private string bnov = string.Empty;
        private string bcsokk = string.Empty;
        /// <summary>
        /// Rows of the account selection popup, filled once by Valaszttolt: valasztp for the first
        /// button, valasztb for the second.
        /// </summary>
        private List<penztarbankvalaszt> valasztp = new List<penztarbankvalaszt>();
        private List<penztarbankvalaszt> valasztb = new List<penztarbankvalaszt>();
        /// <summary>
        /// Tells the popup and its checkbox handlers which list they act on; true after a click on
        /// btpe.
        /// </summary>
        private bool penztartallit = true;

        #region popupsclose
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PopupsClose(Grid _Grid)
        {
            // Only direct children of the grid are visited, and the exact type is compared, so a
            // subclass of these text boxes or a box nested in another panel keeps its popup open.
            foreach (UIElement _childs in _Grid.Children)
            {
                if (_childs.GetType() == typeof(TextBox.AfagyujtoTextBox)) (_childs as TextBox.AfagyujtoTextBox).popup1.IsOpen = false;
                if (_childs.GetType() == typeof(TextBox.AfaTextBox)) (_childs as TextBox.AfaTextBox).popup1.IsOpen = false;
                if (_childs.GetType() == typeof(TextBox.AkkTextBox)) (_childs as TextBox.AkkTextBox).popup1.IsOpen = false;
                if (_childs.GetType() == typeof(TextBox.ArfolyamTextBox)) (_childs as TextBox.ArfolyamTextBox).popup1.IsOpen = false;
                if (_childs.GetType() == typeof(TextBox.EszkozTextBox)) (_childs as TextBox.EszkozTextBox).popup1.IsOpen = false;
                if (_childs.GetType() == typeof(TextBox.HivTextBox)) (_childs as TextBox.HivTextBox).popup1.IsOpen = false;
                if (_childs.GetType() == typeof(TextBox.MunkaszamTextBox)) (_childs as TextBox.MunkaszamTextBox).popup1.IsOpen = false;
                if (_childs.GetType() == typeof(TextBox.PartnerTextBox)) (_childs as TextBox.PartnerTextBox).popup1.IsOpen = false;
                if (_childs.GetType() == typeof(TextBox.SzamlaszamTextBox)) (_childs as TextBox.SzamlaszamTextBox).popup1.IsOpen = false;
            }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void konyvel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the lookup popups of both entry grids and then cancels as the Cancel
            // button would; in koBizKontIns it does nothing.
            if (e.Key == Key.Escape)
            {
                if (State == kontirstate.koNorm || State == kontirstate.koBizModi || State == kontirstate.koKontIns || State == kontirstate.koKontModi)
                {
                    PopupsClose(gridpenztar);
                    PopupsClose(gridvsz);
                    btCancel_Click(btCancel, null);
                }
            }
            // F3 and F4 differ only in the second argument passed to strproc.IncrementBizAzon
            // (true for F3, false for F4), and both work only while a row is being inserted or
            // modified.
            if (e.Key == Key.F3)
            {
                // The s35 fields take their base value from UtolsoBizonylatszamvagysorszam with
                // true, the pbiz field with false; whichever of the three holds keyboard focus is
                // the one filled.
                if ((State == kontirstate.koKontIns || State == kontirstate.koKontModi) && Keyboard.FocusedElement == penztars35) penztars35.Text = strproc.IncrementBizAzon(dbclient.UtolsoBizonylatszamvagysorszam(konyvtip, true), true);
                if ((State == kontirstate.koKontIns || State == kontirstate.koKontModi) && Keyboard.FocusedElement == penztarpbiz) penztarpbiz.Text = strproc.IncrementBizAzon(dbclient.UtolsoBizonylatszamvagysorszam(konyvtip, false), true);
                if ((State == kontirstate.koKontIns || State == kontirstate.koKontModi) && Keyboard.FocusedElement == vszs35) vszs35.Text = strproc.IncrementBizAzon(dbclient.UtolsoBizonylatszamvagysorszam(konyvtip, true), true);
            }
            if (e.Key == Key.F4)
            {
                if ((State == kontirstate.koKontIns || State == kontirstate.koKontModi) && Keyboard.FocusedElement == penztars35) penztars35.Text = strproc.IncrementBizAzon(dbclient.UtolsoBizonylatszamvagysorszam(konyvtip, true), false);
                if ((State == kontirstate.koKontIns || State == kontirstate.koKontModi) && Keyboard.FocusedElement == penztarpbiz) penztarpbiz.Text = strproc.IncrementBizAzon(dbclient.UtolsoBizonylatszamvagysorszam(konyvtip, false), false);
                if ((State == kontirstate.koKontIns || State == kontirstate.koKontModi) && Keyboard.FocusedElement == vszs35) vszs35.Text = strproc.IncrementBizAzon(dbclient.UtolsoBizonylatszamvagysorszam(konyvtip, true), false);
            }

        }

        #region konyvel_Loaded
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void konyvel_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup controls need the shared data provider before any list is loaded or any
            // focus is lost.
            penztarpartnerid.dbclient = dbclient;
            vszpartnerid.dbclient = dbclient;
            
            penztars40.dbclient = dbclient;
            vszarfolyam.dbclient = dbclient;

            LayoutRoot.Visibility = Visibility.Visible;
            // Period and its parameter string are read before Torzsekfeltolt, which queries by
            // iid, and before the parameter lookups below, which read Hpparam.
            iid = prgvar.Aktidoszak_id;
            Hpparam = prgvar.Aktidoszak.hpparam;

            // Tools mode shows the period combo and hides the balance buttons and labels, which
            // pbegyenlegszamol does not update in this mode.
            if (Tools)
            {
                Title = "Könyvelés átvitel";
                comboBoxidoszak.ItemsSource = prgvar.idoszakok;
                comboBoxidoszak.DisplayMemberPath = "idoszak_nev";
                // Preselects the application's current period, or the first entry when none is
                // current or it is not in the list.
                if ((comboBoxidoszak.ItemsSource as List<idoszakwidthparams>).Count > 0)
                {
                    if (prgvar.Aktidoszak_id == 0)
                    {
                        comboBoxidoszak.SelectedIndex = 0;
                    }
                    else
                    {
                        idoszakwidthparams _ido = prgvar.idoszakok.Find(delegate (idoszakwidthparams dsp) { return dsp.idoszak_azonosito == prgvar.Aktidoszak_id; });
                        if (_ido != null)
                        {
                            comboBoxidoszak.SelectedItem = _ido;
                        }
                        else
                        {
                            comboBoxidoszak.SelectedIndex = 0;
                        }
                    }
                }
                st1.Visibility = Visibility.Visible;
                comboBoxidoszak.Visibility = Visibility.Visible;
                btpe.Visibility = Visibility.Collapsed;
                btbe.Visibility = Visibility.Collapsed;
                bo.Visibility = Visibility.Collapsed;
                stT.Visibility = Visibility.Collapsed;
                stK.Visibility = Visibility.Collapsed;
                stE.Visibility = Visibility.Collapsed;
                stHuf.Visibility = Visibility.Collapsed;

            }
            // Lists are loaded before parameters are read; the parameter values are needed only by
            // the handlers that run later.
            Torzsekfeltolt();
            afagyujtokell = strproc.FindBooleanParam(Hpparam, "AFAGYUJTO", false);
            felbontaskell = strproc.FindBooleanParam(Hpparam, "TARTKOV", false) || strproc.FindBooleanParam(Hpparam, "KVKH", false) || strproc.FindBooleanParam(Hpparam, "MEGTAKA", false);
            felbontasnetto = strproc.FindIntegerParam(Hpparam, "FELBONTASNETTO", 0) == 0;
            defbankid = strproc.FindIntegerParam(Hpparam, "DEFBANKID", 1);
            napok = strproc.FindIntegerParam(Hpparam, "KONYVNAPOK", 0);
            // DEVKEREKIT set means converted currency amounts are rounded with 0 as the mker
            // argument, otherwise with 2.
            devkerekit = strproc.FindBooleanParam(Hpparam, "DEVKEREKIT", false) ? (ushort)0 : (ushort)2;

            // These starting lists for the two balances are replaced when the user ticks accounts
            // in the selection popup.
            pnov = strproc.FindStringParam(Hpparam, "PENZTERNOVBANK", "");
            pcsokk = strproc.FindStringParam(Hpparam, "PENZTERCSOKKBANK", "");
            bnov = strproc.FindStringParam(Hpparam, "BANKNYOVBANK", "");
            bcsokk = strproc.FindStringParam(Hpparam, "BANKCSOKKBANK", "");

            // Tells the akkpenztar lookup which controls to focus and which fields to fill after a
            // choice; the collector code field is wired only when AFAGYUJTO is on.
            akkpenztar.focuscontrol = penztars35;
            akkpenztar.focuscontroldatum = penztarafadat;
            akkpenztar.s27 = penztars27;
            akkpenztar.s25 = penztars25;
            akkpenztar.s30 = penztars30;
            if (afagyujtokell)
                akkpenztar.gyujtokod = penztaragy;
            akkpenztar.megjegyzes = penztars45;
            akkpenztar.megnevezes = penztars50;
            
            penztars30.afagyujtokell = afagyujtokell;
            penztars30.enabledcontrols.Add(penztaragy);
            penztars30.enabledcontrols.Add(penztarafadat);

            vszs30.afagyujtokell = afagyujtokell;
            vszs30.enabledcontrols.Add(vszagy);

            // Both combos share one handler; it tells them apart by sender.
            cbkonyvtip.SelectionChanged += new SelectionChangedEventHandler(cbkonyvtip_SelectionChanged);
            cbfiok.SelectionChanged += new SelectionChangedEventHandler(cbkonyvtip_SelectionChanged);
            dgItemssave.SelectionChanged += new SelectionChangedEventHandler(dgItemssave_SelectionChanged);
            penztarafadat.GotFocus += new RoutedEventHandler(penztarafadat_GotFocus);
            // Losing focus on any entry field reruns Alapadatokfelkinal, which recalculates
            // dependent values and enable flags from the whole form.
            penztars05.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            akkpenztar.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztars25.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztars27.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);

            penztars30.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztaragy.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztarafadat.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztars35.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztarpbiz.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztarpartnerid.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztars40.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztars60.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztars55.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztars70.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            penztars65.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);

            vszs30.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            devrovnev.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            vszdevertek.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            vszarfolyam.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            vszs60.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            vszs55.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            vszs65.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);
            vszs70.LostFocus += new RoutedEventHandler(Alapadatokfelkinal);

            // Editing either account field may change the VAT account offered in penztars30.
            penztars25._textbox.TextChanged += new TextChangedEventHandler(_textbox_TextChanged);
            penztars27._textbox.TextChanged += new TextChangedEventHandler(_textbox_TextChanged);

            // State is set first so Statechanged locks the form, then the handler is called with a
            // null sender so it skips the cbkonyvtip branch and only runs FiokValtozik, which
            // binds the grid. Statechanged runs again inside FiokValtozik once konyvtip is known.
            State = kontirstate.koNorm;
            cbkonyvtip_SelectionChanged(null, null);
        }

        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void _textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string s3 = string.Empty;

            // Check for matching fokszam
            szamlatukornaplo foundItem = tukor.Where(x => x.fokszam == penztars27.LastSzamlaszam).FirstOrDefault();
            // An account qualifies only when its afalehete is 1; its afafokszam is the proposed
            // VAT account.
            if (foundItem != null && foundItem.afalehete == 1)
            {
                s3 = foundItem.afafokszam;
            }

            if (string.IsNullOrEmpty(s3))
            {
                foundItem = tukor.Where(x => x.fokszam == penztars25.LastSzamlaszam).FirstOrDefault();
                if (foundItem != null && foundItem.afalehete == 1)
                {
                    s3 = foundItem.afafokszam;
                }
            }

            // With a proposal, penztars30 is enabled and its list is cut to the accounts whose
            // fokszam begins (by SafeSubstring(0, 2)) with the proposal; without one the field is
            // cleared and disabled.
            if (!string.IsNullOrEmpty(s3))
            {
                penztars30.Text = s3;
                penztars30.IsEnabled = true;
                penztars30.tukor = tukor.Where(x => x.fokszam.SafeSubstring(0, 2) == s3).ToList();
            }
            else
            {
                penztars30.Text = string.Empty;
                penztars30.IsEnabled = false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Torzsekfeltolt()
        {
            using (new StackedCursorOverride(Cursors.Wait))
            {
                // Indulok is cleared at the end of this block, so a later call after a period
                // change skips it.
                if (Indulok)
                {
                    partnerek = dbclient.GetAllPartnerDisplayKontirozashoz (0, 0, 0, null);
                    penztarpartnerid.tukor = partnerek;
                    penztarpartnerid.NewPartnerEnable = ujogok.JogaVan(20);
                    penztarpartnerid.enabledcontrols.Add(penztars40);
                    penztarpartnerid.megnevezes = penztars50;
                    penztarpartnerid.megjegyzes = penztars45;
                    penztarpartnerid.hivtext = penztars40;
                    vszpartnerid.tukor = partnerek;
                    vszpartnerid.NewPartnerEnable = ujogok.JogaVan(20);
                    devizak = dbclient.GetAllDevizatip();
                    // A blank currency whose devrovnev is "Biztosan Ft.-ban" is put at index 0 and
                    // selected; the code below compares the combo text against that string to tell
                    // that no currency applies.
                    devizatip _dev = new devizatip();
                    _dev.devrovnev = "Biztosan Ft.-ban";
                    devizak.Insert(0, _dev);
                    devrovnev.combo.ItemsSource = devizak;
                    devrovnev.combo.DisplayMemberPath = "devrovnev";
                    devrovnev.combo.SelectedIndex = 0;
                    devrovnev.UpdateLayout();
                    // VAT rates are loaded as of today; Alapadatokfelkinal narrows them to rates
                    // whose ervkezd is not later than the row's s05.
                    afak = dbclient.GetAllAfatip(DateTime.Today);
                    penztars55.tukor = afak;
                    penztars55.LastAfatipid = lastafatipid;
                    vszs55.tukor = afak;
                    vszs55.LastAfatipid = lastafatipid;
                    afagyujtok = dbclient.GetAllAfagyujto();
                    penztaragy.tukor = afagyujtok;
                    vszagy.tukor = afagyujtok;

                    devrovnev.arfoly = vszarfolyam;
                    devrovnev.devertek = vszdevertek;
                    Indulok = false;
                }
                // Period-dependent lists: akkpk, the full chart of accounts, its parts filtered by
                // 0 and 1, and the VAT accounts, all for iid.
                akkpk = dbclient.GetAllAkk(iid, 10);
                akkpenztar.Tipus = 4;
                akkpenztar.tukor = akkpk;

                tukor = dbclient.GetAllSzamlatukor((int)iid, false);
                tukortart = dbclient.GetAllSzamlatukor((int)iid, false, 0);
                tukorkov = dbclient.GetAllSzamlatukor((int)iid, false, 1);
                tukorAFA = dbclient.AFAszamlaszamok(iid);
                // penztars25 offers accounts from the list filtered by 0 and penztars27 from the
                // list filtered by 1; both point at penztars30 as their VAT control.
                penztars25.tukor = tukortart;
                penztars25.afacontrol = penztars30;
                penztars27.tukor = tukorkov;
                penztars27.afacontrol = penztars30;
                penztars30.tukor = tukor;
                penztars30.enabledcontrols.Add(penztaragy);
                penztars30.Vegerepositional = true;

                penztars40.brutto = penztars60;
                // Currency entries take their VAT account only from tukorAFA.
                vszs25.tukor = tukor;
                vszs30.tukor = tukorAFA;
                vszs30.enabledcontrols.Add(vszagy);
                vszs30.Vegerepositional = true;

            }

        }



        private void Window_Closed(object sender, EventArgs e)
        {
            // Returns focus to the main window when this one closes.
            System.Windows.Application.Current.MainWindow.Focus();
            
        }

        #region statechanged()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Statechanged()
        {
            using (new StackedCursorOverride(Cursors.Wait))
            {
                // koNorm: item fields are enabled but read-only, while the buttons, type selector
                // and grid stay usable for browsing.
                if (State == kontirstate.koNorm)
                {
                    strproc.Controlsenable(true, gridtetel);
                    strproc.Controlsenable(true, gridtetel2);
                    strproc.ControlsReadOnly(true, gridtetel);
                    strproc.ControlsReadOnly(true, gridtetel2);
                    strproc.ControlsReadOnly(false, gridGombok);
                    strproc.ControlsReadOnly(false, gridkonyvtip);
                    strproc.ControlsReadOnly(false, griddatagrid);

                }
                // koBizKontIns, koKontIns and koKontModi open the item fields and lock the
                // buttons, type selector and grid, so the user must finish with OK or Cancel.
                if (State == kontirstate.koBizKontIns)
                {
                    strproc.ControlsReadOnly(false, gridtetel);
                    strproc.ControlsReadOnly(false, gridtetel2);
                    strproc.ControlsReadOnly(true, gridGombok);
                    strproc.ControlsReadOnly(true, gridkonyvtip);
                    strproc.ControlsReadOnly(true, griddatagrid);
                }
                // koBizModi locks everything and disables the item fields, leaving only OK and
                // Cancel enabled.
                if (State == kontirstate.koBizModi)
                {
                    strproc.ControlsReadOnly(true, gridtetel);
                    strproc.ControlsReadOnly(true, gridtetel2);
                    strproc.ControlsReadOnly(true, gridGombok);
                    strproc.ControlsReadOnly(true, gridkonyvtip);
                    strproc.ControlsReadOnly(true, griddatagrid);
                    strproc.Controlsenable(false, gridtetel);
                    strproc.Controlsenable(false, gridtetel2);
                     btOk.IsEnabled = true;
                    btCancel.IsEnabled = true;
                }
                if (State == kontirstate.koKontIns)
                {
                    strproc.ControlsReadOnly(false, gridtetel);
                    strproc.ControlsReadOnly(false, gridtetel2);
                    strproc.ControlsReadOnly(true, gridGombok);
                    strproc.ControlsReadOnly(true, gridkonyvtip);
                    strproc.ControlsReadOnly(true, griddatagrid);
                }
                if (State == kontirstate.koKontModi)
                {
                    strproc.ControlsReadOnly(false, gridtetel);
                    strproc.ControlsReadOnly(false, gridtetel2);
                    strproc.ControlsReadOnly(true, gridGombok);
                    strproc.ControlsReadOnly(true, gridkonyvtip);
                    strproc.ControlsReadOnly(true, griddatagrid);
                }

                // The split checkbox needs normal mode off Tools, a split parameter, type 21 or 22
                // and a browse, insert or modify state.
                felbontast.IsEnabled = !Tools && felbontaskell && 
                    strproc.Eleme_e(konyvtip, 21, 22) && 
                    ((State == kontirstate.koNorm || State == kontirstate.koKontIns) || State == kontirstate.koKontModi);
                // Unchecking when disabled keeps a stale tick from starting the split dialog in
                // btOk_Click.
                if (!felbontast.IsEnabled) felbontast.IsChecked = false;
                // The split button works only while browsing.
                btnfelbont.IsEnabled = felbontaskell && strproc.Eleme_e(konyvtip, 21, 22) && State == kontirstate.koNorm;
            }
        }
        #endregion

        #region comboBoxidoszak_SelectionChanged
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void comboBoxidoszak_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs only in Tools mode; a null selection is ignored.
            if (Tools && comboBoxidoszak.SelectedItem != null)
            {
                iid = (comboBoxidoszak.SelectedItem as idoszakwidthparams).idoszak_azonosito;
                Torzsekfeltolt();
                dgitemssave_bind();
                s05from.SelectedDate = (comboBoxidoszak.SelectedItem as idoszakwidthparams).idoszak_kezdete;
                s05to.SelectedDate = (comboBoxidoszak.SelectedItem as idoszakwidthparams).idoszak_vege;
            }
        }
        #endregion

        #region cbkonyvtip_SelectionChanged
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void cbkonyvtip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender == cbkonyvtip)
            {
                // On a type change cbfiok is unhooked while its index is restored from fiok (fiok
                // 1 gives index 0), so the programmatic change does not run FiokValtozik a second
                // time.
                konyvtip = Convert.ToInt16(cbkonyvtip.SelectedIndex + 21);
                cbfiok.SelectionChanged -= new SelectionChangedEventHandler(cbkonyvtip_SelectionChanged);
                cbfiok.UpdateLayout();
                cbfiok.SelectedIndex = fiok - 1;
                // This is also where the cbfiok handler gets reattached after
                // btnkonyveleshezugrik_Click detaches it.
                cbfiok.SelectionChanged += new SelectionChangedEventHandler(cbkonyvtip_SelectionChanged);
            }
            FiokValtozik();
        }
        #endregion

        #region fiokvaltozik()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FiokValtozik()
        {
            // Clearing the key makes the following bind select the first row of the new list.
            aktkulcs = 0;
            konyvtip = Convert.ToInt16(cbkonyvtip.SelectedIndex + 21);
            fiok = Convert.ToInt16(cbfiok.SelectedIndex + 1);
            
            // Types 21, 22 and 25 use the cash/bank grid; 23 and 24 use the currency grid.
            gridpenztar.Visibility = prgvar.BooleanToVisibility( strproc.Eleme_e(konyvtip, 21,22,25));
            gridvsz.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 23,24));
            // Entry, check, list, finalise and print buttons appear only outside Tools; the Tools
            // delete, delete journal and search buttons only inside it.
            btnujkont.Visibility = prgvar.BooleanToVisibility(!Tools);
            btnellenorzes.Visibility = prgvar.BooleanToVisibility(!Tools);
            btnlist.Visibility = prgvar.BooleanToVisibility(!Tools);
            btnfinis.Visibility = prgvar.BooleanToVisibility(!Tools);
            dpbprint.Visibility = prgvar.BooleanToVisibility(!Tools);
            btndeltools.Visibility = prgvar.BooleanToVisibility(Tools);
            btndelnaplo.Visibility = prgvar.BooleanToVisibility(Tools);
            btnkereso.Visibility = prgvar.BooleanToVisibility(Tools);

            DataGridkonyvtipdispl.Visibility = prgvar.BooleanToVisibility(Tools && konyvtip == 21);
            DataGridsrsz.Visibility = prgvar.BooleanToVisibility(!Tools);

            // Types 21, 22 and 25 show the counter-account and s50 columns; 23 and 24 show the
            // partner name instead.
            switch (konyvtip)
            {
                case 21:
                case 22:
                case 25:
                    DataGrids27.Visibility = Visibility.Visible;
                    DataGrids50.Visibility = Visibility.Visible;
                    DataGridpnev.Visibility = Visibility.Collapsed;
                    DataGrids27.Header = "Ellen- sz.";
                    break;
                case 23:
                case 24:
                    DataGrids27.Visibility = Visibility.Collapsed;
                    DataGrids50.Visibility = Visibility.Collapsed;
                    DataGridpnev.Visibility = Visibility.Visible;
                    DataGrids25.Header = "Partner";
                    break;
            }

            // The VAT, collector, partner, akk and pbiz fields are shown only for types 21 and 22;
            // type 25 keeps just accounts, amounts and texts.
            penztars30.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztaragy.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztarafadat.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            txtpenztars30.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            txtpenztaragy.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            txtpenztarafadat.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztars55.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztars65.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztars70.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztars55txt.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztars65txt.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztars70txt.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztarpartnerid.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztars40.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            txtpenztarpartnerid.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            txtpenztars40.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            akkpenztar.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            txtakkpenztar.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            penztarpbiz.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            txtpenztarpbiz.Visibility = prgvar.BooleanToVisibility(strproc.Eleme_e(konyvtip, 21,22));
            
            // For 21 and 22 the account fields sit at rows 2 and 3 and s35 at row 7, leaving room
            // above for the extra fields; for other types everything moves up, s25 to row 1, s27
            // to row 2, s35 to row 3.
            int _extrarow = 2;
            if (strproc.Eleme_e(konyvtip, 21, 22))
            {
                Grid.SetRow(penztars25, _extrarow);
                Grid.SetRow(txtpenztars25, _extrarow);
                Grid.SetRow(penztars27, _extrarow + 1);
                Grid.SetRow(txtpenztars27, _extrarow + 1);
                Grid.SetRow(penztars35, 7);
                Grid.SetRow(txtpenztars35, 7);
                Grid.SetRow(penztars35, 7);
                Grid.SetRow(txtpenztars35, 7);
                Grid.SetRow(penztars50, 2);
                Grid.SetRow(txtpenztars50, 2);
                Grid.SetRow(penztars45, 3);
                Grid.SetRow(txtpenztars45, 3);
                Grid.SetRow(penztars60, 4);
                Grid.SetRow(txtpenztars60, 4);
            }
            else
            {
                Grid.SetRow(penztars25, _extrarow - 1);
                Grid.SetRow(txtpenztars25, _extrarow - 1);
                Grid.SetRow(penztars27, _extrarow);
                Grid.SetRow(txtpenztars27, _extrarow);
                Grid.SetRow(penztars35, _extrarow + 1);
                Grid.SetRow(txtpenztars35, _extrarow + 1);
                Grid.SetRow(penztars50, 0);
                Grid.SetRow(txtpenztars50, 0);
                Grid.SetRow(penztars45, 1);
                Grid.SetRow(txtpenztars45, 1);
                Grid.SetRow(penztars60, 2);
                Grid.SetRow(txtpenztars60, 2);

            }

            // Statechanged runs again because the split checkbox depends on the new konyvtip.
            Statechanged();
            dgitemssave_bind();
        }
        #endregion

        #region penztarafadat_GotFocus
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void penztarafadat_GotFocus(object sender, RoutedEventArgs e)
        {
            if ((sender == penztarafadat.datum) && (penztarafadat.datum.SelectedDate == null))
                penztarafadat.datum.SelectedDate = penztars05.datum.SelectedDate == null ? DateTime.Today : penztars05.datum.SelectedDate;
        }
        #endregion

        #region Alapadatokfelkinal()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Alapadatokfelkinal(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay kadat = new kontirsavdisplay();
            // The snapshot reads the same fields that saving would, so the decisions here match
            // what btOk_Click will store.
            KontirsaveControlbol(kadat);
            felbontast.IsEnabled = !Tools && felbontaskell && 
                strproc.Eleme_e(konyvtip, 21, 22) && 
                ((State == kontirstate.koNorm || State == kontirstate.koKontIns) || State == kontirstate.koKontModi);
            if (!felbontast.IsEnabled) felbontast.IsChecked = false;
            btnfelbont.Visibility = prgvar.BooleanToVisibility(felbontaskell);

            if (strproc.Eleme_e(konyvtip, 21, 22, 25))
            {
                if (State == kontirstate.koNorm || State == kontirstate.koKontIns || State == kontirstate.koKontModi)
                {
                    // Remembers the booking date so a new entry and an empty VAT date can start
                    // from it; an empty date is stored as DateTime.MinValue.
                    if (sender == penztars05) penztarafadat.elozodat = penztars05.datum.SelectedDate == null ? DateTime.MinValue : (DateTime)penztars05.datum.SelectedDate;

                    #region penztarpartnerid
                    // _pb is true when either side account passes Penztarvagybank_e with "B"; the
                    // partner control and penztars40 are told this.
                    bool _pb = strproc.Penztarvagybank_e(kadat.s25, "B", iid, "") || strproc.Penztarvagybank_e(kadat.s27, "B", iid, "");
                    penztarpartnerid.pb = _pb;
                    if (sender == penztarpartnerid)
                    {
                        penztars40.partnerid = penztarpartnerid.LastPartner;
                        penztars40.devizabiz = false;
                        penztars40.iid = iid;
                        // penztars40 gets the account on the other side of the B one: if s25 is
                        // the B account it takes s27, otherwise s25.
                        if (_pb)
                        {
                            if (strproc.Penztarvagybank_e(kadat.s25, "B", iid, ""))
                                penztars40.fsz = kadat.s27;
                            else
                                penztars40.fsz = kadat.s25;
                        }
                    }
                    #endregion
                    // The indicator shows "T" when the VAT account's tartorkov is 0, "K"
                    // otherwise, and "?" when the account is not found.
                    szamlatukornaplo egytukor = dbclient.EgySzamlatukoradatKiolvas(dbclient.wkdc, iid, penztars30.Text);
                    penztars20.Text = "?";
                    if (egytukor != null)
                    {
                        penztars20.Text = egytukor.tartorkov == 0 ? "T" : "K";
                    }
                    penztaragy.IsEnabled = afagyujtokell && !string.IsNullOrEmpty(kadat.s30);

                    penztars55.tukor = null;
                    // Only rates whose ervkezd is not later than s05 are offered; with a null s05
                    // the lifted comparison is false and the list is empty.
                    penztars55.tukor = afak.Where(x => x.ervkezd <= kadat.s05).ToList();
                    // VAT rate, net and VAT amount are editable only when a VAT account is
                    // present; for type 25 s30 is not read into the snapshot outside modify state,
                    // so they stay disabled.
                    penztars55.IsEnabled = !string.IsNullOrEmpty(kadat.s30);

                    penztars65.IsEnabled = !string.IsNullOrEmpty(kadat.s30);
                    penztars70.IsEnabled = !string.IsNullOrEmpty(kadat.s30);
                    // 60,55=>70,65
                    if (sender == penztars55)
                    {
                        // Splits the gross amount with the chosen rate: gross 12700 at 27 gives
                        // 12700 * 27 / 127 = 2700 VAT and 10000 net.
                        penztars70.Mask = "D";
                        penztars70.Value = strproc.mker(penztars60.Value * (penztars55.LastAfa / (100 + penztars55.LastAfa)), 0);
                        penztars65.Value = penztars60.Value - penztars70.Value;
                        // The chosen rate becomes the default for the next entry of either form.
                        lastafatipid = penztars55.LastAfatipid;
                    }
                    // 70,65=>60,55
                    if ((sender == penztars60) && !string.IsNullOrEmpty(kadat.s30) && (State == kontirstate.koNorm || State == kontirstate.koKontIns))
                    {
                        penztars55.LastAfatipid = lastafatipid;
                        if (penztars60.Value == 0)
                        {
                            penztars70.Mask = "D";
                            penztars70.Value = strproc.mker(penztars65.Value * (penztars55.LastAfa / 100), 0);
                            penztars60.Value = penztars65.Value + penztars70.Value;
                        }
                    }
                }
            }
            // Currency-form branch for types 23 and 24: T/K indicator, rate lookup and conversion
            // to the s60 amount.
            if (strproc.Eleme_e(konyvtip, 23, 24))
            {
                arfolyam devarf = new arfolyam();
                if (State == kontirstate.koNorm || State == kontirstate.koKontIns || State == kontirstate.koKontModi)
                {
                    vszs20.Text = "?";
                    if (!string.IsNullOrEmpty(vszs30.Text))
                    {
                        szamlatukornaplo egytukor = dbclient.EgySzamlatukoradatKiolvas(dbclient.wkdc, iid, vszs30.Text);
                        if (egytukor != null) vszs20.Text = egytukor.tartorkov == 0 ? "T" : "K";
                    }
                    vszagy.IsEnabled = afagyujtokell && !string.IsNullOrEmpty(kadat.s30) && vszs30.IsEnabled;
                    // Amount and rate in the currency are editable only when a real currency, not
                    // the placeholder entry, is selected.
                    vszdevertek.IsEnabled = devrovnev.combo.Text != "Biztosan Ft.-ban";
                    vszarfolyam.IsEnabled = devrovnev.combo.Text != "Biztosan Ft.-ban";
                    if (vszarfolyam.IsEnabled)
                    {
                        vszarfolyam.Devrovnev = kadat.devrovnev;
                        // A nonzero bankid on the record is used, otherwise defbankid.
                        vszarfolyam.Bank = (kadat.bankid ?? 0) != 0 ? kadat.bankid ?? 1 : defbankid;
                        vszarfolyam.ArfolyamTipus = kadat.devarf;
                        // Rate date is the later of the VAT date and the booking date, each
                        // defaulting to today.
                        vszarfolyam.Devdat = ((kadat.afadat ?? DateTime.Today) > (kadat.s05 ?? DateTime.Today) ? kadat.afadat ?? DateTime.Today : kadat.s05 ?? DateTime.Today);
                        // A zero or missing rate is fetched for bank, currency and date; devarf
                        // "V" takes devertk, "K" takes deverte, any other value devertv.
                        if ((kadat.arfolyam ?? 0) == 0 && kadat.devrovnev != "Biztosan Ft.-ban")
                        {
                            dbclient.GetAktualisArfolyam(dbclient.wkdc, vszarfolyam.Bank, kadat.devrovnev, vszarfolyam.Devdat, ref devarf);
                            kadat.arfolyam = (kadat.devarf == "V" ? devarf.devertk : (kadat.devarf == "K" ? devarf.deverte : devarf.devertv));
                        }
                        vszarfolyam.LastArfolyam = 0;
                        vszarfolyam.LastArfolyam = Convert.ToDouble(kadat.arfolyam ?? 0);
                    }
                    // Leaving the rate or the currency amount recomputes s60 as rate × amount:
                    // rate 400 and amount 12.5 give 5000, rounded with devkerekit.
                    if (sender == vszarfolyam || sender == vszdevertek)
                    {
                        if (kadat.devrovnev != "Biztosan Ft.-ban")
                        {
                            vszs60.Value = strproc.mker(vszarfolyam.LastArfolyam * vszdevertek.Value, devkerekit);
                        }
                    }
                    vszs55.tukor = null;
                    vszs55.tukor = afak.Where(x => x.ervkezd <= kadat.s05).ToList();
                    vszs55.IsEnabled = !string.IsNullOrEmpty(kadat.s30);
                    vszs65.IsEnabled = !string.IsNullOrEmpty(kadat.s30);
                    vszs70.IsEnabled = !string.IsNullOrEmpty(kadat.s30);
                    // Same gross-to-net split and net-to-gross rebuild as the cash/bank form, on
                    // the currency form's fields.
                    if (sender == vszs55)
                    {
                        vszs70.Mask = "D";
                        vszs70.Value = strproc.mker(vszs60.Value * (vszs55.LastAfa / (100 + vszs55.LastAfa)), 0);
                        vszs65.Value = vszs60.Value - vszs70.Value;
                        lastafatipid = vszs55.LastAfatipid;
                    }
                    // 70,65=>60,55
                    if ((sender == vszs60) && !string.IsNullOrEmpty(kadat.s30) && (State == kontirstate.koNorm || State == kontirstate.koKontIns))
                    {
                        vszs55.LastAfatipid = lastafatipid;
                        if (vszs60.Value == 0)
                        {
                            vszs70.Mask = "D";
                            vszs70.Value = strproc.mker(vszs65.Value * (vszs55.LastAfa / 100), 0);
                            vszs60.Value = vszs65.Value + vszs70.Value;
                        }
                    }
                }
            }
        }
        #endregion

        #region pbegyenlegszamol()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void pbegyenlegszamol()
        {
            if (Tools) return;
            using (new StackedCursorOverride(Cursors.Wait))
            {
                egyp.Dev = "Ft";
                // Both balances are requested in "Ft"; the display label shows egyp's currency.
                dbclient.PBEgyenlegszamol(egyp, (int)iid, pnov, pcsokk);

                egyb.Dev = "Ft";

                dbclient.PBEgyenlegszamol(egyb, (int)iid, bnov, bcsokk);
                pbegyenleg2display();
            }

        }
        #endregion

        #region pbegyenleg2display()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void pbegyenleg2display()
        {
            stT.Text = string.Format("{0:#,##0.00}", egyp.T);
            stK.Text = string.Format("{0:#,##0.00}", egyb.T);
            if (egyp.T < 0)
                stT.Foreground = System.Windows.Media.Brushes.Red;
            else
                stT.Foreground = System.Windows.Media.Brushes.Black;
            if (egyb.T < 0)
                stK.Foreground = System.Windows.Media.Brushes.Red;
            else
                stK.Foreground = System.Windows.Media.Brushes.Black;
            stHuf.Text = egyp.Dev;
        }
        #endregion

        #region dgitemssave_bind()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void dgitemssave_bind() 
        {
            konyvtip = Convert.ToInt16(cbkonyvtip.SelectedIndex + 21);
            // Setting ItemsSource raises SelectionChanged, which overwrites aktkulcs, so the key
            // is saved first and restored before reselecting.
            int _kulcs = aktkulcs;
            fiok = Convert.ToInt16(cbfiok.SelectedIndex + 1);
            // Tools mode loads rows through GetAllKontirsavbizonylathoz, normal mode through
            // GetAllKontirsavrbizonylathoz.
            if (!Tools)
                dgItemssave.ItemsSource = dbclient.GetAllKontirsavrbizonylathoz(konyvtip, fiok, iid);
            else
                dgItemssave.ItemsSource = dbclient.GetAllKontirsavbizonylathoz(konyvtip, fiok, iid);
            aktkulcs = _kulcs;
            dgitemssave_select(aktkulcs);
            kontirsavdisplay adat = dgItemssave.SelectedItem as kontirsavdisplay;
            // With no selectable row the controls are cleared with an empty record.
            if (adat != null) KontirsaveControlba(adat); else KontirsaveControlba(new kontirsavdisplay());
            pbegyenlegszamol();

        }
        #endregion

        #region dgitemssave_select()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void dgitemssave_select(int kulcs)
        {
            if ((dgItemssave.ItemsSource as List<kontirsavdisplay>).Count > 0)
            {
                if (kulcs != 0)
                {
                    kontirsavdisplay _dsp = (dgItemssave.ItemsSource as List<kontirsavdisplay>).Find(delegate(kontirsavdisplay dsp) { return dsp != null ? dsp.kulcs == kulcs : false; });
                    if (_dsp != null)
                    {
                        dgItemssave.SelectedItem = _dsp;
                        dgItemssave.UpdateLayout();
                        dgItemssave.ScrollIntoView(dgItemssave.SelectedItem);
                    }
                    else
                    {
                        dgItemssave.SelectedIndex = 0;
                        dgItemssave.UpdateLayout();
                        dgItemssave.ScrollIntoView(dgItemssave.SelectedItem);
                    }
                }
                else
                {
                    dgItemssave.SelectedIndex = 0;
                    dgItemssave.UpdateLayout();
                    dgItemssave.ScrollIntoView(dgItemssave.SelectedItem);
                }

            }

        }

        #endregion

        #region KontirsaveControlba()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void KontirsaveControlba(kontirsavdisplay adat)
        {
            // The import button shows only for a saved row (kulcs not 0) of type 21 or 22 while
            // browsing, when NemEUimport agrees; the kulcs test runs first, so an empty record
            // never reaches the cast of s05.
            btnimport.Visibility = prgvar.BooleanToVisibility(adat.kulcs != 0 && strproc.Eleme_e(konyvtip, 21, 22) && State == kontirstate.koNorm &&
                strproc.NemEUimport(adat.afagyujt, iid, ((DateTime)adat.s05).Year));
            switch (konyvtip)
            {
                case 21:
                case 22:
                case 25:
                    // An empty or DateTime.MinValue booking date is shown as today.
                    penztars05.datum.SelectedDate = adat.s05 == null || adat.s05 == DateTime.MinValue ? DateTime.Today : adat.s05;
                    penztars20.Text = adat.s20;
                    penztars25.Text = adat.s25 ?? string.Empty;
                    penztars27.Text = adat.s27 ?? string.Empty;
                    penztars30.Text = adat.s30 ?? string.Empty;
                    penztars35.Text = adat.s35 ?? string.Empty;
                    penztaragy.Text = adat.afagyujt ?? string.Empty;
                    penztarpbiz.Text = adat.pbiz ?? string.Empty;
                    penztars40.Text = adat.s40 ?? string.Empty;
                    penztars45.Text = adat.s45 ?? string.Empty;
                    penztars50.Text = adat.s50 ?? string.Empty;
                    penztarpartnerid.LastPartner = adat.partnerid ?? 0;
                    penztars60.Value = Convert.ToDouble(adat.s60);
                    penztars55.LastAfatipid = Convert.ToInt32(adat.afatipid);
                    penztars65.Value = Convert.ToDouble(adat.s65);
                    penztars70.Value = Convert.ToDouble(adat.s70);
                    // The VAT date is shown only when there is a VAT account, falling back to the
                    // last booking date; without one it is cleared.
                    if (!string.IsNullOrEmpty(adat.s30))
                        penztarafadat.datum.SelectedDate = Convert.ToDateTime(adat.afadat ?? penztarafadat.elozodat);
                    else
                        penztarafadat.datum.SelectedDate = null;
                    break;
                case 23:
                case 24:
                    vszs20.Text = adat.s20;
                    vszpartnerid.LastPartner = adat.partnerid ?? 0;
                    vszafadat.datum.SelectedDate = adat.afadat;
                    vszas85.datum.SelectedDate = adat.s85;
                    vszs35.Text = adat.s35 ?? string.Empty; ;
                    vszagy.Text = adat.afagyujt ?? string.Empty;
                    vszs25.Text = adat.s25 ?? string.Empty;
                    vszs30.Text = adat.s30 ?? string.Empty;
                    vszagy.Text = adat.afagyujt ?? string.Empty;
                    vszdevertek.Value = Convert.ToDouble(adat.devertek);
                    vszarfolyam.LastArfolyam = Convert.ToDouble(adat.arfolyam);
                    vszs60.Value = Convert.ToDouble(adat.s60);
                    vszs55.LastAfatipid = Convert.ToInt32(adat.afatipid);
                    vszs65.Value = Convert.ToDouble(adat.s65);
                    vszs70.Value = Convert.ToDouble(adat.s70);
                    // Selects the record's currency; an empty name selects the placeholder at
                    // index 0.
                    DevComboSelect(devrovnev.combo, adat.devrovnev);

                    vszs40.Text = adat.s40;
                    {
                        // Bank, rate type and rate date for the currency lookup: record bank or
                        // defbankid, and VAT date or today.
                        vszarfolyam.Bank = (adat.bankid ?? 0) != 0 ? adat.bankid ?? 1 : defbankid;
                        vszarfolyam.ArfolyamTipus = adat.devarf;
                        vszarfolyam.Devdat = adat.afadat ?? DateTime.Today;
                    }
                    break;
            }
        }
        #endregion

        #region KontirsaveControlbol()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void KontirsaveControlbol(kontirsavdisplay adat)
        {
            adat.partnerid = 0;
            adat.afatipid = 0;
            if (state == kontirstate.koKontModi)
            {
                // Key fields are taken from the stored row, while kruserid becomes the current
                // user.
                strproc.CloneObject(ureskontirsav, adat);
                adat.idoszak_azonosito = ureskontirsav.idoszak_azonosito;
                adat.konyvtip = ureskontirsav.konyvtip;
                adat.kruserid = prgvar.Aktuseradat.kruserid;
                adat.fiokkod = ureskontirsav.fiokkod;
                adat.valos = ureskontirsav.valos;
                adat.programkod = ureskontirsav.programkod;
                adat.sorazonosito = ureskontirsav.sorazonosito;
                adat.rogzdat =  ureskontirsav.rogzdat;
            }
            else
            {
                // A new record gets the current period, type and fiok, valos 1, a fresh recording
                // time, and 0 for programkod and sorazonosito when they are null.
                adat.idoszak_azonosito = iid;
                adat.konyvtip = konyvtip;
                adat.kruserid = prgvar.Aktuseradat.kruserid;
                adat.fiokkod = fiok;
                adat.valos = 1;
                adat.programkod = adat.programkod ?? 0;
                adat.sorazonosito = adat.sorazonosito ?? 0;
                adat.rogzdat =  DateTime.Now;
            }


            switch (konyvtip)
            {
                case 21:
                case 22:
                    adat.s05 = penztars05.datum.SelectedDate;
                    adat.s20 = penztars20.Text;
                    adat.s25 = penztars25.Text;
                    adat.s27 = penztars27.Text;
                    adat.s30 = penztars30.Text;
                    adat.s35 = penztars35.Text;
                    adat.s40 = penztars40.Text;
                    adat.afagyujt = penztaragy.Text;
                    adat.pbiz = penztarpbiz.Text;
                    adat.s45 = penztars45.Text;
                    // s50 is cut to at most 40 characters: a 55-character text keeps its first 40,
                    // a shorter one stays whole.
                    adat.s50 = penztars50.Text.Substring(0, Math.Min(penztars50.Text.Length, 40));
                    adat.partnerid = penztarpartnerid.LastPartner;
                    adat.afadat = penztarafadat.datum.SelectedDate;
                    adat.s60 = Convert.ToDecimal(penztars60.Value);
                    adat.s55 = Convert.ToDecimal(penztars55.LastAfa);
                    adat.afatipid = penztars55.LastAfatipid;
                    adat.s65 = Convert.ToDecimal(penztars65.Value);
                    adat.s70 = Convert.ToDecimal(penztars70.Value);
                    break;
                // Type 25 carries no VAT account and zero VAT values; s30 and afadat are not read
                // from the form.
                case 25:
                    adat.s05 = penztars05.datum.SelectedDate;
                    adat.s20 = penztars20.Text;
                    adat.s25 = penztars25.Text;
                    adat.s27 = penztars27.Text;
                    adat.s35 = penztars35.Text;
                    adat.s40 = penztars40.Text;
                    adat.pbiz = penztarpbiz.Text;
                    adat.s45 = penztars45.Text;
                    adat.s50 = penztars50.Text.Substring(0, Math.Min(penztars50.Text.Length, 40));
                    adat.partnerid = penztarpartnerid.LastPartner;
                    adat.s60 = Convert.ToDecimal(penztars60.Value);
                    adat.s55 = 0;
                    adat.afatipid = 0;
                    adat.s65 = 0;
                    adat.s70 = 0;
                    break;
                case 23:
                case 24:
                    adat.s20 = vszs20.Text;
                    adat.s25 = vszs25.Text;
                    adat.s30 = vszs30.Text;
                    adat.afagyujt = vszagy.Text;
                    adat.partnerid = vszpartnerid.LastPartner;
                    adat.devertek = Convert.ToDecimal(vszdevertek.Value);
                    adat.arfolyam = Convert.ToDecimal(vszarfolyam.LastArfolyam);
                    adat.bankid = vszarfolyam.Bank;
                    adat.devarf = vszarfolyam.ArfolyamTipus;
                    adat.devrovnev = devrovnev.combo.Text;
                    // On the currency form the booking date is the VAT date, or today when it is
                    // empty.
                    adat.s05 = vszafadat.datum.SelectedDate ?? DateTime.Today;
                    adat.s35 = vszs35.Text ?? string.Empty;
                    adat.afadat = vszafadat.datum.SelectedDate;
                    adat.s85 = vszas85.datum.SelectedDate;
                    adat.s40 = vszs40.Text;
                    // With the placeholder currency, amount and rate are stored as 0, the rate
                    // type as empty and bankid as 0, whatever the fields held.
                    if (adat.devrovnev != "Biztosan Ft.-ban")
                    {
                        adat.devertek = Convert.ToDecimal(vszdevertek.Value);
                        adat.arfolyam = Convert.ToDecimal(vszarfolyam.LastArfolyam);
                        adat.devarf = vszarfolyam.ArfolyamTipus;
                        adat.bankid = vszarfolyam.Bank;
                    }
                    else
                    {
                        adat.devertek = Convert.ToDecimal( 0 );
                        adat.arfolyam = Convert.ToDecimal(0);
                        adat.devarf = string.Empty;
                        adat.bankid = 0;
                    }
                    adat.s60 = Convert.ToDecimal(vszs60.Value);
                    adat.s55 = Convert.ToDecimal(vszs55.LastAfa);
                    adat.afatipid = vszs55.LastAfatipid;
                    adat.s65 = Convert.ToDecimal(vszs65.Value);
                    adat.s70 = Convert.ToDecimal(vszs70.Value);
                    break;
            }
        }
        #endregion

        #region DevComboSelect()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DevComboSelect(ComboBox c, string dnev)
        {
            if (!string.IsNullOrEmpty(dnev))
            {
                foreach (devizatip _d in c.ItemsSource as List<devizatip>)
                {
                    if (_d.devrovnev == dnev) c.SelectedItem = _d;
                }
            }
            else
            {
                c.SelectedIndex = 0;
            }
        }
        #endregion

        #region dgItemssave_SelectionChanged()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void dgItemssave_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            kontirsavdisplay adat = dgItemssave.SelectedItem as kontirsavdisplay;
            if (adat == null) { aktkulcs = 0; stE.Text = string.Format("{0:#,##0.00}", 0); }
            else
            {
                aktkulcs = adat.kulcs;

                // The document balance is computed into egyb, the same object the second main
                // balance uses.
                dbclient.PBEgyenlegszamol_bizonylat(egyb, iid, adat.s35);
                stE.Text = string.Format("{0:#,##0.00}", egyb.T);
            }
            KontirsaveControlba(adat ?? new kontirsavdisplay());
        }
        #endregion

        #region btnfelbont_Click()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnfelbont_Click(object sender, RoutedEventArgs e)
        {
            if (!(strproc.Eleme_e(konyvtip, 21, 22))) return;
            
            kontirsavdisplay adat = dgItemssave.SelectedItem as kontirsavdisplay;
            if (adat == null) return;
            Felbontasindit(false, adat);
        }
        #endregion

        #region Felbontasindit()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Felbontasindit(bool rogzit, kontirsavdisplay kadat)
        {
            felbontas felbtelep = new felbontas();
            felbtelep.Owner = this;
            felbtelep.tools = Tools;
            felbtelep.kvkell = strproc.FindBooleanParam(Hpparam, "KVKH", false);
            felbtelep.khkell = strproc.FindBooleanParam(Hpparam, "TARTKOV", false);
            felbtelep.mkell = strproc.FindBooleanParam(Hpparam, "MEGTAKA", false);
            felbtelep.kulcs = kadat.kulcs;
            felbtelep.rogzit = rogzit;
            switch (kadat.konyvtip)
            {
                case 21:
                case 22:
                    // With felbontasnetto and a VAT account the limit is the net s65, otherwise
                    // the gross s60: gross 12700, net 10000 and VAT account set give 10000. For
                    // other types maxertek is not assigned here.
                    if (felbontasnetto && !string.IsNullOrEmpty(kadat.s30)) felbtelep.maxertek = Convert.ToDouble(kadat.s65);
                    if (felbontasnetto && string.IsNullOrEmpty(kadat.s30)) felbtelep.maxertek = Convert.ToDouble(kadat.s60);
                    if (!felbontasnetto) felbtelep.maxertek = Convert.ToDouble(kadat.s60);
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    if (felbontasnetto && !string.IsNullOrEmpty(kadat.s30)) felbtelep.maxertek = Convert.ToDouble(kadat.s65);
                    if (felbontasnetto && string.IsNullOrEmpty(kadat.s30)) felbtelep.maxertek = Convert.ToDouble(kadat.s60);
                    if (!felbontasnetto) felbtelep.maxertek = Convert.ToDouble(kadat.s60);
                    break;
            }
            felbtelep.ShowDialog();
        }
        #endregion

        #region btncheck1_Click()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btncheck1_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay kadat = dgItemssave.SelectedItem as kontirsavdisplay;
            if (kadat == null) return;
            string err = string.Empty;
            bool eredmeny = dbclient.EgySorCheck(kadat, ref err);
            string err2 = string.Empty;
            bool eredmeny2 = FelbontasokCheck(kadat, out err2);
            if (!eredmeny2)
            {
                err += err2;
                eredmeny = false;
            }

            if (!eredmeny)
            {
                errorPopup errp = new errorPopup(err, "Javításra szorul...");
                errp.ShowDialog();
            }
            else
            {
                MessageBox.Show("The data is checked");
            }
        }
        #endregion

        #region Osszescheck()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool Osszescheck(out string errsum)
        {
            bool eredmeny = false;
            errsum = string.Empty;
            List<kontirsavdisplay> kavd = new List<kontirsavdisplay>();
            if (!Tools) kavd = dbclient.GetAllKontirsavrbizonylathoz(konyvtip, fiok, iid);
            else kavd = dbclient.GetAllKontirsavbizonylathoz(konyvtip, fiok, iid);
            string err = string.Empty;
            string err1 = string.Empty;
            foreach (kontirsavdisplay _kavd in kavd)
            {
                err1 = string.Empty;
                bool eredmeny2 = dbclient.EgySorCheck(_kavd, ref err1);
                if (!eredmeny2)
                {
                    // A row that fails EgySorCheck is headed by its srsz so errors from many rows
                    // can be told apart.
                    err += "S.sorszám: " + _kavd.srsz.ToString() + ";" + System.Environment.NewLine;
                    err += err1;
                }
                string err2 = string.Empty;
                bool eredmeny3 = FelbontasokCheck(_kavd, out err2);
                if (!eredmeny3)
                {
                    err += err2;
                }
            }
            if (!string.IsNullOrEmpty(err))
            {
                errsum += err + System.Environment.NewLine;
                // True here means errors were found; both callers open the error popup on true.
                eredmeny = true;
            }
            return eredmeny;
        }
        #endregion

        #region btcheck3_Click()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btcheck3_Click(object sender, RoutedEventArgs e)
        {
            string err;
            bool eredmeny = Osszescheck(out err);

            if (eredmeny)
            {
                errorPopup errp = new errorPopup(err, "Javításra szorul...");
                errp.ShowDialog();
            }
            else
            {
                MessageBox.Show("The data is checked");
            }
        }
        #endregion

        #region btcheck2_Click()
        /// <summary>
        /// The document of the selected row: its rows in the journal and in the recorder, and its
        /// balance from the recorder, in the row's currency (the button is not shown in tools mode).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btcheck2_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay kadat = dgItemssave.SelectedItem as kontirsavdisplay;
            if (kadat == null) return;
            // A row without a currency is shown in "HUF".
            rogzitettegyenleg.Dev = string.IsNullOrEmpty(kadat.devrovnev) ? "HUF" : kadat.devrovnev;
            dbclient.RogzitettEgyenlegszamol_rogzitobol(rogzitettegyenleg, konyvtip, kadat.bizonylatid);
            string szoveg = string.Empty;
            // One line per row of the document: type and status text, both accounts, gross and
            // currency.
            foreach (kontirsavdisplay sor in dbclient.GetAllKontirsavpluszkontirsavrbizonylathoz(kadat.bizonylatid))
                szoveg += string.Format("{0}  {1}  {2} / {3}  {4:#,##0.00} {5}", sor.konyvtipdispl, sor.veglegesdispl, sor.s25, sor.s27, sor.brutto, sor.devrovnev) + System.Environment.NewLine;
            szoveg += string.Format("Egyenleg: T {0:#,##0.00}  K {1:#,##0.00}", rogzitettegyenleg.T, rogzitettegyenleg.K);
            MessageBox.Show(szoveg, "Bizonylat");
        }
        #endregion

        #region FelbontasokCheck()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool FelbontasokCheck(kontirsavdisplay kadat, out string err)
        {
            bool eredmeny = true;
            err = string.Empty;
            List<felbontasdisplay> feld = dbclient.GetAllFelbontas(kadat.kulcs, Tools);
            string ered = "S.sorszám: " + kadat.srsz.ToString() + "; Felbontások nem azono simek;" + System.Environment.NewLine;
            string err1 = string.Empty;
            string errosszes = string.Empty;
            foreach (felbontasdisplay _feld in feld)
            {
                bool eredmeny2 = dbclient.EgySorFelbontasaCheck(kadat, _feld, ref err1, Tools);
                if (!eredmeny2)
                {
                    eredmeny = false;
                    errosszes += err1;
                }
                // Cleared after each split so a message is added only for the split that produced
                // it.
                err1 = string.Empty;
            }
            if (!eredmeny) { err = ered + errosszes; }
            return eredmeny;
        }
        #endregion

        #region btnujkont_Click()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnujkont_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay kadat = new kontirsavdisplay();
            // State is set before the controls are filled so Statechanged has unlocked the fields.
            State = kontirstate.koKontIns;
            switch (konyvtip)
            {
                case 21:
                case 22:
                case 25:
                    akkpenztar.Text = string.Empty;
                    // The new cash/bank row starts from the last booking date, the currency row
                    // from the last VAT and s85 dates.
                    kadat.s05 = penztars05.elozodat;
                    KontirsaveControlba(kadat);
                    strproc.FocusKeres(gridpenztar);
                    break;
                case 23:
                case 24:
                    kadat.afadat = vszafadat.elozodat;
                    kadat.s85 = vszas85.elozodat;
                    KontirsaveControlba(kadat);
                    strproc.FocusKeres(gridvsz);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region btCancel_Click()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            int _kulcs = aktkulcs;
            if (State == kontirstate.koKontModi) _kulcs = ureskontirsav.kulcs;
            State = kontirstate.koNorm;
            aktkulcs = _kulcs;
            // The partner controls are given the full partner list again.
            penztarpartnerid.tukor = partnerek;
            vszpartnerid.tukor = partnerek;
            dgitemssave_bind();
        }
        #endregion

        #region btOk_Click()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay kadat = new kontirsavdisplay();
            KontirsaveControlbol(kadat);

            // The state is captured before any later code changes State.
            kontirstate _kontirstate = state;

            // A modification keeps the key of the row it started from.
            if (State == kontirstate.koKontModi)
            {
                kadat.kulcs = modikulcs;
                modikulcs = 0;
            }
            #region konyveles napjanak ellenorzese
            if (strproc.Eleme_e(konyvtip, 21, 22) && !string.IsNullOrEmpty(kadat.s40))
            {
                kontirsav _k = dbclient.Egykontirsavkiolvas(dbclient.wkdc, kadat.partnerid ?? 0, kadat.s40);
                if (_k != null && _k.konyvtip == 23)
                {
                    // The warning shows when the referenced row's s05 plus napok days is before
                    // this row's s05: with napok 30, s05 on the 1st and this row 35 days later,
                    // the limit passes and the user is asked. Cancel focuses the VAT account field
                    // and leaves the form in edit state.
                    if (((_k.s05 ?? DateTime.MinValue).AddDays(napok) < (kadat.s05 ?? DateTime.MinValue))
                        && MessageBoxResult.Cancel == MessageBox.Show("Szállítói bankszámlaszámok - "
                        + napok.ToString() + " napot meghaladó késési figyelmeztetés" + System.Environment.NewLine
                        + "Biztosan ezt a bizonylatot szeretné könyvelni?", "Megerősítés", MessageBoxButton.OKCancel))
                    {
                        penztars30._textbox.Focus();
                        return;
                    }


                }
            }
            #endregion
            string err = string.Empty;
            // Only insert and modify states are checked here; in other states the row goes
            // straight to KonyvelEgysortKontirsavba with that state.
            if (_kontirstate == kontirstate.koKontIns || _kontirstate == kontirstate.koKontModi)
            {
                if (!dbclient.EgySorCheck(kadat, ref err))
                {
                    errorPopup errp = new errorPopup(err, "Javításra szorul...");
                    errp.ShowDialog();
                    return;
                }
            }
            string err2 = string.Empty;
            bool eredmeny = dbclient.KonyvelEgysortKontirsavba(_kontirstate, kadat, ref err2, Tools);
            if (eredmeny)
            {
                // kadat.kulcs is read after the save call, which is the key the grid then selects.
                aktkulcs = kadat.kulcs;
                #region ha EU vam-tarifaszamos a bizonylat
                if (!Tools && State == kontirstate.koNorm || State == kontirstate.koKontIns)
                {
                    EUFAVamtarrifa(kadat);
                }
                #endregion
                // The split dialog opens in save mode only when the split checkbox is ticked,
                // outside Tools, for types 21 and 22.
                if (!Tools && felbontaskell && (felbontast.IsChecked ?? false) && strproc.Eleme_e(konyvtip, 21, 22))
                    Felbontasindit(true, kadat);
                // After an insert the grid is refreshed and a new empty entry starts at once;
                // after a modification the form returns to browsing on the saved row.
                if (State == kontirstate.koNorm || State == kontirstate.koKontIns)
                {
                    dgitemssave_bind();
                    dgitemssave_select(kadat.kulcs);
                    btnujkont_Click(btnujkont, null);
                }
                else
                {
                    State = kontirstate.koNorm;
                    dgitemssave_bind();
                    dgitemssave_select(kadat.kulcs);
                }
            }
            else
            {
                MessageBox.Show("A rögzítés és/vagy ellenőrzés során fellépő hiba:" + System.Environment.NewLine + err2, "Hiba");
            }
        }
        #endregion

        #region btnkontmodi_Click()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnkontmodi_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay kadat = dgItemssave.SelectedItem as kontirsavdisplay;
            if (kadat == null) return;
            // The copy is taken before State changes, because KontirsaveControlbol reads
            // ureskontirsav in koKontModi.
            strproc.CloneObject(kadat, ureskontirsav);
            State = kontirstate.koKontModi;
            KontirsaveControlba(kadat);
            modikulcs = kadat.kulcs;
            switch (konyvtip)
            {
                case 21:
                case 22:
                case 25:
                    strproc.FocusKeres(gridpenztar);
                    break;
                case 23:
                case 24:
                    strproc.FocusKeres(gridvsz);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region btndel1_Click()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btndel1_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay kadat = dgItemssave.SelectedItem as kontirsavdisplay;
            if (kadat == null) return;
            if (System.Windows.MessageBox.Show("Biztosan végleg törli a bizonylatot?"
                , "Figyelem", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                string err = string.Empty;
                // btndel1 gives 0, btndel2 1, btndel3 2, and any other sender 3.
                short _kiti = (sender == btndel1 ? (short)0 : (sender == btndel2 ? (short)1 : (sender == btndel3 ? (short)2 : (short)3)));
                if (dbclient.KontirsavrTorol(kadat, _kiti, out err))
                {
                    // After deletion the key is cleared, so the rebound grid selects its first
                    // row.
                    aktkulcs = 0;
                    dgitemssave_bind();
                    dgitemssave_select(aktkulcs);
                }
                else
                {
                    System.Windows.MessageBox.Show("A törlés során fellépő hiba:" + System.Environment.NewLine + err, "Hiba");
                }
            }
        }
        #endregion

        #region btnlist_Click()
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnlist_Click(object sender, RoutedEventArgs e)
        {
            Listaparams _laparam = new Listaparams();

            _laparam.kvkell = strproc.FindBooleanParam(Hpparam, "KVKH", false);
            _laparam.khkell = strproc.FindBooleanParam(Hpparam, "TARTKOV", false);
            _laparam.mkell = strproc.FindBooleanParam(Hpparam, "MEGTAKA", false);
            _laparam.fokonyviszamtol = string.Empty;
            _laparam.idoszak_azonosito = iid;
            _laparam.devpenztare = false;
            _laparam.devbanke = false;
            if (dbclient.Fioklista(konyvtip, fiok, 0, ref _laparam))
            {
                prgvar.PdfView(_laparam.pdffilename, false);
            }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnfinis_Click(object sender, RoutedEventArgs e)
        {
            string err;
            bool eredmeny = Osszescheck(out err);

            if (eredmeny)
            {
                errorPopup errp = new errorPopup(err, "Javításra szorul...");
                errp.ShowDialog();
            }
            else
            {
                veglegesitdialog vegdlg = new veglegesitdialog();
                vegdlg.Owner = this;
                vegdlg.o = dbclient.Ellenorzovegosszeg(konyvtip, fiok);
                vegdlg.ShowDialog();
                if (vegdlg.DialogResult ?? false)
                {
                    Listaparams _laparam = new Listaparams();
                    bool _allow = false;
                    _laparam.kvkell = strproc.FindBooleanParam(Hpparam, "KVKH", false);
                    _laparam.khkell = strproc.FindBooleanParam(Hpparam, "TARTKOV", false);
                    _laparam.mkell = strproc.FindBooleanParam(Hpparam, "MEGTAKA", false);
                    _laparam.fokonyviszamtol = string.Empty;
                    _laparam.idoszak_azonosito = iid;
                    _laparam.devpenztare = false;
                    _laparam.devbanke = false;

                    // The listing is created before veglegesitfiok runs, so _laparam.pdffilename
                    // is set by then.
                    if (dbclient.Fioklista(konyvtip, fiok, 1, ref _laparam))
                    {
                        _allow = true;
                    }
                    bool _nyomtat = _allow && (vegdlg.listakell.IsChecked ?? false);

                    string err2 = string.Empty;
                    bool eredmeny2 = dbclient.veglegesitfiok(konyvtip, fiok, out err2);
                    if (!eredmeny2)
                    {
                        errorPopup errp = new errorPopup(err2, "Javításra szorul...");
                        errp.ShowDialog();

                    }
                    else
                    {
                        // On success the grid is reloaded from the first row.
                        aktkulcs = 0;
                        dgitemssave_bind();
                        MessageBox.Show("The bookkeeping is complete");
                        if (_nyomtat) prgvar.PdfView(_laparam.pdffilename, false);
                    }
                }
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btndelnaplo_Click(object sender, RoutedEventArgs e)
        {
            delnaplo dn = new delnaplo();
            dn.Owner = this;
            dn.ShowDialog();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btndeltools_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay kadat = dgItemssave.SelectedItem as kontirsavdisplay;
            if (kadat == null) return;
            strproc.CloneObject(kadat, ureskontirsav);
            string err = string.Empty;

            if (dbclient.KontirsavModosithato(kadat, Tools, ref err))
            {
                if (System.Windows.MessageBox.Show("Biztosan végleg törli a bizonylatot?"
                    , "Figyelem", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    if (dbclient.KontirsavTorol(kadat, ref err))
                    {
                        aktkulcs = 0;
                        dgitemssave_bind();
                        dgitemssave_select(aktkulcs);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("A törlés során fellépő hiba:" + System.Environment.NewLine + err, "Hiba");
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show(err);
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnkereso_Click(object sender, RoutedEventArgs e)
        {
            LayoutRoot.Visibility = Visibility.Collapsed;
            reszleteskeres.Visibility = Visibility.Visible;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnvisszaakonyveleshez_Click(object sender, RoutedEventArgs e)
        {
            LayoutRoot.Visibility = Visibility.Visible;
            reszleteskeres.Visibility = Visibility.Collapsed;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnvszur_Click(object sender, RoutedEventArgs e)
        {
            string szures = string.Empty;
            szures += "Select s05, s20, konyvtip, k.idoszak_azonosito, srsz, s35, s25, s27, s30, p.pnev as pnev, s50, s60 from kontir k left join ido i on i.idoszak_azonosito = k.idoszak_azonosito left join partnerek p on p.partnerid = k.partnerid Where " + System.Environment.NewLine;
            szures += "k.programkod = 0" + System.Environment.NewLine;
            szures += "and k.valos = 1" + System.Environment.NewLine;
            szures += "and sorazonosito = 0" + System.Environment.NewLine;
            if (konyvtipkell.IsChecked ?? false)
            {
                string s09 = string.Empty;
                // Ticked boxes become a type list; ticking the first and third gives "21,23," and
                // the trailing comma is cut to "21,23". With none ticked no condition is added.
                if (konyvtip1.IsChecked ?? false) s09 += "21,";
                if (konyvtip2.IsChecked ?? false) s09 += "22,";
                if (konyvtip3.IsChecked ?? false) s09 += "23,";
                if (konyvtip4.IsChecked ?? false) s09 += "24,";
                if (konyvtip5.IsChecked ?? false) s09 += "25,";
                if (s09.Length > 0) s09 = s09.Substring(0, s09.Length - 1);
                if (!string.IsNullOrEmpty(s09)) szures += "and konyvtip in (" + s09 + ")" + System.Environment.NewLine;
            }
            if (s05kell.IsChecked ?? false)
            {
                // Dates are written as yyyyMMdd literals; an empty picker counts as today.
                szures += "and s05 >= '" + (s05from.SelectedDate ?? DateTime.Today).ToString("yyyyMMdd") + "'";
                szures += " and s05 <= '" + (s05to.SelectedDate ?? DateTime.Today).ToString("yyyyMMdd") + "'";
                szures += System.Environment.NewLine;
            }
            if ((s35kell.IsChecked ?? false) && !string.IsNullOrEmpty(s35szur.Text))
            {
                // Text filters are contains matches with single quotes doubled inside the literal;
                // an empty text adds no condition.
                szures += "and s35 like '%" + s35szur.Text.Replace("'", "''") + "%'" + System.Environment.NewLine;
            }
            if ((s40kell.IsChecked ?? false) && !string.IsNullOrEmpty(s40szur.Text))
            {
                szures += "and s40 like '%" + s40szur.Text.Replace("'", "''") + "%'" + System.Environment.NewLine;
            }
            if ((s25kell.IsChecked ?? false) && !string.IsNullOrEmpty(s25szur.Text))
            {
                szures += "and s25 like '%" + s25szur.Text.Replace("'", "''") + "%'" + System.Environment.NewLine;
            }
            if ((s27kell.IsChecked ?? false) && !string.IsNullOrEmpty(s27szur.Text))
            {
                szures += "and s27 like '%" + s27szur.Text.Replace("'", "''") + "%'" + System.Environment.NewLine;
            }
            if ((s30kell.IsChecked ?? false) && !string.IsNullOrEmpty(s30szur.Text))
            {
                szures += "and s30 like '%" + s30szur.Text.Replace("'", "''") + "%'" + System.Environment.NewLine;
            }
            if ((pnevkell.IsChecked ?? false) && !string.IsNullOrEmpty(pnevszur.Text))
            {
                szures += "and p.pnev like '%" + pnevszur.Text.Replace("'", "''") + "%'" + System.Environment.NewLine;
            }
            if (s60kell.IsChecked ?? false)
            {
                // Numbers use invariant culture so the decimal separator is a dot whatever the
                // user's locale; the currency filter compares arfolyam × devertek.
                szures += "and s60 >= " + nums60.Value.ToString(CultureInfo.InvariantCulture) + " and s60 <= " + nums60ig.Value.ToString(CultureInfo.InvariantCulture) + System.Environment.NewLine;
            }
            if (devbruttokell.IsChecked ?? false)
            {
                szures += "and arfolyam * devertek >= " + numdevbrutto.Value.ToString(CultureInfo.InvariantCulture) + " and arfolyam * devertek <= " + numdevbruttoig.Value.ToString(CultureInfo.InvariantCulture) + System.Environment.NewLine;
            }
            using (new StackedCursorOverride(Cursors.Wait))
            {
                dgItemskeres.ItemsSource = dbclient.Reszleteskeres(szures);
            }
            // The first hit is selected so the jump and split buttons have a row.
            if ((dgItemskeres.ItemsSource as List<kontirsavdisplay>).Count > 0)
            {
                dgItemskeres.SelectedIndex = 0;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnkonyveleshezugrik_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay _
                = dgItemskeres.SelectedItem as kontirsavdisplay;
            if (_ == null) return;
            // Both combo handlers are detached so the index changes below do not each trigger a
            // rebind.
            cbkonyvtip.SelectionChanged -= new SelectionChangedEventHandler(cbkonyvtip_SelectionChanged);
            cbfiok.SelectionChanged -= new SelectionChangedEventHandler(cbkonyvtip_SelectionChanged);
            // For a hit from another period, the period combo is switched with its own handler
            // detached, and the lists are reloaded directly.
            if (_.idoszak_azonosito != iid)
            {
                foreach (idoszakwidthparams _ms in comboBoxidoszak.ItemsSource as List<idoszakwidthparams>)
                {
                    if (_ms.idoszak_azonosito == _.idoszak_azonosito)
                    {
                        comboBoxidoszak.SelectionChanged -= new SelectionChangedEventHandler(comboBoxidoszak_SelectionChanged);
                        comboBoxidoszak.SelectedItem = _ms;
                        iid = _ms.idoszak_azonosito;
                        Torzsekfeltolt();
                        comboBoxidoszak.SelectionChanged += new SelectionChangedEventHandler(comboBoxidoszak_SelectionChanged);
                    }
                }
            }
            // Type code 23 gives index 2, fiok 1 gives index 0.
            cbkonyvtip.SelectedIndex = (_.konyvtip ?? 1) - 21;
            cbfiok.SelectedIndex = (_.fiokkod ?? 1) - 1;
            // fiok is set before the handler call because that handler restores cbfiok from fiok -
            // 1 and reattaches cbfiok's handler.
            fiok = Convert.ToInt16(_.fiokkod ?? 1);
            cbkonyvtip_SelectionChanged(cbkonyvtip, null);
            // FiokValtozik inside the call above reset aktkulcs and bound from the first row, so
            // the key is set and the grid bound once more to land on the hit.
            aktkulcs = _.kulcs;
            dgitemssave_bind();
            dgitemssave_select(aktkulcs);
            cbkonyvtip.SelectionChanged += new SelectionChangedEventHandler(cbkonyvtip_SelectionChanged);
            btnvisszaakonyveleshez_Click(btnvisszaakonyveleshez, null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnfelbontkeres_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay kadat = dgItemskeres.SelectedItem as kontirsavdisplay;
            if (kadat == null) return;
            Felbontasindit(false, kadat);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EUFAVamtarrifa(kontirsavdisplay kadat)
        {
            if (strproc.Eleme_e(konyvtip, 21, 22) && strproc.NemEUimport(kadat.afagyujt, iid, ((DateTime)kadat.s05).Year))
            {
                Vamtarifaujmodi(kadat);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Vamtarifaujmodi(kontirsavdisplay kadat)
        {
            vpop vamp = new vpop();
            vamp.txtTitle.Text = "Határozat készítés";
            vamp.Owner = Application.Current.MainWindow;
            vamp.adat = dbclient.GetVamhatarozatrogzitobol(kadat.kulcs, Tools);
            // With no stored ruling (kulcs 0), both tax amounts start from the row's gross s60 and
            // both dates from its s05.
            if (vamp.adat.kulcs == 0)
            {
                vamp.adat.fizetendo_ado = kadat.s60;
                vamp.adat.fizetett_ado = kadat.s60;
                vamp.adat.hatarozat_datum = kadat.s05;
                vamp.adat.megfiz_dat = kadat.s05;
            }
            vamp.ShowDialog();
            if (vamp.DialogResult != null && (bool)vamp.DialogResult)
            {
                apeh_ias _ias = new apeh_ias();
                _ias.bef_bizszam = vamp.bef_bizszam.Text;
                _ias.fizetendo_ado = Convert.ToDecimal(vamp.fizetendo_ado.Value);
                _ias.fizetett_ado = Convert.ToDecimal(vamp.fizetett_ado.Value);
                _ias.hatarozat_datum = vamp.hatarozat_datum.SelectedDate;
                _ias.hatarozat_szam = vamp.hatarozat_szam.Text;
                _ias.kulcs = kadat.kulcs;
                _ias.megfiz_dat = vamp.megfiz_dat.SelectedDate;
                string _err = string.Empty;
                bool eredm = dbclient.VamhatarozatrInsertModiRogzito(_ias, ref _err, Tools);
                if (!eredm)
                {
                    System.Windows.MessageBox.Show("A rögzítés során fellépő hiba:" + System.Environment.NewLine + _err, "Hiba");
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnimport_Click(object sender, RoutedEventArgs e)
        {
            kontirsavdisplay kadat = dgItemssave.SelectedItem as kontirsavdisplay;
            if (kadat == null) return;
            if (strproc.Eleme_e(konyvtip, 21, 22) && strproc.NemEUimport(kadat.afagyujt, iid, ((DateTime)kadat.s05).Year))
            {
                Vamtarifaujmodi(kadat);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Valaszttolt(bool penztartallit, List<penztarbankvalaszt> valaszt)
        {
            string novek = string.Empty;
            string csokkentek = string.Empty;
            if (penztartallit)
            {
                novek = strproc.FindStringParam(Hpparam, "PENZTERNOVBANK", "");
                csokkentek = strproc.FindStringParam(Hpparam, "PENZTERCSOKKBANK", "");
            }
            else
            {
                novek = strproc.FindStringParam(Hpparam, "BANKNYOVBANK", "");
                csokkentek = strproc.FindStringParam(Hpparam, "BANKCSOKKBANK", "");
            }
            // Empty entries are dropped, so "A,,B," gives two items.
            List<string> _list1 = novek.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            List<string> _list2 = csokkentek.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            // There are as many rows as the longer list: increases "A,B,C" and decreases "X" give
            // rows (A, X), (B, none) and (C, none), with the flags set only where an account
            // exists.
            int cnt = Math.Max(_list1.Count(), _list2.Count());
            for (int i = 0; i < cnt; i++)
            {
                penztarbankvalaszt _val = new penztarbankvalaszt();
                if (i < _list1.Count())
                {
                    _val.onov = _list1[i];
                    _val.novjel = true;
                }
                if (i < _list2.Count())
                {
                    _val.ocsokk = _list2[i];
                    _val.csokkjel = true;
                }
                valaszt.Add(_val);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btpe_Click(object sender, RoutedEventArgs e)
        {
            popup1.PlacementTarget = sender as UIElement;
            popup1.IsOpen = !popup1.IsOpen;
            penztartallit = sender == btpe;
            // The first click fills both lists together.
            if (valasztp.Count() == 0)
            {
                Valaszttolt(true, valasztp);
                Valaszttolt(false, valasztb);
            }
            cdatagrid.ItemsSource = penztartallit ? valasztp : valasztb;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnPopupK_Click(object sender, RoutedEventArgs e)
        {
            popup1.IsOpen = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            string _partner = (sender as CheckBox).Tag.ToString();
            if (penztartallit) {
                foreach (penztarbankvalaszt _val in valasztp) { if (_val.onov == _partner) _val.novjel = Convert.ToBoolean((sender as CheckBox).IsChecked); }
                pnov = string.Empty;
                foreach (penztarbankvalaszt _val in valasztp) { if (_val.novjel) pnov += _val.onov + ","; }
            }
            else
            {
                foreach (penztarbankvalaszt _val in valasztb) { if (_val.onov == _partner) _val.novjel = Convert.ToBoolean((sender as CheckBox).IsChecked); }
                bnov = string.Empty;
                foreach (penztarbankvalaszt _val in valasztb) { if (_val.novjel) bnov += _val.onov + ","; }
            }
            pbegyenlegszamol();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            string _partner = (sender as CheckBox).Tag.ToString();
            if (penztartallit) {
                foreach (penztarbankvalaszt _val in valasztp) { if (_val.ocsokk == _partner) _val.csokkjel = Convert.ToBoolean((sender as CheckBox).IsChecked); }
                pcsokk = string.Empty;
                foreach (penztarbankvalaszt _val in valasztp) { if (_val.csokkjel) pcsokk += _val.ocsokk + ","; }
            }
            else
            {
                foreach (penztarbankvalaszt _val in valasztb) { if (_val.ocsokk == _partner) _val.csokkjel = Convert.ToBoolean((sender as CheckBox).IsChecked); }
                bcsokk = string.Empty;
                foreach (penztarbankvalaszt _val in valasztb) { if (_val.csokkjel) bcsokk += _val.ocsokk + ","; }
            }
            pbegyenlegszamol();
        }
    }
}
