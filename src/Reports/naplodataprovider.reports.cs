namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>PDF and CSV writers of the VAT ledger lists (Gazdasagieslista1/2), shared with feldolgoz1.</summary>
        private TPDFReport R;
        private csvcreate CSV;

        /// <summary>One CSV line of the chart of accounts list, in the order of its header.</summary>
        private class csvsor
        {
            public string Azon, Szlasz, Dtum, Tlt, Krt, Brl, Tartoss;
        }

        /// <summary>Line records of the chart of accounts CSV; the list fills slot 8 for every line.</summary>
        private readonly csvsor[] xrow = { new csvsor(), new csvsor(), new csvsor(), new csvsor(), new csvsor(), new csvsor(), new csvsor(), new csvsor(), new csvsor(), new csvsor() };

        /// <summary>Puts a chart of accounts line into columns 1..7; the two amounts as numbers.</summary>
        private void csvformatkitolt(csvcreate csv, csvsor sor)
        {
            short o = 1;
            csv.Cellamodi(o++, sor.Azon, csvCellState.texString);
            csv.Cellamodi(o++, sor.Szlasz, csvCellState.texString);
            csv.Cellamodi(o++, sor.Dtum, csvCellState.texString);
            csv.Cellamodi(o++, sor.Tlt, csvCellState.tdoublenum);
            csv.Cellamodi(o++, sor.Krt, csvCellState.tdoublenum);
            csv.Cellamodi(o++, sor.Brl, csvCellState.texString);
            csv.Cellamodi(o++, sor.Tartoss, csvCellState.texString);
        }

        /// <summary>A heading line: the text in column 1 and the line filled to oszlopok columns.</summary>
        private void csvAxelSort(csvcreate csv, int oszlopok, string szoveg)
        {
            csv.Cellamodi(1, szoveg, csvCellState.texString);
            for (int o = 2; o <= oszlopok; o++) csv.Cellamodi(o, string.Empty, csvCellState.texString);
            csv.Write(true);
        }
    }
}
