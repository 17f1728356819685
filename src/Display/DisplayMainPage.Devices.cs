/*
 * Keeps the display page's device and operating-mode pickers in step with the service data, and
 * rolls pending color, custom-scaling and collage edits back when the page is cancelled.
 * InitDeviceControls starts a refresh chain: UpdateModeAndDevices fills the operating-mode list,
 * UpdateActiveDevicesCombo fills the active-device count, UpdateDevicesCombos fills the per-slot
 * device lists, and UpdateDevicesComboSlection and UpdateDeviceSelectors finish by reloading color
 * data. Most steps set an IsServiceReq flag on a data object and then assign
 * dspSettings.DisplayInstance, so the flag has to be set before that assignment. The
 * IsInternalUpdate flag is raised around selection changes made by code, so the selection handlers
 * skip their work while the page fills its own controls. Backups (backupColorData,
 * backupScalingData and bBackupCollageEnableStatus) are captured while loading and are what
 * OnCancel restores from.
 */
namespace GfxUIMetro.Display
{
    using System.Drawing;
    using GfxUIMetro.Display;
    using GfxUIMetro.HelperClasses;
    using GfxUIMetro.HelperClasses.Win32API;
    using MetroIntelGenericUIFramework.UserControls;
    using ServiceLibrary;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Resources;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Animation;


    /// <summary>
    /// Interaction logic for DisplayMainPage.xaml
    /// </summary>
    public partial class DisplayMainPage : MainPage
    {
        #region Functions
        /// <summary>
        /// Returns true once any display slot differs from LastcolorData, the snapshot taken in
        /// UpdateDeviceSelectors. A slot is compared only when both sides have a color entry. Each
        /// of the three value indexes is checked in turn for brightness, contrast and gamma. Hue
        /// and saturation are checked when bHLSSupport is set. Otherwise gamut expansion is
        /// checked. The narrow-gamut enabled flag is checked in both cases. For example, a slot
        /// whose brightness is 50 on the current side and 55 in the snapshot makes the result true.
        /// </summary>
        private bool CompareColorDataWithLastAppliedData(CColorData colorData)
        {
            bool bRetVal = false;
            // Utils.NUMDISPLAYS bounds the slots, so both colors arrays must hold at least that
            // many entries; unused slots are skipped by the null check below.
            for (int intdevicecount = 0; intdevicecount < Utils.NUMDISPLAYS; intdevicecount++)
            {
                if (colorData.colors[intdevicecount] != null && LastcolorData.colors[intdevicecount] != null)
                {
                    // Three entries of I32CurrentValues are read per property, so every non-null
                    // Brightness, Contrast, Gamma, Hue or Saturation object must expose at least
                    // three values.
                    for (int intcount = 0; intcount < 3; intcount++)
                    {

                        // Only one property is tested per index: once brightness matches, contrast
                        // is tested, then gamma. A property that is null on either side is treated
                        // as unchanged rather than as a difference.
                        if ((colorData.colors[intdevicecount].Brightness != null && LastcolorData.colors[intdevicecount].Brightness != null) &&
                                colorData.colors[intdevicecount].Brightness.I32CurrentValues[intcount] != LastcolorData.colors[intdevicecount].Brightness.I32CurrentValues[intcount])
                        {
                            bRetVal = true;
                            // This break leaves only the loop over value indexes. The outer loop
                            // goes on to the next slot, but bRetVal is never set back to false, so
                            // the result stays true.
                            break;
                        }
                        else if ((colorData.colors[intdevicecount].Contrast != null && LastcolorData.colors[intdevicecount].Contrast != null) &&
                            colorData.colors[intdevicecount].Contrast.I32CurrentValues[intcount] != LastcolorData.colors[intdevicecount].Contrast.I32CurrentValues[intcount])
                        {
                            bRetVal = true;
                            break;
                        }
                        else if ((colorData.colors[intdevicecount].Gamma != null && LastcolorData.colors[intdevicecount].Gamma != null) &&
                                colorData.colors[intdevicecount].Gamma.I32CurrentValues[intcount] != LastcolorData.colors[intdevicecount].Gamma.I32CurrentValues[intcount])
                        {
                            bRetVal = true;
                            break;
                        }
                        else
                        {
                            // Hue and saturation are compared only when the current side reports
                            // HLS support, and in that case the gamut-expansion branch below is
                            // not reached for this index.
                            if (colorData.colors[intdevicecount].bHLSSupport)
                            {
                                if ((colorData.colors[intdevicecount].Hue != null && LastcolorData.colors[intdevicecount].Hue != null) &&
                                        colorData.colors[intdevicecount].Hue.I32CurrentValues[intcount] != LastcolorData.colors[intdevicecount].Hue.I32CurrentValues[intcount])
                                {
                                    bRetVal = true;
                                    break;
                                }
                                else if ((colorData.colors[intdevicecount].Saturation != null && LastcolorData.colors[intdevicecount].Saturation != null) &&
                                    colorData.colors[intdevicecount].Saturation.I32CurrentValues[intcount] != LastcolorData.colors[intdevicecount].Saturation.I32CurrentValues[intcount])
                                {
                                    bRetVal = true;
                                    break;
                                }
                            }
                            //gamut expansion
                            else if (colorData.colors[intdevicecount].gamutExpansion != null)
                            {
                                // Gamut expansion counts as a difference only if both sides
                                // support it and their levels or their enabled flags differ.
                                if ((colorData.colors[intdevicecount].gamutExpansion.bSupported &&
                                        LastcolorData.colors[intdevicecount].gamutExpansion != null && LastcolorData.colors[intdevicecount].gamutExpansion.bSupported &&
                                        colorData.colors[intdevicecount].gamutExpansion.GamutExpansionLevel != LastcolorData.colors[intdevicecount].gamutExpansion.GamutExpansionLevel))
                                {
                                    bRetVal = true;
                                    break;
                                }
                                else if (colorData.colors[intdevicecount].gamutExpansion.bSupported &&
                                                LastcolorData.colors[intdevicecount].gamutExpansion != null && LastcolorData.colors[intdevicecount].gamutExpansion.bSupported &&
                                                colorData.colors[intdevicecount].gamutExpansion.bEnabled != LastcolorData.colors[intdevicecount].gamutExpansion.bEnabled)
                                {
                                    bRetVal = true;
                                    break;
                                }
                            }

                            //XVYCC
                            if (colorData.colors[intdevicecount].narrowGamut != null && colorData.colors[intdevicecount].narrowGamut.bSupported &&
                                LastcolorData.colors[intdevicecount].narrowGamut != null && LastcolorData.colors[intdevicecount].narrowGamut.bSupported &&
                                colorData.colors[intdevicecount].narrowGamut.bEnabled != LastcolorData.colors[intdevicecount].narrowGamut.bEnabled)
                            {
                                // Narrow gamut (xvYCC) differs only when both sides exist, both
                                // report support, and their enabled flags disagree. A change in
                                // support alone is not counted.
                                bRetVal = true;
                                break;
                            }
                        }
                    }
                }
            }
            // False means no compared value differs. This includes the case where every slot was
            // skipped because of null entries.
            return bRetVal;
        }

        /*----------------------------------------------------------------------------------------
          Function:		CompareCustomScaling()
          Inputs:		None
          Description:	Function to compare custom scaling saved in case of Color cancel button is pressed.
         -----------------------------------------------------------------------------------------*/
        public bool CompareCustomScaling()
        {
            // Returns true when some path of the current topology uses compensation value 8 and
            // the selected topology's custom X or Y for that path no longer matches the backup
            // taken in InitDeviceControls. With no backup there is nothing to compare, so the
            // result is false. For example, a backup X of 100 against a selected X of 90 gives
            // true.
            bool retVal = false;
            
            if (backupScalingData == null)
                return retVal;
            
            CRotationScalingData scalingBackup = (CRotationScalingData)backupScalingData;
            // The loop is bounded by the current topology's path count and reads the compensation
            // from the current topology. The custom values it compares come from the selected
            // topology, so both must hold at least that many paths.
            for (int i = 0; i < ResolutionData.curTopology.U32NumOfPaths; i++)
            {
                if (8 == ResolutionData.curTopology.PathInfo[i].currentMode.compensationArgs.U16Compensation)
                {
                    // The backup stores the values as u32 and the topology stores them as u16. The
                    // casts truncate the backup side, so only the low 16 bits take part in the
                    // comparison.
                    if ((ResolutionData.selTopology.PathInfo[i].currentMode.compensationArgs.U16CustomX != (ushort)scalingBackup.RotationScaling[i].Scaling.customScalingX.u32CustomActionCurrent)
                        || (ResolutionData.selTopology.PathInfo[i].currentMode.compensationArgs.U16CustomY != (ushort)scalingBackup.RotationScaling[i].Scaling.customScalingY.u32CustomActionCurrent))
                    {
                        retVal = true;
                        break;
                    }
                }
            }           

            return retVal;

        }

        /*----------------------------------------------------------------------------------------
        Function:		OnCloseDisplay
        Inputs:		    None
        Output:		    None
        Description:	Function to Close the display settings window
        -----------------------------------------------------------------------------------------*/
        public void OnCloseDisplay()
        {
            // Order matters: pending edits are rolled back first, then the profiles combo is
            // refreshed from the restored state, and only after that is profile editing cancelled.
            OnCancel();
            UpdateDisplayProfilesCombo();
            OnProfilesCancel(); 
        }

        /*----------------------------------------------------------------------------------------
          Function:		OnCancel
          Inputs:		None
          Output:		None
          Description:	Function to close the display settings window
         -----------------------------------------------------------------------------------------*/
        public void OnCancel()
        {
            // The color rollback runs only after color controls have produced a selected color
            // entry. The device and scaling rollbacks below do not depend on it.
            if (this.instanceColor != null)
            {

                // Backup colors are restored only when gamma is supported. Without gamma support,
                // the comparison below checks the unchanged colorData against the snapshot.
                if (this.instanceColor.bGammaSupport)
                {
                    // Every slot first has its color and HLS request flags cleared, so a slot with
                    // no backed-up device sends nothing to the service.
                    for (int i = 0; i < Utils.NUMDISPLAYS; i++)
                    {
                        colorData.colors[i].IsServiceReq = GfxService.NO_SERVICE;
                        colorData.colors[i].IsHLSServiceReq = GfxService.NO_SERVICE;
                        // A slot is restored only when its backup has a device with a nonzero ID.
                        // A zero ID marks an empty slot and keeps the cleared flags.
                        if (((CColorData)this.backupColorData).colors[i].device != null && !((((CColorData)this.backupColorData).colors[i].device.U32DeviceID == 0)))
                        {
                            this.colorData.colors[i] = (CColor)((CColorData)this.backupColorData).colors[i].Clone();
                            // The clone replaces the whole slot, so all four per-area request
                            // flags are set on the new object to SERVICE_ONLY, so that every part
                            // of the restored color is sent.
                            this.colorData.colors[i].IsServiceReq = GfxService.SERVICE_ONLY;
                            this.colorData.colors[i].IsHLSServiceReq = GfxService.SERVICE_ONLY;
                            this.colorData.colors[i].IsWGServiceReq = GfxService.SERVICE_ONLY;
                            this.colorData.colors[i].IsNGServiceReq = GfxService.SERVICE_ONLY;
                        }
                    }                   
                }
                // This comparison runs after the restore, so it checks the restored values against
                // the last-applied snapshot. The whole color set is pushed only when they differ.
                if (CompareColorDataWithLastAppliedData(colorData))
                {
                    colorData.IsServiceReq = GfxService.SERVICE_ONLY;
                    dspSettings.DisplayInstance = dspSettings;
                }
                // After the restore, instanceColor must point to the newly cloned slot object,
                // because the clone replaced the object it held before. -1 means no display is
                // selected and the previous reference is kept.
                int selectedIndex = DisplaySelectedIndex;
                if (-1 != selectedIndex)
                {
                    this.instanceColor = this.colorData.colors[selectedIndex];
                }
                
                // The gamma controls and ramp are reloaded from instanceColor, so this must follow
                // the reselection above. If instanceColor was null, the outer check has already
                // skipped this block.
                LoadGammaCurveRelatedControls();
                this.DisplaySettingsWindowInstance.DisplayColorControlInstance.PopulateGammaRamp(this.instanceColor.gammaRamp);
                // Uses the same selected index as above, with the same -1 check.
                int displayIndex = DisplaySelectedIndex;
                // The xvYCC toggle is reset from the backed-up colorimetry state, selecting the
                // "AudioOn" or "AudioOff" resource string, and only for a display whose resolution
                // data reports colorimetry support.
                if(-1 != displayIndex && ResolutionData.Resolutions[displayIndex] != null && ResolutionData.Resolutions[displayIndex].COLORIMETRYSettings != null && ResolutionData.Resolutions[displayIndex].COLORIMETRYSettings.bSupported)
                this.DisplaySettingsWindowInstance.DisplayColorControlInstance.xvyccControl.Select((this.wndParent.m_gfxFunc.BackUpDisplayData.COLORIMETRYSettings[displayIndex].bEnabled) ? Utils.LoadResource("AudioOn") : Utils.LoadResource("AudioOff"));
            }

            // The device data is fetched again from the service and the current topology is
            // re-read, so edits made to the mode and device combos are dropped.
            if (null != DeviceData)
            {
                DeviceData.IsServiceReq = GfxService.GET_SERVICE;

                dspSettings.DisplayInstance = dspSettings;
                ResolutionData.getCurTopology();
            }

            // Custom scaling is restored only when CompareCustomScaling found a difference. When
            // it did, every selected path is rewritten from the backup, not only the paths that
            // changed.
            if (null != backupScalingData && CompareCustomScaling())
            {
                CRotationScalingData scalingBackup = (CRotationScalingData)backupScalingData;
                CRotationScalingData ScalingInstance = wndParent.m_gfxFunc.m_builder.DisplaySettings.RotationScalingData;
                
                // For each path, fresh custom-scaling objects carry the backed-up X and Y. The
                // scaling instance is then pointed at that path's index, device ID and
                // compensation option before it is sent.
                for (int i = 0; i < ResolutionData.selTopology.U32NumOfPaths; i++)
                {
                    CDisplayConfig.CCustomScaling customScalingX = new CDisplayConfig.CCustomScaling();
                    CDisplayConfig.CCustomScaling customScalingY = new CDisplayConfig.CCustomScaling();
                    customScalingX.u32CustomActionCurrent = scalingBackup.RotationScaling[i].Scaling.customScalingX.u32CustomActionCurrent;
                    ScalingInstance.RotationScaling[i].Scaling.customScalingX = customScalingX;
                    customScalingY.u32CustomActionCurrent = scalingBackup.RotationScaling[i].Scaling.customScalingY.u32CustomActionCurrent;
                    ScalingInstance.RotationScaling[i].Scaling.customScalingY = customScalingY;
                    ScalingInstance.SelectedDeviceIndex = Convert.ToUInt16(i);
                    // The chained assignment stores the target device ID into the scaling record
                    // and keeps a copy of it for the window message below.
                    uint CurrentDevice = ScalingInstance.RotationScaling[i].DisplayDev.U32DeviceID = ResolutionData.selTopology.PathInfo[i].TargetDevice.U32DeviceID;
                    ScalingInstance.RotationScaling[i].Scaling.u32CurrentAspectOption = ResolutionData.selTopology.PathInfo[i].currentMode.compensationArgs.U16Compensation;
                    
                    // "#32770" is the Windows class name for standard dialog windows. The message
                    // goes to the first child dialog of the first top-level dialog found. If
                    // either lookup fails, the message is skipped and the service update below
                    // still runs.
                    IntPtr hIDDWnd = NativeMethods.FindWindowW("#32770", null);
                    IntPtr hWnd;
                    if (hIDDWnd != IntPtr.Zero)
                    {
                        hWnd = NativeMethods.FindWindowEx(hIDDWnd, IntPtr.Zero, "#32770", null);
                        if (hWnd != IntPtr.Zero)
                        {
                            // X is packed into the high 16 bits and Y into the low 16 bits. For
                            // example, X = 90 and Y = 95 give 90 * 65536 + 95 = 5898335.
                            int msgcustomscaling = (((int)customScalingX.u32CustomActionCurrent << 16) | (int)customScalingY.u32CustomActionCurrent);
                            NativeMethods.PostMessageW(hWnd.ToInt32(), WM_CUI_CUSTOM_SCALING_MSG, Convert.ToInt32(CurrentDevice), msgcustomscaling);
                        }
                    }
                    
                    // The request flag is set before the options property is assigned back to the
                    // same object, which is the same flag-then-assign order used for
                    // dspSettings.DisplayInstance.
                    ScalingInstance.IsServiceReq = GfxService.SERVICE_ONLY;
                    ScalingInstance.GfxUIScalingOptions = ScalingInstance;
                    // The selected topology is brought back to the backup values as well, so a
                    // later CompareCustomScaling finds no difference. Convert.ToUInt16 throws
                    // OverflowException for values above 65535.
                    ResolutionData.selTopology.PathInfo[i].currentMode.compensationArgs.U16CustomX = Convert.ToUInt16(scalingBackup.RotationScaling[i].Scaling.customScalingX.u32CustomActionCurrent);
                    ResolutionData.selTopology.PathInfo[i].currentMode.compensationArgs.U16CustomY = Convert.ToUInt16(scalingBackup.RotationScaling[i].Scaling.customScalingY.u32CustomActionCurrent);
                }

                // The sliders are only reset when a display is selected and itself uses
                // compensation 8.
                if (-1 != DisplaySelectedIndex && 8 == ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16Compensation)
                {
                    DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value = ((double)scalingBackup.RotationScaling[DisplaySelectedIndex].Scaling.customScalingX.u32CustomActionCurrent);
                    DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value = ((double)scalingBackup.RotationScaling[DisplaySelectedIndex].Scaling.customScalingY.u32CustomActionCurrent);
                }
                

            }

            // ID windows are closed for extended and collage modes. A collage is then either
            // closed or cancelled, depending on IsCollageClose.
            if (ResolutionData.curTopology.OpMode.IsExtendedOrCollage)
                MultipleDisplaysWindowInstance.CloseIdWindows();

            //Compare Currnet status with backup collage config and change collage status
            if (ResolutionData.curTopology.OpMode.IsCollage)
            {
                // The IsCollageClose flag decides whether the collage window gets its close path
                // or its cancel path.
                if (this.IsCollageClose) 
                {
                   MultipleDisplaysWindowInstance.OnCollageClose();
                }
                else 
                {
                   MultipleDisplaysWindowInstance.OnCollageCancel();
                }
            }
            
        }

        /*----------------------------------------------------------------------------------------
          Function:		CancelCollageStatus
          Inputs:		None
          Output:		None
          Description:	Function to reset collage engine status in case of cancel button pressed
        -----------------------------------------------------------------------------------------*/
        public void CancelCollageStatus()
        {
            // bBackupCollageEnableStatus is captured by UpdateCollageStatus. The collage mode is
            // switched back only when the selected topology's enable flag has moved away from it,
            // which avoids a redundant status change.
            if (ResolutionData.bBackupCollageEnableStatus != ResolutionData.selTopology.CollageConfig.IsEnableCollageMode)
            {
                ResolutionData.selTopology.SetCollageStatus(ResolutionData.bBackupCollageEnableStatus, false);
            }
        }
        /// <summary>
        /// Reloads device, topology and scaling data from the service and rebuilds the mode and
        /// device controls. The device request flag ends as NO_SERVICE.
        /// </summary>
        public void InitDeviceControls()
        {
            if (this.DeviceData != null)
            {
                this.DeviceData.IsServiceReq = GfxService.GET_SERVICE;
                wndParent.m_gfxFunc.m_builder.DisplaySettings.DisplayInstance = wndParent.m_gfxFunc.m_builder.DisplaySettings;
                   
                // IsInternalUpdate stays true across the whole rebuild, so the combo selection
                // handlers ignore the selections made while the lists are refilled.
                this.IsInternalUpdate = true;

                ResolutionData.getCurTopology();
                this.RotationScalingData.IsServiceReq = GfxService.GET_SERVICE;
                this.dspSettings.RotationScalingData.IsServiceReq = GfxService.GET_SERVICE;
                // Assigning the scaling data object back to its own options property comes after
                // its GET_SERVICE flag is set, which matches the flag-then-assign order used
                // elsewhere in this page.
                this.dspSettings.RotationScalingData.GfxUIScalingOptions = dspSettings.RotationScalingData;
                // The scaling backup is taken only on the first load. Later reloads keep it, so
                // OnCancel restores the state from when the page was first opened.
                if (null == this.backupScalingData)
                    this.backupScalingData = (CRotationScalingData)this.RotationScalingData.Clone();

                // Collage controls are initialised before the mode list, because
                // UpdateActiveDevicesCombo reads collage status and may return early for a
                // collage.
                MultipleDisplaysWindowInstance.InitCollageControls();
                UpdateModeAndDevices();
                this.IsInternalUpdate = false;
                // The flag is cleared after the rebuild, so later user changes start from no
                // pending device request.
                this.DeviceData.IsServiceReq = GfxService.NO_SERVICE;
            }
        }

        /*----------------------------------------------------------------------------------------
          Function:		UpdateCollageStatus
          Inputs:		None
          Output:		None
          Description:	Function to update collage status corrosponding to turbo preview
        -----------------------------------------------------------------------------------------*/
        public void UpdateCollageStatus()
        {
            // Only a collage selection refreshes the backup. The engine status comes from the
            // current topology and is stored only when GetCollageStatus reports success, so a
            // failed read keeps the previous backup.
            if (true == ResolutionData.selTopology.OpMode.IsCollage)
            {
                //Update collage engine status dynamically during late fire 
                bool IsCollageEngineEnabled = false;
                if (true == ResolutionData.curTopology.GetCollageStatus(ref IsCollageEngineEnabled))
                    ResolutionData.bBackupCollageEnableStatus = IsCollageEngineEnabled;
            }
        }

        /*----------------------------------------------------------------------------------------
          Function:		UpdateModeAndDevices
          Inputs:		None
          Output:		None
          Description:	Function to Update Active mode and Active Devices combo box
         -----------------------------------------------------------------------------------------*/
        private void UpdateModeAndDevices()
        {
            List<uint> opMode = new List<uint>();
            try
            {
                // Nothing is rebuilt without device data. Exceptions are caught below and traced
                // only when Utils.bShowExceptoin is set.
                if (null != this.DeviceData)
                {
                    // The connected count comes from the bit mask of available devices. See
                    // GetNumConnectedDevices.
                    MultipleDisplaysWindowInstance.numConnectedDevices = this.GetNumConnectedDevices(this.DeviceData.AvailableDevices);
                    opMode.Clear();
                    if (0 != this.DeviceData.AvailableConfigs.AvailableViewTypesList.Count)
                    {
                        for (int i = 0; i < this.DeviceData.AvailableConfigs.AvailableViewTypesList.Count; i++)
                        {
                            // A view type is listed only when it has a display string. The second
                            // test does not depend on i, so if the current active count is above
                            // the connected count, no mode is listed and the combo stays disabled.
                            if ((0 != Utils.GetOpModeDisplayString((uint)this.DeviceData.AvailableConfigs.AvailableViewTypesList[i].ViewType).Length) && this.DeviceData.CurConfig.OpMode.U16NActiveDevices <= this.NumConnectedDevices)
                            {
                                opMode.Add((uint)this.DeviceData.AvailableConfigs.AvailableViewTypesList[i].ViewType);

                            }
                        }

                        // The dialog gets the size of the full list of view types, before the
                        // filter above is applied. A missing child dialog is only traced.
                        IntPtr hWindow = NativeMethods.FindWindowW("#32770", null);
                        if (hWindow != IntPtr.Zero)
                        {
                            IntPtr handle = NativeMethods.FindWindowEx(hWindow, IntPtr.Zero, "#32770", null);
                            int present_mode_count = this.DeviceData.AvailableConfigs.AvailableViewTypesList.Count;
                            if (handle != IntPtr.Zero)
                            {
                                NativeMethods.PostMessageW(handle.ToInt32(), GUIConstants.WM_CUI_AVAILABLE_MODES_MSG, GUIConstants.WP_MESSAGE, present_mode_count);
                            }
                            else
                            {
                                Trace.TraceInformation("Error in Finding window hWnd");
                            }
                        }

                        // Sorting the numeric view-type values fixes the display order of the mode
                        // list, whatever order the service returned them in.
                        opMode.Sort();
                        this.MultipleDisplaysWindowInstance.opModeList.IsEnabled = false;
                        this.MultipleDisplaysWindowInstance.opModeCollection.Clear();
                        foreach (uint mode in opMode)
                        {
                            this.MultipleDisplaysWindowInstance.opModeCollection.Add(Utils.GetOpModeDisplayString(mode));
                        }
                        // The list is enabled and a current mode is picked only when at least one
                        // mode passed the filter. Otherwise the active-device combo is left
                        // untouched.
                        if (MultipleDisplaysWindowInstance.opModeCollection.Count > 0)
                        {
                            this.MultipleDisplaysWindowInstance.opModeList.IsEnabled = true;
                            MultipleDisplaysWindowInstance.InitOpmodeList();
                            foreach (String strCurrentOpMode in MultipleDisplaysWindowInstance.opModeCollection)
                            {
                                int opModeValue = Utils.GetOpModeValue(strCurrentOpMode);
                                // The display strings are turned back into numeric values to find
                                // the entry that matches the current view type. If nothing
                                // matches, no mode is selected.
                                if ((Convert.ToUInt32(this.DeviceData.CurConfig.OpMode.ViewType)) == opModeValue)
                                {
                                    MultipleDisplaysWindowInstance.SelectOpmode(strCurrentOpMode);
                                    break;
                                }
                            }
                            // The active-device combo is rebuilt from whatever mode is now
                            // selected. That method returns at once when nothing is selected.
                            UpdateActiveDevicesCombo();
                            
                        }
                        Trace.TraceInformation("Exiting Updating OpMode");
                    }
                }
               
            }
            catch (Exception ex)
            {
                if (Utils.bShowExceptoin)
                    Trace.TraceError(ex.StackTrace);
            }

        }

        /*----------------------------------------------------------------------------------------
          Function:		GetNumConnectedDevices
          Inputs:		uint availableDevices
          Output:		int
          Description:	GetNumConnectedDevices
         -----------------------------------------------------------------------------------------*/
        private int GetNumConnectedDevices(uint availableDevices)
        {
            // Counts the set bits among the low 24 bits of the device mask. For example, a mask of
            // 0x5 (bits 0 and 2) gives 2. Bits 24 to 31 are ignored.
            int nConnectedDevices = 0;

            for (int i = 0; i < 24; i++)
            {
                int bit = 1 << i;
                // The uint mask and the int bit promote to long, so the test compares against a
                // long zero. Bit 23 stays positive, so no sign issue arises within this range.
                if (Convert.ToInt64(0) != (availableDevices & bit))
                {
                    nConnectedDevices++;
                }
            }

            return nConnectedDevices;
        }

        /*----------------------------------------------------------------------------------------
          Function:		NumConnectedDevices
          Inputs:		None
          Output:		int
          Description:	Property returning the number of connected devices
         -----------------------------------------------------------------------------------------*/
        public int NumConnectedDevices
        {
            get
            {
                // The count is recomputed on every read and needs DeviceData to be non-null.
                return GetNumConnectedDevices(this.DeviceData.AvailableDevices);
            }
        }

        /*----------------------------------------------------------------------------------------
          Function:		UpdateActiveDevicesCombo
          Inputs:		None
          Output:		None
          Description:	Function to Update the Active devices combo boex
         -----------------------------------------------------------------------------------------*/
        private void UpdateActiveDevicesCombo()
        {
            int index = 0;

            // The combo is rebuilt only when a mode is selected and device data is present. The
            // whole body runs inside a try whose catch only traces.
            if (null != MultipleDisplaysWindowInstance.opModeList.CurrentSelected() && null != DeviceData)
            {
                try
                {
                    this.MultipleDisplaysWindowInstance.cmbActiveDevices.Items.Clear();
                    this.MultipleDisplaysWindowInstance.ActiveDeviceOptions.Clear();

                    // Both the device data and the selected topology take their view type from the
                    // selected mode string, so later lookups by view type use the user's choice.
                    DeviceData.CurConfig.OpMode.ViewType = (eViewType)Utils.GetOpModeValue(MultipleDisplaysWindowInstance.opModeList.CurrentSelected());
                    ResolutionData.selTopology.OpMode.ViewType = (eViewType)Utils.GetOpModeValue(MultipleDisplaysWindowInstance.opModeList.CurrentSelected());

                    if (ResolutionData.selTopology.OpMode.IsCollage)
                    {
                        // A collage with an unknown type gets the collage window's default type
                        // before the type is copied into the device data.
                        if (ResolutionData.selTopology.OpMode.IsUnknownCollage)
                            ResolutionData.selTopology.OpMode.CollageType = MultipleDisplaysWindowInstance.GetDefaultCollageType();

                        DeviceData.CurConfig.OpMode.CollageType = ResolutionData.selTopology.OpMode.CollageType; //Update deviceData for collage

                        //Update U16NActiveDevices for collages with fewer than two active devices
                        if (2 > (int)DeviceData.CurConfig.OpMode.U16NActiveDevices ||
                            2 > (int)ResolutionData.selTopology.OpMode.U16NActiveDevices)
                        {
                            // If either side reports fewer than two active devices, the count from
                            // the current topology is used. For example, a selected count of 1
                            // becomes the current topology's value.
                            DeviceData.CurConfig.OpMode.U16NActiveDevices = ResolutionData.curTopology.OpMode.U16NActiveDevices;
                        }

                        // The save button is disabled whenever a collage mode is selected here.
                        saveButton.IsEnabled = false; // disable save button

                        bool IsCollageEngineEnabled = false;
                        // When the collage engine reports disabled, the device combos are not
                        // rebuilt. The configuration-changed notice runs and the method returns,
                        // leaving the combos as they were cleared above.
                        if (true == ResolutionData.curTopology.GetCollageStatus(ref IsCollageEngineEnabled))
                        {
                            if (!IsCollageEngineEnabled)
                            {
                                /* For ScanOut collages, when collage is disabled by default( from previous configuration ),collage logic doesn't reach UpdateActiveDevicesCombo thus Device Combos are not populated.
                                   Hence InitDeviceControls() is not called for ScanOut Collages Examples: 65" Collages(scanCollage, linearScanCollage, tiledCollages,nonTiledCollages)*/
                                MultipleDisplaysWindowInstance.OnConfigurationChanged();
                                return;
                            }
                        }
                    }

                    // The available views for the selected view type give the possible
                    // active-device counts. Duplicates are dropped, so each count appears once.
                    int deviceindex = this.DeviceData.AvailableConfigs.GetIndexOf(DeviceData.CurConfig.OpMode.ViewType);
                    for (index = 0; index < DeviceData.AvailableConfigs.AvailableViewTypesList[deviceindex].AvailableViewsList.Count; index++)
                    {
                        if (-1 == this.MultipleDisplaysWindowInstance.ActiveDeviceOptions.IndexOf(DeviceData.AvailableConfigs.AvailableViewTypesList[deviceindex].AvailableViewsList[index].u16NActiveDevices))
                            this.MultipleDisplaysWindowInstance.ActiveDeviceOptions.Add(DeviceData.AvailableConfigs.AvailableViewTypesList[deviceindex].AvailableViewsList[index].u16NActiveDevices);
                    }

                    // The counts are sorted ascending, so, for example, views offering 2, 1 and 2
                    // displays give the options [1, 2].
                    MultipleDisplaysWindowInstance.ActiveDeviceOptions.Sort();

                    // The selection below is made by code, so IsInternalUpdate keeps
                    // cmbActiveDevicesSelectionChanged from acting on it.
                    this.IsInternalUpdate = true;
                    this.MultipleDisplaysWindowInstance.cmbActiveDevices.IsEnabled = false;

                    for (index = 0; index < MultipleDisplaysWindowInstance.ActiveDeviceOptions.Count; index++)
                    {
                        this.MultipleDisplaysWindowInstance.cmbActiveDevices.Items.Add(MultipleDisplaysWindowInstance.ActiveDeviceOptions[index]);
                    }

                    MultipleDisplaysWindowInstance.cmbActiveDevices.IsEnabled = true;

                    // NumActiveDevices takes the requested count even when it is not among the
                    // options. The fallback below then selects the smallest option.
                    MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex = MultipleDisplaysWindowInstance.ActiveDeviceOptions.IndexOf(DeviceData.CurConfig.OpMode.U16NActiveDevices);
                    MultipleDisplaysWindowInstance.NumActiveDevices = DeviceData.CurConfig.OpMode.U16NActiveDevices;

                    // If the current count is not offered, for example 4 against [1, 2, 3], the
                    // first and smallest option is selected instead.
                    if (-1 == MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex)
                    {
                        MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex = 0;
                    }

                    this.IsInternalUpdate = false;

                    // The device data is committed to the count the combo shows, which may differ
                    // from the count it had before.
                    DeviceData.CurConfig.OpMode.U16NActiveDevices = MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex];

                    // The selected topology is resized to match. For example, 2 paths with a
                    // choice of 3 adds 1 path. 3 paths with a choice of 1 removes index 2 and then
                    // index 1, from the highest index down.
                    if (ResolutionData.selTopology.U32NumOfPaths < MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex])
                    {
                        ResolutionData.selTopology.addPaths((MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex] - ResolutionData.selTopology.U32NumOfPaths));
                    }
                    else if (ResolutionData.selTopology.U32NumOfPaths > MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex])
                    {
                        for (index = Convert.ToInt32(ResolutionData.selTopology.U32NumOfPaths - 1); index > (Convert.ToInt32((MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex] - 1))); index--)
                        {
                            ResolutionData.selTopology.removePaths(index);
                        }

                    }

                    // The path count is also set directly after the add or remove calls, so it
                    // equals the chosen option.
                    ResolutionData.selTopology.U32NumOfPaths = (uint)(MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex]);
                    UpdateDevicesCombos();
                    if (DeviceData.CurConfig.OpMode.IsExtended)
                    {
                        MultipleDisplaysWindowInstance.ShowOptionsForExtended();
                    }

                    // An empty "DisplayPositioning" resource string hides the position window.
                    if(Utils.LoadResource("DisplayPositioning").Equals(""))
                    {
                        MultipleDisplaysWindowInstance.CollapsePositionWindow();
                    }

                    // The configuration-changed notice runs after the device combos are filled,
                    // and extended mode then sets up the monitor layout.
                    MultipleDisplaysWindowInstance.OnConfigurationChanged();

                    // Addtional support for extended mode in Turbo UI
                    if (ResolutionData.selTopology.OpMode.IsExtended)
                    {
                        InitMonitors();
                    }
                }
                catch (Exception ex)
                {
                    if (Utils.bShowExceptoin)
                        Trace.TraceError(ex.StackTrace);
                }
            }
        }

        /*----------------------------------------------------------------------------------------
          Function:		UpdateDevicesCombos
          Inputs:		None
          Output:		None
          Description:	Funcion to update the Devices combo boxes
         -----------------------------------------------------------------------------------------*/
        private void UpdateDevicesCombos()
        {
            int hashtableIndex = 0;
            
            try
            {
                if (null != this.DeviceData)
                {
                    // A view type without an available entry gives -1, and the combos are then
                    // left as they were. The selection and selector refresh below still run.
                    int deviceindex = this.DeviceData.AvailableConfigs.GetIndexOf(DeviceData.CurConfig.OpMode.ViewType);

                    if (-1 != deviceindex && 0 != DeviceData.AvailableConfigs.AvailableViewTypesList.Count)
                    {
                        // Only the last entry of the view list for this view type is used to fill
                        // the device lists.
                        int arrayIndex = DeviceData.AvailableConfigs.AvailableViewTypesList[deviceindex].AvailableViewsList.Count - 1;

                        for (hashtableIndex = 0; hashtableIndex < Utils.NUMDISPLAYS; hashtableIndex++)
                        {
                            // Every slot's option list is cleared first, so devices from the
                            // previous mode do not carry over.
                            DeviceOptions[hashtableIndex].Clear();
                        }

                        for (hashtableIndex = 0; hashtableIndex < DeviceData.AvailableConfigs.AvailableViewTypesList[deviceindex].AvailableViewsList[arrayIndex].ViewList.Count; hashtableIndex++)
                        {
                            for (int arrayCount = 0; arrayCount < Utils.NUMDISPLAYS; arrayCount++)
                            {
                                // Each view adds its device for every slot. Zero IDs mark an empty
                                // slot and are skipped, and IDs already present are not added
                                // again.
                                if (!this.DeviceOptions[arrayCount].Contains(DeviceData.AvailableConfigs.AvailableViewTypesList[deviceindex].AvailableViewsList[arrayIndex].ViewList[hashtableIndex].Devices[arrayCount].U32DeviceID) && 0 != DeviceData.AvailableConfigs.AvailableViewTypesList[deviceindex].AvailableViewsList[arrayIndex].ViewList[hashtableIndex].Devices[arrayCount].U32DeviceID)
                                {
                                    this.DeviceOptions[arrayCount].Add(DeviceData.AvailableConfigs.AvailableViewTypesList[deviceindex].AvailableViewsList[arrayIndex].ViewList[hashtableIndex].Devices[arrayCount].U32DeviceID);
                                }
                            }
                        }
                        for (hashtableIndex = 0; hashtableIndex < Utils.NUMDISPLAYS; hashtableIndex++)
                        {
                            // Each slot's IDs are sorted and shown as display strings. The combo
                            // stays disabled while it is refilled.
                            this.DeviceOptions[hashtableIndex].Sort();
                            this.DeviceCombos[hashtableIndex].Items.Clear();
                            this.DeviceCombos[hashtableIndex].IsEnabled = false;
                            for (int index = 0; index < this.DeviceOptions[hashtableIndex].Count; index++)
                            {
                                this.DeviceCombos[hashtableIndex].Items.Add(Utils.GetDeviceDisplayStrings(this.DeviceOptions[hashtableIndex][index]));
                            }
                            // Slot index 2 also gets a "NoneDisplay" entry, so the third device
                            // can be left unassigned.
                            if (hashtableIndex == 2)
                            {
                                this.DeviceCombos[hashtableIndex].Items.Add(Utils.LoadResource("NoneDisplay"));
                            }
                            this.DeviceCombos[hashtableIndex].IsEnabled = true;
                        }
                        // The current devices are copied out per path of the current topology, and
                        // MakeConfigValid corrects the configuration against the available views.
                        // The corrected op mode is then copied into the selected topology.
                        uint[] newDeviceID = new uint[Utils.NUMDISPLAYS];

                        for (ushort i = 0; i < ResolutionData.curTopology.U32NumOfPaths; i++)
                        {
                            newDeviceID[i] = DeviceData.CurConfig.ConfigElements.Devices[i].U32DeviceID;
                        }
                        DeviceData.AvailableConfigs.MakeConfigValid(ref DeviceData.CurConfig, ref newDeviceID, 0);
                        DeviceData.CurConfig.OpMode.Copy(ref ResolutionData.selTopology.OpMode);

                    }
                    // The selections are refreshed after the lists exist, and the selected display
                    // then goes back to index 0.
                    UpdateDevicesComboSlection();
                    DisplaySelectedIndex = 0;
                }

            }
            catch (Exception ex)
            {
                if (Utils.bShowExceptoin)
                    Trace.TraceError(ex.StackTrace);
            }
        }

        /*----------------------------------------------------------------------------------------
          Function:		UpdateDevicesComboSlection
          Inputs:		None
          Output:		None
          Description:	Devices combo Selection changed function
         -----------------------------------------------------------------------------------------*/
        private void UpdateDevicesComboSlection()
        {
            int comboIndex = 0;
            int visibleCombos = 0;
          
            try
            {
                if (null != DeviceData)
                {
                    // Two device slots are handled for the VLV chipset family and three otherwise,
                    // so slot index 2 is never touched on VLV.
                    if (MultipleDisplaysWindowInstance.IsVLVChipsetFamily() == true)
                    {
                        visibleCombos = 2;
                    }
                    else
                        visibleCombos = 3;

                    for (comboIndex = 0; comboIndex < visibleCombos; comboIndex++)
                    {
                        // A third combo whose only item is the "NoneDisplay" entry has no real
                        // device to offer and is hidden.
                        if ((comboIndex == 2) && (1 == DeviceCombos[comboIndex].Items.Count)
                            && (DeviceCombos[comboIndex].Items[0].Equals(Utils.LoadResource("NoneDisplay"))) )
                        {
                            DeviceCombos[comboIndex].Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            /* Here DeviceData.CurConfig.OpMode.U16NActiveDevices will contain NumActiveDevices form ActiveDevices combo box
                             * NumActiveDevices is <= number of devices in current configuration
                             * condition passed, NONE option is NOT supported and need to enable all combo boxes up to max index level.
                             */
                            if (comboIndex < DeviceData.CurConfig.OpMode.U16NActiveDevices)
                            {
                                // The combo is pointed at the index of the slot's current device.
                                // The loop sets the selection at most once, under
                                // IsInternalUpdate. If the slot has no options, nothing is
                                // selected.
                                for (int arrayCount = 0; arrayCount < this.DeviceOptions[comboIndex].Count; arrayCount++)
                                {
                                    int intChosenIndex = this.DeviceOptions[comboIndex].IndexOf(DeviceData.CurConfig.ConfigElements.Devices[comboIndex].U32DeviceID);
                                    // If the device is not in the list, IndexOf gives -1, which
                                    // clears the combo's selection.
                                    if (this.DeviceCombos[comboIndex].SelectedIndex != intChosenIndex)
                                    {
                                        IsInternalUpdate = true;
                                        DeviceCombos[comboIndex].SelectedIndex = intChosenIndex;
                                        IsInternalUpdate = false;
                                        break;
                                    }
                                }

                                // Active slots are shown. Their group box is shown only when the
                                // matching label resource is non-empty.
                                this.DeviceCombos[comboIndex].Visibility = Visibility.Visible;


                                switch (comboIndex)
                                {
                                    case 0:
                                        if (!Utils.LoadResource("DisplayPrimaryDevice").Equals(""))
                                        {
                                            this.DeviceGroupBoxes[comboIndex].Visibility = Visibility.Visible;
                                        }
                                        break;
                                    case 1:
                                        if (!Utils.LoadResource("Display2ndDevice").Equals(""))
                                        {
                                            this.DeviceGroupBoxes[comboIndex].Visibility = Visibility.Visible;
                                        }
                                        break;
                                    case 2:
                                        if (!Utils.LoadResource("Display3rdDevice").Equals(""))
                                        {
                                            this.DeviceGroupBoxes[comboIndex].Visibility = Visibility.Visible;
                                        }
                                        break;

                                    case 3:
                                        if (!Utils.LoadResource("Display4thDevice").Equals(""))
                                        {
                                            this.DeviceGroupBoxes[comboIndex].Visibility = Visibility.Visible;
                                        }
                                        break;

                                    case 4:
                                        if (!Utils.LoadResource("Display5thDevice").Equals(""))
                                        {
                                            this.DeviceGroupBoxes[comboIndex].Visibility = Visibility.Visible;
                                        }
                                        break;
                                    case 5:
                                        if (!Utils.LoadResource("Display6thDevice").Equals(""))
                                        {
                                            this.DeviceGroupBoxes[comboIndex].Visibility = Visibility.Visible;
                                        }
                                        break;

                                    default:                                       
                                        break;
                                }                                
                            }
                            else if (2 < DeviceCombos[comboIndex].Items.Count)
                            {
                                // A slot beyond the active count is shown with "NoneDisplay"
                                // selected, but only when its combo has more than two items.
                                this.DeviceCombos[comboIndex].Visibility = Visibility.Visible;
                                this.DeviceCombos[comboIndex].SelectedItem = Utils.LoadResource("NoneDisplay");
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Utils.bShowExceptoin)
                    Trace.TraceError(ex.StackTrace);
            }
            UpdateDeviceSelectors();
        }

        /*----------------------------------------------------------------------------------------
          Function:		UpdateDeviceSelectors
          Inputs:		None
          Output:		None
          Description:	Function to update device selectors corresponding to devices available
         -----------------------------------------------------------------------------------------*/
        public void UpdateDeviceSelectors()
        {
            int i = 0;
          
            try
            {
                // The selector lists the configured devices in slot order and stops at the first
                // zero ID, so slots after a gap are not shown.
                ComboBox[] DeviceSelectors = { DisplaySettingsWindowInstance.comboBoxChooseDisplay };
                
                foreach (ComboBox DeviceSelector in DeviceSelectors)
                {
                    DeviceSelector.IsEnabled = false;
                    DeviceSelector.Items.Clear();
                    for (i = 0; ((i < Utils.NUMDISPLAYS) && (0 != DeviceData.CurConfig.ConfigElements.Devices[i].U32DeviceID)); i++)
                    {
                        DeviceSelector.Items.Add(Utils.GetDeviceDisplayStrings(DeviceData.CurConfig.ConfigElements.Devices[i].U32DeviceID));
                    }
                    DeviceSelector.IsEnabled = true;
                    // IsDeviceUpdate is true only while code resets the selector to the first
                    // device.
                    IsDeviceUpdate = true;
                    DeviceSelector.SelectedIndex = 0;
                    IsDeviceUpdate = false;
                }

                // The device IDs are copied into the resolution and color data slot by slot. This
                // stops at the same first zero ID, or when either data set is missing.
                for (i = 0; ((i < Utils.NUMDISPLAYS) && (0 != DeviceData.CurConfig.ConfigElements.Devices[i].U32DeviceID)); i++)
                {
                    if (null == ResolutionData || null == colorData)
                    {
                        break;
                    }
                    // Exceptions from this first block are swallowed without tracing, and the
                    // refresh below still runs.
                    ResolutionData.Resolutions[i].DisplayDev.U32DeviceID = DeviceData.CurConfig.ConfigElements.Devices[i].U32DeviceID;
                    colorData.colors[i].device = DeviceData.CurConfig.ConfigElements.Devices[i];
                }
                
            }
            catch (Exception)
            {
            }

            try
            {

                // The device request is cleared, and resolution and color data are requested from
                // the service. The flags are set before DisplayInstance is assigned.
                DeviceData.IsServiceReq = GfxService.NO_SERVICE;

                ResolutionData.IsServiceReq = GfxService.GET_SERVICE;
                colorData.IsServiceReq = GfxService.GET_SERVICE;
                colorData.IsNGServiceReq = GfxService.GET_SERVICE;

                dspSettings.DisplayInstance = dspSettings;

                // backupColorData is taken only once, which is the state OnCancel restores.
                // LastcolorData is retaken on every refresh and is the baseline for
                // CompareColorDataWithLastAppliedData.
                if (null == backupColorData)
                {
                    backupColorData = colorData.Clone();
                }
                LastcolorData = (CColorData)colorData.Clone();
                //on loading Instance
                InitColorControls();

                // Extended mode also needs the monitor layout, which UpdateActiveDevicesCombo
                // prepares as well.
                if (DeviceData.CurConfig.OpMode.IsExtended)
                {
                    InitMonitors();
                }
            }
            catch (Exception ex)
            {
                if (Utils.bShowExceptoin)
                    Trace.TraceError(ex.StackTrace);
            }
        }

        #region Event Handlers
        /*----------------------------------------------------------------------------------------
          Function:		CollageEnableSelectionChanged
          Inputs:		None
          Output:		None
          Description:	Function to update status when collage enable/disable
         -----------------------------------------------------------------------------------------*/
        private void CollageEnableSelectionChanged(string strUpdateUI)
        {
            // Only the exact string "Yes" reloads device controls from the service.
            // InitDeviceControls ends by clearing IsInternalUpdate and setting the request flag to
            // NO_SERVICE.
            if (strUpdateUI == "Yes")
            {   
                /*In case of YES we need both side update in case user have pressed save button so we need to pass
                 * INIT_DEVICECONTROLS to save the colllage settings into service.If user dont press save then we need to get  
                 * service again bcz in service we have done API override
                 */
                InitDeviceControls();
            }
            // Outside an internal update, the device data is marked SERVICE_ONLY, so the collage
            // change is sent with the next apply. This includes right after a "Yes" reload.
            if (!IsInternalUpdate)
            {
                this.DeviceData.IsServiceReq = GfxService.SERVICE_ONLY;
            }
        }

        /*----------------------------------------------------------------------------------------
          Function:		cmbOpModeSelectionChanged
          Inputs:		None
          Output:		None
          Description:	Combo OpMode Selection changed function
         -----------------------------------------------------------------------------------------*/
        private void cmbOpModeSelectionChanged()
        {
            
            // The handler ignores changes made by code, which are flagged by IsInternalUpdate, and
            // selections with no current item.
            if (null != MultipleDisplaysWindowInstance.opModeList.CurrentSelected() && !IsInternalUpdate)
            {
                // Every existing path is marked for a full mode set, because a new operating mode
                // can change the timing of each path.
                for (int idx = 0; idx < ResolutionData.selTopology.U32NumOfPaths; idx++)
                    ResolutionData.selTopology.PathInfo[idx].EModeInfoType = OpModeInfo.GFX_MODEINFO_MODESET;

                // Initialize the automapping data
                wndParent.m_gfxFunc.m_builder.DisplaySettings.previousPath = 0;
                wndParent.m_gfxFunc.m_builder.DisplaySettings.currentPath = 0;
                
                // The active-device combo is rebuilt under IsInternalUpdate, so its own selection
                // handler does not run a second resize.
                IsInternalUpdate = true;
                UpdateActiveDevicesCombo();
                IsInternalUpdate = false;

                // Clearing OnlyDispSettingsChanged and setting the profile dirty bit mark this as
                // a configuration change. SERVICE_ONLY queues the device data for sending.
                dspSettings.OnlyDispSettingsChanged = 0;
                UpdateDirtyBitForDisplayProfiles(true);//Display Profile dynamic update 
                this.DeviceData.IsServiceReq = GfxService.SERVICE_ONLY;
                // The restore-defaults option is removed only while the multiple-displays window
                // is visible.
                if (MultipleDisplaysWindowInstance.IsVisible)
                {
                    RemoveRestoreDefaultsOption();
                }
            }
        }
        #endregion Event Handlers

        #region Handlers
        /// <summary>
        /// Applies a user-chosen active-device count. Changes made by code and an empty selection
        /// are ignored.
        /// </summary>
        private void cmbActiveDevicesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (-1 != MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex && !IsInternalUpdate)
            {
                // The count is stored in the device data, and the selected topology is grown or
                // shrunk to it in the same way as in UpdateActiveDevicesCombo. For example,
                // choosing 1 with 3 paths removes indexes 2 and 1.
                DeviceData.CurConfig.OpMode.U16NActiveDevices = MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex];
                if (ResolutionData.selTopology.U32NumOfPaths < MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex])
                {
                    ResolutionData.selTopology.addPaths((MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex] - ResolutionData.selTopology.U32NumOfPaths));
                }
                else if (ResolutionData.selTopology.U32NumOfPaths > MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex])
                {
                    for (int index = Convert.ToInt32(ResolutionData.selTopology.U32NumOfPaths - 1); index > (Convert.ToInt32((MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex] - 1))); index--)
                    {
                        ResolutionData.selTopology.removePaths(index);
                    }

                }

                ResolutionData.selTopology.U32NumOfPaths = (uint)(MultipleDisplaysWindowInstance.ActiveDeviceOptions[MultipleDisplaysWindowInstance.cmbActiveDevices.SelectedIndex]);
                // The per-slot device lists are rebuilt for the new count under IsInternalUpdate,
                // then the change is marked dirty and queued with SERVICE_ONLY.
                this.IsInternalUpdate = true;
                UpdateDevicesCombos();
                this.IsInternalUpdate = false;

                dspSettings.OnlyDispSettingsChanged = 0;
                UpdateDirtyBitForDisplayProfiles(true);//Display Profile dynamic update 
                this.DeviceData.IsServiceReq = GfxService.SERVICE_ONLY;
            }
        }

        /*----------------------------------------------------------------------------------------
          Function:		SetMode
          Inputs:		int selectedIndex 
          Output:		None
          Description:	Sets the optimal mode, or retains the current one, for the given path.
         -----------------------------------------------------------------------------------------*/
        private void SetMode(int selectedIndex)
        {
            // Nothing happens unless the selected topology is valid. selectedIndex must be a valid
            // path index.
            if (ResolutionData.selTopology.IsValid())
            {
                // The mode list is loaded for the path's target device, and the path is marked for
                // a full mode set before a mode is chosen.
                ResolutionData.getGraphicsModeList(ref ResolutionData.selTopology.PathInfo[selectedIndex].TargetDevice);
                ResolutionData.selTopology.PathInfo[selectedIndex].EModeInfoType = OpModeInfo.GFX_MODEINFO_MODESET;

                // The lookup checks whether the target device is already in the current topology.
                // -1 means it is new, so an optimal mode is chosen. Otherwise that device's
                // existing mode is kept.
                int modeListIndex = GetCurrentTopologyDevIndex(ResolutionData.selTopology.PathInfo[selectedIndex].TargetDevice.U32DeviceID);

                if (modeListIndex == -1)
                {
                    //Set optimal detailed mode
                    SetOptimalMode(selectedIndex);
                }
                else
                {
                    RetainMode(selectedIndex,modeListIndex);
                }

            }
        }
        #endregion

        #endregion Functions
    }
}
