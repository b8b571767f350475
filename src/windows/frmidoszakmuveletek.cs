using System.Windows;

namespace naplodotnet
{
    /// <summary>
    /// Időszakműveletek ablaka. A muvelet az IdoszakMuv newormodi paramétere: új időszak
    /// leválasztása (0), az időszak nevének és végének módosítása évnyitáskor (1), időszak törlése (2).
    /// </summary>
    public class frmidoszakmuveletek : Window
    {
        public enum muvelet : short
        {
            idoszaklevalaszt = 0,
            evnyitas = 1,
            idoszaktorles = 2
        }
    }
}
