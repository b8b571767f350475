using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Xunit;

namespace naplodotnet.Tests
{
    public class SchemaTests
    {
        /// <summary>The CREATE TABLE statements of a script: columns and primary key by table.</summary>
        private class Tablak : TSqlFragmentVisitor
        {
            public readonly Dictionary<string, HashSet<string>> oszlopok = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            public readonly Dictionary<string, List<string>> kulcsok = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

            public override void Visit(CreateTableStatement node)
            {
                string t = node.SchemaObjectName.BaseIdentifier.Value;
                oszlopok[t] = new HashSet<string>(node.Definition.ColumnDefinitions.Select(c => c.ColumnIdentifier.Value), StringComparer.OrdinalIgnoreCase);
                var pk = node.Definition.TableConstraints.OfType<UniqueConstraintDefinition>().FirstOrDefault(u => u.IsPrimaryKey);
                if (pk != null) kulcsok[t] = pk.Columns.Select(c => c.Column.MultiPartIdentifier.Identifiers.Last().Value).ToList();
            }
        }

        /// <summary>
        /// Builds the context's model for SQL Server without a server, as the context does (it fails
        /// when an entity has no key or a mapping is wrong), with every set on the table of its own
        /// name; and the schema script parses as T-SQL and creates every table the model maps, with
        /// each mapped column and the model's key, so the model and the script cannot drift apart.
        /// </summary>
        [Fact]
        public void Model_builds_and_the_script_creates_every_table_and_column_of_it()
        {
            IList<ParseError> hibak;
            TSqlFragment script;
            using (var r = new StreamReader(Path.Combine(AppContext.BaseDirectory, "kontirdata.sql")))
                script = new TSql160Parser(true).Parse(r, out hibak);
            Assert.Empty(hibak.Select(h => h.Line + ": " + h.Message));
            var tablak = new Tablak();
            script.Accept(tablak);

            DbConfiguration.LoadConfiguration(typeof(kontirdataEntities));
            var builder = new DbModelBuilder();
            kontirdataEntities.ConfigureModel(builder);
            var sets = typeof(kontirdataEntities).GetProperties()
                .Where(q => q.PropertyType.IsGenericType && q.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)).ToList();
            foreach (var p in sets) builder.RegisterEntityType(p.PropertyType.GetGenericArguments()[0]);
            DbModel model = builder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));
            Assert.Equal(sets.Select(p => p.Name).OrderBy(n => n), model.StoreModel.Container.EntitySets.Select(s => s.Table).OrderBy(n => n));

            var hianyzik = new List<string>();
            foreach (var set in model.StoreModel.Container.EntitySets)
            {
                HashSet<string> oszlopok;
                if (!tablak.oszlopok.TryGetValue(set.Table, out oszlopok)) { hianyzik.Add(set.Table); continue; }
                hianyzik.AddRange(set.ElementType.Properties.Where(c => !oszlopok.Contains(c.Name)).Select(c => set.Table + "." + c.Name));
                List<string> kulcs;
                if (!tablak.kulcsok.TryGetValue(set.Table, out kulcs) || !kulcs.SequenceEqual(set.ElementType.KeyMembers.Select(k => k.Name), StringComparer.OrdinalIgnoreCase))
                    hianyzik.Add(set.Table + " primary key");
            }
            Assert.Empty(hianyzik);
        }

        /// <summary>The Akkpb list's query parses as T-SQL and reads whole akkpb rows, as SqlQuery of the entity needs.</summary>
        [Fact]
        public void Akkpblista_query_parses_and_reads_every_column()
        {
            IList<ParseError> hibak;
            string sql = new naplodataprovider().AkkpbListasqlosszeallit(new Listaparams());
            new TSql160Parser(true).Parse(new StringReader(sql), out hibak);
            Assert.Empty(hibak.Select(h => h.Message));
            Assert.StartsWith("select akkpb.* from akkpb", sql);
        }

        /// <summary>
        /// The work-number list's query, with the SELECT that it lacks put in front, parses: its
        /// account filter stands before its one ORDER BY, which ends in the grouping's columns.
        /// </summary>
        [Fact]
        public void Munkaszamlista1_query_filters_before_its_one_order_by()
        {
            IList<ParseError> hibak;
            Listaparams par = new Listaparams { mkell = true, mtipus = 1, nemaktivmkell = true, teljes = true, fokonyviszamtol = "1", fokonyviszamig = "5",
                csoportszempont = new Listacsoportszempont { orderbyteljes = "brsz" } };
            string sql = new naplodataprovider().Munkaszamlista1Sql(par);
            new TSql160Parser(true).Parse(new StringReader("select " + sql), out hibak);
            Assert.Empty(hibak.Select(h => h.Message));
            Assert.EndsWith(",brsz", sql);
        }
    }
}
