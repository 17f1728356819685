using System;
using System.Diagnostics;
using System.Resources;

namespace GfxUIMetro
{
    /// <summary>
    /// Shared helpers of the panel: the string table and the conversions the pages use.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The panel's one string table (Resources/Strings.resx).
        /// </summary>
        public static readonly ResourceManager resmgr = new ResourceManager("GfxUIMetro.Resources.Strings", typeof(Utils).Assembly);

        /// <summary>
        /// Returns the text of the key, or an empty string for an absent key; an empty string
        /// hides the tile or control that asks for it.
        /// </summary>
        public static string LoadResource(string key)
        {
            return resmgr.GetString(key) ?? string.Empty;
        }

        /// <summary>
        /// How many displays the panel sets up at once.
        /// </summary>
        public const int NUMDISPLAYS = 3;

        /// <summary>
        /// Shows the message of an exception that a page caught, when bShowExceptoin is set.
        /// </summary>
        public static bool bShowExceptoin = Debugger.IsAttached;

        public enum OS_INFO
        {
            OSMINORVERSION_XP = 1
        }

        /// <summary>
        /// The kind of connection a digital display uses.
        /// </summary>
        public enum DFP_TYPES
        {
            DFP_TYPE_DVI,
            DFP_TYPE_HDMI,
            DFP_TYPE_USB
        }

        /// <summary>
        /// The version of the driver's service library, or an empty string when it can't be read.
        /// </summary>
        public static string GetFileVersion()
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(typeof(ServiceLibrary.Settings).Assembly.Location).FileVersion ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static void ExceptionOccured(Exception ex)
        {
            Trace.WriteLine(ex);
        }

        /// <summary>
        /// The name of a display from its device bit: the driver numbers six devices of each kind,
        /// CRT from bit 0, TV from bit 6, digital from bit 12 and built-in from bit 18.
        /// </summary>
        public static string GetDeviceDisplayStrings(uint deviceId)
        {
            string[] kinds = { "Monitor", "Television", "Digital Display", "Built-in Display" };
            for (int bit = 0; bit < 24; bit++)
            {
                if ((deviceId & (1u << bit)) != 0)
                {
                    int index = bit % 6;
                    return kinds[bit / 6] + (index > 0 ? " " + (index + 1) : string.Empty);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Opens the on-screen keyboard (for a profile name typed on a touch screen).
        /// </summary>
        public static void OpenVirtualKeyBoard()
        {
            Process.Start("osk.exe");
        }

        /// <summary>
        /// Who sets the video input range: the application (0) or the driver (1).
        /// </summary>
        public enum INPUT_RANGE_APP_DRIVER_SETTINGS
        {
            ApplicationSettings,
            DriverSettings
        }

        /// <summary>
        /// True when two media sliders hold the same value, range, step and default.
        /// </summary>
        public static bool AreEqual(ServiceLibrary.SrvMediaData.SliderData first, ServiceLibrary.SrvMediaData.SliderData second)
        {
            return first.fValue == second.fValue && first.fMin == second.fMin && first.fMax == second.fMax
                && first.fStep == second.fStep && first.fDefault == second.fDefault;
        }
    }
}
