using GfxUIMetro.Options;
using Xunit;

namespace GfxUIMetro.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void ReportDeviceBitsNameTheDisplaysAsTheInformationComboDoes()
        {
            Assert.Equal("Monitor 2", Utils.GetDeviceDisplayStrings((uint)Utils.DISPLAY_DEVICES.CRT_2));
            Assert.Equal("Television", Utils.GetDeviceDisplayStrings((uint)Utils.DISPLAY_DEVICES.CV_1));
            Assert.Equal("Digital Display 2", Utils.GetDeviceDisplayStrings((uint)Utils.DISPLAY_DEVICES.DFP_2));
            Assert.Equal("Built-in Display 4", Utils.GetDeviceDisplayStrings((uint)Utils.DISPLAY_DEVICES.LFP_4));
        }

        [Fact]
        public void SdvoFirmwareRevisionSplitsIntoItsFourBytesAsTheReportShiftsThem()
        {
            uint rev = 0x01020304;
            Assert.Equal(1u, (rev & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_EXPANSION) >> 24);
            Assert.Equal(2u, (rev & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_MAJOR_FW_REV) >> 16);
            Assert.Equal(3u, (rev & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_MINOR_FW_REV) >> 8);
            Assert.Equal(4u, rev & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_HOTFIX);
        }

        [Fact]
        public void AppliedPreferencesAreReadBackOnTheNextStart()
        {
            Preferences saved = new Preferences();
            try
            {
                new Preferences { bShowVirtualKeyBorad = !saved.bShowVirtualKeyBorad, bEnableProfilesWarningMsgs = !saved.bEnableProfilesWarningMsgs }.Save();
                Preferences next = new Preferences();
                Assert.Equal(!saved.bShowVirtualKeyBorad, next.bShowVirtualKeyBorad);
                Assert.Equal(!saved.bEnableProfilesWarningMsgs, next.bEnableProfilesWarningMsgs);
            }
            finally
            {
                saved.Save();
            }
        }
    }
}
