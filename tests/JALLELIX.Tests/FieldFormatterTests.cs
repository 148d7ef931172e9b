using JALLELIX.Common.Serialization;
using JALLELIX.Common.Types;
using Xunit;

namespace JALLELIX.Tests
{
    public class FieldFormatterTests
    {
        [Fact]
        public void DecimalsUseDotAndScale()
        {
            Assert.Equal("1234.50", FieldFormatter.FormatToString(1234.5m, new FieldAttribute { Scale = 2 }));
        }
    }
}
