/*
 * Builds a PDF document from an XML layout template and records matching document rows in the
 * database within a single transaction. TemplateFeldolgoz loads company settings into the ref
 * parameter and writes the database records. It then walks the template's top-level elements and
 * draws table rows, line breaks and lines. Each table cell's text is filled by one of the three
 * private Placeholder helpers, which register tag values with a TxtTemplateParser and substitute
 * them. Stathozkruseradatok separately returns the kruser list for selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using NetTemplate;



namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Fills one company or debtor cell. The address is built by substituting two spaces for
        /// each null part and joining the parts with two spaces, and Trim only strips the ends. For
        /// example, telepules "A", utca null and kozterjell "B", with the rest null, gives "A"
        /// followed by six spaces and then "B".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string PlaceholderCegadatokKiertekel(string tmplstring, TemplateParam par)
        {
            var tpkton = new NetTemplate.TxtTemplateParser();
            tpkton.AddTag(new TemplateTag("Cegnev", par.cegnev));
            string cimen = ((par.telepules ?? "  ") + "  "
                                  + (par.utca ?? "  ") + "  "
                                  + (par.kozterjell ?? "  ") + "  "
                                  + (par.hazszam ?? "  ") + "  "
                                  + (par.epulet ?? "  ") + "  "
                                  + (par.lepcsohaz ?? "  ") + "  "
                                  + (par.emelet ?? "  ") + "  "
                                  + (par.ajto ?? "  ")).Trim();
            tpkton.AddTag(new TemplateTag("CegHelyselyCim", cimen));
            tpkton.AddTag(new TemplateTag("Szerzodes_nev", par.uvnev));
            tpkton.AddTag(new TemplateTag("Szerzodes_telepules", par.telepules));
            // Both dates use the pattern yyyy.MM.dd. including the trailing dot.
            tpkton.AddTag(new TemplateTag("Szerzodes_kelt", par.kelt.ToString("yyyy.MM.dd.")));
            tpkton.AddTag(new TemplateTag("Szerzodes_viszonyDatum", par.viszonydat.ToString("yyyy.MM.dd.")));
            // A null nev2 concatenates as empty, so Trim removes the two separator spaces that
            // would otherwise trail nev1.
            tpkton.AddTag(new TemplateTag("Ado_nev", (par.ados.nev1 + "  " + par.ados.nev2).Trim()));
            tpkton.AddTag(new TemplateTag("Ado_telepules", par.ados.telepules));
            // Unlike the company address, the debtor address leaves out telepules, which has its
            // own Ado_telepules tag.
            cimen = ((par.ados.utca ?? "  ") + "  "
                                  + (par.ados.kozterjell ?? "  ") + "  "
                                  + (par.ados.hazszam ?? "  ") + "  "
                                  + (par.ados.epulet ?? "  ") + "  "
                                  + (par.ados.lepcsohaz ?? "  ") + "  "
                                  + (par.ados.emelet ?? "  ") + "  "
                                  + (par.ados.ajto ?? "  ")).Trim();
            tpkton.AddTag(new TemplateTag("Ado_cim", cimen));
            tpkton.AddTag(new TemplateTag("irsz", par.ados.irsz));
            return tpkton.ParseTemplateString(tmplstring);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string PlaceholderTetelsorKiertekel(string tmplstring, FelszolitoTetelSeged par)
        {
            var tpkton = new NetTemplate.TxtTemplateParser();
            // Convert.ToDateTime throws on an unparsable value, and TemplateFeldolgoz's catch then
            // rolls back the whole run.
            tpkton.AddTag(new TemplateTag("Bizkelt", Convert.ToDateTime(par.bizkelt).ToString("yyyy.MM.dd.")));
            tpkton.AddTag(new TemplateTag("Bizszam", par.bszamstr));
            tpkton.AddTag(new TemplateTag("Fizhat", Convert.ToDateTime(par.fizhat).ToString("yyyy.MM.dd.")));
            // The "0,0.00" pattern groups thousands, keeps two decimals and requires two integer
            // digits, using the current culture's separators. With en-US style separators, 1234.5
            // becomes "1,234.50" and 5 becomes "05.00".
            tpkton.AddTag(new TemplateTag("ossz", String.Format("{0:0,0.00}", par.osszeg)));
            tpkton.AddTag(new TemplateTag("Devrovnev", par.devrovnev));
            return tpkton.ParseTemplateString(tmplstring);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string PlaceholderTetelsorKiertekelOsszesito(string tmplstring, FelszolitoTetelSeged par)
        {
            var tpkton = new NetTemplate.TxtTemplateParser();
            // Summary cells only get the amount and currency tags, because the grouped items carry
            // nothing else.
            tpkton.AddTag(new TemplateTag("ossz", String.Format("{0:0,0.00}", par.osszeg)));
            tpkton.AddTag(new TemplateTag("Devrovnev", par.devrovnev));
            return tpkton.ParseTemplateString(tmplstring);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
       //vonalkód template rekordokból dokumentumok felépítése
        public Boolean TemplateFeldolgoz( ref TemplateParam par)
        {

            // Only the exception path uses func; the success path returns ret directly.
            Boolean func = true;
            kontirdataEntities context = new kontirdataEntities(prgvar.EFConnectionString);
            DbContextTransaction trans = null;
            try
            {
                // The connection is opened explicitly so that the transaction and every helper
                // call given this context share it; the finally block closes it.
                context.Database.Connection.Open();
                trans = context.Database.BeginTransaction();

                // ret is combined with &= after each database step, so a failure does not stop
                // later steps but leads to a rollback at the end.
                Boolean ret = true;
                // scroll1 limits the run to one dokumentumok row and one dockat row, and that row
                // is named after the first item's bszamstr.
                Boolean scroll1 = false;
                //ceg adatok betöltése
                 String cegxmlstr = GetCegadatok(context);
                //ceg adatok bekérése
                par.cegnev = strproc.FindStringParam(cegxmlstr, "CegNev", "");
                par.orszag = strproc.FindStringParam(cegxmlstr, "default_orszag", "");
                par.irsz = strproc.FindStringParam(cegxmlstr, "default_irszam", "");
                par.telepules = (strproc.FindStringParam(cegxmlstr, "default_telepules", ""));
                par.utca = (strproc.FindStringParam(cegxmlstr, "default_utca", ""));
                par.kozterjell = (strproc.FindStringParam(cegxmlstr, "default_kozterjelleg", ""));
                par.hazszam = (strproc.FindStringParam(cegxmlstr, "default_hazszam", ""));
                par.epulet = (strproc.FindStringParam(cegxmlstr, "default_epulet", ""));
                par.lepcsohaz = (strproc.FindStringParam(cegxmlstr, "default_lepcsohaz", ""));
                par.emelet = (strproc.FindStringParam(cegxmlstr, "default_emelet", ""));
                par.ajto = (strproc.FindStringParam(cegxmlstr, "default_ajto", ""));
                // kelt serves both as the fizfelsz date and as the Szerzodes_kelt tag value.
                par.kelt = DateTime.Today;

                par.uvnev = (strproc.FindStringParam(cegxmlstr, "nev1", ""));

                foreach ( FelszolitoTetelSeged ftse in par.adatok )
                {
                    // With tip 0, one fizfelsz row is written per item, keyed by the item's bizid.
                    // A result above zero counts as success.
                    if (par.tip == 0)
                    {
                        fizfelsz fizfelszm = new fizfelsz();
                        fizfelszm.ev = 0;
                        fizfelszm.biztipid = 0;
                        fizfelszm.bszam = ftse.bizid;
                        fizfelszm.fizfelsz_dat = par.kelt;
                        ret &= (FizfelszMuv(context, fizfelszm, 0) > 0);
                    }
                    if (!scroll1)
                    {
                        dokumentumok dok1 = new dokumentumok();
                        dok1.ev = 0;
                        dok1.biztipid = 0;
                        dok1.bszam = 0;
                        dok1.dokguid = par.gid;
                        dok1.doknev = ( par.tip == 0 ) ? ("Fizetési felszólítás fejléc sor "+ftse.bszamstr) : ("Fizetési felszólítás "+ftse.bszamstr);
                        dok1.partnerid = par.ados.partnerid; 
                        // DokumentumMuv's return value becomes the new dokid, which the category
                        // row below links to.
                        dok1.dokid = DokumentumMuv(context, dok1, 0);
                        ret &= (dok1.dokid > 0);
                        //kategoriázás
                        dockat dc = new dockat();
                        dc.dokid = dok1.dokid;
                        dc.kategoriaid = ((par.tip == 0)?(3):(2)); // 3: Fizetési felszólítás fejléce, 2: fizetési felszólítás
                        // For DokKatMuv success is a return of exactly 0, unlike the other two
                        // helpers, where success is a positive value.
                        ret &= (DokKatMuv(context, dc,0) == 0);
                        scroll1 = true;
                    }
                }
                // Every table row in the document is drawn through row slot r[1], whose cells,
                // widths and column count are rewritten before each draw.
                TPDFReport pdfr = new TPDFReport(strproc.PdfDllPath(), false);
                pdfr.fname = par.pdffilename;
                pdfr.cegnev = prgvar.Cegnyitasbolcegadat.Nev;
                pdfr.regfelh = prgvar.Regisztracio.Reg_ceg;
                pdfr.PRGNEV = prgvar.programnev;
                pdfr.PRGVER = prgvar.prgver;
                pdfr.Oldaltipus = par.pdfoldaltip;
                pdfr.Fonttipus = par.pdffont;
                pdfr.FontSelectHtml();
                pdfr.FoFejlecPrintLevel();
                int ssize = 0;
                // Page type 0 gets font size 8, and any other page type gets 9.
                if (par.pdfoldaltip == 0)
                {
                    ssize = 8;
                }
                else
                {
                    ssize = 9;
                }
                pdfr.r[1].fontsize = ssize;
                pdfr.r[1].fontstyle = 0; // normál, vastag és dőlt: 0,1,2
                pdfr.r[1].balmargo = 0; // oldal és tábla bal margója közötti távolság mm-ben

                // Top-level elements are handled in document order. Their names are compared
                // case-insensitively, and names other than tablazat, soremeles and vonal are
                // ignored. Child names "sor" and "oszlop" and all attribute names are matched
                // case-sensitively.
                var Kiertekel = XElement.Load(par.templatefilename);
                var KiertekelLista = Kiertekel.Elements().Select(x => x);
                int kik;
                foreach (var kik1 in KiertekelLista)
                {
                    if (kik1.Name.ToString().ToLower() == "tablazat")
                    {
                        //tabla szélesség beállítása, ha van
                        if (kik1.Attribute("szelesseg") != null)
                        {
                            // The "mm" suffix is stripped and the rest is parsed with the current
                            // culture, so "40mm" gives 40, while a decimal value must use the
                            // culture's decimal separator.
                            double sz1 = Convert.ToDouble(kik1.Attribute("szelesseg").Value.ToString().Replace("mm", string.Empty));
                            pdfr.r[1].tablaszelesseg = sz1;
                        }
                        var SorLista = kik1.Elements("sor").Select(x => x);
                        foreach (var sl in SorLista)
                        {
                            // A tip of "feladattetel" draws one row per item and "osszesito" draws
                            // one row per currency. A sor without tip draws a single company and
                            // debtor row, and any other tip value draws nothing.
                            if (sl.Attribute("tip") != null)
                            {
                                if (sl.Attribute("tip").Value == "feladattetel")
                                {
                                    // The first 20 cells are cleared once before the item loop,
                                    // not before each item.
                                    for (kik = 0; kik < 20; kik++) pdfr.r[1].adat[kik] = "";
                                    var OszlopLista = sl.Elements("oszlop").Select(x => x);
                                    // The column count equals the number of oszlop children, and
                                    // cells are addressed by the same running index kik.
                                    pdfr.r[1].oszlopokszama = OszlopLista.ToList().Count();
                                    foreach (FelszolitoTetelSeged par_adatok in par.adatok)
                                    {
                                        // kik restarts for each item so that column positions line
                                        // up with adat and szelesseg.
                                        kik = 0;
                                        foreach (var OszlopLista1 in OszlopLista)
                                        {
                                            //pdf-hez oszlopszélesség beállítása, ha van
                                            if (OszlopLista1.Attribute("szelesseg") != null)
                                            {
                                                double sz1 = Convert.ToDouble(OszlopLista1.Attribute("szelesseg").Value.ToString().Replace("mm", string.Empty));
                                                pdfr.r[1].szelesseg[kik] = sz1;
                                            }
                                            //sor feldolgozás
                                            if (OszlopLista1.FirstNode != null) pdfr.r[1].adat[kik] = PlaceholderTetelsorKiertekel(OszlopLista1.FirstNode.ToString().Trim(), par_adatok);
                                            kik++;
                                        }
                                        // One PDF table row is drawn for each item after all of
                                        // its cells are filled.
                                        pdfr.TablazatSorRajzolHtml(1, false);
                                    }
                                }
                                if (sl.Attribute("tip").Value == "osszesito")
                                {
                                    for (kik = 0; kik < 20; kik++) pdfr.r[1].adat[kik] = "";
                                    var OsszesitoOszlopLista = sl.Elements("oszlop").Select(x => x);
                                    pdfr.r[1].oszlopokszama = OsszesitoOszlopLista.ToList().Count();
                                    //összesítés devizanemenként
                                    List<FelszolitoTetelSeged> osszesitettadatok = par.adatok
                                        .GroupBy(x => new { x.devrovnev })
                                        .Select(csoport => new FelszolitoTetelSeged { devrovnev = csoport.Key.devrovnev, osszeg = csoport.Sum(x => x.osszeg) })
                                        .ToList();
                                    // Amounts are summed per devrovnev. For items 100 EUR, 50 EUR
                                    // and 30 HUF this yields two rows, EUR 150 and HUF 30, in
                                    // order of each currency's first appearance.
                                    foreach (FelszolitoTetelSeged osszesitett in osszesitettadatok)
                                    {
                                        kik = 0;
                                        foreach (var OsszesitoOszlop in OsszesitoOszlopLista)
                                        {
                                            //pdf-hez oszlopszélesség beállítása, ha van
                                            if (OsszesitoOszlop.Attribute("szelesseg") != null)
                                            {
                                                double sz1 = Convert.ToDouble(OsszesitoOszlop.Attribute("szelesseg").Value.ToString().Replace("mm", string.Empty));
                                                pdfr.r[1].szelesseg[kik] = sz1;
                                            }
                                            // Only the ossz and Devrovnev tags are registered for
                                            // these cells.
                                            if (OsszesitoOszlop.FirstNode != null) pdfr.r[1].adat[kik] = PlaceholderTetelsorKiertekelOsszesito(OsszesitoOszlop.FirstNode.ToString().Trim(), osszesitett);
                                            kik++;
                                        }
                                        pdfr.TablazatSorRajzolHtml(1, false);
                                    }
                                }
                            }
                            else
                            {
                                //cégadatokat tartalmazó sor
                                var CegOszlopLista = sl.Elements("oszlop").Select(x => x);
                                // This row does not clear adat first, so it relies on each oszlop
                                // having content.
                                pdfr.r[1].oszlopokszama = CegOszlopLista.ToList().Count();
                                kik = 0;
                                foreach (var CegOszlop in CegOszlopLista)
                                {
                                    //pdf-hez oszlopszélesség beállítása, ha van
                                    if (CegOszlop.Attribute("szelesseg") != null)
                                    {
                                        double sz1 = Convert.ToDouble(CegOszlop.Attribute("szelesseg").Value.ToString().Replace("mm", string.Empty));
                                        pdfr.r[1].szelesseg[kik] = sz1;
                                    }
                                    if (CegOszlop.FirstNode != null) pdfr.r[1].adat[kik] = PlaceholderCegadatokKiertekel(CegOszlop.FirstNode.ToString().Trim(), par);
                                    kik++;
                                }
                                pdfr.TablazatSorRajzolHtml(1, false);
                            }
                        }
                    }
                    if (kik1.Name.ToString().ToLower() == "soremeles")
                    {
                        // Each soremeles element calls Soremeles with a fixed 5.
                        pdfr.Soremeles(5);
                    }
                    if (kik1.Name.ToString().ToLower() == "vonal")
                    {
                        // A vonal without a szelesseg attribute is drawn 100 long.
                        double vonalhossz = 100;
                        if (kik1.Attribute("szelesseg") != null)
                        {
                            vonalhossz = Convert.ToDouble(kik1.Attribute("szelesseg").Value.ToString().Replace("mm", string.Empty));
                        }
                        pdfr.VonalrajzolLevel(0, vonalhossz);
                    }
                }
                // The PDF is finalized and saved to par.pdffilename before the database outcome is
                // decided, so the file is written even when the transaction is rolled back.
                pdfr.VeglegesitLevel();
                pdfr.kellsave = true;
                byte[] b = new Byte[1];
                pdfr.pdfSave(ref b);
                // Pending context changes are flushed inside the transaction, which is then
                // committed or rolled back as a whole.
                context.SaveChanges();
                // Commit happens only when every database step reported success.
                if (ret )
                {
                    trans.Commit();
                }
                else
                {
                    trans.Rollback();
                }
                return ret;
            }
            catch
            {
                // Any exception from the database, template loading, number or date parsing, or
                // PDF generation rolls back the open transaction and makes the method return
                // false.
                if (trans != null) trans.Rollback();
                func = false;
            }
            finally
            {
                // This check closes the connection opened at the start, whichever path was taken.
                if (context.Database.Connection.State == ConnectionState.Open) context.Database.Connection.Close();
            }

            return func;
        }

        /// <summary>
        /// Returns every kruser ordered by krusernev, each marked van = true. It uses ConnString,
        /// and ToList runs the query before the using block disposes the context.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public List<kruserkijelol> Stathozkruseradatok()
        {
            using (kontirdataEntities context = new kontirdataEntities(this.ConnString))
            {
                return context.kruser.OrderBy(x => x.krusernev).Select(x => new kruserkijelol { van = true, kruserid = x.kruserid, krusernev = x.krusernev }).ToList();
            }
        }
    }
}
