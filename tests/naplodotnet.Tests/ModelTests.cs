using System;
using Xunit;

namespace naplodotnet.Tests
{
    public class ModelTests
    {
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
