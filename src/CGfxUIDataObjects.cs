using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ServiceLibrary;
using System.Windows;
using CConfig = ServiceLibrary.CDisplayConfig.CConfig;
using CAvailableConfigs = ServiceLibrary.CDisplayConfig.CAvailableConfigs;
using CMode = ServiceLibrary.CDisplayConfig.CMode;
using CSortedModeList = ServiceLibrary.CDisplayConfig.CSortedModeList;
using CTopology = ServiceLibrary.CDisplayConfig.CTopology;
using CThreePipe_CSortedModeList = ServiceLibrary.CDisplayConfig.CThreePipe_CSortedModeList;
using ModeInfoType = ServiceLibrary.CDisplayConfig.ModeInfoType;
using CCustomScaling = ServiceLibrary.CDisplayConfig.CCustomScaling;

namespace GfxUIMetro
{
    /// <summary>
    /// Device Settings Class
    /// </summary>
    public class CDeviceData : FuncBaseClass
    {
        //Any device information which is required will be stored in the below member.
        public uint AvailableDevices = 0;
        //Current Display configuration information.
        public CConfig CurConfig = new CConfig();
        //Position data of all the devices is stored in the below array.
        public Rect[] PositionData = new Rect[Utils.NUMDISPLAYS];
        //Stores all the type of configurations that an user can select for the current configuration.
        public CAvailableConfigs AvailableConfigs = new CAvailableConfigs();

        /// <summary>
        /// Fills all three slots, one for each supported display, so callers never see missing
        /// entries.
        /// </summary>
        public CDeviceData()
        {

            int i = 0;

            for (i = 0; i < Utils.NUMDISPLAYS; i++)
            {
                PositionData[i] = new Rect();
            }
        }
    }
    /// <summary>
    /// DMMB Settings Class
    /// </summary>
    public class CMBM : FuncBaseClass
    {
        public bool isSupported;
        public bool isEnabled;
        public CDevice DisplayDev = new CDevice();

    }
    /// <summary>
    /// xvYCC Settings Class
    /// </summary>
    public class CXVYCC : FuncBaseClass
    {
        public bool isSupported;
        public bool isEnabled;
        public CDevice DisplayDev = new CDevice();
    }

    /// <summary>
    /// DDC Settings
    /// </summary>
    public class CResolution : FuncBaseClass
    {
        public bool IsHDTV;
        public bool IsXvycc;
        public CDevice DisplayDev = new CDevice();
        public CMode Mode = new CMode();
        public CSortedModeList GraphicsModes = new CSortedModeList();

        public CheckBoxFeature MBMSettings = new CheckBoxFeature();                     //used for adding Memory bandwidth check box
        public CheckBoxFeature COLORIMETRYSettings = new CheckBoxFeature();             //used for adding colorimetry check box    

        public CMode NativeMode = new CMode();
    }
    /// <summary>
    /// Resolution Settings
    /// </summary>
    public class CResolutionData : FuncBaseClass
	{
        public CTopology selTopology;
        public CTopology curTopology;
        public CResolution[] Resolutions;
        public CThreePipe_CSortedModeList GraphicsModes;
        public bool bBackupCollageEnableStatus = false;

        public CResolutionData()
        {
            this.selTopology = new CTopology();
            this.curTopology = new CTopology();
            this.Resolutions = new CResolution[Utils.NUMDISPLAYS];
            for (int i = 0; i < Utils.NUMDISPLAYS; i++)
            {
                this.Resolutions[i] = new CResolution();
            }
            // Reads the current collage state once at construction and keeps it as a backup, then
            // applies it to the selected topology.
            this.selTopology.GetCollageStatus(ref this.bBackupCollageEnableStatus);
            this.selTopology.CollageConfig.IsEnableCollageMode = this.bBackupCollageEnableStatus;
        }

        /// <summary>
        /// Both topologies start from the same driver configuration; curTopology is a deep copy, so
        /// later edits to selTopology leave it as the baseline.
        /// </summary>
        public void getCurTopology()
        {
            CDisplayConfig displayConfig = new CDisplayConfig();

            displayConfig.GetConfiguration(ref this.selTopology);

            this.curTopology = CTopology.DeepCopy(this.selTopology);
        }

        public void getGraphicsModeList(ref CDevice reqDevice)
        {
            int index = -1;

            // The requested device's path asks for the full granular mode list. Other paths send
            // their unchanged mode as property info, or their current mode when it differs or when
            // clone or collage is active.
            for (int i = 0; i < this.selTopology.U32NumOfPaths; i++)
            {
                if (reqDevice.U32DeviceID == this.selTopology.PathInfo[i].TargetDevice.U32DeviceID)
                {
                    this.GraphicsModes = new CThreePipe_CSortedModeList();
                    this.selTopology.PathInfo[i].EModeInfoType = ModeInfoType.GRANULAR;
                    index = i;
                }
                else
                {
                    if (this.selTopology.PathInfo[i].EModeInfoType != ModeInfoType.PROPERTY_INFO)
                    {
                        // The bounds checks guard against curTopology having fewer paths than
                        // selTopology after the topology changes.
                        if ((i < this.curTopology.PathInfo.Count) &&
                            (i < this.selTopology.PathInfo.Count) &&
                            !this.selTopology.OpMode.IsCloneOrCollage &&
                            (this.curTopology.PathInfo[i].currentMode.compareMode(this.selTopology.PathInfo[i].currentMode) == true)
                            )
                        {
                            this.selTopology.PathInfo[i].EModeInfoType = ModeInfoType.PROPERTY_INFO;
                        }
                        else
                        {
                            this.selTopology.PathInfo[i].EModeInfoType = ModeInfoType.CURRENT_INFO;
                        }
                    }
                }
            }

            CDisplayConfig displayConfig = new CDisplayConfig();
            displayConfig.getGraphicsModes(ref this.selTopology, ref this.GraphicsModes);
            // When no path matches reqDevice, index stays -1 and this throws. On success the path
            // goes back to property info, so the next query does not repeat the granular request.
            this.selTopology.PathInfo[index].EModeInfoType = ModeInfoType.PROPERTY_INFO;

            if (this.selTopology.OpMode.IsCollage)
            {
                displayConfig.GetBezelValues(ref this.selTopology);
            }
        }

        public int FindXYResolutionIndex(ushort XRes, ushort Yres)
        {
            int foundIndex = -1;
            int i = 0;

            try
            {
                // In collage the summed bezel gaps are taken from the total size before matching.
                // For example 3840 wide with gaps of 20 and 20 is matched as 3800.
                if (curTopology.OpMode.IsCollage)
                {
                    int TotalBezelX = 0;
                    int TotalBezelY = 0;
                    // Bezel values are read only for the gaps between displays, one fewer than the
                    // number of paths.
                    for (int numPipes = 0; numPipes < curTopology.U32NumOfPaths - 1; numPipes++)
                    {
                        TotalBezelX += curTopology.CollageConfig.BezelValues[numPipes].IBezelX;
                        TotalBezelY += curTopology.CollageConfig.BezelValues[numPipes].IBezelY;
                    }

                    // When the bezels are larger than the resolution, the ushort subtraction
                    // wraps. A bezel sum that is negative or above 65535 makes Convert throw, and
                    // the catch below then returns -1.
                    XRes -= Convert.ToUInt16(TotalBezelX);
                        Yres -= Convert.ToUInt16(TotalBezelY);
                }

                foreach (var modes in GraphicsModes.SortedModeList)
                {
                    if (XRes == modes.U16HzRes && Yres == modes.U16VtRes)
                    {
                        foundIndex = i;
                        break;
                    }
                    else if (Yres == modes.U16HzRes && XRes == modes.U16VtRes)
                    {
                        foundIndex = i;
                        break;
                    }
                    i++;
                }
            }
            catch (Exception)
            {
                //do nothing.
            }
            // -1 means not found or any exception during the search.
            return foundIndex;
        }
    }

    /// <summary>
    /// Color Data Class
    /// </summary>
    public class CColorData : FuncBaseClass, System.ICloneable
    {         //care shoudl be taken while assigning new values. dont pass referance collections
        public CColor[] colors = new CColor[Utils.NUMDISPLAYS];        
        uint _isNGServiceReq;
        public uint IsNGServiceReq
        {
            get { return _isNGServiceReq; }
            set { _isNGServiceReq = value; }
        }
        /// <summary>
        /// Color Data Class constructor
        /// </summary>
        public CColorData()
        {
            for (int i = 0; i < Utils.NUMDISPLAYS; i++)
            {
                colors[i] = new CColor();
            }
        }
        /// <summary>
        /// Deep copy of each colour entry, so an edit to the clone leaves the original unchanged.
        /// IsNGServiceReq is not copied.
        /// </summary>
        public object Clone()
        {
            CColorData tempRetValue = new CColorData();
            // Copying IsServiceReq goes through its setter, so a value with bit 1 set also starts
            // the apply animation.
            tempRetValue.IsServiceReq = this.IsServiceReq;
            for (int i = 0; i < Utils.NUMDISPLAYS; i++)
            {
                tempRetValue.colors[i] = (CColor)this.colors[i].Clone();
            }
            return tempRetValue;
        }
    }
   
    /// <summary>
    /// Rotation Class - contains the information about the Device rotation
    /// </summary>
    public class CRotation
    {
        // used to indicate whether the rotation is enabled for the device.
        public bool bRotationEnabled = false;
        // used to state whether rotation is supported for the device.
        public bool bRotationSupported = false;
        // used to state the rotations supported for the device. Can be landscape, portrait or both.
        public uint RotationCaps = 0;
        // used to state the current rotation setting of the device.
        public uint CurrentRotation = 0;
        // useD to state whether independent setting of rotation is supported for the device.
        public bool bIndependentRotationSupported = false;
        // used to state whether 90/270 independent setting of rotation is supported for the device.
        public bool b90270IndependentRotationSupported = false;
        public void Clear()
        {
            bRotationEnabled = false;
            bRotationSupported = false;
            RotationCaps = 0;
            CurrentRotation = 0;
            bIndependentRotationSupported = false;
            b90270IndependentRotationSupported = false;
        }
        /// <summary>
        /// Value-only copy; every field is a primitive.
        /// </summary>
        public object Clone()
        {
            CRotation tempRotation = new CRotation();
            tempRotation.bRotationEnabled = this.bRotationEnabled;
            tempRotation.bRotationSupported = this.bRotationSupported;
            tempRotation.RotationCaps = this.RotationCaps;
            tempRotation.CurrentRotation = this.CurrentRotation;
            tempRotation.bIndependentRotationSupported = this.bIndependentRotationSupported;
            tempRotation.b90270IndependentRotationSupported = this.b90270IndependentRotationSupported;
            return tempRotation;
        }
    }

    /// <summary>
    /// Scaling Class - contains the information about the Device scaling
    /// </summary>
    public class CAspectScaling : FuncBaseClass
    {
        // used to indicate whether the Fullscreen Option is enabled.
        public bool bisTVFullScreenEnabled = false;
        // used to state the currently set Aspect Ratio option.
        public uint u32CurrentAspectOption = 0;
        // used to state the supported Aspect Ratio options for the device.
        public uint u32SupportedAspectOption = 0;
        // used to state the limits set for horizontal custom scaling.
        public CCustomScaling customScalingX = new CCustomScaling();
        // used to state the limits set for vertical custom scaling.
        public CCustomScaling customScalingY = new CCustomScaling();
        public void Clear()
        {
            bisTVFullScreenEnabled = false;
            u32CurrentAspectOption = 0;
            u32SupportedAspectOption = 0;
            customScalingX.Clear();
            customScalingY.Clear();
        }
        /// <summary>
        /// The custom scaling limits are assigned into new objects, so the clone does not share
        /// them with the original.
        /// </summary>
        public object Clone()
        {
            CAspectScaling tempScaling = new CAspectScaling();
            tempScaling.bisTVFullScreenEnabled = this.bisTVFullScreenEnabled;
            tempScaling.u32CurrentAspectOption = this.u32CurrentAspectOption;
            tempScaling.u32SupportedAspectOption = this.u32SupportedAspectOption;
            tempScaling.customScalingX.Assign(this.customScalingX);
            tempScaling.customScalingY.Assign(this.customScalingY);
            return tempScaling;
        }
    }

    public class CRotationScaling : FuncBaseClass
    {
        // stores the device information.
        public CDevice DisplayDev = new CDevice();
        // stores the rotation information for the device.
        public CRotation Rotation = new CRotation();
        // stores the scaling information for the device.
        public CAspectScaling Scaling = new CAspectScaling();

        /// <summary>
        /// Does not copy IsServiceReq, so the clone starts with the flag cleared.
        /// </summary>
        public object Clone()
        {
            CRotationScaling tempRetValue = new CRotationScaling();
            tempRetValue.DisplayDev = (CDevice)this.DisplayDev.Clone();
            tempRetValue.Rotation = (CRotation)this.Rotation.Clone();
            tempRetValue.Scaling = (CAspectScaling)this.Scaling.Clone();
            return tempRetValue;
        }
    }

    public class CRotationScalingData : FuncBaseClass, System.ICloneable
    {
        public delegate void StateChangedDelegate(object aService);
        private StateChangedDelegate stateChangedHandlers;
        /// <summary>
        /// Lock-free subscription with the same compare-and-swap retry as AnimateApply, but per
        /// instance.
        /// </summary>
        public event StateChangedDelegate StatesChanged
        {
            add
            {
                StateChangedDelegate tempDel = stateChangedHandlers;
                StateChangedDelegate original;
                do
                {
                    original = tempDel;
                    StateChangedDelegate modified = (StateChangedDelegate)Delegate.Combine(original, value);
                    tempDel = System.Threading.Interlocked.CompareExchange(ref stateChangedHandlers, modified, original);

                } while (tempDel != original);
            }

            remove
            {
                StateChangedDelegate tempDel = stateChangedHandlers;
                StateChangedDelegate original;
                do
                {
                    original = tempDel;
                    StateChangedDelegate modified = (StateChangedDelegate)Delegate.Remove(original, value);
                    tempDel = System.Threading.Interlocked.CompareExchange(ref stateChangedHandlers, modified, original);
                } while (tempDel != original);
            }
        }

        private object _GfxUIScalingOptions;
        public object GfxUIScalingOptions
        {
            // Write-only trigger.
            set
            {
                _GfxUIScalingOptions = value;
                stateChangedHandlers?.Invoke(_GfxUIScalingOptions);
            }
        }

        // variables
        public CRotationScaling[] RotationScaling = new CRotationScaling[Utils.NUMDISPLAYS]; // stores the Rotation & scaling information of each logical display.
        public uint SelectedDeviceIndex = 0; // this is used to indicate the selected display in ES.
        public CRotationScalingData()
        {
            for (int i = 0; i < Utils.NUMDISPLAYS; i++)
            {
                RotationScaling[i] = new CRotationScaling();
            }
        }
        public object Clone()
        {
            CRotationScalingData tempRotationScaling = new CRotationScalingData();
            // Copying IsServiceReq through its setter may raise the apply animation.
            tempRotationScaling.IsServiceReq = this.IsServiceReq;
            tempRotationScaling.SelectedDeviceIndex = this.SelectedDeviceIndex;
            for (int i = 0; i < Utils.NUMDISPLAYS; i++)
            {
                tempRotationScaling.RotationScaling[i] = (CRotationScaling)this.RotationScaling[i].Clone();
            }
            return tempRotationScaling;
        }
    }
    public class CCustomModeDevice : CDevice
    {
        public List<string> SupportedStandards = new List<string>();

        bool _IsBasicSupported = false;
        public bool IsBasicSupported
        {
            get { return _IsBasicSupported; }
            set { _IsBasicSupported = value; }
        }

        bool _IsAdvancedSupported = false;
        public bool IsAdvancedSupported
        {
            get { return _IsAdvancedSupported; }
            set { _IsAdvancedSupported = value; }
        }

        bool _IsInterlacedSupported = false;
        public bool IsInterlacedSupported
        {
            get { return _IsInterlacedSupported; }
            set { _IsInterlacedSupported = value; }
        }

        /// <summary>
        /// Only the device ID is set; all support flags start false.
        /// </summary>
        public CCustomModeDevice(uint DevID)
        {
            U32DeviceID = DevID;
        }
        public override string ToString()
        {
            // Shown text is the device's display name, for lists that use ToString.
            return Utils.GetDeviceDisplayStrings(U32DeviceID);
        }
    }
    public class CCustomModeBaseClass : FuncBaseClass
    {
        //Member which is used to state that a new mode(basic or advanced) needs to be added to the system settings.
        bool _IsForceModeAddition = false;
        public bool IsForceModeAddition
        {
            get { return _IsForceModeAddition; }
            set { _IsForceModeAddition = value; }
        }

        uint _Flags = 0;
        public uint Flags
        {
            get { return _Flags; }
            set { _Flags = value; }
        }

        uint _ErrorCode = 0;
        public uint ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }

        //List containing all the modes that needs to be added.
        public List<ServiceLibrary.CDisplayConfig.CBasicCustomMode> AddedModes = new List<ServiceLibrary.CDisplayConfig.CBasicCustomMode>();

        //List containing all the modes that needs to be removed.
        public List<int> RemoveModes = new List<int>();
    }
    /// <summary>
    /// CUstomMode - Contains Timing Info
    /// </summary>
    public class CBasicCustomMode : CCustomModeBaseClass
    {
        public ServiceLibrary.CDisplayConfig.CBasicCustomMode Mode = new ServiceLibrary.CDisplayConfig.CBasicCustomMode();
    }
    /// <summary>
    /// CUstomMode - Contains Timing Info,Flags,Timing Enum ID
    /// </summary>
    public class CAdvCustomMode : CCustomModeBaseClass
    {
        //Member AdvMode is used while adding advanced Timing for some particular mode.
        public ServiceLibrary.CDisplayConfig.CAdvCustomMode AdvMode = new ServiceLibrary.CDisplayConfig.CAdvCustomMode();

        bool _IsTimingInfo = false;
        public bool IsTimingInfo
        {
            get { return _IsTimingInfo; }
            set
            {
                _IsTimingInfo = value;
            }
        }

        bool _IsCurrentTiming = false;       
        public bool IsCurrentTiming
        {
            get { return _IsCurrentTiming; }
            set { _IsCurrentTiming = value; }
        }

        //Member Basic mode used while deleting modes
        public ServiceLibrary.CDisplayConfig.CBasicCustomMode BasicMode = new ServiceLibrary.CDisplayConfig.CBasicCustomMode();
    }
    /// <summary>
    /// CustomMode 
    /// </summary>
    public class CCustomModes : FuncBaseClass
	{
		uint _Flags = 0;
        public uint Flags
        {
            get { return _Flags; }
            set { _Flags = value; }
        }

        //Holds device id - information about the current device which invokes custommode class.
        public CDevice DisplayDev = new CDevice();

        //Member BasicCustomMode used to retrieve information from user to add customMode.
        public CBasicCustomMode BasicCustomMode = new CBasicCustomMode();

        //Member AdvCustomMode used to retrieve information from user to add Advanced Timing.
        public CAdvCustomMode AdvCustomMode = new CAdvCustomMode();

        //List holding the information related to each device which has custom mode options set in their 
        //driver priority file.
        public List<CCustomModeDevice> DeviceList = new List<CCustomModeDevice>();
    }

    public class DisplaySettings : FuncBaseClass
	{
		public delegate void StateChangedDelegate(object aService);
        private StateChangedDelegate stateChangedHandlers;
        public event StateChangedDelegate StatesChanged
        {
            add
            {
                StateChangedDelegate tempDel = stateChangedHandlers;
                StateChangedDelegate original;
                do
                {
                    original = tempDel;
                    StateChangedDelegate modified = (StateChangedDelegate)Delegate.Combine(original, value);
                    tempDel = System.Threading.Interlocked.CompareExchange(ref stateChangedHandlers, modified, original);

                } while (tempDel != original);
            }

            remove
            {
                StateChangedDelegate tempDel = stateChangedHandlers;
                StateChangedDelegate original;
                do
                {
                    original = tempDel;
                    StateChangedDelegate modified = (StateChangedDelegate)Delegate.Remove(original, value);
                    tempDel = System.Threading.Interlocked.CompareExchange(ref stateChangedHandlers, modified, original);
                } while (tempDel != original);
            }
        }

        private object _displayInstance;
        public object DisplayInstance
        {
            // Setting this notifies subscribers.
            set
            {
                _displayInstance = value;
                stateChangedHandlers?.Invoke(_displayInstance);
            }
        }


        // Variables
        public CDeviceData DeviceData = new CDeviceData();
        public CResolutionData ResolutionData = new CResolutionData();
        public CRotationScalingData RotationScalingData = new CRotationScalingData();
        public CColorData colorData = new CColorData();
        public CCustomModes CustomModes = new CCustomModes();
        /// <summary>
        /// Together with currentPath this records a change in the number of connected displays
        /// between refreshes.
        /// </summary>
        public uint previousPath = 0; 		// Value indicating number of connected Displays
        public uint currentPath = 0;
        public bool bUpdateOnlyScaling = false;
        /// <summary>
        /// -1 means no tab has changes yet.
        /// </summary>
        public int OnlyDispSettingsChanged = -1; //Added to see which tab has changes in it.
	}
}
