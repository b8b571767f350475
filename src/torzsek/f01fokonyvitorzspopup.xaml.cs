/*
 * A dialog edits one szamlatukornaplo record and saves it through naplodataprovider. If the caller
 * set f01 before showing it, the Loaded handler reads that record for idoszak_id and fills the
 * controls; otherwise the form stays blank. The OK and Cancel buttons share one click handler. On
 * OK it checks the required fields and, when cb_afalehete is ticked, checks the record named in
 * tb_afafokszam. It then builds a new record from the controls and passes it to SzamlatukorMuv
 * together with newormodi. The caller must set idoszak_id, newormodi and f01 before the window
 * loads, and can read f01 back after a successful save.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace naplodotnet.torzsek
{
    public partial class fokonyvitorzspopup : Window
    {
        /// <summary>
        /// Period id sent with every read and save. It is also copied into idoszak_azonosito of the
        /// saved record.
        /// </summary>
        public Int16 idoszak_id;
        /// <summary>
        /// Passed unchanged as the second argument of SzamlatukorMuv. This class never reads or
        /// changes it.
        /// </summary>
        public Int16 newormodi;
        /// <summary>
        /// Key of the record to load when non-empty. After a successful save it holds the saved
        /// fokszam.
        /// </summary>
        public String f01;
        public szamlatukornaplo adat;
        private naplodataprovider dbclient;

        public fokonyvitorzspopup()
        {
            InitializeComponent();
            idoszak_id = 0;
            newormodi = 0;
            f01 = String.Empty;
            adat = new szamlatukornaplo();
            dbclient = new naplodataprovider();
            Loaded += new RoutedEventHandler(fokonyvitorzspopup_Loaded);
        }

        private void fokonyvitorzspopup_Loaded(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(f01))
            {
                // Replaces the default adat with the stored record for this period and key.
                adat = this.dbclient.EgySzamlatukoradatKiolvas(null, idoszak_id, f01);
                tb_fokszam.Text = adat.fokszam;
                // konyvelheto counts as checked for any nonzero value, while afalehete and
                // afaoszlop below count only when they equal 1.
                cb_konyvelheto.IsChecked = 0 != adat.konyvelheto;
                tb_oszlopnev.Text = adat.oszlopnev;
                tb_idegen.Text = adat.idegen;
                // tartorkov 0 selects radioButton1 and 1 selects radioButton2. Any other value
                // leaves both unchecked, and saving would then store 1.
                radioButton1.IsChecked = 0 == adat.tartorkov;
                radioButton2.IsChecked = 1 == adat.tartorkov;
                cb_afalehete.IsChecked = 1 == adat.afalehete;
                tb_afafokszam.Text = adat.afafokszam;
                cb_afaoszlop.IsChecked = 1 == adat.afaoszlop;
                tb_fokszam.Focus();
            }
            else
            {
                tb_fokszam.Focus();
            }
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the dialog, but the code below still runs. Nothing
            // further is saved because the btOk branch is skipped.
            if (sender == btCancel)
                this.DialogResult = false;

            // A ticked cb_afaoszlop clears cb_afalehete and tb_afafokszam before validation. A
            // record can therefore never be saved with both flags set.
            if (cb_afaoszlop.IsChecked == true)
            {
                cb_afalehete.IsChecked = false;
                tb_afafokszam.Text = String.Empty;
            }
            if (sender == btOk)
            {
                if (String.IsNullOrEmpty(tb_fokszam.Text))
                {
                    MessageBox.Show(nyelv.Dictionary.TryGetValue(142316));
                    if (tb_fokszam.IsEnabled)
                        tb_fokszam.Focus();
                }
                else if (String.IsNullOrEmpty(tb_oszlopnev.Text))
                {
                    MessageBox.Show(nyelv.Dictionary.TryGetValue(125942));
                    if (tb_oszlopnev.IsEnabled)
                        tb_oszlopnev.Focus();
                }
                else
                {
                    // Ha az ÁFA oszlopos, akkor ne legyen az ÁFA oszlop kijelölve és hozzá legyen rendelve
                    // főkönyvi számlaszám, ugyanis ez egy ÁFA oszlopos főkönyvi szám lesz.
                    // AFA oszlop checkbox nem engedi meg akkor sem, de ha programozottan kerül kijelölésre.
                    if (cb_afalehete.IsChecked == true)
                    {
                        if (String.IsNullOrWhiteSpace(tb_afafokszam.Text))
                        {
                            MessageBox.Show(nyelv.Dictionary.TryGetValue(142384));
                            if (tb_afafokszam.IsEnabled)
                                tb_afafokszam.Focus();
                            return;
                        }

                        // The referenced record is looked up in the same period as the one being
                        // edited.
                        szamlatukornaplo msz = this.dbclient.EgySzamlatukoradatKiolvas(null, idoszak_id, tb_afafokszam.Text);

                        if (msz == null)
                        {
                            MessageBox.Show(nyelv.Dictionary.TryGetValue(142458));
                            if (tb_afafokszam.IsEnabled)
                                tb_afafokszam.Focus();
                            return;
                        }

                        // The referenced record must itself have afaoszlop set.
                        if (msz.afaoszlop == 0)
                        {
                            MessageBox.Show(nyelv.Dictionary.TryGetValue(142510));
                            if (tb_afafokszam.IsEnabled)
                                tb_afafokszam.Focus();
                            return;
                        }

                        // Az ÁFA kör azonos kell, hogy legyen a szülő főkönyvvel
                        if (radioButton1.IsChecked == true && msz.tartorkov != 0)
                        {
                            MessageBox.Show(nyelv.Dictionary.TryGetValue(142576));
                            if (tb_afafokszam.IsEnabled)
                                tb_afafokszam.Focus();
                            return;
                        }
                        // With radioButton2 the referenced record must have tartorkov 1. With
                        // radioButton1, checked above, it must have 0.
                        if (radioButton2.IsChecked == true && msz.tartorkov != 1)
                        {
                            MessageBox.Show(nyelv.Dictionary.TryGetValue(142652));
                            if (tb_afafokszam.IsEnabled)
                                tb_afafokszam.Focus();
                            return;
                        }

                        // Stops a record from naming itself as its own reference, for example
                        // fokszam "4661" with tb_afafokszam "4661".
                        if (msz.fokszam == tb_fokszam.Text)
                        {
                            MessageBox.Show(nyelv.Dictionary.TryGetValue(142726));
                            if (tb_afafokszam.IsEnabled)
                                tb_afafokszam.Focus();
                            return;
                        }
                    }
                    else
                    {
                        // Clears any leftover text so that no reference is saved while
                        // cb_afalehete is unticked.
                        tb_afafokszam.Text = String.Empty;
                    }

                    szamlatukornaplo xx = new szamlatukornaplo();
                    xx.afafokszam = tb_afafokszam.Text;
                    // Convert.ToInt16 turns the nullable checkbox state into 1 for true and 0 for
                    // false or null.
                    xx.afalehete = Convert.ToInt16(cb_afalehete.IsChecked);
                    xx.afaoszlop = Convert.ToInt16(cb_afaoszlop.IsChecked);
                    // afatipid is always saved as 0 from this dialog.
                    xx.afatipid = 0;
                    xx.fokszam = tb_fokszam.Text;
                    xx.idegen = tb_idegen.Text;
                    xx.idoszak_azonosito = idoszak_id;
                    xx.konyvelheto = Convert.ToInt16(cb_konyvelheto.IsChecked);
                    xx.oszlopnev = tb_oszlopnev.Text;
                    // Only radioButton1 gives 0. Every other state, including neither button
                    // checked, gives 1.
                    xx.tartorkov = (radioButton1.IsChecked == true) ? (Int16)0 : (Int16)1;

                    // On failure the dialog stays open so the user can correct the input and press
                    // OK again.
                    if (dbclient.SzamlatukorMuv(xx, newormodi))
                    {
                        // The new key is stored before DialogResult closes the window, so the
                        // caller can read it.
                        f01 = xx.fokszam;
                        this.DialogResult = true;
                    }
                    else
                    { MessageBox.Show(nyelv.Dictionary.TryGetValue(123080)); }
                }
            }
        }

        /// <summary>
        /// A single non-digit character rejects the whole typed composition. For example, "12a"
        /// inserts nothing at all, not even "12".
        /// </summary>
        private void tb_f01_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string s = e.Text;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (!char.IsDigit(c))
                {
                    e.Handled = true;
                }
            }
        }
    }
}
