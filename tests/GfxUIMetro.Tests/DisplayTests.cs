/*
 * Checks the Utils lookup tables of the Display page, and that two instance setters accept a value
 * when no listener is attached. A scaling option is offered when IsSupported matches it against
 * the panel's bit mask, and GetScalingValue turns its text back into the value. Null, empty or
 * unknown text gives 0.
 */
using System.Linq;
using Xunit;

namespace GfxUIMetro.Tests
{
    public class DisplayTests
    {
        [Fact]
        public void ScalingOffersTheSupportedOptionsAndMapsEachBackToItsValue()
        {
            // The panel of the stand-in offers centre, full screen and aspect ratio (0x7), not custom.
            Utils.CIntStringPair[] offered = Utils.ScalingStrings.Where(s => s.ToString() != string.Empty && s.IsSupported(0x7)).ToArray();
            // 0x7 has bits 1, 2 and 4 set, so those three options pass and the option of value 8
            // does not.
            Assert.Equal(new ushort[] { 1, 2, 4 }, offered.Select(s => Utils.GetScalingValue(s.ToString())).ToArray());
            Assert.False(Utils.ScalingStrings.Single(s => s.u32Value == 8).IsSupported(0x7));
        }

        [Fact]
        public void AnUnknownOrMissingChoiceHasNoValue()
        {
            Assert.Equal(0, Utils.GetRotationValue(null));
            Assert.Equal(0, Utils.GetScalingValue(string.Empty));
            Assert.Equal(0, Utils.GetOpModeValue("Twin"));
        }

        [Fact]
        public void AnAudioOrProfileListRequestWithNoListenerIsStoredWithoutThrowing()
        {
            CAudio audio = new CAudio();
            CProfilesList profiles = new CProfilesList();
            Assert.Null(Record.Exception(() => audio.GfxUIAudioInstance = audio));
            Assert.Null(Record.Exception(() => profiles.ProfilesListInstance = profiles));
        }
    }
}
