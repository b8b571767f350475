using System.Windows.Controls;

namespace TextBox
{
    /// <summary>
    /// Eszközkód mező; a könyvelő ablak csak a felugró részét (popup1) zárja be.
    /// </summary>
    public partial class EszkozTextBox : UserControl
    {
        public EszkozTextBox()
        {
            InitializeComponent();
        }
    }
}
