/*
 * Tests how naplodataprovider builds an account LIKE filter and finds the period holding a date in
 * the static prgvar.idoszakok list. The period test clears and refills that shared list, so the
 * class joins a collection with parallel runs disabled.
 */
using System;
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
            // The input "381,,4'5,381" gives two LIKEs: the blank entry and the repeated 381 are
            // dropped, and the quote in 4'5 is doubled.
            Assert.Equal("and ((f01 LIKE '%|381%|%') OR (f01 LIKE '%|4''5%|%'))", dp.Fokonyviszamok2like("381,,4'5,381"));
            // When no account is given, the filter becomes the self-comparison idegen=idegen.
            Assert.Equal("and (idegen=idegen)", dp.Fokonyviszamok2like(","));
            // The form naming the table's alias balances its parentheses the same way.
            Assert.Equal("and ((a.f01 LIKE '%|381%|%') OR (a.f01 LIKE '%|4''5%|%'))", dp.Fokonyviszamok2like("381,,4'5,381", "a"));
            Assert.Equal("and (a.idegen=idegen)", dp.Fokonyviszamok2like(",", "a"));
        }

        [Fact]
        public void GetIdoszak_finds_the_period_holding_a_date_and_an_empty_one_outside_every_period()
        {
            // The list is cleared first so that periods left by other code cannot match the dates
            // below.
            prgvar.idoszakok.Clear();
            prgvar.idoszakok.Add(new idoszakwidthparams { idoszak_azonosito = 7, idoszak_kezdete = new DateTime(2023, 1, 1), idoszak_vege = new DateTime(2023, 12, 31) });
            naplodataprovider dp = new naplodataprovider();
            Assert.Equal(7, dp.GetIdoszak(new DateTime(2023, 6, 30)).idoszak_azonosito);
            // A date past every period's end yields an object whose id is 0, not null.
            Assert.Equal(0, dp.GetIdoszak(new DateTime(2024, 1, 1)).idoszak_azonosito);
        }
    }
}
