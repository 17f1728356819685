/*
 * Checks two models that the colour and audio pages edit. A CColor clone, used as the backup for
 * Cancel, must not share its gamma values or its gamut-expansion or narrow-gamut objects with the
 * live copy. CAudio.Compare against a backup clone must report a change while the priority or the
 * audio-with-video value differs, and match again once both are restored.
 */
using ServiceLibrary;
using Xunit;

namespace GfxUIMetro.Tests
{
    public class DColorTests
    {
        [Fact]
        public void TheColourBackupForCancelKeepsItsValuesWhileTheLiveColourIsEdited()
        {
            // A wide panel: gamma, wide gamut and colour accuracy, no hue and saturation.
            CColor live = new CColor { bGammaSupport = true, device = new CDevice(0x40000) };
            live.Gamma.I32CurrentValues = new[] { 100, 100, 100 };
            live.gamutExpansion = new GamutExpansion { bSupported = true, bEnabled = true, GamutExpansionLevel = 5 };
            live.narrowGamut = new NarrowGamut { bSupported = true };
            // The backup is cloned before any edit, so each assert below fails if Clone copied
            // only references to the gamma array or to the gamut objects.
            CColor backup = (CColor)live.Clone();
            live.Gamma.I32CurrentValues[0] = 230;
            live.gamutExpansion.GamutExpansionLevel = 8;
            live.narrowGamut.bEnabled = true;
            Assert.Equal(new[] { 100, 100, 100 }, backup.Gamma.I32CurrentValues);
            Assert.Equal(5u, backup.gamutExpansion.GamutExpansionLevel);
            Assert.False(backup.narrowGamut.bEnabled);
            Assert.Equal(0x40000u, backup.device.U32DeviceID);
        }

        [Fact]
        public void AnAudioChangeIsPendingUntilItMatchesTheSettingsReadFromTheDriver()
        {
            CAudio audio = new CAudio { audioFeatures = new AudioFeatures { bAudioSupport = true, AudioConfig = 0x3000, AudioPriority = 0x1000, AudioWtVideo = 1 } };
            CAudio backup = (CAudio)audio.Clone();
            audio.audioFeatures.AudioPriority = 0x2000;
            Assert.False(audio.Compare(backup));
            audio.audioFeatures.AudioPriority = 0x1000;
            audio.audioFeatures.AudioWtVideo = 0;
            Assert.False(audio.Compare(backup));
            audio.audioFeatures.AudioWtVideo = 1;
            Assert.True(audio.Compare(backup));
        }
    }
}
