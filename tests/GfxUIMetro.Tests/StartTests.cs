/*
 * Checks that LoadResource gives a key's text, or empty text for an absent key, and that
 * GetChipsetID returns the family the adapter reports.
 */
using Xunit;

namespace GfxUIMetro.Tests
{
    public class StartTests
    {
        [Fact]
        public void StringTableGivesTheTextOfAKeyAndEmptyForAnAbsentOne()
        {
            Assert.Equal("Options", Utils.LoadResource("MainWindowTools"));
            Assert.Equal(string.Empty, Utils.LoadResource("MainWindowToolsHelpSupport"));
        }

        [Fact]
        public void ChipsetIdIsTheFamilyTheDriverReports()
        {
            Assert.Equal((ulong)CHIPSET.CHERRYTRAIL, gfxFunc.GetChipsetID(true));
        }
    }
}
