using System;
using System.Collections.Generic;
using System.Windows;

namespace naplodotnet.torzsek
{
    /// <summary>
    /// The partner list: the master-data page over GetAllPartnerDisplay, whose Új and Módosítás
    /// open partnerPopup and whose Törlés calls PartnerMuv with 2. Its further buttons start the
    /// partner jobs of the data layer for the selected partner, gathering their inputs in the one
    /// small input window (bekeropopup).
    /// </summary>
    public class partnerlap
    {
        // Each call goes through a fresh data provider: a failed save leaves nothing tracked for
        // the next one, and a letter reads the partner as it is stored now.
        naplodataprovider dbclient { get { return new naplodataprovider(); } }
        torzslap lap;
        // The inputs of GetAllPartnerDisplay: 1 lists only the partners shown (megjelenik), a
        // nonzero ord sorts by id, a nonzero pcsid keeps one partner group.
        short szur = 0;
        short ord = 0;
        int pcsid = 0;

        public static torzslap Uj()
        {
            return new partnerlap().lap;
        }

        private partnerlap()
        {
            // Only Törlés reaches the writer: Új and Módosítás open partnerPopup. For a delete
            // PartnerMuv reads the partner's id and a group id of 0; it gives 1 when deleted.
            lap = torzslap.Uj<PartnerDisplay>("Partnerek", () => dbclient.GetAllPartnerDisplay(szur, ord, pcsid),
                (a, m) => dbclient.PartnerMuv(null, new PartnerModiAdat { p = new partner { partnerid = a.partnerid } }, m) == 1);
            lap.Szerkeszto = o =>
            {
                partnerPopup w = new partnerPopup();
                w.partnerid = o == null ? 0 : ((PartnerDisplay)o).partnerid;
                w.Owner = Window.GetWindow(lap);
                return w.ShowDialog() == true;
            };
            lap.Gomb("Szűrés", o => Szures());
            lap.Gomb("Csoporttagság", o => Csoporttagsag(o as PartnerDisplay));
            lap.Gomb("Levelezési cím", o => Levcim(o as PartnerDisplay));
            lap.Gomb("Vevőkártya", o => Vevokartya(o as PartnerDisplay));
            lap.Gomb("E-számla azonosító", o => Eszamla(o as PartnerDisplay));
            lap.Gomb("Keresés adószámra", o => KeresAdoszam());
            lap.Gomb("Hasonló nevűek", o => KeresHasonlo(o as PartnerDisplay));
            lap.Gomb("Levél", o => Level(o as PartnerDisplay));
        }

        private bekeropopup Bekero(string cim)
        {
            bekeropopup b = new bekeropopup(cim);
            b.Owner = Window.GetWindow(lap);
            return b;
        }

        private bool Van(PartnerDisplay pd)
        {
            if (pd != null) return true;
            MessageBox.Show("Nincs kijelölt partner!", "Partnerek", MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }

        private void Szures()
        {
            List<pcsoptip> cs = dbclient.GetAllPartnercsoport();
            cs.Insert(0, new pcsoptip { pcstipid = 0, pcsnev = "(mind)" });
            bekeropopup b = Bekero("Partnerek szűrése");
            b.Valaszt("Csoport:", cs, Math.Max(0, cs.FindIndex(c => c.pcstipid == pcsid)), "pcsnev");
            b.Valaszt("Partnerek:", new[] { "Mind", "Csak a megjelenők" }, szur == 1 ? 1 : 0);
            b.Valaszt("Sorrend:", new[] { "Név szerint", "Azonosító szerint" }, ord != 0 ? 1 : 0);
            if (b.ShowDialog() != true) return;
            pcsoptip cv = b.Elem(0) as pcsoptip;
            pcsid = cv == null ? 0 : cv.pcstipid;
            szur = (short)b.Index(1);
            ord = (short)b.Index(2);
            lap.dgitems_databind();
        }

        private void Csoporttagsag(PartnerDisplay pd)
        {
            if (!Van(pd)) return;
            bekeropopup b = Bekero("Csoporttagság: " + pd.nev);
            b.Valaszt("Csoport:", dbclient.GetAllPartnercsoport(), 0, "pcsnev");
            b.Valaszt("Művelet:", new[] { "Felvétel a csoportba", "Kivétel a csoportból" });
            b.Valaszt("Elsődleges csoport:", new[] { "Nem", "Igen" });
            if (b.ShowDialog() != true) return;
            pcsoptip cs = b.Elem(0) as pcsoptip;
            if (cs == null)
            {
                MessageBox.Show("Nincs kiválasztott partnercsoport!", "Csoporttagság", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            prgvar.Eredmeny("Csoporttagság", "A csoporttagság módosítása", dbclient.PartnerCsoportModi(pd.partnerid, cs.pcstipid, (short)b.Index(2), (short)(b.Index(1) == 0 ? 1 : 0)));
            lap.dgitems_databind();
        }

        private void Levcim(PartnerDisplay pd)
        {
            if (!Van(pd)) return;
            pkontakt lc = dbclient.GetLevCim(pd.partnerid);
            // GetLevCim gives an empty row (partnerid 0) when the partner has no letter address.
            if (MessageBox.Show((lc.partnerid == 0 ? "A partnernek nincs levelezési címe." : "A partnernek van levelezési címe.") + " Menti?",
                "Levelezési cím: " + pd.nev, MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                return;
            if (lc.partnerid == 0) lc.partnerid = pd.partnerid;
            prgvar.Eredmeny("Levelezési cím", "A levelezési cím mentése", dbclient.SetLevCim(lc));
        }

        private void Vevokartya(PartnerDisplay pd)
        {
            if (!Van(pd)) return;
            bekeropopup b = Bekero("Vevőkártya: " + pd.nev);
            b.Valaszt("Művelet:", new[] { "Új kártya", "Módosítás", "Törlés" });
            b.Szoveg("Kártyaszám:", string.Empty);
            b.Szoveg("Személy:", string.Empty);
            b.Szoveg("Telefon:", string.Empty);
            b.Szoveg("Fax:", string.Empty);
            b.Szoveg("E-mail:", string.Empty);
            if (b.ShowDialog() != true) return;
            if (b.Ertek(1).Length == 0)
            {
                MessageBox.Show("A kártyaszámot meg kell adni!", "Vevőkártya", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            partnerkulsoid k = new partnerkulsoid
            {
                partnerid = pd.partnerid,
                kulsoid = b.Ertek(1),
                szemely = b.Ertek(2),
                telfonszam = b.Ertek(3),
                faxszam = b.Ertek(4),
                email = b.Ertek(5)
            };
            // An empty answer is a failure or, for a new card, a card number already in use.
            string r = dbclient.VevokartyaMuv(k, (short)b.Index(0));
            prgvar.Eredmeny("Vevőkártya", "A vevőkártya mentése", !string.IsNullOrEmpty(r), "A kártyaszám foglalt, vagy hiba történt.");
        }

        private void Eszamla(PartnerDisplay pd)
        {
            if (!Van(pd)) return;
            bekeropopup b = Bekero("E-számla azonosító: " + pd.nev);
            b.Szoveg("E-számla azonosító:", dbclient.EgyPartnerESzamlaidkiolvas(pd.partnerid));
            if (b.ShowDialog() != true) return;
            prgvar.Eredmeny("E-számla azonosító", "Az e-számla azonosító mentése", dbclient.EgyPartnerESzamlaidir(pd.partnerid, b.Ertek(0)));
        }

        private void KeresAdoszam()
        {
            bekeropopup b = Bekero("Keresés adószámra");
            b.Szoveg("Adószám:", string.Empty);
            if (b.ShowDialog() != true) return;
            Talalatok("Keresés adószámra", dbclient.PartnerekKeresAdoszam(null, b.Ertek(0)), false);
        }

        /// <summary>
        /// PartnerekKeresHasonlo compares the name with the partners it is given: those whose tax
        /// number starts as the one given, as PartnerekKeresAdoszam finds them.
        /// </summary>
        private void KeresHasonlo(PartnerDisplay pd)
        {
            bekeropopup b = Bekero("Hasonló nevű partnerek");
            b.Szoveg("Név:", pd == null ? string.Empty : pd.nev);
            b.Szoveg("Adószám:", string.Empty);
            if (b.ShowDialog() != true) return;
            List<partner> kor = dbclient.PartnerekKeresAdoszam(null, b.Ertek(1));
            Talalatok("Hasonló nevű partnerek", dbclient.PartnerekKeresHasonlo(null, new partner { nev1 = b.Ertek(0) }, kor), true);
        }

        /// <summary>The partners found, one a line; hasonlosag adds the score that PartnerekKeresHasonlo puts in csjelzoindok.</summary>
        private void Talalatok(string cim, List<partner> l, bool hasonlosag)
        {
            string s = "Találatok száma: " + l.Count;
            foreach (partner p in l)
                s += Environment.NewLine + p.partnerid + "  " + (p.nev1 + " " + p.nev2).Trim() + "  " + p.adoszam
                    + (hasonlosag ? "  " + p.csjelzoindok : string.Empty);
            MessageBox.Show(s, cim, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// A payment reminder or balance notice for the selected partner from a template file
        /// (TemplateFeldolgoz reads the company data itself, from the company profile).
        /// </summary>
        private void Level(PartnerDisplay pd)
        {
            if (!Van(pd)) return;
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog { InitialDirectory = prgvar.TemplatePath(), Filter = "Levélsablon (*.xml)|*.xml" };
            if (dlg.ShowDialog() != true) return;
            bekeropopup b = Bekero("Levél: " + pd.nev);
            b.Valaszt("Levél:", new[] { "Fizetési felszólítás", "Egyenlegközlő" });
            b.Datum("Viszonyítási dátum:", DateTime.Today);
            b.Valaszt("Oldal típusa:", new[] { "Álló", "Fekvő" });
            b.Valaszt("Betűtípus:", new[] { "Arial", "Times New Roman", "Courier New" });
            if (b.ShowDialog() != true) return;
            TemplateParam par = new TemplateParam();
            par.tip = b.Index(0);
            par.ados = new partner();
            dbclient.Egypartnerkiolvas(null, pd.partnerid, ref par.ados);
            par.templatefilename = dlg.FileName;
            par.pdffilename = prgvar.PdfListDir + "level_" + pd.partnerid + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".pdf";
            par.viszonydat = b.Datumertek(1);
            par.pdfoldaltip = b.Index(2);
            par.pdffont = b.Index(3);
            bool ok;
            using (new StackedCursorOverride(System.Windows.Input.Cursors.Wait))
            {
                ok = dbclient.TemplateFeldolgoz(ref par);
            }
            if (ok) prgvar.PdfView(par.pdffilename, false);
            else prgvar.Eredmeny("Levél", "A levél elkészítése", false);
        }
    }
}
