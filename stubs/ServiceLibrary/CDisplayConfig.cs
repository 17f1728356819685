// Stand-in for the driver's service library: display configuration, topology, modes, their queries and their settings. Written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceLibrary
{
    /// <summary>Operating modes, as bits.</summary>
    public enum eViewType
    {
        SPSD = 1,
        TWIN = 2,
        CLONE = 4,
        EXTENDED = 8,
        COLLAGE = 16
    }

    public enum eCollageType
    {
        UNKNOWN = 0,
        HORIZONTAL = 1
    }

    /// <summary>The mode-set request src names by this form; it is a <see cref="CDisplayConfig.ModeInfoType"/>.</summary>
    public static class OpModeInfo
    {
        public const CDisplayConfig.ModeInfoType GFX_MODEINFO_MODESET = CDisplayConfig.ModeInfoType.MODESET;
    }

    /// <summary>
    /// Display configuration of the adapter: the current topology of paths, the mode lists and the
    /// per-display queries.
    /// </summary>
    public class CDisplayConfig
    {
        public enum ModeInfoType
        {
            PROPERTY_INFO = 0,
            CURRENT_INFO,
            GRANULAR,
            SourceMode,
            PATH_MODE_INFO_PREPERRED,
            MODESET
        }

        /// <summary>Order of a path's display (first, second, third); both names are in use.</summary>
        public enum Imp_Ordinal
        {
            IMP_ORDINAL1 = 1,
            IMP_ORDINAL2 = 2,
            IMP_ORDINAL3 = 3,
            FIRST_IMP = IMP_ORDINAL1,
            SECOND_IMP = IMP_ORDINAL2,
            THIRD_IMP = IMP_ORDINAL3
        }

        public class CRectangle
        {
            public int ILeft, ITop, IRight, IBottom;
        }

        public class CScanRate
        {
            public ushort u16RefreshRate;
            public bool IsInterlaced;

            public CScanRate()
            {
            }

            public CScanRate(ushort refreshRate, bool interlaced)
            {
                u16RefreshRate = refreshRate;
                IsInterlaced = interlaced;
            }

            public override string ToString()
            {
                return u16RefreshRate + (IsInterlaced ? "i" : "p") + " Hz";
            }
        }

        /// <summary>Scaling: option bits (1 centre, 2 full screen, 4 keep aspect, 8 custom) and custom sizes in percent.</summary>
        public class CCompensation
        {
            public ushort U16Compensation, U16CustomX, U16CustomY;
        }

        public class CCustomScaling
        {
            public uint u32CustomActionCurrent;

            public void Clear()
            {
                u32CustomActionCurrent = 0;
            }

            public void Assign(CCustomScaling other)
            {
                u32CustomActionCurrent = other.u32CustomActionCurrent;
            }
        }

        public class CMode
        {
            public ushort U16HzRes, U16VtRes, U16RefreshRate, U16PixelDepth;
            /// <summary>8 = 0, 1 = 90, 2 = 180, 4 = 270 degrees.</summary>
            public ushort U16Rotation = 8;
            public bool BInterlaceFlag;
            public uint U32PreferredStandard, U32SupportedStandard;
            public CCompensation compensationArgs = new CCompensation();

            public bool compareMode(CMode other)
            {
                return U16HzRes == other.U16HzRes && U16VtRes == other.U16VtRes && U16RefreshRate == other.U16RefreshRate && BInterlaceFlag == other.BInterlaceFlag
                    && U16PixelDepth == other.U16PixelDepth && U16Rotation == other.U16Rotation && compensationArgs.U16Compensation == other.compensationArgs.U16Compensation
                    && compensationArgs.U16CustomX == other.compensationArgs.U16CustomX && compensationArgs.U16CustomY == other.compensationArgs.U16CustomY;
            }

            /// <summary>Makes <paramref name="target"/> a whole copy of <paramref name="source"/>.</summary>
            public void copyMode(ref CMode source, ref CMode target)
            {
                target = Copy.Deep(source);
            }
        }

        public class COptimalMode
        {
            public ushort U16OptimalHzRes, U16OptimalVtRes, U16OptimalRefreshRate, U16OptimalPixelDepth, U16OptimalRotation = 8;
            public bool BIsInterlaced;
            public CCompensation OptimalCompensation = new CCompensation();
        }

        public class COpMode
        {
            public eViewType ViewType = eViewType.SPSD;
            public eCollageType CollageType;
            public ushort U16NActiveDevices = 1;

            public bool IsSPSD { get { return ViewType == eViewType.SPSD; } }
            public bool IsTwin { get { return ViewType == eViewType.TWIN; } }
            public bool IsClone { get { return ViewType == eViewType.CLONE; } }
            public bool IsExtended { get { return ViewType == eViewType.EXTENDED; } }
            public bool IsCollage { get { return ViewType == eViewType.COLLAGE; } }
            public bool IsCloneOrCollage { get { return IsClone || IsCollage; } }
            public bool IsExtendedOrCollage { get { return IsExtended || IsCollage; } }
            public bool IsUnknownCollage { get { return IsCollage && CollageType == eCollageType.UNKNOWN; } }

            public void Copy(ref COpMode target)
            {
                target = ServiceLibrary.Copy.Deep(this);
            }

            public bool Compare(COpMode other)
            {
                return other != null && ViewType == other.ViewType && CollageType == other.CollageType && U16NActiveDevices == other.U16NActiveDevices;
            }
        }

        public class CPathInfo
        {
            public CDevice TargetDevice = new CDevice();
            public ModeInfoType EModeInfoType;
            public Imp_Ordinal EImpOrdinal;
            public CMode currentMode = new CMode();
            public COptimalMode optimalMode = new COptimalMode();
            public CRectangle Position = new CRectangle();
            public uint U32SourceID;
        }

        public class CBezel
        {
            public int IBezelX, IBezelY;
        }

        public class CCollageConfig
        {
            public bool IsEnableCollageMode;
            /// <summary>One gap between each pair of neighbouring displays.</summary>
            public CBezel[] BezelValues = { new CBezel(), new CBezel() };
        }

        /// <summary>The displays driven by the adapter, one path each, and how they are combined.</summary>
        public class CTopology
        {
            public uint U32NumOfPaths;
            public List<CPathInfo> PathInfo = new List<CPathInfo>();
            public COpMode OpMode = new COpMode();
            public CCollageConfig CollageConfig = new CCollageConfig();
            public bool bIsIDDCRotSupported;

            public static CTopology DeepCopy(CTopology topology)
            {
                return Copy.Deep(topology);
            }

            public bool GetCollageStatus(ref bool enabled)
            {
                enabled = CollageConfig.IsEnableCollageMode = Adapter.Topology.CollageConfig.IsEnableCollageMode;
                return true;
            }

            public void SetCollageStatus(bool enabled, bool persist)
            {
                CollageConfig.IsEnableCollageMode = Adapter.Topology.CollageConfig.IsEnableCollageMode = enabled;
            }

            public void addPaths(uint count)
            {
                for (uint i = 0; i < count; i++)
                {
                    PathInfo.Add(new CPathInfo());
                }
                U32NumOfPaths = (uint)PathInfo.Count;
            }

            public void removePaths(int index)
            {
                PathInfo.RemoveAt(index);
                U32NumOfPaths = (uint)PathInfo.Count;
            }

            public void swapPaths(int first, int second)
            {
                CPathInfo path = PathInfo[first];
                PathInfo[first] = PathInfo[second];
                PathInfo[second] = path;
            }

            /// <summary>Every path names a connected display, and no display twice.</summary>
            public bool IsValid()
            {
                List<uint> ids = PathInfo.Take((int)U32NumOfPaths).Select(p => p.TargetDevice.U32DeviceID).ToList();
                return ids.Count > 0 && ids.Count == U32NumOfPaths && ids.All(id => Adapter.Find(id) != null) && ids.Distinct().Count() == ids.Count;
            }

            public int GetDeviceIndex(uint deviceId)
            {
                return PathInfo.FindIndex(p => p.TargetDevice.U32DeviceID == deviceId);
            }
        }

        public class CModeInfo
        {
            public bool BIsInterlaced;
            public CScanRate SupportedRefreshRate = new CScanRate();
            /// <summary>Colour depth bits: 1 = 4, 2 = 8, 4 = 16, 8 = 32 bits per pixel.</summary>
            public ushort U16PixelDepth;
            public CCompensation SupportedCompensation = new CCompensation();
            public CCompensation PreferredCompensation = new CCompensation();
        }

        public class CSortedMode
        {
            public ushort U16HzRes, U16VtRes;
            public List<CModeInfo> ModeInfo = new List<CModeInfo>();
        }

        /// <summary>Resolutions in ascending order, each with its refresh rates in ascending order.</summary>
        public class CSortedModeList
        {
            public List<CSortedMode> SortedModeList = new List<CSortedMode>();
            public COptimalMode optimalMode = new COptimalMode();

            public int FindXYResolutionIndex(ushort hzRes, ushort vtRes)
            {
                return SortedModeList.FindIndex(m => m.U16HzRes == hzRes && m.U16VtRes == vtRes);
            }

            public bool IsResolutionSupported(ushort hzRes, ushort vtRes)
            {
                return FindXYResolutionIndex(hzRes, vtRes) != -1;
            }

            public bool IsRefreshRateSupported(ushort refreshRate, ushort hzRes, ushort vtRes, bool interlaced)
            {
                return Find(hzRes, vtRes, refreshRate, interlaced) != null;
            }

            public bool IsBPPSupported(ushort hzRes, ushort vtRes, ushort pixelDepth, ushort refreshRate, bool interlaced)
            {
                CModeInfo mode = Find(hzRes, vtRes, refreshRate, interlaced);
                return mode != null && Enumerable.Range(0, 4).Any(i => pixelDepth == 4 << i && (mode.U16PixelDepth & (1 << i)) != 0);
            }

            internal CModeInfo Find(ushort hzRes, ushort vtRes, ushort refreshRate, bool interlaced)
            {
                int index = FindXYResolutionIndex(hzRes, vtRes);
                return index == -1 ? null : SortedModeList[index].ModeInfo.Find(m => m.SupportedRefreshRate.u16RefreshRate == refreshRate && m.SupportedRefreshRate.IsInterlaced == interlaced);
            }
        }

        /// <summary>The mode list of one display as the current topology allows it; flag 2 means bandwidth took modes away.</summary>
        public class CThreePipe_CSortedModeList : CSortedModeList
        {
            public uint u32flags;
        }

        public class CView
        {
            public CDevice[] Devices = { new CDevice(), new CDevice(), new CDevice() };
        }

        public class CViews
        {
            public ushort u16NActiveDevices;
            public List<CView> ViewList = new List<CView>();
        }

        public class CViewType
        {
            public eViewType ViewType;
            public List<CViews> AvailableViewsList = new List<CViews>();
        }

        public class CConfig
        {
            public COpMode OpMode = new COpMode();
            public CView ConfigElements = new CView();
        }

        /// <summary>The views the connected displays allow, by operating mode and number of active displays.</summary>
        public class CAvailableConfigs
        {
            public List<CViewType> AvailableViewTypesList = new List<CViewType>();

            public int GetIndexOf(eViewType viewType)
            {
                return AvailableViewTypesList.FindIndex(v => v.ViewType == viewType);
            }

            /// <summary>
            /// After the display at <paramref name="changedIndex"/> was changed, swaps it with the slot
            /// that held it before and takes an allowed view that keeps the chosen displays in their slots
            /// (filling empty ones), else the first with that display in that slot.
            /// <paramref name="previousDevices"/> then holds the result.
            /// </summary>
            public bool MakeConfigValid(ref CConfig config, ref uint[] previousDevices, int changedIndex)
            {
                CDevice[] devices = config.ConfigElements.Devices;
                int n = config.OpMode.U16NActiveDevices;
                for (int i = 0; i < n; i++)
                {
                    if (i != changedIndex && devices[i].U32DeviceID == devices[changedIndex].U32DeviceID)
                    {
                        devices[i].U32DeviceID = previousDevices[changedIndex];
                    }
                }
                int type = GetIndexOf(config.OpMode.ViewType);
                CViews views = type == -1 ? null : AvailableViewTypesList[type].AvailableViewsList.Find(v => v.u16NActiveDevices == n);
                if (views == null)
                {
                    return false;
                }
                uint changed = devices[changedIndex].U32DeviceID;
                CView match = views.ViewList.Find(v => Enumerable.Range(0, n).All(i => devices[i].U32DeviceID == 0 || v.Devices[i].U32DeviceID == devices[i].U32DeviceID))
                    ?? views.ViewList.Find(v => v.Devices[changedIndex].U32DeviceID == changed);
                if (match == null)
                {
                    return false;
                }
                for (int i = 0; i < devices.Length; i++)
                {
                    devices[i].U32DeviceID = match.Devices[i].U32DeviceID;
                    if (i < previousDevices.Length)
                    {
                        previousDevices[i] = devices[i].U32DeviceID;
                    }
                }
                return true;
            }
        }

        public class CAspectOptions
        {
            public CDevice curDevice = new CDevice();
            public CMode currentMode = new CMode();
            public COpMode OpMode = new COpMode();
            public ushort u16DeviceIndex;
            public CView Views = new CView();
            public uint u32CurrentAspectOption, u32SupportedAspectOption;
        }

        public class CS3DCaps
        {
            public CDevice DisplayDev = new CDevice();
        }

        public class CDeviceInfo
        {
            public CDevice DisplayDev = new CDevice();
            public bool bIsHDMIDevice;
            public CMode NativeMode = new CMode();
        }

        public static class IHDMIInfo
        {
            [Flags]
            public enum Flags : uint
            {
                PAR_SUPPORTED = 1,
                QRANGE_SUPPORTED = 2,
                ITCONTENT_SUPPORTED = 4
            }
        }

        /// <summary>HDMI options of one display; PAR counts from 1 (4:3, 16:9), QRange from 0 (limited, full).</summary>
        public class CHDMIInfo
        {
            public uint uiDeviceID, uiFlags, uiPAR, uiQRange;
            public bool bITContent;
        }

        public class CBasicCustomMode
        {
        }

        /// <summary>A custom mode with its own timing.</summary>
        public class CAdvCustomMode : CBasicCustomMode
        {
        }

        public class COrientation
        {
            public ushort Orientation = 8;

            public bool IsLandscape()
            {
                return Orientation == 8 || Orientation == 2;
            }

            public bool IsPortrait()
            {
                return Orientation == 1 || Orientation == 4;
            }
        }

        public class CScaling
        {
            public uint u32AspectOption, u32DevCurrentXX, u32DevCurrentYY;
        }

        public class CTVParam
        {
            public bool bIsHDTV;
            public uint u32AvbStandard, u32OverScanX, u32OverScanY, u32TvFormat, u32TvStandard;
        }

        public class CDisplayCfg
        {
            public CDevice DisplayDev = new CDevice();
            public CMode Resolution = new CMode();
            public CRectangle Position = new CRectangle();
            public COrientation DisplayOrientation = new COrientation();
            public CScaling Scaling = new CScaling();
            public CTVParam TVParam = new CTVParam();
        }

        /// <summary>The configuration as one entry per display slot, as profiles keep it.</summary>
        public class CSystemConfig
        {
            public COpMode OpMode = new COpMode();
            public CDisplayCfg[] DispCfg = { new CDisplayCfg(), new CDisplayCfg(), new CDisplayCfg() };
        }

        public bool GetConfiguration(ref CTopology topology)
        {
            topology = Copy.Deep(Adapter.Topology);
            return true;
        }

        public bool GetConfiguration(ref CSystemConfig config)
        {
            CTopology t = Adapter.Topology;
            config = new CSystemConfig { OpMode = Copy.Deep(t.OpMode) };
            for (int i = 0; i < t.U32NumOfPaths && i < config.DispCfg.Length; i++)
            {
                CPathInfo p = t.PathInfo[i];
                CDisplayCfg c = config.DispCfg[i];
                c.DisplayDev.U32DeviceID = p.TargetDevice.U32DeviceID;
                c.Resolution = Copy.Deep(p.currentMode);
                c.Position = Copy.Deep(p.Position);
                c.DisplayOrientation.Orientation = p.currentMode.U16Rotation;
                c.Scaling.u32AspectOption = p.currentMode.compensationArgs.U16Compensation;
                c.Scaling.u32DevCurrentXX = p.currentMode.compensationArgs.U16CustomX;
                c.Scaling.u32DevCurrentYY = p.currentMode.compensationArgs.U16CustomY;
            }
            return true;
        }

        /// <summary>
        /// Makes the topology current when each of its paths names a connected display, once, in a
        /// mode, rotation and scaling the display offers. The collage engine keeps its state; with it
        /// off a collage falls apart into an extended desktop, and only a collage keeps a collage
        /// type. A collage puts its displays side by side, other modes but extended show the desktop
        /// from the origin on each display; a display's right and bottom edges follow from its mode.
        /// </summary>
        public bool SetConfiguration(CTopology topology)
        {
            CTopology t = Copy.Deep(topology);
            t.PathInfo.RemoveRange((int)t.U32NumOfPaths, t.PathInfo.Count - (int)t.U32NumOfPaths);
            if (!t.IsValid())
            {
                return false;
            }
            t.CollageConfig.IsEnableCollageMode = Adapter.Topology.CollageConfig.IsEnableCollageMode;
            t.OpMode.ViewType = t.OpMode.IsCollage && !t.CollageConfig.IsEnableCollageMode ? eViewType.EXTENDED : t.OpMode.ViewType;
            t.OpMode.CollageType = t.OpMode.IsCollage ? t.OpMode.CollageType : eCollageType.UNKNOWN;
            int left = 0;
            foreach (CPathInfo p in t.PathInfo)
            {
                AdapterDisplay display = Adapter.Find(p.TargetDevice.U32DeviceID);
                CMode m = p.currentMode;
                if (!display.Modes().IsRefreshRateSupported(m.U16RefreshRate, m.U16HzRes, m.U16VtRes, m.BInterlaceFlag) || (m.U16Rotation & display.RotationCaps) == 0
                    || (m.compensationArgs.U16Compensation & ~display.ScalingCaps) != 0)
                {
                    return false;
                }
                bool portrait = (m.U16Rotation & 5) != 0;
                if (!t.OpMode.IsExtended)
                {
                    p.Position.ILeft = t.OpMode.IsCollage ? left : 0;
                    p.Position.ITop = 0;
                }
                p.Position.IRight = p.Position.ILeft + (portrait ? m.U16VtRes : m.U16HzRes);
                p.Position.IBottom = p.Position.ITop + (portrait ? m.U16HzRes : m.U16VtRes);
                left = p.Position.IRight;
            }
            t.OpMode.U16NActiveDevices = (ushort)t.U32NumOfPaths;
            Adapter.Topology = t;
            return true;
        }

        /// <summary>
        /// Fills <paramref name="modes"/> for the path asking for the granular list: its display's
        /// modes, in clone or collage only the resolutions every active display has, and with three
        /// displays active only modes the shared bandwidth carries (then flag 2); the optimal mode is
        /// one of them.
        /// </summary>
        public bool getGraphicsModes(ref CTopology topology, ref CThreePipe_CSortedModeList modes)
        {
            CPathInfo path = topology.PathInfo.Find(p => p.EModeInfoType == ModeInfoType.GRANULAR);
            AdapterDisplay display = path == null ? null : Adapter.Find(path.TargetDevice.U32DeviceID);
            if (display == null)
            {
                return false;
            }
            CSortedModeList own = display.Modes();
            modes = new CThreePipe_CSortedModeList { SortedModeList = own.SortedModeList, optimalMode = own.optimalMode };
            int active = (int)Math.Min(topology.U32NumOfPaths, (uint)topology.PathInfo.Count);
            if (topology.OpMode.IsCloneOrCollage)
            {
                foreach (CPathInfo other in topology.PathInfo.Take(active).Where(p => p != path))
                {
                    AdapterDisplay d = Adapter.Find(other.TargetDevice.U32DeviceID);
                    if (d != null)
                    {
                        CSortedModeList theirs = d.Modes();
                        modes.SortedModeList.RemoveAll(m => !theirs.IsResolutionSupported(m.U16HzRes, m.U16VtRes));
                    }
                }
            }
            if (active == 3)
            {
                foreach (CSortedMode m in modes.SortedModeList)
                {
                    if (m.ModeInfo.RemoveAll(i => m.U16HzRes * m.U16VtRes * i.SupportedRefreshRate.u16RefreshRate > 1920 * 1080 * 60) > 0)
                    {
                        modes.u32flags = 2;
                    }
                }
                modes.SortedModeList.RemoveAll(m => m.ModeInfo.Count == 0);
            }
            if (!modes.IsResolutionSupported(modes.optimalMode.U16OptimalHzRes, modes.optimalMode.U16OptimalVtRes) && modes.SortedModeList.Count > 0)
            {
                // The native mode is left out: the largest one left is the best.
                modes.optimalMode.U16OptimalHzRes = modes.SortedModeList.Last().U16HzRes;
                modes.optimalMode.U16OptimalVtRes = modes.SortedModeList.Last().U16VtRes;
            }
            return true;
        }

        public bool GetBezelValues(ref CTopology topology)
        {
            topology.CollageConfig.BezelValues = Copy.Deep(Adapter.Topology.CollageConfig.BezelValues);
            return true;
        }

        public bool GetAvailableDevices(ref CDevice devices)
        {
            devices.U32DeviceID = 0;
            foreach (AdapterDisplay d in Adapter.Displays)
            {
                devices.U32DeviceID |= d.Device.U32DeviceID;
            }
            return true;
        }

        /// <summary>Scaling options the given mode of the display offers, and the one in use.</summary>
        public bool GetAspectRatioSettings(ref CAspectOptions options)
        {
            AdapterDisplay display = Adapter.Find(options.curDevice.U32DeviceID);
            if (display == null)
            {
                return false;
            }
            CMode mode = options.currentMode;
            CModeInfo info = display.Modes().Find(mode.U16HzRes, mode.U16VtRes, mode.U16RefreshRate, mode.BInterlaceFlag);
            options.u32SupportedAspectOption = info == null ? 0u : info.SupportedCompensation.U16Compensation;
            CPathInfo path = Adapter.Topology.PathInfo.Find(p => p.TargetDevice.U32DeviceID == display.Device.U32DeviceID);
            options.u32CurrentAspectOption = path == null ? 0u : path.currentMode.compensationArgs.U16Compensation;
            return true;
        }

        /// <summary>
        /// Sets the custom sizes (in percent, in options.currentMode) of the display's scaling; the
        /// display shows them while its scaling option is custom. False for a display without custom
        /// scaling or a size over 100.
        /// </summary>
        public bool SetAspectRatioSettings(ref CAspectOptions options)
        {
            uint id = options.curDevice.U32DeviceID;
            AdapterDisplay display = Adapter.Find(id);
            CPathInfo path = Adapter.Topology.PathInfo.Find(p => p.TargetDevice.U32DeviceID == id);
            CCompensation custom = options.currentMode.compensationArgs;
            if (display == null || path == null || (display.ScalingCaps & 8) == 0 || custom.U16CustomX > 100 || custom.U16CustomY > 100)
            {
                return false;
            }
            path.currentMode.compensationArgs.U16CustomX = custom.U16CustomX;
            path.currentMode.compensationArgs.U16CustomY = custom.U16CustomY;
            return true;
        }

        /// <summary>No display of the simulated adapter offers stereo 3D: false.</summary>
        public bool GetS3DCaps(ref CS3DCaps caps)
        {
            return false;
        }

        public bool GetHDMIInfo(ref CHDMIInfo info)
        {
            AdapterDisplay display = Adapter.Find(info.uiDeviceID);
            if (display == null || display.Hdmi == null)
            {
                return false;
            }
            info = Copy.Deep(display.Hdmi);
            return true;
        }

        /// <summary>Writes the HDMI options the display has (its flags say which); false for a display without HDMI or a value out of range.</summary>
        public bool SetHDMIInfo(ref CHDMIInfo info)
        {
            AdapterDisplay display = Adapter.Find(info.uiDeviceID);
            if (display == null || display.Hdmi == null || info.uiPAR < 1 || info.uiPAR > 2 || info.uiQRange > 1)
            {
                return false;
            }
            CHDMIInfo hdmi = display.Hdmi;
            hdmi.uiPAR = (hdmi.uiFlags & (uint)IHDMIInfo.Flags.PAR_SUPPORTED) != 0 ? info.uiPAR : hdmi.uiPAR;
            hdmi.uiQRange = (hdmi.uiFlags & (uint)IHDMIInfo.Flags.QRANGE_SUPPORTED) != 0 ? info.uiQRange : hdmi.uiQRange;
            hdmi.bITContent = (hdmi.uiFlags & (uint)IHDMIInfo.Flags.ITCONTENT_SUPPORTED) != 0 ? info.bITContent : hdmi.bITContent;
            return true;
        }

        public bool GetDisplayDeviceInfo(ref CDeviceInfo info)
        {
            AdapterDisplay display = Adapter.Find(info.DisplayDev.U32DeviceID);
            if (display == null)
            {
                return false;
            }
            info.bIsHDMIDevice = display.Hdmi != null;
            info.NativeMode = display.NativeMode();
            return true;
        }

        public bool GetOptimalMode(ref CTopology topology, int pathIndex)
        {
            AdapterDisplay display = Adapter.Find(topology.PathInfo[pathIndex].TargetDevice.U32DeviceID);
            if (display == null)
            {
                return false;
            }
            topology.PathInfo[pathIndex].optimalMode = display.Modes().optimalMode;
            return true;
        }
    }
}
