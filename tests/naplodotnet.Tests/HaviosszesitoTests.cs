using System.Collections.Generic;
using naplodotnet;
using Xunit;

namespace naplodotnet.Tests
{
    public class HaviosszesitoTests
    {
        [Fact]
        public void Haviosszlista_sums_an_account_definition_over_the_month_numbers_of_the_window()
        {
            // Ledger rows by month number (Tho): 0 the opening, 1..12 the months, 13 the closing.
            List<fokonyvitorzsertek> sorok = new List<fokonyvitorzsertek>
            {
                new fokonyvitorzsertek { fokszam = "4111", Tho = 0, tors_eft_so = 100m },
                new fokonyvitorzsertek { fokszam = "4111", Tho = 3, tors_eft_so = 10m },
                new fokonyvitorzsertek { fokszam = "4111", Tho = 6, tors_eft_so = 20m },
                new fokonyvitorzsertek { fokszam = "4111", Tho = 7, tors_eft_so = 40m },
                new fokonyvitorzsertek { fokszam = "4111", Tho = 13, tors_eft_so = 80m },
                new fokonyvitorzsertek { fokszam = "4112", Tho = 3, tors_eft_so = 1000m },
            };
            naplodataprovider dp = new naplodataprovider();
            // Haviosszlista turns the row definition "+4111" into "4111;1d" and hands that text,
            // once FokszamOk takes it, to the sum in column mode 1.
            string szz = "4111;1d";

            // March to June: m1 = 3, m2 = 6.
            Assert.Equal(30, dp.FokszamErtekHavi(sorok, szz, 0, 3, 6));
            // January to December: m1 = 0 and m2 = 13 take in the opening and the closing slots.
            Assert.Equal(250, dp.FokszamErtekHavi(sorok, szz, 0, 0, 13));
        }
    }
}
