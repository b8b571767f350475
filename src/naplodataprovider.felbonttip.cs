/*
 * Data-access members for split-idea types (felbonttipkhp rows), grouped by the fbonttip code 0, 1
 * or 2. They cover lookups, existence and deletability checks, insert/modify/delete, and a list
 * report. Read methods open their own short-lived kontirdataEntities on ConnString, while
 * FelbontastipkMuv works through the shared wkdc context and FelbonttipLetezik through the context
 * the caller passes in. A type can be deleted only while no felbontas_kont row points at its id,
 * in a column chosen by fbonttip: m01 for 0, kh_kod for 1, kv_kod for 2. The report gets its SQL
 * from felbonttipkhplistasqlosszeallit, then writes each row to a PDF or CSV inside a cancellable
 * progress dialog.
 */
using System;
using System.ServiceModel;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using naplodotnet.ProgressDialog;

namespace naplodotnet
{
    /*! @brief példány osztály az adat-hozzáféréshez
     */
    public partial class naplodataprovider
    {
        //Felbontásötlet típusok

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<felbonttipkhp> GetAllFelbonttip(short tipus, List<felbonttipkhp> ret = null)
        {
            // Returns only the active rows (felbaktiv equal to 1) of the given fbonttip, ordered
            // by fbontnev; the list handed back is the one the query builds, and the context is
            // disposed before it is returned.
            List<felbonttipkhp> result;
            using (kontirdataEntities kdc = new kontirdataEntities(ConnString))
            {
                if (ret == null) result = new List<felbonttipkhp>();
                else result = ret;
                result = (from a in kdc.felbonttipkhp where (a.fbonttip == tipus & a.felbaktiv == (int?)1) select a).OrderBy(x => x.fbontnev).ToList();
            }
            return result;
        }

        /// <summary>
        /// Same as GetAllFelbonttip but without the felbaktiv filter, so inactive rows are included
        /// too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<felbonttipkhp> GetAllFelbonttipmind(short tipus, List<felbonttipkhp> ret = null)
        {
            List<felbonttipkhp> result = new List<felbonttipkhp>();
            using (kontirdataEntities kdc = new kontirdataEntities(ConnString))
            {
                if (ret == null) result = new List<felbonttipkhp>();
                else result = ret;
                result = (from a in kdc.felbonttipkhp where (a.fbonttip == tipus) select a).OrderBy(x => x.fbontnev).ToList();
            }
            return result;
        }

        /// <summary>
        /// Works on the caller's context rather than a new one; true when at least one row matches
        /// both the type code and the id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean FelbonttipLetezik(kontirdataEntities wkdcx, Int16 tipus, Int32 id)
        {
            return (from a in wkdcx.felbonttipkhp where (a.fbonttip == tipus & a.felbonttipid == id) select a).Count() > 0;
        }

        // Felbontási ötlet típusok karbantartása
        /*! @private newormodi==0: új sor; newormodi==1: módositás; newormodi==2: törlés 
         *  @return -1: Hiba; törlésnél 1, ha történt törlés, különben 0; egyébként a rekord azonosítója */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Int32 FelbontastipkMuv(felbonttipkhp adat, Int16 newormodi)
        {
            // Any exception, from a query or from SaveChanges, turns into -1, so callers must
            // check for it before treating the result as an id or a deletion flag.
            try
            {
                // An empty description is stored as null and anything else is trimmed; this runs
                // before the branches so both insert and modify store the normalized value.
                adat.fbontleiras = String.IsNullOrEmpty(adat.fbontleiras) ? null : adat.fbontleiras.Trim();
                Int16 modified = 0; /*! @private True ha van módositás*/
                if (newormodi == 0)
                {
                    // Insert only queues the row on the shared wkdc context; it reaches the
                    // database at the SaveChanges below.
                    wkdc.felbonttipkhp.Add(adat);
                }
                IQueryable<felbonttipkhp> z;
                if (newormodi == 1)
                {
                    // Modify copies only the description, name and active flag onto the stored
                    // row; fbonttip and the id keep their stored values.
                    z = from a in wkdc.felbonttipkhp where a.felbonttipid == adat.felbonttipid select a;
                    foreach (var x in z)
                    {
                        x.fbontleiras = adat.fbontleiras;
                        x.fbontnev = adat.fbontnev;
                        x.felbaktiv = adat.felbaktiv;
                    }
                }
                if (newormodi == 2)
                {
                    // Looks for one referencing felbontas_kont row, in the column chosen by the
                    // type code: 0 checks m01, 1 checks kh_kod, any other value kv_kod. Take(1)
                    // limits the check to existence.
                    var tkve = (from a in wkdc.felbontas_kont where (adat.fbonttip == 0 ? a.m01 == adat.felbonttipid : (adat.fbonttip == 1 ? a.kh_kod == adat.felbonttipid : a.kv_kod == adat.felbonttipid)) select a).Take(1);
                    // Only unreferenced types are removed; when a reference exists nothing changes
                    // and the method later returns 0.
                    if (tkve.Count() == 0)
                    {
                        z = from a in wkdc.felbonttipkhp where a.felbonttipid == adat.felbonttipid select a;
                        foreach (var x in z)
                        {
                            wkdc.felbonttipkhp.Remove(x);
                            modified = 1;
                        }
                    }
                }
                // Commits whichever branch ran, together with anything else already pending on
                // wkdc.
                wkdc.SaveChanges();
                if (newormodi == 2) return Convert.ToInt32(modified);
                // For insert and modify the id is read after SaveChanges, so for a new row it
                // reflects whatever key the save left on the entity.
                return adat.felbonttipid;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Counts felbontas_kont rows referencing the id in the column matching fbonttip (0 m01, 1
        /// kh_kod, 2 kv_kod) and returns true when the count is zero. The id goes in as a SQL
        /// parameter, not as query text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean FelbontastipTorolheto(felbonttipkhp adat)
        {
            string strSQL = string.Empty;
            if (adat.fbonttip == 0)
            {
                strSQL += "select count(*) as darab from felbontas_kont ";
                strSQL += "where (m01=@felbonttipid)";
            }
            if (adat.fbonttip == 1)
            {
                strSQL += "select count(*) as darab from felbontas_kont ";
                strSQL += "where (kh_kod=@felbonttipid)";
            }
            if (adat.fbonttip == 2)
            {
                strSQL += "select count(*) as darab from felbontas_kont ";
                strSQL += "where (kv_kod=@felbonttipid)";
            }
            using (kontirdataEntities kdc = new kontirdataEntities(ConnString))
            {
                // mennyi maps the darab column of the count query; count(*) yields one row, which
                // FirstOrDefault takes.
                return kdc.Database.SqlQuery<mennyi>(strSQL, new SqlParameter("felbonttipid", adat.felbonttipid)).FirstOrDefault().darab == 0;
            }
        }

        /*! @brief Listához legenerálja a lekérdezést*/
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string felbonttipkhplistasqlosszeallit(Listaparams par)
        {
            // {0} is a placeholder that Database.SqlQuery fills as a parameter with its first
            // extra argument, which in felbonttipkhplista is par.tipus.
            string R = string.Empty;
            R += "select * ";
            R += "from felbonttipkhp ";
            R += "where fbonttip={0} ";
            R += "order by fbontnev asc ";
            return R;
        }
        /*! @brief Listához feltölti a hónap szöveget a speciális kezelést leíró paramétereivel*/
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool felbonttipkhplista(ref Listaparams parx)
        {
            // Writes every type row of par.tipus to a PDF (output 0) or a CSV (output 1) and puts
            // the file name into par.pdffilename. Returns false when the user cancels the progress
            // dialog or any exception occurs, true otherwise.
            try
            {
                Listaparams par = parx;
                bool bbreak = false;
                kontirdataEntities kdc = new kontirdataEntities(ConnString);
                Int32 kt = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                bool b1 = true;
                String idoszakString = GetIdoszakParam((int)parx.idoszak_azonosito);

                // The report object is created for both outputs, but headers, row drawing and
                // saving happen only when output is 0.
                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);
                if (par.output == 0)
                {
                    pdflistafejlecekkitolt(kdc, ref PDFReport, par, idoszakString);
                    par.pdffilename = PDFReport.fname;

                    int oldalt = 0;
                    // pdfoldaltip 0 selects 8 point text, any other value 9.
                    if (par.pdfoldaltip == 0)
                    {
                        oldalt = 8;
                    }
                    else
                    {
                        oldalt = 9;
                    }

                    // r[1] serves as the row template: its fejlecadat array first holds the column
                    // headers and is later overwritten with each data row before PDFtablazat draws
                    // it. The widths 10 + 30 + 60 add up to the table width of 100.
                    PDFReport.r[1].fontsize = oldalt;
                    PDFReport.r[1].fontstyle = FontStyle.Regular;
                    PDFReport.r[1].balmargo = 0.0;
                    PDFReport.r[1].oszlopokszama = 3;
                    PDFReport.r[1].fejlecadat[0] = "Sz.sz.";
                    PDFReport.r[1].szelesseg[0] = 10.0;

                    PDFReport.r[1].fejlecadat[1] = "Név";
                    PDFReport.r[1].szelesseg[1] = 30.0;

                    PDFReport.r[1].fejlecadat[2] = "Leírás";
                    PDFReport.r[1].szelesseg[2] = 60.0;

                    PDFReport.r[1].tablaszelesseg = 100.0;
                }
                csvcreate csv = new csvcreate();
                csv.Listakod = par.listakod;
                if (par.output == 1)
                {
                    // The CSV file name is reported through the same pdffilename field the PDF
                    // branch uses.
                    par.pdffilename = csv.filename;
                    short cp = 1;
                    csv.Cellamodi(cp++, "Sz.sz.", csvCellState.texString);
                    csv.Cellamodi(cp++, "Név", csvCellState.texString);
                    csv.Cellamodi(cp++, "Leírás", csvCellState.texString);
                    // Header cells are numbered from 1, matching the column indexes the row loop
                    // writes to.
                    csv.Write(true);
                }

                int jx = 0;
                ProgressDialogResult record;
                String strSQL;
                IEnumerable<felbonttipkhp> x;
                ObservableCollection<felbonttipkhp> observable;

                strSQL = felbonttipkhplistasqlosszeallit(par);
                b1 = true;

                // All rows are materialized up front so their count is known before the dialog
                // starts; jx is the divisor for the percentage.
                x = kdc.Database.SqlQuery<felbonttipkhp>(strSQL, par.tipus);
                observable = new ObservableCollection<felbonttipkhp>(x);
                jx = observable.Count();

                /* ********************************************************************
                ProgressDialog body
                OSZLOPOK:
                Felbontástipus(0-k,1-v,2-km), Megnevezés, Leírás
                ******************************************************************** */

                record = ProgressDialog.ProgressDialog.Execute(System.Windows.Application.Current.MainWindow, "Felbontási ötletek listázása",
                   (bw, workx) =>
                   {
                       int i = 0;
                       double meret;
                       // bbreak is captured by the lambda, so a cancel seen here makes the method
                       // return false after the dialog closes.
                       foreach (var m in observable)
                       {
                           if (workx != null)
                               if (bw.CancellationPending == true)
                               {
                                   workx.Cancel = true;
                                   bbreak = true;
                                   break;
                               }
                           i++;
                           // Progress percentage, e.g. i=3 of jx=12 gives 25. With no rows the
                           // loop never runs, so this division is never reached with jx equal to
                           // zero.
                           meret = (double)i / (double)jx * 100;
                           // The ###,###,### format adds group separators, e.g. 1234 shows as
                           // 1,234 under a culture that groups with commas.
                           string st = "Elemek olvasása  '" + string.Format("{0:###,###,###}", i) + "/" + string.Format("{0:###,###,###}", jx) + " - " + m.fbontnev + "'";
                           bw.ReportProgress((int)meret, st);


                           if (par.output == 0)
                           {
                               PDFReport.r[1].fejlecadat[0] = i.ToString();
                               PDFReport.r[1].fejlecadat[1] = m.fbontnev;
                               PDFReport.r[1].fejlecadat[2] = m.fbontleiras;

                               PDFReport.PDFtablazat(
                                   PDFReport.r[1].fejlecadat,
                                   PDFReport.r[1].szelesseg,
                                   PDFReport.r[1].oszlopokszama,
                                   PDFReport.r[1].balmargo,
                                   PDFReport.r[1].fontsize,
                                   PDFReport.r[1].fontstyle,
                                   PDFReport.r[1].tablaszelesseg
                               );
                           }
                           if (par.output == 1)
                           {
                               // The first CSV column carries a label chosen by the row's
                               // fbonttip: 0, 1 and 2 each have their own text, and other codes
                               // leave it empty.
                               switch (m.fbonttip)
                               {
                                   case 0:
                                       csv.Cellamodi(1, "Köt.drekord", csvCellState.texString);
                                       break;
                                   case 1:
                                       csv.Cellamodi(1, "Munkahely", csvCellState.texString);
                                       break;
                                   case 2:
                                       csv.Cellamodi(1, "Készletmozgás", csvCellState.texString);
                                       break;

                                   default:
                                       csv.Cellamodi(1, "", csvCellState.texString);
                                       break;
                               }
                               csv.Cellamodi(2, m.fbontnev, csvCellState.texString);
                               csv.Cellamodi(3, m.fbontleiras, csvCellState.texString);
                               // The three cells are set for each row before Write emits it, so
                               // the Cellamodi calls must come before this call.
                               csv.Write();
                           }
                       }
                   },
                   new ProgressDialogSettings(true, true, false)
                    );

                /* ********************************************************************
                ProgressDialog vége
                ******************************************************************** */
                if (par.output == 0)
                {
                    // Closes the table with a line across the full 0 to 100 width before
                    // finalizing and saving.
                    PDFReport.Vonalrajzol(0.0, 100.0);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    // pdfSave takes a byte array by ref, so a non-null one-byte array is passed
                    // in.
                    byte[] bytearray = new byte[1];
                    PDFReport.pdfSave(ref bytearray);
                }
                if (par.output == 1)
                {
                    csv.Save();
                }

                // b1 is set to true and never changed, so the result depends only on whether the
                // loop was cancelled.
                return b1 && !bbreak;
            }
            catch
            {
                return false;
            }
        }
    }
}
