// Stand-in for the driver's service library: the one simulated adapter, its displays and their EDIDs. Written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CDC = ServiceLibrary.CDisplayConfig;

namespace ServiceLibrary
{
    /// <summary>
    /// The simulated graphics adapter, created once. Every call of the library reads or writes this
    /// state, so what a set writes the next get reads back.
    /// </summary>
    public static class Adapter
    {
        public static GRAPHICS_FAMILY Family = GRAPHICS_FAMILY.CHERRYTRAIL;
        /// <summary>No OEM build of the driver; the firmware is UEFI (GOP).</summary>
        public static AdapterIdentity Identity = new AdapterIdentity
        {
            Name = "Graphics Adapter", VendorID = "8086", DeviceID = "0F00", RevisionID = "01", VBIOSVersion = "1.0.1024", bGOP = true,
            DirectXVersion = "12", DirectXSupportedVersion = "11.1", ShaderVersion = "5.0", OpenGLVersion = "4.3", OpenCLVersion = "1.2",
        };
        /// <summary>Key combinations the hotkey service was given, by action code; the others keep their defaults.</summary>
        public static readonly Dictionary<string, string> HotKeys = new Dictionary<string, string>();
        /// <summary>Built-in eDP panel, HDMI monitor (with audio), DisplayPort monitor.</summary>
        public static readonly List<AdapterDisplay> Displays = new List<AdapterDisplay>
        {
            new AdapterDisplay(0x40000, "XPN", 0x1333, 0, 10, 2015, 0xA5, 294, 165, 0x0A, 0xF, "13.3 FHD eDP", null,
                new[] { 1920, 1080, 138500, 160, 48, 32, 31, 3, 5, 0x1A },
                "1920x1080:60;1680x1050:60;1600x900:60;1440x900:60;1400x1050:60;1366x768:60;1280x1024:60;1280x800:60;1280x720:60;1024x768:60;800x600:60;640x480:60", 0x7),
            new AdapterDisplay(0x1000, "XMH", 0x2401, 0x01A2B3C4, 22, 2014, 0xA2, 531, 299, 0xEA, 0xA, "MONITOR 24H", "HM24A1B2C3",
                new[] { 1920, 1080, 148500, 280, 88, 44, 45, 4, 5, 0x1E },
                "1920x1080:24 30 50 60i 60;1680x1050:60;1600x900:60;1280x1024:60 75;1280x720:50 60;1024x768:60 70 75;800x600:60 72 75;720x576:50;720x480:60;640x480:60 72 75", 0xF),
            new AdapterDisplay(0x2000, "XMD", 0x2701, 0x00C0FFEE, 35, 2015, 0xA5, 597, 336, 0xEA, 0xF, "MONITOR 27D", "DP27C0FFEE",
                new[] { 2560, 1440, 241500, 160, 48, 32, 41, 3, 5, 0x1A },
                "2560x1440:60;1920x1080:50 60;1680x1050:60;1600x900:60;1280x1024:60 75;1280x720:60;1024x768:60 75;800x600:60 75;640x480:60 75", 0x7),
        };
        /// <summary>Current configuration: extended desktop, panel primary, HDMI monitor on its right.</summary>
        public static CDC.CTopology Topology = NewTopology();
        public static readonly CDC.CAvailableConfigs AvailableConfigs = NewAvailableConfigs();
        public static SrvMediaData Media = SrvMediaData.Device();
        public static AudioFeatures Audio = new AudioFeatures { bAudioSupport = true, AudioConfig = 0x1000, AudioPriority = 0x1000, AudioWtVideo = 1 };
        public static PowerInfo PowerAC = PowerInfo.Device(3, false);
        public static PowerInfo PowerDC = PowerInfo.Device(2, true);
        /// <summary>The SoC has no SDVO encoders, so no flag is set.</summary>
        public static SDVO_ENCODER_DATA Encoder = new SDVO_ENCODER_DATA();
        public static bool StaticDetection = false;
        /// <summary>Driver DWORD values by setting type; 3D settings live here as well.</summary>
        public static readonly Dictionary<Settings.CclSettingType, Dictionary<string, uint>> Registry = NewRegistry();
        public static readonly List<SavedProfile> Profiles = new List<SavedProfile>
        {
            SavedProfile.MediaPreset("Default Profile", 0, 1.0, 1.0),
            SavedProfile.MediaPreset("Brighten Movie", 10, 1.1, 1.0),
            SavedProfile.MediaPreset("Darken Movie", -10, 0.9, 1.0),
            SavedProfile.MediaPreset("Vivid Colors", 0, 1.1, 1.4),
            SavedProfile.DisplayPreset("Default Profile"),
        };

        internal static AdapterDisplay Find(uint id)
        {
            return Displays.FirstOrDefault(d => d.Device.U32DeviceID == id);
        }

        static Dictionary<Settings.CclSettingType, Dictionary<string, uint>> NewRegistry()
        {
            return new Dictionary<Settings.CclSettingType, Dictionary<string, uint>>
            {
                { Settings.CclSettingType.eD3D, new Dictionary<string, uint> { { "SupportAIL", 1 }, { "Basic", 1 }, { "VertexProcessing", 0 }, { "TextureQuality", 1 }, { "Anisotropic", 0 }, { "VSync", 0 }, { "AIL", 0 } } },
            };
        }

        static CDC.CTopology NewTopology()
        {
            CDC.CTopology t = new CDC.CTopology();
            t.OpMode.ViewType = eViewType.EXTENDED;
            t.OpMode.U16NActiveDevices = 2;
            t.addPaths(2);
            for (int i = 0; i < 2; i++)
            {
                CDC.CPathInfo p = t.PathInfo[i];
                p.TargetDevice.U32DeviceID = Displays[i].Device.U32DeviceID;
                p.currentMode = Displays[i].NativeMode();
                p.EImpOrdinal = CDC.Imp_Ordinal.IMP_ORDINAL1 + i;
                p.U32SourceID = (uint)i;
                p.Position = new CDC.CRectangle { ILeft = 1920 * i, IRight = 1920 * (i + 1), IBottom = 1080 };
                p.optimalMode = Displays[i].Modes().optimalMode;
            }
            return t;
        }

        /// <summary>
        /// Every single, clone and extended view the connected displays allow, in device order, and
        /// collage views of displays of one native size (the panel and the HDMI monitor).
        /// </summary>
        static CDC.CAvailableConfigs NewAvailableConfigs()
        {
            CDC.CAvailableConfigs c = new CDC.CAvailableConfigs();
            uint[] ids = Displays.Select(d => d.Device.U32DeviceID).ToArray();
            Func<uint, int> size = id => Find(id).Timing[0] << 16 | Find(id).Timing[1];
            foreach (eViewType v in new[] { eViewType.SPSD, eViewType.CLONE, eViewType.EXTENDED, eViewType.COLLAGE })
            {
                CDC.CViewType vt = new CDC.CViewType { ViewType = v };
                for (ushort n = (ushort)(v == eViewType.SPSD ? 1 : 2); n <= (v == eViewType.SPSD ? 1 : ids.Length); n++)
                {
                    CDC.CViews views = new CDC.CViews { u16NActiveDevices = n };
                    foreach (uint[] perm in Permutations(ids, n).Where(p => v != eViewType.COLLAGE || p.All(id => size(id) == size(p[0]))))
                    {
                        CDC.CView view = new CDC.CView();
                        for (int k = 0; k < n; k++)
                        {
                            view.Devices[k].U32DeviceID = perm[k];
                        }
                        views.ViewList.Add(view);
                    }
                    if (views.ViewList.Count > 0)
                    {
                        vt.AvailableViewsList.Add(views);
                    }
                }
                c.AvailableViewTypesList.Add(vt);
            }
            return c;
        }

        static IEnumerable<uint[]> Permutations(uint[] ids, int n)
        {
            if (n == 0)
            {
                yield return new uint[0];
                yield break;
            }
            foreach (uint id in ids)
            {
                foreach (uint[] rest in Permutations(ids.Where(x => x != id).ToArray(), n - 1))
                {
                    yield return new[] { id }.Concat(rest).ToArray();
                }
            }
        }
    }

    /// <summary>
    /// One display attached to the adapter: its device bit, EDID, modes, rotation and scaling
    /// capabilities, colour, colorimetry and (for the HDMI monitor) HDMI settings.
    /// </summary>
    public class AdapterDisplay
    {
        public CDevice Device;
        /// <summary>Base block and, for HDMI, one CEA-861 extension block.</summary>
        public byte[] Edid;
        /// <summary>Rotation bits: 8 = 0, 1 = 90, 2 = 180, 4 = 270 degrees.</summary>
        public ushort RotationCaps;
        /// <summary>Scaling bits: 1 centre, 2 full screen, 4 keep aspect ratio, 8 custom.</summary>
        public ushort ScalingCaps;
        public ColorInfo Color;
        public CheckBoxFeature Colorimetry = new CheckBoxFeature();
        public uint ColorimetryFlags;
        public CDC.CHDMIInfo Hdmi;
        internal readonly int[] Timing;
        readonly List<Tuple<ushort, ushort, ushort, bool>> modeList = new List<Tuple<ushort, ushort, ushort, bool>>();

        internal AdapterDisplay(uint id, string maker, ushort product, uint serial, byte week, int year, byte input, int wMm, int hMm,
            byte features, ushort rotationCaps, string name, string serialText, int[] timing, string modes, ushort scalingCaps)
        {
            Device = new CDevice(id);
            RotationCaps = rotationCaps;
            ScalingCaps = scalingCaps;
            Timing = timing;
            foreach (string res in modes.Split(';'))
            {
                string[] parts = res.Split(':', 'x');
                foreach (string rate in parts[2].Split(' '))
                {
                    modeList.Add(Tuple.Create(ushort.Parse(parts[0]), ushort.Parse(parts[1]), ushort.Parse(rate.TrimEnd('i')), rate.EndsWith("i")));
                }
            }
            bool isPanel = Device.IsLFP();
            Color = ColorInfo.Device(Device, isPanel);
            if (input == 0xA2)
            {
                Hdmi = new CDC.CHDMIInfo { uiDeviceID = id, uiFlags = (uint)(CDC.IHDMIInfo.Flags.PAR_SUPPORTED | CDC.IHDMIInfo.Flags.QRANGE_SUPPORTED | CDC.IHDMIInfo.Flags.ITCONTENT_SUPPORTED), uiPAR = 1 };
                Colorimetry.bSupported = true;
                ColorimetryFlags = (uint)StateColorimetrySupport.Colorimetry_YCbCr;
            }
            Edid = BuildEdid(maker, product, serial, week, year, input, wMm, hMm, features, name, serialText);
        }

        public CDC.CMode NativeMode()
        {
            CDC.COptimalMode o = Modes().optimalMode;
            CDC.CMode m = new CDC.CMode { U16HzRes = o.U16OptimalHzRes, U16VtRes = o.U16OptimalVtRes, U16RefreshRate = o.U16OptimalRefreshRate, U16PixelDepth = o.U16OptimalPixelDepth };
            m.compensationArgs = Copy.Deep(o.OptimalCompensation);
            return m;
        }

        /// <summary>The display's own mode list, ascending, with its native mode as the optimal one.</summary>
        public CDC.CSortedModeList Modes()
        {
            CDC.CSortedModeList list = new CDC.CSortedModeList();
            ushort custom = (ushort)((ScalingCaps & 8) != 0 ? 100 : 0);
            foreach (var m in modeList.OrderBy(m => m.Item1).ThenBy(m => m.Item2).ThenBy(m => m.Item3).ThenBy(m => !m.Item4))
            {
                CDC.CSortedMode res = list.SortedModeList.LastOrDefault();
                if (res == null || res.U16HzRes != m.Item1 || res.U16VtRes != m.Item2)
                {
                    res = new CDC.CSortedMode { U16HzRes = m.Item1, U16VtRes = m.Item2 };
                    list.SortedModeList.Add(res);
                }
                res.ModeInfo.Add(new CDC.CModeInfo
                {
                    BIsInterlaced = m.Item4,
                    SupportedRefreshRate = new CDC.CScanRate(m.Item3, m.Item4),
                    U16PixelDepth = 0xC,
                    SupportedCompensation = new CDC.CCompensation { U16Compensation = ScalingCaps, U16CustomX = custom, U16CustomY = custom },
                    PreferredCompensation = new CDC.CCompensation { U16Compensation = 4, U16CustomX = custom, U16CustomY = custom },
                });
            }
            CDC.COptimalMode o = list.optimalMode;
            o.U16OptimalHzRes = (ushort)Timing[0];
            o.U16OptimalVtRes = (ushort)Timing[1];
            o.U16OptimalRefreshRate = 60;
            o.U16OptimalPixelDepth = 32;
            o.U16OptimalRotation = 8;
            o.OptimalCompensation = new CDC.CCompensation { U16Compensation = 4, U16CustomX = custom, U16CustomY = custom };
            return list;
        }

        byte[] BuildEdid(string maker, ushort product, uint serial, byte week, int year, byte input, int wMm, int hMm, byte features, string name, string serialText)
        {
            byte[] e = new byte[Hdmi != null ? 256 : 128];
            new byte[] { 0, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0 }.CopyTo(e, 0);
            int code = ((maker[0] - '@') << 10) | ((maker[1] - '@') << 5) | (maker[2] - '@');
            e[8] = (byte)(code >> 8);
            e[9] = (byte)code;
            BitConverter.GetBytes(product).CopyTo(e, 10);
            BitConverter.GetBytes(serial).CopyTo(e, 12);
            e[16] = week;
            e[17] = (byte)(year - 1990);
            e[18] = 1;
            e[19] = 4;
            e[20] = input;
            e[21] = (byte)((wMm + 5) / 10);
            e[22] = (byte)((hMm + 5) / 10);
            e[23] = 120;
            e[24] = features;
            // sRGB primaries and white point, 10 bits each.
            int[] c = { 655, 338, 307, 614, 154, 61, 320, 337 };
            e[25] = (byte)(((c[0] & 3) << 6) | ((c[1] & 3) << 4) | ((c[2] & 3) << 2) | (c[3] & 3));
            e[26] = (byte)(((c[4] & 3) << 6) | ((c[5] & 3) << 4) | ((c[6] & 3) << 2) | (c[7] & 3));
            for (int i = 0; i < 8; i++)
            {
                e[27 + i] = (byte)(c[i] >> 2);
            }
            string[] established = { "800x600@60", "800x600@56", "640x480@75", "640x480@72", "640x480@67", "640x480@60", "720x400@88", "720x400@70",
                "1280x1024@75", "1024x768@75", "1024x768@70", "1024x768@60", "1024x768@87", "832x624@75", "800x600@75", "800x600@72" };
            List<Tuple<ushort, ushort, ushort, bool>> progressive = modeList.Where(m => !m.Item4).ToList();
            for (int bit = 0; bit < established.Length && !Device.IsLFP(); bit++)
            {
                if (progressive.Any(m => m.Item1 + "x" + m.Item2 + "@" + m.Item3 == established[bit]))
                {
                    e[35 + bit / 8] |= (byte)(1 << (bit % 8));
                }
            }
            int std = 38;
            foreach (var m in progressive.Where(m => !Device.IsLFP() && m.Item1 >= 1152 && m.Item1 % 8 == 0 && m.Item3 >= 60 && m.Item1 != Timing[0] && m.Item1 + "x" + m.Item2 + "@" + m.Item3 != "1280x1024@75").Take(8))
            {
                int aspect = m.Item1 * 10 == m.Item2 * 16 ? 0 : m.Item1 * 3 == m.Item2 * 4 ? 1 : m.Item1 * 4 == m.Item2 * 5 ? 2 : 3;
                e[std++] = (byte)(m.Item1 / 8 - 31);
                e[std++] = (byte)((aspect << 6) | (m.Item3 - 60));
            }
            for (; std < 54; std++)
            {
                e[std] = 1;
            }
            int[] t = Timing;
            int hA = t[0], vA = t[1], hB = t[3], hF = t[4], hS = t[5], vB = t[6], vF = t[7], vS = t[8];
            new byte[]
            {
                (byte)(t[2] / 10), (byte)(t[2] / 2560), (byte)hA, (byte)hB, (byte)(((hA >> 8) << 4) | (hB >> 8)), (byte)vA, (byte)vB,
                (byte)(((vA >> 8) << 4) | (vB >> 8)), (byte)hF, (byte)hS, (byte)(((vF & 15) << 4) | (vS & 15)),
                (byte)(((hF >> 8) << 6) | ((hS >> 8) << 4) | ((vF >> 4) << 2) | (vS >> 4)), (byte)wMm, (byte)hMm, (byte)(((wMm >> 8) << 4) | (hMm >> 8)), 0, 0, (byte)t[9],
            }.CopyTo(e, 54);
            Text(e, 72, 0xFC, name);
            if (serialText != null)
            {
                Text(e, 90, 0xFF, serialText);
                // Range limits from the mode list: refresh rates, line rates (5 % vertical blanking), pixel clock in 10 MHz.
                new byte[] { 0, 0, 0, 0xFD, 0, (byte)progressive.Min(m => m.Item3), (byte)progressive.Max(m => m.Item3), 30, (byte)(progressive.Max(m => m.Item2 * m.Item3) * 105 / 100000 + 1), (byte)((t[2] + 9999) / 10000), 0, 0x0A, 0x20, 0x20, 0x20, 0x20, 0x20, 0x20 }.CopyTo(e, 108);
            }
            else
            {
                Text(e, 90, 0xFE, "PNL133FHD");
                Text(e, 108, 0xFE, "eDP 1.3 PSR");
            }
            if (Hdmi != null)
            {
                e[126] = 1;
                // CEA-861 block: video (1080p60 native, 1080p50/24/30, 1080i, 720p, 576p, 480p, VGA), 2-channel LPCM audio,
                // front left/right speakers and the HDMI vendor block with physical address 1.0.0.0.
                byte[] cea = { 2, 3, 0, 0x71, 0x4A, 0x90, 31, 32, 34, 5, 4, 19, 18, 3, 1, 0x23, 0x09, 0x07, 0x07, 0x83, 0x01, 0, 0, 0x65, 0x03, 0x0C, 0x00, 0x10, 0x00 };
                cea[2] = (byte)cea.Length;
                cea.CopyTo(e, 128);
                e[255] = Checksum(e, 128);
            }
            e[127] = Checksum(e, 0);
            return e;
        }

        static void Text(byte[] e, int at, byte tag, string s)
        {
            e[at + 3] = tag;
            byte[] text = Encoding.ASCII.GetBytes((s + "\n").PadRight(13));
            Array.Copy(text, 0, e, at + 5, 13);
        }

        static byte Checksum(byte[] e, int start)
        {
            int sum = 0;
            for (int i = start; i < start + 127; i++)
            {
                sum += e[i];
            }
            return (byte)(256 - sum % 256);
        }
    }

    /// <summary>A saved profile of display and colour settings, or of media settings.</summary>
    public class SavedProfile : ICloneable
    {
        public string Name;
        public uint Category;
        public uint Preference;
        public uint Version = Utils.CUI_PROFILES_CONSTANTS.USER_PROFILE_VERSION;
        public CDC.CSystemConfig SysConfig;
        public ColorInfo[] Colors;
        public SrvMediaData Media;

        internal static SavedProfile MediaPreset(string name, double brightness, double contrast, double saturation)
        {
            SrvMediaData m = SrvMediaData.Device();
            m.cColor.cbVideoColor.bEnabled = true;
            m.cColor.sdBrightness.fValue = brightness;
            m.cColor.sdContrast.fValue = contrast;
            m.cColor.sdSaturation.fValue = saturation;
            return new SavedProfile
            {
                Name = name,
                Category = (uint)Utils.CUI_PROFILE_CATEGORY.CUI_PROFILE_TYPE_BASIC_SETTINGS,
                Preference = (uint)Utils.CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM,
                Media = m,
            };
        }

        /// <summary>The display configuration the adapter starts in, with its displays' colour as they start.</summary>
        internal static SavedProfile DisplayPreset(string name)
        {
            CDC.CSystemConfig config = null;
            new CDC().GetConfiguration(ref config);
            return new SavedProfile
            {
                Name = name,
                Category = (uint)ProfilesConstants.enUiProfileCategories.DISPLAY,
                Preference = (uint)Utils.CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM,
                SysConfig = config,
                Colors = config.DispCfg.Select(c => Copy.Deep(Adapter.Find(c.DisplayDev.U32DeviceID)?.Color)).ToArray(),
            };
        }

        public object Clone()
        {
            return Copy.Deep(this);
        }
    }

    /// <summary>Whole copies of the library's data objects, so a caller never shares state with the adapter.</summary>
    internal static class Copy
    {
        static readonly MethodInfo Clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static T Deep<T>(T o)
        {
            return (T)Any(o);
        }

        static object Any(object o)
        {
            if (o == null || o is string || o is Delegate || o.GetType().IsPrimitive || o.GetType().IsEnum)
            {
                return o;
            }
            Array a = o as Array;
            if (a != null)
            {
                Array c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++)
                {
                    c.SetValue(Any(a.GetValue(i)), i);
                }
                return c;
            }
            System.Collections.IList list = o as System.Collections.IList;
            if (list != null)
            {
                System.Collections.IList c = (System.Collections.IList)Activator.CreateInstance(o.GetType());
                foreach (object item in list)
                {
                    c.Add(Any(item));
                }
                return c;
            }
            object n = Clone.Invoke(o, null);
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum)
                    {
                        f.SetValue(n, Any(f.GetValue(o)));
                    }
                }
            }
            return n;
        }
    }
}
