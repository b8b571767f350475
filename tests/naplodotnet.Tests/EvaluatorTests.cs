/*
 * Checks formula evaluation through naplodataprovider.Tobbvaltozoerteke with a KontirKiertekelo
 * whose helper has no data context. Each test builds a fresh helper and evaluator, because errors
 * collect in vseged.SumErr and kiertekelo.KifErr, and ledger values are read from
 * vseged.fokonyvitorzsertekek. The cases cover precedence and unary signs, FK(account) sums
 * limited to the evaluator's period window, and a malformed expression.
 */
using System.Collections.Generic;
using naplodotnet;
using Xunit;

namespace naplodotnet.Tests
{
    /// <summary>
    /// The form formulas as naplodataprovider.Tobbvaltozoerteke hands them to KontirKiertekelo:
    /// a leading '@' makes the text an expression whose number replaces it.
    /// </summary>
    public class EvaluatorTests
    {
        // The data layer's context is only built, never opened, on these paths.
        [Fact]
        public void ArithmeticFollowsPrecedenceParenthesesAndSigns()
        {
            var vseged = new ValtozoKiertekelesehezseged(null, new idoszakwidthparams());
            var kiertekelo = new KontirKiertekelo(vseged);
            var adat = new naplodataprovider();

            // 2+3*(4-1)-8/4 = 2+9-2 = 9, so the parentheses come first, then * and /, then + and
            // -.
            Assert.Equal("9", adat.Tobbvaltozoerteke(null, "@2+3*(4-1)-8/4", vseged, kiertekelo));
            // -(1+2)*-2 = -3*-2 = 6: a minus may open the expression and may follow an operator.
            Assert.Equal("6", adat.Tobbvaltozoerteke(null, "@-(1+2)*-2", vseged, kiertekelo));
            Assert.Equal(string.Empty, vseged.SumErr);
        }

        [Fact]
        public void LedgerTotalIsSummedOverThePeriodWindow()
        {
            var vseged = new ValtozoKiertekelesehezseged(null, new idoszakwidthparams());
            vseged.fokonyvitorzsertekek = new List<fokonyvitorzsertek>
            {
                new fokonyvitorzsertek { fksz = "381", ev = 2024, honap = 3, evhonap = 202403, torzs = new fokonyvitorzs { torzsertek = 1200 } },
                new fokonyvitorzsertek { fksz = "381", ev = 2024, honap = 7, evhonap = 202407, torzs = new fokonyvitorzs { torzsertek = 500 } },
                new fokonyvitorzsertek { fksz = "454", ev = 2024, honap = 5, evhonap = 202405, torzs = new fokonyvitorzs { torzsertek = 200 } }
            };
            // FK(454) is 200 and is halved before the subtraction: 1200-100 = 1100.
            var kiertekelo = new KontirKiertekelo(vseged) { Evtol = 2024, Hotol = 1, Evig = 2024, Hoig = 6 };

            // July lies outside January..June, so only 1200 of account 381 counts.
            Assert.Equal("1100", new naplodataprovider().Tobbvaltozoerteke(null, "@FK(381)-FK(454)/2", vseged, kiertekelo));
        }

        [Fact]
        public void MalformedFormulaGivesEmptyValueAndCollectedError()
        {
            var vseged = new ValtozoKiertekelesehezseged(null, new idoszakwidthparams());
            var kiertekelo = new KontirKiertekelo(vseged);

            // The '*' right after '+' cannot be parsed, so the result is empty. SumErr gets a
            // message that begins with the formula text, and KifErr holds the evaluator's own
            // error.
            Assert.Equal(string.Empty, new naplodataprovider().Tobbvaltozoerteke(null, "@2+*3", vseged, kiertekelo));
            Assert.NotEqual(string.Empty, kiertekelo.KifErr);
            Assert.StartsWith("@2+*3 hibas kerdojel", vseged.SumErr);
        }
    }
}
