/*
 * Renders two PDF table layouts for a list of munkaszamlistaclass rows through a TPDFReport: a
 * chronological journal using row template 6, and an account-card listing using templates 7 and 8.
 * Both methods fill a template's adat cells, emit each row with TablazatSorRajzol, then draw a
 * rule with Vonalrajzol before a closing total row. Partner names come from the partner table when
 * partnerid is nonzero, otherwise from s50, and amounts are formatted with prgvar.numformat. The
 * card variant also adds its debit and credit totals into caller-owned ref accumulators, so
 * repeated calls build a grand total.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq.Expressions;
using SpeziLista;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PdfReszletes2AlszintNaplo(kontirdataEntities _wkdc, TPDFReport PR, Listaparams par, List<munkaszamlistaclass> sorok, int r = 2)
        {
            PR.r[6].fontsize = 8;
            PR.r[6].fejfontstyle = 2;
            PR.r[6].oszlopokszama = 15;
            PR.r[6].tablaszelesseg = 100;
            PR.r[6].szelesseg[1] = 4;
            PR.r[6].szelesseg[2] = 10;
            PR.r[6].szelesseg[3] = 1;
            PR.r[6].szelesseg[4] = 7;
            PR.r[6].szelesseg[5] = 1;
            PR.r[6].szelesseg[6] = 7;
            PR.r[6].szelesseg[7] = 4;
            PR.r[6].szelesseg[8] = 9;
            PR.r[6].szelesseg[9] = 3;
            PR.r[6].szelesseg[10] = 10;
            PR.r[6].szelesseg[11] = 4;
            PR.r[6].szelesseg[12] = 25;
            PR.r[6].szelesseg[13] = 12;
            PR.r[6].szelesseg[14] = 3;
            // Column 0 is an indent of (r - 3) * 3, and the next line takes the same amount from
            // column 12, so the widths still sum to 100; with r = 5, column 0 is 6 and column 12
            // is 19.
            PR.r[6].szelesseg[0] = (r - 3) * 3;
            PR.r[6].szelesseg[12] = 25 - (r - 3) * 3;
            // Odd columns hold fixed labels and the even column after each holds that row's value,
            // so only even cells change inside the loop.
            PR.r[6].adat[1] = "Dátum";
            PR.r[6].adat[3] = "Szám";
            PR.r[6].adat[5] = "Fú.";
            PR.r[6].adat[7] = "Tétel rend";
            PR.r[6].adat[9] = "Megjegyzés";
            PR.r[6].adat[11] = "Partner név";
            PR.r[6].cfontsstyle[1] = 2;
            PR.r[6].cfontsstyle[3] = 2;
            PR.r[6].cfontsstyle[5] = 2;
            PR.r[6].cfontsstyle[7] = 2;
            PR.r[6].cfontsstyle[9] = 2;
            PR.r[6].cfontsstyle[11] = 2;
            PR.r[6].igazitas[13] = 2;
            PR.r[6].fontstyle = 0;
            decimal dr;
            dr = 0;
            foreach (var item in sorok)
            {
                // s05 must convert to a DateTime, because Convert.ToDateTime throws otherwise.
                PR.r[6].adat[2] = Convert.ToDateTime(item.s05).ToString("yyyy.MM.dd");
                PR.r[6].adat[4] = item.t;
                PR.r[6].adat[6] = item.k;
                PR.r[6].adat[8] = item.bsz;
                PR.r[6].adat[10] = item.s45;
                // Runs one partner query per row; if no partner matches, FirstOrDefault leaves the
                // cell null.
                PR.r[6].adat[12] =  (item.partnerid != 0 ? _wkdc.partner.Where(x => x.partnerid == item.partnerid).Select(x => (x.nev1 + " " + x.nev2).Trim()).FirstOrDefault() :  item.s50);
                PR.r[6].adat[13] = String.Format(prgvar.numformat, item.ertek);
                // Enumerable.First requires k to be non-empty. Rows whose k starts with 5, 8 or 9
                // are marked T and added to dr, and all others are marked K and subtracted; a 1000
                // row with k "512" and a 300 row with k "311" leave dr at 700.
                if (item.k.First() == '5' || item.k.First() == '8' || item.k.First() == '9')
                {
                    PR.r[6].adat[14] = "T";
                    dr += item.ertek ?? 0;
                }
                else
                {
                    PR.r[6].adat[14] = "K";
                    dr -= item.ertek ?? 0;
                }
                PR.TablazatSorRajzol(6, false);
            }
            // Clears every cell so the total row shows only the running balance in column 13.
            for (int rl = 0; rl < PR.r[6].oszlopokszama; rl++)
            {
                PR.r[6].adat[rl] = string.Empty;
            }
            PR.r[6].fontstyle = 2;
            PR.r[6].adat[13] = String.Format(prgvar.numformat, dr);
            PR.Vonalrajzol(0, 100);
            PR.TablazatSorRajzol(6, false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PdfReszletes2AlszintKarton(kontirdataEntities _wkdc, TPDFReport PR, Listaparams par, List<munkaszamlistaclass> sorok, ref decimal msumt, ref decimal msumk, int r = 2)
        {
            // Collects each distinct account from both the t and k sides, adding amounts to
            // tartozik only on the t side; lookup is a linear Find per row.
            List<Kartonclass> lista = new List<Kartonclass>();
            foreach (var item in sorok)
            {
                var tl = lista.Find(x => x.szamla == item.t)  ;
                if (tl == null)
                {
                    tl = new Kartonclass();
                    tl.szamla = item.t;
                    lista.Add(tl);
                }
                tl.tartozik += item.ertek;
                var kl = lista.Find(x => x.szamla == item.k);
                if (kl == null)
                {
                    kl = new Kartonclass();
                    kl.szamla = item.k;
                    lista.Add(kl);
                }
            }
            lista = lista.OrderBy(x => x.szamla).ToList();
            decimal tsum = 0, ksum = 0;

            // Clears row 7 cells up to row 8's column count, then draws that blank row 7 with the
            // second argument set to true.
            for (int rl = 0; rl < PR.r[8].oszlopokszama; rl++)
            {
                PR.r[7].adat[rl] = string.Empty;
            }
            PR.TablazatSorRajzol(7, true);

            foreach (var item in lista)
            {
                // Looks up the account name in szamlatukor for the selected period; t is null when
                // no entry matches.
                string t = _wkdc.szamlatukor.Where(x => x.idoszak_azonosito == par.idoszak_azonosito && x.f01 == item.szamla).Select(x => x.f02).FirstOrDefault();
                PR.r[8].fontstyle = 2;
                PR.r[8].fontsize = 8;
                PR.r[8].adat[0] = item.szamla + " " + t;
                PR.r[8].adat[1] = string.Empty;
                PR.r[8].adat[2] = string.Empty;
                PR.r[8].adat[3] = string.Empty;
                PR.r[8].adat[4] = string.Empty;
                PR.TablazatSorRajzol(8, false);


                // Takes every row that has this account on either side.
                List<munkaszamlistaclass> algyujto = sorok.FindAll(delegate (munkaszamlistaclass ali) { return ali.t == item.szamla | ali.k == item.szamla; }).ToList();

                decimal algyujtotsum = 0, kalgyujtotsum = 0;

                foreach (var ditem in algyujto)
                {
                    PR.r[7].adat[0] = Convert.ToDateTime(ditem.s05).ToString("yyyy.MM.dd");
                    PR.r[7].adat[2] = ditem.bsz;
                    PR.r[7].adat[3] = (ditem.partnerid != 0 ? _wkdc.partner.Where(x => x.partnerid == ditem.partnerid).Select(x => (x.nev1 + " " + x.nev2).Trim()).FirstOrDefault() : ditem.s50);
                    // A row whose t equals the account goes to the debit branch, and this includes
                    // rows with t equal to k. Otherwise it is a credit row. The counterpart
                    // account appears in column 1.
                    if (ditem.t == item.szamla)
                    {
                        PR.r[7].adat[1] = ditem.k;
                        PR.r[7].adat[4] = (ditem.ertek == 0 ? string.Empty : string.Format(prgvar.numformat, ditem.ertek));
                        PR.r[7].adat[5] = string.Empty;
                        algyujtotsum += ditem.ertek??0;
                        // tsum gathers each row once under its t account and ksum once under its k
                        // account, unless t equals k, in which case only tsum grows.
                        tsum += ditem.ertek ?? 0;
                    }
                    else
                    {
                        PR.r[7].adat[1] = ditem.t;
                        PR.r[7].adat[5] = (ditem.ertek == 0 ? string.Empty : string.Format(prgvar.numformat, ditem.ertek));
                        PR.r[7].adat[4] = string.Empty;
                        kalgyujtotsum += ditem.ertek ?? 0;
                        ksum += ditem.ertek ?? 0;
                    }
                    PR.TablazatSorRajzol(7, false);
                }
                PR.r[8].adat[0] = item.szamla + " " + t + " összesen";
                PR.r[8].adat[1] = (algyujtotsum == 0 ? string.Empty : string.Format(prgvar.numformat, algyujtotsum));
                PR.r[8].adat[2] = (kalgyujtotsum == 0 ? string.Empty : string.Format(prgvar.numformat, kalgyujtotsum));
                // The balance goes in column 3 when debit is at least credit, otherwise in column
                // 4, and a zero difference stays blank; debit 500 and credit 200 put 300 in column
                // 3.
                if (algyujtotsum >= kalgyujtotsum)
                {
                    PR.r[8].adat[3] = (algyujtotsum - kalgyujtotsum != 0 ? string.Format(prgvar.numformat, algyujtotsum - kalgyujtotsum) : string.Empty);
                    PR.r[8].adat[4] = string.Empty;
                }
                else
                {
                    PR.r[8].adat[3] = string.Empty;
                    PR.r[8].adat[4] = (kalgyujtotsum - algyujtotsum != 0 ? string.Format(prgvar.numformat, kalgyujtotsum - algyujtotsum) : string.Empty);
                }
                PR.TablazatSorRajzol(8, false);
            }
            PR.Vonalrajzol(0, 100);
            PR.r[8].adat[0] = "Összesen";
            PR.r[8].adat[1] = (tsum == 0 ? string.Empty : string.Format(prgvar.numformat, tsum));
            PR.r[8].adat[2] = (ksum == 0 ? string.Empty : string.Format(prgvar.numformat, ksum));
            // Same placement rule as the per-account totals, applied to the sums over all
            // accounts.
            if (tsum >= ksum)
            {
                PR.r[8].adat[3] = (tsum - ksum != 0 ? string.Format(prgvar.numformat, tsum - ksum) : string.Empty);
                PR.r[8].adat[4] = string.Empty;
            }
            else
            {
                PR.r[8].adat[3] = string.Empty;
                PR.r[8].adat[4] = (ksum - tsum != 0 ? string.Format(prgvar.numformat, ksum - tsum) : string.Empty);
            }
            PR.TablazatSorRajzol(8, false);
            // Adds this call's totals to the caller's accumulators so later calls can extend the
            // same grand total.
            msumt += tsum;
            msumk += ksum;
        }
    }
}
