/*
 * Prints a detailed PDF table from SQL query rows, grouped by up to three criteria that are parsed
 * from a dash-separated grouping description. PdfReszletes sets up row templates 2 to 4, runs the
 * query and picks a depth: the 3-level method calls the 2-level method for each group, which in
 * turn calls the 1-level method. Each call moves to the next row template (r + 1). At every level,
 * each distinct group code gets one drawn row. That row shows the group's name, a shortened
 * description, its t and k sums and their balance. All levels share the PR report object and its
 * row templates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
namespace naplodotnet
{
  public partial class naplodataprovider
  {
    #region >>> Munkaszámla napló Részletes analítikával <<<

    // 1. szint
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PdfReszletes1szint(kontirdataEntities _wkdc, TPDFReport PR, Listaparams par, List<munkaszamlistaclass> sorok,
        string mi, string f01, int r = 2)
    {
      // Indents deeper levels while keeping column 0 plus column 2 at 30 in total: r=2 gives 5/25,
      // r=3 gives 8/22, r=4 gives 11/19.
      PR.r[r].szelesseg[0] = 5 + ((r - 2) * 3);
      PR.r[r].szelesseg[2] = 25 - ((r - 2) * 3);

      // True only for the first row this call draws. Because every nested call starts over with
      // true, each subgroup's first row also gets true.
      Boolean jelenik = true;
      List<int> csopkod = null;
      List<munkaszamlistaclass> sors = null;
      PR.r[r].fejlecadat[1] = mi.UppercaseFirst();

      // Only MN, HN and VN select a group-code column. Any other criterion leaves csopkod null, so
      // the call draws nothing.
      if (mi == MN)
        csopkod = sorok.Select(a => a.encyc_mcsoportkod).Distinct().ToList();
      if (mi == HN)
        csopkod = sorok.Select(a => a.encyc_hcsoportkod).Distinct().ToList();
      if (mi == VN)
        csopkod = sorok.Select(a => a.encyc_vcsoportkod).Distinct().ToList();
      if (csopkod != null)
      {
        foreach (var item in csopkod)
        {
          if (mi == MN)
            sors = sorok.Where(a => a.encyc_mcsoportkod == item).ToList();
          if (mi == HN)
            sors = sorok.Where(a => a.encyc_hcsoportkod == item).ToList();
          if (mi == VN)
            sors = sorok.Where(a => a.encyc_vcsoportkod == item).ToList();
          decimal t = 0;
          decimal k = 0;
          String mnev = String.Empty;
          String mle = String.Empty;
          foreach (var sor in sors)
          {
            // The first row of the group provides the name and description. The group is never
            // empty because its code came from sorok.
            if (sor == sors.First())
            {
              mnev = (mi == MN) ? sor.mnev : (mi == HN) ? sor.khnev : sor.kvnev;
              mle = (mi == MN) ? sor.mleiras : (mi == HN) ? sor.khleiras : sor.kvleiras;
            }
            // A row adds to t when its t column equals f01 and to k when its k column equals f01.
            // It can add to both, or to neither. A null ertek counts as 0.
            if (sor.t == f01) t += sor.ertek ?? 0;
            if (sor.k == f01) k += sor.ertek ?? 0;
          }
          PR.r[r].adat[1] = mnev;
          // The description is cut to at most 30 characters, so a 45-character text keeps its
          // first 30. A null description prints as empty.
          PR.r[r].adat[2] = (mle == null) ? String.Empty : mle.Substring(0, Math.Min(30,
              mle.Length));
          PR.r[r].adat[3] = String.Format(prgvar.numformat, t);
          PR.r[r].adat[4] = String.Format(prgvar.numformat, k);
          // Only one balance column is filled. For example, t=100 and k=40 print 60 in column 5,
          // while t=40 and k=100 print 60 in column 6. Equal sums print 0 in column 5.
          if (t >= k)
          {
            PR.r[r].adat[5] = String.Format(prgvar.numformat, (t - k));
            PR.r[r].adat[6] = String.Empty;
          }
          else
          {
            PR.r[r].adat[5] = String.Empty;
            PR.r[r].adat[6] = String.Format(prgvar.numformat, (k - t));
          }
          PR.TablazatSorRajzol(r, jelenik);
          jelenik = false;
        }
      }
    }

    // 2. szint
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PdfReszletes2szint(kontirdataEntities _wkdc, TPDFReport PR, Listaparams par, List<munkaszamlistaclass> sorok,
        string mi, string almi, string f01, int r = 2)
    {
      // Same indentation rule as in the 1-level method: column 0 and column 2 always add up to 30.
      PR.r[r].szelesseg[0] = 5 + ((r - 2) * 3);
      PR.r[r].szelesseg[2] = 25 - ((r - 2) * 3);
      Boolean jelenik = true;
      List<int> csopkod = null;
      List<munkaszamlistaclass> sors = null;
      PR.r[r].fejlecadat[1] = mi.UppercaseFirst();
      // The 1-level method does not set column 2's header, so this level and the 3-level method
      // set it again at their own template row.
      PR.r[r].fejlecadat[2] = "Főkönyvi szám";

      if (mi == MN)
        csopkod = sorok.Select(a => a.encyc_mcsoportkod).Distinct().ToList();
      if (mi == HN)
        csopkod = sorok.Select(a => a.encyc_hcsoportkod).Distinct().ToList();
      if (mi == VN)
        csopkod = sorok.Select(a => a.encyc_vcsoportkod).Distinct().ToList();
      if (csopkod != null)
      {
        foreach (var item in csopkod)
        {
          if (mi == MN)
            sors = sorok.Where(a => a.encyc_mcsoportkod == item).ToList();
          if (mi == HN)
            sors = sorok.Where(a => a.encyc_hcsoportkod == item).ToList();
          if (mi == VN)
            sors = sorok.Where(a => a.encyc_vcsoportkod == item).ToList();
          decimal t = 0;
          decimal k = 0;
          String mnev = String.Empty;
          String mle = String.Empty;
          foreach (var sor in sors)
          {
            if (sor == sors.First())
            {
              mnev = (mi == MN) ? sor.mnev : (mi == HN) ? sor.khnev : sor.kvnev;
              mle = (mi == MN) ? sor.mleiras : (mi == HN) ? sor.khleiras : sor.kvleiras;
            }
            if (sor.t == f01) t += sor.ertek ?? 0;
            if (sor.k == f01) k += sor.ertek ?? 0;
          }
          PR.r[r].adat[1] = mnev;
          PR.r[r].adat[2] = (mle == null) ? String.Empty : mle.Substring(0, Math.Min(30,
              mle.Length));
          PR.r[r].adat[3] = String.Format(prgvar.numformat, t);
          PR.r[r].adat[4] = String.Format(prgvar.numformat, k);
          if (t >= k)
          {
            PR.r[r].adat[5] = String.Format(prgvar.numformat, (t - k));
            PR.r[r].adat[6] = String.Empty;
          }
          else
          {
            PR.r[r].adat[5] = String.Empty;
            PR.r[r].adat[6] = String.Format(prgvar.numformat, (k - t));
          }
          PR.TablazatSorRajzol(r, jelenik);
          jelenik = false;
          // The group's own rows become the input for the next level, which groups them by almi
          // and draws them with template r + 1 directly under this row.
          PdfReszletes1szint(_wkdc, PR, par, sors, almi, f01, r + 1);
        }
      }
    }

    // 3. szint
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PdfReszletes3szint(kontirdataEntities _wkdc, TPDFReport PR, Listaparams par, List<munkaszamlistaclass> sorok,
        string mi, string almi, string alalmi, string f01, int r = 2)
    {
      // No widths are set here because the only caller uses the default r=2. The template values 5
      // and 25 from PdfReszletes therefore apply.
      Boolean jelenik = true;
      List<int> csopkod = null;
      List<munkaszamlistaclass> sors = null;
      PR.r[r].fejlecadat[1] = mi.UppercaseFirst();
      PR.r[r].fejlecadat[2] = "Főkönyvi szám";

      if (mi == MN)
        csopkod = sorok.Select(a => a.encyc_mcsoportkod).Distinct().ToList();
      if (mi == HN)
        csopkod = sorok.Select(a => a.encyc_hcsoportkod).Distinct().ToList();
      if (mi == VN)
        csopkod = sorok.Select(a => a.encyc_vcsoportkod).Distinct().ToList();
      if (csopkod != null)
      {
        foreach (var item in csopkod)
        {
          if (mi == MN)
            sors = sorok.Where(a => a.encyc_mcsoportkod == item).ToList();
          if (mi == HN)
            sors = sorok.Where(a => a.encyc_hcsoportkod == item).ToList();
          if (mi == VN)
            sors = sorok.Where(a => a.encyc_vcsoportkod == item).ToList();
          decimal t = 0;
          decimal k = 0;
          String mnev = String.Empty;
          String mle = String.Empty;
          foreach (var sor in sors)
          {
            if (sor == sors.First())
            {
              mnev = (mi == MN) ? sor.mnev : (mi == HN) ? sor.khnev : sor.kvnev;
              mle = (mi == MN) ? sor.mleiras : (mi == HN) ? sor.khleiras : sor.kvleiras;
            }
            if (sor.t == f01) t += sor.ertek ?? 0;
            if (sor.k == f01) k += sor.ertek ?? 0;
          }
          PR.r[r].adat[1] = mnev;
          PR.r[r].adat[2] = (mle == null) ? String.Empty : mle.Substring(0, Math.Min(30,
              mle.Length));
          PR.r[r].adat[3] = String.Format(prgvar.numformat, t);
          PR.r[r].adat[4] = String.Format(prgvar.numformat, k);
          if (t >= k)
          {
            PR.r[r].adat[5] = String.Format(prgvar.numformat, (t - k));
            PR.r[r].adat[6] = String.Empty;
          }
          else
          {
            PR.r[r].adat[5] = String.Empty;
            PR.r[r].adat[6] = String.Format(prgvar.numformat, (k - t));
          }
          PR.TablazatSorRajzol(r, jelenik);
          jelenik = false;
          // Hands the subgroup rows and the two remaining criteria to the 2-level method. That
          // method then goes down one more level itself, so r reaches 4.
          PdfReszletes2szint(_wkdc, PR, par, sors, almi, alalmi, f01, r + 1);
        }
      }
    }

    // Lista kialakítása
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PdfReszletes(kontirdataEntities _wkdc, TPDFReport PR, Listaparams par, String sql, String f01)
    {
      #region >>> Sablon tábla paraméterezések <<<
      // Configures templates 2, 3 and 4, which are the only rows the three levels use (r, r+1,
      // r+2). Each template has seven columns and widths that add up to 100.
      for (int i = 2; i < 5; i++)
      {
        PR.r[i].fontsize = 8;
        PR.r[i].fejfontstyle = FontStyles.Normal;
        PR.r[i].oszlopokszama = 7;
        PR.r[i].balmargo = 0;
        PR.r[i].tablaszelesseg = 100;
        PR.r[i].fejlecadat[0] = String.Empty;
        PR.r[i].fejlecadat[1] = String.Empty;
        PR.r[i].fejlecadat[2] = "Főkönyvi szám";
        PR.r[i].szelesseg[0] = 5;
        PR.r[i].szelesseg[1] = 10;
        PR.r[i].szelesseg[2] = 25;
        PR.r[i].szelesseg[3] = 15;
        PR.r[i].szelesseg[4] = 15;
        PR.r[i].szelesseg[5] = 15;
        PR.r[i].szelesseg[6] = 15;
        PR.r[i].igazitas[3] = L.CENTER;
        PR.r[i].igazitas[4] = L.CENTER;
        PR.r[i].igazitas[5] = L.CENTER;
        PR.r[i].igazitas[6] = L.CENTER;
        PR.r[i].fejlecalavonal = false;
      }
      #endregion
      // SQL lekérdezés végrehajtása
      List<munkaszamlistaclass> sorok = _wkdc.Database.SqlQuery<munkaszamlistaclass>(sql,
          par.datumtol,
          par.datumig,
          par.idoszak_azonosito,
          f01
          ).ToList();
      
      // For example, "A - B - C" splits into three criteria, and each is trimmed before use. Split
      // always returns at least one element. A count above 3 matches no branch, so only the line
      // feed below is printed.
      String[] lista = par.csoportszempont.display.Split('-');
      int db = lista.Count();

      if (db == 1)
      {
        PdfReszletes1szint(_wkdc, PR, par, sorok, lista.First().Trim(), f01);
      }
      if (db == 2)
      {
        PdfReszletes2szint(_wkdc, PR, par, sorok, lista[0].Trim(), lista[1].Trim(), f01);
      }
      if (db == 3)
      {
        PdfReszletes3szint(_wkdc, PR, par, sorok, lista[0].Trim(), lista[1].Trim(), lista[2].Trim(), f01);
      }
      // Runs after any level of grouping and also when no group was printed.
      PR.Soremeles(4);
    }
    #endregion
  }
}
