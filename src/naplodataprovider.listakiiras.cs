/*
 * Writes report lists from record collections already in memory, either into a TPDFReport table or
 * into a csvcreate writer. PDF output fills the shared row templates in PDFReport.r (r[0] for
 * captions, r[1] for detail lines, r[2] for totals) and draws each one with TablazatSorRajzol, so
 * fill-then-draw order matters and values left in a template carry into later draws. CSV output
 * sets cells column by column with Cellamodi and closes each record with Write(true). Most loops
 * are wrapped in a lambda that takes a BackgroundWorker and DoWorkEventArgs, but the lambda is
 * called directly, so it runs synchronously on the caller's thread while
 * ProgressDialog.ReportWithCancellationCheck reports progress and can end the loop early. Lookups
 * through kontirdataEntities supply names for VAT types, collection codes, partners and partner
 * types, and three of the CSV methods ask for the target file with a save dialog before writing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using naplodotnet.ProgressDialog;



namespace naplodotnet
{
    public partial class naplodataprovider
    {

        #region afaanal

        /// <summary>
        /// Draws one table row per VAT type, where the first record of each afatipid group stands
        /// for the whole group, then a totals row in r[2]. The totals add up the alap and s70 of
        /// those representative records only, not of every record in observable. When
        /// par.teteltipus is 0, each row is labelled with the type's afabiznev. When it is 1, each
        /// row is labelled by the record's afagyujt code and followed by its deduplicated sub-rows.
        /// Any other teteltipus draws no detail rows but still produces the totals row.
        /// </summary>
        public void afaanallistaanal(TPDFReport PDFReport, System.Collections.ObjectModel.ObservableCollection<afaanalclass> observable, Listaparams par)
        {
            // One data context is created for this call and serves every name lookup made in the
            // loop.
            kontirdataEntities _wkdc = new kontirdataEntities();
            // r[1] is the detail row template; its print flag and feher setting are fixed before
            // any row is drawn.
            PDFReport.r[1].feher = prgsettings.trring;
            PDFReport.r[1].nyomtat = true;
            // GroupBy keeps groups in the order in which their keys first appear, so afatipid
            // values 3, 1, 3, 2 in observable give rows for 3, 1 and 2, each taken from the first
            // record with that id.
            var alsorok = (from c in observable group c by c.afatipid into g select g.FirstOrDefault()).ToList();
            afaanalclass sumi = new afaanalclass();
            PDFReport.r[0].felirat = strproc.ekezettelenito(prgsettings.cegnev);
            PDFReport.r[0].felirat1 = par.datumstring;
            // b1 is passed as true only to the first TablazatSorRajzol call for r[1] and as false
            // from then on.
            bool b1 = true;
            // jx is the number of groups and serves as the denominator of the progress percentage.
            int jx = alsorok.Count;
            PDFReport.r[1].sbold = true;
            bool bbreak = false;

            // The worker is never started with RunWorkerAsync; it is only handed to the lambda as
            // the sender that ReportWithCancellationCheck receives.
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            worker.ReportProgress(0);
            // The lambda is invoked directly below, so the loop runs on the calling thread and the
            // totals row is drawn only after it returns.
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (
                (s, we) =>
                {
                    int a = 0;
                    foreach (var c in alsorok)
                    {
                        // The totals take each representative's own values; for example, two types
                        // with alap 1000 and 2000 give sumi.alap 3000.
                        sumi.alap += c.alap;
                        sumi.s70 += c.s70;
                        if (par.teteltipus == 0)
                        {
                            // Expects an afatip row for every afatipid. If none matches,
                            // FirstOrDefault yields null and reading afabiznev throws.
                            string afabiznev = _wkdc.afatip.Where(x => x.afatipid == c.afatipid).FirstOrDefault().afabiznev;
                            PDFReport.r[1].adat[1] = afabiznev;
                            PDFReport.r[1].adat[2] = String.Format(prgvar.numformat, c.alap); ;
                            PDFReport.r[1].adat[3] = String.Format(prgvar.numformat, c.s55);
                            PDFReport.r[1].adat[4] = String.Format(prgvar.numformat, c.s70);
                            // The last column is base plus VAT, so alap 1000 and s70 270 give
                            // 1270. s55 is printed as it is and takes no part in the sum.
                            PDFReport.r[1].adat[5] = String.Format(prgvar.numformat, c.alap + c.s70);

                            PDFReport.TablazatSorRajzol(1, b1);
                            b1 = false;
                            // afaanallistareszletes changes the report's row definitions and also
                            // draws through r[1], so r[1].adat[1] and adat[2] hold its last values
                            // until the next type overwrites them.
                            if (par.reszletes) afaanallistareszletes(PDFReport, observable, par, c);
                        }
                        if (par.teteltipus == 1)
                        {
                            // A missing collection code is allowed here: a null result prints
                            // "Nincs megadva" instead of throwing.
                            var gyuj = _wkdc.apeh_agy.Where(x => x.gyujto_kod == c.afagyujt).FirstOrDefault();
                            PDFReport.r[1].adat[1] = (gyuj != null ? gyuj.gyujto_kod + " - " + gyuj.megnevezes : "Nincs megadva");
                            PDFReport.r[1].adat[2] = String.Format(prgvar.numformat, c.alap); ;
                            PDFReport.r[1].adat[3] = String.Format(prgvar.numformat, c.s55);
                            PDFReport.r[1].adat[4] = String.Format(prgvar.numformat, c.s70);
                            PDFReport.r[1].adat[5] = String.Format(prgvar.numformat, c.alap + c.s70);

                            PDFReport.TablazatSorRajzol(1, b1);
                            b1 = false;

                            // Sub-rows are the records that share this afagyujt, reduced to one
                            // per distinct (alap, afatipid) pair. Records that differ only in
                            // other fields, such as s70, collapse into the first one found.
                            List<afaanalclass> c1 = (from x in observable where x.afagyujt == c.afagyujt select x).GroupBy(x => new { ap = x.alap, afaid = x.afatipid }).Select(y => y.FirstOrDefault()).ToList();
                            // While the sub-rows are drawn, the first two columns become 10 and 48
                            // wide, which together equal the 58 restored below. Font style 2 is
                            // used only for detailed output.
                            PDFReport.r[1].szelesseg[0] = 10;
                            PDFReport.r[1].szelesseg[1] = 48;
                            PDFReport.r[1].fontstyle = (par.reszletes ? 2 : 0);
                            foreach (var aitem in c1)
                            {
                                string afabiznev = _wkdc.afatip.Where(x => x.afatipid == aitem.afatipid).FirstOrDefault().afabiznev;
                                PDFReport.r[1].adat[1] = afabiznev;
                                PDFReport.r[1].adat[2] = String.Format(prgvar.numformat, aitem.alap); ;
                                PDFReport.r[1].adat[3] = String.Format(prgvar.numformat, aitem.s55);
                                PDFReport.r[1].adat[4] = String.Format(prgvar.numformat, aitem.s70);
                                PDFReport.r[1].adat[5] = String.Format(prgvar.numformat, aitem.alap + aitem.s70);
                                // b1 is already false at this point, because the group row above
                                // has been drawn.
                                PDFReport.TablazatSorRajzol(1, b1);
                                if (par.reszletes)
                                {
                                    // Copies the group's code onto the sub-record itself, inside
                                    // observable, before the detail call filters observable by
                                    // ctetel.afagyujt.
                                    aitem.afagyujt = c.afagyujt;
                                    afaanallistareszletes(PDFReport, observable, par, aitem);
                                }

                            }
                            // Inside this branch teteltipus is 1, so the expression yields 2
                            // whether or not reszletes is set, and later group rows keep that
                            // style.
                            PDFReport.r[1].fontstyle = (par.reszletes ? 2 : (par.teteltipus == 1 ? 2 : 0));
                            PDFReport.r[1].szelesseg[0] = 0;
                            PDFReport.r[1].szelesseg[1] = 58;
                            // A full-width line and two line feeds close each collection group.
                            PDFReport.Vonalrajzol(0, 100);
                            PDFReport.Soremeles(2);
                        }
                        // a counts processed groups. With jx 8, after the third group the
                        // percentage is 100*3/8 = 37 by integer division.
                        a++;

                        // When the check returns true the loop stops, and the totals row below is
                        // still drawn from whatever has been summed so far.
                        if
                        (
                                ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                (
                                    s,
                                    we,
                                    Convert.ToInt32(100 * a / jx),
                                    (string)"Feldolgozva: {0} / {1}", a, jx
                                )
                        )
                        {
                            bbreak = true;
                            break;
                        }

                    }
                }
            );
            // Runs the loop now. The DoWorkEventArgs with a null argument exists only to be passed
            // as we to the progress check.
            work(worker, new DoWorkEventArgs(null));
            // The s68 column of the totals row holds the summed base amount plus the summed VAT.
            sumi.s68 = sumi.alap + sumi.s70;
            PDFReport.r[2].adat[1] = String.Format(prgvar.numformat, sumi.alap); ;
            PDFReport.r[2].adat[2] = String.Format(prgvar.numformat, sumi.s70);
            PDFReport.r[2].adat[3] = String.Format(prgvar.numformat, sumi.s68);
            PDFReport.TablazatSorRajzol(2);
        }

        /// <summary>
        /// Uses the same table shape as afaanallistaanal, but draws one row per record with no
        /// grouping and no database lookups: name, base, VAT and their sum, then a totals row in
        /// r[2].
        /// </summary>
        public void vsafaanallistaanal(TPDFReport PDFReport, System.Collections.ObjectModel.ObservableCollection<vsafaanalclass> observable, Listaparams par)
        {
            PDFReport.r[1].feher = prgsettings.trring;
            PDFReport.r[1].nyomtat = true;
            var alsorok = observable.ToList();
            // The explicit zeros matter because alap and s70 take ?? on the records, so they are
            // nullable. A sum that started at null would stay null after every +=.
            vsafaanalclass sumi = new vsafaanalclass { alap = 0, s70 = 0 };
            PDFReport.r[0].felirat = strproc.ekezettelenito(prgsettings.cegnev);
            PDFReport.r[0].felirat1 = par.datumstring;
            bool b1 = true;
            int jx = alsorok.Count;
            PDFReport.r[1].sbold = true;
            bool bbreak = false;

            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (
                (s, we) =>
                {
                    int a = 0;
                    foreach (vsafaanalclass c in alsorok)
                    {
                        // Nulls count as zero only in the totals; the row formats the raw values,
                        // and String.Format prints a null argument as empty. For example, alap
                        // 1000 with s70 null adds 1000 and 0, while the row shows 1000, an empty
                        // VAT cell and an empty sum, because a nullable sum with a null operand is
                        // null.
                        sumi.alap += c.alap ?? 0;
                        sumi.s70 += c.s70 ?? 0;

                        PDFReport.r[1].adat[0] = c.nev;
                        PDFReport.r[1].adat[1] = String.Format(prgvar.numformat, c.alap);
                        PDFReport.r[1].adat[2] = String.Format(prgvar.numformat, c.s70);
                        PDFReport.r[1].adat[3] = String.Format(prgvar.numformat, c.alap + c.s70);
                        PDFReport.TablazatSorRajzol(1, b1);
                        b1 = false;
                        // The detail call receives the whole collection together with the current
                        // record.
                        if (par.reszletes) vsafaanallistareszletes(PDFReport, observable, par, c);
                        a++;

                        if
                        (
                                ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                (
                                    s,
                                    we,
                                    Convert.ToInt32(100 * a / jx),
                                    "Feldolgozva: {0} / {1}", a, jx
                                )
                        )
                        {
                            bbreak = true;
                            break;
                        }

                    }
                }
            );
            work(worker, new DoWorkEventArgs(null));
            PDFReport.r[2].adat[1] = String.Format(prgvar.numformat, sumi.alap);
            PDFReport.r[2].adat[2] = String.Format(prgvar.numformat, sumi.s70);
            // The grand total is the sum of the two totals; for example, 5000 and 1350 print 6350.
            PDFReport.r[2].adat[3] = String.Format(prgvar.numformat, sumi.alap + sumi.s70);
            PDFReport.TablazatSorRajzol(2);
        }


        /// <summary>
        /// Writes one 16-cell CSV line per record of observable, with no grouping and no totals
        /// line. PDFReport only has its r[1] flags set, and nothing is drawn to it.
        /// </summary>
        public void afaanallistacsv(ObservableCollection<afaanalclass> observable, csvcreate csv, Listaparams par, TPDFReport PDFReport)
        {
            kontirdataEntities _wkdc = new kontirdataEntities();
            PDFReport.r[1].feher = prgsettings.trring;
            PDFReport.r[1].nyomtat = true;
            var alsorok = observable.ToList();
            afaanalclass sumi = new afaanalclass();
            int jx = alsorok.Count;
            PDFReport.r[1].sbold = false;
            bool bbreak = false;
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (

                (s, we) =>
                {
                    int a = 0;
                    foreach (afaanalclass c in observable)
                    {
                        // cc restarts at 1 for each line, and the post-increment assigns
                        // consecutive columns, so the call order below is the column order.
                        // Inserting or removing a call shifts every later column.
                        short cc = 1;
                        csv.Cellamodi(cc++, par.datumtol);
                        csv.Cellamodi(cc++, par.datumig);
                        csv.Cellamodi(cc++, par.fokonyviszamtol, csvCellState.texString);
                        csv.Cellamodi(cc++, strproc.KonyvtipToString(c.konyvtip), csvCellState.texString);
                        // valap 1 prints "Igen"; any other value leaves the cell empty.
                        csv.Cellamodi(cc++, c.valap == 1 ? "Igen" : String.Empty, csvCellState.texString);
                        csv.Cellamodi(cc++, c.afadat);
                        csv.Cellamodi(cc++, c.s35, csvCellState.texString);
                        csv.Cellamodi(cc++, c.nev, csvCellState.texString);
                        csv.Cellamodi(cc++, c.adosz, csvCellState.texString);
                        csv.Cellamodi(cc++, c.euadosz, csvCellState.texString);
                        csv.Cellamodi(cc++, c.s45, csvCellState.texString);
                        // elojel is applied as a sign factor to the base, the VAT and their sum,
                        // but not to s55. For example, alap 1000, s70 270 and elojel -1 give
                        // -1000, -270 and -1270.
                        csv.Cellamodi(cc++, (c.alap * c.elojel));
                        csv.Cellamodi(cc++, c.s55);
                        csv.Cellamodi(cc++, (c.s70 * c.elojel));
                        csv.Cellamodi(cc++, (c.alap * c.elojel + (c.s70 * c.elojel)));
                        csv.Cellamodi(cc++, c.afagyujt, csvCellState.texString);
                        // Write(true) is called once per record, after all 16 of its cells have
                        // been set.
                        csv.Write(true);
                        a++;
                        // jx equals the number of records iterated, so the percentage reaches 100
                        // on the last line; a true result ends the export after the current
                        // record.
                        if
                        (
                                ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                (
                                    s,
                                    we,
                                    Convert.ToInt32(100 * a / jx),
                                    (string)"Feldolgozva: {0} / {1}", a, jx
                                )
                        )
                        {
                            bbreak = true;
                            break;
                        }


                    }
                }
            );
            work(worker, new DoWorkEventArgs(null));

        }

        /// <summary>
        /// Writes the same 16-column layout as afaanallistacsv, one line per vsafaanalclass record,
        /// with no totals line.
        /// </summary>
        public void vsafaanallistacsv(ObservableCollection<vsafaanalclass> observable, csvcreate csv, Listaparams par, TPDFReport PDFReport)
        {
            PDFReport.r[1].feher = prgsettings.trring;
            PDFReport.r[1].nyomtat = true;
            var alsorok = observable.ToList();
            vsafaanalclass sumi = new vsafaanalclass();
            // jx counts the list copy, which has as many items as the observable collection the
            // loop walks.
            int jx = alsorok.Count;
            PDFReport.r[1].sbold = false;
            bool bbreak = false;
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (
                (s, we) =>
                {
                    int a = 0;
                    foreach (vsafaanalclass c in observable)
                    {
                        short cc = 1;
                        csv.Cellamodi(cc++, par.datumtol);
                        csv.Cellamodi(cc++, par.datumig);
                        csv.Cellamodi(cc++, par.fokonyviszamtol, csvCellState.texString);
                        csv.Cellamodi(cc++, strproc.KonyvtipToString(c.konyvtip), csvCellState.texString);
                        csv.Cellamodi(cc++, c.valap == 1 ? "Igen" : String.Empty, csvCellState.texString);
                        csv.Cellamodi(cc++, c.afadat);
                        csv.Cellamodi(cc++, c.s35, csvCellState.texString);
                        csv.Cellamodi(cc++, c.nev, csvCellState.texString);
                        csv.Cellamodi(cc++, c.adosz, csvCellState.texString);
                        csv.Cellamodi(cc++, c.euadosz, csvCellState.texString);
                        csv.Cellamodi(cc++, c.s45, csvCellState.texString);
                        // Unlike vsafaanallistaanal, this method does not replace nulls: a null
                        // alap makes both the product and the sum null, and those cells receive
                        // null.
                        csv.Cellamodi(cc++, (c.alap * c.elojel));
                        csv.Cellamodi(cc++, c.s55);
                        csv.Cellamodi(cc++, (c.s70 * c.elojel));
                        csv.Cellamodi(cc++, (c.alap * c.elojel + (c.s70 * c.elojel)));
                        csv.Cellamodi(cc++, c.afagyujt, csvCellState.texString);
                        csv.Write(true);
                        a++;
                        if
                        (
                                ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                (
                                    s,
                                    we,
                                    Convert.ToInt32(100 * a / jx),
                                    "Feldolgozva: {0} / {1}", a, jx
                                )
                        )
                        {
                            bbreak = true;
                            break;
                        }

                    }
                }
            );
            work(worker, new DoWorkEventArgs(null));

        }

        /// <summary>
        /// Walks the VAT-type representatives only to drive the progress count and the lookups.
        /// Output comes solely from the single afaanallistareszletes45 call, so the CSV gets lines
        /// only when teteltipus is 1 and reszletes is set.
        /// </summary>
        public void afaanallistacsv45(ObservableCollection<afaanalclass> observable, csvcreate csv, Listaparams par, TPDFReport PDFReport)
        {
            kontirdataEntities _wkdc = new kontirdataEntities();
            PDFReport.r[1].feher = prgsettings.trring;
            PDFReport.r[1].nyomtat = true;
            // One representative per VAT type, as in the PDF version; the single detail call below
            // writes the whole collection.
            var alsorok = (from c in observable group c by c.afatipid into g select g.FirstOrDefault()).ToList();
            afaanalclass sumi = new afaanalclass();
            // jx counts VAT-type groups, not the records that the detail call writes.
            int jx = alsorok.Count;
            PDFReport.r[1].sbold = true;
            bool bbreak = false;
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (

                (s, we) =>
                {
                    int a = 0;
                    foreach (var c in alsorok)
                    {
                        sumi.alap += c.alap;
                        sumi.s70 += c.s70;

                        if (par.teteltipus == 0)
                        {
                            string afabiznev = _wkdc.afatip.Where(x => x.afatipid == c.afatipid).FirstOrDefault().afabiznev;
                        }
                        if (par.teteltipus == 1)
                        {
                            // The collection-code lookup tolerates a missing code, because its
                            // result is never dereferenced.
                            var gyuj = _wkdc.apeh_agy.Where(x => x.gyujto_kod == c.afagyujt).FirstOrDefault();

                            if (par.reszletes && a == 0)
                            {
                                // The call writes every record of the collection, so it is made
                                // only for the first VAT type processed.
                                afaanallistareszletes45(observable, par, c, csv);
                            }

                            
                        }
                        a++;
                        if
                        (
                                ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                (
                                    s,
                                    we,
                                    Convert.ToInt32(100 * a / jx),
                                    (string)"Feldolgozva: {0} / {1}", a, jx
                                )
                        )
                        {
                            bbreak = true;
                            break;
                        }
                        

                    }
                }
            );
            work(worker, new DoWorkEventArgs(null));
            

        }

        /// <summary>
        /// Writes one 12-cell CSV line per record. Unlike the other exports, it fills in a zero s65
        /// from s70 and s55 and marks such lines with "Igen".
        /// </summary>
        public void afaanallistacsvkiegalap(ObservableCollection<afaanalclass> observable, csvcreate csv, Listaparams par, TPDFReport PDFReport)
        {
            kontirdataEntities _wkdc = new kontirdataEntities();
            PDFReport.r[1].feher = prgsettings.trring;
            PDFReport.r[1].nyomtat = true;
            // jx is the record count, which matches the records the loop walks.
            var alsorok = observable.ToList();
            afaanalclass sumi = new afaanalclass();
            int jx = alsorok.Count;
            PDFReport.r[1].sbold = false;
            bool bbreak = false;
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (
                (s, we) =>
                {
                    // kval is the factor 100 used when s65 is rebuilt from s70 and s55.
                    int kval = 100;
                    int a = 0;
                    foreach (afaanalclass c in observable)
                    {
                        short cc = 1;
                        csv.Cellamodi(cc++, par.datumtol);
                        csv.Cellamodi(cc++, par.datumig);
                        // With par.vevok 0, a record with tip 1 gets "Halaszto: " followed by
                        // par.halaszt; with any other vevok, it gets "Utalvany miatt". A tip other
                        // than 1 leaves the cell empty in both cases.
                        csv.Cellamodi(cc++, par.vevok == 0 ? (c.tip == 1 ? "Halaszto: " + par.halaszt.ToString() : String.Empty) : c.tip == 1 ? "Utalvany miatt" : String.Empty, csvCellState.texString);
                        csv.Cellamodi(cc++, c.teljdat);
                        csv.Cellamodi(cc++, c.s35, csvCellState.texString);
                        csv.Cellamodi(cc++, c.megnev, csvCellState.texString);
                        csv.Cellamodi(cc++, c.adosz, csvCellState.texString);
                        // s65 is rebuilt only when it is zero and s55 is non-zero; the s55 test
                        // guards the division. For example, s70 270 and s55 27 give 100*270/27 =
                        // 1000 before strproc.mker is applied with 0, and the flag cell reads
                        // "Igen".
                        if (c.s65 == 0 && c.s55 != 0)
                        {
                            // The result is stored in the record itself. A later export of the
                            // same collection therefore finds s65 non-zero and leaves the flag
                            // cell empty.
                            c.s65 = strproc.mker((decimal)kval * c.s70 / c.s55, 0);
                            csv.Cellamodi(cc++, "Igen", csvCellState.texString);
                        }
                        else
                        {
                            csv.Cellamodi(cc++, "", csvCellState.texString);
                        }
                        csv.Cellamodi(cc++, c.s65);
                        csv.Cellamodi(cc++, c.s55);
                        csv.Cellamodi(cc++, c.s70);
                        // The total uses s65, which by now includes any rebuilt value: in the
                        // example above, 1000 + 270 = 1270.
                        csv.Cellamodi(cc++, (c.s65 + c.s70));
                        csv.Cellamodi(cc++, c.afagyujt, csvCellState.texString);

                       
                        csv.Write(true);
                        a++;
                        if
                        (
                                ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                (
                                    s,
                                    we,
                                    Convert.ToInt32(100 * a / jx),
                                    (string)"Feldolgozva: {0} / {1}", a, jx
                                )
                        )
                        {
                            bbreak = true;
                            break;
                        }
                        

                    }
                }
            );
            work(worker, new DoWorkEventArgs(null));

        }

        /// <summary>
        /// Deletes row 0 of the report and adds a three-column row definition (Ssz., Számlatípus,
        /// Alapösszeg) created with nyomtat false. It then draws through r[1] one line per distinct
        /// (alap, afatipid) pair among the records that share ctetel.afagyujt, showing the VAT type
        /// name and the base.
        /// </summary>
        public void afaanallistareszletes(TPDFReport PDFReport, System.Collections.ObjectModel.ObservableCollection<afaanalclass> observable, Listaparams par, afaanalclass ctetel)
        {
            kontirdataEntities _wkdc = new kontirdataEntities();
            // The column widths add up to 7 + 45 + 25 = 77. All captions are right-aligned, and
            // only the Számlatípus data is left-aligned.
            TPDFTABLAOSZLOP[] o = new[] {
                new TPDFTABLAOSZLOP
                (
                    felirat:"Ssz.",
                    szelesseg:7,
                    adat:"",
                    adatigazitas:TPDFSZovegIgazitas.Jobb,
                    feliratigazitas:TPDFSZovegIgazitas.Jobb),
                new TPDFTABLAOSZLOP( felirat:"Számlatípus",
                    szelesseg:45,
                    adat:"",
                    adatigazitas:TPDFSZovegIgazitas.Bal,
                    feliratigazitas:TPDFSZovegIgazitas.Jobb),
                new TPDFTABLAOSZLOP( felirat:"Alapösszeg",
                    szelesseg:25,
                    adat:"",
                    adatigazitas:TPDFSZovegIgazitas.Jobb,
                    feliratigazitas:TPDFSZovegIgazitas.Jobb)
            };
            // DeleteRow(0) and AddRow run on every call, so each call made from afaanallistaanal
            // changes the shared report's rows again.
            PDFReport.DeleteRow(0);
            PDFReport.AddRow
            (
                new TPDFReportRow
                (
                    old: o,
                    sz: false,
                    v: false,
                    fsize: 0,
                    nyomtat: false,
                    feher: false,
                    nc: new int[] { }
                )
            );
            // The filter and dedupe match afaanallistaanal's teteltipus 1 branch. Every sub-row
            // passed from there carries its group's afagyujt, so each of those calls lists the
            // same set of lines.
            List<afaanalclass> c1 = (from x in observable where x.afagyujt == ctetel.afagyujt select x).GroupBy(x => new { ap = x.alap, afaid = x.afatipid }).Select(y => y.FirstOrDefault()).ToList();
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            // a is fresh for each call, and progress here is measured against c1.Count.
            int a = 0;
            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (

                (s, we) =>
                {

                    foreach (var aitem in c1)
                    {
                        // Expects an afatip row for every afatipid present; otherwise reading
                        // afabiznev on the null result throws.
                        string afabiznev = _wkdc.afatip.Where(x => x.afatipid == aitem.afatipid).FirstOrDefault().afabiznev;

                        PDFReport.r[1].adat[1] = afabiznev;
                        PDFReport.r[1].adat[2] = String.Format(prgvar.numformat, aitem.alap);
                        // Every detail line is drawn with the flag false.
                        PDFReport.TablazatSorRajzol(1, false);

                        a++;
                        if
                        (
                                ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                (
                                    s,
                                    we,
                                    Convert.ToInt32(100 * a / c1.Count),
                                    (string)"Feldolgozva: {0} / {1}", a, c1.Count
                                )
                        )
                        {
                            // Stopping here ends only this detail list; the calling loop then
                            // reaches its own progress check.
                            break;
                        }

                    }

                }
            );
            work(worker, new DoWorkEventArgs(null));

        }

        /// <summary>
        /// Writes every record of observable as one CSV line in the same 16-column layout as
        /// afaanallistacsv, whatever ctetel is.
        /// </summary>
        public void afaanallistareszletes45(System.Collections.ObjectModel.ObservableCollection<afaanalclass> observable, Listaparams par, afaanalclass ctetel, csvcreate csv)
        {
            kontirdataEntities _wkdc = new kontirdataEntities();
           

            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            
            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (

                (s, we) =>
                {
                    
                    int a = 0;
                    foreach (afaanalclass c in observable)
                    {
                        short cc = 1;
                        csv.Cellamodi(cc++, par.datumtol);
                        csv.Cellamodi(cc++, par.datumig);
                        csv.Cellamodi(cc++, par.fokonyviszamtol, csvCellState.texString);
                        csv.Cellamodi(cc++, strproc.KonyvtipToString(c.konyvtip), csvCellState.texString);
                        csv.Cellamodi(cc++, c.valap == 1 ? "Igen" : String.Empty, csvCellState.texString);
                        csv.Cellamodi(cc++, c.afadat);
                        csv.Cellamodi(cc++, c.s35, csvCellState.texString);
                        csv.Cellamodi(cc++, c.nev, csvCellState.texString);
                        csv.Cellamodi(cc++, c.adosz, csvCellState.texString);
                        csv.Cellamodi(cc++, c.euadosz, csvCellState.texString);
                        csv.Cellamodi(cc++, c.s45, csvCellState.texString);
                        csv.Cellamodi(cc++, (c.alap * c.elojel));
                        csv.Cellamodi(cc++, c.s55);
                        csv.Cellamodi(cc++, (c.s70 * c.elojel));
                        csv.Cellamodi(cc++, ((c.alap * c.elojel) + (c.s70 * c.elojel)));
                        csv.Cellamodi(cc++, c.afagyujt, csvCellState.texString);
                        csv.Write(true);
                        a++;
                        if
                        (
                                ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                (
                                    s,
                                    we,
                                    Convert.ToInt32(100 * a / observable.ToList().Count),
                                    (string)"Feldolgozva: {0} / {1}", a, observable.ToList().Count
                                )
                        )
                        {
                            break;
                        }
                        
                    }

                }
            );
            work(worker, new DoWorkEventArgs(null));

        }

        #endregion

        #region afaosszesito


        /// <summary>
        /// Asks for a CSV file name first. Once it is confirmed, writes one 8-cell line per record,
        /// in one of two forms chosen by utalvany.
        /// </summary>
        public void afaosszesitocsv(ObservableCollection<afaanalclass> observable, csvcreate csv, Listaparams par, bool utalvany)
        {
            kontirdataEntities _wkdc = new kontirdataEntities();
           
            var alsorok = observable.ToList();
            // jx is the record count, and the loop in either branch walks the same records.
            int jx = alsorok.Count;
            bool bbreak = false;
            // The dialog opens in the Naplo folder under prgsettings.rootpath and lists only .csv
            // files.
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog { InitialDirectory = prgsettings.rootpath + "\\Naplo", Filter = "CSV (*.csv)|*.csv" };

            // ShowDialog returns a nullable bool. Both false and null leave the method before
            // csv.filename is set or any line is written.
            Nullable<bool> result = dlg.ShowDialog();
            string path;
            if (result != true)
                return;
            else
                path = dlg.FileName;
            // The chosen path is set on csv before any cell is written.
            csv.filename = path;

            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (

                (s, we) =>
                {
                    int a = 0;

                    if(!utalvany)
                    {
                        foreach (afaanalclass c in observable)
                        {
                            short cc = 1;
                            csv.Cellamodi(cc++, par.datumtol);
                            csv.Cellamodi(cc++, par.datumig);
                            // konyvtip 0 prints "Napló", 5 prints "Napló bejegyzés", and every
                            // other value prints "Kontírozó alapkönyv".
                            csv.Cellamodi(cc++, c.konyvtip == 0 ? "Napló" : c.konyvtip == 5 ? "Napló bejegyzés" : "Kontírozó alapkönyv", csvCellState.texString);
                            csv.Cellamodi(cc++, c.euafa + ":" + c.nkk);
                            csv.Cellamodi(cc++, c.afagyujt, csvCellState.texString);
                            // Here elojel works as a marker, not as a sign: 1 labels the line as
                            // including the opening balance, and any other value labels it as the
                            // period's movements.
                            csv.Cellamodi(cc++, c.elojel == 1 ? "Nyitóegyenleggel összesen" : "Tárgyidőszaki műveletekkel");
                            // Amounts are written as absolute values, so their sign is dropped:
                            // alap -500 and s70 -135 appear as 500 and 135.
                            csv.Cellamodi(cc++, Math.Abs(c.alap));
                            csv.Cellamodi(cc++, Math.Abs(c.s70));
                            csv.Write(true);
                            a++;
                            if
                            (
                                    ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                    (
                                        s,
                                        we,
                                        Convert.ToInt32(100 * a / jx),
                                        (string)"Feldolgozva: {0} / {1}", a, jx
                                    )
                            )
                            {
                                bbreak = true;
                                break;
                            }


                        }
                    }
                    else
                    {
                       
                        // This form writes fixed label texts and uses c.af instead of c.euafa in
                        // the fourth cell. The amounts are made absolute in the same way.
                        foreach (afaanalclass c in observable)
                        {
                            short cc = 1;
                            csv.Cellamodi(cc++, par.datumtol);
                            csv.Cellamodi(cc++, par.datumig);
                            csv.Cellamodi(cc++, "Utalvány", csvCellState.texString);
                            csv.Cellamodi(cc++, c.af + ":" + c.nkk);
                            csv.Cellamodi(cc++, c.afagyujt, csvCellState.texString);
                            csv.Cellamodi(cc++, "Nyitóegyenleggel összesen, Utalvánnyal");
                            csv.Cellamodi(cc++, Math.Abs(c.alap));
                            csv.Cellamodi(cc++, Math.Abs(c.s70));
                            csv.Write(true);
                            a++;
                            if
                            (
                                    ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                    (
                                        s,
                                        we,
                                        Convert.ToInt32(100 * a / jx),
                                        (string)"Feldolgozva: {0} / {1}", a, jx
                                    )
                            )
                            {
                                bbreak = true;
                                break;
                            }


                        }
                    }
                }
            );
            work(worker, new DoWorkEventArgs(null));

        }

        #endregion

        #region folyoszamla

        /// <summary>
        /// Draws one block per (bsz, partnerid) pair: captions naming the partner, one r[1] line
        /// per record, a rule, and a closing line with the debit and credit sums and their balance.
        /// </summary>
        public void folyoszamlalista(TPDFReport PDFReport, List<Folyoszamlalistaclass> observable, Listaparams par)
        {
            kontirdataEntities _wkdc = new kontirdataEntities();
            PDFReport.r[1].nyomtat = true;
            PDFReport.r[1].feher = prgsettings.trring;
            partner adat;
            // q2 maps the side code sz to its label, with 1 for the DEBET side and 2 for the
            // KREDIT side. Records must have sz 1 or 2, because any other value finds no entry and
            // reading ertek then throws.
            List<bi<int, string>> q2 = new List<bi<int, string>>();
            q2.Add(new bi<int, string>(1, "Szállító- DEBET"));
            q2.Add(new bi<int, string>(2, "Vevő-KREDIT"));
            // b1 is never set to false in this method, so every TablazatSorRajzol call here gets
            // true.
            bool b1 = true;

            // GroupBy keeps first-appearance order, and the first record of each pair supplies
            // fotip for the caption. The inner Where rescans the whole list for that pair, so
            // records of a pair need not be adjacent.
            foreach (var item in observable.GroupBy(x => new { x.bsz, x.partnerid }).Select(y => y.FirstOrDefault()).ToList())
            {

                // A missing partner is tolerated and shows "Nincs megadva!" for both name and
                // code. The partner_fotip lookup below, by contrast, expects a matching row.
                adat = _wkdc.partner.Where(x => x.partnerid == item.partnerid).FirstOrDefault();
                PDFReport.r[0].felirat = strproc.ekezettelenito(prgsettings.cegnev);
                PDFReport.r[0].felirat1 = par.datumstring;
                PDFReport.r[0].felirat2 = "Folyószámla partner szerinti egyenlegekkel";
                // The r[0] captions are set again for each block, before that block's lines are
                // drawn.
                PDFReport.r[0].felirat3 =
                    string.Concat("Partner: ",
                    adat != null ? strproc.ekezettelenito(adat.megnev) : "Nincs megadva!",
                " - ",
                    adat != null ? adat.partner_kod : "Nincs megadva!", " (",
            _wkdc.partner_fotip.Where(x => x.fotip == item.fotip).FirstOrDefault().notip,
              ")");

                PDFReport.r[0].felirat4 = par.felainfo;
                PDFReport.r[1].sbold = false;
                // The debit and credit sums restart at zero for each partner block.
                decimal sumeloir = 0, sumkiegy = 0;
                foreach (var c in observable.Where(x => x.bsz == item.bsz && x.partnerid == item.partnerid).ToList())
                {
                    PDFReport.r[1].adat[0] = q2.Where(x => x.id == c.sz).FirstOrDefault().ertek;
                    PDFReport.r[1].adat[1] = c.téma;
                    PDFReport.r[1].adat[2] = c.konyveles;
                    PDFReport.r[1].adat[3] = c.bizszam == 1 ? "Igen" : "Nem";
                    // With par.konyvtip 1, the book-type label replaces the Igen/Nem value in
                    // column 3: 0 gives Napló, 4 Napló Áfa, 5 Napló bejegyzés, and anything else
                    // Kontírozó.
                    if (par.konyvtip == 1) PDFReport.r[1].adat[3] = c.konyvtip == 0 ? "Napló" : c.konyvtip == 4 ? "Napló Áfa" : c.konyvtip == 5 ? "Napló bejegyzés" : "Kontírozó";

                    // Only records with csid 1 get the rate and euro amount text; all others get
                    // an empty cell.
                    PDFReport.r[1].adat[4] = c.csid == 1 ? c.arfolyam + " " + "EURO: " + c.eurosszeg.ToString() : "";

                    // The amount lands in exactly one of the two columns, chosen by sz, and the
                    // other column shows 0.
                    PDFReport.r[1].adat[5] = String.Format(prgvar.numformat, c.sz == 1 ? c.esszeg : 0);
                    PDFReport.r[1].adat[6] = String.Format(prgvar.numformat, c.sz == 2 ? c.esszeg : 0);

                    PDFReport.r[1].adat[7] = strproc.ekezettelenito(c.megjegyzes);

                    sumeloir += c.sz == 1 ? c.esszeg : 0;
                    sumkiegy += c.sz == 2 ? c.esszeg : 0;
                    PDFReport.TablazatSorRajzol(1, b1);
                }
                // Draws a rule above the closing line, using r[1]'s column widths.
                PDFReport.Rajzol_TopSor(PDFReport.r[1].szelesseg, 0.5, 0, 1);
                // The closing line reuses r[1] and rewrites only columns 0, 5, 6 and 7, so columns
                // 1 to 4 still hold the block's last record. For example, debits of 1000 and 500
                // with a credit of 300 give 1500, 300 and Egyenleg 1200.
                PDFReport.r[1].adat[0] = "Összesen: ";
                PDFReport.r[1].adat[5] = String.Format(prgvar.numformat, sumeloir);
                PDFReport.r[1].adat[6] = String.Format(prgvar.numformat, sumkiegy);
                PDFReport.r[1].adat[7] = "Egyenleg: " + String.Format(prgvar.numformat, (sumeloir - sumkiegy));
                PDFReport.TablazatSorRajzol(1, b1);

              
            }
            // Row 0 is deleted only after every block has been drawn.
            PDFReport.DeleteRow(0);
        }


        /// <summary>
        /// CSV form of folyoszamlalista. After the file is chosen, writes one line per record with
        /// the partner caption repeated on every line; no sum or balance lines are written.
        /// </summary>
        public void folyoszamlalistacsv(List<Folyoszamlalistaclass> observable, csvcreate csv, Listaparams par)
        {
            kontirdataEntities _wkdc = new kontirdataEntities();

            partner adat;
            List<bi<int, string>> q2 = new List<bi<int, string>>();
            q2.Add(new bi<int, string>(1, "Szállító- DEBET"));
            q2.Add(new bi<int, string>(2, "Vevő-KREDIT"));

            // jx is the record count, and a counts records across all blocks, so the percentage
            // reaches 100 on the last record.
            int jx = observable.Count;
            bool bbreak = false;
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog { InitialDirectory = prgsettings.rootpath + "\\Naplo", Filter = "CSV (*.csv)|*.csv" };

            Nullable<bool> result = dlg.ShowDialog();
            string path;
            if (result != true)
                return;
            else
                path = dlg.FileName;
            csv.filename = path;

            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (

                (s, we) =>
                {

                    int a = 0;

                    foreach (var item in observable.GroupBy(x => new { x.bsz, x.partnerid }).Select(y => y.FirstOrDefault()).ToList())
                    {
                        foreach (var c in observable.Where(x => x.bsz == item.bsz && x.partnerid == item.partnerid).ToList())
                        {
                            // The partner lookup runs once per record rather than once per block,
                            // and gives the same result throughout a block.
                            adat = _wkdc.partner.Where(x => x.partnerid == item.partnerid).FirstOrDefault();


                            short cc = 1;
                            csv.Cellamodi(cc++, par.datumtol);
                            csv.Cellamodi(cc++, par.datumig);
                            csv.Cellamodi(cc++, "Folyószámla partner szerinti egyenlegekkel", csvCellState.texString);
                            csv.Cellamodi(cc++, ((adat != null ? strproc.ekezettelenito(adat.megnev) : "Nincs megadva!") + " - " + (adat != null ? adat.partner_kod : "Nincs megadva!") + " (" + _wkdc.partner_fotip.Where(x => x.fotip == item.fotip).FirstOrDefault().notip + ")"));
                            csv.Cellamodi(cc++, par.felainfo);

                            csv.Cellamodi(cc++, q2.Where(x => x.id == c.sz).FirstOrDefault().ertek, csvCellState.texString);
                            csv.Cellamodi(cc++, c.téma, csvCellState.texString);
                            csv.Cellamodi(cc++, c.konyveles, csvCellState.texString);
                            csv.Cellamodi(cc++, c.bizszam == 1 ? "Igen" : "Nem", csvCellState.texString);
                            // This cell exists only when par.konyvtip is 1. In that mode, the
                            // currency, debit, credit and note cells move one column to the right.
                            if (par.konyvtip == 1) csv.Cellamodi(cc++, c.konyvtip == 0 ? "Napló" : c.konyvtip == 4 ? "Napló Áfa" : c.konyvtip == 5 ? "Napló bejegyzés" : "Kontírozó", csvCellState.texString);


                            csv.Cellamodi(cc++, c.csid == 1 ? c.arfolyam + " " + "EURO: " + c.eurosszeg.ToString() : "");

                            // As in the PDF form, the amount goes to the debit or credit cell by
                            // sz, and the other cell gets 0.
                            csv.Cellamodi(cc++, c.sz == 1 ? c.esszeg : 0);
                            csv.Cellamodi(cc++, c.sz == 2 ? c.esszeg : 0);

                            csv.Cellamodi(cc++, strproc.ekezettelenito(c.megjegyzes), csvCellState.texString);
                            csv.Write(true);
                            a++;


                            if
                            (
                                    ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                    (
                                        s,
                                        we,
                                        Convert.ToInt32(100 * a / jx),
                                        (string)"Feldolgozva: {0} / {1}", a, jx
                                    )
                            )
                            {
                                bbreak = true;
                                break;
                            }

                        }
                    }

                }
            );
            work(worker, new DoWorkEventArgs(null));

        }

        #endregion

        #region szamlapotlo

        //*szamlapotlolista* * *szamlapotlolista* * *szamlapotlolista* * *szamlapotlolista* * *szamlapotlolista* * *szamlapotlolista*
        public void szamlapotlolista(TPDFReport PDFReport, System.Collections.ObjectModel.ObservableCollection<szamlapotlolistaclass> observable, Listaparams par)
        {
            kontirdataEntities _wkdc = new kontirdataEntities();

            // Draws one r[1] line per record, with no totals and no progress reporting. bizszam -1
            // shows as "Indító", and any other value shows as its number, followed by téma and
            // konyveles.
            PDFReport.r[0].felirat = strproc.ekezettelenito(prgsettings.cegnev);
            PDFReport.r[0].felirat1 = par.datumstring;
            // b1 is true only for the first line drawn.
            bool b1 = true;
            PDFReport.r[1].sbold = false;

            foreach (szamlapotlolistaclass c in observable)
            {
                PDFReport.r[1].adat[0] = c.bizszam == -1 ? "Indító" : c.bizszam.ToString();
                PDFReport.r[1].adat[1] = c.téma;
                PDFReport.r[1].adat[2] = c.konyveles;
                PDFReport.TablazatSorRajzol(1, b1);
                b1 = false;
            }
        }


        /// <summary>
        /// Writes the same three values as szamlapotlolista, preceded by the date range, one CSV
        /// line per record, once the save dialog has been confirmed.
        /// </summary>
        public void szamlapotlolistacsv(ObservableCollection<szamlapotlolistaclass> observable, csvcreate csv, Listaparams par)
        {
            // jx is the record count used as the progress denominator.
            int jx = observable.Count;
            bool bbreak = false;
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog { InitialDirectory = prgsettings.rootpath + "\\Naplo", Filter = "CSV (*.csv)|*.csv" };

            Nullable<bool> result = dlg.ShowDialog();
            string path;
            if (result != true)
                return;
            else
                path = dlg.FileName;
            csv.filename = path;

            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (

                (s, we) =>
                {

                    int a = 0;
                    foreach (szamlapotlolistaclass c in observable)
                    {
                        short cc = 1;
                        csv.Cellamodi(cc++, par.datumtol);
                        csv.Cellamodi(cc++, par.datumig);
                        // bizszam -1 is written as "Indító", matching the PDF form.
                        csv.Cellamodi(cc++, c.bizszam == -1 ? "Indító" : c.bizszam.ToString(), csvCellState.texString);
                        csv.Cellamodi(cc++, c.téma, csvCellState.texString);
                        csv.Cellamodi(cc++, c.konyveles, csvCellState.texString);
                        csv.Write(true);
                        a++;


                        if
                        (
                                ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                (
                                    s,
                                    we,
                                    Convert.ToInt32(100 * a / jx),
                                    (string)"Feldolgozva: {0} / {1}", a, jx
                                )
                        )
                        {
                            bbreak = true;
                            break;
                        }

                    }

                }
            );
            work(worker, new DoWorkEventArgs(null));

        }

        #endregion




        #region kontir

        /// <summary>
        /// Writes two CSV lines per record: an "e" line with the opening-balance values and a "k"
        /// line with the period's movement values. par.kapcsolat picks which partner, account
        /// number and value fields fill them.
        /// </summary>
        public void kontirstatcsv(ObservableCollection<Kontirosszesitoclass> observable, csvcreate csv, Listaparams par, TPDFReport PDFReport)
        {
            kontirdataEntities _wkdc = new kontirdataEntities();
            PDFReport.r[1].nyomtat = true;
            var alsorok = observable.ToList();
            afaanalclass sumi = new afaanalclass();
            int jx = alsorok.Count;
            PDFReport.r[1].sbold = false;
            bool bbreak = false;
            var worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };

            worker.ReportProgress(0);
            Action<BackgroundWorker, DoWorkEventArgs> work =
            (

                (s, we) =>
                {
                    int a = 0;

                    foreach (Kontirosszesitoclass c in observable)
                    {
                        // The two passes share all leading cells and differ only in the label and
                        // in the e or k suffix of the value fields.
                        foreach (string s2 in new string[] { "e", "k" })
                        {
                            short cc = 1;
                            csv.Cellamodi(cc++, par.datumtol);
                            csv.Cellamodi(cc++, par.szamlazhatofolott, csvCellState.texString);
                            csv.Cellamodi(cc++, par.tételesbontás, csvCellState.texString);
                            csv.Cellamodi(cc++, par.summdif, csvCellState.texString);
                            // The account cell reads foszamla, a colon, foszamlapelnev, and kat4
                            // in brackets.
                            csv.Cellamodi(cc++, c.foszamla + ": " + c.foszamlapelnev + " (" + c.kat4 + ")");

                            if (s2 == "e")
                            {

                                // kapcsolat 4 takes partner, szamlaszam and values 0 and 1; 3
                                // takes the fields with suffix 1 and values 1 and 2; 2 takes
                                // suffix 2 and values 2 and 3. Any other value takes suffix 3,
                                // value 3 and an empty last cell. For example, kapcsolat 3 on the
                                // "e" pass writes partner1, szamlaszam1, Nyitóegyenleg, mezoique1e
                                // and mezoique2e.
                                csv.Cellamodi(cc++, par.kapcsolat == 4 ? c.partner : par.kapcsolat == 3 ? c.partner1 : par.kapcsolat == 2 ? c.partner2 : c.partner3, csvCellState.texString);
                                csv.Cellamodi(cc++, par.kapcsolat == 4 ? c.szamlaszam : par.kapcsolat == 3 ? c.szamlaszam1 : par.kapcsolat == 2 ? c.szamlaszam2 : c.szamlaszam3, csvCellState.texString);
                                csv.Cellamodi(cc++, "Nyitóegyenleg");
                                csv.Cellamodi(cc++, par.kapcsolat == 4 ? c.mezoique0e : par.kapcsolat == 3 ? c.mezoique1e : par.kapcsolat == 2 ? c.mezoique2e : c.mezoique3e);
                                csv.Cellamodi(cc++, par.kapcsolat == 4 ? c.mezoique1e : par.kapcsolat == 3 ? c.mezoique2e : par.kapcsolat == 2 ? c.mezoique3e : String.Empty);
                            }
                            else
                            {
                                // The "k" pass chooses partner and account exactly as the "e" pass
                                // does, so the two lines of a record always name the same partner.
                                csv.Cellamodi(cc++, par.kapcsolat == 4 ? c.partner : par.kapcsolat == 3 ? c.partner1 : par.kapcsolat == 2 ? c.partner2 : c.partner3, csvCellState.texString);
                                csv.Cellamodi(cc++, par.kapcsolat == 4 ? c.szamlaszam : par.kapcsolat == 3 ? c.szamlaszam1 : par.kapcsolat == 2 ? c.szamlaszam2 : c.szamlaszam3, csvCellState.texString);
                                csv.Cellamodi(cc++, "Tárgyidőszaki műveletekkel");
                                csv.Cellamodi(cc++, par.kapcsolat == 4 ? c.mezoique0k : par.kapcsolat == 3 ? c.mezoique1k : par.kapcsolat == 2 ? c.mezoique2k : c.mezoique3k);
                                csv.Cellamodi(cc++, par.kapcsolat == 4 ? c.mezoique1k : par.kapcsolat == 3 ? c.mezoique2k : par.kapcsolat == 2 ? c.mezoique3k : String.Empty);
                            }

                            csv.Write(true);
                            a++;
                            if
                            (
                                    ProgressDialog.ProgressDialog.ReportWithCancellationCheck
                                    (
                                        s,
                                        we,
                                        Convert.ToInt32(100 * a / jx),
                                        (string)"Feldolgozva: {0} / {1}", a, jx
                                    )
                            )
                            {
                                bbreak = true;
                                break;
                            }


                        }

                    }
                }
            );
            // Runs the loop synchronously and returns once every record has been written or the
            // progress check has stopped it.
            work(worker, new DoWorkEventArgs(null));

        }


        #endregion
    }
}
