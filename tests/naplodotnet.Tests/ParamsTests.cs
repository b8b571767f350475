using System;
using naplodotnet;
using Xunit;

namespace naplodotnet.Tests
{
    /// <summary>prgvar.idoszakok is shared by all tests: these run apart from the others.</summary>
    [CollectionDefinition("prgvar idoszakok", DisableParallelization = true)]
    public class PrgvarIdoszakokCollection { }

    [Collection("prgvar idoszakok")]
    public class ParamsTests
    {
        [Fact]
        public void IdoszakHatarok_maps_january_and_december_to_the_opening_and_closing_slots()
        {
            prgvar.idoszakok.Clear();
            prgvar.idoszakok.Add(new idoszakwidthparams { idoszak_azonosito = 7, idoszak_nev = "2023. év", idoszak_kezdete = new DateTime(2023, 1, 1), idoszak_vege = new DateTime(2023, 12, 31) });
            naplodataprovider dp = new naplodataprovider();
            int m1, m2, m2x;
            idoszakwidthparams akt;
            string nev;
            bool b2;

            dp.IdoszakHatarok(new Listaparams { idoszak_azonosito = 7, datumtol = new DateTime(2023, 1, 1), datumig = new DateTime(2023, 12, 31) }, out m1, out m2, out m2x, out akt, out nev, out b2);
            Assert.Equal(new[] { 0, 13, 12 }, new[] { m1, m2, m2x });
            Assert.Equal("2023. év", nev);
            Assert.True(b2);

            // Inside the year the months are kept as they are; an unknown period gives an empty one.
            dp.IdoszakHatarok(new Listaparams { idoszak_azonosito = 8, datumtol = new DateTime(2023, 3, 1), datumig = new DateTime(2023, 6, 30) }, out m1, out m2, out m2x, out akt, out nev, out b2);
            Assert.Equal(new[] { 3, 6, 6 }, new[] { m1, m2, m2x });
            Assert.Equal(0, akt.idoszak_azonosito);
        }
    }
}
