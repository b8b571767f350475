using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace naplodotnet
{
    /// <summary>
    /// The company the program works on (the database opened at start).
    /// </summary>
    public class cegnyitasadat
    {
        public string Nev = string.Empty;
        /// <summary>The company's registration code; empty, as this build has no registration.</summary>
        public string Reg = string.Empty;
        public int Licenszkod;
    }

    /// <summary>
    /// The registration of the program. This build has none: the registered name says so.
    /// </summary>
    public class regisztracioadat
    {
        public string Reg_ceg = "DEMO";
    }

    /// <summary>
    /// The running program's state: user, period, company, settings, formats and viewers.
    /// </summary>
    public static class prgvar
    {
        public static string programnev = "naplodotnet";
        public static string prgver = typeof(prgvar).Assembly.GetName().Version.ToString();

        public static kruser Aktuseradat = new kruser();
        public static List<UserJog> Userjogok = new List<UserJog>();

        public static idoszakwidthparams Aktidoszak = new idoszakwidthparams();
        public static short Aktidoszak_id;
        public static List<idoszakwidthparams> idoszakok = new List<idoszakwidthparams>();

        public static cegnyitasadat Cegnyitasbolcegadat = new cegnyitasadat();
        /// <summary>The partner the partner lists (current account) are made for.</summary>
        public static partner Partner = new partner();

        public static regisztracioadat Regisztracio = new regisztracioadat();
        public static string Regkod = string.Empty;
        /// <summary>
        /// The demo edition, whose limits (naplodataprovider.sorcheck.cs) stay in force: there is no
        /// registration in this build.
        /// </summary>
        public static bool IsDemo { get { return true; } }

        /// <summary>The connection string of kontirdataEntities; one set in App.config replaces it at start.</summary>
        public static string EFConnectionString = "Data Source=localhost;Initial Catalog=kontirdata;Integrated Security=True;MultipleActiveResultSets=True";

        public static string numformat = "{0:N0}";
        public static string dvformat = "{0:N2}";
        /// <summary>
        /// What an account number box accepts: the digits as characters and as key names (the box
        /// checks both).
        /// </summary>
        public static string operators = "0123456789D0D1D2D3D4D5D6D7D8D9NumPad0NumPad1NumPad2NumPad3NumPad4NumPad5NumPad6NumPad7NumPad8NumPad9";
        /// <summary>The height of a PDF page in points (A4).</summary>
        public static double PdfPageY = 842;

        /// <summary>The folder of the lists' PDF and CSV files, ending in a separator.</summary>
        public static string PdfListDir = Mappa("Listak");
        private static string templatepath = Mappa("Sablonok");
        private static string dokdir = Mappa("Dokumentumok");

        /// <summary>The company name printed on the lists.</summary>
        public static string Listarakerulocegnev { get { return Cegnyitasbolcegadat.Nev; } }

        public static string TemplatePath() { return templatepath; }

        /// <summary>The company's own template folder (under TemplatePath, by database name).</summary>
        public static string TemplatePathCeg() { return Mappa(Path.Combine(templatepath, Program.adatbazisnev)); }

        /// <summary>The company's document store (under the document folder, by database name).</summary>
        public static string DokDirCeg { get { return Mappa(Path.Combine(dokdir, Program.adatbazisnev)); } }

        /// <summary>
        /// Reads the settings file: the connection string kontirdataEntities and the folders
        /// (PdfListDir, TemplatePath, DokDir, RootPath; relative ones are under the program's
        /// folder). Missing settings keep their defaults.
        /// </summary>
        public static void Beallitasokbetoltese()
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["kontirdataEntities"];
            if (cs != null && !string.IsNullOrWhiteSpace(cs.ConnectionString)) EFConnectionString = cs.ConnectionString;
            PdfListDir = Mappa(ConfigurationManager.AppSettings["PdfListDir"] ?? "Listak");
            templatepath = Mappa(ConfigurationManager.AppSettings["TemplatePath"] ?? "Sablonok");
            dokdir = Mappa(ConfigurationManager.AppSettings["DokDir"] ?? "Dokumentumok");
            prgsettings.rootpath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["RootPath"] ?? "."));
            Directory.CreateDirectory(PdfListDir);
            Directory.CreateDirectory(templatepath);
            Directory.CreateDirectory(TemplatePathCeg());
        }

        /// <summary>
        /// A folder under the program's folder (or as given when absolute), ending in a separator.
        /// </summary>
        private static string Mappa(string ut)
        {
            string s = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ut));
            return s.EndsWith(Path.DirectorySeparatorChar.ToString()) ? s : s + Path.DirectorySeparatorChar;
        }

        private static void Megnyit(string fajl, string verb)
        {
            if (string.IsNullOrEmpty(fajl) || !File.Exists(fajl)) return;
            Process.Start(new ProcessStartInfo(fajl) { UseShellExecute = true, Verb = verb });
        }

        /// <summary>Opens the PDF in the system's viewer, or prints it when nyomtat is set.</summary>
        public static void PdfView(string fajl, bool nyomtat)
        {
            Megnyit(fajl, nyomtat ? "print" : "open");
        }

        public static void CsvView(string fajl) { Megnyit(fajl, "open"); }

        public static void ImageView(string fajl) { Megnyit(fajl, "open"); }

        /// <summary>Shows a list's output file: 0 is a PDF, anything else a CSV.</summary>
        public static void ListaView(string fajl, int output)
        {
            if (output == 0) PdfView(fajl, false); else CsvView(fajl);
        }

        /// <summary>
        /// The name of the code kulcs in a code table that prgws read (the azon column holds the
        /// code, the first text column the name); empty when the code is not in it.
        /// </summary>
        public static string lookup(System.Data.DataTable tabla, int kulcs)
        {
            if (tabla == null || !tabla.Columns.Contains("azon")) return string.Empty;
            System.Data.DataColumn nev = null;
            foreach (System.Data.DataColumn c in tabla.Columns) if (nev == null && c.DataType == typeof(string)) nev = c;
            foreach (System.Data.DataRow r in tabla.Rows)
                if (!(r["azon"] is DBNull) && Convert.ToInt32(r["azon"]) == kulcs) return nev == null || r[nev] is DBNull ? string.Empty : (string)r[nev];
            return string.Empty;
        }

        /// <summary>
        /// The result of a job in a message box: "<mi> megtörtént." or "<mi> nem sikerült!" with the
        /// job's error text.
        /// </summary>
        public static void Eredmeny(string cim, string mi, bool ok, string err = "")
        {
            if (ok)
                MessageBox.Show(mi + " megtörtént.", cim, MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show(mi + " nem sikerült!" + (string.IsNullOrEmpty(err) ? string.Empty : Environment.NewLine + err), cim, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static Visibility BooleanToVisibility(this bool lathato)
        {
            return lathato ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
