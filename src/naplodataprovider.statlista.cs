using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;

namespace naplodotnet
{
    /// <summary>One row of the statistics list query (statlista): named as the query's columns.</summary>
    public class statlistasor
    {
        public int? kruserid { get; set; }
        public string nev { get; set; }
        public string cim { get; set; }
        public int? Id { get; set; }
        public int? great { get; set; }
        public int? bold { get; set; }
        public string occid { get; set; }
        public byte? occnyit { get; set; }
        public int? ksorfajta { get; set; }
        public int? ksorsorszam { get; set; }
        public int? ksekszam { get; set; }
        public int? N435_rovat { get; set; }
        public int? N435_vnem { get; set; }
        public int? N100_rovat { get; set; }
        public int? N100_vnem { get; set; }
        public int? N130_rovat { get; set; }
        public int? N130_vnem { get; set; }
        public int? section { get; set; }
    }

    public partial class naplodataprovider
    {
        /// <summary>
        /// The worker of statlista: stores the users selected for the list (kruserkijelol of
        /// par.listakod), runs sql with @Listakod and @Datum (the closing month as yyyyMM), and
        /// writes each selected user's rows to table row 1 of the PDF (output 0) or to the CSV
        /// (output 1), in the column order of their headers. b1 draws the header with the first
        /// row; a cancel sets bbreak and stops after the current user.
        /// </summary>
        public void statlistanyomtat(BackgroundWorker bw, DoWorkEventArgs ex, kontirdataEntities _wkdc, Listaparams par, TPDFReport PDFReport, csvcreate csv, string sql, ref bool b1, int jx, ref bool bbreak)
        {
            List<kruserkijelol> userek = (par.userek ?? new List<kruserkijelol>()).Where(u => u.van).ToList();
            _wkdc.Database.ExecuteSqlCommand("DELETE FROM kruserkijelol WHERE Listakod = @Listakod", new SqlParameter("@Listakod", par.listakod));
            foreach (kruserkijelol u in userek)
                _wkdc.Database.ExecuteSqlCommand("INSERT INTO kruserkijelol (Listakod, kruserid) VALUES (@Listakod, @kruserid)", new SqlParameter("@Listakod", par.listakod), new SqlParameter("@kruserid", u.kruserid));
            List<statlistasor> sorok = _wkdc.Database.SqlQuery<statlistasor>(sql, new SqlParameter("@Listakod", par.listakod), new SqlParameter("@Datum", par.datumig.Year * 100 + par.datumig.Month)).ToList();
            int a = 0;
            foreach (kruserkijelol u in userek)
            {
                foreach (statlistasor s in sorok.Where(x => x.kruserid == u.kruserid).OrderBy(x => x.ksorsorszam).ThenBy(x => x.Id))
                {
                    string[] ertek = { s.occid ?? string.Empty, string.Format(prgvar.numformat, s.great ?? 0), string.Format(prgvar.numformat, s.N100_rovat ?? 0), string.Format(prgvar.numformat, s.N435_rovat ?? 0), string.Format(prgvar.numformat, s.N130_rovat ?? 0), Convert.ToString(s.ksorsorszam ?? 0) };
                    if (par.output == 0)
                    {
                        PDFReport.r[1].adat[0] = string.Empty;
                        for (int i = 0; i < ertek.Length; i++) PDFReport.r[1].adat[i + 1] = ertek[i];
                        PDFReport.TablazatSorRajzol(1, b1);
                        b1 = false;
                    }
                    if (par.output == 1)
                    {
                        short dc = 1;
                        csv.Cellamodi(dc++, u.krusernev ?? string.Empty, csvCellState.texString);
                        csv.Cellamodi(dc++, prgvar.programnev, csvCellState.texString);
                        csv.Cellamodi(dc++, s.cim ?? string.Empty, csvCellState.texString);
                        csv.Cellamodi(dc++, s.nev ?? string.Empty, csvCellState.texString);
                        foreach (string e in ertek) csv.Cellamodi(dc++, e, csvCellState.texString);
                        csv.Write();
                    }
                }
                a++;
                if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, ex, jx == 0 ? 100 : Math.Min(100, 100 * a / jx), "Nyomtatás... ({0}/{1})", a, jx))
                {
                    bbreak = true;
                    return;
                }
            }
        }
    }
}
