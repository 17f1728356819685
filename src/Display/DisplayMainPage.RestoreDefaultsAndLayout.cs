/*
 * Drives the display page's Restore Defaults action and the drag-and-drop monitor layout canvas.
 * Restoring defaults writes default color values into instanceColor and mirrors them into
 * LastcolorData for the display chosen in the combo box. It then resets the sliders and marks the
 * color and resolution data for servicing, while EnableOrDisableRestoreDefaults decides whether
 * the button is offered. InitMonitors builds one MonitorControl per active device, sized from the
 * current topology or from a saved profile, and places them on a canvas scaled by ScaleFactor.
 * After initial placement or a drag, Recalculate pushes overlapping monitors apart, snaps detached
 * monitors back onto the group reachable from the primary, rescales the layout to fit the canvas
 * and shifts it by half the free space, all working on the shared adap1Monitors,
 * AttachedMonitorList, MonitorControl.Primary and ScaleFactor.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Threading;
using System.Windows.Interop;



using ServiceLibrary;
using System.Globalization;


using GfxUIMetro.CustomControls;



namespace GfxUIMetro.Display
{
    /// <summary>
    /// Interaction logic for DisplayMainPage.xaml
    /// </summary>
    public partial class DisplayMainPage : MainPage
    {
        #region Member Variables

        #region private
        #region MultipleDisplays

        #region RestoreDefaults
        /// <summary>
        /// Resets every color setting of the current display to its default value, mirrors the
        /// values into LastcolorData, rewrites the UI controls and marks the affected data for
        /// servicing.
        /// </summary>
        private void RestoreDefaults()
        {
            // Held false while the sliders and the gamma ramp are rewritten below, and set true
            // again only at the end of the method.
            m_displayGammaRampChangeEnabled = false;

            // The chained assignment gives the red, green and blue channels the same default, so
            // any per-channel edits are discarded. The same pattern repeats for brightness and
            // contrast.
            instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Red] = instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Green] = instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = instanceColor.Gamma.I32DefaultValue;
            instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Red] = instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Green] = instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = instanceColor.Brightness.I32DefaultValue;
            instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Red] = instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Green] = instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = instanceColor.Contrast.I32DefaultValue;

            // LastcolorData is indexed by comboBoxChooseDisplay.SelectedIndex, so a display must
            // be selected in that combo box. The property objects themselves are assigned here.
            LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Brightness = instanceColor.Brightness;
            LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Contrast = instanceColor.Contrast;
            LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Gamma = instanceColor.Gamma;

            // Hue and saturation exist only when the display reports HLS support, so they are
            // reset and mirrored only in that case.
            if (instanceColor.bHLSSupport)
            {
                instanceColor.Hue.I32CurrentValues[(int)EnumColorChannelIndex.Red] = instanceColor.Hue.I32CurrentValues[(int)EnumColorChannelIndex.Green] = instanceColor.Hue.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = instanceColor.Hue.I32DefaultValue;
                instanceColor.Saturation.I32CurrentValues[(int)EnumColorChannelIndex.Red] = instanceColor.Saturation.I32CurrentValues[(int)EnumColorChannelIndex.Green] = instanceColor.Saturation.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = instanceColor.Saturation.I32DefaultValue;
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Hue = instanceColor.Hue;
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Saturation = instanceColor.Saturation;
            }
            // The default wide-gamut state is enabled at level 5, which is the level
            // EnableOrDisableRestoreDefaults treats as default. Only the level is written into
            // LastcolorData, whereas the narrowGamut block below stores the whole object.
            if(instanceColor.gamutExpansion != null && instanceColor.gamutExpansion.bSupported)
            {  
                instanceColor.gamutExpansion.bEnabled = true;	
				instanceColor.gamutExpansion.GamutExpansionLevel = 5;
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].gamutExpansion.GamutExpansionLevel = instanceColor.gamutExpansion.GamutExpansionLevel;
            }
            // Narrow gamut returns to its own bDefault state rather than to a fixed value.
            if(instanceColor.narrowGamut != null && instanceColor.narrowGamut.bSupported)
            {
                instanceColor.narrowGamut.bEnabled = instanceColor.narrowGamut.bDefault;
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].narrowGamut = instanceColor.narrowGamut;
            }

            // Colorimetry is stored on the resolution data and indexed by DisplaySelectedIndex
            // rather than by the combo box selection. Restoring defaults switches it off and
            // selects the AudioOff resource string on xvyccControl.
            int selIndex = this.DisplaySelectedIndex;

            if ((ResolutionData.Resolutions[selIndex] != null) && (ResolutionData.Resolutions[selIndex].COLORIMETRYSettings.bSupported))
            {
                ResolutionData.Resolutions[selIndex].COLORIMETRYSettings.bEnabled = false;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.xvyccControl.Select(Utils.LoadResource("AudioOff"));
            }
            // Make all services required for rendering color settings
            // Applying color settings could affect other resolution and rotaion settings.To ensure all applied in a single classy
            // all services are inclosed in here.
            instanceColor.IsServiceReq = GfxService.SERVICE_ONLY;
            // The color, HLS, WG, NG and resolution data are all marked SERVICE_ONLY, while
            // rotation and scaling are the only data set to NO_SERVICE here.
            instanceColor.IsHLSServiceReq = GfxService.SERVICE_ONLY;
            instanceColor.IsWGServiceReq = GfxService.SERVICE_ONLY;
            instanceColor.IsNGServiceReq = GfxService.SERVICE_ONLY;
            colorData.IsServiceReq = GfxService.SERVICE_ONLY;
            ResolutionData.IsServiceReq = GfxService.SERVICE_ONLY;
            RotationScalingData.IsServiceReq = GfxService.NO_SERVICE;

            dspSettings.DisplayInstance = dspSettings;
            // The gamma slider shows the default divided by 100 and rounded to one decimal, so a
            // default of 220 would display as 2.2.
            GammaSliderViewModel.Value = Math.Round((instanceColor.Gamma.I32DefaultValue / (float)100),1);
            BrightnessSliderViewModel.Value = instanceColor.Brightness.I32DefaultValue;
            ContrastSliderViewModel.Value = instanceColor.Contrast.I32DefaultValue;
            if (instanceColor.bHLSSupport)
            {
                HueSliderViewModel.Value = instanceColor.Hue.I32DefaultValue;
                SaturationSliderViewModel.Value = instanceColor.Saturation.I32DefaultValue;
            }
            if (instanceColor.gamutExpansion != null && instanceColor.gamutExpansion.bSupported)
            {
                // The wide-gamut slider is one below the level, so the default level 5 puts the
                // slider at 4.
                DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderWideGamut.Value = instanceColor.gamutExpansion.GamutExpansionLevel - 1;
            }
            if (instanceColor.narrowGamut != null && instanceColor.narrowGamut.bSupported)
            {
                // colorAccuracyControl is selected by resource string: ISOn when the default is
                // enabled and ISOff otherwise.
                DisplaySettingsWindowInstance.DisplayColorControlInstance.colorAccuracyControl.Select(instanceColor.narrowGamut.bDefault ? Utils.LoadResource("ISOn") : Utils.LoadResource("ISOff"));
            }
            DisplaySettingsWindowInstance.DisplayColorControlInstance.PopulateGammaRamp(instanceColor.gammaRamp);
            // With every control now at default, the button is disabled directly instead of by
            // running EnableOrDisableRestoreDefaults.
            appBar.DisableButton(this.restoreDefaultsButton);
            m_displayGammaRampChangeEnabled = true;
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.SelectedColorOption = (int)EnumUIColorIndex.All;
            UpdateDirtyBitForDisplayProfiles(true);
        }

        #endregion RestoreDefaults

        #region Enable/Disable restoreDefaultsButton

        /// <summary>
        /// Enables the button, then disables it only when every supported setting is at its
        /// default. Gamma, brightness and contrast must be non-null and at default, plus hue and
        /// saturation under HLS; if any of these differs, the button stays enabled and no later
        /// check runs. Each later block runs only while the button is disabled. The first of gamut
        /// expansion, colorimetry or narrow gamut found away from its default re-enables the
        /// button, and the remaining blocks are then skipped.
        /// </summary>
        private void EnableOrDisableRestoreDefaults()
        {
            appBar.EnableButton(this.restoreDefaultsButton);

	        if (instanceColor.Gamma != null && instanceColor.Brightness != null && instanceColor.Contrast != null &&
						   instanceColor.Gamma.IsSetToDefault() && instanceColor.Brightness.IsSetToDefault() && instanceColor.Contrast.IsSetToDefault())
	        {
                if (instanceColor.bHLSSupport)
		        {
                    // Hue is compared on its red channel only, whereas saturation uses
                    // IsSetToDefault. If either differs, the button stays enabled from the first
                    // line of the method.
                    if (instanceColor.Saturation.IsSetToDefault() && instanceColor.Hue.I32CurrentValues[(int)EnumColorChannelIndex.Red] == instanceColor.Hue.I32DefaultValue)
			        {
                        appBar.DisableButton(this.restoreDefaultsButton);
			        }
		        }
		        else
		        {
                    appBar.DisableButton(this.restoreDefaultsButton);
        	    }
                // Disable restore defaults if gamutexpansion is 5
                 
                if (!restoreDefaultsButton.IsEnabled)
                {
                    // Wide gamut counts as default at level 5, matching RestoreDefaults. An
                    // unsupported or null gamutExpansion leaves the button disabled.
                    if (instanceColor.gamutExpansion != null && instanceColor.gamutExpansion.bSupported)
			        {
                        if (5 == instanceColor.gamutExpansion.GamutExpansionLevel)
				        {
                            appBar.DisableButton(this.restoreDefaultsButton);
				        }
				        else
				        {
                            appBar.EnableButton(this.restoreDefaultsButton);
				        }
			        }
			        else
			        {
                        appBar.DisableButton(this.restoreDefaultsButton);
                    }
                }

                // Disable restore defaults if xvyccControl is set to default

                if (!restoreDefaultsButton.IsEnabled)
                {
                    // Colorimetry counts as default when it is switched off; enabled colorimetry
                    // re-enables the button. A null or unsupported resolution entry keeps the
                    // button disabled.
                    int selIndex = this.DisplaySelectedIndex;
                    if ((ResolutionData.Resolutions[selIndex] != null) && (ResolutionData.Resolutions[selIndex].COLORIMETRYSettings.bSupported))
                    {
                        if (!ResolutionData.Resolutions[selIndex].COLORIMETRYSettings.bEnabled)
                        {
                            appBar.DisableButton(this.restoreDefaultsButton);
                        }
                        else
                        {
                            appBar.EnableButton(this.restoreDefaultsButton);
                        }
                    }
                    else
                    {
                        appBar.DisableButton(this.restoreDefaultsButton);
                    }
                }

                // Disable restore defaults if colorAccuracy is set to default
                 
                if (!restoreDefaultsButton.IsEnabled)
                {
                    if (instanceColor.narrowGamut != null && instanceColor.narrowGamut.bSupported)
			        {
				        // Narrow gamut is default when its enabled state equals bDefault.
				        if (instanceColor.narrowGamut.bDefault == instanceColor.narrowGamut.bEnabled)
				        {
                            appBar.DisableButton(this.restoreDefaultsButton);
				        }
				        else
				        {
                            appBar.EnableButton(this.restoreDefaultsButton);
				        }
			        }
			        else
			        {
                        appBar.DisableButton(this.restoreDefaultsButton);
                    }
                }
	        }
        }

        #endregion Enable/Disable restoreDefaultsButton

        #endregion MultipleDisplays
        #endregion private

        #endregion Member Variables

        #region Member Functions

        #region MultipleDisplays
        #region InitMonitors
        /// <summary>
        /// Builds the monitor canvas from the currently selected topology. Each device gets a size
        /// from its current mode, or from its optimal mode when a dimension is zero. Devices
        /// stacked on device 0's position are then spread into a row, MonitorControls are created,
        /// and Recalculate tidies the layout.
        /// </summary>
        private void InitMonitors()
        {
            // The device count comes from selTopology's active-device count; PathInfo,
            // DeviceData.PositionData and the device list are all indexed up to it.
            int numberOfDevices = ResolutionData.selTopology.OpMode.U16NActiveDevices;
            uint dCount = 1;

            // Any exception in the body is caught and discarded, so a failure partway through
            // leaves the canvas holding only the controls added before it.
            try
            {
                this.CanvasMonitorLayout.Children.Clear();

                adap1Monitors = new MonitorControl[numberOfDevices];
                MonitorControl.ScaleFactor = this.ScaleFactor;

                for (int i = 0; i < numberOfDevices; i++)
                {
                    // Rotation codes 8 and 2 keep the horizontal resolution as the width, and
                    // codes 1 and 4 below swap the two. Any other code leaves the width and height
                    // already stored in PositionData.
                    if (ResolutionData.selTopology.PathInfo[i].currentMode.U16Rotation == 8 ||
                        ResolutionData.selTopology.PathInfo[i].currentMode.U16Rotation == 2)
                    {
                        DeviceData.PositionData[i].Width = ResolutionData.selTopology.PathInfo[i].currentMode.U16HzRes;
                        DeviceData.PositionData[i].Height = ResolutionData.selTopology.PathInfo[i].currentMode.U16VtRes;
                    }

                    if (ResolutionData.selTopology.PathInfo[i].currentMode.U16Rotation == 1 || 
                        ResolutionData.selTopology.PathInfo[i].currentMode.U16Rotation == 4)
                    {
                        DeviceData.PositionData[i].Width = ResolutionData.selTopology.PathInfo[i].currentMode.U16VtRes;
                        DeviceData.PositionData[i].Height = ResolutionData.selTopology.PathInfo[i].currentMode.U16HzRes;
                    }

                    
                    // When either dimension is still zero, GetOptimalMode fills optimalMode for
                    // this path in selTopology (passed by ref). That resolution is then used with
                    // the same rotation rule.
                    if (DeviceData.PositionData[i].Width == 0 || DeviceData.PositionData[i].Height == 0)
                    {
                        CDisplayConfig displayConfig = new CDisplayConfig();
                        displayConfig.GetOptimalMode(ref ResolutionData.selTopology, i);
                        
                        if (ResolutionData.selTopology.PathInfo[i].currentMode.U16Rotation == 8 ||
                            ResolutionData.selTopology.PathInfo[i].currentMode.U16Rotation == 2)
                        {
                            DeviceData.PositionData[i].Width = ResolutionData.selTopology.PathInfo[i].optimalMode.U16OptimalHzRes;
                            DeviceData.PositionData[i].Height = ResolutionData.selTopology.PathInfo[i].optimalMode.U16OptimalVtRes;
                        }

                        if (ResolutionData.selTopology.PathInfo[i].currentMode.U16Rotation == 1 ||
						    ResolutionData.selTopology.PathInfo[i].currentMode.U16Rotation == 4)
					    {
						    DeviceData.PositionData[i].Width = ResolutionData.selTopology.PathInfo[i].optimalMode.U16OptimalVtRes;
						    DeviceData.PositionData[i].Height = ResolutionData.selTopology.PathInfo[i].optimalMode.U16OptimalHzRes;
					    }
                    }
                }

                //Set valid positions
                double refX = DeviceData.PositionData[0].Width;
                // Every later device sharing device 0's exact X and Y is moved to X = refX, Y = 0,
                // and refX grows by each device's width whether or not it moved. With widths 1920,
                // 1280 and 1024 all at device 0's origin (0,0), device 1 goes to X 1920 and device
                // 2 to X 3200.
                for (dCount = 1; dCount < numberOfDevices; dCount++)
                {
                    if (DeviceData.PositionData[dCount].X == DeviceData.PositionData[0].X &&
                        DeviceData.PositionData[dCount].Y == DeviceData.PositionData[0].Y)
                    {
                        DeviceData.PositionData[dCount].X = refX;
                        DeviceData.PositionData[dCount].Y = 0;
                    }

                    refX = refX + DeviceData.PositionData[dCount].Width;
                }

                for (uint i=0; i < numberOfDevices; i++)
                {
                    // Each control keeps its real desktop rectangle in RealRect, while its
                    // on-canvas size and position are RealRect divided by ScaleFactor; a 1920-wide
                    // monitor at ScaleFactor 10 is drawn 192 wide. Identity and the automation id
                    // are the one-based index as an invariant-culture string.
                    adap1Monitors[i] = new MonitorControl();
                    Rect rectData = DeviceData.PositionData[i];
                    adap1Monitors[i].RealRect = new Rect(rectData.X, rectData.Y, rectData.Width, rectData.Height);
                    adap1Monitors[i].Draggable = true;
                    adap1Monitors[i].OrderIndex = i;
                    adap1Monitors[i].Identity = (i + 1).ToString(CultureInfo.InvariantCulture);
                    AutomationProperties.SetAutomationId(adap1Monitors[i], adap1Monitors[i].Identity);
                    adap1Monitors[i].SnapTolerance = 3;
                    adap1Monitors[i].ToolTip = Utils.GetDeviceDisplayStrings(DeviceData.CurConfig.ConfigElements.Devices[i].U32DeviceID);
                    adap1Monitors[i].Width = adap1Monitors[i].RealRect.Width / ScaleFactor;
                    adap1Monitors[i].Height = adap1Monitors[i].RealRect.Height / ScaleFactor;
                    Canvas.SetLeft(adap1Monitors[i], adap1Monitors[i].RealRect.Left / ScaleFactor);
                    Canvas.SetTop(adap1Monitors[i], adap1Monitors[i].RealRect.Top / ScaleFactor);
                    adap1Monitors[i].PositionChanged += new MonitorControl.PositionChangedDelegate(monitor_PositionChanged);
                    adap1Monitors[i].DragCompleted += new DragCompletedEventHandler(monitor_DragCompleted);
                    adap1Monitors[i].MouseEnter += new MouseEventHandler(monitor_mouseEnter);
                    adap1Monitors[i].MouseLeave += new MouseEventHandler(monitor_mouseLeave);

                    // The first device becomes MonitorControl.Primary. It is the anchor
                    // GetAttachments starts from and the starting rectangle of the extents in
                    // ResizeMonitors and AlignMonitors.
                    if (i == 0)
                    {
                        MonitorControl.Primary = adap1Monitors[i];
                    }

                    SetPositionWindowState(adap1Monitors[i], MonitorState.STANDARD);

                    this.CanvasMonitorLayout.Children.Add(adap1Monitors[i]);

                }

                if (MonitorControl.Primary != null)
                {
                    // bIsInit is set only around this call, so it is true exactly while
                    // Recalculate and the handlers it triggers run during initial placement.
                    bIsInit = true;
                    Recalculate(MonitorControl.Primary);
                    bIsInit = false;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The canvas on the multiple-displays window that holds the MonitorControls; every layout
        /// method measures against and places controls on it.
        /// </summary>
        public Canvas CanvasMonitorLayout
        {
            get
            {
                return (this.MultipleDisplaysWindowInstance.canvasMonitorLayout);
            }
        }
        #region ComparePositionData
        /// <summary>
        /// Compare the positional data of monitor in the profile with the existing one.
        /// If user choose to load a profile in preset mode then we need to compare the positional 
        /// data of the connected monitors with the corresponding data from profiles so that we can leave out and notify the user
        /// about the profiles which is not possible to load.
        /// </summary>
        private bool ComparePositionData(CProfilesData profilesData)
        {
            // Walks the profile's active-device count and compares each DispCfg rectangle, edge
            // for edge, with the live configuration from GetConfiguration. It returns false at the
            // first mismatch and true when every device matches. When the profile lists no active
            // devices it returns false, because bSuccess is never set.
            int numberOfDevices = profilesData.displaySettings.sysConfig.OpMode.U16NActiveDevices;
            bool bSuccess = false;
            uint dCount = 1;

            CDisplayConfig CDisplayData = new CDisplayConfig();
            CDisplayConfig.CSystemConfig sysConfig = new CDisplayConfig.CSystemConfig();
            CDisplayData.GetConfiguration(ref sysConfig);

            for (dCount = 0; dCount < numberOfDevices; dCount++)
            {
                if (sysConfig.DispCfg[dCount].Position.ILeft == profilesData.displaySettings.sysConfig.DispCfg[dCount].Position.ILeft &&
                    sysConfig.DispCfg[dCount].Position.ITop == profilesData.displaySettings.sysConfig.DispCfg[dCount].Position.ITop &&
                    sysConfig.DispCfg[dCount].Position.IBottom == profilesData.displaySettings.sysConfig.DispCfg[dCount].Position.IBottom &&
                    sysConfig.DispCfg[dCount].Position.IRight == profilesData.displaySettings.sysConfig.DispCfg[dCount].Position.IRight)
                {
                    bSuccess = true;
                }
                else
                {
                    return false;
                }
            }
            return bSuccess;
        }
        #endregion ComparePositionData
        /// <summary>
        /// Profile variant of InitMonitors. Sizes come from each DispCfg resolution, swapped for
        /// portrait orientation, and positions come directly from the profile's ILeft and ITop.
        /// Unlike the topology variant, there is no optimal-mode fallback and no automation id is
        /// set.
        /// </summary>
        private void InitMonitors(CProfilesData profilesData)
        {
            int numberOfDevices = profilesData.displaySettings.sysConfig.OpMode.U16NActiveDevices;
            uint dCount = 1;

            try
            {
                this.CanvasMonitorLayout.Children.Clear();

                adap1Monitors = new MonitorControl[numberOfDevices];
                MonitorControl.ScaleFactor = this.ScaleFactor;

                //Get the device properties
                for (dCount = 0; dCount < numberOfDevices; dCount++)
                {
                    //if landscape
                    if (profilesData.displaySettings.sysConfig.DispCfg[dCount].DisplayOrientation.IsLandscape())
                    {
                        // Landscape keeps the horizontal resolution as the width, and portrait
                        // below swaps it. An orientation that is neither leaves the earlier
                        // PositionData size in place.
                        DeviceData.PositionData[dCount].Width = profilesData.displaySettings.sysConfig.DispCfg[dCount].Resolution.U16HzRes;
                        DeviceData.PositionData[dCount].Height = profilesData.displaySettings.sysConfig.DispCfg[dCount].Resolution.U16VtRes;
                    }

                    //if portrait
                    if (profilesData.displaySettings.sysConfig.DispCfg[dCount].DisplayOrientation.IsPortrait())
                    {
                        DeviceData.PositionData[dCount].Width = profilesData.displaySettings.sysConfig.DispCfg[dCount].Resolution.U16VtRes;
                        DeviceData.PositionData[dCount].Height = profilesData.displaySettings.sysConfig.DispCfg[dCount].Resolution.U16HzRes;
                    }
                }

                //Set valid positions
                double refX = DeviceData.PositionData[0].Width;
                // The same spreading pass as the topology variant. The adjusted X and Y are
                // written to PositionData, but the RealRect built below takes its location from
                // the profile.
                for (dCount = 1; dCount < numberOfDevices; dCount++)
                {
                    if (DeviceData.PositionData[dCount].X == DeviceData.PositionData[0].X &&
                        DeviceData.PositionData[dCount].Y == DeviceData.PositionData[0].Y)
                    {
                        DeviceData.PositionData[dCount].X = refX;
                        DeviceData.PositionData[dCount].Y = 0;
                    }

                    refX = refX + DeviceData.PositionData[dCount].Width;
                }

                for (dCount = 0; dCount < numberOfDevices; dCount++)
                {
                    adap1Monitors[dCount] = new MonitorControl();
                    // RealRect combines the profile's position with the size computed above.
                    adap1Monitors[dCount].RealRect = new Rect(profilesData.displaySettings.sysConfig.DispCfg[dCount].Position.ILeft, profilesData.displaySettings.sysConfig.DispCfg[dCount].Position.ITop, DeviceData.PositionData[dCount].Width, DeviceData.PositionData[dCount].Height);
                    adap1Monitors[dCount].Draggable = true;
                    adap1Monitors[dCount].OrderIndex = dCount;
                    adap1Monitors[dCount].Identity = (dCount + 1).ToString(CultureInfo.InvariantCulture);

                    adap1Monitors[dCount].SnapTolerance = 3;
                    adap1Monitors[dCount].ToolTip = Utils.GetDeviceDisplayStrings(DeviceData.CurConfig.ConfigElements.Devices[dCount].U32DeviceID);
                    adap1Monitors[dCount].Width = adap1Monitors[dCount].RealRect.Width / ScaleFactor;
                    adap1Monitors[dCount].Height = adap1Monitors[dCount].RealRect.Height / ScaleFactor;
                    Canvas.SetLeft(adap1Monitors[dCount], adap1Monitors[dCount].RealRect.Left / ScaleFactor);
                    Canvas.SetTop(adap1Monitors[dCount], adap1Monitors[dCount].RealRect.Top / ScaleFactor);
                    adap1Monitors[dCount].PositionChanged += new MonitorControl.PositionChangedDelegate(monitor_PositionChanged);
                    adap1Monitors[dCount].DragCompleted += new DragCompletedEventHandler(monitor_DragCompleted);
                    adap1Monitors[dCount].MouseEnter += new MouseEventHandler(monitor_mouseEnter);
                    adap1Monitors[dCount].MouseLeave += new MouseEventHandler(monitor_mouseLeave);

                    if (dCount == 0)
                    {
                        MonitorControl.Primary = adap1Monitors[dCount];
                    }

                    SetPositionWindowState(adap1Monitors[dCount], MonitorState.STANDARD);

                    this.CanvasMonitorLayout.Children.Add(adap1Monitors[dCount]);

                }

                if (MonitorControl.Primary != null)
                {
                    bIsInit = true;
                    Recalculate(MonitorControl.Primary);
                    bIsInit = false;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion InitMonitors

        #region SetPositionWindowState
        private void SetPositionWindowState(MonitorControl movedMonitor, MonitorState State)
        {
            uint index = movedMonitor.OrderIndex;
        }
        #endregion SetPositionWindowState

        #region Monitor MouseEnter and MouseLeaveHandlers
        /// <summary>
        /// Hover and leave pass the monitor's state to SetPositionWindowState; senders that are not
        /// MonitorControl are ignored.
        /// </summary>
        private void monitor_mouseEnter(object sender, MouseEventArgs e)
        {
            MonitorControl movedMonitor = sender as MonitorControl;
            if (movedMonitor != null)
            {
                SetPositionWindowState(movedMonitor, MonitorState.HOVER);
            }
        }

        private void monitor_mouseLeave(object sender, MouseEventArgs e)
        {
            MonitorControl movedMonitor = sender as MonitorControl;
            if (movedMonitor != null)
            {
                SetPositionWindowState(movedMonitor, MonitorState.STANDARD);
            }
        }
        #endregion Monitor MouseEnter and MouseLeaveHandlers

        #region monitor_DragCompleted
        /// <summary>
        /// After a drag, the layout is recalculated around the moved monitor and DeviceData is
        /// marked SERVICE_ONLY.
        /// </summary>
        private void monitor_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            MonitorControl movedMonitor = sender as MonitorControl;
            if (movedMonitor != null)
            {
                this.Recalculate(movedMonitor);
                this.DeviceData.IsServiceReq = GfxService.SERVICE_ONLY;
                SetPositionWindowState(movedMonitor, MonitorState.SELECTED_FOCUS);
            }
        }
        #endregion monitor_DragCompleted

        #region Recalculate
        /// <summary>
        /// Layout pipeline run after a drag or initial placement. It pushes the moved monitor off
        /// any overlap, reattaches detached monitors to the primary's group, clears overlaps those
        /// moves created, and rescales and shifts the layout to fit the canvas. Finally it reports
        /// the moved monitor's final canvas position through monitor_PositionChanged. Attachments
        /// are measured only after the first overlap pass, and alignment runs last so the scale is
        /// chosen from settled positions.
        /// </summary>
        private void Recalculate(MonitorControl MovedMonitor)
        {
            if (MovedMonitor == null)
            {
                // No monitor has been moved, skip the recalculation
                return;
            }

            RemoveIntersection(MovedMonitor);

            try
            {
                // CheckAttachments is wrapped so that a failure there still lets the overlap and
                // alignment steps run.
                this.CheckAttachments();

            }
            catch (Exception)
            {
                //Exceptions thrown by CheckAttachments method are ignored
            }

            // A second overlap pass over every monitor, because the moves made in CheckAttachments
            // can create new overlaps.
            foreach (MonitorControl monitor in adap1Monitors)
            {
                RemoveIntersection(monitor);
            }

            this.AlignMonitors();

            MonitorPositionChangedEventArgs positionArgs = new MonitorPositionChangedEventArgs();
            positionArgs.NewPosition = new Point(Canvas.GetLeft(MovedMonitor), Canvas.GetTop(MovedMonitor));
            this.monitor_PositionChanged(MovedMonitor, positionArgs);

        }
        #endregion Recalculate

        #region RemoveIntersection
        /// <summary>
        /// Moves MovedMonitor off each other monitor it intersects, along the shorter escape axis.
        /// Rect.Intersect gives a zero-area, non-empty rect for monitors that only share an edge,
        /// and for those the computed shift works out to zero.
        /// </summary>
        private void RemoveIntersection(MonitorControl MovedMonitor)
        {
            MonitorPositionChangedEventArgs positionArgs = new MonitorPositionChangedEventArgs();
            Rect rect;
            foreach (MonitorControl monitor in adap1Monitors)
            {
                if (monitor != MovedMonitor)
                {
                    rect = Rect.Intersect(monitor.RealRect, MovedMonitor.RealRect);

                    // Check if the monitors are overlapping one another
                    if (Rect.Empty != rect)
                    {
                        // On each axis, the smaller-magnitude edge gap is the shortest slide that
                        // clears the other monitor. Example: moved (0,0,1920,1080) over other
                        // (1800,0,1280,1024) gives hMove = -120 (against 3080) and vMove = 1024
                        // (against -1080). Since 1024 reaches the other monitor's height and hMove
                        // is non-zero, only the horizontal move is kept, and the monitor slides
                        // 120 to the left.
                        double cLeftRDiff = monitor.RealRect.Left - MovedMonitor.RealRect.Right;
                        double cRightLDiff = monitor.RealRect.Right - MovedMonitor.RealRect.Left;
                        double cTopBDiff = monitor.RealRect.Top - MovedMonitor.RealRect.Bottom;
                        double cBottomTDiff = monitor.RealRect.Bottom - MovedMonitor.RealRect.Top;
 
                        double hMove = Math.Abs(cLeftRDiff) < Math.Abs(cRightLDiff) ? cLeftRDiff : cRightLDiff;
                        double vMove = Math.Abs(cTopBDiff) < Math.Abs(cBottomTDiff) ? cTopBDiff : cBottomTDiff;

                        // A vertical move at least as tall as either monitor means they overlap
                        // over a full height, so sliding sideways is taken. Otherwise the axis
                        // with the smaller shift wins, and a tie goes to the vertical move.
                        if ((Math.Abs(vMove) >= MovedMonitor.RealRect.Height || Math.Abs(vMove) >= monitor.RealRect.Height) && hMove != 0)
                        {
                            vMove = 0;
                        }
                        else
                        {
                            if (Math.Abs(hMove) < Math.Abs(vMove))
                            {
                                vMove = 0;
                            }
                            else
                            {
                                hMove = 0;
                            }
                        }

                        // Shifts are in real coordinates and are divided by ScaleFactor to move
                        // the canvas position.
                        Canvas.SetLeft(MovedMonitor, Canvas.GetLeft(MovedMonitor) + hMove / ScaleFactor);
                        Canvas.SetTop(MovedMonitor, Canvas.GetTop(MovedMonitor) + vMove / ScaleFactor);

                        positionArgs.NewPosition = new Point(Canvas.GetLeft(MovedMonitor), Canvas.GetTop(MovedMonitor));
                        #region Unit Testing
                        this.UpdateMonitorPosition(MovedMonitor, positionArgs);
                        #endregion
                    }
                }
            }
        }
        #endregion RemoveIntersection

        #region CheckAttachments
        /// <summary>
        /// Snaps monitors that are not connected to the primary's group back onto it. The loop runs
        /// once per monitor unattached at the start. Each pass picks the unattached monitor needing
        /// the smallest move, slides it by that move and rebuilds the attached list, so there are
        /// at most that many moves.
        /// </summary>
        private void CheckAttachments()
        {
            this.GetAttachments();

            int attachmentDifference = adap1Monitors.Length - AttachedMonitorList.Count;


            while (attachmentDifference > 0)
            {

                // UInt32.MaxValue serves as the starting minimum, so a monitor is chosen only when
                // GetAttachmentMove returns something smaller. That does not happen when
                // AttachedMonitorList is empty.
                double minMove = UInt32.MaxValue;
                MonitorControl selMonitor = null;
                Point selMove = new Point();
                Point thisMove = new Point();

                foreach (MonitorControl monitor in adap1Monitors)
                {
                    if (!AttachedMonitorList.Contains(monitor))
                    {

                        double absMove = GetAttachmentMove(monitor, ref thisMove);

                        if (absMove < minMove)
                        {
                            selMonitor = monitor;
                            minMove = absMove;
                            selMove.X = thisMove.X;
                            selMove.Y = thisMove.Y;
                        }
                    }
                }

                if (selMonitor != null)
                {
                    MonitorPositionChangedEventArgs positionArgs = new MonitorPositionChangedEventArgs();
                    // The move is subtracted because GetAttachmentDistance expresses it as the
                    // offset to remove from the monitor's position to bring its edge onto the
                    // target's.
                    Canvas.SetLeft(selMonitor, Canvas.GetLeft(selMonitor) - selMove.X / ScaleFactor);
                    Canvas.SetTop(selMonitor, Canvas.GetTop(selMonitor) - selMove.Y / ScaleFactor);
                    positionArgs.NewPosition = new Point(Canvas.GetLeft(selMonitor), Canvas.GetTop(selMonitor));
                    #region Unit Testing
                    UpdateMonitorPosition(selMonitor, positionArgs);
                    #endregion
                    this.GetAttachments();
                }

                attachmentDifference--;
            }
        }
        #endregion CheckAttachments

        #region GetAttachments
        /// <summary>
        /// Rebuilds AttachedMonitorList as every monitor reachable from Primary through chains of
        /// touching monitors. Primary intersects its own grown rectangle, so it is always the first
        /// entry. Primary must be non-null.
        /// </summary>
        private void GetAttachments()
        {
            AttachedMonitorList.Clear();
            this.GetAttachments(MonitorControl.Primary);

        }

        private void GetAttachments(MonitorControl ReferenceMonitor)
        {
            Rect intersection;
            // The reference rectangle is grown by one unit on each side, so a neighbour that
            // exactly touches an edge or corner gives an intersection of at least 1 by 1. A
            // monitor that only meets the grown border gives zero width or height and is skipped.
            Rect tmpRect = new Rect(new Point(ReferenceMonitor.RealRect.Left - 1, ReferenceMonitor.RealRect.Top - 1),
                                    new Size(ReferenceMonitor.RealRect.Width + 2, ReferenceMonitor.RealRect.Height + 2));

            foreach (MonitorControl monitor in adap1Monitors)
            {
                intersection = Rect.Intersect(tmpRect, monitor.RealRect);
                if (Rect.Empty != intersection && 0 != intersection.Width && 0 != intersection.Height && !AttachedMonitorList.Contains(monitor))
                {
                    AttachedMonitorList.Add(monitor);
                    // Depth-first recursion from each newly added monitor; the Contains check
                    // stops any monitor from being added twice.
                    this.GetAttachments(monitor);
                }
            }
        }

        #endregion GetAttachments

        #region GetAttachmentMove

        /// <summary>
        /// Returns the shortest GetAttachmentDistance from ReferenceMonitor to any attached monitor
        /// and writes the matching move into MoveDirection. With an empty attached list it returns
        /// UInt32.MaxValue and leaves MoveDirection unchanged.
        /// </summary>
        private double GetAttachmentMove(MonitorControl ReferenceMonitor, ref Point MoveDirection)
        {
            double lengthMove = UInt32.MaxValue;

            Point thisMove = new Point();

            foreach (MonitorControl monitor in AttachedMonitorList)
            {
                double currLength = this.GetAttachmentDistance(ReferenceMonitor.RealRect, monitor.RealRect, ref thisMove);


                if (currLength < lengthMove)
                {
                    lengthMove = currLength;

                    MoveDirection.X = thisMove.X;
                    MoveDirection.Y = thisMove.Y;
                }
            }

            return lengthMove;
        }
    
        #endregion GetAttachmentMove

        #region GetAttachmentDistance

        /// <summary>
        /// Computes the offset that, subtracted from ReferenceRect's location, puts it flush
        /// against TargetRect, and returns the sum of its X and Y magnitudes. On each axis it picks
        /// the nearer edge pair, then drops Y if the X shift alone attaches, or else drops X if the
        /// Y shift alone attaches. Example: reference (2000,0,1280,1024) and target (0,0,1920,1080)
        /// give Move.X = 80 and Move.Y = 1024. Shifting X alone puts the reference at 1920,
        /// touching the target, so Move.Y becomes 0 and 80 is returned.
        /// </summary>
        private double GetAttachmentDistance(Rect ReferenceRect, Rect TargetRect, ref Point Move)
        {
            if (Math.Abs(TargetRect.Left - ReferenceRect.Right) < Math.Abs(ReferenceRect.Left - TargetRect.Right))
            {
                Move.X = ReferenceRect.Right - TargetRect.Left;
            }
            else
            {
                Move.X = ReferenceRect.Left - TargetRect.Right;
            }

            if (Math.Abs(TargetRect.Top - ReferenceRect.Bottom) < Math.Abs(ReferenceRect.Top - TargetRect.Bottom))
            {
                Move.Y = ReferenceRect.Bottom - TargetRect.Top;
            }
            else
            {
                Move.Y = ReferenceRect.Top - TargetRect.Bottom;
            }

            Rect tmpRect;

            Point tmpPoint;
            tmpPoint = ReferenceRect.Location;

            tmpRect = new Rect(new Point(tmpPoint.X - Move.X, tmpPoint.Y), ReferenceRect.Size);

            if (this.IsAttached(tmpRect, TargetRect))
            {
                Move.Y = 0;
            }
            else
            {
                tmpRect = new Rect(new Point(tmpPoint.X, tmpPoint.Y - Move.Y), ReferenceRect.Size);
                if (IsAttached(tmpRect, TargetRect))
                {
                    Move.X = 0;
                }
            }

            return Math.Abs(Move.X) + Math.Abs(Move.Y);
        }
    
        #endregion GetAttachmentDistance

        #region IsAttached

        /// <summary>
        /// True when rect2 meets rect1 grown by one unit on every side. Rect.Intersect returns a
        /// zero-area, non-empty rect for rectangles that only touch, so a gap of up to one unit
        /// still counts as attached. This is looser than the non-zero-area test in GetAttachments.
        /// </summary>
        private bool IsAttached(Rect rect1, Rect rect2)
        {
            bool success = true;

            Rect tmpRect = new Rect(new Point(rect1.Left - 1, rect1.Top - 1),
                                    new Size(rect1.Width + 2, rect1.Height + 2));

            if (Rect.Empty == Rect.Intersect(tmpRect, rect2))
            {
                success = false;
            }

            return success;
        }
        #endregion IsAttached

        #region ResizeMonitors
        /// <summary>
        /// Picks the ScaleFactor that fits the union of all RealRects into 80% of the canvas in
        /// both directions, taking the larger of the two ratios. Example: extents of 3200 by 1080
        /// on a 400 by 300 canvas give sX = 3200/320 = 10 and sY = 1080/240 = 4.5, so ScaleFactor
        /// becomes 10. It requires Primary to be set and the canvas to have a non-zero actual size,
        /// which AlignMonitors checks before calling.
        /// </summary>
        private void ResizeMonitors()
        {
            Rect primaryRect = MonitorControl.Primary.RealRect;
            Rect extents = new Rect(primaryRect.X, primaryRect.Y, primaryRect.Width, primaryRect.Height);
            MonitorPositionChangedEventArgs positionArgs = new MonitorPositionChangedEventArgs();

            //Leaves some gap between the monitors and display area.
            double factor = 0.8;

            foreach (MonitorControl monitor in adap1Monitors)
            {
                extents = Rect.Union(extents, monitor.RealRect);
            }

            double sX = extents.Width / (this.CanvasMonitorLayout.ActualWidth * factor);
            double sY = extents.Height / (this.CanvasMonitorLayout.ActualHeight * factor);
            double oldScaleFactor = ScaleFactor;

            if (sX > sY)
            {
                ScaleFactor = sX;
            }
            else
            {
                ScaleFactor = sY;
            }

            if (oldScaleFactor != ScaleFactor)
            {
                foreach (MonitorControl monitor in adap1Monitors)
                {
                    monitor.Width = monitor.RealRect.Width / ScaleFactor;
                    monitor.Height = monitor.RealRect.Height / ScaleFactor;
                    // Canvas positions are multiplied by old over new scale, so each monitor's
                    // position still maps to the same real coordinate under the new ScaleFactor.
                    Canvas.SetLeft(monitor, Canvas.GetLeft(monitor) * oldScaleFactor / ScaleFactor);
                    Canvas.SetTop(monitor, Canvas.GetTop(monitor) * oldScaleFactor / ScaleFactor);
                    positionArgs.NewPosition = new Point(Canvas.GetLeft(monitor), Canvas.GetTop(monitor));
                    #region Unit Testing
                    UpdateMonitorPosition(monitor, positionArgs);
                    #endregion
                }
            }
        }

        #endregion ResizeMonitors

        #region AlignMonitors
        private void AlignMonitors()
        {
            // Before the canvas has been laid out, its ActualWidth or ActualHeight is zero, and
            // the scale ratios in ResizeMonitors would divide by zero, so alignment is skipped
            // until then.
            if (this.CanvasMonitorLayout.ActualWidth == 0 || this.CanvasMonitorLayout.ActualHeight == 0)
            {
                return;
            }

            this.ResizeMonitors();

            Rect primaryRect = MonitorControl.Primary.RealRect;
            Rect extents = new Rect(primaryRect.X, primaryRect.Y, primaryRect.Width, primaryRect.Height);
            MonitorPositionChangedEventArgs positionArgs = new MonitorPositionChangedEventArgs();

            foreach (MonitorControl monitor in adap1Monitors)
            {
                extents = Rect.Union(extents, monitor.RealRect);
            }

            // The shift is half the canvas space left after drawing the extents from their real
            // Left and Right divided by ScaleFactor. Example: canvas width 400, extents Left 0 and
            // Right 3200, and ScaleFactor 10 give (400 − 320) / 2 = 40, which is added to every
            // monitor's Canvas.Left.
            double shiftX = (this.CanvasMonitorLayout.ActualWidth - ((extents.Right + extents.Left) / ScaleFactor)) / 2;
            double shiftY = (this.CanvasMonitorLayout.ActualHeight - ((extents.Bottom + extents.Top) / ScaleFactor)) / 2;

            // Monitor positions are updated only when at least one of the shifts is non-zero.
            if (0 != shiftX || 0 != shiftY)
            {
                foreach (MonitorControl monitor in adap1Monitors)
                {
                    Canvas.SetLeft(monitor, Canvas.GetLeft(monitor) + shiftX);
                    Canvas.SetTop(monitor, Canvas.GetTop(monitor) + shiftY);
                    positionArgs.NewPosition = new Point(Canvas.GetLeft(monitor), Canvas.GetTop(monitor));
                    #region Unit Testing
                    UpdateMonitorPosition(monitor, positionArgs);
                    #endregion
                }
            }
        }
        #endregion AlignMonitors
        #endregion MultipleDisplays
        #endregion Member Functions
    }
}
