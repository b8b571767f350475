using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        #region naplo XML import: a posting row, one of its breakdown records, and the breakdown to store
        /// <summary>A posting row being imported.</summary>
        public class ff
        {
            public kontirsav kadat;
        }

        /// <summary>A breakdown record of an imported row (ccm) with the breakdown kind's name (mt02).</summary>
        public class fe
        {
            public ff ccm;
            public string mt02;
        }

        /// <summary>The breakdown (fadat) stored for a breakdown record (ccn).</summary>
        public class fg
        {
            public fe ccn;
            public felbontashp fadat;
        }
        #endregion

        #region state the VAT ledger lists (Gazdasagieslista1/2) share with feldolgoz1
        private Listaparams par;
        private bool bbreak;
        private bool b1;
        private List<pbanalclass> sorok;
        private ObservableCollection<pbanalclass> observable;
        private int jx;
        private int srsz;
        private decimal sumnov;
        private decimal sumcsokk;
        private decimal hosumnov;
        private decimal hosumcsokk;

        /// <summary>
        /// Writes the rows of observable (one head row per group, the group's rows taken from
        /// sorok) month by month, with the monthly totals, through PbHaviNaplo, and keeps the
        /// running totals, the serial number and the cancel flag in the fields above.
        /// </summary>
        private void feldolgoz1(BackgroundWorker bw, DoWorkEventArgs e)
        {
            PbHaviNaplo h = new PbHaviNaplo
            {
                observable = observable, sorok = sorok, par = par, PDFReport = R, csv = CSV, jx = jx,
                sumnov = sumnov, hosumnov = hosumnov, sumcsokk = sumcsokk, hosumcsokk = hosumcsokk,
                b1 = b1, srsz = srsz, bbreak = bbreak
            };
            h.Feldolgoz(bw, e);
            sumnov = h.sumnov;
            hosumnov = h.hosumnov;
            sumcsokk = h.sumcsokk;
            hosumcsokk = h.hosumcsokk;
            b1 = h.b1;
            srsz = h.srsz;
            bbreak = h.bbreak;
        }
        #endregion

        /// <summary>State of the account statement by months (FokszamKimutatas.Feldolgoz).</summary>
        private sealed partial class FokszamKimutatas
        {
            public naplodataprovider cey;
            public Listaparams par;
            public ObservableCollection<osziparam> observable;
            public List<fokonyvitorzsertek> sorok;
            public idoszakwidthparams aktidoszak;
            public TPDFReport PDFReport;
            public bool b2;
            public int jx;
            public bool bbreak;
        }

        /// <summary>
        /// Sort keys of the rows of one cash/bank group, in the order the lists print them: date,
        /// then (after the document key) the posting kind and category, as egyhavafa orders them.
        /// </summary>
        private static class de
        {
            internal static class bnr
            {
                internal static DateTime? bzm(pbanalclass c) { return c.s05; }
                internal static string bzn(pbanalclass c) { return c.er; }
                internal static string bzo(pbanalclass c) { return c.kateg; }
                internal static DateTime? bzx(pbanalclass c) { return c.s05; }
                internal static string bzy(pbanalclass c) { return c.er; }
                internal static string bzz(pbanalclass c) { return c.kateg; }
            }
        }

        #region cash/bank advance list (PBanallista)
        private const string row240 = "Előlegek és csökkentések listája";
        private const string msnevtort = "Partner neve";
        private const string msmegnevezestort = "Megnevezés";
        private const string mscimtort = "Cím";
        private const string msszamlatort = "Számla";
        private const string msdatumtort = "Dátum";
        private const string msteljesosszegtort = "Teljes összeg";
        private const string msnapitarolas = "Tárolás";
        private const string msnapicsokkent = "Csökkentés";
        private const string msosszesenvalt = "Összesen";
        #endregion

        /// <summary>True when every word of finds (upper case) occurs in the partner's name.</summary>
        private bool ccv(partner v, string[] finds)
        {
            string nev = ((v.nev1 ?? string.Empty) + " " + (v.nev2 ?? string.Empty)).ToUpper();
            return finds.All(f => nev.Contains(f));
        }

        /// <summary>
        /// The month bounds of a list for FokszamErtek, the same way Haviosszlista takes them: m1 is
        /// the first month (January gives 0, the opening slot), m2 the last (December gives 13, the
        /// closing slot), m2x the last calendar month; aktidoszak is the list's period, b2 the
        /// first-row flag.
        /// </summary>
        private void IdoszakHatarok(Listaparams par, out int m1, out int m2, out int m2x, out idoszakwidthparams aktidoszak, out string idoszakmegnevezes, out bool b2)
        {
            m1 = par.datumtol.Month == 1 ? 0 : par.datumtol.Month;
            m2 = par.datumig.Month == 12 ? 13 : par.datumig.Month;
            m2x = m2 == 13 ? 12 : m2;
            aktidoszak = prgvar.idoszakok.Find(x => x.idoszak_azonosito == par.idoszak_azonosito) ?? new idoszakwidthparams();
            idoszakmegnevezes = aktidoszak.idoszak_nev;
            b2 = true;
        }
    }
}
