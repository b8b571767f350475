namespace naplodotnet
{
    /// <summary>
    /// Settings of the lists: the company name in the header, the row shading and the data folder.
    /// </summary>
    public static class prgsettings
    {
        public static string cegnev { get { return prgvar.Cegnyitasbolcegadat.Nev; } }
        /// <summary>Whether list rows are printed on white (no alternate shading).</summary>
        public static bool trring = true;
        /// <summary>The program's data folder (setting RootPath); the CSV save dialogs open under it.</summary>
        public static string rootpath = System.AppDomain.CurrentDomain.BaseDirectory;
    }
}
