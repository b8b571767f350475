using System;
using System.Xml.Linq;
using naplodotnet;
using Xunit;

namespace naplodotnet.Tests
{
    /// <summary>The period test fills prgvar.idoszakok, shared by all tests: it runs apart from the others.</summary>
    [CollectionDefinition("prgvar idoszakok", DisableParallelization = true)]
    public class PrgvarIdoszakokCollection { }

    [Collection("prgvar idoszakok")]
    public class StateTests
    {
        [Fact]
        public void Fokonyviszamok2like_builds_one_like_per_distinct_account_and_all_rows_when_empty()
        {
            naplodataprovider dp = new naplodataprovider();
            Assert.Equal("and ((f01 LIKE '%|381%|%') OR (f01 LIKE '%|4''5%|%'))", dp.Fokonyviszamok2like("381,,4'5,381"));
            Assert.Equal("and (idegen=idegen)", dp.Fokonyviszamok2like(","));
        }

        [Fact]
        public void Period_parameters_written_as_the_import_does_are_read_back_through_GetIdoszak()
        {
            // Built like NaploXmlImport_konyvelesek builds hpparam: from "" through the Set* calls.
            string hp = "";
            strproc.SetStringParam(ref hp, "ceges.cegnev1", "Minta Kft. <Pécs>");
            strproc.SetBooleanParam(ref hp, "AFAGYUJTO", true);
            strproc.SetIntegerParam(ref hp, "DEFBANKID", 3);
            strproc.SetStringParam(ref hp, "PENZTERNOVBANK", "3811,3812");
            strproc.SetStringParamXml(ref hp, "HAVIOSSZPARAMS", new XElement("HAVIOSSZPARAMS", new XElement("HAVIOSSZPARAM", new XAttribute("SORSZ", "1"))));

            prgvar.idoszakok.Clear();
            prgvar.idoszakok.Add(new idoszakwidthparams { idoszak_azonosito = 7, idoszak_kezdete = new DateTime(2023, 1, 1), idoszak_vege = new DateTime(2023, 12, 31), hpparam = hp });
            string olvasott = new naplodataprovider().GetIdoszak(new DateTime(2023, 6, 30)).hpparam;

            Assert.Equal("Minta Kft. <Pécs>", strproc.FindStringParam(olvasott, "ceges.cegnev1", ""));
            Assert.True(strproc.FindBooleanParam(olvasott, "AFAGYUJTO", false));
            Assert.Equal(3, strproc.FindIntegerParam(olvasott, "DEFBANKID", 1));
            Assert.True(strproc.Penztarvagybank_e("38125", "PENZTERNOVBANK", 7));
            Assert.Single(strproc.FindStringParamXml(olvasott, "HAVIOSSZPARAMS").Elements("HAVIOSSZPARAM"));
        }
    }
}
