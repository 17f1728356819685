using System;
using ServiceLibrary;

namespace GfxUIMetro.Display
{
    /// <summary>
    /// The display part of a profile: the system configuration and the colour of each display.
    /// </summary>
    public class CProfilesDisplaySettings
    {
        public UInt32 uiVersion;
        public UInt32 uiProfilePreference;

        public bool bIsValueChanged;

        public CDisplayConfig.CSystemConfig sysConfig = new CDisplayConfig.CSystemConfig();
        public CColor[] colorData = { new CColor(), new CColor(), new CColor() };

    }
}
