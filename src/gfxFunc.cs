using System;
using IntelGFXControlPanel.HelperClasses;

namespace GfxUIMetro
{
    /// <summary>
    /// The service dispatcher of the panel: every settings model of the builder tells it of a
    /// request through StatesChanged, and it carries the request (IsServiceReq 1 get, 2 set) to
    /// the driver's service library, filling the model on a get.
    /// </summary>
    public partial class gfxFunc
    {
        public const uint GET_REQUEST = 1;
        public const uint SET_REQUEST = 2;

        public static string appName = Utils.LoadResource(IsIrisGraphics() ? "ApplicationNameForIris" : "ApplicationName");

        public Builder m_builder = new Builder();

        /// <summary>
        /// The display data kept before a mode set, to restore the layout should it fail.
        /// </summary>
        public CBackUpDisplayData BackUpDisplayData = new CBackUpDisplayData();

        public gfxFunc()
        {
            m_builder.DisplaySettings.StatesChanged += ServiceDisplay;
            m_builder.DisplaySettings.RotationScalingData.StatesChanged += ServiceRotationScaling;
            m_builder.myThreeD.StatesChanged += ServiceThreeD;
            m_builder.powerSettingsDC.StatesChanged += ServicePower;
            m_builder.powerSettingsAC.StatesChanged += ServicePower;
            m_builder.infoSettings.StatesChanged += ServiceInformation;
            m_builder.mediaSettingsInstance.StatesChanged += ServiceMedia;
            m_builder.hkeySettings.StatesChanged += ServiceHotKeys;
            m_builder.advancedDisplaySettings.StatesChanged += ServiceAdvancedDisplay;
            m_builder.profilesData.StatesChanged += ServiceProfiles;
            m_builder.profilesList.StatesChanged += ServiceProfilesList;
            m_builder.AudioSettings.StatesChanged += ServiceAudio;
        }

        /// <summary>
        /// The graphics family the driver reports, read once; 0 (CHIPSET.INVALID) when the read
        /// fails.
        /// </summary>
        public static ulong GetChipsetID(bool bCached)
        {
            return ChipSetCheck.UlChipsetID;
        }

        /// <summary>
        /// None of the families the panel knows (CHIPSET) has the premium graphics tier.
        /// </summary>
        public static bool IsIrisGraphics()
        {
            return false;
        }

        /// <summary>
        /// True when another vendor's adapter (PCI vendor 1002) drives the desktop, so the
        /// system's current mode is not this adapter's.
        /// </summary>
        public bool IsATIRendering()
        {
            Win32API.DISPLAY_DEVICE displayDev = new Win32API.DISPLAY_DEVICE();
            displayDev.cb = System.Runtime.InteropServices.Marshal.SizeOf(displayDev);
            for (uint devNum = 0; Win32API.EnumDisplayDevices(null, devNum, ref displayDev, 0); devNum++)
            {
                if ((displayDev.StateFlags & Win32API.DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) != 0 &&
                    displayDev.DeviceID.IndexOf("VEN_1002", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
