/*
 * Reads and updates rows of the apeh tables through Entity Framework. Each method opens its own
 * kontirdataEntities context from prgvar.EFConnectionString and disposes it before returning, so
 * each returned list is fully loaded by ToList first.
 */
using System.Collections.Generic;
using System.Linq;

namespace naplodotnet {
    public partial class naplodataprovider {
        public List<apeh_apv> GetApeh_apvmodihoz(bool szaziskell = false) {
            using (kontirdataEntities context = new kontirdataEntities(prgvar.EFConnectionString)) {
                // Rows with valt_mezobol 0 are always returned, and rows with 100 only when
                // szaziskell is true.
                return context.apeh_apv.Where(b => b.valt_mezobol == 0 || (szaziskell ? b.valt_mezobol == 100 : false)).OrderBy(c => c.valt_sorrend).ToList();
            }
        }

        public List<apeh_nyo> GetAllApeh_nyo(string nyomtnev) {
            using (kontirdataEntities context = new kontirdataEntities(prgvar.EFConnectionString)) {
                // The order lap, then sor, then oszlop gives page, row, column reading order.
                return context.apeh_nyo.Where(x => x.nyomtip_azon == nyomtnev).OrderBy(x => x.lap).ThenBy(x => x.sor).ThenBy(x => x.oszlop).ToList();
            }
        }

        public bool Apeh_nyo_modi(apeh_nyo adat) {
            try {
                using (kontirdataEntities context = new kontirdataEntities(prgvar.EFConnectionString)) {
                    // Every row sharing both nyomtip_azon and kod is updated, not just one; with
                    // no match, SaveChanges writes nothing and the method still returns true.
                    var result = context.apeh_nyo.Where(x => x.nyomtip_azon == adat.nyomtip_azon).Where(x => x.kod == adat.kod);
                    // An empty keplet is stored as null, and the caller's object is changed too.
                    if (string.IsNullOrEmpty(adat.keplet)) adat.keplet = null;

                    foreach (var valami in result) {
                        valami.keplet = adat.keplet;
                        valami.kellnullas = adat.kellnullas;
                    }
                    context.SaveChanges();
                }
                return true;
            }
            catch
            {
                // Any exception from the query or the save is reported only as false.
                return false;
            }
        }

        public List<apeh_ael_display> GetAllApeh_ael(string nyomtnev) {
            using (kontirdataEntities context = new kontirdataEntities(prgvar.EFConnectionString)) {
                // Labels are built in the query: sorfajta 0–5 map to a sortipus text, anything
                // else to null. ertvagybesz reads ertekesit (0 or 1) only for sorfajta 0, 1 and 4,
                // is empty for 2, 3 and 5, and is null otherwise.
                return context.apeh_ael.Where(x => x.nyomtip_azon == nyomtnev).OrderBy(x => x.sorrend).Select(x => new apeh_ael_display() {
                    afakulcsok = x.afakulcsok,
                    azon = x.azon,
                    ertekesit = x.ertekesit,
                    gyujtokodok = x.gyujtokodok,
                    megnevezes = x.megnevezes,
                    nemkellafa = x.nemkellafa,
                    nyomtip_azon = x.nyomtip_azon,
                    sorfajta = x.sorfajta,
                    sorrend = x.sorrend,
                    sortipus = x.sorfajta == 0 ? "Szliphéjas" : (x.sorfajta == 1 ? "Toj,szol" : (x.sorfajta == 2 ? "Gyumem" : (x.sorfajta == 3 ? "Tolgyszol" : (x.sorfajta == 4 ? "Gyumol" : (x.sorfajta == 5 ? "Lucfenyő" : null))))),
                    ertvagybesz = x.sorfajta == 0 ? (x.ertekesit == 0 ? "Beszerzési értékre" : (x.ertekesit == 1 ? "Eladás értékre" : null)) : (x.sorfajta == 1 ? (x.ertekesit == 0 ? "Beszerzési értékre" : (x.ertekesit == 1 ? "Eladás értékre" : null)) : (x.sorfajta == 2 ? "" : (x.sorfajta == 3 ? "" : (x.sorfajta == 4 ? (x.ertekesit == 0 ? "Beszerzési értékre" : (x.ertekesit == 1 ? "Eladás értékre" : null)) : (x.sorfajta == 5 ? "" : null)))))
                }).ToList();
            }
        }
    }
}
