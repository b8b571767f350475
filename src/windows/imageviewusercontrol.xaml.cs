using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace naplodotnet.tools
{
    /// <summary>
    /// Képmegjelenítő (dokumentumok képfájljai): a képet betöltéskor beolvassa, így a fájl nem
    /// marad zárolva.
    /// </summary>
    public partial class imageviewusercontrol : UserControl
    {
        public imageviewusercontrol()
        {
            InitializeComponent();
        }

        public void ImageLoad(string fajl)
        {
            BitmapImage b = new BitmapImage();
            b.BeginInit();
            b.CacheOption = BitmapCacheOption.OnLoad;
            b.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            b.UriSource = new Uri(System.IO.Path.GetFullPath(fajl));
            b.EndInit();
            kep.Source = b;
        }
    }
}
