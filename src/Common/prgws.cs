using System;
using System.Data;
using System.Data.SqlClient;

namespace naplodotnet
{
    /// <summary>
    /// A code table of the database read on demand: retrieveWhere reads its rows that a where
    /// clause (written by the program, as "where azon=3") selects.
    /// </summary>
    public class kodtabla
    {
        public readonly string tabla;

        public kodtabla(string tabla)
        {
            this.tabla = tabla;
        }

        public DataTable retrieveWhere(string where)
        {
            DataTable t = new DataTable(tabla);
            using (SqlDataAdapter da = new SqlDataAdapter("SELECT * FROM dbo.[" + tabla + "] " + (where ?? string.Empty), prgvar.EFConnectionString))
                da.Fill(t);
            return t;
        }
    }

    /// <summary>
    /// The program's shared code tables. tablistype: the kinds of the account-list items, [0] the
    /// income kinds, [1] the expense kinds (tables listtipus_bevetel, listtipus_kiadas: azon, nev).
    /// </summary>
    public static class prgws
    {
        public static readonly kodtabla[] tablistype = { new kodtabla("listtipus_bevetel"), new kodtabla("listtipus_kiadas") };
    }
}
