using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace naplodotnet
{
    /// <summary>
    /// Prints one line of a VAT return definition (apeh_ael) on the NAV check list
    /// (naplodataprovider.SornyomtatasPDF), in the layout ApehKifizetesPrintPDF uses: table row 1
    /// with the line id, the text and two amounts (base, VAT), row 2 for free text.
    /// </summary>
    public class NAVellenorzoListaSeged
    {
        private readonly ValtozoKiertekelesehezseged vseged;
        private readonly Listaparams par;
        private readonly TPDFReport PDFReport;

        public NAVellenorzoListaSeged(ValtozoKiertekelesehezseged vseged, Listaparams par, TPDFReport PDFReport)
        {
            this.vseged = vseged;
            this.par = par;
            this.PDFReport = PDFReport;
        }

        private static List<string> Lista(string s)
        {
            return (s ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
        }

        /// <summary>
        /// The postings of the period that belong to the line: VAT collector code among gyujtokodok
        /// and, when the line names rates (afakulcsok), VAT rate (s55) among them.
        /// </summary>
        private List<kontirsav> Sorai(apeh_ael item)
        {
            List<string> kodok = Lista(item.gyujtokodok);
            List<decimal> kulcsok = Lista(item.afakulcsok).Select(k => { decimal d; return decimal.TryParse(k.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? d : -1m; }).ToList();
            return (vseged.afagyujtossorok ?? new List<kontirsav>())
                .Where(k => k.afagyujt != null && kodok.Contains(k.afagyujt.Trim()) && (kulcsok.Count == 0 || kulcsok.Contains(k.s55 ?? 0m)))
                .OrderBy(k => k.afadat ?? k.s05).ThenBy(k => k.kulcs).ToList();
        }

        private void Sor(string a0, string a1, decimal? alap, decimal? afa, int stilus)
        {
            for (int i = 0; i < PDFReport.r[1].oszlopokszama; i++)
            {
                PDFReport.r[1].cfontsstyle[i] = stilus;
                PDFReport.r[1].adat[i] = string.Empty;
            }
            PDFReport.r[1].adat[0] = a0;
            PDFReport.r[1].adat[1] = a1;
            if (alap.HasValue) PDFReport.r[1].adat[2] = string.Format(prgvar.numformat, alap.Value);
            if (afa.HasValue) PDFReport.r[1].adat[3] = string.Format(prgvar.numformat, afa.Value);
            PDFReport.TablazatSorRajzol(1, false);
        }

        /// <summary>
        /// The line's total of base (s65) and VAT (s70), the VAT left out where the line needs none
        /// (nemkellafa); with reszletes each posting first, with kiemelt the total in bold. With
        /// par.nemnulla a line without amounts is left out.
        /// </summary>
        public void ReszletesSorPrintPDF(apeh_ael item, bool reszletes, bool kiemelt)
        {
            List<kontirsav> sorok = Sorai(item);
            bool afakell = item.nemkellafa == 0;
            if (par.nemnulla && sorok.Count == 0) return;
            if (reszletes)
            {
                foreach (kontirsav k in sorok)
                    Sor((k.afadat ?? k.s05 ?? DateTime.MinValue).ToString("yyyy.MM.dd"), ((k.s35 ?? string.Empty) + " " + (k.s45 ?? string.Empty)).Trim(),
                        k.s65 ?? 0m, afakell ? k.s70 ?? 0m : (decimal?)null, 0);
            }
            decimal alap = sorok.Sum(k => k.s65 ?? 0m), afa = afakell ? sorok.Sum(k => k.s70 ?? 0m) : 0m;
            if (par.nemnulla && alap == 0 && afa == 0) return;
            Sor(item.azon.ToString(CultureInfo.InvariantCulture), item.megnevezes, alap, afakell ? afa : (decimal?)null, kiemelt ? 2 : 0);
        }

        /// <summary>A text line of the definition.</summary>
        public void Szovegsor(apeh_ael item)
        {
            PDFReport.r[2].igazitas[0] = 0;
            PDFReport.r[2].adat[0] = item.megnevezes;
            PDFReport.TablazatSorRajzol(2, false);
        }

        /// <summary>
        /// The 65M line: per partner with VAT-bearing postings, the base and VAT of its sales
        /// (ertekesit 1) or purchases, and the line total in bold.
        /// </summary>
        public void ReszletesSorPrintPDF65M(apeh_ael item)
        {
            Sor(item.azon.ToString(CultureInfo.InvariantCulture), item.megnevezes, null, null, 2);
            vseged.alap65mlistfeltoltese();
            decimal osszalap = 0, osszado = 0;
            foreach (int partnerid in vseged.alap65mpartnerek)
            {
                vseged.alap65Minit();
                decimal alap, ado;
                if (item.ertekesit == 1)
                {
                    vseged.alap65M01feltoltese(partnerid);
                    alap = vseged.alap65M01.Sum(s => s.valap * s.szorzo);
                    ado = vseged.alap65M01.Sum(s => s.vado * s.szorzo);
                }
                else
                {
                    vseged.alap65M02feltoltese(partnerid);
                    alap = vseged.alap65M02.Sum(s => s.salap * s.szorzo);
                    ado = vseged.alap65M02.Sum(s => s.sado * s.szorzo);
                }
                if (alap == 0 && ado == 0) continue;
                partner p = vseged.wkdc.partner.FirstOrDefault(x => x.partnerid == partnerid);
                Sor(p != null ? p.adoszam : string.Empty, p != null ? ((p.nev1 ?? string.Empty) + " " + (p.nev2 ?? string.Empty)).Trim() : partnerid.ToString(CultureInfo.InvariantCulture), alap, ado, 0);
                osszalap += alap;
                osszado += ado;
            }
            Sor(string.Empty, "Összesen", osszalap, osszado, 2);
        }
    }
}
