/*
 * Collects parameters for report 110 from date pickers, combo boxes and two account-range fields,
 * checks the dates against the accounting period, and asks the data provider to build the report,
 * then opens the result. On load the pickers show the current period. A start-date change reloads
 * the account mirror of that date's period into both range fields and refills the range and title
 * fields for the selected type. The listaparam string is read once on load; before each run it is
 * updated with the current fields under index-suffixed keys and written back, so later loads
 * restore them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using naplodotnet.usercontrols;

namespace naplodotnet.listak
{
    public partial class pbanal : UserControl
    {
        private naplodataprovider dbclient;
        /// <summary>
        /// Account mirror of the period containing datumtol; replaced on every start-date change
        /// and handed by reference to nov and csokk.
        /// </summary>
        private List<szamlatukornaplo> tukor;
        private int listakod;
        /// <summary>
        /// Key/value parameter string stored under listakod; read on load and rewritten before
        /// every report run.
        /// </summary>
        private string listaparam;
        private Listaparams par;

        public pbanal()
        {
            dbclient = new naplodataprovider();
            // 110 keys both the saved parameter string and the report request.
            listakod = 110;
            listaparam = String.Empty;
            par = new Listaparams();
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(pbanal_Loaded);
        }

        void pbanal_Loaded(object sender, RoutedEventArgs e)
        {
            // The pickers are filled before ValueChanged is subscribed, so this does not trigger a
            // reload; the explicit call at the end does the initial load once.
            datumtol.Value = prgvar.Aktidoszak.idoszak_kezdete;
            datumig.Value = prgvar.Aktidoszak.idoszak_vege;
            listaparam = dbclient.GetListaParam(listakod);
            this.datumtol.ValueChanged += new RoutedPropertyChangedEventHandler<object>(datumtol_ValueChanged);
            this.cbtipus.SelectionChanged += new SelectionChangedEventHandler(cblisttip_SelectionChanged);
            datumtol_ValueChanged(null, null);

        }

        /// <summary>
        /// Indexes 0 and 1 take their ranges from the period's hpparam and only the title from the
        /// saved string. Index 2 and above restore all three fields saved for that index,
        /// defaulting to empty. Sender and args are unused, so it can be called directly with
        /// nulls.
        /// </summary>
        void cblisttip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            idoszakwidthparams p = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
            if (cbtipus.SelectedIndex == 0)
            {
                nov.Text = strproc.FindStringParam(p.hpparam, "uzemidb_ffszam", "");
                csokk.Text = strproc.FindStringParam(p.hpparam, "uzemidl_ffszam", "");
                tb_nev.Text = strproc.FindStringParam(listaparam, "tb_nev0", "ÜZEMÓRA");
            }
            if (cbtipus.SelectedIndex == 1)
            {
                nov.Text = strproc.FindStringParam(p.hpparam, "udizpb_fszam", "");
                csokk.Text = strproc.FindStringParam(p.hpparam, "udizpl_fszam", "");
                tb_nev.Text = strproc.FindStringParam(listaparam, "tb_nev1","TÜZELŐANYAG KÜLSŐTÁROLÓBAN");
            }
            if (cbtipus.SelectedIndex >= 2)
            {
                nov.Text = strproc.FindStringParam(listaparam, "fokonyviszamtol" + cbtipus.SelectedIndex.ToString(),"");
                csokk.Text = strproc.FindStringParam(listaparam, "fokonyviszamig" + cbtipus.SelectedIndex.ToString(),"");
                tb_nev.Text = strproc.FindStringParam(listaparam, "tb_nev" + cbtipus.SelectedIndex.ToString(),"");
            }
        }

        void datumtol_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // An empty start date falls back to today when finding the period. The fields are
            // refreshed afterwards because their defaults depend on that period.
            idoszakwidthparams p = dbclient.GetIdoszak(datumtol.Value ?? DateTime.Today);
            tukor = dbclient.GetAllSzamlatukor((int)p.idoszak_azonosito, true);
            nov.tukor = tukor;
            csokk.tukor = tukor;
            cblisttip_SelectionChanged(cbtipus, null);
        }


        private void btnLista_Click(object sender, RoutedEventArgs e)
        {
            DateTime gyujtestart = datumtol.Value ?? DateTime.MinValue;
            idoszakwidthparams performeridoszak = dbclient.GetIdoszak(gyujtestart);
            // Both dates must be set and lie within the period found for the start date. A period
            // with no end accepts dates up to one year from today.
            if (gyujtestart == DateTime.MinValue) { MessageBox.Show("Kérem adjon meg egy helyes dátumot!"); return; }
            if (gyujtestart < performeridoszak.idoszak_kezdete || gyujtestart > (performeridoszak.idoszak_vege ?? DateTime.Today.AddYears(1)))
            {
                MessageBox.Show("A dátum nem az aktuális idõszakba esik!");
                return;
            }
            DateTime gyujteseg = datumig.Value ?? DateTime.MinValue;
            if (gyujteseg == DateTime.MinValue) { MessageBox.Show("Kérem adjon meg egy helyes dátumot!"); return; }
            if (gyujteseg < performeridoszak.idoszak_kezdete || gyujteseg > (performeridoszak.idoszak_vege ?? DateTime.Today.AddYears(1)))
            {
                MessageBox.Show("A dátum tartomány nem fedi le az aktuális idõszakot!");
                return;
            }

            Listaparams par = new Listaparams();
            Controlbol(ref par);

            bool sikerult = false;
            // These keys match the ones cblisttip_SelectionChanged reads, so each type index keeps
            // its own saved values.
            strproc.SetStringParam(ref this.listaparam,"fokonyviszamtol" + cbtipus.SelectedIndex.ToString(), nov.Text);
            strproc.SetStringParam(ref this.listaparam,"fokonyviszamig" + cbtipus.SelectedIndex.ToString(), csokk.Text);
            strproc.SetStringParam(ref this.listaparam,"tb_nev" + cbtipus.SelectedIndex.ToString(), tb_nev.Text);
            dbclient.SetListaParam(listakod, this.listaparam);
            // The wait cursor override is held only for the provider call and is disposed even if
            // the call throws.
            using (new StackedCursorOverride(Cursors.Wait))
            {
                // par is passed by ref; on success its pdffilename and output are read to show the
                // result.
                sikerult = dbclient.PBanallista(ref par);
            }
            if (sikerult)
            {
                prgvar.ListaView(par.pdffilename, par.output);
            }
            else
            {
                MessageBox.Show("A lista elkészítése sikertelen volt!");
            }
        }

        private void Controlbol(ref Listaparams par)
        {
            par.listakod = listakod;
            par.output = (short)cbListatip.SelectedIndex;
            par.pdfoldaltip = cbOldaltip.SelectedIndex;
            par.pdffont = betutipcombo.SelectedIndex;
            DateTime t = this.datumtol.Value ?? DateTime.Today;
            // The range is widened to whole months: the start becomes day 1 of its month.
            par.datumtol = new DateTime(t.Year, t.Month, 1);
            t = this.datumig.Value ?? DateTime.Today;
            // The end becomes the last day of its month, computed as the first of the next month
            // minus one day; day 17 of a 30-day month becomes day 30.
            par.datumig = new DateTime(t.Year, t.Month, 1).AddMonths(1).AddDays(-1);
            par.tipus = (short)this.cbtipus.SelectedIndex;
            par.teteltipus = (short)this.cbtetelek.SelectedIndex;
            // The period id is taken from the normalized end date, not from the start date used in
            // validation.
            par.idoszak_azonosito = dbclient.GetIdoszak(par.datumig).idoszak_azonosito;
            par.fokonyviszamtol = nov.Text;
            par.fokonyviszamig = csokk.Text;
            par.tag1 = tb_nev.Text;
            par.sorrend = (short)cbsorrend.SelectedIndex;
        }
    }
}
