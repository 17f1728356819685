/*
 * Holds one instance of each settings object used by the UI, each created when a Builder is
 * constructed; the fields are public and callers may replace them. Power settings are kept as two
 * separate CPower objects, one for DC and one for AC.
 */
using ServiceLibrary;

namespace GfxUIMetro
{
    public class Builder
    {
        /// <summary> Contains the latest settings, this is used to reset
        /// 2D Settings to default/MicroSoft driver
        /// </summary>
        public DisplaySettings DisplaySettings = new DisplaySettings();
        public ThreeDSettings myThreeD = new ThreeDSettings();
        /// <summary>
        /// Separate from powerSettingsAC, so a change to one power source's settings never appears
        /// in the other.
        /// </summary>
        public CPower powerSettingsDC = new CPower();
        public CPower powerSettingsAC = new CPower();
        public CInformation infoSettings = new CInformation();
        public CMediaSettings mediaSettingsInstance = new CMediaSettings();
        public HotKeySettings hkeySettings = new HotKeySettings();

        public CAdvancedDisplaySettings advancedDisplaySettings = new CAdvancedDisplaySettings();

       public CProfilesData profilesData = new CProfilesData();

       public CProfilesList profilesList = new CProfilesList();

       public GfxUIMetro.Options.Preferences preferences = new GfxUIMetro.Options.Preferences();

       public CAudio AudioSettings = new CAudio();

    }
}
