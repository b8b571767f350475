/*
 * Changes the logged-in user's password. Once the two new entries match and are not empty,
 * PasswordModi gets the user id and the old and new passwords. A false result is reported as a
 * wrong old password and clears that field. An exception shows its message. Success closes the
 * dialog with true.
 */
using System;
using System.Windows;

namespace naplodotnet
{
    /// <summary>
    /// A bejelentkezett felhasználó saját jelszavának módosítása (naplodataprovider.PasswordModi,
    /// a passwordmodi eljárás): csak a régi jelszó ismeretében változik.
    /// </summary>
    public partial class jelszomodi : Window
    {
        private naplodataprovider dbclient = new naplodataprovider();

        public jelszomodi()
        {
            InitializeComponent();
            // The old-password field gets focus first.
            pbregi.Focus();
        }

        private void btn_mentes_Click(object sender, RoutedEventArgs e)
        {
            // The mismatch is checked first, so two empty fields pass here and are caught by the
            // empty check.
            if (pbuj.Password != pbujra.Password)
            {
                MessageBox.Show("A két új jelszó nem egyezik!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (string.IsNullOrEmpty(pbuj.Password))
            {
                MessageBox.Show("Az új jelszó nem lehet üres!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            try
            {
                if (!dbclient.PasswordModi(prgvar.Aktuseradat.kruserid, pbregi.Password, pbuj.Password))
                {
                    MessageBox.Show("Hibás a régi jelszó, a jelszó nem változott!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    // Only the old password is cleared; the new entries are kept for a retry.
                    pbregi.Clear();
                    return;
                }
                MessageBox.Show("A jelszó módosítása megtörtént.", Title, MessageBoxButton.OK, MessageBoxImage.Information);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
