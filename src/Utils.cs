using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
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
            OSMINORVERSION_XP = 1,
            OSMAJORVERSION_XP = 5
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
        /// Display device bits as the report names them: CRT from bit 0, TV from bit 6, digital
        /// from bit 12, built-in from bit 18. HDMI, TMDS, DVO and wireless (USB) displays sit on
        /// digital bits; their DFP type tells them apart.
        /// </summary>
        public enum DISPLAY_DEVICES
        {
            CRT_1 = 0x1, CRT_2 = 0x2, CRT_3 = 0x4, CRT_4 = 0x8,
            CV_1 = 0x40, CV_2 = 0x80, CV_3 = 0x100, CV_4 = 0x200,
            DFP_1 = 0x1000, DFP_2 = 0x2000, DFP_3 = 0x4000, DFP_4 = 0x8000,
            HDMI_1 = DFP_1, HDMI_2 = DFP_2, HDMI_3 = DFP_3, HDMI_4 = DFP_4,
            TMDS = 0x10000, DIIGA = 0x20000, DVO = TMDS, USB = DIIGA,
            LFP_1 = 0x40000, LFP_2 = 0x80000, LFP_3 = 0x100000, LFP_4 = 0x200000
        }

        /// <summary>
        /// Which fields of an SDVO encoder are valid; each encoder has its own flag word.
        /// </summary>
        public enum DISPLAY_DEVICE_FLAGS : uint
        {
            eENCODER1_VENDOR_VALID = 0x1, eENCODER1_DEVICE_VALID = 0x2, eENCODER1_REVISION_VALID = 0x4, eENCODER1_VERSION_MAJOR_VALID = 0x8,
            eENCODER1_VERSION_MINOR_VALID = 0x10, eENCODER1_FIRMWARE_VALID = 0x20, eENCODER1_SIGNATURE_VALID = 0x40,
            eENCODER2_VENDOR_VALID = eENCODER1_VENDOR_VALID, eENCODER2_DEVICE_VALID = eENCODER1_DEVICE_VALID, eENCODER2_REVISION_VALID = eENCODER1_REVISION_VALID,
            eENCODER2_VERSION_MAJOR_VALID = eENCODER1_VERSION_MAJOR_VALID, eENCODER2_VERSION_MINOR_VALID = eENCODER1_VERSION_MINOR_VALID,
            eENCODER2_FIRMWARE_VALID = eENCODER1_FIRMWARE_VALID, eENCODER2_SIGNATURE_VALID = eENCODER1_SIGNATURE_VALID
        }

        public enum ENCODER_VENDOR_ID : uint
        {
            CHRONTEL_CH7307 = 1,
            CONEXANT_CX25871 = 2,
            SILICONIMAGE_SI1164 = 3
        }

        /// <summary>
        /// The bytes of an SDVO firmware revision: expansion pack, major, minor, hot fix.
        /// </summary>
        public enum SDVO_REVCODE_BITFIELD : uint
        {
            SDVO_REVISION_CODE_EXPANSION = 0xFF000000,
            SDVO_REVISION_CODE_MAJOR_FW_REV = 0x00FF0000,
            SDVO_REVISION_CODE_MINOR_FW_REV = 0x0000FF00,
            SDVO_REVISION_CODE_HOTFIX = 0x000000FF
        }

        /// <summary>
        /// Starts the system's on-screen keyboard, where the system has one.
        /// </summary>
        public static void OpenVirtualKeyBoard()
        {
            string osk = Path.Combine(Environment.SystemDirectory, "osk.exe");
            if (File.Exists(osk))
            {
                Process.Start(osk);
            }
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

        #region Display

        /// <summary>
        /// A driver value (one bit of a capability mask) with the text the pages show for it; a
        /// value whose text is empty is left out of the pages' lists.
        /// </summary>
        public class CIntStringPair
        {
            public readonly uint u32Value;
            private readonly string key;

            public CIntStringPair(uint value, string key)
            {
                u32Value = value;
                this.key = key;
            }

            /// <summary>
            /// True when the value's bit is among the given capability bits.
            /// </summary>
            public bool IsSupported(uint caps)
            {
                return (caps & u32Value) != 0;
            }

            public override string ToString()
            {
                return LoadResource(key);
            }
        }

        /// <summary>
        /// Scaling options: 1 centre, 2 full screen, 4 keep aspect ratio, 8 custom.
        /// </summary>
        public static readonly CIntStringPair[] ScalingStrings = { new CIntStringPair(1, "ScalingCenter"), new CIntStringPair(2, "ScalingFull"), new CIntStringPair(4, "ScalingAspect"), new CIntStringPair(8, "ScalingCustom") };

        /// <summary>
        /// Rotations by angle: 8 = 0, 1 = 90, 2 = 180, 4 = 270 degrees.
        /// </summary>
        public static readonly CIntStringPair[] RotationStrings = { new CIntStringPair(8, "Rotation0"), new CIntStringPair(1, "Rotation90"), new CIntStringPair(2, "Rotation180"), new CIntStringPair(4, "Rotation270") };

        /// <summary>
        /// Operating modes (eViewType); twin has no text, so no page offers it.
        /// </summary>
        private static readonly CIntStringPair[] OpModeStrings = { new CIntStringPair(1, "OpModeSingle"), new CIntStringPair(4, "OpModeClone"), new CIntStringPair(8, "OpModeExtended"), new CIntStringPair(16, "OpModeCollage") };

        public static ushort GetScalingValue(string text)
        {
            return (ushort)GetValue(ScalingStrings, text);
        }

        public static ushort GetRotationValue(string text)
        {
            return (ushort)GetValue(RotationStrings, text);
        }

        public static string GetRotationString(ushort rotation)
        {
            return GetText(RotationStrings, rotation);
        }

        public static int GetOpModeValue(string text)
        {
            return (int)GetValue(OpModeStrings, text);
        }

        public static string GetOpModeDisplayString(uint opMode)
        {
            return GetText(OpModeStrings, opMode);
        }

        /// <summary>
        /// The text of a colour depth in bits per pixel.
        /// </summary>
        public static string GetColorDepthString(ushort bitsPerPixel)
        {
            return string.Format(CultureInfo.CurrentCulture, LoadResource("ColorDepthFormat"), bitsPerPixel);
        }

        /// <summary>
        /// The value shown by the text; 0 for an empty or unknown text.
        /// </summary>
        private static uint GetValue(CIntStringPair[] table, string text)
        {
            CIntStringPair pair = Array.Find(table, p => !string.IsNullOrEmpty(text) && p.ToString() == text);
            return pair == null ? 0 : pair.u32Value;
        }

        private static string GetText(CIntStringPair[] table, uint value)
        {
            CIntStringPair pair = Array.Find(table, p => p.u32Value == value);
            return pair == null ? string.Empty : pair.ToString();
        }

        #endregion
    }
}
