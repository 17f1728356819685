using Xunit;

namespace GfxUIMetro.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void ADisplayIsNamedByTheKindAndNumberOfItsDeviceBit()
        {
            Assert.Equal("Built-in Display", new CCustomModeDevice((uint)Utils.DISPLAY_DEVICES.LFP_1).ToString());
            Assert.Equal("Digital Display 2", new CCustomModeDevice((uint)Utils.DISPLAY_DEVICES.DFP_2).ToString());
        }
    }
}
