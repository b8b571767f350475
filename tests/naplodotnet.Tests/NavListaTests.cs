using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using naplodotnet;
using Xunit;

namespace naplodotnet.Tests
{
    /// <summary>
    /// The printing part of the NAV check list (NAVEllista): c_nav_lista prints one line of the
    /// return definition from the period's VAT-collector postings.
    /// </summary>
    public class NavListaTests
    {
        [Fact]
        public void C_nav_lista_prints_each_line_from_its_collectors_and_rates_into_the_pdf()
        {
            string mappa = Path.Combine(Path.GetTempPath(), "naplodotnet-navlista-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mappa);
            TPDFReport pdf = new TPDFReport(null, false);
            pdf.fname = Path.Combine(mappa, "nav.pdf");
            pdf.r[1].oszlopokszama = 4;
            pdf.r[1].szelesseg[0] = 12;
            pdf.r[1].szelesseg[1] = 52;
            pdf.r[1].szelesseg[2] = pdf.r[1].szelesseg[3] = 18;
            pdf.r[2].oszlopokszama = 1;
            pdf.r[2].szelesseg[0] = 100;

            ValtozoKiertekelesehezseged vseged = new ValtozoKiertekelesehezseged(null, new idoszakwidthparams());
            vseged.afagyujtossorok = new List<kontirsav>
            {
                new kontirsav { kulcs = 1, afagyujt = "05 ", s55 = 27m, s65 = 1000m, s70 = 270m, s05 = new DateTime(2023, 2, 1), s35 = "A-1" },
                new kontirsav { kulcs = 2, afagyujt = "05", s55 = 5m, s65 = 200m, s70 = 10m, s05 = new DateTime(2023, 2, 3) },
                new kontirsav { kulcs = 3, afagyujt = "06", s55 = 27m, s65 = 500m, s70 = 135m, s05 = new DateTime(2023, 2, 5) },
                new kontirsav { kulcs = 4, afagyujt = "07", s55 = 27m, s65 = 9000m, s70 = 2430m, s05 = new DateTime(2023, 2, 7) }
            };
            Listaparams par = new Listaparams();
            naplodataprovider db = new naplodataprovider();

            // Collector 05 at 27 %: only the first posting belongs to the line.
            vseged.nyomt_vany_tetel = new apeh_ael { azon = 10, megnevezes = "Belföldi beszerzés", sorfajta = 1, gyujtokodok = "05", afakulcsok = "27" };
            Assert.True(db.c_nav_lista(vseged, ref par, pdf, false));
            Assert.Equal("10", pdf.r[1].adat[0]);
            Assert.Equal("Belföldi beszerzés", pdf.r[1].adat[1]);
            Assert.Equal(string.Format(prgvar.numformat, 1000m), pdf.r[1].adat[2]);
            Assert.Equal(string.Format(prgvar.numformat, 270m), pdf.r[1].adat[3]);

            // Collectors 05 and 06 at any rate, no VAT column: the total of three postings on a new
            // page, each posting printed before it.
            vseged.nyomt_vany_tetel = new apeh_ael { azon = 11, megnevezes = "Adómentes", sorfajta = 4, gyujtokodok = "05,06", nemkellafa = 1 };
            Assert.True(db.c_nav_lista(vseged, ref par, pdf, true));
            Assert.Equal("11", pdf.r[1].adat[0]);
            Assert.Equal(string.Format(prgvar.numformat, 1700m), pdf.r[1].adat[2]);
            Assert.Equal(string.Empty, pdf.r[1].adat[3]);

            // A text line goes into the second table row.
            vseged.nyomt_vany_tetel = new apeh_ael { azon = 12, megnevezes = "Tájékoztató adatok", sorfajta = 2 };
            Assert.True(db.c_nav_lista(vseged, ref par, pdf, false));
            Assert.Equal("Tájékoztató adatok", pdf.r[2].adat[0]);

            // The CSV output prints nothing.
            par.output = 1;
            vseged.nyomt_vany_tetel = new apeh_ael { azon = 13, megnevezes = "Nem nyomtatott", sorfajta = 1, gyujtokodok = "07" };
            Assert.True(db.c_nav_lista(vseged, ref par, pdf, false));
            Assert.Equal("11", pdf.r[1].adat[0]);

            pdf.Veglegesit();
            pdf.kellsave = true;
            byte[] adat = new byte[1];
            pdf.pdfSave(ref adat);
            byte[] fajl = File.ReadAllBytes(pdf.fname);
            Assert.Equal(adat, fajl);
            Assert.StartsWith("%PDF-", Encoding.ASCII.GetString(fajl));
        }
    }
}
