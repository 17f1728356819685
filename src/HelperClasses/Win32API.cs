/*
 * Declares the structures and functions needed to walk the display adapters and read each one's
 * active mode. Each struct uses sequential layout and Unicode strings to match the W entry points
 * it is passed to. A caller lists adapters with EnumDisplayDevices, then passes each DeviceName to
 * EnumDisplaySettings with ENUM_CURRENT_SETTINGS.
 */
using System.Runtime.InteropServices;

namespace IntelGFXControlPanel.HelperClasses
{
    /// <summary>
    /// The user32 calls that list the display adapters and read their current mode.
    /// </summary>
    public static class Win32API
    {
        /// <summary>
        /// Passed as modeNum to EnumDisplaySettings, it reads the mode in use instead of one from
        /// the adapter's list of supported modes.
        /// </summary>
        public const int ENUM_CURRENT_SETTINGS = -1;
        /// <summary>
        /// A bit in DISPLAY_DEVICE.StateFlags; when it is set, the adapter is part of the desktop.
        /// </summary>
        public const int DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 0x1;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DISPLAY_DEVICE
        {
            /// <summary>
            /// Must hold the marshalled size of this struct before the call, for example
            /// Marshal.SizeOf(typeof(DISPLAY_DEVICE)).
            /// </summary>
            public int cb;
            /// <summary>
            /// The device name, such as one starting with \\.\, is the value to pass as deviceName
            /// to EnumDisplaySettings.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceString;
            public int StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string DeviceKey;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            /// <summary>
            /// Must be set to the marshalled size of DEVMODE before EnumDisplaySettings is called.
            /// </summary>
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            /// <summary>
            /// These four fields take the display variant of the native union; the position is the
            /// display's top-left corner in desktop coordinates.
            /// </summary>
            public int dmPositionX;
            public int dmPositionY;
            public int dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            /// <summary>
            /// Width and height in pixels of the mode that was read.
            /// </summary>
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        /// <summary>
        /// A null lpDevice lists adapters; iDevNum counts up from 0 until the call returns false.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "EnumDisplayDevicesW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "EnumDisplaySettingsW")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);
    }

    /// <summary>
    /// Holds shared string constants.
    /// </summary>
    public static class Constants
    {
        public const string SPACE = " ";
    }
}
