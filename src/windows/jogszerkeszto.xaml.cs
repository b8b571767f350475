using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace naplodotnet
{
    /// <summary>
    /// Jogok szerkesztése: a program jogai (ujogok.Jogok) a kiolvasó szerint bejelölve (van),
    /// a Mentés az íróval írja vissza. Egy csoporté (GroupJogokKiolvas / GroupJogokWrite) és egy
    /// felhasználóé (UserJogokKiolvas / JogokWrite) egyaránt; a felhasználónál a jog érvényessége is látszik.
    /// </summary>
    public partial class jogszerkeszto : Window
    {
        List<UserJog> jogok;
        Func<List<UserJog>, bool> iro;

        public jogszerkeszto(string cim, List<UserJog> jogok, Func<List<UserJog>, bool> iro, bool datumok)
        {
            InitializeComponent();
            Title = cim;
            txtTitle.Text = cim;
            this.jogok = jogok;
            this.iro = iro;
            colervkezd.Visibility = colervveg.Visibility = prgvar.BooleanToVisibility(datumok);
            dgjogok.ItemsSource = jogok;
        }

        private void btn_mentes_Click(object sender, RoutedEventArgs e)
        {
            dgjogok.CommitEdit(DataGridEditingUnit.Row, true);
            bool ok = iro(jogok);
            prgvar.Eredmeny(Title, "A jogok mentése", ok);
            if (ok) DialogResult = true;
        }
    }
}
