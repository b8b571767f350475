/*
 * Builds a statistics list for the users selected under a list code, and imports list templates
 * and their settings from a password-protected zip. statlista fills either a PDF report or a CSV
 * file with a header. It assembles a T-SQL script and hands the script, the report objects and
 * shared break flags to statlistanyomtat inside a cancellable progress dialog. It then finishes
 * and saves whichever output was chosen. Excelparamimport extracts the archive to a temp folder,
 * reads excelexport.xml and writes header rows, detail rows and parameter rows in one database
 * transaction. GetAllKexfej reads back the stored headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Data.SqlClient;
using Ionic.Zip;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Returns true when the list was produced and false when any exception occurs or the
        /// printing step sets bbreak. par.output selects the format: 0 writes a PDF and 1 writes a
        /// CSV. Under either format, par.pdffilename receives the name of the file that was
        /// created. par is a copy of the reference in parx, so changes to its fields are seen by
        /// the caller through parx.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool statlista(ref Listaparams parx)
        {
            try
            {
                Listaparams par = parx;
                bool bbreak = false;
                bool result = true;
                kontirdataEntities _wkdc = new kontirdataEntities(ConnString);
                // Conversion throws if kruserid is not numeric, which lands in the catch and
                // returns false.
                int rogzito_azon = Convert.ToInt32(prgvar.Aktuseradat.kruserid);
                string szöveg;
                // The period text built from idoszak_azonosito is passed to the header filler as
                // the report's heading text.
                szöveg = GetIdoszakParam((int)parx.idoszak_azonosito);
                // The PDF object is created for both formats, because the printing call below
                // takes it as an argument even in CSV mode.
                TPDFReport PDFReport = new TPDFReport(strproc.PdfDllPath(), false);
                if (par.output == 0)
                {
                    // The page headers are filled first, because the report's file name is only
                    // read after that call.
                    pdflistafejlecekkitolt(_wkdc, ref PDFReport, par, szöveg);
                    par.pdffilename = PDFReport.fname;
                    int fontsize = 0;
                    // pdfoldaltip 0 gives an 8-point body font; any other value gives 9 points.
                    if (par.pdfoldaltip == 0)
                        fontsize = 8;
                    else
                        fontsize = 9;
                    // Everything from here configures table slot 1 of the report, which is the one
                    // statlistanyomtat is given through PDFReport.
                    PDFReport.r[1].fontsize = fontsize;
                    PDFReport.r[1].fejfontstyle = 2;
                    PDFReport.r[1].fejfontsize = 8;
                    PDFReport.r[1].fejlecalavonal = true;
                    PDFReport.r[1].oszlopokszama = 7;
                    PDFReport.r[1].tablaszelesseg = 100;
                    PDFReport.r[1].balmargo = 0;
                    PDFReport.r[1].fejlecadat[0] = "";
                    PDFReport.r[1].fejlecadat[1] = "Kifizetôlap kód";
                    PDFReport.r[1].fejlecadat[2] = "019E";
                    PDFReport.r[1].fejlecadat[3] = "Y00M";
                    PDFReport.r[1].fejlecadat[4] = "N445";
                    PDFReport.r[1].fejlecadat[5] = "Y005";
                    PDFReport.r[1].fejlecadat[6] = "Pénztári bizonylat száma";
                    // The widths add up to 0 + 40 + 6 × 10 = 100, which matches tablaszelesseg.
                    // Column 0 has width 0 and an empty heading, so it takes no space.
                    PDFReport.r[1].szelesseg[0] = 0;
                    PDFReport.r[1].szelesseg[1] = 40;
                    PDFReport.r[1].szelesseg[2] = 10;
                    PDFReport.r[1].szelesseg[3] = 10;
                    PDFReport.r[1].szelesseg[4] = 10;
                    PDFReport.r[1].szelesseg[5] = 10;
                    PDFReport.r[1].szelesseg[6] = 10;
                    PDFReport.r[1].szelesseg[7] = 10;
                    // Alignment is set to 2 for the six narrow columns, 2 through 7. Columns 0 and
                    // 1 keep their default alignment.
                    PDFReport.r[1].igazitas[2] = 2;
                    PDFReport.r[1].igazitas[3] = 2;
                    PDFReport.r[1].igazitas[4] = 2;
                    PDFReport.r[1].igazitas[5] = 2;
                    PDFReport.r[1].igazitas[6] = 2;
                    PDFReport.r[1].igazitas[7] = 2;
                }
                // The CSV object is created for both formats, like the PDF object, because the
                // printing call takes both.
                csvcreate csv = new csvcreate();
                csv.Listakod = par.listakod;
                if (par.output == 1)
                {
                    par.pdffilename = csv.filename;
                    // Heading cells are numbered from 1, so these ten calls fill columns 1 to 10.
                    // The heading row is written at once, before any data rows.
                    short sorszam = 1;
                    csv.Cellamodi(sorszam++, "Név", csvCellState.texString);
                    csv.Cellamodi(sorszam++, "Program neve", csvCellState.texString);
                    csv.Cellamodi(sorszam++, "Megjegyzés", csvCellState.texString);
                    csv.Cellamodi(sorszam++, "Adóazonosító jel", csvCellState.texString);
                    csv.Cellamodi(sorszam++, "Kifizetôlap kód", csvCellState.texString);
                    csv.Cellamodi(sorszam++, "019E", csvCellState.texString);
                    csv.Cellamodi(sorszam++, "Y00M", csvCellState.texString);
                    csv.Cellamodi(sorszam++, "N445", csvCellState.texString);
                    csv.Cellamodi(sorszam++, "Y005", csvCellState.texString);
                    csv.Cellamodi(sorszam++, "Pénztári bizonylat száma", csvCellState.texString);
                    csv.Write(irjfej: true);
                }
                // The script refers to @Listakod and @Datum without declaring them, so whoever
                // runs it must bind both parameters.
                string sql = String.Empty;
                // The three table variables are built the same way and differ only in the csoport5
                // value of 1, 2 or 3. Each one crosses every user selected under the list code
                // with every keret id valid on @Datum. A row counts as valid when kezdohonap <=
                // @Datum and veghonap is >= @Datum, null or 0, so 0 means open-ended. The row then
                // takes GReaT, Bold and occnyit from the shared ksor rows with vnem 0 or 2. Its
                // vnem comes from that user's own ksor row with vnem 3, useredit 1 and a positive
                // GReaT. Missing values become 0, and ksekszam is always 0.
                sql += "Declare @T_snormal table (kruserid int,[id] int primary key,great int,vnem int,bold int,occnyit tinyint,ksekszam int)" + Environment.NewLine;
                sql += "Insert @T_snormal (kruserid,Id,GReaT,vnem,Bold,occnyit,ksekszam)" + Environment.NewLine;
                sql += "Select a.kruserid,b.Id, isnull(c.GReaT,0) as GReaT, isnull(cc.vnem,0) as Vnem,isnull(c.Bold,0) as Bold, isnull(c.occnyit,0),0 " + Environment.NewLine;
                sql += " from " + Environment.NewLine;
                sql += "(Select distinct kruserid From kruserkijelol WHERE Listakod = @Listakod) as a inner join " + Environment.NewLine;
                sql += "(Select distinct id From keret WHERE kezdohonap <= @Datum and (veghonap >= @Datum or isnull(veghonap,0) = 0) and csoport5 = 1) as b on 1=1 left outer join " + Environment.NewLine;
                sql += "(Select distinct great,Bold,Id,occnyit From ksor WHERE kezdohonap <= @Datum and (veghonap >= @Datum or isnull(veghonap,0) = 0) and " + Environment.NewLine;
                sql += "(vnem = 0 or vnem = 2)) as c on b.id = c.Id left outer join " + Environment.NewLine;
                sql += "(Select Distinct kruserid, Id, GReaT, Bold, vnem From ksor WHERE kezdohonap <= @Datum and (veghonap >= @Datum or isnull(veghonap,0) = 0) and " + Environment.NewLine;
                sql += "csoport5 = 1 And vnem = 3 And useredit = 1 And GReaT > 0) as cc on cc.kruserid = a.kruserid And cc.Id = c.Id" + Environment.NewLine;
                sql += "" + Environment.NewLine;
                // Same construction as @T_snormal, restricted to csoport5 = 2.
                sql += "Declare @T_vnem table (kruserid int,[id] int primary key,great int,vnem int,bold int,occnyit tinyint,ksekszam int)" + Environment.NewLine;
                sql += "Insert @T_vnem (kruserid,Id,GReaT,vnem,Bold,occnyit,ksekszam)" + Environment.NewLine;
                sql += "Select a.kruserid,b.Id, isnull(c.GReaT,0) as GReaT, isnull(cc.vnem,0) as Vnem,isnull(c.Bold,0) as Bold, isnull(c.occnyit,0),0 " + Environment.NewLine;
                sql += " from " + Environment.NewLine;
                sql += "(Select distinct kruserid From kruserkijelol WHERE Listakod = @Listakod) as a inner join " + Environment.NewLine;
                sql += "(Select distinct id From keret WHERE kezdohonap <= @Datum and (veghonap >= @Datum or isnull(veghonap,0) = 0) and csoport5 = 2) as b on 1=1 left outer join " + Environment.NewLine;
                sql += "(Select distinct great,Bold,Id,occnyit From ksor WHERE kezdohonap <= @Datum and (veghonap >= @Datum or isnull(veghonap,0) = 0) and " + Environment.NewLine;
                sql += "(vnem = 0 or vnem = 2)) as c on b.id = c.Id left outer join " + Environment.NewLine;
                sql += "(Select Distinct kruserid, Id, GReaT, Bold, vnem From ksor WHERE kezdohonap <= @Datum and (veghonap >= @Datum or isnull(veghonap,0) = 0) and " + Environment.NewLine;
                sql += "csoport5 = 2 And vnem = 3 And useredit = 1 And GReaT > 0) as cc on cc.kruserid = a.kruserid And cc.Id = c.Id" + Environment.NewLine;
                sql += "" + Environment.NewLine;
                // Same construction again, restricted to csoport5 = 3.
                sql += "Declare @T_tanorak table (kruserid int,[id] int primary key,great int,vnem int,bold int,occnyit tinyint,ksekszam int)" + Environment.NewLine;
                sql += "Insert @T_tanorak (kruserid,Id,GReaT,vnem,Bold,occnyit,ksekszam)" + Environment.NewLine;
                sql += "Select a.kruserid,b.Id, isnull(c.GReaT,0) as GReaT, isnull(cc.vnem,0) as Vnem,isnull(c.Bold,0) as Bold, isnull(c.occnyit,0),0 " + Environment.NewLine;
                sql += " from " + Environment.NewLine;
                sql += "(Select distinct kruserid From kruserkijelol WHERE Listakod = @Listakod) as a inner join " + Environment.NewLine;
                sql += "(Select distinct id From keret WHERE kezdohonap <= @Datum and (veghonap >= @Datum or isnull(veghonap,0) = 0) and csoport5 = 3) as b on 1=1 left outer join " + Environment.NewLine;
                sql += "(Select distinct great,Bold,Id,occnyit From ksor WHERE kezdohonap <= @Datum and (veghonap >= @Datum or isnull(veghonap,0) = 0) and " + Environment.NewLine;
                sql += "(vnem = 0 or vnem = 2)) as c on b.id = c.Id left outer join " + Environment.NewLine;
                sql += "(Select Distinct kruserid, Id, GReaT, Bold, vnem From ksor WHERE kezdohonap <= @Datum and (veghonap >= @Datum or isnull(veghonap,0) = 0) and " + Environment.NewLine;
                sql += "csoport5 = 3 And vnem = 3 And useredit = 1 And GReaT > 0) as cc on cc.kruserid = a.kruserid And cc.Id = c.Id" + Environment.NewLine;
                sql += "" + Environment.NewLine;
                // The chosen items come from Kontir_TagsagiJogviszony rows whose Elotag equals the
                // list code. teteltipus 0 keys them by File_Azonosito and uses Leiras as the
                // title. Any other value keys them by File_Azonosito2.
                if (par.teteltipus == 0)
                {
                    // The INSERT has no column list, so the SELECT fills columns by position. The
                    // order is kruserid, Id, cim, occ, egyeb (Alszint) and Ksorfajta (Felszint).
                    sql += "Declare @T_Valaszt table (kruserid int,[Id] int primary key,cim nvarchar(max),occ nvarchar(max),egyeb nvarchar(max),Ksorfajta int)" + Environment.NewLine;
                    sql += "Insert @T_Valaszt" + Environment.NewLine;
                    // The user id is the text after the first hyphen. For "12-345", CHARINDEX
                    // gives 3, so SUBSTRING starts at 4 and yields "345".
                    sql += "Select SUBSTRING(File_Azonosito,CHARINDEX('-',File_Azonosito)+1,LEN(File_Azonosito)) as krusered,File_Azonosito as sorazon,";
                    sql += "Leiras as nev,convert(nvarchar(max),occid) as occid,Alszint as sorszam,convert(nvarchar(max),Felszint) as ksorfajta" + Environment.NewLine;
                    sql += "From Kontir_TagsagiJogviszony WHERE Elotag = @Listakod" + Environment.NewLine;
                }
                else
                {
                    sql += "Declare @T_Valaszt table (kruserid int,[Id] int primary key,cim nvarchar(max),occ nvarchar(max),egyeb nvarchar(max),Ksorfajta int)" + Environment.NewLine;
                    sql += "Insert @T_Valaszt" + Environment.NewLine;
                    sql += "Select SUBSTRING(File_Azonosito2,CHARINDEX('-',File_Azonosito2)+1,LEN(File_Azonosito2)) as krusered,File_Azonosito2 as sorazon," + Environment.NewLine;
                    // The title is the occnev of the first ksor row whose Id equals
                    // File_Azonosito2.
                    sql += "(select top 1 occnev from ksor where ksor.Id = Kontir_TagsagiJogviszony.File_Azonosito2),convert(nvarchar(max),occid) as occid," + Environment.NewLine;
                    sql += "Alszint as sorszam,convert(nvarchar(max),Felszint) as ksorfajta" + Environment.NewLine;
                    sql += "From Kontir_TagsagiJogviszony WHERE Elotag = @Listakod" + Environment.NewLine;
                }
                sql += "" + Environment.NewLine;
                // In the result, the three table variables are united and matched to the chosen
                // items by user and id. ksf adds the ordinal of the row type named by Ksorfajta. k
                // adds the same user's csoport5 = 4 ksor rows of the same Ksorfajta. v adds the
                // vnem of that user's vnem 6 rows with useredit 1 and a positive GReaT.
                sql += "Select distinct n.kruserid,n.nev,n.cim,n.Id,n.great,n.bold,n.occid,n.occnyit,n.ksorfajta,n.sorszam as ksorsorszam,n.ksekszam," + Environment.NewLine;
                // Because the inner select fixes section at 0, N435_rovat takes k's GReaT, while
                // N100_rovat and N130_rovat take n's GReaT. Values that are still missing fall
                // back to 0.
                sql += "N435_rovat = case when n.section = 1 then isnull(n.great,0) else isnull(k.great,0) end,N435_vnem=n.vnem," + Environment.NewLine;
                sql += "N100_rovat = case when n.section != 1 then isnull(n.great,0) else isnull(k.great,0) end,N100_vnem=v.vnem," + Environment.NewLine;
                sql += "N130_rovat = case when n.section != 1 then isnull(n.great,0) else isnull(k.great,0) end,N130_vnem=v.vnem,section"+Environment.NewLine;
                sql += "from" + Environment.NewLine;
                sql += "(select kruserid,n.Id,n.great,n.Bold,n.occid,n.occnyit,n.Ksorfajta,n.sorszam,cim,vnem,ksekszam,section from" + Environment.NewLine;
                sql += "(Select distinct kruserid,c.Id, c.GReaT, c.Vnem, c.Bold as Bold, v.occid as occid, c.occnyit,v.Ksorfajta,ksf.sorszam,v.cim,";
                sql += "c.ksekszam,0 as section from @T_Valaszt as v left outer join (  Select * From @T_snormal UNION ALL " + Environment.NewLine;
                sql += "  Select * From @T_vnem UNION ALL " + Environment.NewLine;
                sql += "  Select * From @T_tanorak ) as c on v.kruserid = c.kruserid and v.Id = c.Id " + Environment.NewLine;
                sql += "left outer join ksor as ksf on ksf.Id = v.Ksorfajta ";
                // A row type also qualifies when its occid is '0-0-0', whatever its date range or
                // group.
                sql += "and((ksf.kezdohonap <= @Datum and(ksf.veghonap >= @Datum or isnull(ksf.veghonap, 0) = 0) and ksf.csoport5 in(1, 2, 3)) or isnull(ksf.occid, '') = '0-0-0'))";
                sql += " as n left outer join (select kruserid, ksor.Id, ksor.GReaT, ksor.Bold, ksor.occid,";
                sql += "occnyit,Ksorfajta,ksor.sorszam,cim,vnem,ksekszam from @T_Valaszt as v ";
                sql += "inner join ksor on v.kruserid = ksor.kruserid  and(ksor.kezdohonap <= @Datum and(ksor.veghonap >= @Datum or isnull(ksor.veghonap, 0) = 0) and ksor.csoport5 = 4)) as k on n.kruserid = k.kruserid and n.Ksorfajta = k.Ksorfajta left outer join" + Environment.NewLine;
                sql += " (Select distinct kruserid, Id, GReaT, Bold, vnem From ksor Where kezdohonap <= @Datum and (veghonap >= @Datum or isnull(veghonap,0) = 0) and" + Environment.NewLine;
                sql += " useredit = 1 And Csoport5 In (1,2,3) And GReaT > 0 And vnem=6) as v on n.kruserid = v.kruserid and n.Id = v.Id";
                bool b1 = true;
                // The number of selected users is passed on, presumably as the progress total.
                int jx = par.userek.Count();
                // The dialog runs statlistanyomtat with cancel enabled and is not modal. b1 and
                // bbreak are captured locals, so values the callee writes through its ref
                // parameters are read below. The output is only finished after this call returns.
                var progressresult = naplodotnet.ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, "Nyomtatás", (bw, ex) =>
                {
                    statlistanyomtat(bw, ex, _wkdc, par, PDFReport, csv, sql, ref b1, jx, ref bbreak);
                }, new ProgressDialogSettings(showCancelButton: true, isCancelAble: true, isModal: false));
                if (par.output == 0)
                {
                    // A rule across the full table width (0 to 100) closes the table, then the
                    // report is finalized. The save writes it through a one-byte buffer passed by
                    // reference.
                    PDFReport.Vonalrajzol(0f, 100f);
                    PDFReport.Veglegesit();
                    PDFReport.kellsave = true;
                    byte[] data = new byte[1];
                    TPDFReport pDFReport = PDFReport;
                    pDFReport.pdfSave(ref data);
                }
                if (par.output == 1)
                {
                    csv.Save();
                }
                // A break reported by the printing step, for example a cancel, turns the result to
                // false. The file is still saved first.
                if (result)
                {
                    if (bbreak)
                    {
                        result = false;
                    }
                }
                return result;
            }
            catch
            {
                // Any exception from query building, printing or saving ends here without
                // rethrowing. The caller sees only false.
                return false;
            }
        }
        /// <summary>
        /// Returns true only after every archive change is saved and committed. Any exception rolls
        /// the transaction back and returns false. The connection is opened explicitly before
        /// BeginTransaction so that every SaveChanges below runs inside the same transaction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Excelparamimport(string zipfile)
        {
            kontirdataEntities _wdc = new kontirdataEntities(ConnString);
            System.Data.Entity.DbContextTransaction tran = null;
            try
            {
                _wdc.Database.Connection.Open();
                tran = _wdc.Database.BeginTransaction();
                //előkészítés
                string destinationPath = strproc.Teljesutvonal(Environment.GetEnvironmentVariable("Temp")) + "\\sablonimport\\";
                using (ZipFile zip = ZipFile.Read(zipfile))
                {
                    // The password must be set before ExtractAll, or the encrypted entries cannot
                    // be read.
                    zip.Password = "ZIP_PASSWORD_PLACEHOLDER";
                    if (!Directory.Exists(destinationPath))
                        Directory.CreateDirectory(destinationPath);
                    string teljesCel = Path.GetFullPath(destinationPath);
                    // Every entry is checked before anything is extracted, so one bad name aborts
                    // the whole import. For example, an entry "..\x.xml" resolves outside
                    // teljesCel and fails the prefix test.
                    foreach (ZipEntry entry in zip)
                    {
                        string entryPath = Path.GetFullPath(Path.Combine(teljesCel, entry.FileName));
                        if (!entryPath.StartsWith(teljesCel, StringComparison.OrdinalIgnoreCase))
                            throw new InvalidDataException("Érvénytelen fájlnév az archívumban: " + entry.FileName);
                    }
                    zip.ExtractAll(destinationPath, ExtractExistingFileAction.OverwriteSilently);
                }
                // XElement.Load throws if the archive had no excelexport.xml, which rolls back the
                // transaction.
                XElement kexfilexml = XElement.Load(destinationPath + "excelexport.xml");
                if (kexfilexml != null)
                {
                    var fejlist = from item in kexfilexml.Elements("kexfej")
                                  select item;
                    // Each kexfej element describes one list template. Its fields come from
                    // kexfejelem/val elements, where the adatnev attribute gives the property
                    // name.
                    foreach (var xkexfej in fejlist)
                    {
                        //első lépés => kexport fajlok lista kiértékelése
                        //1. van-e több verziója a ff-nek
                        kexfej adat;
                        adat = new kexfej();
                        var ffelements = from item in xkexfej.Elements("kexfejelem")
                                         select item;
                        foreach (var ffelement in ffelements)
                        {
                            var elements = from item2 in ffelement.Elements("val")
                                           select item2;
                            foreach (var element in elements)
                            {
                                string propname1 = element.Attribute("adatnev").Value;
                                string propvalue1 = element.Value;
                                strproc.SetProperty(adat, propname1, propvalue1);
                                // The version is converted to DateTime here and not left to
                                // SetProperty, because it drives the comparison below.
                                if (propname1 == "exc_verzio")
                                    adat.exc_verzio = Convert.ToDateTime(propvalue1);
                            }
                        }
                        bool insert = true;
                        var fflist = from item in _wdc.kexfej
                                     where item.kexfejkod == adat.kexfejkod
                                     select item;
                        int kexfejid = 0;
                        // The import goes ahead only if every stored header with the same
                        // kexfejkod has an older version. If an equal or newer version exists, the
                        // template is skipped. kexfejid ends up holding the id of the last
                        // matching row.
                        foreach (var item in fflist)
                        {
                            if (item.exc_verzio >= adat.exc_verzio)
                                insert = false;
                            kexfejid = item.kexfejid;
                        }
                        if (insert)
                        {
                            // The template name must be a bare file name before it is joined to
                            // the company template folder.
                            SablonFajlnevEllenoriz(adat.exc_sablonnev);
                            if (File.Exists(prgvar.TemplatePathCeg() + adat.exc_sablonnev))
                                File.Delete(prgvar.TemplatePathCeg() + adat.exc_sablonnev);
                            // Any existing template file is replaced by the one from the archive.
                            // This file copy is a file-system change, separate from the database
                            // transaction.
                            File.Copy(destinationPath + adat.exc_sablonnev, prgvar.TemplatePathCeg() + adat.exc_sablonnev);
                            //törli a listahoz tartozó összes sort
                            foreach (var item in fflist)
                            {
                                _wdc.kexfej.Remove(item);
                            }
                            // Only detail rows that belong to kexfejid are removed, which is the
                            // last header matched above.
                            var ksorlist = from item in _wdc.kexsor
                                           where item.kexfejid == kexfejid
                                           select item;
                            foreach (var item in ksorlist)
                            {
                                _wdc.kexsor.Remove(item);
                            }
                            _wdc.kexfej.Add(adat);
                            // The new header is saved before its rows are built. Each row then
                            // takes adat.kexfejid as its link.
                            _wdc.SaveChanges();
                            var beallitsok = from item in xkexfej.Elements("kexsorelem")
                                             select item;
                            // Each kexsorelem becomes one detail row, filled field by field from
                            // its val elements.
                            foreach (var sorelem in beallitsok)
                            {
                                var sorelempar = from item1 in sorelem.Elements("val")
                                                 select item1;
                                kexsor nkexsor = new kexsor();
                                foreach (var element in sorelempar)
                                {
                                    string propname1 = element.Attribute("adatnev").Value;
                                    string propvalue1 = element.Value;
                                    strproc.SetProperty(nkexsor, propname1, propvalue1);
                                }
                                nkexsor.kexfejid = adat.kexfejid;
                                _wdc.kexsor.Add(nkexsor);
                            }
                        }
                    }
                    //csoportosítási paraméterekek csere vagy åj
                    var kepplist = from item in kexfilexml.Elements("apehexportparam")
                                   select item;
                    if (kepplist != null)
                    {
                        var kepplist2 = from item in kepplist.Elements("kepletelemdef")
                                        select item;
                        foreach (var item2 in kepplist2)
                        {
                            var param = from item3 in item2.Elements("kepletelem")
                                        select item3;
                            apeh_apv nyt = new apeh_apv();
                            foreach (var item4 in param)
                            {
                                string propname2 = item4.Attribute("adatnev").Value;
                                string propvalue2 = item4.Value;
                                // The three MindStringCsere calls rewrite quote runs in each value
                                // before it is assigned to the row.
                                propvalue2 = propvalue2.MindStringCsere("'", "''");
                                propvalue2 = propvalue2.MindStringCsere("''''", "''");
                                propvalue2 = propvalue2.MindStringCsere("'''", "''");

                                strproc.SetProperty(nyt, propname2, propvalue2);
                            }
                            var valtozolist = from item in _wdc.apeh_apv
                                              where item.valt_nev == nyt.valt_nev
                                              select item;
                            if (valtozolist.Count() == 0)
                                _wdc.apeh_apv.Add(nyt);
                            else
                            {
                                var valtozolist2 = from item in _wdc.apeh_apv
                                                   where item.valt_nev == nyt.valt_nev
                                                   select item;
                                // Nine fields are copied onto the existing rows. valt_nev stays as
                                // it is because it is the match key.
                                foreach (var item in valtozolist2)
                                {
                                    item.valt_formatum = nyt.valt_formatum;
                                    item.valt_hint = nyt.valt_hint;
                                    item.valt_hossz = nyt.valt_hossz;
                                    item.valt_label = nyt.valt_label;
                                    item.valt_mezo = nyt.valt_mezo;
                                    item.valt_mezobol = nyt.valt_mezobol;
                                    item.valt_sorrend = nyt.valt_sorrend;
                                    item.valt_tabla = nyt.valt_tabla;
                                    item.valt_tipus = nyt.valt_tipus;
                                }
                            }
                        }
                    }
                }
                //töröljük a kiegészítô file-okat
                strproc.ClearFolder(destinationPath);
                if (Directory.Exists(destinationPath))
                    Directory.Delete(destinationPath);
                // This final save stores the detail rows and the parameter changes. The commit
                // then makes all the deletions, headers and rows permanent together.
                _wdc.SaveChanges();
                tran.Commit();
                return true;
            }
            catch
            {
                // tran is still null if opening the connection or starting the transaction failed,
                // so there is then nothing to roll back.
                if (tran != null)
                    tran.Rollback();
                return false;
            }
            finally
            {
                // The connection was opened by hand, so it is closed here on both success and
                // failure.
                if (_wdc.Database.Connection.State == System.Data.ConnectionState.Open)
                {
                    _wdc.Database.Connection.Close();
                }
            }
        }
        /// <summary>
        /// Throws InvalidDataException for a null or empty name, for "." or "..", and for any name
        /// that carries a path. For example, "sub\a.xlsx" has the file name "a.xlsx", which differs
        /// from the input, so it is rejected.
        /// </summary>
        private static void SablonFajlnevEllenoriz(string nev)
        {
            if (string.IsNullOrEmpty(nev) || nev == "." || nev == ".." || Path.GetFileName(nev) != nev)
                throw new InvalidDataException("Érvénytelen sablon fájlnév: " + nev);
        }
        /// <summary>
        /// Returns every stored list header ordered by megnevezes. This method connects with
        /// prgvar.EFConnectionString, while the other methods here use ConnString. ToList runs
        /// inside the using block, so the rows are loaded before the context is disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<kexfej> GetAllKexfej()
        {
            using (kontirdataEntities _wdc = new kontirdataEntities(prgvar.EFConnectionString))
            {
                return (from kep in _wdc.kexfej orderby kep.megnevezes select kep).ToList();
            }
        }
    }
}
