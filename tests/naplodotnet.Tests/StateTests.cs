using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using naplodotnet;
using Xunit;

namespace naplodotnet.Tests
{
    /// <summary>The period test fills prgvar.idoszakok, shared by all tests: it runs in their collection.</summary>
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
        public void FokszamErtek_sums_the_matching_accounts_in_the_month_range()
        {
            Func<string, int, int, double, fokonyvitorzsertek> sor = (fksz, ev, honap, ertek) => new fokonyvitorzsertek
            {
                fksz = fksz, ev = ev, honap = honap, evhonap = ev * 100 + honap, torzs = new fokonyvitorzs { torzsertek = ertek }
            };
            List<fokonyvitorzsertek> sorok = new List<fokonyvitorzsertek>
            {
                sor("3811", 2023, 1, 10), sor("3841", 2023, 2, 20), sor("3821", 2023, 2, 40),
                sor("3811", 2023, 13, 80), sor("3811", 2024, 1, 160)
            };
            naplodataprovider dp = new naplodataprovider();
            // 381 and 384 as account beginnings; tipus 0 leaves out month 13; 2024 is outside the range.
            Assert.Equal(30, dp.FokszamErtek(sorok, "381, 384", 0, 202301, 202313));
            // tipus 3 keeps only month 13.
            Assert.Equal(80, dp.FokszamErtek(sorok, "381", 3, 202301, 202313));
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
            strproc.SetStringParamXml(ref hp, "lzsvalto", XElement.Parse("<list xmlns='http://schemas.microsoft.com/winfx/2006/xaml'><string key='10'/></list>"));
            strproc.SetStringParamXml(ref hp, "HAVIOSSZPARAMS", new XElement("HAVIOSSZPARAMS", new XElement("HAVIOSSZPARAM", new XAttribute("SORSZ", "1"))));

            prgvar.idoszakok.Clear();
            prgvar.idoszakok.Add(new idoszakwidthparams { idoszak_azonosito = 7, idoszak_kezdete = new DateTime(2023, 1, 1), idoszak_vege = new DateTime(2023, 12, 31), hpparam = hp });
            string olvasott = new naplodataprovider().GetIdoszak(new DateTime(2023, 6, 30)).hpparam;

            Assert.Equal("Minta Kft. <Pécs>", strproc.FindStringParam(olvasott, "ceges.cegnev1", ""));
            Assert.True(strproc.FindBooleanParam(olvasott, "AFAGYUJTO", false));
            Assert.Equal(3, strproc.FindIntegerParam(olvasott, "DEFBANKID", 1));
            Assert.Equal(0, strproc.FindIntegerParam(olvasott, "KONYVNAPOK", 0));
            Assert.Equal("", strproc.FindStringParam(olvasott, "3dbsz01_pvb3811", ""));
            Assert.True(strproc.Penztarvagybank_e("38125", "PENZTERNOVBANK", 7));
            Assert.False(strproc.Penztarvagybank_e("3841", "PENZTERNOVBANK", 7));
            Assert.Single(strproc.FindStringParamXml(olvasott, "HAVIOSSZPARAMS").Elements("HAVIOSSZPARAM"));
            Assert.Equal("list", strproc.FindStringParamXml(olvasott, "lzsvalto").Elements().Single().Name.LocalName);
            // The default that GetIdoszakParam/UserParamKiolvas give for a missing row is no XML:
            // it reads as no parameters, and a setting written on it starts a fresh parameter list.
            string uparams = @"{""befalkepernyoid"": 0,""penzugyikepernyoid"": 0}";
            Assert.True(strproc.FindBooleanParam(uparams, "KTlistakell", true));
            strproc.SetBooleanParam(ref uparams, "KTlistakell", false);
            Assert.False(strproc.FindBooleanParam(uparams, "KTlistakell", true));
            Assert.NotNull(XElement.Parse(uparams));
        }
    }
}
