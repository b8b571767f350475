/*
 * Builds a two-level category tree for a document browser and edits the category and
 * document–category link tables through Entity Framework. GetTreeAdat reads top-level categories
 * (parent 0) with KategoriakRead, then their direct child categories, and fills each child node
 * with either documents and year nodes or documents and partner nodes, chosen by tip. The read
 * methods query the shared wkdc context, while DokKatMuv and KatMuv work on the context passed to
 * them and save it immediately. The write methods report any exception only as -1.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows;
using static Ionic.Zip.ZipEntry;
namespace naplodotnet
{
    public partial class naplodataprovider
    {

        /// <summary>
        /// Adds one child node per distinct nonzero document year among documents linked to
        /// category adat.id through dockat. The cross join filtered on matching dokid acts as an
        /// inner join, and Distinct over the year-only projection collapses duplicate years.
        /// </summary>
        public void GetTreeAdatEv(dokTreeAdat adat, bool kell = false)
        {


            var tlist = wkdc.dokumentumok.SelectMany(d => wkdc.dockat,

                                                  (d, dk) => new
                                                  {
                                                      d = d,
                                                      dk = dk
                                                  })
                                                  .Where(x => (x.d.dokid == x.dk.dokid && x.dk.kategoriaid == adat.id &&
                                                  x.d.ev != 0))
                                                  .OrderBy(x => x.d.ev)
                                                  .Select(x => new
                                                  {
                                                      ev = x.d.ev
                                                  }).Distinct();

            // Children may already hold document nodes from an earlier call, so a list is created
            // only when none exists and year nodes are appended after them.
            if (adat.Children == null)
                adat.Children = new List<dokTreeAdat>();

            foreach (var l in tlist)
            {
                // For example, if category 5 has linked documents from 2021, 2021 and 2022, two
                // nodes named "2021" and "2022" are added. Each keeps the category's id and foid,
                // and tipus 2 marks the year level.
                dokTreeAdat newadat = new dokTreeAdat();
                newadat.foid = adat.foid;
                newadat.id = adat.id;
                // Convert.ToInt16 throws OverflowException for a year outside the short range.
                newadat.ev = Convert.ToInt16(l.ev);
                newadat.biztipid = 0;
                newadat.bszam = 0;
                newadat.partnerid = 0;
                newadat.Name = l.ev.ToString();
                newadat.imgsource = GetMainIcon(2, "");
                newadat.tipus = 2;
                adat.Children.Add(newadat);
            }


        }

        /// <summary>
        /// Only top-level categories and their direct children are loaded, and deeper categories
        /// are not visited. If tip is neither 0 nor 1, the child nodes get no Children list.
        /// </summary>
        public List<dokTreeAdat> GetTreeAdat(short tip)
        {
            List<dokTreeAdat> lista = new List<dokTreeAdat>();



            List<kategoria> kategoriak = KategoriakRead(0);
            foreach (kategoria kat in kategoriak)
            {
                dokTreeAdat ujat = new dokTreeAdat();
                ujat.id = kat.kategoriaid;
                // A root node uses its own id as foid, and its children copy it, so every node
                // carries the id of its top-level category.
                ujat.foid = kat.kategoriaid;
                ujat.ev = 0;
                ujat.biztipid = 0;
                ujat.bszam = 0;
                ujat.partnerid = 0;
                ujat.Name = kat.kategorianev;
                ujat.imgsource = GetMainIcon(0, "");
                ujat.tipus = 0;

                List<kategoria> gyerekkatlista = KategoriakRead(kat.kategoriaid);
                ujat.Children = new List<dokTreeAdat>();
                foreach (kategoria kat2 in gyerekkatlista)
                {
                    dokTreeAdat ujat2 = new dokTreeAdat();
                    ujat2.id = kat2.kategoriaid;
                    ujat2.foid = ujat.foid;
                    ujat2.ev = 0;
                    ujat2.Name = kat2.kategorianev;
                    ujat2.imgsource = GetMainIcon(1, "");
                    ujat2.tipus = 1;

                    if (tip == 0)
                    {
                        GetTreeAdatDokumentumokCsakalkategoria(ujat2);
                        GetTreeAdatEv(ujat2);
                    }

                    if (tip == 1)
                    {
                        GetTreeAdatDokumentumokCsakalkategoriaNoPartner(ujat2);
                        GetTreeAdatPartner(ujat2);
                    }

                    ujat.Children.Add(ujat2);

                }

                lista.Add(ujat);

            }



            return lista;
        }


        /// <summary>
        /// Copies the fields of the row with dokid == id into the existing adat object. If no row
        /// matches, adat is left unchanged.
        /// </summary>
        public void EgyDokKiolvas(ref dokumentumok adat, int id)
        {
            IQueryable<dokumentumok> dokumentumoklist = wkdc.dokumentumok.Where(x => x.dokid == id);
            foreach (dokumentumok rec in dokumentumoklist)
            {
                adat.biztipid = rec.biztipid;
                adat.bszam = rec.bszam;
                adat.dokguid = rec.dokguid;
                adat.dokid = rec.dokid;
                adat.dokmegjegyzes = rec.dokmegjegyzes;
                adat.doknev = rec.doknev;
                adat.ev = rec.ev;
                adat.partnerid = rec.partnerid;
            }
        }


        /// <summary>
        /// A newormodi of 0 adds the link row, and 2 removes every link with the same category and
        /// document. Any other value only saves pending changes. The method returns 0 on success
        /// and -1 on any exception.
        /// </summary>
        public int DokKatMuv(kontirdataEntities _wkdc, dockat adat, short newormodi)
        {
            try
            {

                int retid = 0;

                if (newormodi == 0)
                {
                    _wkdc.dockat.Add(adat);
                }

                if (newormodi == 2)
                {
                    var rekordlist = _wkdc.dockat.Where(x => x.kategoriaid == adat.kategoriaid && x.dokid == adat.dokid);
                    foreach (dockat konyv in rekordlist)
                    {
                        _wkdc.dockat.Remove(konyv);
                    }

                }
                _wkdc.SaveChanges();

                return retid;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// A newormodi of 0 adds the category, 1 renames the rows with that id, and 2 deletes the
        /// category. It returns the category id for 0 or 1, 0 for a deletion, -2 when a deletion is
        /// refused, and -1 on any exception.
        /// </summary>
        public int KatMuv(kontirdataEntities _wkdc, kategoria adat, short newormodi)
        {
            try
            {

                int retid = 0;
                if (newormodi == 0)
                {
                    _wkdc.kategoria.Add(adat);
                }

                if (newormodi == 1)
                {

                    var katlist = _wkdc.kategoria.Where(x => x.kategoriaid == adat.kategoriaid);
                    foreach (kategoria kat in katlist)
                    {
                        kat.kategorianev = adat.kategorianev;
                    }
                }

                if (newormodi == 2)
                {


                    // Take(1) limits each count to 0 or 1, so these are existence checks. A
                    // category with linked documents or child categories is not deleted.
                    var dockatlist = _wkdc.dockat.Where(x => x.kategoriaid == adat.kategoriaid).Take(1);
                    var gyerekkatlist = _wkdc.kategoria.Where(x => x.kategoria_szulo == adat.kategoriaid).Take(1);

                    if (dockatlist.Count() == 0 && gyerekkatlist.Count() == 0)
                    {
                        var katlist = _wkdc.kategoria.Where(x => x.kategoriaid == adat.kategoriaid);
                        foreach (kategoria kat in katlist)
                        {
                            _wkdc.kategoria.Remove(kat);
                        }

                    }
                    else
                    {
                        retid = -2;
                    }
                }
                _wkdc.SaveChanges();

                // The id is read after SaveChanges, so a key generated by the store for a new row
                // is already filled in.
                if (newormodi < 2)
                    retid = adat.kategoriaid;

                return retid;
            }
            catch
            {
                return -1;
            }
        }


        public List<kategoria> KategoriakRead(int owner)
        {


            // An owner of 0 returns the top-level categories, as GetTreeAdat uses it. The result
            // is sorted by name.
            List<kategoria> lista = wkdc.kategoria.Where(x => x.kategoria_szulo == owner).OrderBy(x => x.kategorianev).ToList();

            return lista;
        }


        /// <summary>
        /// Returns the rows for period iid ordered by fokszam. When osszesitois is false, only rows
        /// with konyvelheto == 1 are returned.
        /// </summary>
        public List<szamlatukornaplo> GetAllSzamlatukor(int iid, bool osszesitois=true)
        {

            if (osszesitois)
            {
                return wkdc.szamlatukornaplo.Where(x => (int)x.idoszak_azonosito == iid).OrderBy(x => x.fokszam).ToList();
            }
            else
            {
                return wkdc.szamlatukornaplo.Where(x => (int)x.idoszak_azonosito == iid && (int)x.konyvelheto == 1).OrderBy(x => x.fokszam).ToList();
            }

        }
    }
}
