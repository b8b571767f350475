using System;
using System.Windows;

namespace naplodotnet
{
    /// <summary>
    /// Signs the user in through naplodataprovider.UserAdatKiolvas; on success sets the user, the rights
    /// and the user's last period in prgvar.
    /// </summary>
    public partial class loginwindow : Window
    {
        /// <summary>
        /// The folder the lists write their PDF and CSV files to.
        /// </summary>
        public static string PathPdf
        {
            get { return prgvar.PdfListDir; }
        }

        public loginwindow()
        {
            InitializeComponent();
            tbnev.Focus();
        }

        private void btnbelep_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(tbnev.Text))
            {
                MessageBox.Show("Adja meg a felhasználó nevét!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            try
            {
                naplodataprovider dbclient = new naplodataprovider();
                UserParams up = dbclient.UserAdatKiolvas(tbnev.Text, pbjelszo.Password);
                if (up.User == null || up.User.kruserid == 0)
                {
                    MessageBox.Show("Hibás felhasználó név vagy jelszó!", Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    pbjelszo.Clear();
                    return;
                }
                prgvar.Aktuseradat = up.User;
                prgvar.Userjogok = up.userjogok;
                dbclient.UserParamsKiolvas();
                prgvar.Cegnyitasbolcegadat.Nev = strproc.FindStringParam(dbclient.GetCegadatok(), "CegNev", "");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
