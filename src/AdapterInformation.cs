/*
 * Enumerates the system's display devices when constructed and fills per-adapter string arrays for
 * each adapter whose device ID has vendor field 8086. Each match takes the next of three slots,
 * indexed by a running count minus one. That slot receives the vendor, device and revision codes
 * parsed from the ID, the device's display string, a driver version and the current resolution.
 * The resolution comes from EnumDisplaySettings or, when that fails and the main window's graphics
 * helper reports ATI rendering, from a CDisplayConfig query. The main window must exist before
 * construction.
 */
using System;
using System.Windows;
using IntelGFXControlPanel.HelperClasses;
using GfxUIMetro.HelperClasses;
using System.Runtime.InteropServices;
using ServiceLibrary;

namespace GfxUIMetro
{
    public class AdapterInformation
    {
        /// <summary>
        /// Main application window, taken from Application.Current in the constructor; its
        /// m_gfxFunc supplies the ATI rendering check.
        /// </summary>
        public MainWindow wndParent;
        /// <summary>
        /// Supporting upto three adapters
        /// </summary>
        public String[] strVendorID;
        /// <summary>
        /// Four-character code that follows "DEV_" in the device ID.
        /// </summary>
        public String[] strDeviceID;
        /// <summary>
        /// Two-character code that follows "REV_" in the device ID.
        /// </summary>
        public String[] strHWRevisionID;
        public String[] strAdapterName;
        /// <summary>
        /// Current resolution as width and height with "by" between them, each side padded with
        /// Constants.SPACE.
        /// </summary>
        public String[] strCurrentGraphicsMode;
        public String[] strDriverFiles;
        public String[] strCurrentDriverVersion;

        /// <summary>
        /// Count of matching adapters found so far; the current adapter's slot is this value minus
        /// one, so the first match writes index 0.
        /// </summary>
        private int NumIntelAdapters;

        /// <summary>
        /// Constructor for the AdapterInformation class
        /// </summary>
        public AdapterInformation()
        {
            //Initialize strings
            strVendorID = new String[3];
            strDeviceID = new String[3];
            strHWRevisionID = new String[3];
            strAdapterName = new String[3];
            strCurrentGraphicsMode = new String[3];
            strDriverFiles = new String[3];
            strCurrentDriverVersion = new String[3];

            wndParent = (MainWindow)Application.Current.MainWindow;
            //Enum through display devices
            Win32API.DISPLAY_DEVICE displayDev = new Win32API.DISPLAY_DEVICE();
            // The Win32 API requires cb to hold the structure size before the call.
            displayDev.cb = Marshal.SizeOf(displayDev);

            // devNum increases until EnumDisplayDevices returns false, and the same displayDev
            // structure is refilled for each device.
            for (uint devNum = 0; Win32API.EnumDisplayDevices(null, devNum, ref displayDev, 0); devNum++)
            {
                //Found adapter, get the Device ID
                String deviceID = displayDev.DeviceID;

                String vendorID = null;
                int locOfNeedle = 0;
                // Example: for the ID PCI\VEN_8086&DEV_1234&REV_05, "VEN_" is at index 4, so the
                // vendor is the four characters from index 8, "8086"; the later lookups give
                // "1234" and "05".
                locOfNeedle = deviceID.IndexOf("VEN_");
                if ((locOfNeedle + 7) <= deviceID.Length)
                {
                    vendorID = deviceID.Substring(locOfNeedle + 4, 4);
                    if (vendorID.Equals("8086"))
                    {
                        // The count is raised before any field is filled, so every write in this
                        // iteration goes to the new slot.
                        NumIntelAdapters++;
                        //found matching adapter.. Now filling the UI element
                        if (locOfNeedle != -1)
                        {

                            try
                            {
                                this.strVendorID[(NumIntelAdapters - 1)] = deviceID.Substring(locOfNeedle + 4, 4);  
                            }
                            catch (Exception)
                            {
                                // If the vendor substring throws, the remaining fields of this
                                // device are skipped and the loop moves to the next device.
                                continue;
                            }
                        }

                        //find DEV_ part of device ID.
                        locOfNeedle = deviceID.IndexOf("DEV_");
                        if (locOfNeedle != -1)
                        {
                            this.strDeviceID[(NumIntelAdapters - 1)] = deviceID.Substring(locOfNeedle + 4, 4);
                        }

                        locOfNeedle = deviceID.IndexOf("REV_");
                        if (locOfNeedle != -1)
                        {
                            this.strHWRevisionID[(NumIntelAdapters - 1)] = deviceID.Substring(locOfNeedle + 4, 2);
                        }


                        this.strAdapterName[(NumIntelAdapters - 1)] = displayDev.DeviceString;

                        //update the driver version info
                        String driverVersion = Utils.GetFileVersion();
                        // GetFileVersion takes no adapter argument, so each matched slot gets the
                        // string it returns; an empty result stores the localized
                        // "adapterNotAvailable" text.
                        if (!driverVersion.Equals(String.Empty))
                        {
                            this.strCurrentDriverVersion[(NumIntelAdapters - 1)] = driverVersion;
                        }
                        else
                        {
                            this.strCurrentDriverVersion[(NumIntelAdapters - 1)] = MainWindow.resmgr.GetString("adapterNotAvailable");
                        }

                        //Getting Current Graphics Mode info
                        Win32API.DEVMODE displayDevMode = new Win32API.DEVMODE();
                        // dmSize must hold the structure size before EnumDisplaySettings is
                        // called.
                        displayDevMode.dmSize = (short)Marshal.SizeOf(displayDevMode);
                        String deviceName = displayDev.DeviceName;

                        // ENUM_CURRENT_SETTINGS asks for the mode in use; for example, a width of
                        // 1920 and a height of 1080 produce 1920, Constants.SPACE, "by",
                        // Constants.SPACE and 1080.
                        if (Win32API.EnumDisplaySettings(deviceName, (Win32API.ENUM_CURRENT_SETTINGS), ref displayDevMode))
                        {
                            this.strCurrentGraphicsMode[(NumIntelAdapters - 1)] =
                                                                displayDevMode.dmPelsWidth
                                                                + Constants.SPACE
                                                                + "by"
                                                                + Constants.SPACE
                                                                + displayDevMode.dmPelsHeight;
                        }
                        else if (wndParent.m_gfxFunc.IsATIRendering())
                        {
                            CDisplayConfig DispConfig = new CDisplayConfig();
                            CDisplayConfig.CSystemConfig AdaptorConfig = new CDisplayConfig.CSystemConfig();
                            // Fills AdaptorConfig; the mode string is written only when this
                            // returns true.
                            bool DriverRet = DispConfig.GetConfiguration(ref AdaptorConfig);

                            if (DriverRet == true)
                            {
                                // The DispCfg entry is chosen with the same slot index as the
                                // adapter arrays, and its horizontal and vertical resolutions are
                                // joined the same way.
                                this.strCurrentGraphicsMode[(NumIntelAdapters - 1)] =
                                                                AdaptorConfig.DispCfg[(NumIntelAdapters - 1)].Resolution.U16HzRes
                                                                + Constants.SPACE
                                                                + "by"
                                                                + Constants.SPACE
                                                                + AdaptorConfig.DispCfg[(NumIntelAdapters - 1)].Resolution.U16VtRes;
                            }
                        }
                    }
                }
            }
        }
    }
}
