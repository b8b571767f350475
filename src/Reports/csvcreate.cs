using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ExcelDataReader;

namespace naplodotnet
{
    /// <summary>How a CSV cell is written: text as it is, or a number with 2 (strDouble,
    /// texNumber), 4 (texNumber4), as many as needed (tdoublenum) or no (Integer) decimals.</summary>
    public enum csvCellState { texString, texNumber, texNumber4, strDouble, tdoublenum, Integer }

    /// <summary>Hands out a new CSV writer.</summary>
    public class CSVReport
    {
        public csvcreate create()
        {
            return new csvcreate();
        }
    }

    /// <summary>
    /// CSV writer of the lists, in the form Hungarian Excel opens: semicolon separated, UTF-8 with
    /// BOM, decimal comma, dates as yyyy.MM.dd. Cells are set by column number (Cellamodi) and
    /// Write closes the line; the file is written by Save (to the name that Listakod gives, in the
    /// list folder) or Zarincsv. Built on a template (file, sheet), it is a workbook: the template's
    /// sheets are read, cells are set by column and row, and Saveas writes every sheet as CSV.
    /// </summary>
    public class csvcreate
    {
        static readonly NumberFormatInfo Hu = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "" };

        readonly SortedDictionary<int, string> cellak = new SortedDictionary<int, string>();
        readonly List<SortedDictionary<int, string>> sorok = new List<SortedDictionary<int, string>>();
        readonly List<KeyValuePair<string, Dictionary<Tuple<int, int>, object>>> lapok = new List<KeyValuePair<string, Dictionary<Tuple<int, int>, object>>>();
        int aktlap;
        int listakod;

        public string filename = string.Empty;

        public csvcreate() { }

        /// <summary>Workbook on a template; lap names the sheet to start on (empty: the first).</summary>
        public csvcreate(string sablon, string lap)
        {
            if (File.Exists(sablon))
            {
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                using (FileStream fs = File.Open(sablon, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (IExcelDataReader rd = sablon.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) ? ExcelReaderFactory.CreateCsvReader(fs) : ExcelReaderFactory.CreateReader(fs))
                {
                    do
                    {
                        var cellek = new Dictionary<Tuple<int, int>, object>();
                        int sor = 0;
                        while (rd.Read())
                        {
                            sor++;
                            for (int o = 0; o < rd.FieldCount; o++)
                                if (rd.GetValue(o) != null) cellek[Tuple.Create(o + 1, sor)] = rd.GetValue(o);
                        }
                        lapok.Add(new KeyValuePair<string, Dictionary<Tuple<int, int>, object>>(rd.Name, cellek));
                    } while (rd.NextResult());
                }
            }
            if (lapok.Count == 0) lapok.Add(new KeyValuePair<string, Dictionary<Tuple<int, int>, object>>(string.IsNullOrEmpty(lap) ? "1" : lap, new Dictionary<Tuple<int, int>, object>()));
            if (!string.IsNullOrEmpty(lap)) SelectSheet(lap);
        }

        /// <summary>List code; it names the file: userlijs{kód}_{user}.csv in the list folder.</summary>
        public int Listakod
        {
            get { return listakod; }
            set
            {
                listakod = value;
                filename = Path.Combine(prgvar.PdfListDir, "userlijs" + value + "_" + prgvar.Aktuseradat.kruserid + ".csv");
            }
        }

        public void Cellamodi(int oszlop, object ertek)
        {
            cellak[oszlop] = Szoveg(ertek, null);
        }

        public void Cellamodi(int oszlop, object ertek, csvCellState allapot)
        {
            cellak[oszlop] = Szoveg(ertek, allapot);
        }

        /// <summary>Closes the line of the cells set so far; a line with no cell is left out.</summary>
        public void Write(bool irjfej = true)
        {
            if (cellak.Count == 0) return;
            sorok.Add(new SortedDictionary<int, string>(cellak));
            cellak.Clear();
        }

        /// <summary>Closes the line and leaves n - 1 empty lines after it.</summary>
        public void Write(int n)
        {
            Write(true);
            for (int i = 1; i < n; i++) sorok.Add(new SortedDictionary<int, string>());
        }

        /// <summary>One line of texts from column 1.</summary>
        public void WriteLine(string[] szovegek)
        {
            var sor = new SortedDictionary<int, string>();
            for (int i = 0; i < szovegek.Length; i++) sor[i + 1] = Szoveg(szovegek[i], csvCellState.texString);
            sorok.Add(sor);
        }

        /// <summary>Puts the public properties of a record into columns 1, 2, ... in their declared order.</summary>
        public void WriteFromDResultSet(object rekord)
        {
            cellak.Clear();
            int o = 1;
            foreach (PropertyInfo p in rekord.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
                cellak[o++] = Szoveg(p.GetValue(rekord, null), null);
        }

        public void Save()
        {
            if (lapok.Count > 0) { Saveas(); return; }
            Ir(filename, sorok);
        }

        /// <summary>Writes the lines to the file given and keeps its name.</summary>
        public void Zarincsv(string fajlnev)
        {
            filename = fajlnev;
            Save();
        }

        #region workbook

        public TCsvCella GetCell(int oszlop, int sor)
        {
            return new TCsvCella(lapok[aktlap].Value, Tuple.Create(oszlop, sor));
        }

        public void SetCellValue(int oszlop, int sor, object ertek)
        {
            GetCell(oszlop, sor).Value = ertek;
        }

        /// <summary>Makes the named sheet the one cells go to; a missing one is added.</summary>
        public void SelectSheet(string nev)
        {
            int i = lapok.FindIndex(l => string.Equals(l.Key, nev, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
            {
                lapok.Add(new KeyValuePair<string, Dictionary<Tuple<int, int>, object>>(nev, new Dictionary<Tuple<int, int>, object>()));
                i = lapok.Count - 1;
            }
            aktlap = i;
        }

        /// <summary>Writes the workbook to filename: every sheet's cells from A1, each sheet after a line with its name when there are several.</summary>
        public void Saveas()
        {
            var ki = new List<SortedDictionary<int, string>>();
            foreach (var lap in lapok)
            {
                if (lapok.Count > 1) ki.Add(new SortedDictionary<int, string> { { 1, Szoveg(lap.Key, csvCellState.texString) } });
                int maxsor = lap.Value.Keys.Select(k => k.Item2).DefaultIfEmpty(0).Max();
                for (int s = 1; s <= maxsor; s++)
                {
                    var sor = new SortedDictionary<int, string>();
                    foreach (var c in lap.Value.Where(c => c.Key.Item2 == s)) sor[c.Key.Item1] = Szoveg(c.Value, null);
                    ki.Add(sor);
                }
            }
            Ir(filename, ki);
        }

        public void Close()
        {
            cellak.Clear();
            sorok.Clear();
            lapok.Clear();
        }

        #endregion

        static void Ir(string fajl, List<SortedDictionary<int, string>> sorok)
        {
            string mappa = Path.GetDirectoryName(Path.GetFullPath(fajl));
            if (!string.IsNullOrEmpty(mappa)) Directory.CreateDirectory(mappa);
            // A file that uses column 0 anywhere starts every line at column 0.
            int elso = sorok.Any(s => s.Count > 0 && s.Keys.First() < 1) ? sorok.Where(s => s.Count > 0).Min(s => s.Keys.First()) : 1;
            var sb = new StringBuilder();
            foreach (var sor in sorok)
            {
                int utolso = sor.Count == 0 ? elso - 1 : sor.Keys.Last();
                var mezok = new List<string>();
                for (int o = elso; o <= utolso; o++)
                {
                    string sz;
                    mezok.Add(sor.TryGetValue(o, out sz) ? sz : string.Empty);
                }
                sb.Append(string.Join(";", mezok)).Append("\r\n");
            }
            File.WriteAllText(fajl, sb.ToString(), new UTF8Encoding(true));
        }

        /// <summary>The text of a cell: numbers with decimal comma, dates as yyyy.MM.dd, quoted when it holds ; " or a line break.</summary>
        internal static string Szoveg(object ertek, csvCellState? allapot)
        {
            string sz;
            if (ertek == null) sz = string.Empty;
            else if (allapot == csvCellState.texString || allapot == null)
            {
                if (ertek is DateTime) sz = ((DateTime)ertek).TimeOfDay == TimeSpan.Zero ? ((DateTime)ertek).ToString("yyyy.MM.dd") : ((DateTime)ertek).ToString("yyyy.MM.dd HH:mm:ss");
                else if (ertek is decimal || ertek is double || ertek is float) sz = Convert.ToDecimal(ertek).ToString("0.##########", Hu);
                else sz = Convert.ToString(ertek, CultureInfo.InvariantCulture);
            }
            else
            {
                decimal d;
                if (ertek is string)
                {
                    string s = ((string)ertek).Trim().Replace(" ", string.Empty).Replace("\u00a0", string.Empty);
                    if (!decimal.TryParse(s.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out d)) return Idez((string)ertek);
                }
                else d = Convert.ToDecimal(ertek);
                switch (allapot.Value)
                {
                    case csvCellState.Integer: sz = Math.Round(d, MidpointRounding.AwayFromZero).ToString("0", Hu); break;
                    case csvCellState.texNumber4: sz = d.ToString("0.0000", Hu); break;
                    case csvCellState.tdoublenum: sz = d.ToString("0.##########", Hu); break;
                    default: sz = d.ToString("0.00", Hu); break;
                }
            }
            return Idez(sz);
        }

        static string Idez(string sz)
        {
            return sz.IndexOfAny(new[] { ';', '"', '\n', '\r' }) >= 0 ? "\"" + sz.Replace("\"", "\"\"") + "\"" : sz;
        }
    }

    /// <summary>A cell of a csvcreate workbook sheet.</summary>
    public class TCsvCella
    {
        readonly Dictionary<Tuple<int, int>, object> lap;
        readonly Tuple<int, int> hely;

        internal TCsvCella(Dictionary<Tuple<int, int>, object> lap, Tuple<int, int> hely)
        {
            this.lap = lap;
            this.hely = hely;
        }

        public object Value
        {
            get { object v; return lap.TryGetValue(hely, out v) ? v : null; }
            set { if (value == null) lap.Remove(hely); else lap[hely] = value; }
        }
    }
}
