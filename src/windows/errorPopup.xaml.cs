using System;
using System.Linq;
using System.Windows;

namespace naplodotnet
{
    /// <summary>
    /// Hibalista ablak: a szöveg soronként egy tétel, az üres sorok nélkül.
    /// </summary>
    public partial class errorPopup : Window
    {
        public errorPopup(string text, string title)
        {
            InitializeComponent();
            Title = title;
            txtTitle.Text = title;
            lbErrors.ItemsSource = (text ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None)
                .Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
