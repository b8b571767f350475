/*
 * Builds a report from rows returned by an SQL query filtered by par.halaszt, par.datumtol and
 * par.datumig. It writes a PDF table when par.output is 0 and a CSV file when it is 1. The SQL
 * text comes from afaanallistasqlosszeallit, the PDF headers from pdflistafejlecekkitolt and the
 * period text from GetIdoszakParam. Each row's alap is derived first, then rows are grouped for
 * the PDF body, and grand and per-tip totals follow the grouped rows. Rows are written inside a
 * cancellable ProgressDialog, and the method returns false after a cancel request or any
 * exception.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using naplodotnet.ProgressDialog;

namespace naplodotnet {
	
	
	public partial class naplodataprovider {
		
		/// <summary>
		/// Returns true when the report was produced, and false when the user asked to cancel or
		/// anything in the try block threw.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool afaanallista(ref Listaparams parx) {
            int dbb = 100;
            try {
    			bool CenterON = true;
    			kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
    			string idoszakstr;
    			int felhasznaloid;
    			felhasznaloid = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
				Listaparams par = parx;
				bool bbreak = false;

				// The period text is passed only to the PDF header routine.
				idoszakstr = GetIdoszakParam((int)parx.idoszak_azonosito);
				TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);

                if (par.output == 0)
                {
                    // Headers must be filled before fname is read, because par.pdffilename is
                    // taken from the report object created here.
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, idoszakstr);
                    par.pdffilename = PDFReport.fname;

                    int masf = 0;
                    // Page type 0 gives font size 8 for body and header, and any other value gives
                    // 9.
                    if (par.pdfoldaltip == 0)
                        masf = 8; else masf = 9;

                    PDFReport.r[1].fejfontsize = masf;
                    PDFReport.r[1].fontsize = masf;
                    PDFReport.r[1].fejfontstyle = 2;
                    // Style 2 is used for detailed lists or when teteltipus is 1; otherwise style
                    // 0.
                    PDFReport.r[1].fontstyle = (byte)(par.reszletes ? 2 : par.teteltipus == 1 ? 2 : 0);

					PDFReport.r[1].balmargo = 0;
					// Column widths 0+58+12+6+12+12 add up to 100, matching the table width set
					// here.
					PDFReport.r[1].tablaszelesseg = 100;
					PDFReport.r[1].oszlopokszama = 6;
					PDFReport.r[1].fejlecadat[0] = "";
					PDFReport.r[1].szelesseg[0] = 0;		// Ez a törzsvezérlés mérete
					PDFReport.r[1].fejlecadat[1] = "Név";
					PDFReport.r[1].szelesseg[1] = 58;
					PDFReport.r[1].fejlecadat[2] = "Nem";
					PDFReport.r[1].szelesseg[2] = 12;
					PDFReport.r[1].fejlecadat[3] = "Ty.";
					PDFReport.r[1].szelesseg[3] = 6;
					PDFReport.r[1].fejlecadat[4] = "Nap";
					PDFReport.r[1].szelesseg[4] = 12;
					PDFReport.r[1].fejlecadat[5] = "Alapadó";
					PDFReport.r[1].szelesseg[5] = 12;

					// Alignment code 2 is set for the four value columns 2 to 5, while the name
					// column keeps its default.
					PDFReport.r[1].igazitas[2] = 2;
					PDFReport.r[1].igazitas[3] = 2;
					PDFReport.r[1].igazitas[4] = 2;
					PDFReport.r[1].igazitas[5] = 2;
				}

				csvcreate CSV = new csvcreate();
				CSV.Listakod = par.listakod;
                if (par.output == 1)
                {
					par.pdffilename = CSV.filename;
					short sx = 1;
					CSV.Cellamodi(sx++, "Halászterület", csvCellState.texString);
					CSV.Cellamodi(sx++, "Szöveges", csvCellState.texString);
					CSV.Cellamodi(sx++, "", csvCellState.texString);
					CSV.Cellamodi(sx++, "Tétel", csvCellState.texString);
					CSV.Cellamodi(sx++, "Jogcímszám", csvCellState.texString);
					CSV.Cellamodi(sx++, "Név", csvCellState.texString);
					CSV.Cellamodi(sx++, "Email", csvCellState.texString);
					CSV.Cellamodi(sx++, "", csvCellState.texString);
					CSV.Cellamodi(sx++, "Nem", csvCellState.texString);
					CSV.Cellamodi(sx++, "Ty.", csvCellState.texString);
					CSV.Cellamodi(sx++, "Nap", csvCellState.texString);
					CSV.Cellamodi(sx++, "Alapadó", csvCellState.texString);
					CSV.Cellamodi(sx++, "TAJ szám", csvCellState.texString);
					CSV.Cellamodi(sx++, "EKHO azon.", csvCellState.texString);

					// The header row is written before any data row is added.
					CSV.Write(true);
				}

				string s1 = afaanallistasqlosszeallit(par);

				SqlParameter p1 = new SqlParameter("hterkod", par.halaszt);
				SqlParameter p2 = new SqlParameter("datumtol", par.datumtol);
				SqlParameter p3 = new SqlParameter("datumig", par.datumig);
				bool b1 = true;
				IEnumerable<afaanalclass> ie1 = _wkdc.Database.SqlQuery<afaanalclass>(s1, p1,p2,p3);
				ObservableCollection<afaanalclass> observable = new ObservableCollection<afaanalclass>(ie1);
				List<afaanalclass> alsorok = new List<afaanalclass>();
				afaanalclass sumalorsz = new afaanalclass();
				afaanalclass sumtavorsz = new afaanalclass();

				// Both subtotals start from zero before the loop adds to them.
				sumalorsz.alap = (decimal)0;
				sumalorsz.s70 = (decimal)0;
				sumtavorsz.alap = (decimal)0;
				sumtavorsz.s70 = (decimal)0;

				foreach (afaanalclass currentrecord in observable)
				{
					// When s65 is zero and s55 is not, s65 is derived from s70 and s55. For
					// example, s70 = 270 and s55 = 27 gives 100 * 270 / 27 = 1000, which mker then
					// receives with 0. Otherwise alap simply copies s65.
					if ((currentrecord.s65 == (decimal)0) && (currentrecord.s55 != (decimal)0))
					{
						currentrecord.s65 = strproc.mker(dbb * currentrecord.s70 / currentrecord.s55, 0);
						currentrecord.alap = currentrecord.s65;
					}
					else
						currentrecord.alap = currentrecord.s65;

					if (currentrecord.tip == 0)
					{
						sumalorsz.alap = sumalorsz.alap + currentrecord.alap;
						sumalorsz.s70 = sumalorsz.s70 + currentrecord.s70;

					}
					if (currentrecord.tip == 1)
					{
						sumtavorsz.alap = sumtavorsz.alap + currentrecord.alap;
						sumtavorsz.s70 = sumtavorsz.s70 + currentrecord.s70;
					}
				}

				// This grouping must run after the loop, because it keys on the updated s65. Two
				// tip-0 rows with s65 1000 and s70 270 and 30 become one row with alap 1000 and
				// s70 300.
				if (par.teteltipus == 0)
					alsorok = (from g in observable
							   group g by new { g.s65, g.tip } into hg
							   select new afaanalclass { tip = hg.Key.tip, s65 = hg.Key.s65, alap = hg.Key.s65, s70 = hg.Sum(g => g.s70) }).ToList();

				// If teteltipus is neither 0 nor 1, alsorok stays empty and the PDF body gets no
				// rows.
				if (par.teteltipus == 1)
					alsorok = (from h in observable
							   group h by new { h.hsznev } into hh
							   select new afaanalclass { hsznev = hh.Key.hsznev, s70 = hh.Sum(h => h.s70) }).ToList();

				int jx = alsorok.Count();

				// sum holds the grand total over all rows for the "Összesen:" row.
				afaanalclass sum = new afaanalclass();

				// Summed over the ungrouped rows after alap was set, so the total does not depend
				// on teteltipus.
				sum.alap = observable.Sum(r => r.alap);
				sum.s70 = observable.Sum(r => r.s70);

                if (par.output == 0) {
					ProgressDialogResult pr = ProgressDialog.ProgressDialog.Execute(System.Windows.Application.Current.MainWindow,
						"Kérem várjon lekérdezés", (bw, ev) =>
						{
							// The loop runs over every grouped row, including the last.
							for (int i = 0; i < jx; i++)
							{
								var bw1 = bw as IProgressReporter;
								if (bw1 != null)
								{
									if (bw1.CancellationPending)
     								{
                                        // bbreak is shared with the outer method and makes the
                                        // final return value false.
                                        bbreak = true;
										ev.Cancel = true;
									}
								}
                                if (par.teteltipus == 0)
                                    bw.ReportProgress((i + 1) * 100 / jx, alsorok[i].tip == 0 ? "Alanyi adózó:" : alsorok[i].tip == 1 ? "Társas vállalkozó" : "");

                                if (par.teteltipus == 1)
                                    bw.ReportProgress((i + 1) * 100 / jx, alsorok[i].hsznev == null ? "" : alsorok[i].hsznev);

								// Every row, row 0 included, is drawn.
								if (par.teteltipus == 0)
								{
									// Tip 0 and 1 get fixed labels, and any other tip gets an
									// empty name cell.
									PDFReport.r[1].adat[1] = alsorok[i].tip == 0 ? "Alanyi adózó" : alsorok[i].tip == 1 ? "Társas vállalkozó" : "";
									PDFReport.r[1].adat[2] = String.Format(prgvar.numformat, alsorok[i].alap);
									PDFReport.r[1].adat[3] = string.Empty;
									PDFReport.r[1].adat[4] = String.Format(prgvar.numformat, alsorok[i].s70);
									// The last column shows alap plus s70 for the row.
									PDFReport.r[1].adat[5] = String.Format(prgvar.numformat, alsorok[i].alap + alsorok[i].s70);
									PDFReport.TablazatSorRajzol(1, b1);
								}

								if (par.teteltipus == 1)
								{
									PDFReport.r[1].adat[1] = alsorok[i].hsznev == null ? "" : alsorok[i].hsznev;
									PDFReport.r[1].adat[2] = String.Format(prgvar.numformat, alsorok[i].alap);
									PDFReport.r[1].adat[3] = string.Empty;
									PDFReport.r[1].adat[4] = String.Format(prgvar.numformat, alsorok[i].s70);
									PDFReport.r[1].adat[5] = String.Format(prgvar.numformat, alsorok[i].alap + alsorok[i].s70);
									PDFReport.TablazatSorRajzol(1, false);
								}
							}
						}, new ProgressDialogSettings(true, true, false));
				} // 0-s

                if (par.output == 1)
                {
					// CSV output lists every ungrouped row, so jx is reset to the full row count.
					jx = observable.Count();
					ProgressDialogResult pr = ProgressDialog.ProgressDialog.Execute(System.Windows.Application.Current.MainWindow,
							  "Kérem várjon lekérdezés", (bw, ev) =>
							  {
								  for (int i = 0; i < jx; i++)
								  {
									  var bw1 = bw as IProgressReporter;
									  if (bw1 != null)
									  {
										  if (bw1.CancellationPending)
										  {
											  bbreak = true;
											  ev.Cancel = true;
										  }
									  }
									  // The percentage uses the same integer formula as the PDF
									  // loop, but with the ungrouped row count.
									  bw.ReportProgress((i + 1) * 100 / jx, observable[i].hsznev);
									  short sx = 1;
									  CSV.Cellamodi(sx++, observable[i].hterulet, csvCellState.texString);
									  CSV.Cellamodi(sx++, observable[i].halasztid, csvCellState.texString);
									  CSV.Cellamodi(sx++, "", csvCellState.texString);
									  CSV.Cellamodi(sx++,observable[i].s40, csvCellState.texString);
									  CSV.Cellamodi(sx++, observable[i].jelkod, csvCellState.texString);
									  CSV.Cellamodi(sx++, observable[i].hsznev, csvCellState.texString);
									  CSV.Cellamodi(sx++, observable[i].halaszemail, csvCellState.texString);
									  CSV.Cellamodi(sx++, "", csvCellState.texString);
									  CSV.Cellamodi(sx++, observable[i].s65, csvCellState.texString);
									  CSV.Cellamodi(sx++, observable[i].s55, csvCellState.texString);
									  CSV.Cellamodi(sx++, observable[i].s70.ToString(), csvCellState.texString);
									  CSV.Cellamodi(sx++, observable[i].alap.ToString(), csvCellState.texString);
									  CSV.Cellamodi(sx++, observable[i].taj, csvCellState.texString);
									  CSV.Cellamodi(sx++, observable[i].kifi5, csvCellState.texString);

										// Each data row is emitted right after its 14 cells are
										// filled, so cells never carry over between rows.
										CSV.Write(true);
									}
							  }, new ProgressDialogSettings(true, true, false));
				} // 1-s;

                if (par.output == 0)
                {
					// Totals come after the body: a rule, the grand total in style 2, the tip-0
					// and tip-1 subtotals, then another rule.
					PDFReport.Vonalrajzol(0, 100);

					PDFReport.r[1].fontstyle = 2;
					PDFReport.r[1].adat[1] = "Összesen:";
					PDFReport.r[1].adat[2] = String.Format(prgvar.numformat, sum.alap);
					PDFReport.r[1].adat[3] = string.Empty;
					PDFReport.r[1].adat[4] = String.Format(prgvar.numformat, sum.s70);
					// Like the body rows, each total row shows alap plus s70 in the last column.
					PDFReport.r[1].adat[5] = String.Format(prgvar.numformat, sum.alap + sum.s70);
					PDFReport.TablazatSorRajzol(1, b1);

					PDFReport.r[1].adat[1] = "Alanyi adózó összesen";
					PDFReport.r[1].adat[2] = String.Format(prgvar.numformat, sumalorsz.alap);
					PDFReport.r[1].adat[3] = string.Empty;
					PDFReport.r[1].adat[4] = String.Format(prgvar.numformat, sumalorsz.s70);
					PDFReport.r[1].adat[5] = String.Format(prgvar.numformat, sumalorsz.alap + sumalorsz.s70);
					PDFReport.TablazatSorRajzol(1, false);

					PDFReport.r[1].adat[1] = "Társas vállalks. összesen";
					PDFReport.r[1].adat[2] = String.Format(prgvar.numformat, sumtavorsz.alap);
					PDFReport.r[1].adat[3] = string.Empty;
					PDFReport.r[1].adat[4] = String.Format(prgvar.numformat, sumtavorsz.s70);
					PDFReport.r[1].adat[5] = String.Format(prgvar.numformat, sumtavorsz.alap + sumtavorsz.s70);
					PDFReport.TablazatSorRajzol(1, false);

					PDFReport.Vonalrajzol(0, 100);

					// The report is finalized before kellsave is set and before pdfSave is called.
					PDFReport.Veglegesit();
					PDFReport.kellsave = true;

					byte[] tomb = new byte[1];
					// pdfSave receives a one-byte array by reference.
					PDFReport.pdfSave(ref tomb);
                }
                // The CSV is saved only after every row was written by the progress loop.
                if (par.output == 1)
                    CSV.Save();


                // CenterON is never changed, so the result depends only on whether cancellation
                // was requested.
                return CenterON && !bbreak;
			} catch
			{
				// Any exception, including query or file errors, is reported only as false.
				return false;
			}
		}
    }
}

#pragma warning restore 1591
