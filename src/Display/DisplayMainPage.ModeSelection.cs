/*
 * Keeps the display page's mode pickers (resolution, refresh rate, colour depth, rotation, scaling
 * and custom scaling sliders) in step with the selected topology held in ResolutionData. When a
 * resolution is picked, it is written into the topology, then the refresh-rate list is rebuilt
 * from that resolution's mode entries. A refresh-rate pick rebuilds the scaling and colour-depth
 * lists, because the depth mask is read from the mode entry at the chosen refresh-rate index.
 * Clone and collage modes copy most choices to every path. User-driven changes, meaning those made
 * while IsInternalUpdate is false, set IsServiceReq to SERVICE_ONLY, while the Init methods reset
 * it to NO_SERVICE.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ServiceLibrary;
using GfxUIMetro.HelperClasses.Win32API;
using MetroIntelGenericUIFramework.Common.Utils;
using System.Windows.Interop;
using MetroIntelGenericUIFramework.ViewModels;
using MetroIntelGenericUIFramework.CustomControls;

namespace GfxUIMetro.Display
{
    public partial class DisplayMainPage : MainPage
    {
        /// <summary>
        /// Rebuilds the refresh-rate list for the resolution at
        /// ResolutionViewModel.CurrentSelectedIndex and selects the entry that matches the
        /// display's current mode. The index is reset to -1 first, so nothing stays selected
        /// against the old list while it is rebuilt.
        /// </summary>
        private void InitRefreshRate()
        {
            RefreshRateViewModel.CurrentSelectedIndex = -1;
            try
            {
                // The control stays disabled until the list is rebuilt and a selection is made. If
                // anything below throws, the catch only logs the error, so the control is left
                // disabled.
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.refreshRateControl.IsEnabled = false;
                // Items, InterlacedFlag and RRValue are parallel lists filled in the same order,
                // so one selected index reads the label, the interlace flag and the numeric rate
                // for the same mode entry.
                RefreshRateViewModel.Items.Clear();
                RefreshRateViewModel.RRValue.Clear();
                RefreshRateViewModel.InterlacedFlag.Clear();
                for (int i = 0; i < ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo.Count; i++)
                {

                    RefreshRateViewModel.Items.Add(ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[i].SupportedRefreshRate.ToString());
                    RefreshRateViewModel.InterlacedFlag.Add(ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[i].SupportedRefreshRate.IsInterlaced);
                    RefreshRateViewModel.RRValue.Add(ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[i].SupportedRefreshRate.u16RefreshRate);
                }
                // A match needs both the rate and the interlace flag to agree. For example, a
                // current mode of 60 progressive does not match an entry of 60 interlaced.
                RefreshRateViewModel.CurrentSelectedIndex = ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo.FindIndex(ModeInfo => ModeInfo.SupportedRefreshRate.u16RefreshRate == ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16RefreshRate
                                                                                                                                                                                        && ModeInfo.SupportedRefreshRate.IsInterlaced == ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.BInterlaceFlag);
                // If no entry matches the current mode, the first entry for this resolution is
                // taken and written back into the topology, so the topology and the list agree. An
                // empty ModeInfo list throws here, and the error is only logged.
                if (RefreshRateViewModel.CurrentSelectedIndex == -1)
                {
                    ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16RefreshRate = ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[0].SupportedRefreshRate.u16RefreshRate;
                    ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.BInterlaceFlag = ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[0].SupportedRefreshRate.IsInterlaced;
                    RefreshRateViewModel.CurrentSelectedIndex = 0;
                }
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.refreshRateControl.IsEnabled = true;
                // Rebuilding the list is not a user change, so no service request is left pending.
                ResolutionData.IsServiceReq = GfxService.NO_SERVICE;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the colour-depth choices from the depth bitmask of the mode entry picked by the
        /// current resolution and refresh-rate indexes. InitRefreshRate must run first so that
        /// RefreshRateViewModel.CurrentSelectedIndex is valid.
        /// </summary>
        private void InitBPP()
        {
            // U16PixelDepth is treated here as a bitmask in which bit i stands for a depth of 4 <<
            // i.
            uint ColorDepth = ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[RefreshRateViewModel.CurrentSelectedIndex].U16PixelDepth;
            DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorDepthItems.Clear();
            ColorDepthOptions.Clear();

            // Only the low four bits are checked, giving 4, 8, 16 or 32. For example, a mask of 6
            // (binary 0110) sets bits 1 and 2 and yields the options 8 and 16. ColorDepthOptions
            // holds the numbers and ColorDepthItems holds the matching strings, in the same order.
            for (int i = 0; i < 4; i++)
            {
                if ((ColorDepth & (1 << i)) != 0)
                {
                    ColorDepthOptions.Add((ushort)(4 << i));
                    string value = Utils.GetColorDepthString((ushort)(4 << i));
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorDepthItems.Add(value);
                }
            }

            string Title = Utils.LoadResource("DisplayColorDepth");
            // An empty title resource hides the colour-depth control and moves its layout position
            // to -2. The control is still initialised below.
            if (Title.Equals(""))
            {
                DisplaySettingsWindowInstance.DisplayColorControlInstance.colorDepthControl.Visibility = Visibility.Collapsed;
                //Reset bpp position
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.ColorDepthPosition = -2;
            }
            DisplaySettingsWindowInstance.DisplayColorControlInstance.colorDepthControl.Init(Title, DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorDepthItems, 3, "", DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorDepthChanged);
            ToolTipManager.SetToolTip(DisplaySettingsWindowInstance.DisplayColorControlInstance.colorDepthControl, Utils.LoadResource("TT_Display_General_ColorDepth_Menu"));

            DisplaySettingsWindowInstance.DisplayColorControlInstance.colorDepthControl.IsEnabled = true;
            // Tries to select the depth the display currently uses. If that string is not among
            // the items, CurrentSelected returns null and the first item is selected instead,
            // which needs at least one depth bit set in the mask.
            DisplaySettingsWindowInstance.DisplayColorControlInstance.colorDepthControl.Select(Utils.GetColorDepthString(ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16PixelDepth));
            if (DisplaySettingsWindowInstance.DisplayColorControlInstance.colorDepthControl.CurrentSelected() == null)
            {
                DisplaySettingsWindowInstance.DisplayColorControlInstance.colorDepthControl.Select(DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorDepthItems[0]);
            }

            ResolutionData.IsServiceReq = GfxService.NO_SERVICE;
        }

        /// <summary>
        /// Runs when another display is chosen. For a valid index it makes that path current in the
        /// builder, reloads the resolution controls for it, marks its mode info as SourceMode and
        /// refreshes the preview. Advanced settings are reloaded only outside basic view and only
        /// when a display is actually selected in the combo box.
        /// </summary>
        private void comboDisplayDeviceSelectorSelectionChanged()
        {
            if (DisplaySelectedIndex != -1)
            {
                wndParent.m_gfxFunc.m_builder.DisplaySettings.currentPath = (uint)DisplaySelectedIndex;
                InitResolutionControls(DisplaySelectedIndex);
                ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].EModeInfoType = ServiceLibrary.CDisplayConfig.ModeInfoType.SourceMode;
                ResolutionData.IsServiceReq = GfxService.NO_SERVICE;
                // UpdatePreview reads the combo box's SelectedIndex, not DisplaySelectedIndex, so
                // both are expected to point at the same path here.
                UpdatePreview();
            }
            if (!displaySettingsWindow.DisplayGeneralSettingsControlInstance.IsBasic)
            {
                object item = displaySettingsWindow.comboBoxChooseDisplay.SelectedItem;
                if (item != null)
                {
                    InitAdvancedSettings();
                }
            }
        }
        /// <summary>
        /// Redraws the scaling preview for the display selected in the combo box. It queries the
        /// device by ID for its native mode and passes the path, that native mode, and the rotation
        /// currently applied in curTopology, not the pending one.
        /// </summary>
        private void UpdatePreview()
        {
            uint deviceId = ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].TargetDevice.U32DeviceID;
            CDisplayConfig.CDeviceInfo devInfo = new CDisplayConfig.CDeviceInfo();
            devInfo.DisplayDev.U32DeviceID = deviceId;
            CDisplayConfig CurConfig = new CDisplayConfig();
            CurConfig.GetDisplayDeviceInfo(ref devInfo);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.UpdatePreviewForScaling(ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex],
                devInfo.NativeMode,
                true,
                GetCurrentAppliedRotationFor(deviceId));
        }
        /// <summary>
        /// Reloads the advanced display controls only when the chosen display differs from the
        /// device they last showed. When no device is stored yet, the null-conditional yields null,
        /// which never equals a uint, so the first call always reloads.
        /// </summary>
        private void InitAdvancedSettings()
        {
            CDevice newDevice = new CDevice(ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].TargetDevice.U32DeviceID);
            
            if (wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.DeviceID?.U32DeviceID != newDevice.U32DeviceID)
            {
                wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.DeviceID = newDevice;
                // bAdvDisplayInit is set for the duration of InitAdvancedDisplayControls and
                // cleared afterwards. If that call throws, the flag stays set.
                bAdvDisplayInit = true;
                InitAdvancedDisplayControls(wndParent);
                bAdvDisplayInit = false;
            }
        }

        /// <summary>
        /// Applies the picked resolution, then rebuilds the lists that depend on it. The order
        /// matters: InitRefreshRate reads the new resolution index and writes a fallback rate into
        /// the topology before the preview and the per-path checks use it.
        /// </summary>
        private void comboResolutionsSelectionChanged()
        {
            if (ResolutionViewModel.CurrentSelectedIndex != -1)
            {
                if (ResolutionData.selTopology.OpMode.IsCloneOrCollage)
                {
                    //If we are on clone or collage use the same mode on all displays
                    for (int i = 0; i < ResolutionData.selTopology.U32NumOfPaths; i++)
                    {
                        // Only the horizontal and vertical size are copied. Each path keeps its
                        // own refresh rate until the check further down runs.
                        ResolutionData.selTopology.PathInfo[i].currentMode.U16HzRes = ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].U16HzRes;
                        ResolutionData.selTopology.PathInfo[i].currentMode.U16VtRes = ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].U16VtRes;
                    }
                }
                else
                {
                    ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16HzRes = ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].U16HzRes;
                    ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16VtRes = ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].U16VtRes;
                }

                InitRefreshRate();
                InitRotation();
                UpdatePreview();
                // In clone or collage mode, each path gets its own mode list fetched, and its
                // refresh rate and scaling are checked against that list.
                if (ResolutionData.selTopology.OpMode.IsCloneOrCollage)
                {
                    for (int i = 0; i < ResolutionData.selTopology.U32NumOfPaths; i++)
                    {
                        ResolutionData.getGraphicsModeList(ref ResolutionData.selTopology.PathInfo[i].TargetDevice);
                        ValidateAndSetRRAndScaling(i);
                    }
                }
            }
            // This runs even when no resolution is selected. After the loop above has fetched
            // lists for each path in turn, this fetches the selected display's list last.
            ResolutionData.getGraphicsModeList(ref ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].TargetDevice);
            if (!IsInternalUpdate)
            {
                ResolutionData.IsServiceReq = GfxService.SERVICE_ONLY;
            }
        }

        /// <summary>
        /// Settles refresh rate and scaling for one path after a shared resolution change. A
        /// display that is not in the current topology (devIndex -1) gets the optimal refresh rate
        /// and, where one exists, scaling from the profile. A display that is already active keeps
        /// its current rate and scaling, and if that scaling does not validate it takes the primary
        /// display's scaling from the current topology.
        /// </summary>
        private void ValidateAndSetRRAndScaling(int displayIndex)
        {

            int devIndex = GetCurrentTopologyDevIndex(ResolutionData.selTopology.PathInfo[displayIndex].TargetDevice.U32DeviceID);
            if (-1 == devIndex)
            {
                ValidateAndSetRefreshRate(displayIndex, ResolutionData.GraphicsModes.optimalMode.U16OptimalRefreshRate, ResolutionData.GraphicsModes.optimalMode.BIsInterlaced);
                ValidateAndSetRefreshRate(displayIndex, ResolutionData.GraphicsModes.optimalMode.U16OptimalRefreshRate, ResolutionData.GraphicsModes.optimalMode.BIsInterlaced);
                ushort customX = 0;
                ushort customY = 0;
                ushort scalingOption = 0;
                //Try to fetch from profile
                if (GetPreferredScaling(displayIndex, ResolutionData.selTopology.PathInfo[displayIndex].currentMode.U16RefreshRate, ResolutionData.selTopology.PathInfo[displayIndex].currentMode.BInterlaceFlag,
                    ref scalingOption,
                    ref customX,
                    ref customY))
                {
                    //Try to validate and set scaling
                    ValidateAndSetScaling(displayIndex, ResolutionData.selTopology.PathInfo[displayIndex].currentMode.U16RefreshRate, ResolutionData.selTopology.PathInfo[displayIndex].currentMode.BInterlaceFlag,
                        scalingOption,
                        customX,
                        customY);
                }
                // Returns early so the current-configuration branch below applies only to displays
                // already in the current topology.
                return;
            }

            //Over write RR With Current Config
            ValidateAndSetRefreshRate(displayIndex, ResolutionData.selTopology.PathInfo[displayIndex].currentMode.U16RefreshRate,
                ResolutionData.selTopology.PathInfo[displayIndex].currentMode.BInterlaceFlag);

            //Overwrite Scaling With Current Settings
            if (!ValidateAndSetScaling(displayIndex, ResolutionData.selTopology.PathInfo[displayIndex].currentMode.U16RefreshRate,
                                        ResolutionData.selTopology.PathInfo[displayIndex].currentMode.BInterlaceFlag,
                                        ResolutionData.selTopology.PathInfo[displayIndex].currentMode.compensationArgs.U16Compensation,
                                        ResolutionData.selTopology.PathInfo[displayIndex].currentMode.compensationArgs.U16CustomX,
                                        ResolutionData.selTopology.PathInfo[displayIndex].currentMode.compensationArgs.U16CustomY))
            {
                //Use scaling of primary, from current config
                SetScalingOfPrimaryDisplayFromCurrTopology(displayIndex);

            }
        }

        /// <summary>
        /// Writes the picked colour depth into the topology. ColorDepthSelectedIndex is used to
        /// index ColorDepthOptions, which relies on InitBPP having filled that list in the same
        /// order as the displayed items.
        /// </summary>
        private void comboColorDepthSelectionChanged()
        {
            // invoked from the UI
            if (DisplaySettingsWindowInstance.DisplayColorControlInstance.colorDepthControl.CurrentSelected() != null)
            {
                // Clone or collage gives every path the same depth. Otherwise only the selected
                // display changes.
                if (ResolutionData.selTopology.OpMode.IsCloneOrCollage)
                {
                    for (int i = 0; i < ResolutionData.selTopology.U32NumOfPaths; i++)
                    {
                        ResolutionData.selTopology.PathInfo[i].currentMode.U16PixelDepth = ColorDepthOptions[DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorDepthSelectedIndex()];
                    }
                }
                else
                {
                    ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16PixelDepth = ColorDepthOptions[DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorDepthSelectedIndex()];
                }
            }

            // The service request is set even when nothing was selected, as long as the change did
            // not come from an internal update.
            if (!IsInternalUpdate)
            {
                ResolutionData.IsServiceReq = GfxService.SERVICE_ONLY;
            }
        }

        /// <summary>
        /// Applies the picked refresh rate, then rebuilds scaling and colour depth, because both
        /// depend on the mode entry at the new refresh-rate index. Any exception is swallowed, so a
        /// failure part-way leaves the earlier writes in place.
        /// </summary>
        private void comboRefreshRateSelectionChanged()
        {
            try
            {
                // Invoker - UI
                if (RefreshRateViewModel.CurrentSelectedIndex != -1)
                {
                    // Reads the rate and interlace flag from the parallel lists built by
                    // InitRefreshRate at the same index.
                    CDisplayConfig.CScanRate prefOption = new CDisplayConfig.CScanRate(RefreshRateViewModel.RRValue[RefreshRateViewModel.CurrentSelectedIndex],
                        RefreshRateViewModel.InterlacedFlag[RefreshRateViewModel.CurrentSelectedIndex]);
                    // In clone or collage mode, paths whose refresh rate is still 0 (not yet set)
                    // take the picked rate. Paths that already have a rate keep it.
                    if (ResolutionData.selTopology.OpMode.IsCloneOrCollage)
                    {
                        for (int i = 0; i < ResolutionData.selTopology.U32NumOfPaths; i++)
                        {
                            if (ResolutionData.selTopology.PathInfo[i].currentMode.U16RefreshRate == 0)
                            {
                                ResolutionData.selTopology.PathInfo[i].currentMode.U16RefreshRate = prefOption.u16RefreshRate;
                                ResolutionData.selTopology.PathInfo[i].currentMode.BInterlaceFlag = prefOption.IsInterlaced;
                            }
                        }
                    }

                    // Collage mode goes further and forces the picked rate onto every path,
                    // including ones that already had a rate.
                    if (ResolutionData.selTopology.OpMode.IsCollage)
                    {
                        for (int i = 0; i < ResolutionData.selTopology.U32NumOfPaths; i++)
                        {
                            ResolutionData.selTopology.PathInfo[i].currentMode.U16RefreshRate = RefreshRateViewModel.RRValue[RefreshRateViewModel.CurrentSelectedIndex];
                            ResolutionData.selTopology.PathInfo[i].currentMode.BInterlaceFlag = RefreshRateViewModel.InterlacedFlag[RefreshRateViewModel.CurrentSelectedIndex];
                        }
                    }

                    // The selected display always gets the picked rate, whatever the mode.
                    ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16RefreshRate = prefOption.u16RefreshRate;
                    ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.BInterlaceFlag = prefOption.IsInterlaced;

                    InitScaling();
                    InitBPP();

                    if (!IsInternalUpdate)
                    {
                        ResolutionData.IsServiceReq = GfxService.SERVICE_ONLY;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the horizontal custom-scaling slider. It stores X in the selected path's
        /// compensation args, then fills the shared rotation/scaling data with both slider values.
        /// Nothing is stored during internal updates or when the path has no compensation args, but
        /// the preview is refreshed in every case.
        /// </summary>
        private void sliderHScaling_ValueChanged()
        {
            try
            {
                if (ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].currentMode.compensationArgs != null
                    && !IsInternalUpdate)
                {
                    // Any non-zero value of OnlyDispSettingsChanged becomes 1, and 0 stays 0.
                    dspSettings.OnlyDispSettingsChanged = (0 == dspSettings.OnlyDispSettingsChanged) ? 0 : 1;
                    UpdateDirtyBitForDisplayProfiles(true);

                    ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].currentMode.compensationArgs.U16CustomX = Convert.ToUInt16(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value);
                    CRotationScalingData RotationScalingData = wndParent.m_gfxFunc.m_builder.DisplaySettings.RotationScalingData;

                    CDisplayConfig.CCustomScaling customScalingX = new CDisplayConfig.CCustomScaling();
                    CDisplayConfig.CCustomScaling customScalingY = new CDisplayConfig.CCustomScaling();
                    // Both X and Y are rebuilt from the current slider positions, so the stored
                    // pair always matches what both sliders show.
                    customScalingX.u32CustomActionCurrent = Convert.ToUInt32(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value);
                    RotationScalingData.RotationScaling[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Scaling.customScalingX
                        = customScalingX;

                    customScalingY.u32CustomActionCurrent = Convert.ToUInt32(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value);
                    RotationScalingData.RotationScaling[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Scaling.customScalingY
                        = customScalingY;

                    // The chained assignment stores the device ID from the current configuration's
                    // device list at the combo index in the scaling data, and keeps it for the
                    // message below. This assumes that list is in the same order as the selected
                    // topology's paths.
                    uint DeviceId = RotationScalingData.RotationScaling[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].DisplayDev.U32DeviceID = wndParent.m_gfxFunc.m_builder.DisplaySettings.DeviceData.CurConfig.ConfigElements.Devices[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].U32DeviceID;
                    RotationScalingData.RotationScaling[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Scaling.u32CurrentAspectOption = ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].currentMode.compensationArgs.U16Compensation;
                    RotationScalingData.SelectedDeviceIndex = Convert.ToUInt16(DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex);
                    // When IsScalingUpdate is set, the data above is stored but no message is
                    // posted and no service is requested.
                    if (!IsScalingUpdate)
                    {
                        // Looks up the first top-level window of class "#32770", then its first
                        // child of the same class. The message is posted only if both are found.
                        IntPtr hParent = NativeMethods.FindWindowW("#32770", null);
                        if (hParent != IntPtr.Zero)
                        {
                            IntPtr hWnd = NativeMethods.FindWindowEx(hParent, IntPtr.Zero, "#32770", null);
                            if (hWnd != IntPtr.Zero)
                            {
                                // The message carries the device ID, with X in the high 16 bits
                                // and Y in the low 16 bits of the last argument. For example, X =
                                // 50 and Y = 30 pack to 50 * 65536 + 30 = 3276830.
                                NativeMethods.PostMessageW(hWnd.ToInt32(), WM_CUI_CUSTOM_SCALING_MSG, Convert.ToInt32(DeviceId), (Convert.ToInt32(customScalingX.u32CustomActionCurrent) << 16 | Convert.ToInt32(customScalingY.u32CustomActionCurrent)));
                            }
                        }

                        RotationScalingData.IsServiceReq = GfxService.SERVICE_ONLY;
                        // The scaling data object is assigned to its own GfxUIScalingOptions
                        // property after the service request is set on it.
                        RotationScalingData.GfxUIScalingOptions = RotationScalingData;
                    }                    
                }
                UpdatePreview();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Handles the vertical custom-scaling slider. It follows the same steps as the horizontal
        /// handler, except that Y is written into the compensation args. The shared data and the
        /// posted message still carry both axes, read from the two sliders.
        /// </summary>
        private void sliderVScaling_ValueChanged()
        {
           try
            {
                if (ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].currentMode.compensationArgs != null
                    && !IsInternalUpdate)
                {
                    dspSettings.OnlyDispSettingsChanged = (0 == dspSettings.OnlyDispSettingsChanged) ? 0 : 1;
                    UpdateDirtyBitForDisplayProfiles(true);
                    ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].currentMode.compensationArgs.U16CustomY = Convert.ToUInt16(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value);
                    CRotationScalingData RotationScalingData = wndParent.m_gfxFunc.m_builder.DisplaySettings.RotationScalingData;

                    CDisplayConfig.CCustomScaling customScalingX = new CDisplayConfig.CCustomScaling();
                    CDisplayConfig.CCustomScaling customScalingY = new CDisplayConfig.CCustomScaling();
                    customScalingX.u32CustomActionCurrent = Convert.ToUInt32(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value);
                    RotationScalingData.RotationScaling[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Scaling.customScalingX
                        = customScalingX;

                    customScalingY.u32CustomActionCurrent = Convert.ToUInt32(DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value);
                    RotationScalingData.RotationScaling[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Scaling.customScalingY
                        = customScalingY;

                    uint DeviceId = RotationScalingData.RotationScaling[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].DisplayDev.U32DeviceID = wndParent.m_gfxFunc.m_builder.DisplaySettings.DeviceData.CurConfig.ConfigElements.Devices[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].U32DeviceID;
                    RotationScalingData.RotationScaling[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Scaling.u32CurrentAspectOption = ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].currentMode.compensationArgs.U16Compensation;
                    RotationScalingData.SelectedDeviceIndex = Convert.ToUInt16(DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex);
                    if (!IsScalingUpdate)
                    {
                        IntPtr hParent = NativeMethods.FindWindowW("#32770", null);
                        if (hParent != IntPtr.Zero)
                        {
                            IntPtr hWnd = NativeMethods.FindWindowEx(hParent, IntPtr.Zero, "#32770", null);
                            if (hWnd != IntPtr.Zero)
                            {
                                NativeMethods.PostMessageW(hWnd.ToInt32(), WM_CUI_CUSTOM_SCALING_MSG, Convert.ToInt32(DeviceId), (Convert.ToInt32(customScalingX.u32CustomActionCurrent) << 16 | Convert.ToInt32(customScalingY.u32CustomActionCurrent)));
                            }
                        }

                        RotationScalingData.IsServiceReq = GfxService.SERVICE_ONLY;
                        RotationScalingData.GfxUIScalingOptions = RotationScalingData;
                    }
                }
                UpdatePreview();
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Applies the picked rotation and decides whether to raise the configuration-changed
        /// prompt. The prompt is raised only when the new rotation differs from the one currently
        /// applied to this display. The preview is refreshed first, showing the applied rotation
        /// against the picked one.
        /// </summary>
        private void comboRotationSelectionChanged()
        {
            try
            {
                bool bDiffRotationFromInitial = true;
                string CurrentSelection = DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.rotationControl.CurrentSelected();
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.UpdatePreview(
                    GetCurrentAppliedRotationFor(ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].TargetDevice.U32DeviceID),
                    Utils.GetRotationValue(CurrentSelection));

                if ((ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex] != null) && (CurrentSelection != null))
                {
                    dspSettings.OnlyDispSettingsChanged = (0 == dspSettings.OnlyDispSettingsChanged) ? 0 : 1;
                    UpdateDirtyBitForDisplayProfiles(true);
                    // Clone or collage copies the rotation to every path, unless the topology
                    // reports bIsIDDCRotSupported, in which case only the selected display
                    // rotates.
                    if (ResolutionData.selTopology.OpMode.IsCloneOrCollage && !ResolutionData.selTopology.bIsIDDCRotSupported)
                    {
                        for (int i = 0; i < ResolutionData.selTopology.U32NumOfPaths; i++)
                        {
                            ResolutionData.selTopology.PathInfo[i].currentMode.U16Rotation = Utils.GetRotationValue(CurrentSelection);
                        }
                    }
                    else
                    {
                        ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].currentMode.U16Rotation = Utils.GetRotationValue(CurrentSelection);
                    }
                    // Searches the applied topology for this display. The flag stays true when the
                    // display is not there or its applied rotation differs. It becomes false only
                    // when the picked rotation equals the applied one, so reselecting the current
                    // rotation raises no prompt or service request.
                    for (int index = 0; index < ResolutionData.curTopology.U32NumOfPaths; index++)
                    {
                        if (ResolutionData.curTopology.PathInfo[index].TargetDevice.U32DeviceID == ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].TargetDevice.U32DeviceID)
                        {
                            if (ResolutionData.curTopology.PathInfo[index].currentMode.U16Rotation != Utils.GetRotationValue(CurrentSelection))
                                break;
                            else
                            {
                                bDiffRotationFromInitial = false;
                                break;
                            }

                        }
                    }
                    if (!IsInternalUpdate)
                    {
                        // need to show the Revert message only when the rotation is changed
                        if (bDiffRotationFromInitial)
                        {
                            MultipleDisplaysWindowInstance.OnConfigurationChanged();
                            ResolutionData.IsServiceReq = GfxService.SERVICE_ONLY;
                        }
                    }
                    UpdatePreview();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the rotation of the path in the applied topology whose target has this device
        /// ID. If no path matches, 8 is returned. If several paths match, the last one wins,
        /// because the loop does not stop early.
        /// </summary>
        private ushort GetCurrentAppliedRotationFor(uint u32DeviceId)
        {
            ushort currentRotation = 8;
            foreach (CDisplayConfig.CPathInfo path in ResolutionData.curTopology.PathInfo)
            {
                if (u32DeviceId == path.TargetDevice.U32DeviceID)
                {
                    currentRotation = path.currentMode.U16Rotation;
                }
            }
            return currentRotation;
        }

        /// <summary>
        /// Stores the picked scaling value in the selected path's compensation args. The
        /// configuration-changed prompt and the service request are raised only for user changes.
        /// The preview is refreshed whenever a selection exists.
        /// </summary>
        private void comboScalingSelectionChanged()
        {
            try
            {
                string CurrentSelection = DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.CurrentSelected();
                if ((ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex] != null) && (CurrentSelection != null))
                {
                    ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].currentMode.compensationArgs.U16Compensation = Utils.GetScalingValue(CurrentSelection);

                    // For scaling value 8, the custom sliders are loaded from the stored X and Y
                    // and given a range of 0 to 100 in steps of 1. This is the same range the
                    // slider handlers convert to 16-bit and 32-bit values.
                    if (Utils.GetScalingValue(CurrentSelection) == 8)
                    {
                        // Any non-zero value of OnlyDispSettingsChanged becomes 1, as in the
                        // slider handlers.
                        dspSettings.OnlyDispSettingsChanged = (0 == dspSettings.OnlyDispSettingsChanged) ? 0 : 1;

                        IntelSlider hScalingSlider = DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider;
                        hScalingSlider.Value = ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].currentMode.compensationArgs.U16CustomX;
                        hScalingSlider.Minimum = 0;
                        hScalingSlider.Maximum = 100;
                        hScalingSlider.TickFrequency = 1;
                        IntelSlider vScalingSlider = DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider;
                        vScalingSlider.Value = ResolutionData.selTopology.PathInfo[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].currentMode.compensationArgs.U16CustomY;
                        vScalingSlider.Minimum = 0;
                        vScalingSlider.Maximum = 100;
                        vScalingSlider.TickFrequency = 1;
                    }

                    if (!IsInternalUpdate)
                    {
                        MultipleDisplaysWindowInstance.OnConfigurationChanged();
                        ResolutionData.IsServiceReq = GfxService.SERVICE_ONLY;                        
                    }
                    UpdatePreview();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
