/*
 * Sets up Entity Framework access to the bookkeeping database that already exists.
 * kontirdataConfiguration registers the SQL Server provider in code, and the DbConfigurationType
 * attribute ties it to the context. The context maps each entity class to the table of its own
 * name and changes the decimal convention. It also offers a raw store query helper and wrappers
 * for stored procedures. Each wrapper goes through Eljaras, which builds a positional EXEC with
 * one InputOutput parameter and copies that value back into the caller's ObjectParameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;

namespace naplodotnet
{
    /// <summary>
    /// Registers the SQL Server provider in code, since .NET has no machine.config to name it.
    /// </summary>
    public class kontirdataConfiguration : DbConfiguration
    {
        public kontirdataConfiguration()
        {
            // Services and factory are registered under the same invariant name, so EF resolves
            // both for connections that name the SqlClient provider.
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
            SetProviderFactory(SqlProviderServices.ProviderInvariantName, SqlClientFactory.Instance);
            // Builds SqlConnection objects for connections EF creates from a bare connection
            // string or a name.
            SetDefaultConnectionFactory(new SqlConnectionFactory());
        }
    }

    /// <summary>
    /// The bookkeeping database (code-first over the existing tables; every table is named as its set).
    /// </summary>
    [DbConfigurationType(typeof(kontirdataConfiguration))]
    public partial class kontirdataEntities : DbContext
    {
        /// <summary>
        /// Runs once before the first instance is created, so the null initializer covers every
        /// context in the process.
        /// </summary>
        static kontirdataEntities()
        {
            // The tables exist already: EF neither creates nor checks them.
            Database.SetInitializer<kontirdataEntities>(null);
        }

        /// <summary>
        /// Reads prgvar.EFConnectionString each time a context is constructed, so a changed value
        /// takes effect on the next context.
        /// </summary>
        public kontirdataEntities() : this(prgvar.EFConnectionString) { }

        /// <summary>
        /// DbContext takes this either as a full connection string or as the name of one in
        /// configuration.
        /// </summary>
        public kontirdataEntities(string connectionString) : base(connectionString) { }

        public virtual DbSet<afatip> afatip { get; set; }
        public virtual DbSet<afatipusok> afatipusok { get; set; }
        public virtual DbSet<akkpb> akkpb { get; set; }
        public virtual DbSet<apeh_ael> apeh_ael { get; set; }
        public virtual DbSet<apeh_agy> apeh_agy { get; set; }
        public virtual DbSet<apeh_apv> apeh_apv { get; set; }
        public virtual DbSet<apeh_ias> apeh_ias { get; set; }
        public virtual DbSet<apeh_iasr> apeh_iasr { get; set; }
        public virtual DbSet<apeh_nyo> apeh_nyo { get; set; }
        public virtual DbSet<apeh_nyt> apeh_nyt { get; set; }
        public virtual DbSet<arfolyam> arfolyam { get; set; }
        public virtual DbSet<bank> bank { get; set; }
        public virtual DbSet<devizatip> devizatip { get; set; }
        public virtual DbSet<dockat> dockat { get; set; }
        public virtual DbSet<dokumentumok> dokumentumok { get; set; }
        public virtual DbSet<felbontas_kont> felbontas_kont { get; set; }
        public virtual DbSet<felbontashp> felbontashp { get; set; }
        public virtual DbSet<felbontasr> felbontasr { get; set; }
        public virtual DbSet<felbonttipkhp> felbonttipkhp { get; set; }
        public virtual DbSet<fizfelsz> fizfelsz { get; set; }
        public virtual DbSet<idoszak> idoszak { get; set; }
        public virtual DbSet<kategoria> kategoria { get; set; }
        public virtual DbSet<kexfej> kexfej { get; set; }
        public virtual DbSet<kexsor> kexsor { get; set; }
        /// <summary>
        /// kiv_kv_kh and kivpartner carry no key attributes, so ConfigureModel gives them their
        /// keys.
        /// </summary>
        public virtual DbSet<kiv_kv_kh> kiv_kv_kh { get; set; }
        public virtual DbSet<kivpartner> kivpartner { get; set; }
        public virtual DbSet<kontirsav> kontirsav { get; set; }
        public virtual DbSet<kontirsavhp> kontirsavhp { get; set; }
        public virtual DbSet<kontirsavr> kontirsavr { get; set; }
        /// <summary>
        /// The set name differs from the class, and krtelephely's Table attribute maps it to
        /// kontirtelephelies. Its complex properties become the columns jogalany_jogcsoport and
        /// alszamla_alsz.
        /// </summary>
        public virtual DbSet<krtelephely> kontirtelephelies { get; set; }
        public virtual DbSet<krceg> krceg { get; set; }
        public virtual DbSet<krgrjog> krgrjog { get; set; }
        public virtual DbSet<kruser> kruser { get; set; }
        public virtual DbSet<krusergroup> krusergroup { get; set; }
        public virtual DbSet<kruserjog> kruserjog { get; set; }
        public virtual DbSet<listaparam> listaparam { get; set; }
        public virtual DbSet<partner> partner { get; set; }
        public virtual DbSet<partner_fotip> partner_fotip { get; set; }
        public virtual DbSet<partnerkulsoid> partnerkulsoid { get; set; }
        public virtual DbSet<pcsop> pcsop { get; set; }
        public virtual DbSet<pcsoptip> pcsoptip { get; set; }
        public virtual DbSet<pkontakt> pkontakt { get; set; }
        public virtual DbSet<szamlatukor> szamlatukor { get; set; }
        public virtual DbSet<szamlatukornaplo> szamlatukornaplo { get; set; }
        public virtual DbSet<szjatabla> szjatabla { get; set; }
        public virtual DbSet<telephely> telephely { get; set; }

        /// <summary>
        /// Delegates to the static ConfigureModel, so the same mapping can be applied to a
        /// DbModelBuilder built outside a context.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            ConfigureModel(modelBuilder);
        }

        /// <summary>
        /// The mapping: each set on the table of its own name (no pluralising), the posting tables
        /// each with the shared columns, and the keys of the classes in Reference.cs, which carry
        /// no attributes.
        /// </summary>
        public static void ConfigureModel(DbModelBuilder modelBuilder)
        {
            // Keeps table names equal to class names, for example partner rather than partners.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            // Decimal values go to the server unrounded (EF's default would cut them to 2 decimals,
            // too few for exchange rates and percentages).
            modelBuilder.Conventions.Remove<DecimalPropertyConvention>();
            // The old convention is removed first so that only this one applies. Precision 38 with
            // scale 10 leaves 28 digits before the decimal point.
            modelBuilder.Conventions.Add(new DecimalPropertyConvention(38, 10));
            // Without this, EF would treat the three posting classes as one inheritance hierarchy
            // in a single table rather than three separate tables.
            modelBuilder.Ignore<kontirsavalap>();
            // The order of properties in the anonymous type gives the order of the key columns.
            modelBuilder.Entity<kivpartner>().HasKey(x => new { x.listakod, x.kruserid, x.partnerid });
            modelBuilder.Entity<kiv_kv_kh>().HasKey(x => new { x.listakod, x.kruserid, x.fbonttip, x.felbonttipid });
        }

        /// <summary>
        /// Runs a store query and materialises its rows as T (columns matched to properties by name).
        /// </summary>
        public virtual ObjectResult<T> ExecuteStoreQuery<T>(string commandText, params object[] parameters)
        {
            // The parameters may be DbParameter objects, or plain values referenced in commandText
            // as {0}, {1} and so on.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteStoreQuery<T>(commandText, parameters);
        }

        #region Stored procedures
        // Each runs its procedure with the arguments in order (positional EXEC) and copies the
        // OUTPUT value back into the caller's ObjectParameter.

        public virtual int partner_torol(Nullable<int> partnerid, ObjectParameter result)
        {
            return Eljaras("partner_torol", result, partnerid);
        }

        public virtual int usergroup_torol(Nullable<int> krusergroupid, ObjectParameter rtn)
        {
            return Eljaras("usergroup_torol", rtn, krusergroupid);
        }

        public virtual int pcsoptip_torol(Nullable<int> pcstipid, ObjectParameter ret)
        {
            return Eljaras("pcsoptip_torol", ret, pcstipid);
        }

        public virtual int pcsop_tool(Nullable<int> partnerid, Nullable<int> pcstipid, Nullable<short> prim, Nullable<short> add, ObjectParameter result)
        {
            return Eljaras("pcsop_tool", result, partnerid, pcstipid, prim, add);
        }

        public virtual int passwordmodi(Nullable<int> kruserid, string jelszoregi, string jelszouj, ObjectParameter retval)
        {
            return Eljaras("passwordmodi", retval, kruserid, jelszoregi, jelszouj);
        }

        private int Eljaras(string nev, ObjectParameter kimeno, params object[] bemenok)
        {
            var parameterek = new List<SqlParameter>();
            var sql = "EXEC dbo." + nev;
            for (int i = 0; i < bemenok.Length; i++)
            {
                // A null argument is sent as DBNull.Value, because a SqlParameter whose Value is
                // null is sent with no value at all rather than as SQL NULL.
                parameterek.Add(new SqlParameter("@p" + i, bemenok[i] ?? DBNull.Value));
                sql += (i == 0 ? " " : ", ") + "@p" + i;
            }
            // InputOutput also passes the caller's starting value in. The SQL type comes from the
            // ObjectParameter's declared type.
            var ki = new SqlParameter("@ki", SqlTipus(kimeno.ParameterType))
            {
                Direction = ParameterDirection.InputOutput,
                Value = kimeno.Value ?? DBNull.Value
            };
            parameterek.Add(ki);
            // With no inputs the separator is a space, which gives "EXEC dbo.name @ki OUTPUT".
            sql += (bemenok.Length == 0 ? " " : ", ") + "@ki OUTPUT";
            // Returns the row count ExecuteSqlCommand reports for the command.
            int ret = Database.ExecuteSqlCommand(sql, parameterek.ToArray());
            // The output value is only available after the command has run, so it is copied here.
            kimeno.Value = ki.Value;
            return ret;
        }

        private static SqlDbType SqlTipus(Type t)
        {
            // Unwraps Nullable<short> to short so that both map the same way.
            t = Nullable.GetUnderlyingType(t) ?? t;
            // Every type other than short, including int, maps to Int.
            return t == typeof(short) ? SqlDbType.SmallInt : SqlDbType.Int;
        }
        #endregion
    }
}
