using System.Collections.Generic;
using System.Linq;
using naplodotnet;
using Xunit;

namespace naplodotnet.Tests
{
    /// <summary>
    /// A tax-return form's cells (apeh_nyo) run through naplodataprovider.Tobbvaltozoerteke as
    /// Egybevallasfeldolgoz's static pages call it: each $variable is replaced by its value, then a
    /// formula starting with '@' is evaluated to its number.
    /// </summary>
    public class BevallasTests
    {
        [Fact]
        public void FormCellsTakeCompanyVariablesBeforeTheFormulaIsEvaluated()
        {
            var vseged = new ValtozoKiertekelesehezseged(null, new idoszakwidthparams());
            string cegparam = string.Empty;
            strproc.SetStringParam(ref cegparam, "kpalap", "12000");
            strproc.SetStringParam(ref cegparam, "kpadoszam", "12345678-2-42");
            vseged.cegparam = cegparam;
            vseged.apeh_apv_ossz = new List<apeh_apv>
            {
                new apeh_apv { valt_nev = "kpalap", valt_mezobol = 0, valt_tipus = "INTEGER" },
                new apeh_apv { valt_nev = "kpadoszam", valt_mezobol = 0, valt_tipus = "SZOVEG", valt_hossz = 8 },
                // A longer name holding "kpalap" is another variable: it does not give kpalap's value.
                new apeh_apv { valt_nev = "kpalapx", valt_mezobol = 1, valt_tabla = "cegadat", valt_mezo = "kpadoszam" }
            };
            var kiertekelo = new KontirKiertekelo(vseged);
            var lap = new List<apeh_nyo>
            {
                new apeh_nyo { nyomtip_azon = "2165A", kod = "0001", eazon = "0A0001C001A", lap = "01", adattip = "SZOVEG", keplet = "HU$kpadoszam" },
                new apeh_nyo { nyomtip_azon = "2165A", kod = "0002", eazon = "0A0001C002A", lap = "01", adattip = "INTEGER", keplet = "@$kpalap*27/100" }
            };
            var adat = new naplodataprovider();

            var ertekek = lap.Select(c => adat.Tobbvaltozoerteke(null, c.keplet, vseged, kiertekelo)).ToList();

            // The tax number is cut to its 8-character length; 27% of 12000 is 3240.
            Assert.Equal(new[] { "HU12345678", "3240" }, ertekek);
            Assert.Equal(string.Empty, vseged.SumErr);
        }
    }
}
