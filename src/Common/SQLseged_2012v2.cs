using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Configuration;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;

namespace SQLseged_2012v2
{
    /// <summary>
    /// The local database helper of the account list (naplodataprovider.Folyoszamlalista): a
    /// context on the database that a named connection string of the settings file points at (the
    /// company database when the name is not set there), with the list usage counters.
    /// </summary>
    public class SQLseged_2012v2
    {
        public readonly SQLsegedContext StackContext;

        public SQLseged_2012v2(string kapcsolatnev)
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[kapcsolatnev];
            StackContext = new SQLsegedContext(cs != null && !string.IsNullOrWhiteSpace(cs.ConnectionString) ? cs.ConnectionString : naplodotnet.prgvar.EFConnectionString);
        }

        /// <summary>Partner groups with their identifiers in the counter table.</summary>
        public IQueryable<dat0007> dat0007 { get { return StackContext.dat0007; } }

        /// <summary>How many times each list ran for a partner group.</summary>
        public IQueryable<dat0007m> dat0007m { get { return StackContext.dat0007m; } }

        /// <summary>A line for the log: which server and database the helper works on.</summary>
        public string Logger()
        {
            SqlConnectionStringBuilder b = new SqlConnectionStringBuilder(StackContext.Database.Connection.ConnectionString);
            return "SQLseged: " + b.DataSource + " / " + b.InitialCatalog;
        }
    }

    /// <summary>The company context with the counter tables.</summary>
    public class SQLsegedContext : naplodotnet.kontirdataEntities
    {
        static SQLsegedContext()
        {
            Database.SetInitializer<SQLsegedContext>(null);
        }

        public SQLsegedContext(string kapcsolat) : base(kapcsolat) { }

        public virtual DbSet<dat0007> dat0007 { get; set; }
        public virtual DbSet<dat0007m> dat0007m { get; set; }

        /// <summary>The row of T with the given key (tracked, so SaveChanges writes changes to it).</summary>
        public T Find<T>(params object[] kulcs) where T : class
        {
            return Set<T>().Find(kulcs);
        }
    }

    /// <summary>A partner group (minid) and its identifier in the counters (azonosito).</summary>
    [Table("dat0007")]
    public class dat0007
    {
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)] public int minid { get; set; }
        public int azonosito { get; set; }
    }

    /// <summary>
    /// The run counter (mindb) of one list (mintid) for one group identifier (miazon); a row of
    /// kind (minose) 11 is not counted.
    /// </summary>
    [Table("dat0007m")]
    public class dat0007m
    {
        [Key, Column(Order = 0), DatabaseGenerated(DatabaseGeneratedOption.None)] public int mintid { get; set; }
        [Key, Column(Order = 1), DatabaseGenerated(DatabaseGeneratedOption.None)] public int miazon { get; set; }
        public int minose { get; set; }
        public int mindb { get; set; }
    }
}
