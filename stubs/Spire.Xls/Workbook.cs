// Stand-in for the Spire.Xls spreadsheet library (not served): only the members that the partner
// import (naplodataprovider.partner.cs) and the exchange-rate import (naplodataprovider.mnbuser.cs) call.
// It reads .xls and .xlsx for real by handing on to the ExcelDataReader package; rows and columns
// are numbered from 1, as the callers use them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ExcelDataReader;

namespace Spire.Xls
{
    public class Workbook : IDisposable
    {
        static Workbook()
        {
            // ExcelDataReader needs the code-page encodings for the old binary .xls format.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public List<Worksheet> Worksheets { get; private set; } = new List<Worksheet>();

        /// <summary>Reads every sheet of the file into memory; the file is closed again at once.</summary>
        public void LoadFromFile(string fileName)
        {
            List<Worksheet> lapok = new List<Worksheet>();
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    List<object[]> sorok = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] sor = new object[reader.FieldCount];
                        for (int i = 0; i < sor.Length; i++) sor[i] = reader.GetValue(i);
                        sorok.Add(sor);
                    }
                    lapok.Add(new Worksheet(sorok));
                } while (reader.NextResult());
            }
            Worksheets = lapok;
        }

        public void Dispose()
        {
            Worksheets = new List<Worksheet>();
        }
    }

    public class Worksheet
    {
        private readonly List<object[]> sorok;

        internal Worksheet(List<object[]> sorok)
        {
            this.sorok = sorok;
            for (int r = 0; r < sorok.Count; r++)
            {
                for (int c = 0; c < sorok[r].Length; c++)
                {
                    if (!Ures(sorok[r][c]))
                    {
                        LastRow = r + 1;
                        if (c + 1 > LastColumn) LastColumn = c + 1;
                    }
                }
            }
            Range = new CellRangeIndexer(this);
        }

        /// <summary>1-based number of the last row holding any value (0 for an empty sheet).</summary>
        public int LastRow { get; private set; }

        /// <summary>1-based number of the last column holding any value (0 for an empty sheet).</summary>
        public int LastColumn { get; private set; }

        /// <summary>Range[row, col], both counted from 1.</summary>
        public CellRangeIndexer Range { get; private set; }

        internal object Ertek(int row, int col)
        {
            if (row > sorok.Count || col > sorok[row - 1].Length) return null;
            return sorok[row - 1][col - 1];
        }

        internal static bool Ures(object v)
        {
            return v == null || v is DBNull || (v is string && ((string)v).Length == 0);
        }
    }

    public class CellRangeIndexer
    {
        private readonly Worksheet lap;

        internal CellRangeIndexer(Worksheet lap)
        {
            this.lap = lap;
        }

        public CellRange this[int row, int col]
        {
            get { return new CellRange(lap.Ertek(row, col)); }
        }
    }

    public class CellRange
    {
        private readonly object ertek;

        internal CellRange(object ertek)
        {
            this.ertek = Worksheet.Ures(ertek) ? null : ertek;
        }

        /// <summary>
        /// The cell as text in the current culture (so Convert.ToDateTime/ToDecimal read it back),
        /// null for an empty cell.
        /// </summary>
        public string Value
        {
            get
            {
                if (ertek == null) return null;
                if (ertek is DateTime)
                {
                    DateTime d = (DateTime)ertek;
                    return d.TimeOfDay == TimeSpan.Zero ? d.ToString("d", CultureInfo.CurrentCulture) : d.ToString(CultureInfo.CurrentCulture);
                }
                return Convert.ToString(ertek, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>The cell as a number; NaN when it is empty or holds no number.</summary>
        public double NumberValue
        {
            get
            {
                if (ertek == null) return double.NaN;
                if (ertek is DateTime) return ((DateTime)ertek).ToOADate();
                if (ertek is string)
                {
                    double d;
                    return double.TryParse((string)ertek, NumberStyles.Any, CultureInfo.CurrentCulture, out d) ? d : double.NaN;
                }
                if (ertek is bool) return (bool)ertek ? 1 : 0;
                return Convert.ToDouble(ertek, CultureInfo.InvariantCulture);
            }
        }
    }
}
