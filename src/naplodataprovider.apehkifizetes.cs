/*
 * Prints two report lists in a cancellable background job, reporting progress after each record.
 * The first list holds apeh_ael records, which are printed as NAV check-list lines to a
 * TPDFReport. The second holds osziparam records, which become summary rows written either to a
 * TPDFReport or to a csvcreate writer. Both lists are walked once in order, and each record is
 * dispatched on its kind code. Amounts come from FokszamErtek, which sums preloaded
 * fokonyvitorzsertek entries for an account number, a month filter and an inclusive range of
 * year-months encoded as Year*100 + month. The PDF paths reuse the report's shared row templates
 * r[1] and r[2], so cells are reset or overwritten before each row is drawn.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using naplodotnet.ProgressDialog;
using System.Xml.Serialization;
using Ionic.Zip;

namespace naplodotnet
{
    /// <summary>
    /// data provider class for naplo
    /// </summary>
    public partial class naplodataprovider
    {
        /// <summary>
        /// Kind codes compared against osziparam.type. TIPUS_1 is a row summed for the number in
        /// o1, TIPUS_2 the difference of the sums for o2 and o3, TIPUS_3 a blank row, TIPUS_4 a
        /// horizontal line, and TIPUS_5 to TIPUS_7 text rows aligned left, centre and right.
        /// </summary>
        private const string TipusFokszamSor = "TIPUS_1";
        private const string TipusKulonbsegSor = "TIPUS_2";
        private const string TipusUresSor = "TIPUS_3";
        private const string TipusVonal = "TIPUS_4";
        private const string TipusBalSzoveg = "TIPUS_5";
        private const string TipusKozepSzoveg = "TIPUS_6";
        private const string TipusJobbSzoveg = "TIPUS_7";

        /// <summary>
        /// Sornyomtatás
        /// </summary>
        /// <param name="observable"></param>
        /// <param name="par"></param>
        /// <param name="vseged"></param>
        /// <param name="PDFReport"></param>
        /// <param name="_wkdc"></param>
        public void SornyomtatasPDF(ObservableCollection<apeh_ael> observable, Listaparams par, ValtozoKiertekelesehezseged vseged, TPDFReport PDFReport, kontirdataEntities _wkdc)
        {
            bool bbreak = false;
            // Total record count, used only for the progress percentage. With an empty collection
            // the loop never runs, so the division below is never reached.
            int jx = observable.Count;
            BackgroundHelper.RunInBackgroundWithCancel("NAV Listák nyomtatása...",
              (bw, we) =>
              {
                  int a = 0;
                  foreach (apeh_ael item in observable)
                  {
                      // Because && binds tighter than ||, a record passes when ertekesit is 0 and
                      // par.beszerzes is set, or ertekesit is 1 and par.ertekesites is set.
                      // Records that fail still count toward progress.
                      if (item.ertekesit == 0 && par.beszerzes || item.ertekesit == 1 && par.ertekesites)
                      {
                          // A fresh helper per accepted record, bound to the same vseged, par and
                          // PDFReport, so anything it writes to them is shared across records.
                          NAVellenorzoListaSeged nav = new NAVellenorzoListaSeged(vseged, par,PDFReport);
                          // Kinds 0, 1 and 4 differ only in the two flags passed to
                          // ReszletesSorPrintPDF: true/false, false/false and true/true. Each
                          // needs the afagyujtossorok rows first.
                          if (item.sorfajta == 0)
                          {
                              // The rows are loaded on the first record that finds them null and
                              // kept on vseged, so later records of kinds 0, 1 and 4 reuse them
                              // without querying _wkdc again.
                              if (vseged.afagyujtossorok == null)
                                 vseged.afagyujtossorok = GetAllAfagyujtossorok(_wkdc, vseged.datumtol, vseged.datumig);
                              {
                                  // The braces above are only a block, so this check runs whether
                                  // or not the load just happened. A record with null or empty
                                  // gyujtokodok prints nothing.
                                  if (!string.IsNullOrEmpty(item.gyujtokodok))
                                      nav.ReszletesSorPrintPDF(item, true, false);
                              } 
                          }
                          if (item.sorfajta == 1)
                          {
                              if (vseged.afagyujtossorok == null)
                                  vseged.afagyujtossorok = GetAllAfagyujtossorok(_wkdc, vseged.datumtol, vseged.datumig);
                              {
                                  if (!string.IsNullOrEmpty(item.gyujtokodok))
                                      nav.ReszletesSorPrintPDF(item, false, false);
                              }
                          }
                          if (item.sorfajta == 2)
                          {
                              nav.Szovegsor(item);
                          }
                          // Kind 3 only advances the PDF by 5 units. No helper method is called.
                          if (item.sorfajta == 3)
                          {
                              PDFReport.Soremeles(5);
                          }
                          if (item.sorfajta == 4)
                          {
                              if (vseged.afagyujtossorok == null)
                                  vseged.afagyujtossorok = GetAllAfagyujtossorok(_wkdc, vseged.datumtol, vseged.datumig);
                              {
                                  if (!string.IsNullOrEmpty(item.gyujtokodok))
                                      nav.ReszletesSorPrintPDF(item, true, true);
                              }
                          }
                          // Kind 5 goes to a separate printer and needs no afagyujtossorok rows.
                          // Any sorfajta outside 0 to 5 prints nothing.
                          if (item.sorfajta == 5)
                          {
                              nav.ReszletesSorPrintPDF65M(item);
                          }
                      }
                    
                      a++;
                      // The percentage uses integer division before conversion, so 3 of 8 records
                      // gives 300/8 = 37. When cancellation is reported, the loop stops and the
                      // remaining records are not printed.
                      if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), "Sornyomtatás feldolgozás... (feldolgozott/összes:{0}/{1})", a, jx))
                      {
                          bbreak = true;
                          break;
                      }
                  }
              });
        }
        /// <summary>
        /// Apéh adatok nyomtatása
        /// </summary>
        /// <param name="observable"></param>
        /// <param name="par"></param>
        /// <param name="PDFReport"></param>
        /// <param name="_wkdc"></param>
        /// <param name="csv"></param>
        public void ApehKifizetesPrintPDF(List<fokonyvitorzsertek> sorok, ObservableCollection<osziparam> observable, Listaparams par, TPDFReport PDFReport, kontirdataEntities _wkdc, csvcreate csv)
        {
            int m1,m2,m2x;
            idoszakwidthparams aktidoszak;
            string idoszakmegnevezes;
            bool b2;
            // Supplies the month bounds m1, m2 and m2x and the current period aktidoszak used in
            // every range below. b2 reaches TablazatSorRajzol only on the first PDF record,
            // because it is set to false at the end of each PDF record.
            IdoszakHatarok(par, out m1, out m2, out m2x, out aktidoszak, out idoszakmegnevezes, out b2);
            bool bbreak = false;
            int jx = observable.Count;
            BackgroundHelper.RunInBackgroundWithCancel("NAV Listák nyomtatása...",
              (bw, we) =>
              {
                  int a = 0;
                  foreach (osziparam item in observable)
                  {
                      // output 0 draws into PDFReport and output 1 fills csv. Any other value
                      // writes nothing but still advances progress.
                      if (par.output == 0)
                      {
                          // r[1] is a shared template, so every cell's style and text is reset.
                          // Otherwise values from the previous record would be drawn again.
                          for (int i = 0; i < PDFReport.r[1].oszlopokszama; i++)
                          {
                              PDFReport.r[1].cfontsstyle[i] = 0;
                              PDFReport.r[1].adat[i] = string.Empty;
                          }
                          if (item.type == TipusFokszamSor)
                          {
                              PDFReport.r[1].adat[1] = item.nev;
                              if (par.tipus == 0)
                              {
                                  // With par.tipus 0 there is a single amount column covering
                                  // datumtol's year and m1 through datumig's year and m2. For
                                  // example, 2023 with m1 1 and m2 3 sums evhonap 202301 through
                                  // 202303 inclusive.
                                  double bd = FokszamErtek(sorok, item.o1, par.teteltipus, par.datumtol.Year * 100 + m1, par.datumig.Year * 100 + m2);

                                  PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, bd);
                              }
                              if (par.tipus == 1)
                              {
                                  // With par.tipus 1, column 2 covers m2x to m2 within datumig's
                                  // year only.
                                  double ag = FokszamErtek(sorok, item.o1, par.teteltipus, par.datumig.Year * 100 + m2x, par.datumig.Year * 100 + m2);

                                  PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, ag);
                                  // Column 3 is cumulative from Year*100 of the period start, for
                                  // example 202300. This lower bound also admits entries whose
                                  // honap is 0.
                                  double be = FokszamErtek(sorok, item.o1, par.teteltipus, aktidoszak.idoszak_kezdete.Year * 100, par.datumig.Year * 100 + m2);

                                  PDFReport.r[1].adat[3] = string.Format(prgvar.numformat, be);

                              }
                              PDFReport.TablazatSorRajzol(1, b2);
                              if (par.reszletes)
                              {
                                  // Detail rows use narrower first columns. The widths are set
                                  // back to 0 and 60 after the loop, so the next summary row keeps
                                  // its normal layout.
                                  PDFReport.r[1].szelesseg[0] = 10;
                                  PDFReport.r[1].szelesseg[1] = 50;
                                  // Selects bookable accounts of the same period whose number
                                  // starts with o1, listed in account-number order. A prefix of 46
                                  // matches 46, 461, 4611 and so on.
                                  var akt = from x in _wkdc.szamlatukornaplo
                                            where x.fokszam.Substring(0, item.o1.Length) == item.o1 && x.idoszak_azonosito == par.idoszak_azonosito && x.konyvelheto == 1
                                            select x;
                                  var aktx = akt.OrderBy(y => y.fokszam);
                                  // Both values carry over between accounts. tavolsag is only
                                  // assigned for par.tipus 1, so with par.tipus 0 it stays 0 and
                                  // the non-zero test depends on osszesen alone.
                                  double osszesen = 0;
                                  double tavolsag = 0;
                                  foreach (szamlatukornaplo s in aktx)
                                  {
                                      for (int i = 0; i < PDFReport.r[1].oszlopokszama; i++)
                                      {
                                          PDFReport.r[1].cfontsstyle[i] = 0;
                                          PDFReport.r[1].adat[i] = string.Empty;
                                      }
                                      // The leading spaces indent the account number and name
                                      // under the summary row.
                                      PDFReport.r[1].adat[1] = "   " + s.fokszam + "  " + s.oszlopnev;
                                      if (par.tipus == 0)
                                      {
                                          osszesen = FokszamErtek(sorok, s.fokszam, par.teteltipus, par.datumtol.Year * 100 + m1, par.datumig.Year * 100 + m2);
                                          PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, osszesen);
                                      }
                                      if (par.tipus == 1)
                                      {
                                          osszesen = FokszamErtek(sorok, s.fokszam, par.teteltipus, par.datumig.Year * 100 + m2x, par.datumig.Year * 100 + m2);
                                          PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, osszesen);
                                          tavolsag = FokszamErtek(sorok, s.fokszam, par.teteltipus, aktidoszak.idoszak_kezdete.Year * 100, par.datumig.Year * 100 + m2);
                                          PDFReport.r[1].adat[3] = string.Format(prgvar.numformat, tavolsag);
                                      }

                                      // With par.nemnulla set, an account is drawn only when at
                                      // least one of its values is non-zero. Otherwise every
                                      // matching account is drawn.
                                      if (par.nemnulla)
                                      {
                                          if (osszesen != 0 || tavolsag != 0)
                                              PDFReport.TablazatSorRajzol(1, false);
                                      }
                                      else
                                      {
                                          PDFReport.TablazatSorRajzol(1, false);
                                      }
                                  }
                                  PDFReport.r[1].szelesseg[0] = 0;
                                  PDFReport.r[1].szelesseg[1] = 60;
                              }

                          }
                          // Difference rows use style 2 in every column and reuse the cells
                          // cleared above. adat[0] is blanked again before the name is placed in
                          // adat[1].
                          if (item.type == TipusKulonbsegSor)
                          {
                              for (int i = 0; i < PDFReport.r[1].oszlopokszama; i++)
                                  PDFReport.r[1].cfontsstyle[i] = 2;
                              PDFReport.r[1].adat[0] = string.Empty;
                              PDFReport.r[1].adat[1] = item.nev;
                              if (par.tipus == 0)
                              {
                                  double o2 = FokszamErtek(sorok, item.o2, par.teteltipus, par.datumtol.Year * 100 + m1, par.datumig.Year * 100 + m2);
                                  double o3 = FokszamErtek(sorok, item.o3, par.teteltipus, par.datumtol.Year * 100 + m1, par.datumig.Year * 100 + m2);

                                  // The row shows the sum for o2 minus the sum for o3 over the
                                  // same range. For example, 1500 minus 400 shows 1100.
                                  PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, o2 - o3);
                              }
                              if (par.tipus == 1)
                              {
                                  double o2x = FokszamErtek(sorok, item.o2, par.teteltipus, par.datumig.Year * 100 + m2x, par.datumig.Year * 100 + m2);
                                  double o3x = FokszamErtek(sorok, item.o3, par.teteltipus, par.datumig.Year * 100 + m2x, par.datumig.Year * 100 + m2);

                                  PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, o2x - o3x);
                                  double o2y = FokszamErtek(sorok, item.o2, par.teteltipus, aktidoszak.idoszak_kezdete.Year * 100, par.datumig.Year * 100 + m2);
                                  double o3y = FokszamErtek(sorok, item.o3, par.teteltipus, aktidoszak.idoszak_kezdete.Year * 100, par.datumig.Year * 100 + m2);

                                  // In the cumulative column both sums start at Year*100 of the
                                  // period start, matching the cumulative column of the
                                  // single-account rows.
                                  PDFReport.r[1].adat[3] = string.Format(prgvar.numformat, o2y - o3y);

                              }
                              PDFReport.TablazatSorRajzol(1, b2);
                          }
                          if (item.type == TipusUresSor)
                          {
                              // Draws the just-cleared r[1] as an empty table row, then feeds 5
                              // units.
                              PDFReport.TablazatSorRajzol(1, b2);
                              PDFReport.Soremeles(5);
                          }
                          if (item.type == TipusVonal)
                          {
                              // A line across the full width from 0 to 100, with a 1-unit feed on
                              // each side.
                              PDFReport.Soremeles(1);
                              PDFReport.Vonalrajzol(0, 100);
                              PDFReport.Soremeles(1);
                          }
                          if (item.type == TipusBalSzoveg)
                          {
                              // Text rows use template r[2]. Only cell 0's alignment and text are
                              // set here, so r[2]'s other cells keep whatever they last held.
                              PDFReport.r[2].igazitas[0] = 0;
                              PDFReport.r[2].adat[0] = item.nev;
                              PDFReport.TablazatSorRajzol(2, false);
                          }
                          if (item.type == TipusKozepSzoveg)
                          {
                              // Alignment 1 centres the text. The left and right variants differ
                              // only in the value 0 or 2.
                              PDFReport.r[2].igazitas[0] = 1;
                              PDFReport.r[2].adat[0] = item.nev;
                              PDFReport.TablazatSorRajzol(2, false);
                          }
                          if (item.type == TipusJobbSzoveg)
                          {
                              PDFReport.r[2].igazitas[0] = 2;
                              PDFReport.r[2].adat[0] = item.nev;
                              PDFReport.TablazatSorRajzol(2, false);
                          }
                          // From here on, every row of this list is drawn with b2 false.
                          b2 = false;
                      }
                      if (par.output == 1)
                      {
                          // Column counter for this record's cells. It starts at 1, so the name
                          // goes to column 1 and the amounts follow.
                          int z1 = 1;
                          if (item.type == TipusFokszamSor)
                          {
                              csv.Cellamodi(z1++, item.nev, csvCellState.texString);
                              if (par.tipus == 0)
                              {
                                  double bd = FokszamErtek(sorok, item.o1, par.teteltipus, par.datumtol.Year * 100 + m1, par.datumig.Year * 100 + m2);

                                  csv.Cellamodi(z1++, bd);
                              }
                              if (par.tipus == 1)
                              {
                                  double ag = FokszamErtek(sorok, item.o1, par.teteltipus, par.datumig.Year * 100 + m2x, par.datumig.Year * 100 + m2);

                                  csv.Cellamodi(z1++, ag);
                                  // In the CSV path the cumulative start is Year*100 of
                                  // idoszak_kezdete, for example 202300, the same as the PDF
                                  // path and the difference rows.
                                  double be = FokszamErtek(sorok, item.o1, par.teteltipus, aktidoszak.idoszak_kezdete.Year * 100, par.datumig.Year * 100 + m2);

                                  csv.Cellamodi(z1++, be);

                              }
                              if (par.reszletes)
                              {
                                  var akt = from x in _wkdc.szamlatukornaplo
                                            where x.fokszam.Substring(0, item.o1.Length) == item.o1 && x.idoszak_azonosito == par.idoszak_azonosito && x.konyvelheto == 1
                                            select x;
                                  var aktx = akt.OrderBy(y => y.fokszam);
                                  double osszesen = 0;
                                  double tavolsag = 0;
                                  bool kiirva = false;
                                  foreach (szamlatukornaplo s in aktx)
                                  {
                                      // Detail cells go after the summary cells. With par.tipus 0
                                      // the summary fills columns 1 and 2, so details start at 3.
                                      // With par.tipus 1 it fills 1 to 3, so details start at 4.
                                      z1 = par.tipus == 0 ? 3 : 4;
                                      if (par.tipus == 0)
                                      {
                                          osszesen = FokszamErtek(sorok, s.fokszam, par.teteltipus, par.datumtol.Year * 100 + m1, par.datumig.Year * 100 + m2);
                                          if (par.nemnulla)
                                          {
                                              // tavolsag has not been assigned in this branch and
                                              // stays 0 for par.tipus 0, so this test depends on
                                              // osszesen alone.
                                              if (osszesen != 0 || tavolsag != 0)
                                              {
                                                  csv.Cellamodi(z1++, "   " + s.fokszam + "  " + s.oszlopnev, csvCellState.texString);
                                                  csv.Cellamodi(z1++, osszesen);
                                                  csv.Write(false);
                                                  kiirva = true;
                                              }
                                          }
                                          else
                                          {
                                              csv.Cellamodi(z1++, "   " + s.fokszam + "  " + s.oszlopnev, csvCellState.texString);
                                              csv.Cellamodi(z1++, osszesen);
                                              csv.Write(false);
                                              kiirva = true;
                                          }
                                      }
                                      if (par.tipus == 1)
                                      {
                                          // Uses the same two ranges as the summary row: column
                                          // m2x to m2 within datumig's year, and cumulative from
                                          // Year*100 of the period start.
                                          osszesen = FokszamErtek(sorok, s.fokszam, par.teteltipus, par.datumig.Year * 100 + m2x, par.datumig.Year * 100 + m2);
                                          tavolsag = FokszamErtek(sorok, s.fokszam, par.teteltipus, aktidoszak.idoszak_kezdete.Year * 100, par.datumig.Year * 100 + m2);
                                          if (par.nemnulla)
                                          {
                                              if (osszesen != 0 || tavolsag != 0)
                                              {
                                                  csv.Cellamodi(z1++, "   " + s.fokszam + "  " + s.oszlopnev, csvCellState.texString);
                                                  csv.Cellamodi(z1++, osszesen);
                                                  csv.Cellamodi(z1++, tavolsag);
                                                  csv.Write(false);
                                                  kiirva = true;
                                              }
                                          }
                                          else
                                          {
                                              csv.Cellamodi(z1++, "   " + s.fokszam + "  " + s.oszlopnev, csvCellState.texString);
                                              csv.Cellamodi(z1++, osszesen);
                                              csv.Cellamodi(z1++, tavolsag);
                                              csv.Write(false);
                                              kiirva = true;
                                          }
                                      }
                                  }
                                  // kiirva records whether any detail line was written for this
                                  // account group.
                                  if (!kiirva)
                                      csv.Write(true);
                              }
                              else
                              {
                                  // Without a detail breakdown, the summary row is closed here.
                                  // With a breakdown, it is left to the detail writes above, or closed alone when none was written.
                                  csv.Write(true);
                              }


                          }
                          if (item.type == TipusKulonbsegSor)
                          {

                              // CSV difference rows put the name in column 1, the period
                              // difference in column 2, and for par.tipus 1 the cumulative
                              // difference in column 3.
                              csv.Cellamodi(z1++, item.nev, csvCellState.texString);
                              if (par.tipus == 0)
                              {
                                  double o2 = FokszamErtek(sorok, item.o2, par.teteltipus, par.datumtol.Year * 100 + m1, par.datumig.Year * 100 + m2);
                                  double o3 = FokszamErtek(sorok, item.o3, par.teteltipus, par.datumtol.Year * 100 + m1, par.datumig.Year * 100 + m2);

                                  csv.Cellamodi(z1++, o2 - o3);
                              }
                              if (par.tipus == 1)
                              {
                                  double o2x = FokszamErtek(sorok, item.o2, par.teteltipus, par.datumig.Year * 100 + m2x, par.datumig.Year * 100 + m2);
                                  double o3x = FokszamErtek(sorok, item.o3, par.teteltipus, par.datumig.Year * 100 + m2x, par.datumig.Year * 100 + m2);

                                  csv.Cellamodi(z1++, o2x - o3x);
                                  double o2y = FokszamErtek(sorok, item.o2, par.teteltipus, aktidoszak.idoszak_kezdete.Year * 100, par.datumig.Year * 100 + m2);
                                  double o3y = FokszamErtek(sorok, item.o3, par.teteltipus, aktidoszak.idoszak_kezdete.Year * 100, par.datumig.Year * 100 + m2);

                                  csv.Cellamodi(z1++, o2y - o3y);

                              }
                              // Each difference row is closed right away, as it has no detail
                              // lines.
                              csv.Write(true);
                          }
                          // Blank rows and lines both become a row closed with no cells set for
                          // this record.
                          if (item.type == TipusUresSor)
                          {
                              csv.Write(true);
                          }
                          if (item.type == TipusVonal)
                          {
                              csv.Write(true);
                          }
                          // CSV has no alignment, so the left, centre and right text kinds all
                          // write the name in column 1 the same way.
                          if (item.type == TipusBalSzoveg)
                          {
                              csv.Cellamodi(z1++, item.nev, csvCellState.texString);
                              csv.Write(true);
                          }
                          if (item.type == TipusKozepSzoveg)
                          {
                              csv.Cellamodi(z1++, item.nev, csvCellState.texString);
                              csv.Write(true);
                          }
                          if (item.type == TipusJobbSzoveg)
                          {
                              csv.Cellamodi(z1++, item.nev, csvCellState.texString);
                              csv.Write(true);
                          }
                      }
                      a++;
                      // Progress is computed the same way as in SornyomtatasPDF, so cancelling
                      // stops writing at the current record.
                      if (ProgressDialog.ProgressDialog.ReportWithCancellationCheck(bw, we, Convert.ToInt32(100 * a / jx), "Sornyomtatás feldolgozás... (feldolgozott/összes:{0}/{1})", a, jx))
                      {
                          bbreak = true;
                          break;
                      }
                  }
              });
        }

        /// <summary>
        /// Sums torzs.torzsertek over entries whose fksz matches fokszam by strproc.SzamMeglel and
        /// whose evhonap lies in the inclusive range. tipus 0 skips honap 13, tipus 2 keeps only
        /// honap 0, tipus 3 keeps only honap 13, and any other value keeps every month. With no
        /// matching entry the sum is 0.
        /// </summary>
        public double FokszamErtek(List<fokonyvitorzsertek> sorok,string fokszam, short tipus, int evhonaptol, int evhonapig)
        {
           return (from x in sorok
                   where strproc.SzamMeglel(fokszam, x.fksz) &&
                   (tipus == 0 ? x.honap != 13 :
                    tipus == 2 ? x.honap == 0 :
                    tipus == 3 ? x.honap == 13 :
                    true) && x.evhonap >= evhonaptol && x.evhonap <= evhonapig
                   select x).Sum(cx => cx.torzs.torzsertek);

        }
        /// <summary>
        /// Sums the same values for one exact year and month compared as separate fields, not as an
        /// evhonap range. With no match the result is 0.
        /// </summary>
        public double FokszamHonap(List<fokonyvitorzsertek> sorok,string fokszam, int ev,int honap)
        {
            return (from x in sorok
                    where strproc.SzamMeglel(fokszam, x.fksz) && x.ev == ev && x.honap == honap
                    select x).Sum(cx => cx.torzs.torzsertek);

        }
    }

}
