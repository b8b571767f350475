/*
 * Turns already-loaded ledger data into report rows, writing either to a PDF table or to a CSV
 * file depending on par.output. Each of the three methods walks an outer collection one item at a
 * time and, after each item, reports progress through ReportWithCancellationCheck. On cancellation
 * they set bbreak and stop. PDF output reuses the row buffers PDFReport.r[n].adat, so the caller
 * must have laid out rows 1, 2 and 5 and the CSV writer beforehand. The b1 flag goes to the first
 * TablazatSorRajzol call of a block and is then cleared; jx is the progress divisor and must be
 * nonzero.
 */
using Microsoft.Win32;
using naplodotnet.ProgressDialog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Application;

namespace naplodotnet
{
  public partial class naplodataprovider
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void egyhavafa(BackgroundWorker bw, DoWorkEventArgs we, Listaparams par, ObservableCollection<szamlatukornaplo> observable, kontirdataEntities _wkdc, TPDFReport PDFReport, bool b1, ref decimal hosumnov, csvcreate csv, int jx, ref bool bbreak)
    {
      // Counts finished outer items for the progress percentage: with a=3 and jx=8, integer
      // division gives 300/8 = 37.
      int a = 0;

      foreach (var szamlatukornaplo in observable)
      {
        var d = false;

        // Each account row gets its own query built from its fokszam, run with the date range and
        // period id as SQL parameters, and materialized once so the grouping below works in
        // memory.
        var sql = Gazdasagieslistasqlosszeallit(par, szamlatukornaplo.fokszam);
        var pbanalclasses = _wkdc.Database.SqlQuery<pbanalclass>(sql,
                                   new SqlParameter("@datumtol", (object) par.datumtol),
                                   new SqlParameter("@datumig", (object) par.datumig),
                                   new SqlParameter("@idoszak_azonosito", (object) par.idoszak_azonosito))
                                 .ToList();

        // Any sorrend other than 0 or 1 leaves this empty, so nothing is written for the account
        // and d stays false.
        var fejek = new List<pbanalclass>();

        if (par.sorrend == 0)
          fejek = pbanalclasses.GroupBy(pbanalclass => new {pbanalclass.s05, pbanalclass.s35})
                               .OrderBy(g => g.Key.s05).Select(g => g.First()).ToList();

        if (par.sorrend == 1)
          fejek = pbanalclasses.GroupBy(pbanalclass => new {pbanalclass.s05, pbanalclass.pbiz})
                               .OrderBy(g => g.Key.s05).Select(g => g.First()).ToList();

        foreach (var x in fejek)
        {
          var item = x;

          // Takes the rows sharing the header's s05 and, depending on sorrend, its s35 or pbiz.
          // They are sorted so the group prints in a stable order.
          var sorok = pbanalclasses.Where(c => c.s05 == item.s05 && (par.sorrend == 0 ? c.s35 == item.s35 : c.pbiz == item.pbiz))
                                   .OrderBy(n => n.s05).ThenBy(n => par.sorrend == 0 ? n.s35 : n.pbiz).ThenBy(n => n.er).ThenBy(n => n.kateg).ToList();

          // Marks that at least one group exists, which is what allows the account footer below.
          d = true;

          if (par.output == (int) OUTPUT.PDF)
          {
            // The row buffer is wiped once per group. Inside the loop every column from 1 to 10 is
            // rewritten, so stale values from the previous row do not carry over.
            for (var i = 0; i < PDFReport.r[1].oszlopokszama; ++i)
              PDFReport.r[1].adat[i] = string.Empty;

            foreach (var pbanalclass in sorok)
            {
              if (par.sorszamis) PDFReport.r[1].adat[0] = string.Empty;
              // A null s05 prints as DateTime.MinValue, that is "0001.01.01".
              PDFReport.r[1].adat[1] = (pbanalclass.s05 ?? DateTime.MinValue).ToString("yyyy.MM.dd");
              PDFReport.r[1].adat[2] = pbanalclass.T;
              PDFReport.r[1].adat[3] = pbanalclass.K;
              PDFReport.r[1].adat[4] = pbanalclass.s45;
              PDFReport.r[1].adat[5] = pbanalclass.pbiz;
              PDFReport.r[1].adat[6] = pbanalclass.s35;
              PDFReport.r[1].adat[7] = pbanalclass.s40;
              PDFReport.r[1].adat[8] = pbanalclass.megnev;
              PDFReport.r[1].adat[9] = string.Format(prgvar.numformat, pbanalclass.ertek);
              // Column 10 is filled only on the group's first sorted row, with the ertek of the
              // header row x. That row is the first of its group in query order, not necessarily
              // the first row after sorting.
              PDFReport.r[1].adat[10] = pbanalclass == sorok.First()
                ? string.Format(prgvar.numformat, x.ertek)
                : string.Empty;
              PDFReport.TablazatSorRajzol(1, b1);
              // Only the first drawn row of a block receives the incoming b1. The flag is a
              // by-value copy, so the caller's variable is unaffected.
              b1 = false;

              // The running sum is built only on the PDF path. It is printed and reset in the
              // account footer.
              hosumnov += Convert.ToDecimal(pbanalclass.ertek);
            }
          }

          if (par.output == (int) OUTPUT.CSV)
            foreach (var pbanalclass in sorok)
            {
              // Column numbering restarts at 1 for each CSV record. The tenth cell is added only
              // for the group's first row.
              var num = 1;

              csv.Cellamodi(num++, pbanalclass.s05 ?? DateTime.MinValue);
              csv.Cellamodi(num++, pbanalclass.T, csvCellState.texString);
              csv.Cellamodi(num++, pbanalclass.K, csvCellState.texString);
              csv.Cellamodi(num++, pbanalclass.s45, csvCellState.texString);
              csv.Cellamodi(num++, pbanalclass.pbiz, csvCellState.texString);
              csv.Cellamodi(num++, pbanalclass.s35, csvCellState.texString);
              csv.Cellamodi(num++, pbanalclass.s40, csvCellState.texString);
              csv.Cellamodi(num++, pbanalclass.megnev, csvCellState.texString);
              csv.Cellamodi(num++, pbanalclass.ertek);

              if (pbanalclass == sorok.First()) csv.Cellamodi(num++, x.ertek);

              csv.Write(true);
            }
        }

        // The footer is written only when the account produced at least one group, so empty
        // accounts add no lines or page breaks.
        if (par.output == (int) OUTPUT.PDF && d)
        {
          PDFReport.Vonalrajzol(0, 100);
          PDFReport.r[2].adat[0] = szamlatukornaplo.fokszam + " " + szamlatukornaplo.oszlopnev;
          PDFReport.r[2].adat[1] = "Egy havi összesen: " + string.Format(prgvar.numformat, Convert.ToDecimal(hosumnov));
          PDFReport.TablazatSorRajzol(2, false);

          // Resets the shared sum and re-arms b1 so the next account's first row is drawn like the
          // first row of a new block.
          hosumnov = 0;
          b1 = true;

          PDFReport.Vonalrajzol(0, 100);
          PDFReport.Soremeles(2);

          // Unless continuous output is requested, each account starts a new page.
          if (!par.folyamatos) PDFReport.Ujoldal();
        }

        ++a;

        // Progress is reported after each account. A cancellation sets bbreak so the caller can
        // tell a cut-short run from a complete one.
        if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), "Adatok elkészítése folyamatban... ({0} / {1})", new object[] {a, jx}))
        {
          bbreak = true;
          break;
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void dij(BackgroundWorker bw, DoWorkEventArgs we, Listaparams par, ref ObservableCollection<vsafaanalclass> observablevsafaanal, TPDFReport PDFReport, bool b1, vsafaanalclass sumi, List<vsafaanalclass> alsorok,
      csvcreate csv, int jx, ref bool bbreak)
    {
      // Counts outer items only. The number of detail rows does not affect progress.
      var num1 = 0;

      foreach (var vsafaanalclass1 in observablevsafaanal)
      {
        // Output 0 and 1 are tested here as plain numbers. Only the detail rows of alsorok
        // matching the outer item's partnerid are written, ordered by tipus; the outer item itself
        // produces no row.
        if (par.output == 0)
          foreach (var vsafaanalclass2 in alsorok.Where(c => c.partnerid == vsafaanalclass1.partnerid).OrderBy(c => c.tipus))
          {
            PDFReport.r[1].adat[0] = vsafaanalclass2.tipus;
            PDFReport.r[1].adat[1] = vsafaanalclass2.vafa;
            PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, vsafaanalclass2.netto);
            PDFReport.r[1].adat[3] = string.Format(prgvar.numformat, vsafaanalclass2.afa);
            PDFReport.r[1].adat[4] = string.Format(prgvar.numformat, vsafaanalclass2.brutto);
            // The b1 copy is cleared after the first detail row, so only the very first row of the
            // whole listing gets the original value.
            PDFReport.TablazatSorRajzol(1, b1);
            b1 = false;
          }

        if (par.output == 1)
          foreach (var vsafaanalclass2 in alsorok.Where(c => c.partnerid == vsafaanalclass1.partnerid).OrderBy(c => c.tipus))
          {
            csv.Cellamodi(1, vsafaanalclass2.tipus, csvCellState.texString);
            csv.Cellamodi(2, vsafaanalclass2.vafa);
            csv.Cellamodi(3, vsafaanalclass2.netto);
            csv.Cellamodi(4, vsafaanalclass2.afa);
            csv.Cellamodi(5, vsafaanalclass2.brutto);
            // Each CSV record has exactly five cells, in the same order as the PDF columns.
            csv.Write(true);
          }

        ++num1;

        if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * num1 / jx), "Adatok elkészítése folyamatban... ({0} / {1})", new object[] {num1, jx}))
        {
          bbreak = true;
          break;
        }
      }

      // The totals come from the precomputed sumi, not from the rows written above. They are still
      // drawn if the loop ended early through cancellation, as long as the collection is not
      // empty.
      if (par.output == 0 && observablevsafaanal.Count > 0)
      {
        PDFReport.Vonalrajzol(0, 100);
        // Column 0 of row 5 is not set here, so it keeps whatever the report layout put there.
        PDFReport.r[5].adat[1] = string.Format(prgvar.numformat, sumi.netto);
        PDFReport.r[5].adat[2] = string.Format(prgvar.numformat, sumi.afa);
        PDFReport.r[5].adat[3] = string.Format(prgvar.numformat, sumi.brutto);
        PDFReport.TablazatSorRajzol(5, false);
        PDFReport.Vonalrajzol(0, 100);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void egyenleg(BackgroundWorker bw, DoWorkEventArgs we, Listaparams par, ref List<Folyoszamlalistaclass> observable, kontirdataEntities _wkdc, TPDFReport PDFReport, bool b1, IEnumerable<int> partnerids, partner adat,
      ref decimal sumeloir, ref decimal sumkiegy, csvcreate csv, int jx, ref bool bbreak)
    {
      // The loop runs over partnerids, not over observable. In PDF mode a partner with no rows
      // still gets its header and a zero total.
      var num1 = 0;

      foreach (var partnerid in partnerids)
      {
        var aktpartnerid = partnerid;

        // Refills adat with the current partner's master data, which is used for the header and
        // for every CSV record.
        Egypartnerkiolvas(_wkdc, aktpartnerid, ref adat);

        if (par.output == 0)
        {
          var eloir = 0M;
          var kiegy = 0M;

          // Trim removes the joining space when either name part is empty.
          PDFReport.r[1].adat[0] = (adat.nev1 + " " + adat.nev2).Trim();
          PDFReport.r[1].adat[1] = adat.adoszam;
          PDFReport.r[1].adat[2] = adat.euadoszam;
          PDFReport.r[1].adat[3] = Partnercim(adat);
          PDFReport.TablazatSorRajzol(1, false);
          PDFReport.Vonalrajzol(0, 100);

          // Each distinct bsz of the partner forms its own block. The anonymous type is compared
          // by value, so duplicates collapse.
          foreach (var bi in observable.Where(c => c.partnerid == aktpartnerid).OrderBy(c => c.bsz)
                                       .Select(c => new
                                       {
                                         c.bsz
                                       })
                                       .Distinct())
          {
            var bitem = bi;

            var sorok = observable.Where(c => c.partnerid == aktpartnerid && c.bsz == bitem.bsz).OrderBy(c => c.bsz).ThenBy(c => c.tltes).ToList();

            // The running balance restarts for every bsz block.
            var futo = 0M;

            foreach (var folyoszamlalistaclass in sorok)
            {
              for (var index = 0; index < PDFReport.r[2].oszlopokszama; ++index)
                PDFReport.r[2].adat[index] = string.Empty;

              if (folyoszamlalistaclass == sorok.First())
              {
                // bsz is printed only on the block's first row. Later rows leave column 0 empty
                // because the buffer was just cleared.
                PDFReport.r[2].adat[0] = folyoszamlalistaclass.bsz;
              }

              // Every row adds br times elojel to the running balance. For example, a row with br
              // 1000 and elojel 1 followed by an "H" row with br 400 and elojel -1 gives 1000 and
              // then 600.
              futo += folyoszamlalistaclass.br * (decimal) folyoszamlalistaclass.elojel;

              if (folyoszamlalistaclass.tipus != "H")
              {
                PDFReport.r[2].adat[1] = folyoszamlalistaclass.s45;
                PDFReport.r[2].adat[2] = Convert.ToDateTime(folyoszamlalistaclass.s05).ToString("yyyy.MM.dd");
                PDFReport.r[2].adat[3] = Convert.ToDateTime(folyoszamlalistaclass.eskelt).ToString("yyyy.MM.dd");
                PDFReport.r[2].adat[4] = string.Format(prgvar.numformat, folyoszamlalistaclass.s55);
                PDFReport.r[2].adat[5] = string.Format(prgvar.numformat, Convert.ToDecimal(folyoszamlalistaclass.br));
                PDFReport.r[2].adat[9] = string.Format(prgvar.numformat, futo);
                // Non-"H" rows go into columns 1–5 and add signed to eloir. "H" rows go into
                // columns 6 and 8 and add br unsigned to kiegy. Continuing the example, eloir is
                // 1000, kiegy is 400, and the footer balance eloir − kiegy is 600.
                eloir += folyoszamlalistaclass.br * (decimal) folyoszamlalistaclass.elojel;
              }
              else
              {
                PDFReport.r[2].adat[6] = Convert.ToDateTime(folyoszamlalistaclass.s05).ToString("yyyy.MM.dd");
                PDFReport.r[2].adat[7] = string.Empty;
                PDFReport.r[2].adat[8] = string.Format(prgvar.numformat, folyoszamlalistaclass.br);
                PDFReport.r[2].adat[9] = string.Format(prgvar.numformat, futo);
                kiegy += folyoszamlalistaclass.br;
              }

              PDFReport.TablazatSorRajzol(2, b1);
              b1 = false;
            }
          }

          PDFReport.Vonalrajzol(0, 100);

          for (var i = 0; i < PDFReport.r[2].oszlopokszama; ++i)
            PDFReport.r[2].adat[i] = string.Empty;

          // The total row uses fontstyle 2. This is set back to 0 at the end so detail rows of the
          // next partner are drawn normally.
          PDFReport.r[2].fontstyle = 2;
          PDFReport.r[2].adat[1] = "Összesen:";
          PDFReport.r[2].adat[5] = string.Format(prgvar.numformat, eloir);
          PDFReport.r[2].adat[8] = string.Format(prgvar.numformat, kiegy);
          PDFReport.r[2].adat[9] = string.Format(prgvar.numformat, Convert.ToDecimal(eloir - kiegy));
          PDFReport.TablazatSorRajzol(2, false);
          PDFReport.Vonalrajzol(0, 100);
          PDFReport.Soremeles(5);
          // The grand totals are passed by ref and accumulate across partners. The CSV path does
          // not touch them.
          sumeloir += eloir;
          sumkiegy += kiegy;
          PDFReport.r[2].fontstyle = 0;
        }

        if (par.output == 1)
          foreach (var bsz in observable.Where(c => c.partnerid == aktpartnerid).OrderBy(c => c.bsz).Select(c => c.bsz).Distinct())
          {
            var bitem = bsz;

            var futo = 0M;

            foreach (var folyoszamlalistaclass in observable.Where(c => c.partnerid == aktpartnerid && c.bsz == bitem).OrderBy(c => c.bsz).ThenBy(c => c.tltes))
            {
              // Every CSV record repeats the five partner and bsz columns. Both branches then add
              // seven cells, so the running balance always lands in column 13.
              short num2 = 1;
              csv.Cellamodi(num2++, (adat.nev1 + " " + adat.nev2).Trim(), csvCellState.texString);
              csv.Cellamodi(num2++, adat.adoszam, csvCellState.texString);
              csv.Cellamodi(num2++, adat.euadoszam, csvCellState.texString);
              csv.Cellamodi(num2++, Partnercim(adat), csvCellState.texString);
              csv.Cellamodi(num2++, folyoszamlalistaclass.bsz, csvCellState.texString);

              futo += folyoszamlalistaclass.br * (decimal) folyoszamlalistaclass.elojel;

              if (folyoszamlalistaclass.tipus != "H")
              {
                csv.Cellamodi(num2++, folyoszamlalistaclass.s45, csvCellState.texString);
                csv.Cellamodi(num2++, Convert.ToDateTime(folyoszamlalistaclass.s05));
                csv.Cellamodi(num2++, Convert.ToDateTime(folyoszamlalistaclass.eskelt));
                csv.Cellamodi(num2++, folyoszamlalistaclass.s55);
                csv.Cellamodi(num2++, folyoszamlalistaclass.br);
                csv.Cellamodi(num2++, string.Empty, csvCellState.texString);
                csv.Cellamodi(num2++, string.Empty, csvCellState.texString);
              }
              else
              {
                csv.Cellamodi(num2++, string.Empty, csvCellState.texString);
                csv.Cellamodi(num2++, string.Empty, csvCellState.texString);
                csv.Cellamodi(num2++, string.Empty, csvCellState.texString);
                csv.Cellamodi(num2++, string.Empty, csvCellState.texString);
                csv.Cellamodi(num2++, string.Empty, csvCellState.texString);
                csv.Cellamodi(num2++, Convert.ToDateTime(folyoszamlalistaclass.s05));
                csv.Cellamodi(num2++, folyoszamlalistaclass.br);
              }

              csv.Cellamodi(num2++, futo);

              csv.Write(true);
            }
          }

        ++num1;

        // The percentage counts partners, so jx is expected to be the number of partnerids.
        if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * num1 / jx), "Adatok elkészítése folyamatban... ({0} / {1})", new object[] {num1, jx}))
        {
          bbreak = true;
          break;
        }
      }
    }
  }
}
