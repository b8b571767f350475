/*
 * Tests the report output of naplodataprovider. One test sends 150 records through the PDF VAT
 * analysis list, then checks the totals row, the saved bytes and the page count. Another checks
 * the columns of a detail row. Two more check the CSV exports line by line. Each test that writes
 * a file gets its own temporary folder from TempFajl.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using naplodotnet;
using Xunit;

namespace naplodotnet.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// Each call makes a new folder named with a 32-hex-digit GUID under the temp path, so no
        /// two tests write the same file.
        /// </summary>
        static string TempFajl(string nev)
        {
            string mappa = Path.Combine(Path.GetTempPath(), "naplodotnet-reports-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mappa);
            return Path.Combine(mappa, nev);
        }

        [Fact]
        public void Vsafaanallistaanal_draws_every_record_over_page_breaks_and_totals_into_the_pdf_file()
        {
            TPDFReport pdf = new TPDFReport(null, false);
            pdf.fname = TempFajl("vsafa.pdf");
            for (int i = 1; i <= 2; i++)
            {
                // Rows 1 and 2 get four columns whose widths add up to 100: 52 for the name and 16
                // each for base, VAT and total.
                pdf.r[i].oszlopokszama = 4;
                pdf.r[i].szelesseg[0] = 52;
                pdf.r[i].szelesseg[1] = pdf.r[i].szelesseg[2] = pdf.r[i].szelesseg[3] = 16;
            }
            pdf.r[1].fejlecadat[0] = "Név";
            // The names carry ő and ű, letters outside Latin-1. The last record's null base has to
            // be skipped in the totals, not counted as an error.
            ObservableCollection<vsafaanalclass> sorok = new ObservableCollection<vsafaanalclass>(
                Enumerable.Range(1, 150).Select(i => new vsafaanalclass { nev = "Őrző Űrhajó Kft. " + i, alap = i == 150 ? (decimal?)null : 1000m, s70 = 270m }));

            new naplodataprovider().vsafaanallistaanal(pdf, sorok, new Listaparams { datumstring = "2023.01.01 - 2023.12.31" });
            // The report is finalised and marked for saving before pdfSave. The saved bytes are
            // later compared with the file, so pdfSave must replace the one-byte placeholder
            // array.
            pdf.Veglegesit();
            pdf.kellsave = true;
            byte[] adat = new byte[1];
            pdf.pdfSave(ref adat);

            // The totals row adds up every record, the last one having no base: 149 * 1000 base,
            // 150 * 270 VAT.
            Assert.Equal(string.Format(prgvar.numformat, 149000m), pdf.r[2].adat[1]);
            // 149000 base plus 40500 VAT gives the 189500 grand total in column 3.
            Assert.Equal(string.Format(prgvar.numformat, 40500m), pdf.r[2].adat[2]);
            Assert.Equal(string.Format(prgvar.numformat, 189500m), pdf.r[2].adat[3]);
            byte[] fajl = File.ReadAllBytes(pdf.fname);
            Assert.Equal(adat, fajl);
            // Decoding the PDF as ASCII turns other bytes into '?', which still leaves the PDF
            // keywords readable. In the page count, the (?!s) lookahead skips the /Pages tree
            // node, so only page objects are counted.
            string szoveg = Encoding.ASCII.GetString(fajl);
            Assert.StartsWith("%PDF-", szoveg);
            // 150 rows and a totals row do not fit on one A4 page.
            Assert.True(Regex.Matches(szoveg, @"/Type\s*/Page\b(?!s)").Count >= 2);
        }

        [Fact]
        public void Vsafaanallistareszletes_prints_tax_number_name_and_invoice_id_under_their_headings()
        {
            TPDFReport pdf = new TPDFReport(null, false);
            vsafaanalclass sor = new vsafaanalclass { s35 = "12345678", nev = "Kovács Bt.", azonosito = "SZ-7", afadat = new DateTime(2023, 3, 15), alap = 1000m, s55 = 27m, s70 = 270m, elojel = 1 };

            new naplodataprovider().vsafaanallistareszletes(pdf, new ObservableCollection<vsafaanalclass> { sor }, new Listaparams(), sor);

            // Columns 1 to 3 are headed Adósz, Vevő neve and Számla azon.
            Assert.Equal(new[] { "12345678", "Kovács Bt.", "SZ-7" }, pdf.r[2].adat.Skip(1).Take(3));
        }

        [Fact]
        public void Vsafaanallistacsv_writes_one_semicolon_line_per_record_with_hungarian_numbers()
        {
            csvcreate csv = new csvcreate { filename = TempFajl("vsafa.csv") };
            ObservableCollection<vsafaanalclass> sorok = new ObservableCollection<vsafaanalclass>
            {
                new vsafaanalclass { konyvtip = 21, valap = 1, afadat = new DateTime(2023, 3, 15), s35 = "SZ-1", nev = "Kovács; és Társa", adosz = "12345678-2-41",
                    euadosz = "", s45 = "B/7", alap = 1000.5m, s55 = 27m, s70 = 270.25m, elojel = -1, afagyujt = "05" },
                new vsafaanalclass { konyvtip = 22, valap = 0, afadat = new DateTime(2023, 4, 1), nev = "Űr Bt.", alap = 200m, s55 = 5m, s70 = 10m, elojel = 1 }
            };
            // The first three fields of every CSV line come from these parameters: both dates as
            // yyyy.MM.dd and the account 466.
            Listaparams par = new Listaparams { datumtol = new DateTime(2023, 1, 1), datumig = new DateTime(2023, 12, 31), fokonyviszamtol = "466" };

            new naplodataprovider().vsafaanallistacsv(sorok, csv, par, new TPDFReport(null, false));
            csv.Save();

            // First line: type 21 prints Pénztár and valap 1 prints Igen. The name holding a
            // semicolon is quoted. elojel -1 negates base and VAT but not the 27 rate, so the
            // total is -(1000,5 + 270,25) = -1270,75. Second line: type 22 prints Bank and valap 0
            // leaves the field empty.
            string[] sor = File.ReadAllLines(csv.filename, Encoding.UTF8);
            Assert.Equal(2, sor.Length);
            Assert.Equal("2023.01.01;2023.12.31;466;Pénztár;Igen;2023.03.15;SZ-1;\"Kovács; és Társa\";12345678-2-41;;B/7;-1000,5;27;-270,25;-1270,75;05", sor[0]);
            Assert.Equal("2023.01.01;2023.12.31;466;Bank;;2023.04.01;;Űr Bt.;;;;200;5;10;210;", sor[1]);
        }

        [Fact]
        public void Afaanallistacsv_writes_the_vat_analysis_records_signed_by_their_direction()
        {
            csvcreate csv = new csvcreate { filename = TempFajl("afa.csv") };
            ObservableCollection<afaanalclass> sorok = new ObservableCollection<afaanalclass>
            {
                new afaanalclass { konyvtip = 23, valap = 1, afadat = new DateTime(2023, 5, 2), s35 = "B-12", nev = "Szállító Zrt.", adosz = "87654321-2-13",
                    alap = 400m, s55 = 27m, s70 = 108m, elojel = 1, afagyujt = "12" },
                new afaanalclass { konyvtip = 24, valap = 2, afadat = new DateTime(2023, 5, 9), s35 = "V-3", nev = "Vevő Kft.", alap = 50m, s55 = 18m, s70 = 9m, elojel = -1 }
            };
            Listaparams par = new Listaparams { datumtol = new DateTime(2023, 5, 1), datumig = new DateTime(2023, 5, 31), fokonyviszamtol = "466" };

            new naplodataprovider().afaanallistacsv(sorok, csv, par, new TPDFReport(null, false));
            csv.Save();

            // Type 23 prints Szállító with total 400 + 108 = 508. Type 24 prints Vevő, and valap 2
            // also leaves the field empty. elojel -1 gives -50, -9 and -59, while the 18 rate
            // stays unsigned.
            string[] sor = File.ReadAllLines(csv.filename, Encoding.UTF8);
            Assert.Equal(new[]
            {
                "2023.05.01;2023.05.31;466;Szállító;Igen;2023.05.02;B-12;Szállító Zrt.;87654321-2-13;;;400;27;108;508;12",
                "2023.05.01;2023.05.31;466;Vevő;;2023.05.09;V-3;Vevő Kft.;;;;-50;18;-9;-59;"
            }, sor);
        }
    }
}
