using MiveRa;
using MiveRa.BLL;
using MiveRa.UI;
using Xunit;

namespace BugTracker.Tests.MiveRa
{
    public class SortColumnTest
    {
        [Fact]
        public void SortColumnWritesOrderByTerm()
        {
            MetaData meta = new MetaData(1, "Title", "Title", EnumDataType.String, EnumListType.Bug, false);
            Assert.Equal("[title] ASC", new SortColumn(meta, true).ToString());
            Assert.Equal("[title] DESC", new SortColumn(meta, false).ToString());
        }
    }
}
