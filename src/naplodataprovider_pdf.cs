/*
 * Provides PDF list and remote-service helpers for the data provider. EddigFelbontott sums split
 * amounts already stored under one key. Fioklista reads the ledger rows for a book type and
 * account, draws each row with its split sub-rows into a TPDFReport, adds a total line and saves
 * the file under a name built from the first row's key. FileDownLoadService and FrissitInfoService
 * both send an FVService DownloadRequest filled from the shared prgvar settings. The first writes
 * the returned file to disk; the second reads an update description and date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Eddig felbontottak osszeg
        /// </summary>
        /// <param name="_wkdc"></param>
        /// <param name="kulcs"></param>
        /// <param name="tip"></param>
        /// <param name="f_id"></param>
        /// <param name="devrovnev"></param>
        /// <returns></returns>
        public double EddigFelbontott(kontirdataEntities _wkdc, int kulcs, short tip, int f_id, string devrovnev, bool tools)
        {
            // Running total; it stays 0 when no split row matches.
            double m_eddig = 0;
            // A null context argument falls back to the provider's own wkdc context.
            kontirdataEntities wkdcx = _wkdc ?? wkdc;

            // tools picks the source table: felbontas_kont when true, felbontasr otherwise. Both
            // branches use the same filter and summing.
            if (tools)
            {
                // tip 0 needs m01, kh_kod and kv_kod all non-zero; tip 1 needs only kh_kod and
                // kv_kod non-zero; any other tip adds no extra condition. The row whose f_id
                // equals the argument is left out, so the sum covers only the other splits of the
                // key.
                var q_eddig_felb = from f in wkdcx.felbontas_kont
                                   where
                                   f.kulcs == kulcs &&
                                   ((tip == 0) ? (f.m01 != 0 && f.kh_kod != 0 && f.kv_kod != 0) : true) &&
                                   ((tip == 1) ? (f.kh_kod != 0 && f.kv_kod != 0) : true) &&
                                   f.f_id != f_id
                                   select f;

                // devrovnev equal to "f_ertek" sums f_ertek; any other value, including null, sums
                // f_ertekvaluta.
                foreach (felbontas_kont felbelem in q_eddig_felb)
                    m_eddig += Convert.ToDouble((devrovnev == "f_ertek") ? felbelem.f_ertek : felbelem.f_ertekvaluta);
            }
            else
            {
                var q_eddig_felb = from f in wkdcx.felbontasr
                                   where
                                   f.kulcs == kulcs &&
                                   ((tip == 0) ? (f.m01 != 0 && f.kh_kod != 0 && f.kv_kod != 0) : true) &&
                                   ((tip == 1) ? (f.kh_kod != 0 && f.kv_kod != 0) : true) &&
                                   f.f_id != f_id
                                   select f;

                foreach (felbontasr felbelem in q_eddig_felb)
                    m_eddig += Convert.ToDouble((devrovnev == "f_ertek") ? felbelem.f_ertek : felbelem.f_ertekvaluta);
            }

            return m_eddig;
        }
        /// <summary>
        /// Fiok listaja
        /// </summary>
        /// <param name="konyvtip"></param>
        /// <param name="fiok"></param>
        /// <param name="tip"></param>
        /// <param name="parx"></param>
        /// <returns></returns>
        public bool Fioklista(short konyvtip, short fiok, short tip, ref Listaparams parx)
        {
            try
            {
                // The report engine is loaded from the path given by strproc.PdfDllPath; the page
                // header fields are filled before FoFejlecPrint draws them.
                TPDFReport tpdf = new TPDFReport(strproc.PdfDllPath(), false);

                tpdf.cegnev = prgvar.Cegnyitasbolcegadat.Nev;
                tpdf.regfelh = prgvar.Regisztracio.Reg_ceg;
                tpdf.PRGNEV = prgvar.programnev;
                tpdf.PRGVER = prgvar.prgver;
                tpdf.FoFejlec.tablak = "";
                tpdf.Oldaltipus = 0;
                tpdf.Fonttipus = 0;
                string s_konyv = string.Empty;
                string s_konyv_exp = string.Empty;
                // Book types 21 to 25 set the title and the ASCII file-name stem. Any other value
                // leaves both empty, so the title is only the list-type suffix and the file name
                // starts with "_".
                switch (konyvtip)
                {
                    case 21: s_konyv = "Bevételi Főkönyv"; s_konyv_exp = "Bevetelifkonyv"; break;
                    case 22: s_konyv = "Kiadási Főkönyv"; s_konyv_exp = "Kiadasifkonyv"; break;
                    case 23: s_konyv = "Bevételi felfüggesztett ÁFA"; s_konyv_exp = "Bevetelifelfuggesztettafa"; break;
                    case 24: s_konyv = "Kiadási felfüggesztett ÁFA"; s_konyv_exp = "Kiadasifelfuggesztettafa"; break;
                    case 25: s_konyv = "Kiadási ÁFA köteles számviteli"; s_konyv_exp = "Kiadasafakotelesszamviteli"; break;
                }
                tpdf.FoFejlec.listanev = s_konyv + ((tip == 0) ? " teljes lista" : " kiválasztott lista");
                tpdf.FoFejlecPrint();
                //1. sor: adatmezok
                for (int i = 0; i < 11; i++) tpdf.r[2].igazitas[i] = 0;
                tpdf.r[2].fontsize = 8;
                tpdf.r[2].fejfontstyle = 0;
                tpdf.r[2].fejfontsize = 8;
                tpdf.r[2].fejlecalavonal = true;
                tpdf.r[2].tablaszelesseg = 100;
                tpdf.r[2].balmargo = 0;
                // Default 13-column layout for book types 21, 22 and 25; the widths add up to 100,
                // matching tablaszelesseg.
                tpdf.r[2].oszlopokszama = 13;
                tpdf.r[2].szelesseg[0] = 8;
                tpdf.r[2].szelesseg[1] = 4;
                tpdf.r[2].szelesseg[2] = 4;
                tpdf.r[2].szelesseg[3] = 4;
                tpdf.r[2].szelesseg[4] = 9;
                tpdf.r[2].szelesseg[5] = 9;
                tpdf.r[2].szelesseg[6] = 13;
                tpdf.r[2].szelesseg[7] = 9;
                tpdf.r[2].szelesseg[8] = 9;
                tpdf.r[2].szelesseg[9] = 8;
                tpdf.r[2].szelesseg[10] = 9;
                tpdf.r[2].szelesseg[11] = 9;
                tpdf.r[2].szelesseg[12] = 5;

                tpdf.r[2].fejlecadat[0] = "Bizonylat";
                tpdf.r[2].fejlecadat[1] = "Dt";
                tpdf.r[2].fejlecadat[2] = "Kt";
                tpdf.r[2].fejlecadat[3] = "Poz";
                tpdf.r[2].fejlecadat[4] = "Partner számla";
                tpdf.r[2].fejlecadat[5] = "Teljesítés, szállítás";
                tpdf.r[2].fejlecadat[6] = "Partner név, cím, adószám";
                tpdf.r[2].fejlecadat[7] = "Terv befiz.";
                tpdf.r[2].fejlecadat[8] = "Fizetési érték";
                tpdf.r[2].fejlecadat[9] = "Áfa érték";
                tpdf.r[2].fejlecadat[10] = "Összesen";
                tpdf.r[2].fejlecadat[11] = "Poz";
                tpdf.r[2].fejlecadat[12] = "Áfa köteles";
                tpdf.r[2].igazitas[8] = 2;
                tpdf.r[2].igazitas[9] = 2;
                tpdf.r[2].igazitas[10] = 2;
                tpdf.r[2].igazitas[11] = 2;

                // Book types 23 and 24 replace the layout with 10 columns whose widths also add up
                // to 100. Entries at index 10 and above keep their earlier values, but the column
                // count hides them.
                switch (konyvtip)
                {
                    case 23:
                    case 24:
                        tpdf.r[2].oszlopokszama = 10;
                        tpdf.r[2].tablaszelesseg = 100;
                        tpdf.r[2].balmargo = 0;
                        tpdf.r[2].szelesseg[0] = 18;
                        tpdf.r[2].szelesseg[1] = 9;
                        tpdf.r[2].szelesseg[2] = 9;
                        tpdf.r[2].szelesseg[3] = 10;
                        tpdf.r[2].szelesseg[4] = 8;
                        tpdf.r[2].szelesseg[5] = 8;
                        tpdf.r[2].szelesseg[6] = 10;
                        tpdf.r[2].szelesseg[7] = 8;
                        tpdf.r[2].szelesseg[8] = 10;
                        tpdf.r[2].szelesseg[9] = 10;


                        tpdf.r[2].fejlecadat[0] = "Partner név, cím, adószám";
                        tpdf.r[2].fejlecadat[1] = "Terv telj";
                        tpdf.r[2].fejlecadat[2] = "Áfa idő";
                        tpdf.r[2].fejlecadat[3] = "Partner számla";
                        tpdf.r[2].fejlecadat[4] = "Bizonylat";
                        tpdf.r[2].fejlecadat[5] = "Partner számla";
                        tpdf.r[2].fejlecadat[6] = "Fizetési érték";
                        tpdf.r[2].fejlecadat[7] = "Áfa érték";
                        tpdf.r[2].fejlecadat[8] = "Összesen";
                        tpdf.r[2].fejlecadat[9] = "Poz";
                        tpdf.r[2].igazitas[6] = 2;
                        tpdf.r[2].igazitas[7] = 2;
                        tpdf.r[2].igazitas[8] = 2;
                        tpdf.r[2].igazitas[9] = 2;
                        break;
                }
                //2. sor: felbontas fejlec
                int m_s = 0;
                // m_s, kh_s and kv_s record which column each optional split field landed in, so
                // the data loop can fill the same positions.
                int kh_s = 0;
                int kv_s = 0;
                tpdf.r[3].fontsize = 8;
                tpdf.r[3].fejfontstyle = 1;
                tpdf.r[3].fontstyle = 1;
                tpdf.r[3].fejfontsize = 8;
                tpdf.r[3].fejlecalavonal = true;
                tpdf.r[3].tablaszelesseg = 100;
                // The split sub-table is indented by a left margin of 48 so it sits under the
                // right part of the main row.
                tpdf.r[3].balmargo = 48;

                int colh_max = 0;
                // Columns are added in a fixed order: job number, cost centre, commitment. Only
                // the flags set in parx get a column, and colh_max counts them.
                if (parx.mkell) { tpdf.r[3].fejlecadat[colh_max] = "Munkaszám"; m_s = colh_max; colh_max++; }
                if (parx.khkell) { tpdf.r[3].fejlecadat[colh_max] = "Költséghely"; kh_s = colh_max; colh_max++; }
                if (parx.kvkell) { tpdf.r[3].fejlecadat[colh_max] = "Kötelezettségvállalás"; kv_s = colh_max; colh_max++; }
                tpdf.r[3].oszlopokszama = colh_max + 1;
                // The split columns share 80 by integer division. With 3 columns each gets 80 / 3
                // = 26, so 78 plus the 20-wide value column gives 98. With no columns the loop
                // does not run, so there is no division by zero.
                for (int i = 0; i < colh_max; i++)
                {
                    tpdf.r[3].szelesseg[i] = 80 / colh_max;
                }
                // The last column always holds the original split value, right-aligned.
                tpdf.r[3].szelesseg[colh_max] = 20;
                tpdf.r[3].igazitas[colh_max] = 2;
                tpdf.r[3].fejlecadat[colh_max] = "Eredeti érték";

                // bizszam keeps the first non-zero entry key and becomes part of the output file
                // name. An empty list leaves it 0.
                int bizszam = 0;
                double m_ossz = 0;

                using (new kontirdataEntities(ConnString))
                {
                    // Entries come from GetAllKontirsavr for the book type, account and period;
                    // each one becomes one main row followed by its split rows.
                    IEnumerable<kontirsavdisplay> kontirlist = GetAllKontirsavr(konyvtip, fiok, parx.idoszak_azonosito);
                    bool elso = true;
                    foreach (kontirsavdisplay kontirelem in kontirlist)
                    {
                        if (bizszam == 0) bizszam = kontirelem.kulcs;
                        switch (konyvtip)
                        {
                            case 21:
                            case 22:
                            case 25:
                                // Dates are parsed with Convert.ToDateTime and printed as
                                // yyyy.MM.dd. A value that cannot be parsed throws, which ends in
                                // the catch and returns false.
                                tpdf.r[2].adat[0] = Convert.ToDateTime(kontirelem.s05).ToString("yyyy.MM.dd");
                                tpdf.r[2].adat[1] = kontirelem.s25;
                                tpdf.r[2].adat[2] = kontirelem.s27;
                                tpdf.r[2].adat[3] = kontirelem.s30;
                                tpdf.r[2].adat[4] = kontirelem.s35;
                                tpdf.r[2].adat[5] = kontirelem.s40;
                                tpdf.r[2].adat[6] = (kontirelem.pnev + "\r\n" + kontirelem.s50).Trim();
                                tpdf.r[2].adat[7] = kontirelem.s45;
                                tpdf.r[2].adat[8] = String.Format(prgvar.numformat, kontirelem.s60);
                                tpdf.r[2].adat[9] = String.Format(prgvar.numformat, kontirelem.s55);
                                tpdf.r[2].adat[10] = String.Format(prgvar.numformat, kontirelem.s65);
                                tpdf.r[2].adat[11] = String.Format(prgvar.numformat, kontirelem.s70);
                                tpdf.r[2].adat[12] = kontirelem.afagyujt;
                                break;
                            case 23:
                            case 24:
                                tpdf.r[2].adat[0] = kontirelem.pnev;
                                tpdf.r[2].adat[1] = Convert.ToDateTime(kontirelem.afadat).ToString("yyyy.MM.dd");
                                tpdf.r[2].adat[2] = Convert.ToDateTime(kontirelem.s85).ToString("yyyy.MM.dd");
                                tpdf.r[2].adat[3] = kontirelem.s35;
                                tpdf.r[2].adat[4] = kontirelem.s25;
                                tpdf.r[2].adat[5] = kontirelem.s30;
                                tpdf.r[2].adat[6] = String.Format(prgvar.numformat, kontirelem.s60);
                                tpdf.r[2].adat[7] = String.Format(prgvar.numformat, kontirelem.s55);
                                tpdf.r[2].adat[8] = String.Format(prgvar.numformat, kontirelem.s65);
                                tpdf.r[2].adat[9] = String.Format(prgvar.numformat, kontirelem.s70);
                                break;
                        }
                        // elso is true only for the first main row, and is then cleared.
                        tpdf.TablazatSorRajzol(2, elso);
                        elso = false;
                        // The total adds devertek for book types 1 and 2 when the matching
                        // foreign-currency flag in parx is set; in every other case it adds s60.
                        if ((konyvtip == 1 && parx.devpenztare) || (konyvtip == 2 && parx.devbanke)) m_ossz += Convert.ToDouble(kontirelem.devertek);
                        else m_ossz += Convert.ToDouble(kontirelem.s60);
                        //------------- felbontas
                        List<felbontasdisplay> _felblist = GetAllFelbontas(kontirelem.kulcs, false);
                        // elsox is reset for each entry, so each split block gets its own
                        // first-row flag.
                        bool elsox = true;
                        foreach (felbontasdisplay felbelem in _felblist)
                        {
                            if (parx.mkell) tpdf.r[3].adat[m_s] = felbelem.mname;
                            if (parx.khkell) tpdf.r[3].adat[kh_s] = felbelem.khname;
                            if (parx.kvkell) tpdf.r[3].adat[kv_s] = felbelem.kvname;
                            // The value goes in the last column, found from oszlopokszama - 1, so
                            // it sits right after however many optional columns were added.
                            tpdf.r[3].adat[tpdf.r[3].oszlopokszama - 1] = String.Format(prgvar.numformat, felbelem.f_ertek);
                            tpdf.TablazatSorRajzol(3, elsox);
                            elsox = false;
                        }
                    }
                }
                //3. sor: osszes
                tpdf.r[1].adat[0] = "Összesen";
                tpdf.r[1].adat[1] = "";
                tpdf.r[1].adat[2] = "";
                tpdf.r[1].adat[3] = "";
                tpdf.r[1].adat[4] = "";
                tpdf.r[1].adat[5] = "";
                tpdf.r[1].szelesseg[5] = 0;
                tpdf.r[1].szelesseg[6] = 100 - 82;
                tpdf.r[1].adat[6] = String.Format(prgvar.numformat, m_ossz);
                tpdf.r[1].adat[7] = "";
                tpdf.r[1].adat[8] = "";
                tpdf.r[1].adat[9] = "";
                // Lines are drawn above and below the total row; Veglegesit then closes the report
                // before the name is set and the file saved.
                tpdf.Vonalrajzol(0, 100);
                tpdf.TablazatSorRajzol(1, false);
                tpdf.Vonalrajzol(0, 100);
                tpdf.Veglegesit();
                tpdf.kellsave = true;
                // tip 0 writes straight into PdfListDir as stem_userid_key.pdf. tip 1 writes into
                // a subfolder, created if missing, and adds today's date as yyyyMMdd. Any other
                // tip sets no name here.
                if (tip == 0) tpdf.fname = prgvar.PdfListDir + "/" + s_konyv_exp + "_" + prgvar.Aktuseradat.kruserid + "_" + bizszam + ".pdf";
                if (tip == 1)
                {
                    String ar = prgvar.PdfListDir + "/Fioklisták";
                    if (!Directory.Exists(ar)) Directory.CreateDirectory(ar);
                    tpdf.fname = ar + "/" + s_konyv_exp + "_" + DateTime.Today.ToString("yyyyMMdd") + "_" + prgvar.Aktuseradat.kruserid + "_" + bizszam + ".pdf";
                }
                // The chosen path is handed back to the caller through the ref parameter.
                parx.pdffilename = tpdf.fname;
                // A one-byte buffer is passed only to satisfy the ref parameter of pdfSave.
                byte[] tbuff = new byte[1];
                tpdf.pdfSave(ref tbuff);
                return true;
            }
            catch { return false; }
        }        
        /// <summary>
        /// File letoltes webserver-rol
        /// </summary>
        public int FileDownLoadService(short tipus, int ev, ref string tpath, DateTime? d2)
        {
            // Returns the service status, or -2 if any exception occurs. tpath is updated through
            // ref even when the status is not 0.
            try
            {
                FVService.IFVService client = new FVService.FVServiceClient();
                FVService.DownloadRequest drx = new FVService.DownloadRequest();
                // The registration code is hashed through strproc.Md5AddSecret before it is sent;
                // the program code, licence code, type, year and optional date go in the same
                // request.
                drx.RegkodMd5 = strproc.Md5AddSecret("reg" + prgvar.Cegnyitasbolcegadat.Reg);
                drx.PrgKod = prgvar.Regkod;
                drx.DateD2 = d2;
                drx.Tipus = tipus;
                drx.Ev = ev;
                drx.Licenszkod = prgvar.Cegnyitasbolcegadat.Licenszkod;
                FVService.RemoteFileInfo result = new FVService.RemoteFileInfo();
                // An empty or null tpath defaults to a path derived from the windir environment
                // variable.
                if (string.IsNullOrEmpty(tpath))
                    tpath = strproc.Teljesutvonal(Environment.GetEnvironmentVariable("windir"));
                result = client.DownloadFile(drx);
                // Only the file-name part of the returned name is kept, and ".zip" is added when
                // it has no extension.
                string fName = Path.GetFileName(result.FileName);
                if (String.IsNullOrEmpty(Path.GetExtension(fName))) fName += ".zip";
                // The stream is written only on status 0. tpath and the name are joined by plain
                // concatenation, so tpath must already end with a separator.
                if (result.Status == 0)
                {
                    using (FileStream targetStream = File.Create(tpath + fName))
                    {
                        result.FileByteStream.CopyTo(targetStream);
                    }
                }
                // tpath then points to the expected file path whether or not anything was written.
                tpath = tpath + fName;
                return result.Status;
            }
            catch { return -2; }
        }
        /// <summary>
        /// Frissited service leiras es frissites datum lekerdezese
        /// </summary>
        /// <param name="tipus"></param>
        /// <param name="ev"></param>
        /// <param name="leiras"></param>
        /// <returns></returns>
        public DateTime FrissitInfoService(short tipus,int ev, ref string leiras, int lkod = 0)
        {
            // DateTime.MinValue is returned when the status is not 0 or the call throws.
            DateTime udate = DateTime.MinValue;
            try
            {
                naplodotnet.FVService.IFVService client = new naplodotnet.FVService.FVServiceClient();
                naplodotnet.FVService.DownloadRequest drx = new naplodotnet.FVService.DownloadRequest();
                drx.RegkodMd5 = strproc.Md5AddSecret("reg" + prgvar.Cegnyitasbolcegadat.Reg);
                drx.PrgKod = prgvar.Regkod;
                drx.DateD2 = null;
                drx.Tipus = tipus;
                drx.Ev = ev;
                // Unlike FileDownLoadService, the licence code comes from lkod, which defaults to
                // 0, and no date is sent.
                drx.Licenszkod = lkod;
                naplodotnet.FVService.FrissitInfoResponse result = new naplodotnet.FVService.FrissitInfoResponse();
                result = client.FrissitInfo(drx);
                // The description is copied back whatever the status. It stays unchanged only when
                // an exception is thrown before this point.
                leiras = result.FrissitesSzoveg;
                if (result.Status == 0) { udate = result.UtolsoFrissitDat; }
                return udate;
            }
            catch { return udate; }
        }
    }
}
