using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Xunit;

namespace naplodotnet.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Builds the context's model for SQL Server without a server, as the context does: it fails
        /// when an entity has no key or a mapping is wrong, and every set must sit on the table of
        /// its own name, the posting tables with all their columns.
        /// </summary>
        [Fact]
        public void Model_builds_for_sql_server_with_each_set_on_its_table()
        {
            DbConfiguration.LoadConfiguration(typeof(kontirdataEntities));
            var builder = new DbModelBuilder();
            kontirdataEntities.ConfigureModel(builder);
            var sets = typeof(kontirdataEntities).GetProperties()
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>)).ToList();
            foreach (var p in sets) builder.RegisterEntityType(p.PropertyType.GetGenericArguments()[0]);

            DbModel model = builder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));

            Assert.Equal(sets.Select(p => p.Name).OrderBy(n => n), model.StoreModel.Container.EntitySets.Select(s => s.Table).OrderBy(n => n));
            Assert.Contains(model.StoreModel.EntityTypes.Single(t => t.Name == "kontirsavr").Properties, c => c.Name == "s60");
        }

        /// <summary>
        /// The data layer's storing rules: blank text and DateTime.MinValue are stored as null, and a
        /// non-nullable MinValue date becomes today.
        /// </summary>
        [Fact]
        public void IsNull_stores_blank_text_and_empty_dates_as_null()
        {
            naplodataprovider dp = new naplodataprovider();
            Assert.Null(dp.IsNull("  "));
            Assert.Equal("x", dp.IsNull("x"));
            Assert.Null(dp.IsNull((DateTime?)DateTime.MinValue));
            Assert.Equal(new DateTime(2024, 5, 1), dp.IsNull((DateTime?)new DateTime(2024, 5, 1)));
            Assert.Equal(DateTime.Today, dp.IsNull(DateTime.MinValue));
        }
    }
}
