using System;

namespace naplodotnet.tools
{
    /// <summary>
    /// PDF megjelenítő Windows Forms vezérlő (WPF-be WindowsFormsHost-tal kerül): a fájlt a
    /// beépített böngészővezérlő nyitja meg a rendszer PDF-megjelenítőjével.
    /// </summary>
    public class PdfUserControl : System.Windows.Forms.UserControl
    {
        private readonly System.Windows.Forms.WebBrowser bongeszo;

        public PdfUserControl()
        {
            bongeszo = new System.Windows.Forms.WebBrowser();
            bongeszo.Dock = System.Windows.Forms.DockStyle.Fill;
            bongeszo.ScriptErrorsSuppressed = true;
            Controls.Add(bongeszo);
        }

        public void LoadPdf(string fajl)
        {
            bongeszo.Navigate(new Uri(System.IO.Path.GetFullPath(fajl)));
        }
    }
}
