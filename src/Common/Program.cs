using System.Data.SqlClient;
using System.IO;

namespace naplodotnet
{
    /// <summary>
    /// The database name and path joining that the stored procedure calls and the lists use.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The database (Initial Catalog) of prgvar.EFConnectionString.
        /// </summary>
        public static string adatbazisnev
        {
            get { return new SqlConnectionStringBuilder(prgvar.EFConnectionString).InitialCatalog; }
        }

        public static string PathCombine(string ut, string fajl)
        {
            return Path.Combine(ut, fajl);
        }
    }
}
