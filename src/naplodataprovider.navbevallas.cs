/*
 * Builds an XML declaration file for a form from its cell definitions in apeh_nyo.
 * Navabevjavaxmlfelad sets up the shared helper, the evaluator and the document root, and
 * Egybevallasfeldolgoz adds one Nyomtatvany element per form. The static and dynamic page methods
 * evaluate each cell's formula into an ertek element keyed by its code, with MezoertekVag shaping
 * the value first. Static pages emit each cell once, while dynamic pages repeat their cells and
 * number each pass until the row sources held in the shared ValtozoKiertekelesehezseged report
 * their end. For a form whose name ends in 65M, a further form per partner is appended, and the
 * file is saved only when the helper has collected no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Returns the cells of one page of a form that have a formula and nemhaszn1 above zero.
        /// They are sorted by row, then column, then kod, so the XML fields come out in that order.
        /// </summary>
        private List<apeh_nyo> NavBevallasLapCellai(kontirdataEntities _wkdc, string nyomtnev, string lap)
        {

            List<apeh_nyo> result = _wkdc.apeh_nyo.Where(n => n.nyomtip_azon == nyomtnev && n.lap == lap && n.keplet != null && n.nemhaszn1>0).OrderBy(o => o.sor).ThenBy(o => o.oszlop).ThenBy(o => o.kod).ToList();

            
            return result;
        }

        /// <summary>
        /// Turns an evaluated value into field text. Null or empty input gives an empty string. An
        /// INTEGER field that is zero is blanked unless kellnullas is nonzero. The value is then
        /// cut to max_hossz characters, except for INTEGER fields whose max_hossz is 0, and finally
        /// trimmed.
        /// </summary>
        private string MezoertekVag(string ertek, apeh_nyo adat)
        {
            if (!string.IsNullOrEmpty(ertek))
            {
                string result = ertek;
                if (adat.adattip == "INTEGER")
                {
                    double d = 0;
                    // TryParse leaves d at 0 when the text is not a number, so an unparsable
                    // INTEGER value is handled like zero.
                    double.TryParse(ertek, out d);
                    if ((d == 0) && (adat.kellnullas == 0))
                        result = string.Empty;
                }
                if (adat.adattip != "INTEGER" || adat.max_hossz != 0)
                    result = ertek.Substring(0, Math.Min(Convert.ToInt32(adat.max_hossz), result.Length));
                return result.Trim();
            }
            else
            {
                return string.Empty;
            }            
        }

        /// <summary>
        /// Writes each cell of a static page once. The formula is evaluated by Tobbvaltozoerteke
        /// with the shared helper and evaluator, shaped by MezoertekVag, and appended to mezok as
        /// an ertek element whose kod is the trimmed eazon.
        /// </summary>
        private void Statikusoldalkiertekel(kontirdataEntities _wkdc, XmlDocument doc, XmlNode mezok, string nyomtnev, string lap, ValtozoKiertekelesehezseged vseged,
            KontirKiertekelo kiertekelo)
        {
            List<apeh_nyo> soradat = NavBevallasLapCellai(_wkdc, nyomtnev, lap);
            foreach (apeh_nyo adat in soradat)
            {
                string ertek = Tobbvaltozoerteke(_wkdc, adat.keplet, vseged, kiertekelo);
                XmlNode mezo = doc.CreateElement("ertek");
                ertek = MezoertekVag(ertek, adat);
                // An empty value still produces an ertek element carrying its kod, just with no
                // text.
                if (!string.IsNullOrEmpty(ertek)) 
                    mezo.InnerText = ertek;
                XmlAttribute mezont = doc.CreateAttribute("kod");
                mezont.Value = adat.eazon.Trim();
                mezo.Attributes.Append(mezont);
                mezok.AppendChild(mezo);
            }
        }

        /// <summary>
        /// Writes a repeating page. The whole cell list is emitted again on each pass, with the
        /// pass number put into each code, until the helper's row sources report their end.
        /// </summary>
        private void Dinamikusoldalkiertekel(kontirdataEntities _wkdc, XmlDocument doc, XmlNode mezok, string nyomtnev, string lap, ValtozoKiertekelesehezseged vseged,
            KontirKiertekelo kiertekelo)
        {
            List<apeh_nyo> soradat = NavBevallasLapCellai(_wkdc, nyomtnev, lap);
            // A page without cells produces no passes at all.
            bool folytat = soradat.Count() > 0;
            int ismetlesiindex = 1;

            while (folytat)
            {
                foreach (apeh_nyo adat in soradat)
                {
                    string keplet=adat.keplet;
                    // A formula's first character may name a row source in the helper. While that
                    // source's init flag is not set, its fill method is called; otherwise the cell
                    // advances the source's cursor. The marker is then removed so only the rest is
                    // evaluated. Formulas starting with any other character are evaluated whole.
                    switch (keplet[0])
                    {
                        case '#':
                            if (!vseged.vpopinit)
                            {
                                vseged.Vamhatarozatfeltolt();
                            }
                            else
                            {
                                vseged.Nextvpopadat();
                                folytat = !vseged.vpopend;
                            }
                            keplet = keplet.Substring(1);
                            break;
                        case '^':
                            if (!vseged.euexportinitt)
                            {
                                // The number passed to EUexportfeltolt, EUimportfeltolt or
                                // InitProc65M selects the variant being filled. The ^ and ~
                                // markers share one export cursor and end flag, and % and & share
                                // one import cursor and end flag.
                                vseged.EUexportfeltolt(1);
                            }
                            else
                            {
                                vseged.NextEUexportadat();
                                folytat = !vseged.euexportend;
                            }
                            keplet = keplet.Substring(1);
                            break;
                        case '~':
                            if (!vseged.euexportinitsz)
                            {
                                vseged.EUexportfeltolt(3);
                            }
                            else
                            {
                                vseged.NextEUexportadat();
                                folytat = !vseged.euexportend;
                            }
                            keplet = keplet.Substring(1);
                            break;
                        case '%':
                            if (!vseged.euimportinitt)
                            {
                                vseged.EUimportfeltolt(0);
                            }
                            else
                            {
                                vseged.NextEUimportadat();
                                folytat = !vseged.euimportend;
                            }
                            keplet = keplet.Substring(1);
                            break;
                        case '&':
                            if (!vseged.euimportinitsz)
                            {
                                vseged.EUimportfeltolt(2);
                            }
                            else
                            {
                                vseged.NextEUimportadat();
                                folytat = !vseged.euimportend;
                            }
                            keplet = keplet.Substring(1);
                            break;

                        case 'ß':
                            if (!vseged.alap65M01init)
                            {
                                vseged.InitProc65M(1);
                            }
                            else
                            {
                                vseged.Next65M01adat();
                                folytat = !vseged.alap65M01end;
                            }
                            keplet = keplet.Substring(1);
                            break;
                        case '÷':
                            if (!vseged.alap65M02init)
                            {
                                vseged.InitProc65M(2);
                            }
                            else
                            {
                                vseged.Next65M02adat();
                                folytat = !vseged.alap65M02end;
                            }
                            keplet = keplet.Substring(1);
                            break;
                        case '>':
                            if (!vseged.alap65M01kinit)
                            {
                                vseged.InitProc65M(3);
                            }
                            else
                            {
                                vseged.Next65M01kadat();
                                folytat = !vseged.alap65M01kend;
                            }
                            keplet = keplet.Substring(1);
                            break;
                        case '<':
                            if (!vseged.alap65M02kinit)
                            {
                                vseged.InitProc65M(4);
                            }
                            else
                            {
                                vseged.Next65M02kadat();
                                folytat = !vseged.alap65M02kend;
                            }
                            keplet = keplet.Substring(1);
                            break;
                    }
                    string ertek = Tobbvaltozoerteke(_wkdc, keplet, vseged, kiertekelo);
                    XmlNode mezo = doc.CreateElement("ertek");
                    ertek = MezoertekVag(ertek, adat);
                    if (!string.IsNullOrEmpty(ertek))
                        mezo.InnerText = ertek;
                    XmlAttribute mezont = doc.CreateAttribute("kod");
                    // Each $ in the code becomes the pass number formatted by strzero(4), so pass
                    // 1 fills in 1, pass 2 fills in 2, and so on.
                    mezont.Value = adat.eazon.Trim().Replace("$", ismetlesiindex.ToString().strzero(4));
                    mezo.Attributes.Append(mezont);
                    mezok.AppendChild(mezo);
                }
                ismetlesiindex++;
                // This replaces whatever the branches above assigned to folytat. Another pass runs
                // while any of the seven end flags is still false.
                folytat = !(vseged.vpopend && vseged.euexportend && vseged.euimportend && vseged.alap65M01end && vseged.alap65M02end && vseged.alap65M01kend && vseged.alap65M02kend);
            }

        }

        /// <summary>
        /// Appends one Nyomtatvany element to nyomtatvanyok and lets Xmlfej write its header. It
        /// then evaluates every page of the form into a nyomtatvanyMezok element, which is attached
        /// only after all pages are done.
        /// </summary>
        public void Egybevallasfeldolgoz(kontirdataEntities _wkdc, string nyomtnev, XmlDocument doc, XmlNode nyomtatvanyok, ValtozoKiertekelesehezseged vseged,
            KontirKiertekelo kiertekelo)
        {
            XmlNode nyomtatvany = doc.CreateElement("Nyomtatvany");
            nyomtatvanyok.AppendChild(nyomtatvany);
            Xmlfej(_wkdc, doc, nyomtatvany, nyomtnev, vseged);
            XmlNode mezok = doc.CreateElement("nyomtatvanyMezok");

            // Pairs each page with its dinamikus flag. Distinct keeps one entry per pair, so a
            // page whose rows carry different flags is listed, and processed, once for each flag.
            var laparray = from x in _wkdc.apeh_nyo
                           where x.nyomtip_azon == nyomtnev
                           select new {lap=x.lap,dinamikus=(short?) x.dinamikus};

            var ladistinctlist = laparray.Distinct().OrderBy(o=>o.lap);

            foreach (var laprec in ladistinctlist)
            {
                // Flag 0 means a static page and 1 a dynamic one; any other value, including null,
                // is skipped. The cell query itself does not filter by flag.
                if (laprec.dinamikus == 0)
                {
                    Statikusoldalkiertekel(_wkdc, doc, mezok, nyomtnev, laprec.lap, vseged, kiertekelo);
                }
                if (laprec.dinamikus == 1)
                {
                    Dinamikusoldalkiertekel(_wkdc, doc, mezok, nyomtnev, laprec.lap, vseged, kiertekelo);
                }

            }

            nyomtatvany.AppendChild(mezok);
        }
        
        /// <summary>
        /// Builds the whole XML for the form and date range and saves it to xmlfilenev. On true the
        /// file is written. On false, err holds either the helper's collected errors or the
        /// exception message, and nothing is saved.
        /// </summary>
        public bool Navabevjavaxmlfelad(string nyomtnev, DateTime datumtol, DateTime datumig, string xmlfilenev,
            idoszakwidthparams aidoszak, ref string err)
        {
            bool result = true;
            try
            {
                using (kontirdataEntities _wkdc = new kontirdataEntities(prgvar.EFConnectionString))
                {
                    ValtozoKiertekelesehezseged vseged = new ValtozoKiertekelesehezseged(_wkdc,aidoszak);
                    // Times are dropped from both dates, and the evaluator's year and month bounds
                    // are taken from these truncated dates.
                    vseged.datumtol = datumtol.Date;
                    vseged.datumig = datumig.Date;
                    vseged.afagyujtossorok = GetAllAfagyujtossorok(_wkdc,vseged.datumtol, vseged.datumig);
                    KontirKiertekelo kiertekelo = new KontirKiertekelo(vseged);
                    kiertekelo.Evtol=vseged.datumtol.Year;
                    kiertekelo.Evig = vseged.datumig.Year;
                    kiertekelo.Hotol = vseged.datumtol.Month;
                    kiertekelo.Hoig = vseged.datumig.Month;

                    XmlDocument doc = new XmlDocument();
                    XmlNode docNode = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                    doc.AppendChild(docNode);

                    XmlNode nyomtatvanyok = doc.CreateElement("Nyomtatvanyok");
                    XmlAttribute verszam = doc.CreateAttribute("verzioszam");
                    verszam.Value = "2.32";
                    nyomtatvanyok.Attributes.Append(verszam);
                    doc.AppendChild(nyomtatvanyok);
                    Egybevallasfeldolgoz(_wkdc, nyomtnev, doc, nyomtatvanyok, vseged, kiertekelo);
                    // Substring(2) drops the first two characters. For a name such as "2565M" the
                    // rest is "65M" and the partner form becomes "25_M". A name shorter than two
                    // characters throws, and the catch turns that into a false result.
                    if (nyomtnev.Substring(2).ToUpper() == "65M")
                    {
                        string nyomtnevkozos = nyomtnev.Substring(0, 2) + "_M";
                        vseged.alap65mlistfeltoltese();
                        foreach (int ido in vseged.alap65mpartnerek)
                        {
                            // For each partner id, alap65Minit runs first, and then the five lists
                            // are filled for that id before the test below.
                            vseged.alap65Minit();

                            vseged.alap65M01feltoltese(ido);
                            vseged.alap65M02feltoltese(ido);
                            vseged.alap65M01kfeltoltese(ido);
                            vseged.alap65M02kfeltoltese(ido);
                            vseged.alap65M6dfeltoltese(ido);

                            // A partner form is added only when one of the four lists has rows or
                            // eha_kiertekelohoz is nonzero. Partneradatkitolt and Eha are set
                            // before Egybevallasfeldolgoz, so its formulas evaluate against this
                            // partner.
                            if (vseged.alap65M01.Count() > 0 || vseged.alap65M01k.Count()>0 || vseged.alap65M02.Count() > 0 || vseged.alap65M02k.Count()>0
                                || vseged.eha_kiertekelohoz != 0)
                            {
                                vseged.Partneradatkitolt(ido, true);
                                kiertekelo.Eha=vseged.eha_kiertekelohoz;
                                Egybevallasfeldolgoz(_wkdc, nyomtnevkozos, doc, nyomtatvanyok, vseged, kiertekelo);
                            }
                        }
                    }
                    // Errors the helper collected while evaluating formulas stop the save, and the
                    // built document is discarded.
                    if (!string.IsNullOrEmpty(vseged.SumErr))
                    {
                        err = vseged.SumErr;
                        result = false;
                    }
                    else
                    {
                        doc.Save(xmlfilenev);
                    }

                }
            }
            catch (Exception ex)
            {
                // When there is an inner exception, its message is added on a new line.
                err = ex.Message + (ex.InnerException!=null ? Environment.NewLine+ex.InnerException.Message : string.Empty);
                result = false;
            }
            return result;
        }
    }
}
