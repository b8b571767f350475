using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using naplodotnet;
using Xunit;

namespace naplodotnet.Tests
{
    /// <summary>
    /// The import files that the data layer reads without the database (ImportData/): the sender of
    /// the ÁFA mapping file and an EDI file converted to XML.
    /// </summary>
    public class ImportTests
    {
        private static string Adat(string nev)
        {
            return Path.Combine(AppContext.BaseDirectory, "ImportData", nev);
        }

        /// <summary>
        /// The sender's fields make up ca before any ÁFA row is read (each row looks up the ÁFA
        /// keys in the database): a year with no rows gives no mapping.
        /// </summary>
        [Fact]
        public void ImportAfaosszerendeles_reads_the_sender_into_ca()
        {
            string ca = string.Empty;
            var lista = new naplodataprovider().ImportAfaosszerendeles(Adat("afaosszerendeles.xml"), ref ca);

            Assert.Equal("endpoint=Minta Kft.; departmentId=1234 M1 M1 NAPLO; patterncss=M1", ca);
            Assert.Empty(lista);
        }

        /// <summary>
        /// The EDI lines (^token, value from column 10, in code page 1250) become the attributes
        /// of ediinvoice and, in the fixed layout of group ABCD, the named values of each dsaror
        /// line, suffixed with hosszkar; the output is written next to the input.
        /// </summary>
        [Fact]
        public void AnyFileConvert_writes_the_edi_lines_as_xml_next_to_the_file()
        {
            // The program registers the code-page encodings at start (App).
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            string mappa = Path.Combine(Path.GetTempPath(), "edi_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mappa);
            try
            {
                string fajl = Path.Combine(mappa, "szamla.txt");
                File.Copy(Adat("edi.txt"), fajl);

                Assert.True(new naplodataprovider().AnyFileConvert(fajl));

                XElement x = XElement.Load(fajl + ".edi.xml");
                Assert.Equal("ediinvoice", x.Name.LocalName);
                Assert.Equal("2", (string)x.Attribute("odkharakter"));
                Assert.Equal("Árvíztűrő", (string)x.Attribute("abszchar"));
                Assert.Equal("07", (string)x.Attribute("hosszkar"));
                XElement csoport = x.Elements("r3h").Single();
                Assert.Equal("hordozomenny", (string)csoport.Attribute("odkharakter"));
                var adatok = csoport.Elements("dsaror").Single().Elements("adat").ToList();
                Assert.Equal(new[] { "suly07", "egyar07", "hersuly07" }, adatok.Select(a => (string)a.Attribute("mezonev")));
                Assert.Equal(new[] { "12.5", "300", "1" }, adatok.Select(a => a.Value));
            }
            finally
            {
                Directory.Delete(mappa, true);
            }
        }
    }
}
