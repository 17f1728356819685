/*
 * Holds the settings objects the UI keeps for hotkeys, 3D options, power, color and display
 * details, and reads most of their state from the display service library and the registry.
 * HotKeySettings fills per-index label and default-action tables from resources, stores the hotkey
 * enable flag in the registry, and decides for each hotkey index whether the attached displays,
 * rotation mask, S3D caps or OS allow it. Its panel-fitting check rebuilds two scaling masks by
 * walking the current display topology path by path. The classes with a StatesChanged event share
 * one pattern: a compare-and-swap add/remove accessor, and a write-only instance property whose
 * setter raises the event.
 */
using System;

namespace GfxUIMetro
{
    /// <summary>
    /// Hotkey model indexed by MainWindow.HotkeyIndex values cast to uint, with HotKeys,
    /// hotKeyStringList and hotKeyActionList as parallel arrays of HotkeyCount entries, so one
    /// index addresses the same hotkey in all three.
    /// </summary>
    public class HotKeySettings : FuncBaseClass, ICloneable
    {
        public delegate void StateChangedDelegate(object aService);

        /// <summary>
        /// Length of HotKeys and both lookup tables, so valid indexes run 0 to 14; an index with no
        /// case in the constructor switch keeps null in both tables.
        /// </summary>
        private const uint HotkeyCount = 15;

        /// <summary>
        /// Backing invocation list for StatesChanged; it is read or written only by the event
        /// accessors and the HKInstance setter.
        /// </summary>
        private StateChangedDelegate hotKeyStatesChanged;
        
        public event StateChangedDelegate StatesChanged
        {
            // Snapshots the field, builds a combined delegate and installs it with CompareExchange
            // only if the field still holds the snapshot; if another thread changed it in between,
            // the loop retries with the value CompareExchange returned, so concurrent add calls do
            // not drop each other's handlers.
            add
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = hotKeyStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)Delegate.Combine(tempStatesChanged, value);
                    oldState= System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref hotKeyStatesChanged, newStatesChanged, tempStatesChanged);
                }
                while ((object)oldState != (object)tempStatesChanged);
            }
            // Same retry loop with Delegate.Remove; removing a handler that is not in the list
            // yields the list unchanged, and removing the last one leaves the field null.
            remove
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = hotKeyStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)Delegate.Remove(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref hotKeyStatesChanged, newStatesChanged, tempStatesChanged);
                }
                while ((object)oldState != (object)tempStatesChanged);
            }
        }
        /// <summary>
        /// The new instance runs the constructor, which reloads both resource tables and fills
        /// HotKeys with empty entries; each entry is then replaced by a memberwise copy of this
        /// instance's entry, and since those hold only strings and a bool, editing a copied entry
        /// leaves the original untouched.
        /// </summary>
        public object Clone()
        {
            HotKeySettings sys = new HotKeySettings();
            for (int i = 0; i<HotKeys.Length; i++)
            {
                sys.HotKeys[i] =  (HotKeyCollection)HotKeys[i].Clone();
            }
            return sys;
        }
        /// <summary>
        /// Last value assigned through HKInstance; it is also the argument handed to StatesChanged
        /// subscribers.
        /// </summary>
        private object _hKeyInstance;


        /// <summary>
        /// Setting this raises StatesChanged straight away.
        /// </summary>
        public object HKInstance
        {
       
                        set
            {
                _hKeyInstance = value;
                // The event fires on every assignment, even when the new value equals the old one;
                // with no subscribers the null-conditional call does nothing.
                this.hotKeyStatesChanged?.Invoke(this._hKeyInstance);
            }
        }
        public MainWindow parentWnd;
        /// <summary>
        /// Per-hotkey record of four string IDs and a change flag with plain accessors and no
        /// validation; a new entry starts with all strings null and IsChanged false.
        /// </summary>
        public class HotKeyCollection : ICloneable
        {
            private bool bIsChanged;

            public bool IsChanged
            {
                get { return this.bIsChanged; }
                set { this.bIsChanged = value; }
            }

            private string defaultActionID;
            private string currentActionID;
            private string actionID;
            private string stringID;

            public string DefaultActionID
            {
                get { return defaultActionID; }
                set
                {
                    defaultActionID = value;
                }
            }

            public string CurrentActionID
            {
                get { return this.currentActionID; }
                set
                {
                    this.currentActionID = value;
                }
            }

            public string ActionID
            {
                get { return this.actionID; }
                set
                {
                    this.actionID = value;
                }
            }

            public string StringID
            {
                get { return this.stringID; }
                set
                {
                    this.stringID = value;
                }
            }
            /// <summary>
            /// A shallow copy is enough here because every field is a string or a bool, so the copy
            /// shares no mutable state with its source.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }
        }
        /// <summary>
        /// Filled by the constructor with one empty entry per index, so after construction no slot
        /// is null.
        /// </summary>
        public HotKeyCollection[] HotKeys;

        /// <summary>
        /// Per-index label text loaded from resources in the constructor; its values are the
        /// strings MapToCustomizationSupportedStrings compares against.
        /// </summary>
        private string[] hotKeyActionList = new string[HotkeyCount];
        /// <summary>
        /// Per-index default action text loaded from resources, read back through HotKeyActionID.
        /// </summary>
        private string[] hotKeyStringList = new string[HotkeyCount];
        
        /// <summary>
        /// Walks every index from 0 to HotkeyCount - 1 and maps the known HotkeyIndex values to a
        /// pair of resource keys, one for the label and one for the default action.
        /// </summary>
        public HotKeySettings()
        {
            HotKeys = new HotKeyCollection[HotkeyCount];
            
            for (uint i = 0; i < HotkeyCount; i++)
            {
                switch (i)
                {
                    case (uint)MainWindow.HotkeyIndex.HotkeyMainUIMenu:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyEnableMainUIMenu");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionMainUIMenuDefault");
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyDisplaySwithching:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyEnableDisplaySwitching");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionDispSwitDefault");
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyPanelFitting:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyEnablePanelFitting");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionPanelFittingDefault");
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyEnableS3D:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyEnableS3D");                        
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionS3DDefault");
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyLaunchIntelGfxUI:
                        // The label key depends on the gfxFunc graphics check;
                        // MapToCustomizationSupportedStrings makes the same choice, so this label
                        // maps back to its action ID.
                        hotKeyStringList[i] = Utils.LoadResource(gfxFunc.IsIrisGraphics()?"HotkeyLaunchUIForIris":"HotkeyLaunchUI");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionUILaunchDefault"); 
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyRotateZero:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyRotateZero");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionRotateZeroDefault");
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyRotate90:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyRotate90");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionRotate90Default");
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyRotate180:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyRotate180");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionRotate180Default");
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyRotate270:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyRotate270");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionRotate270Default");
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyLaunchTVWizard:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyLaunchTVWizard");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionLaunchTVWDefault");
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyStaticDetection:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyStaticDetection");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionSDDefault");
                        break;
                    case (uint)MainWindow.HotkeyIndex.HotkeyGraphicsDefaults:
                        hotKeyStringList[i] = Utils.LoadResource("HotkeyGraphicsDefaults");
                        hotKeyActionList[i] = Utils.LoadResource("HotkeyActionRestoreGraphicsDefault");
                        break;
                    // Indexes without a named hotkey get null in both tables, which
                    // HotKeyStringName and HotKeyActionID then return.
                    default:
                        hotKeyStringList[i] = null;
                        hotKeyActionList[i] = null;
                        break;
                }
                // Runs for every index, matched or not, so HotKeys has an entry even where both
                // tables hold null.
                HotKeys[i] = new HotKeyCollection();
            }
        
            // Nothing before this line sets HotkeysEnabledInt, so both values start at 0 until
            // GetHotKeyStatusFromRegistry or SaveHotKeyStatusToRegistry sets the current one.
            BackupHotkeysEnabledInt = this.HotkeysEnabledInt;
        }

        /// <summary>
        /// Reloads each label resource and compares it with ordinal, case-sensitive string
        /// equality; the first match returns its fixed action ID string, and no match, null input
        /// included, returns null.
        /// </summary>
        public string MapToCustomizationSupportedStrings(string hkeyString)
        {
            string actionID = null;
            if (hkeyString == Utils.LoadResource("HotkeyEnableDisplaySwitching"))
            {
                actionID = "3101";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyEnablePanelFitting"))
            {
                actionID = "3105";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyEnableS3D"))
            {
                actionID = "3121";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyEnableMainUIMenu"))
            {
                actionID = "9530";
            }
            else if (hkeyString == Utils.LoadResource(gfxFunc.IsIrisGraphics() ? "HotkeyLaunchUIForIris" : "HotkeyLaunchUI"))
            {
                actionID = "3106";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyRotateZero"))
            {
                actionID = "3107";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyRotate90"))
            {
                actionID = "3108";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyRotate180"))
            {
                actionID = "3109";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyRotate270"))
            {
                actionID = "3110";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyGraphicsDefaults"))
            {
                actionID = "4528";
            }
            else if (hkeyString == Utils.LoadResource("HotkeyStaticDetection"))
            {
                actionID = "9352";
            }

            return actionID;
        }

        /// <summary>
        /// Sets HotkeysEnabledInt to 1 or 0 first, then writes it as a DWORD named Enable under the
        /// current-user HotKeys key, which Registry.SetValue creates if missing. The in-memory
        /// value changes even when the write throws; any exception only makes the method return
        /// false.
        /// </summary>
        public bool SaveHotKeyStatusToRegistry(bool hKeyStatus)
        {
            bool RegStatus = false;
            if (hKeyStatus)
            {
                HotkeysEnabledInt = 1;
            }
            else
            {
                
                HotkeysEnabledInt = 0;
            }
            try
            {
                Microsoft.Win32.Registry.SetValue(@"HKEY_CURRENT_USER\Software\Intel\Display\igfxcui\HotKeys", "Enable", HotkeysEnabledInt,
                                                  Microsoft.Win32.RegistryValueKind.DWord);

                RegStatus = true;
            }
            catch (Exception)
            {
                RegStatus = false;
            }
            return RegStatus;
        }

        /// <summary>
        /// Lookup order is the current-user value, then the local-machine value, then a default of
        /// 1. The result is false only when the stored int is 0; any nonzero value, such as 2,
        /// reads as enabled.
        /// </summary>
        public bool GetHotKeyStatusFromRegistry()
        {
            bool bHotkeysEnabled;
            bHotkeysEnabled = true;

            try
            {
                Object kvalue = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\Software\Intel\Display\igfxcui\HotKeys", "Enable", null);

                if (kvalue != null)
                {
                    // The cast works only for a DWORD value; any other kind throws, the outer
                    // catch swallows it, and HotkeysEnabledInt keeps what it held before the call.
                    this.HotkeysEnabledInt = (int)kvalue;
                }
                else
                {
                    try
                    {
                        Object valueCheck = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Intel\Display\igfxcui\HotKeys", "Enable", null);

                        if (valueCheck != null)
                        {
                            this.HotkeysEnabledInt = (int)valueCheck;
                        }
                        else
                        {
                            // Neither hive has the value, so hotkeys count as enabled.
                            this.HotkeysEnabledInt = 1;
                        }
                    }
                    catch (Exception)
                    {
                    }

                }
            }
            catch (Exception)
            {
            }

            // The answer comes from the field rather than from a local, so when a read throws it
            // reflects the field's earlier value; with HKCU missing and HKLM set to 0, for
            // example, the field becomes 0 and the method returns false.
            if (this.HotkeysEnabledInt == 0)
            {
                bHotkeysEnabled = false;
            }

            return bHotkeysEnabled;
        }
        private int _iHotkeysEnabled;
        /// <summary>
        /// Save stores 1 for enabled and 0 for disabled, but the registry read path can store any
        /// DWORD here.
        /// </summary>
        public int HotkeysEnabledInt
        {
          

            get { return this._iHotkeysEnabled; }
            set
            {
                this._iHotkeysEnabled = value;
            }
        }
        private int _iBackupHotkeysEnabled;
    
        /// <summary>
        /// Set to the current enable value in the constructor; this class never reads it again.
        /// </summary>
        public int BackupHotkeysEnabledInt
        {
            

            get { return _iBackupHotkeysEnabled; }
            set
            {

                this._iBackupHotkeysEnabled = value;

            }
        }

        private uint _uiSupRotations;
        /// <summary>
        /// Every get queries the rotation interface again and overwrites the cached field, so each
        /// rotation case in GetIsHotkeySupported sees the live mask.
        /// </summary>
        public uint SupportedRotation
        {
       
            get
            {
                _uiSupRotations = ServiceLibrary.CRotationInterface.GetHotkeyRotationCapability();
                return _uiSupRotations;
            }
        }

        /// <summary>
        /// Each case passes only if its label resource is non-empty and, where present, its
        /// capability test succeeds. Indexes with no case, HotkeyLaunchTVWizard among them, return
        /// false.
        /// </summary>
        public bool GetIsHotkeySupported(uint hKeyIndex, ServiceLibrary.CDevice DetectedDevs)
        {
            bool bIsDeviceSupported = false;

            string hotkeyStr;
            //First, Check for device capability
            switch (hKeyIndex)
            {
                case (uint)MainWindow.HotkeyIndex.HotkeyMainUIMenu:
                    hotkeyStr = Utils.LoadResource("HotkeyEnableMainUIMenu");
                    if (hotkeyStr.Length > 0)
                    {
                        // The main menu hotkey counts as supported when any of the display
                        // switching, panel fitting or S3D checks passes.
                        if (IsDisplaySwitchingMenuSupported(ref DetectedDevs) || IsPanelFittingMenuSupported(ref DetectedDevs) || IsS3DSupported())
                        {
                            bIsDeviceSupported = true;
                        }                        
                    }
                    break;
                case (uint)MainWindow.HotkeyIndex.HotkeyDisplaySwithching:
                    hotkeyStr = Utils.LoadResource("HotkeyEnableDisplaySwitching");
                    if (hotkeyStr.Length > 0)
                    {
                        if (IsDisplaySwitchingMenuSupported(ref DetectedDevs))
                        {
                            bIsDeviceSupported = true;
                        }
                    }
                    break;
                case (uint)MainWindow.HotkeyIndex.HotkeyPanelFitting:
                    hotkeyStr = Utils.LoadResource("HotkeyEnablePanelFitting");
                    if (hotkeyStr.Length > 0)
                    {
                        if (IsPanelFittingMenuSupported(ref DetectedDevs))
                        {
                            bIsDeviceSupported = true;
                        }
                    }
                    break;
                case (uint)MainWindow.HotkeyIndex.HotkeyEnableS3D:
                     hotkeyStr = Utils.LoadResource("HotkeyEnableS3D");
                     if (hotkeyStr.Length > 0)
                     {
                         if (IsS3DSupported())
                         {
                             bIsDeviceSupported = true;
                         }
                     }
                     break;
                case (uint)MainWindow.HotkeyIndex.HotkeyLaunchIntelGfxUI:
                    hotkeyStr = Utils.LoadResource("HotkeyLaunchUI");
                    if (hotkeyStr.Length > 0)
                    {
                        // Launch UI and graphics defaults have no capability test, so a non-empty
                        // label is enough.
                        bIsDeviceSupported = true;
                    }                
                    break;
                case (uint)MainWindow.HotkeyIndex.HotkeyRotateZero:
                    hotkeyStr = Utils.LoadResource("HotkeyRotateZero");
                    if (hotkeyStr.Length > 0)
                    {
                        // Each rotation hotkey tests one bit of the mask: 8 for zero, 1 for 90, 2
                        // for 180, 4 for 270. With a mask of 5, for example, 5 & 1 = 1 and 5 & 4 =
                        // 4 pass, so 90 and 270 are supported, while 5 & 8 = 0 rejects zero.
                        if ((this.SupportedRotation & 8u) == 8u)
                        {
                            bIsDeviceSupported = true;
                        }
                    }
                    break;               
                case (uint)MainWindow.HotkeyIndex.HotkeyRotate90:
                    hotkeyStr = Utils.LoadResource("HotkeyRotate90");
                    if (hotkeyStr.Length > 0)
                    {
                        if ((this.SupportedRotation & 1u) == 1u)
                        {
                            bIsDeviceSupported = true;
                        }
                    }
                    break;                
                case (uint)MainWindow.HotkeyIndex.HotkeyRotate180:
                    hotkeyStr = Utils.LoadResource("HotkeyRotate180");
                    if (hotkeyStr.Length > 0)
                    {
                        if ((this.SupportedRotation & 2u) == 2u)
                        {
                            bIsDeviceSupported = true;
                        }
                    }
                    break;
                case (uint)MainWindow.HotkeyIndex.HotkeyRotate270:
                    hotkeyStr = Utils.LoadResource("HotkeyRotate270");
                    if (hotkeyStr.Length > 0)
                    {
                        if ((this.SupportedRotation & 4u) == 4u)
                        {
                            bIsDeviceSupported = true;
                        }
                    }
                    break;                                   
                case (uint)MainWindow.HotkeyIndex.HotkeyStaticDetection:
                    hotkeyStr = Utils.LoadResource("HotkeyStaticDetection");
                    if (hotkeyStr.Length > 0)
                    {
                        if (IsStaticDetectionSupported())
                        {
                            bIsDeviceSupported = true;
                        }
                    }
                    break;
                case (uint)MainWindow.HotkeyIndex.HotkeyGraphicsDefaults:
                    hotkeyStr = Utils.LoadResource("HotkeyGraphicsDefaults");
                    if (hotkeyStr.Length > 0)
                    {
                        bIsDeviceSupported = true;
                    }
                    break;
            }

            return bIsDeviceSupported;
        }

        /// <summary>
        /// Plain table lookup; an index of 15 or more throws IndexOutOfRangeException, and an index
        /// without a resource case returns null.
        /// </summary>
        public string HotKeyStringName(uint hKeyIndex)
        {
            return hotKeyStringList[hKeyIndex];
        }

        /// <summary>
        /// Same indexing rules as HotKeyStringName, applied to the default action table.
        /// </summary>
        public string HotKeyActionID(uint hKeyIndex)
        {
            return hotKeyActionList[hKeyIndex];
        }

        /// <summary>
        /// True when any of the four device-type queries is true; an exception from the device
        /// object leaves the result false.
        /// </summary>
        public bool IsDisplaySwitchingMenuSupported(ref ServiceLibrary.CDevice DetectedDevs)
        {
            bool retValue = false;

            try
            {
                if (DetectedDevs.IsCRT() || DetectedDevs.IsLFP() || DetectedDevs.IsDFP() || DetectedDevs.IsTV())
                {
                    retValue = true;
                }
                else
                {
                    retValue = false;
                }
            }
            catch (Exception)
            {
            }
            return retValue;
        }
        /// <summary>
        /// When IsScalingHKeyMultiDisp is true, CRT, LFP or TV devices qualify, and a DFP qualifies
        /// only if the rebuilt supported mask is nonzero; the DFP test never clears a true already
        /// set. Otherwise only a DFP qualifies. An exception keeps whatever value was set before
        /// it.
        /// </summary>
        public bool IsPanelFittingMenuSupported(ref ServiceLibrary.CDevice DetectedDevs)
        {
            bool retValue = false;
            try
            {
                if (IsScalingHKeyMultiDisp())
                {
                    if (DetectedDevs.IsCRT() || DetectedDevs.IsLFP() || DetectedDevs.IsTV())
                        retValue = true;

                    if (DetectedDevs.IsDFP())
                    {
                        // Rebuilds supportedScalingOptions and currentScalingOptions from the live
                        // topology before the mask is read, so it is never stale.
                        UpdateCurrentAndSupportedScaling();
                        if (supportedScalingOptions != 0)
                            retValue = true;
                    }
                }
                else if (DetectedDevs.IsDFP())
                {
                    retValue = true;
                }
                
            }
            catch (Exception)
            {
            }
            return retValue;

        }

        /// <summary>
        /// OR of the supported aspect masks of every display examined in the last
        /// UpdateCurrentAndSupportedScaling call.
        /// </summary>
        private uint supportedScalingOptions;
        /// <summary>
        /// Last nonzero current aspect option seen in that call; 0 if every display examined
        /// reported 0.
        /// </summary>
        private uint currentScalingOptions;

        /// <summary>
        /// Loads the current topology and, for each display path it accepts, copies device ID,
        /// mode, op mode and path index into one shared CAspectOptionsData, queries its aspect
        /// settings and merges the results into the two fields. For example, in clone mode with two
        /// paths reporting supported masks 0x3 and 0x5, supportedScalingOptions ends as 0x7.
        /// </summary>
        public void UpdateCurrentAndSupportedScaling()
        {
            ServiceLibrary.CDisplayConfig.CTopology displayConfig = new ServiceLibrary.CDisplayConfig.CTopology();
            ServiceLibrary.CDisplayConfig cDisplayConfig = new ServiceLibrary.CDisplayConfig();
            ServiceLibrary.CDevice DetectedDevs = new ServiceLibrary.CDevice();
            cDisplayConfig.GetAvailableDevices(ref DetectedDevs);

            if (cDisplayConfig != null)
                cDisplayConfig.GetConfiguration(ref displayConfig);

            bool DisplayType1 = false, DisplayType2 = false, DisplayType3 = false;
            int index = 0;

            // Both fields are reset before the walk, so an early return leaves them holding only
            // what was merged up to that point.
            currentScalingOptions = 0;
            supportedScalingOptions = 0;

            ServiceLibrary.CDisplayConfig.CAspectOptions CAspectOptionsData = new ServiceLibrary.CDisplayConfig.CAspectOptions();

            for (index = 0; displayConfig != null && index < displayConfig.U32NumOfPaths; index++)
            {
                // In SPSD, twin or clone mode every path is taken in order, provided its ordinal
                // is 1, 2 or 3.
                if (displayConfig.OpMode.IsSPSD || displayConfig.OpMode.IsTwin || displayConfig.OpMode.IsClone)
                {
                    if (displayConfig.PathInfo[index].EImpOrdinal == ServiceLibrary.CDisplayConfig.Imp_Ordinal.IMP_ORDINAL1)
                    {
                        DisplayType1 = true;
                    }
                    else if (displayConfig.PathInfo[index].EImpOrdinal == ServiceLibrary.CDisplayConfig.Imp_Ordinal.IMP_ORDINAL2)
                    {
                        DisplayType2 = true;
                    }
                    else if (displayConfig.PathInfo[index].EImpOrdinal == ServiceLibrary.CDisplayConfig.Imp_Ordinal.IMP_ORDINAL3)
                    {
                        DisplayType3 = true;
                    }
                    else
                    {
                        // An unrecognised ordinal ends the whole method, so later paths are not
                        // queried; on the first path this leaves both masks at 0.
                        return; //Display invalid
                    }

                    // CAspectOptionsData is reused for every path, so any field not overwritten
                    // here keeps the previous path's value, and Views.Devices collects one entry
                    // per accepted index.
                    CAspectOptionsData.curDevice.U32DeviceID = displayConfig.PathInfo[index].TargetDevice.U32DeviceID;
                    CAspectOptionsData.currentMode.U16HzRes = displayConfig.PathInfo[index].currentMode.U16HzRes;
                    CAspectOptionsData.currentMode.U16VtRes = displayConfig.PathInfo[index].currentMode.U16VtRes;
                    displayConfig.OpMode.Copy(ref CAspectOptionsData.OpMode);
                    CAspectOptionsData.u16DeviceIndex = (ushort)index;
                    CAspectOptionsData.currentMode.U16RefreshRate = displayConfig.PathInfo[index].currentMode.U16RefreshRate;
                    CAspectOptionsData.currentMode.U16PixelDepth = displayConfig.PathInfo[index].currentMode.U16PixelDepth;
                    CAspectOptionsData.currentMode.BInterlaceFlag = displayConfig.PathInfo[index].currentMode.BInterlaceFlag;
                    CAspectOptionsData.Views.Devices[index].U32DeviceID = displayConfig.PathInfo[index].TargetDevice.U32DeviceID;
                }
                else if (displayConfig.OpMode.IsExtended)
                {

                    System.Drawing.Point point;
                    // Until a display has been taken in extended mode, the code scans for the path
                    // whose rectangle contains the origin.
                    if (!(DisplayType1 || DisplayType2 || DisplayType3))
                    {

                        //In Extended mode, we need a point which maps to device
                        point = new System.Drawing.Point();

                        for (index = 0; displayConfig != null && index < displayConfig.U32NumOfPaths; index++)
                        {
                            if ((point.X >= displayConfig.PathInfo[index].Position.ILeft &&
                            point.X <= displayConfig.PathInfo[index].Position.IRight) &&
                            (point.Y >= displayConfig.PathInfo[index].Position.ITop &&
                            point.Y <= displayConfig.PathInfo[index].Position.IBottom))
                            {
                                if (displayConfig.PathInfo[index].EImpOrdinal == ServiceLibrary.CDisplayConfig.Imp_Ordinal.IMP_ORDINAL1)
                                {
                                    DisplayType1 = true;
                                }
                                else if (displayConfig.PathInfo[index].EImpOrdinal == ServiceLibrary.CDisplayConfig.Imp_Ordinal.IMP_ORDINAL2)
                                {
                                    DisplayType2 = true;
                                }
                                else if (displayConfig.PathInfo[index].EImpOrdinal == ServiceLibrary.CDisplayConfig.Imp_Ordinal.IMP_ORDINAL3)
                                {
                                    DisplayType3 = true;
                                }
                                else
                                {
                                    // A path that contains the origin but has an unrecognised
                                    // ordinal is skipped, and the scan moves on to the next path.
                                    continue;
                                }
                                CAspectOptionsData.curDevice.U32DeviceID = displayConfig.PathInfo[index].TargetDevice.U32DeviceID;
                                CAspectOptionsData.currentMode.U16HzRes = displayConfig.PathInfo[index].currentMode.U16HzRes;
                                CAspectOptionsData.currentMode.U16VtRes = displayConfig.PathInfo[index].currentMode.U16VtRes;
                                displayConfig.OpMode.Copy(ref CAspectOptionsData.OpMode);
                                CAspectOptionsData.u16DeviceIndex = (ushort)index;
                                CAspectOptionsData.currentMode.U16RefreshRate = displayConfig.PathInfo[index].currentMode.U16RefreshRate;
                                CAspectOptionsData.currentMode.U16PixelDepth = displayConfig.PathInfo[index].currentMode.U16PixelDepth;
                                CAspectOptionsData.currentMode.BInterlaceFlag = displayConfig.PathInfo[index].currentMode.BInterlaceFlag;
                                CAspectOptionsData.Views.Devices[index].U32DeviceID = displayConfig.PathInfo[index].TargetDevice.U32DeviceID;

                                // The index is set to -1, so when the outer loop increments it the
                                // scan starts again at path 0. A display has now been found, so
                                // the next passes take the per-ordinal branch, and each ordinal
                                // is handled only once.
                                index = -1;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Once the origin display is taken, each later path is processed only on
                        // the first occurrence of its ordinal; a repeat, including the origin
                        // display met again in the rescan, hits continue and skips the aspect
                        // query as well.
                        if (displayConfig.PathInfo[index].EImpOrdinal == ServiceLibrary.CDisplayConfig.Imp_Ordinal.IMP_ORDINAL1)
                        {
                            if (DisplayType1)
                            {
                                continue;
                            }
                            DisplayType1 = true;
                        }
                        else if (displayConfig.PathInfo[index].EImpOrdinal == ServiceLibrary.CDisplayConfig.Imp_Ordinal.IMP_ORDINAL2)
                        {
                            if (DisplayType2)
                            {
                                continue;
                            }
                            DisplayType2 = true;
                        }
                        else if (displayConfig.PathInfo[index].EImpOrdinal == ServiceLibrary.CDisplayConfig.Imp_Ordinal.IMP_ORDINAL3)
                        {
                            if (DisplayType3)
                            {
                                continue;
                            }
                            DisplayType3 = true;
                        }
                        else
                        {
                            continue;
                        }
                        CAspectOptionsData.curDevice.U32DeviceID = displayConfig.PathInfo[index].TargetDevice.U32DeviceID;
                        CAspectOptionsData.currentMode.U16HzRes = displayConfig.PathInfo[index].currentMode.U16HzRes;
                        CAspectOptionsData.currentMode.U16VtRes = displayConfig.PathInfo[index].currentMode.U16VtRes;
                        displayConfig.OpMode.Copy(ref CAspectOptionsData.OpMode);
                        CAspectOptionsData.u16DeviceIndex = (ushort)index;
                        CAspectOptionsData.currentMode.U16RefreshRate = displayConfig.PathInfo[index].currentMode.U16RefreshRate;
                        CAspectOptionsData.currentMode.U16PixelDepth = displayConfig.PathInfo[index].currentMode.U16PixelDepth;
                        CAspectOptionsData.currentMode.BInterlaceFlag = displayConfig.PathInfo[index].currentMode.BInterlaceFlag;
                        CAspectOptionsData.Views.Devices[index].U32DeviceID = displayConfig.PathInfo[index].TargetDevice.U32DeviceID;
                    }
                }

                // After the origin display is found the index is -1 here, so the check below
                // passes and that display is queried before the outer loop resets the index to 0.
                // If no path contains the origin, no flag is set, nothing is queried and the loop
                // ends.
                if (DisplayType1 || DisplayType2 || DisplayType3)
                {
                    // Paths with index 4 or higher are copied into CAspectOptionsData but never
                    // queried.
                    if (index < 4)
                    {
                        cDisplayConfig.GetAspectRatioSettings(ref CAspectOptionsData);
                        // A zero current option does not overwrite a nonzero one found earlier in
                        // the walk.
                        if (CAspectOptionsData.u32CurrentAspectOption != 0)
                        {
                            this.currentScalingOptions = CAspectOptionsData.u32CurrentAspectOption;
                        }
                        this.supportedScalingOptions |= CAspectOptionsData.u32SupportedAspectOption;
                    }
                }
            }


        }

        /// <summary>
        /// Reads ExpansionAllDisplay under the local-machine hkcmd key with a default of 1, so a
        /// missing value reads as true. A missing key makes GetValue return null and the result
        /// false, only an exact 1 gives true, and a non-DWORD value throws in the cast, which is
        /// caught and gives false.
        /// </summary>
        public bool IsScalingHKeyMultiDisp()
        {
            bool retValue = false;
            try
            {
                Object kvalue = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Intel\Display\igfxcui\hkcmd", "ExpansionAllDisplay", 1);
                if (kvalue != null)
                {

                    if (1 == (int)kvalue)
                    {
                        retValue = true;
                    }
                    else
                    {
                        retValue = false;
                    }                   
                }
            }
            catch (Exception)
            {
            }
            return retValue;
        }

        /// <summary>
        /// The library is queried only when the OS major and minor versions equal the Utils XP
        /// constants; on every other version the result is false without any library call.
        /// </summary>
        public bool IsStaticDetectionSupported()
        {
            bool bRes;

            int versionMinorInt;            

            bRes = false;

            // Get OS minor version
            versionMinorInt = System.Environment.OSVersion.Version.Minor;


            // Check if it is being supported
            if (System.Environment.OSVersion.Version.Major == (int)Utils.OS_INFO.OSMAJORVERSION_XP && versionMinorInt == (uint)Utils.OS_INFO.OSMINORVERSION_XP)
            {
                ServiceLibrary.Settings.GetStaticDetection(ref bRes);
            }
            else
            {
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// Fails fast when the system configuration cannot be read. Otherwise it asks for S3D caps
        /// for each of the Utils.NUMDISPLAYS configured slots, using that slot's device ID, and
        /// stops at the first slot that succeeds.
        /// </summary>
        public bool IsS3DSupported()
        {
            bool s3dEnabled = false;

            ServiceLibrary.CDisplayConfig DisplayConfig = new ServiceLibrary.CDisplayConfig();
            ServiceLibrary.CDisplayConfig.CSystemConfig SystemConfigData = new ServiceLibrary.CDisplayConfig.CSystemConfig();
            if (DisplayConfig.GetConfiguration(ref SystemConfigData))
            {
                int iDispNum = 0;

                for (iDispNum = 0; iDispNum < (uint)Utils.NUMDISPLAYS; iDispNum++)
                {
                    ServiceLibrary.CDisplayConfig.CS3DCaps ps3DCapsInit = new ServiceLibrary.CDisplayConfig.CS3DCaps();
                    ps3DCapsInit.DisplayDev.U32DeviceID = SystemConfigData.DispCfg[iDispNum].DisplayDev.U32DeviceID;
                    
                    // supports S3D 3D Vision
                    if (DisplayConfig.GetS3DCaps(ref ps3DCapsInit))
                    {
                        s3dEnabled = true;                        
                        break;
                    }
                }
            }

            return s3dEnabled;
        }
    }

    /// <summary>
    /// Holds a current value (Val) and a default (Def) for each of five 3D options as plain uints
    /// with no range checks, plus the same StatesChanged pattern as HotKeySettings.
    /// </summary>
    public class ThreeDSettings : FuncBaseClass, ICloneable
    {
        public delegate void StateChangedDelegate(object aService);

        private StateChangedDelegate threeDStatesChanged;

        /// <summary>
        /// Same compare-and-swap add/remove loop as HotKeySettings.StatesChanged, applied to
        /// threeDStatesChanged.
        /// </summary>
        public event StateChangedDelegate StatesChanged
        {
            add
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = threeDStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)Delegate.Combine(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref threeDStatesChanged, newStatesChanged, tempStatesChanged);
                }
                while ((object)oldState != (object)tempStatesChanged);
            }
            remove
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = threeDStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)Delegate.Remove(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref threeDStatesChanged, newStatesChanged, tempStatesChanged);
                }
                while ((object)oldState != (object)tempStatesChanged);
            }
        }
        /// <summary>
        /// MemberwiseClone also copies the delegate field, so the copy starts with the handlers
        /// subscribed at that moment; since delegates are immutable, later subscriptions on either
        /// object do not reach the other.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        /// <summary>
        /// Each Val/Def pair is plain storage; nothing here ties a value to its default or checks
        /// that it is a valid option.
        /// </summary>
        private uint _i32BasicVal;
        public uint I32BasicVal
        {
       
            get
            {
                return _i32BasicVal;
            }
            set
            {
                _i32BasicVal = value;
            }
        }
        private uint _i32BasicDef;
        public uint I32BasicDef
        {
       
            get
            {
                return _i32BasicDef;
            }
            set
            {
                _i32BasicDef = value;
            }
        }
        private uint _i32VertexProcessingVal;
        public uint I32VertexProcessingVal
        {
            
            get
            {
    
                return _i32VertexProcessingVal;
            }
            set
            {
            
                _i32VertexProcessingVal = value;
            }
        }
        private uint _i32VertexProcessingDef;
        public uint I32VertexProcessingDef
        {
            
            get
            {
      
                return _i32VertexProcessingDef;
            }
            set
            {
      
                _i32VertexProcessingDef = value;

            }
        }
        private uint _i32TextureQualityVal;        
        public uint I32TextureQualityVal
        {
          
            get
            {
          
                return _i32TextureQualityVal;
            }
            set
            {
        
                _i32TextureQualityVal = value;
            }
        }
        private uint _i32TextureQualityDef;
        public uint I32TextureQualityDef
        {        
            get
            {
                return _i32TextureQualityDef;
            }
            set
            {
                _i32TextureQualityDef = value;
            }
        }
        private uint _i32AnisotropicVal;
        public uint I32AnisotropicVal
        {          
            get
            {
                return _i32AnisotropicVal;
            }
            set
            {
                _i32AnisotropicVal = value;
            }
        }
        private uint _i32AnisotropicDef;
        public uint I32AnisotropicDef
        {          
            get
            {

                return _i32AnisotropicDef;

            }
            set
            {

                _i32AnisotropicDef = value;

            }
        }
        private uint _i32VSyncVal;
        public uint I32VSyncVal
        {
          
            get
            {
                return _i32VSyncVal;
            }
            set
            {
                _i32VSyncVal = value;
            }
        }
        private uint _i32VSyncDef;
        public uint I32VSyncDef
        {
           
            get
            {
       
                return _i32VSyncDef;
            }
            set
            {
               
                _i32VSyncDef = value;

            }
        }
        private uint _i32AILVal;
        public uint I32AILVal
        {
            
            get
            {
                return _i32AILVal;
            }
            set
            {
                _i32AILVal = value;
            }
        }
        private uint _i32AILDef;
        public uint I32AILDef
        {
        
            get
            {
      
                return _i32AILDef;
            }
            set
            {
                _i32AILDef = value;
            }
        }
        /// <summary>
        /// Last value assigned through D3DInstance; no getter exposes it.
        /// </summary>
        private object _d3dInstance;
        public object D3DInstance
        {
          
            set
            {
           
                _d3dInstance = value;
                // Same as HKInstance: assigning this raises StatesChanged.
                this.threeDStatesChanged?.Invoke(this._d3dInstance);
            }
        }

        /// <summary>
        /// Every value and default starts at 0 until a caller assigns them.
        /// </summary>
        public ThreeDSettings()
        {

        }
    }



    /// <summary>
    /// Power state holder: a library PowerInfo, a mobile chipset flag, the selected Service and a
    /// StatesChanged event that fires when GfxUIPowerInstance is assigned.
    /// </summary>
    public class CPower : FuncBaseClass, ICloneable
    {
        public ServiceLibrary.PowerInfo powerInfo = new ServiceLibrary.PowerInfo();
       /// <summary>
       /// Numbering starts at 1, so 0, which is default(PowerPolicies), is not a named member.
       /// </summary>
       public enum PowerPolicies
       {
           MaxBatteryLife = 1,
           Balanced,
           MaxPerformance
        };

        
        public enum Service
        {
            PowerPlan = 0,
            PowerFeature,
            ChipsetInfo
        };

        public delegate void StateChangedDelegate(object aService);
   
        private StateChangedDelegate powerStatesChanged;
        /// <summary>
        /// Starts at PowerPlan, the 0 member; Clone does not copy it, so a copy also starts at
        /// PowerPlan.
        /// </summary>
        public Service curService;
    
        /// <summary>
        /// Same compare-and-swap subscription loop as the other settings classes, applied to
        /// powerStatesChanged.
        /// </summary>
        public event StateChangedDelegate StatesChanged
        {
            add
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = powerStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)Delegate.Combine(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref powerStatesChanged, newStatesChanged, tempStatesChanged);
                }
                while ((object)oldState != (object)tempStatesChanged);
            }
            remove
            {
                StateChangedDelegate tempStatesChanged;
                StateChangedDelegate oldState = powerStatesChanged;
                do
                {
                    tempStatesChanged = oldState;
                    StateChangedDelegate newStatesChanged = (StateChangedDelegate)Delegate.Remove(tempStatesChanged, value);
                    oldState = System.Threading.Interlocked.CompareExchange<StateChangedDelegate>(ref powerStatesChanged, newStatesChanged, tempStatesChanged);
                }
                while ((object)oldState != (object)tempStatesChanged);
            }
        }
        private object _GfxUIPowerInstance;
        /// <summary>
        /// Each assignment stores the value and passes it to the current subscribers, even when it
        /// is unchanged.
        /// </summary>
        public object GfxUIPowerInstance
        {
            
            set
            {
                _GfxUIPowerInstance = value;
                this.powerStatesChanged?.Invoke(this._GfxUIPowerInstance);
            }
        }



        /// <summary>
        /// The new CPower builds its own PowerInfo, which is then replaced by a clone of this one.
        /// The delegate reference is copied, so the copy notifies the handlers subscribed at clone
        /// time, while later subscriptions stay separate.
        /// </summary>
        public  object Clone()
        {
             CPower sys = new CPower();
             sys.powerInfo = ((ServiceLibrary.PowerInfo)powerInfo.Clone());
             sys.bIsChipsetMobile = this.bIsChipsetMobile;
             sys.powerStatesChanged = powerStatesChanged;
             
             return sys;
        }

        public bool bIsChipsetMobile;
    }

    /// <summary>
    /// Extends the library ColorInfo with four service-request values and a Clone that copies each
    /// nested feature only when its support flag or a null check allows it.
    /// </summary>
    public class CColor : ServiceLibrary.ColorInfo, ICloneable
    {
        /// <summary>
        /// NumColors follows Blue and equals 3, the count of the colour members before it.
        /// </summary>
        public enum Colors
        {
            Red = 0,
            Green,
            Blue,
            NumColors
        };

        public const int GAMUTEXPANSIONDEFAULT = 5;        


        /// <summary>
        /// Plain uint storage like the three request values after it; nothing in this class reads
        /// them besides Clone.
        /// </summary>
        private uint _isServiceReq;        
        public uint IsServiceReq
        {
            
            get
            {     
                return _isServiceReq;
            }
            set
            {    
                _isServiceReq = value;
            }
        }

        private uint _isHLSServiceReq;        
        public uint IsHLSServiceReq
        {
            
            get
            {
                return _isHLSServiceReq;
            }
            set
            {      
                _isHLSServiceReq = value;

            }

        }

        private uint _isWGServiceReq;           
        public uint IsWGServiceReq
        {
            
            get
            {
                return _isWGServiceReq;
            }
            set
            {          
                _isWGServiceReq = value;

            }

        }

        private uint _isNGServiceReq;
        public uint IsNGServiceReq
        {
            
            get
            {
                return _isNGServiceReq;
            }
            set
            {
                _isNGServiceReq = value;
            }
        }
        
        /// <summary>
        /// The copy always gets a fresh GammaRamp, replaced by a clone of this one only when gamma
        /// is supported. Device, Gamma, Brightness and Contrast are copied only with gamma support,
        /// Hue and Saturation only with HLS support, and otherwise keep what a new CColor holds.
        /// The gamut objects are cloned only when non-null, and selectedColor is copied by
        /// assignment.
        /// </summary>
        public object Clone()
        {
            CColor sys = new CColor();
            sys.gammaRamp = new ServiceLibrary.GammaRamp();

            sys.IsServiceReq = IsServiceReq;
            sys.IsHLSServiceReq = IsHLSServiceReq;
            sys.IsWGServiceReq = IsWGServiceReq;
            sys.IsNGServiceReq = IsNGServiceReq;
            sys.bGammaSupport = bGammaSupport;
            sys.bHLSSupport = bHLSSupport;
            sys.selectedColor = selectedColor;
            if (bGammaSupport)
            {
                sys.device = ((ServiceLibrary.CDevice)device.Clone());
                sys.Gamma = (ServiceLibrary.ColorFeature)Gamma.Clone();
                sys.Brightness = (ServiceLibrary.ColorFeature)Brightness.Clone();
                sys.Contrast = (ServiceLibrary.ColorFeature)Contrast.Clone();
                sys.gammaRamp = (ServiceLibrary.GammaRamp)gammaRamp.Clone();
            }
            
            if (bHLSSupport)
            {
                sys.Hue = (ServiceLibrary.ColorFeature)Hue.Clone();
                sys.Saturation = (ServiceLibrary.ColorFeature)Saturation.Clone();
            }
            
            if (gamutExpansion != null)
            {
                sys.gamutExpansion = (ServiceLibrary.GamutExpansion)gamutExpansion.Clone();
            }

            if (narrowGamut != null)
            {
                sys.narrowGamut = (ServiceLibrary.NarrowGamut)narrowGamut.Clone();
            }


            return sys;
        }
    }

    /// <summary>
    /// Exposes the library EDID type under a local name and adds no members.
    /// </summary>
    public class CEdidInfo : ServiceLibrary.CEDID
    {
    }

    /// <summary>
    /// Exposes the library display configuration type under a local name and adds no members.
    /// </summary>
    public class CDisplayInfo : ServiceLibrary.CDisplayConfig
    {
    }

    /// <summary>
    /// Exposes the library settings type under a local name and adds no members.
    /// </summary>
    public class CSettings : ServiceLibrary.Settings
    {
    }

    /// <summary>
    /// Plain data holder for one display's details; every string field is null and both flags are
    /// false until a caller fills them.
    /// </summary>
    public class CDisplayInformation
    {
        public int i32Device;
        // bool to indicate wether the device is active or not
        public bool bActive;

        /// <summary>
        /// Defaults to false until a caller sets it.
        /// </summary>
        public bool bIsSupported;
       
        #region "Propeties for Display Information"

        /// <summary>
        /// Each field below is set independently; nothing in this class keeps them consistent with
        /// one another.
        /// </summary>
        public Utils.DFP_TYPES eDFPDevType;
        public string strDisplayType;
        public string strIsDPMSStandbySupported;
        public string strIsDPMSSuspendSupported;
        public string strIsActiveOffModeSupported;
        public string strGamma;
        public string strSerialNumber;
        public string strIsDDC2Supported;
        public string strHorSize;
        public string strVerSize;
        public string strDisplayName;
        public string strDisplayModes;
        public string strConnectorInfo;//LVDS/iDP connector info
        public string strDeviceType;
        #endregion
    }
}
