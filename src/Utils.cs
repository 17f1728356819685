using System;
using System.Diagnostics;
using System.Globalization;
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
        /// Opens the on-screen keyboard for a text box (a preference of the panel).
        /// </summary>
        public static void OpenVirtualKeyBoard()
        {
            try
            {
                Process.Start("osk.exe");
            }
            catch (Exception ex)
            {
                ExceptionOccured(ex);
            }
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
