using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace naplodotnet
{
    /// <summary>The document tree's subcategory level: loose documents and partner nodes.</summary>
    public partial class naplodataprovider
    {
        /// <summary>Document nodes (tipus 5) of dokumentumok rows, with the icon of their stored file.</summary>
        private void DokumentumCsomopontok(dokTreeAdat adat, IEnumerable<dokumentumok> dokok)
        {
            if (adat.Children == null) adat.Children = new List<dokTreeAdat>();
            foreach (dokumentumok vg in dokok)
            {
                dokTreeAdat vp = new dokTreeAdat() { foid = adat.foid, id = adat.id, ev = vg.ev ?? 0, biztipid = Convert.ToInt32(vg.biztipid), bszam = Convert.ToInt32(vg.bszam), partnerid = vg.partnerid ?? 0, dokguid = vg.dokguid ?? Guid.Empty, dokid = vg.dokid, Name = vg.doknev };
                string ext = string.Empty;
                foreach (string filename in Directory.GetFiles(prgvar.DokDirCeg, vp.dokguid.ToString() + ".*"))
                {
                    ext = Path.GetExtension(filename).ToLower();
                }
                vp.imgsource = GetMainIcon(100, ext);
                vp.tipus = 5;
                adat.Children.Add(vp);
            }
        }

        /// <summary>The documents of category adat.id, sorted by name.</summary>
        private IQueryable<dokumentumok> KategoriaDokumentumai(int kategoriaid)
        {
            return from d in wkdc.dokumentumok
                   join dk in wkdc.dockat on d.dokid equals dk.dokid
                   where dk.kategoriaid == kategoriaid
                   orderby d.doknev
                   select d;
        }

        /// <summary>Adds the documents of the subcategory that belong to no year (ev 0 or none).</summary>
        public void GetTreeAdatDokumentumokCsakalkategoria(dokTreeAdat adat)
        {
            DokumentumCsomopontok(adat, KategoriaDokumentumai(adat.id).Where(d => d.ev == null || d.ev == 0).ToList());
        }

        /// <summary>Adds the documents of the subcategory that belong to no partner.</summary>
        public void GetTreeAdatDokumentumokCsakalkategoriaNoPartner(dokTreeAdat adat)
        {
            DokumentumCsomopontok(adat, KategoriaDokumentumai(adat.id).Where(d => d.partnerid == null || d.partnerid == 0).ToList());
        }

        /// <summary>Adds one node (tipus 3) per partner that has documents in the subcategory, holding those documents, by name.</summary>
        public void GetTreeAdatPartner(dokTreeAdat adat)
        {
            List<dokumentumok> dokok = KategoriaDokumentumai(adat.id).Where(d => d.partnerid != null && d.partnerid != 0).ToList();
            if (adat.Children == null) adat.Children = new List<dokTreeAdat>();
            List<dokTreeAdat> partnerek = new List<dokTreeAdat>();
            foreach (var csoport in dokok.GroupBy(d => d.partnerid ?? 0))
            {
                partner p = wkdc.partner.FirstOrDefault(x => x.partnerid == csoport.Key);
                dokTreeAdat pn = new dokTreeAdat() { foid = adat.foid, id = adat.id, ev = 0, biztipid = 0, bszam = 0, partnerid = csoport.Key, tipus = 3 };
                pn.Name = p != null ? ((p.nev1 ?? string.Empty) + " " + (p.nev2 ?? string.Empty)).Trim() : csoport.Key.ToString();
                pn.imgsource = GetMainIcon(5, "");
                DokumentumCsomopontok(pn, csoport);
                partnerek.Add(pn);
            }
            adat.Children.AddRange(partnerek.OrderBy(x => x.Name));
        }
    }
}
