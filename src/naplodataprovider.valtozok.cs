/*
 * Reads accounting data through a kontirdataEntities context built from prgvar.EFConnectionString
 * and turns variable templates into text. Tobbvaltozoerteke splits a template on '$' and hands
 * each recognised variable name to Valtertek. Valtertek resolves the name against the definitions
 * in vseged.apeh_apv_ossz and the data objects held by the same ValtozoKiertekelesehezseged.
 * Xmlfej uses Valtertek to fill in the company part of an XML header. Errors from expression
 * templates are not thrown; they are appended to vseged.SumErr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Returns the forms valid for the period with identifier iid, taken from the in-memory
        /// list prgvar.idoszakok.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<apeh_nyt> GetAktBevallasok(int iid)
        {
            var akt = prgvar.idoszakok.Find(x => x.idoszak_azonosito == iid);
            using (var _wkdc = new kontirdataEntities(prgvar.EFConnectionString))
            {
                // Keeps a form when its hasznalt year lies between the period's start year and end
                // year, or when hasznalt is 0. An open-ended period uses the current year as its
                // end. For example, a period starting in 2021 with no end, evaluated in 2023,
                // keeps hasznalt values 2021 through 2023 and 0. Results are sorted by
                // nyomtip_azon.
                return _wkdc.apeh_nyt.Where(x => (akt.idoszak_kezdete.Year <= x.hasznalt && (x.hasznalt <= (akt.idoszak_vege == null ? DateTime.Today.Year : akt.idoszak_vege.Value.Year))) || x.hasznalt == 0).OrderBy(x => x.nyomtip_azon).ToList();
            }
        }

        /// <summary>
        /// Lists each user, account and journal type that has kontirsavr rows for period iid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<afafigyudisplay> afafigyuhoz(int iid)
        {
            var feltoltok = new List<afafigyudisplay>();

            using (var _wkdc = new kontirdataEntities(prgvar.EFConnectionString))
            {

                // The two from clauses with the kruserid condition act as an inner join between
                // users and kontirsavr rows.
                var qry = from u in _wkdc.kruser
                          from s in _wkdc.kontirsavr
                          where u.kruserid == s.kruserid && s.idoszak_azonosito == iid
                          select new
                          {
                              krusernev = u.krusernev,
                              fiok = s.fiokkod,
                              tipus = s.konyvtip
                          };

                // Distinct compares all three projected values, so each user, account and book
                // type combination is listed only once.
                foreach (var q in qry.Distinct())
                {
                    // A null account becomes 0, and a null book type is passed to KonyvtipToString
                    // as 0.
                    feltoltok.Add(new afafigyudisplay { fiok = q.fiok ?? 0, nev = q.krusernev, naplo = strproc.KonyvtipToString(q.tipus ?? 0) });
                }

            }
            return feltoltok;
        }

        /// <summary>
        /// Expands a template in which each '$' is followed by a variable name. If the expanded
        /// text starts with '@', it is evaluated as an expression.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Tobbvaltozoerteke(kontirdataEntities _wkdc, string kif, ValtozoKiertekelesehezseged vseged, KontirKiertekelo kiertekelo)
        {
            var res = string.Empty;


            // The text before the first '$' is literal. Each later piece starts with a variable
            // name followed by literal text. For example, "Név: $kpcegnev Kft" splits into "Név: "
            // and "kpcegnev Kft".
            var dokosarr = kif.Split('$');
            foreach (var akdarab in dokosarr)
            {
                if (akdarab == dokosarr.First() && !string.IsNullOrEmpty(akdarab))
                {
                    res += akdarab;
                    continue;
                }

                var itemp = akdarab;
                var paramert = string.Empty;

                string debug = string.Empty;

                // Tries prefixes of growing length and stops at the first one that names a
                // variable, so the shortest matching name wins. For "datumig)" the prefix
                // "datumig" matches and ")" stays as literal text. If no prefix matches, the piece
                // is kept without its '$'.
                for (int i = 0; i < akdarab.Length; i++)
                {
                    
                    debug = akdarab.Substring(0, i + 1).ToLower();
                    if (vseged.apeh_apv_ossz.Where(x => x.valt_nev.ToLower() == debug).Count() > 0)
                    {
                        itemp = akdarab.Substring(i + 1);
                        paramert = Valtertek(_wkdc, debug, vseged); ;
                        break;
                    }

                }

                res += paramert + itemp;
            }
            // The text after '@' goes to kiertekelo. On success its doubleretek becomes the
            // result. On failure the result is empty and the template is logged with KifErr.
            if (res.Length > 0 && res.Substring(0, 1) == "@")
            {
                if (kiertekelo.Kiertekeles(res.Substring(1)))
                {
                    res = kiertekelo.doubleretek.ToString();
                }
                else
                {
                    res = string.Empty;
                    vseged.SumErr += kif + " hibas kerdojel " + kiertekelo.KifErr + Environment.NewLine;
                }

            }
            return res;
        }

        /// <summary>
        /// Resolves one variable. valt_mezobol selects the source of the value, and valt_tipus
        /// selects the post-processing applied to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Valtertek(kontirdataEntities _wkdc, string valt, ValtozoKiertekelesehezseged vseged)
        {
            var res = string.Empty;
            // This matches variables whose lower-cased name equals valt. The last row that sets
            // res decides the result. Callers pass valt already lower-cased.
            var vv = vseged.apeh_apv_ossz.Where(x => x.valt_nev.ToLower() == valt);
            foreach (var item in vv)
            {
                if (item.valt_mezobol == 0)
                {
                    // Source 0 looks up the variable's own name in cegparam. Source 1 looks up
                    // valt_mezo, and only when the table is cegadat.
                    res = strproc.FindStringParam(vseged.cegparam, valt, string.Empty);
                }
                if (item.valt_mezobol == 1)
                {
                    if(item.valt_tabla.ToLower() == "cegadat") res = strproc.FindStringParam(vseged.cegparam, item.valt_mezo.ToLower(), string.Empty);
                }
                if (item.valt_mezobol == 2)
                {
                    // idopont tipusu
                    switch (item.valt_nev)
                    {
                        case "datumtol":
                            res = vseged.datumtol.ToString("yyyy.MM.dd");
                            break;
                        case "datumig":
                            res = vseged.datumig.ToString("yyyy.MM.dd");
                            break;
                        case "today":
                            res = DateTime.Today.ToString("yyyyMMdd");
                            break;
                        case "helyesseg":
                            // A HELYESSEG value other than 0, 1 or 2 leaves res unchanged.
                            switch (strproc.FindIntegerParam(vseged.hpparam, "HELYESSEG", 0))
                            {
                                case 0:
                                    res = "HELYES";
                                    break;
                                case 1:
                                    res = "HIBAS";
                                    break;
                                case 2:
                                    res = "ELLENÕRZÖTT";
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
                if (item.valt_mezobol == 3)
                {
                    // Source 3 reads the property named by valt_mezo. Sources 4 to 10 read the
                    // property named by valt_nev from the object that belongs to each source.
                    // Source 6 reads from vseged itself.
                    res = strproc.GetProperty(vseged.aktvpopadat, item.valt_mezo).Trim();
                  
                }
                // 4-es akteu export
                if (item.valt_mezobol == 4)
                {
                    res = strproc.GetProperty(vseged.akteuexportadat, item.valt_nev).Trim();
                }
                // 5-os akteu import
                if (item.valt_mezobol == 5)
                {
                    res = strproc.GetProperty(vseged.akteuimportadat, item.valt_nev).Trim();
                }
                // 6-os idoszak
                if (item.valt_mezobol == 6)
                {
                    res = strproc.GetProperty(vseged, item.valt_nev).Trim();
                }
                // 7-es 65M01 kozossegi adoszam kiolvasas
                if (item.valt_mezobol == 7)
                {
                    res = strproc.GetProperty(vseged.akt65M01, item.valt_nev).Trim();
                }
                // 8-as 65M02 kozossegi adoszam kiolvasas
                if (item.valt_mezobol == 8)
                {
                    res = strproc.GetProperty(vseged.akt65M02, item.valt_nev).Trim();
                }
                // 9-es 65M1K kozossegi adoszam kiolvasas
                if (item.valt_mezobol == 9)
                {
                    res = strproc.GetProperty(vseged.akt65M01K, item.valt_nev).Trim();
                }
                // 10-es 65M2K kozossegi adoszam kiolvasas
                if (item.valt_mezobol == 10)
                {
                    res = strproc.GetProperty(vseged.akt65M02K, item.valt_nev).Trim();
                }
                // Post-processing uses this item's res. A date equal to DateTime.MinValue becomes
                // empty; any other date is reformatted with valt_formatum.
                if(item.valt_tipus == "DATUMTATR"  && !string.IsNullOrEmpty(res) )
                {
                    if (Convert.ToDateTime(res) == DateTime.MinValue) res = string.Empty;
                    else res = Convert.ToDateTime(res).ToString(item.valt_formatum);
                }
                if (item.valt_tipus == "SZOVEG" && !string.IsNullOrEmpty(res))
                {
                    // Truncates text to valt_hossz when that is set and shorter than the text. For
                    // example, "Példa Kft" with length 5 becomes "Példa".
                    res = res.Substring(0, Math.Min(item.valt_hossz??res.Length, res.Length));
                }
                // An empty integer value becomes "0".
                if (item.valt_tipus == "INTEGER" && string.IsNullOrEmpty(res))
                {
                    res = "0";
                }

            }
            return res;
        }

        /// <summary>
        /// Appends an "ad" element to own, containing the form name, the company name and tax
        /// number, an optional contact person, and the period dates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Xmlfej(kontirdataEntities _wkdc, XmlDocument doc, XmlNode own, string nyomtnev, ValtozoKiertekelesehezseged vseged)
        {
            XmlNode vvv = doc.CreateElement("ad");
            own.AppendChild(vvv);

            XmlNode ferc = doc.CreateElement("ferc_nyomtvv");
            ferc.InnerText = nyomtnev;
            vvv.AppendChild(ferc);

            XmlNode cg = doc.CreateElement("cegadat");

            XmlNode ce = doc.CreateElement("cegnev");
            ce.InnerText = Valtertek(_wkdc, "kpcegnev", vseged);
            cg.AppendChild(ce);

            XmlNode cgar = doc.CreateElement("adoszam");
            // Substring(2) skips the first two characters of nyomtnev, so nyomtnev needs at least
            // two characters. For a 65M01K form, kpbetcsoporkod is written in place of the tax
            // identifier.
            if (nyomtnev.Substring(2).ToUpper() == "65M01K")
            {
                cgar.InnerText = Valtertek(_wkdc, "kpbetcsoporkod", vseged);
            }
            else
            {
                cgar.InnerText = Valtertek(_wkdc, "kpadoazonosito", vseged);
            }


            cg.AppendChild(cgar);

            vvv.AppendChild(cg);
            // Only NTEUI forms get a contact person block.
            if (nyomtnev.Substring(2).ToUpper() == "NTEUI")
            {
                XmlNode kp = doc.CreateElement("kapcsolattarto");
                XmlNode kpn = doc.CreateElement("neve");
                kpn.InnerText = vseged.kpnev;
                kp.AppendChild(kpn);

                XmlNode kpadosz = doc.CreateElement("adoszamtorzs");
                // Keeps only the first 8 characters of kpadosz.
                kpadosz.InnerText = vseged.kpadosz.Length > 8 ? vseged.kpadosz.Substring(0, 8) : vseged.kpadosz;
                kp.AppendChild(kpadosz);
                vvv.AppendChild(kp);
            }
            XmlNode ido = doc.CreateElement("idoszak");

            XmlNode ido1 = doc.CreateElement("datumtol");
            // The dates use the same yyyy.MM.dd format that Valtertek gives the datumtol and
            // datumig variables.
            ido1.InnerText = vseged.datumtol.ToString("yyyy.MM.dd");
            ido.AppendChild(ido1);
            XmlNode ido2 = doc.CreateElement("datumig");
            ido2.InnerText = vseged.datumig.ToString("yyyy.MM.dd");
            ido.AppendChild(ido2);

            vvv.AppendChild(ido);
        }


    }
}
