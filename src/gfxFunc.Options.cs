/*
 * Fills the information report and the hotkey settings from the driver, the registry and this
 * machine, each reached through a request object whose IsServiceReq says get or set.
 * ServiceInformation answers only a get: adapter identity and current mode, then system facts,
 * then one CDisplayInformation per set device bit, each filled by ReadEdid. ReadEdid joins the
 * EDID parts into one byte array so the standard base-block offsets apply, and it uses EdidText to
 * find the name and serial descriptors. ServiceHotKeys reads or writes the hotkey flag and key
 * combinations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using ServiceLibrary;

namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        /// <summary>The established timings of an EDID, bit 0 of byte 35 first.</summary>
        private static readonly string[] EstablishedModes = { "800x600@60", "800x600@56", "640x480@75", "640x480@72", "640x480@67", "640x480@60", "720x400@88", "720x400@70",
            "1280x1024@75", "1024x768@75", "1024x768@70", "1024x768@60", "1024x768@87", "832x624@75", "800x600@75", "800x600@72" };

        /// <summary>
        /// Indexed by the low four bits of EDID byte 20 on a digital display; any value past the
        /// end shows as not available.
        /// </summary>
        private static readonly string[] DigitalInterfaces = { "Not Defined", "DVI", "HDMI-a", "HDMI-b", "MDDI", "DisplayPort" };

        /// <summary>
        /// A get fills the information model: the adapter, its encoders and displays from the
        /// driver; the operating system, memory and processor from this machine.
        /// </summary>
        private void ServiceInformation(object aService)
        {
            CInformation info = (CInformation)aService;
            if (info.IsServiceReq != GET_REQUEST)
            {
                return;
            }

            AdapterIdentity id = new AdapterIdentity();
            info.Settings.GetAdapterInformation(ref id);
            CDisplayConfig.CTopology topology = new CDisplayConfig.CTopology();
            info.dispInfo.GetConfiguration(ref topology);
            // The current mode is taken from the first path of the topology.
            CDisplayConfig.CMode mode = topology.PathInfo[0].currentMode;
            info.AdapterInfo = new AdapterInformation();
            info.AdapterInfo.strAdapterName[0] = info.stradapterName = id.Name;
            info.AdapterInfo.strVendorID[0] = id.VendorID;
            info.AdapterInfo.strDeviceID[0] = id.DeviceID;
            info.AdapterInfo.strHWRevisionID[0] = id.RevisionID;
            info.AdapterInfo.strCurrentDriverVersion[0] = Utils.GetFileVersion();
            info.AdapterInfo.strCurrentGraphicsMode[0] = mode.U16HzRes + " by " + mode.U16VtRes;
            info.strReportTitle = appName + " Detailed Report";
            info.strOEMDriverVersion = id.OEMVersion ?? Utils.LoadResource("NotAvailable");
            info.strVBIOSVersion = id.VBIOSVersion;
            info.bGOP_VBIOS = id.bGOP;
            info.strDirectXVersion = id.DirectXVersion;
            info.strDirectXSupportedVersion = id.DirectXSupportedVersion;
            info.strComputeShaderVersion = id.ShaderVersion;
            info.strOGLVersion = id.OpenGLVersion;
            info.strOCLVersion = id.OpenCLVersion;
            SDVO_ENCODER_DATA encoder = new SDVO_ENCODER_DATA();
            // Encoder stays null when the driver gives no SDVO encoder data.
            info.Encoder = info.Settings.GetSDVOEncoderData(ref encoder) ? encoder : null;

            info.strOSVersion = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
            info.strDefaultOSLanguage = CultureInfo.InstalledUICulture.DisplayName;
            // Bytes to whole mebibytes with integer division, e.g. 8589934592 gives 8192 MB.
            info.strPhysicalMemory = new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory / (1024 * 1024) + " MB";
            const string cpu = @"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\CentralProcessor\0";
            // Falls back to the PROCESSOR_IDENTIFIER variable when the registry value is absent.
            info.strProcessorType = Convert.ToString(Registry.GetValue(cpu, "ProcessorNameString", Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"))).Trim();
            info.strProcessorSpeed = Registry.GetValue(cpu, "~MHz", null) + " MHz";

            CDevice devices = new CDevice();
            info.dispInfo.GetAvailableDevices(ref devices);
            info.nDisplays = 0;
            // The same 24-bit layout GetDeviceDisplayStrings decodes; each set bit becomes one
            // display at the next free index.
            for (int bit = 0; bit < 24; bit++)
            {
                uint device = 1u << bit;
                if ((devices.U32DeviceID & device) == 0)
                {
                    continue;
                }

                CDisplayConfig.CDeviceInfo deviceInfo = new CDisplayConfig.CDeviceInfo();
                deviceInfo.DisplayDev.U32DeviceID = device;
                info.dispInfo.GetDisplayDeviceInfo(ref deviceInfo);
                // A display is active when it is the target of one of the first U32NumOfPaths
                // paths.
                CDisplayInformation display = new CDisplayInformation
                {
                    i32Device = (int)device,
                    bActive = topology.PathInfo.Take((int)topology.U32NumOfPaths).Any(p => p.TargetDevice.U32DeviceID == device),
                    eDFPDevType = deviceInfo.bIsHDMIDevice ? Utils.DFP_TYPES.DFP_TYPE_HDMI : Utils.DFP_TYPES.DFP_TYPE_DVI,
                    strDisplayType = Utils.GetDeviceDisplayStrings(device),
                };
                ReadEdid(info.EdidInfo, display);
                // The same object goes into both DisplayInfo and ReportInfo at the same index.
                info.DisplayInfo[info.nDisplays] = info.ReportInfo[info.nDisplays] = display;
                info.nDisplays++;
            }
        }

        /// <summary>
        /// Fills a display's details from the base block of its EDID; the modes are its
        /// established, standard and first detailed timings.
        /// </summary>
        private static void ReadEdid(CEdidInfo edidInfo, CDisplayInformation display)
        {
            string yes = Utils.LoadResource("Yes"), no = Utils.LoadResource("No"), notAvailable = Utils.LoadResource("NotAvailable");
            CEDID.CEDID_V1_Block block = new CEDID.CEDID_V1_Block();
            block.DsiplayDev.U32DeviceID = (uint)display.i32Device;
            display.strIsDDC2Supported = edidInfo.GetEDIDBlock(ref block) ? yes : no;
            CEDID.CEDID_V1 b = block.EdidBlock;
            // Joined into one array so that e[n] is byte n of the EDID base block.
            byte[] e = new[] { b.byEDID_Header, b.byEDID_ProductInfo, b.byEDID_EDIDVersion, b.byEDID_BasicParams, b.byEDID_ColorChars,
                b.byEDID_EstablishedRates, b.byEDID_StandardRates, b.byEDID_DetailedRates }.SelectMany(part => part).ToArray();

            // The four-byte serial at offset 12, little-endian; a zero serial shows as not
            // available unless a 0xFF descriptor holds text.
            uint serial = BitConverter.ToUInt32(e, 12);
            display.strDisplayName = EdidText(e, 0xFC) ?? display.strDisplayType;
            display.strSerialNumber = EdidText(e, 0xFF) ?? (serial != 0 ? serial.ToString(CultureInfo.InvariantCulture) : notAvailable);
            display.strDeviceType = (e[20] & 0x80) != 0 ? "Digital" : "Analog";
            // Bit 7 of byte 20 marks a digital input, and its low nibble selects the interface
            // name.
            display.strConnectorInfo = (e[20] & 0x80) != 0 && (e[20] & 0xF) < DigitalInterfaces.Length ? DigitalInterfaces[e[20] & 0xF] : notAvailable;
            // EDID stores gamma as 100 × (gamma − 1), so a stored 120 shows as 2.20.
            display.strGamma = ((e[23] + 100) / 100.0).ToString("0.00", CultureInfo.InvariantCulture);
            display.strHorSize = e[21] + " cm";
            display.strVerSize = e[22] + " cm";
            display.strIsDPMSStandbySupported = (e[24] & 0x80) != 0 ? yes : no;
            display.strIsDPMSSuspendSupported = (e[24] & 0x40) != 0 ? yes : no;
            display.strIsActiveOffModeSupported = (e[24] & 0x20) != 0 ? yes : no;

            // Entry i tests bit i % 8 of byte 35 + i / 8; for example, entry 9 is bit 1 of byte
            // 36.
            List<string> modes = EstablishedModes.Where((m, bit) => (e[35 + bit / 8] & (1 << (bit % 8))) != 0).ToList();
            int[] aspect = { 10, 16, 3, 4, 4, 5, 9, 16 };
            // Eight two-byte standard timings; 01 01 marks an unused slot.
            for (int at = 38; at < 54; at += 2)
            {
                if (e[at] != 1 || e[at + 1] != 1)
                {
                    // Width is (byte + 31) × 8, and the top two bits of the next byte choose the
                    // ratio. For example, 0x81 with ratio 0 gives 1280 × 10/16 = 800, while ratio
                    // 3 would give 1280 × 9/16 = 720. The low six bits plus 60 give the refresh
                    // rate.
                    int width = (e[at] + 31) * 8, ratio = e[at + 1] >> 6;
                    modes.Add(width + "x" + (width * aspect[2 * ratio] / aspect[2 * ratio + 1]) + "@" + ((e[at + 1] & 0x3F) + 60));
                }
            }

            // The first detailed timing stores its pixel clock in 10 kHz units; zero means the
            // slot holds a descriptor rather than a timing.
            int clock = BitConverter.ToUInt16(e, 54) * 10000;
            // Each size is 12 bits: a low byte plus a high nibble from byte 58 or 61.
            int hActive = e[56] | (e[58] >> 4) << 8, hBlank = e[57] | (e[58] & 0xF) << 8, vActive = e[59] | (e[61] >> 4) << 8, vBlank = e[60] | (e[61] & 0xF) << 8;
            if (clock != 0)
            {
                // Refresh rate is the clock over the total pixels per frame: for example,
                // 148500000 / (2200 × 1125) rounds to 60.
                modes.Add(hActive + "x" + vActive + "@" + Math.Round((double)clock / ((hActive + hBlank) * (vActive + vBlank))));
            }

            // Duplicate strings are dropped first. Each mode is then parsed into width, height and
            // rate and sorted largest first on each in turn.
            display.strDisplayModes = string.Join("\n", modes.Distinct().Select(m => m.Split('x', '@').Select(int.Parse).ToArray())
                .OrderByDescending(m => m[0]).ThenByDescending(m => m[1]).ThenByDescending(m => m[2]).Select(m => m[0] + " x " + m[1] + " @ " + m[2] + " Hz"));
        }

        /// <summary>
        /// The text of the EDID's display descriptor with the tag (0xFC name, 0xFF serial), or null.
        /// </summary>
        private static string EdidText(byte[] e, byte tag)
        {
            // The four 18-byte descriptors start at 54, 72, 90 and 108; a zero pixel clock in the
            // first two bytes marks a text or data descriptor whose tag is byte 3.
            for (int at = 54; at < 126; at += 18)
            {
                if (e[at] == 0 && e[at + 1] == 0 && e[at + 3] == tag)
                {
                    // The 13 text bytes end at the first newline and are trimmed of padding.
                    return Encoding.ASCII.GetString(e, at + 5, 13).Split('\n')[0].Trim();
                }
            }

            return null;
        }

        /// <summary>
        /// A get reads whether hotkeys are on (registry) and each hotkey's key combination (the
        /// driver's, else its default); a set writes the flag and the changed combinations.
        /// </summary>
        private void ServiceHotKeys(object aService)
        {
            HotKeySettings settings = (HotKeySettings)aService;
            if (settings.IsServiceReq == GET_REQUEST)
            {
                settings.GetHotKeyStatusFromRegistry();
                for (uint i = 0; i < settings.HotKeys.Length; i++)
                {
                    HotKeySettings.HotKeyCollection hotkey = settings.HotKeys[i];
                    string keys;
                    hotkey.StringID = settings.HotKeyStringName(i);
                    hotkey.DefaultActionID = settings.HotKeyActionID(i);
                    hotkey.ActionID = settings.MapToCustomizationSupportedStrings(hotkey.StringID);
                    // The driver's combination is used only when the hotkey maps to an action ID
                    // and the driver returns keys for it; otherwise the default stays.
                    hotkey.CurrentActionID = hotkey.ActionID != null && Settings.GetHotKey(hotkey.ActionID, out keys) ? keys : hotkey.DefaultActionID;
                    hotkey.IsChanged = false;
                }
            }
            else if (settings.IsServiceReq == SET_REQUEST)
            {
                settings.SaveHotKeyStatusToRegistry(settings.HotkeysEnabledInt != 0);
                // Only changed hotkeys with an action ID are written, and clearing IsChanged keeps
                // a later set from writing them again.
                foreach (HotKeySettings.HotKeyCollection hotkey in settings.HotKeys.Where(k => k.IsChanged && k.ActionID != null))
                {
                    Settings.SetHotKey(hotkey.ActionID, hotkey.CurrentActionID);
                    hotkey.IsChanged = false;
                }
            }
        }
    }
}
