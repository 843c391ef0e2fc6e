using IXInterface.CPComms;
using Xunit;

namespace Tests.IXInterface
{
    public class FieldDataXTests
    {
        [Fact]
        public void FieldIdPacksGroupIndexSubgroupSubindexFromLowByteUp()
        {
            // The same field the IX12 service addresses by its literal id 0x001200D1.
            Assert.Equal(0x001200D1u, new FieldDataX { GroupId = 0xD1, SubGroupId = 0x12 }.FieldId);

            IFieldData chunk = new FieldDataX { GroupId = 0x99, GroupIndex = 0x02, SubGroupId = 0x05, SubGroupIndex = 0x07 };
            Assert.Equal(0x07050299u, chunk.FieldId);

            // Chunked transfers move SubGroupIndex in place; the id follows.
            chunk.SubGroupIndex = 0xFE;
            Assert.Equal(0xFE050299u, chunk.FieldId);
        }
    }
}
