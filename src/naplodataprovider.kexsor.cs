using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Data;
using System.Data.Entity;


namespace naplodotnet
{
    public partial class naplodataprovider
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<kexsordisplay> GetAllKexsor(int id)
        {
            using (kontirdataEntities entities = new kontirdataEntities(prgvar.EFConnectionString))
            {
                // ToList runs the query while the context is still open, because it is disposed
                // when the using block ends. Types below "2" (as text) show at most the first 60 formula
                // characters, so a 75-character formula shows 60. Other types show the saving
                // note, and types other than 0, 1 and 2 get an empty label.
                return entities.kexsor.Where(k => k.kexfejid == id).OrderBy(k => k.range_id).Select(k => new kexsordisplay
                {
                    kexfejid = k.kexfejid,
                    munkafuzet_id = k.munkafuzet_id,
                    range_col1 = k.range_col1,
                    range_col2 = k.range_col2,
                    range_din = k.range_din,
                    range_id = k.range_id,
                    range_keplet = k.range_keplet,
                    range_name = k.range_name,
                    range_row1 = k.range_row1,
                    range_row2 = k.range_row2,
                    range_type = k.range_type,
                    range_type_name = k.range_type == "0" ? "Munkalap" : k.range_type == "1" ? "Munkafüzet" : k.range_type == "2" ? "Képlet" : k.range_type == "3" ? "" : "",
                    keplet = k.range_type.CompareTo("2") < 0 ? k.range_keplet.Length >= 60 ? k.range_keplet.Substring(0, 60) : k.range_keplet : "Rögzítés szükséges!"
                }).ToList();

            }

        }
    }
}
