/*
 * Hosts the display section of the graphics settings UI: a menu swaps a content grid between a
 * general display settings window, a multiple displays page and, when the driver reports audio
 * support, an audio tab. The constructor creates these child views through lazy properties that
 * share one general-settings view model, subscribes handlers to their callbacks and builds the app
 * bar. The advanced HDMI part works on the advancedDisplaySettings object held by the main
 * window's builder. That object is queried and cloned as a backup, then edited by the PAR,
 * quantization range and IT content callbacks, which mark it modified. On apply it is sent with a
 * write request; on cancel it is replaced from the backup. The bAdvDisplayInit flag stops those
 * callbacks from editing settings while the controls are being filled from the device.
 */
namespace GfxUIMetro.Display
{
    using GfxUIMetro;
    using MetroIntelGenericUIFramework.UserControls;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    public partial class DisplayMainPage : MainPage, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// The three device option lists are gathered into DeviceOptions in the constructor in
        /// primary, secondary, third order, the same order used for DeviceCombos and
        /// DeviceGroupBoxes, so one index addresses the matching list, combo and grid.
        /// </summary>
        private List<uint> PrimaryDeviceOptions = new List<uint>();
        private List<uint> SecondaryDeviceOptions = new List<uint>();
        private List<uint> ThirdDeviceOptions = new List<uint>();
        private List<ushort> ColorDepthOptions = new List<ushort>();
        private Collection<IdentityWindow> IdWindows = new Collection<IdentityWindow>();
        private bool IsCollageClose = true;
        
        List<MonitorControl> AttachedMonitorList = new List<MonitorControl>();
        Point origin = new Point();
        double ScaleFactor = 20;
        /// <summary>
        /// Starts true, so the HDMI selection callbacks do nothing until it is cleared; in this
        /// file it is cleared at the end of OnAdvancedDisplayCancel.
        /// </summary>
        public bool bAdvDisplayInit = true;
        /// <summary>
        /// These menu strings are loaded once when the page is created. An empty string keeps that
        /// entry out of the menu, and MenuSelectionChanged compares the selected text against these
        /// same values.
        /// </summary>
        private string displaySettingsString = Utils.LoadResource("DisplaySettings");
        private string multipleDisplaysString = Utils.LoadResource("MainWindowDisplayDevices");
        private string audioSettingsString = Utils.LoadResource("MainWindowAudioSettings");
        

        /// <summary>
        /// An empty HDMI string stops InitAdvHDMIControls from showing the matching control, even
        /// when the device flags say the feature is supported.
        /// </summary>
        private string hdmiITContentString = Utils.LoadResource("HDMIITContent");
        private string hdmiPARString = Utils.LoadResource("HDMIPAR");
        private string hdmiQRangeString = Utils.LoadResource("HDMIQRange");


        private CColorData LastcolorData = new CColorData();

        /// <summary>
        /// Creates the settings window on first access and sets its DataContext to its own general
        /// settings view model; that happens once, and later reads return the same window. The
        /// other lazy properties read this one, so the settings window always exists before the
        /// multiple displays page or the audio tab is built.
        /// </summary>
        public DisplaySettingsWindow DisplaySettingsWindowInstance
        {
            get
            {
                if (null == displaySettingsWindow)
                {
                    this.displaySettingsWindow = new DisplaySettingsWindow();
                    this.displaySettingsWindow.DataContext = this.displaySettingsWindow.DisplayGeneralSettingsControlVM;
                }

                return displaySettingsWindow;
            }
        }
        private MultipleDisplays MultipleDisplaysWindowInstance
        {
            get
            {
                // The multiple displays page receives the settings window's general view model, so
                // both views read and change the same state object.
                return this.multipleDisplaysWindow ?? (this.multipleDisplaysWindow = new MultipleDisplays(this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM));
            }
        }

        private AudioSettingsTab AudioSettingsTabInstance
        {
            get
            {
                // The audio tab gets this page as well as the shared view model, so it is tied to
                // this page for its whole lifetime.
                return this.audioSettingsTab ?? (this.audioSettingsTab = new AudioSettingsTab(this, this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM));
            }
        }

        public bool IsMultipleDisplayPageLoaded
        {
            get
            {
                // Reading this property creates the multiple displays page if it does not exist
                // yet. The result is true only while that page is a child of contentGrid.
                return this.contentGrid.Children.Contains(MultipleDisplaysWindowInstance);
            }
        }

        public DisplayMainPage()
        {
            this.InitializeComponent();
            // Menu entries are added in the order display, multiple displays, audio. A skipped
            // entry shifts the later ones down, which is why MenuSelectionChanged matches on text
            // rather than on position.
            menuoptions = new ObservableCollection<string>();
            wndParent = (MainWindow)System.Windows.Application.Current.MainWindow;

            if (displaySettingsString != "")
            {
                menuoptions.Add(displaySettingsString);
            }

            if (multipleDisplaysString != "")
            {
                menuoptions.Add(multipleDisplaysString);
            }

            // The audio settings are fetched from the driver before bAudioSupport is tested, so
            // the test sees the value just read rather than an earlier one.
            this.AudioSettingsTabInstance.GetAudioSettingsFromDriver();
            if (wndParent.m_gfxFunc.m_builder.AudioSettings.audioFeatures.bAudioSupport && audioSettingsString != "")
            {
                menuoptions.Add(audioSettingsString);
            }

            headergrid.PageTitle = gfxFunc.appName;
            headergrid.AddMenu(menuoptions, Utils.LoadResource("MainWindowDisplay"), new MetroIntelGenericUIFramework.Common.Delegates.MenuItemClickDelegate(MenuSelectionChanged));

            this.Loaded += new RoutedEventHandler(this.DisplayMainPageLoaded);
            
            this.CanvasMonitorLayout.SizeChanged += new SizeChangedEventHandler(this.PositionWindow_SizeChanged);
            // These three arrays are parallel. Index 0 is the primary display, 1 the secondary and
            // 2 the third. Reading MultipleDisplaysWindowInstance here creates that page during
            // construction.
            DeviceCombos = new System.Windows.Controls.ComboBox[] { MultipleDisplaysWindowInstance.comboBoxPrimary, MultipleDisplaysWindowInstance.comboBoxSecondary, MultipleDisplaysWindowInstance.comboBoxThird };
            DeviceGroupBoxes = new System.Windows.Controls.Grid[] { MultipleDisplaysWindowInstance.primaryDisplayGrid, MultipleDisplaysWindowInstance.secondaryDisplayGrid, MultipleDisplaysWindowInstance.thirdDisplayGrid };
            DeviceOptions = new List<uint>[] { this.PrimaryDeviceOptions, this.SecondaryDeviceOptions, this.ThirdDeviceOptions };

            // Color Settings

            DisplaySettingsWindowInstance.DisplayColorControlInstance.SelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.chkColorPreviewClicked);
            // Every color control callback is routed to a handler on this page, so changes made in
            // the settings window reach the page's color state through these delegates.
            DisplaySettingsWindowInstance.DisplayColorControlInstance.XvyCCChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.chkxvYCCClicked);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.RGBSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.comboRGBSelector_SelectionChanged);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorAccuracyChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.chkClrAccuracyclicked);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.GammaChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.sliderDisplayGamma_ValueChanged);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.ContrastChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.sliderDisplayContrast_ValueChanged);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.BrightnessChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.sliderDisplayBrightness_ValueChanged);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.HueChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.sliderDisplayHue_ValueChanged);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.SaturationChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.sliderDisplaySaturation_ValueChanged);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.WideGamutSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.sliderColorProcessing_ValueChanged);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorDepthSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.comboColorDepthSelectionChanged);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.ShowRestoreDeafultOption += new GfxUtils.SelectionChangedDelegate(ShowRestoreDefaultsOption);
            DisplaySettingsWindowInstance.DisplayColorControlInstance.DisplayTabChanged += new GfxUtils.TabSelectionChangedDelegate(this.isGammaSupported);

            // The rotation, scaling, refresh rate and resolution callbacks of the general settings
            // control are wired the same way as the color callbacks.
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RotationSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.comboRotationSelectionChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.comboScalingSelectionChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.HScalingSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.sliderHScaling_ValueChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.VScalingSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.sliderVScaling_ValueChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RefreshRateSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.comboRefreshRateSelectionChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ResolutionSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.comboResolutionsSelectionChanged);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RemoveRestoreDefaultOption += new GfxUtils.SelectionChangedDelegate(RemoveRestoreDefaultsOption);
            // Display Settions:Advance Options HDMI Settings callbacks
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ITCheckedCallBack += new GfxUtils.SelectionChangedDelegate(this.ITCheckedCallBack);
            // The IT content, PAR and quantization range callbacks edit the builder's advanced
            // HDMI settings. ShowAdvancedOptionsCallBack runs the query that fills them.
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ITUncheckedCallBack += new GfxUtils.SelectionChangedDelegate(this.ITUncheckedCallBack);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.PARSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.PARSelectionChangedCallBack);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.QRangeSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.QRangeSelectionChangedCallBack);
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ShowAdvancedOptionsCallBack += new GfxUtils.SelectionChangedDelegate(this.ShowAdvancedOptionsCallBack);

            // Display Selection in Display Setting Window
            DisplaySettingsWindowInstance.DisplaySelectionChangedCallBack_ForColor += new GfxUtils.SelectionChangedDelegate(this.comboColorDevice_SelectionChanged);
            // The settings window raises separate display-selection events for the color tab and
            // the general tab, and each is bound to its own handler.
            DisplaySettingsWindowInstance.DisplaySelectionChangedCallBack_ForGeneralSettings += new GfxUtils.SelectionChangedDelegate(this.comboDisplayDeviceSelectorSelectionChanged);

            // The multiple displays page's mode and device combos each report back here. The
            // active-devices combo is hooked through the standard WPF SelectionChanged event
            // instead of a custom delegate.
            MultipleDisplaysWindowInstance.OpModeSelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.cmbOpModeSelectionChanged);
            MultipleDisplaysWindowInstance.PrimaryDisplaySelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.comboPrimaryDevice_SelectionChanged);
            MultipleDisplaysWindowInstance.SecondaryDisplaySelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.comboSecondaryDevice_SelectionChanged);
            MultipleDisplaysWindowInstance.ThirdDisplaySelectionChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.comboThirdDevice_SelectionChanged);
            MultipleDisplaysWindowInstance.cmbActiveDevices.SelectionChanged += new SelectionChangedEventHandler(this.cmbActiveDevicesSelectionChanged);
            MultipleDisplaysWindowInstance.RemoveRestoreDefaultOption += new GfxUtils.SelectionChangedDelegate(RemoveRestoreDefaultsOption);

            MultipleDisplaysWindowInstance.CollageEnableSelectionChangedCallBack += new GfxUtils.MouseDownDelegate(this.CollageEnableSelectionChanged);
            MultipleDisplaysWindowInstance.ConfigurationChangedCallBack += new GfxUtils.SelectionChangedDelegate(this.MultipleDisplaysConfigurationChanged);
            // The app bar buttons are created once here. AddAppBarButtons puts them back on the
            // bar whenever a display page is shown.
            this.applyButton = new AppBarButton(Utils.LoadResource("AppBarApply"), AppBarButton.AppBarButtonType.Apply);
            this.cancelButton = new AppBarButton(Utils.LoadResource("Cancel"), AppBarButton.AppBarButtonType.Cancel);
            this.restoreDefaultsButton = new AppBarButton(Utils.LoadResource("AppBarRestoreDefault"), AppBarButton.AppBarButtonType.Restore);
            this.saveButton = new AppBarButton(Utils.LoadResource("AppBarSaveProfile"), AppBarButton.AppBarButtonType.Save);
            this.deleteButton = new AppBarButton(Utils.LoadResource("DeleteProfile"), AppBarButton.AppBarButtonType.Delete);
            this.renameButton = new AppBarButton(Utils.LoadResource("RenameProfile"), AppBarButton.AppBarButtonType.Rename);
            this.AddAppBarButtons();
        }

        /// <summary>
        /// Clears the bar before adding, so repeated menu switches do not stack duplicate buttons.
        /// The collection order sets the order the buttons appear in.
        /// </summary>
        private void AddAppBarButtons()
        {
            appBar.ClearAppBar();
            this.appBar.AddButtons(new ObservableCollection<AppBarButton>() { this.applyButton, this.cancelButton, this.saveButton, this.deleteButton, this.renameButton, this.restoreDefaultsButton});
        }

        /// <summary>
        /// Queries the current advanced settings (read request, no supported-features query), keeps
        /// a clone for cancel, and shows or hides the HDMI controls for the display at
        /// DisplaySelectedIndex. That index must be valid for selTopology.PathInfo. The method uses
        /// the displaySettingsWindow field directly, so the settings window must already exist.
        /// </summary>
        private void InitAdvancedDisplayControls(MainWindow wndParent)
        {
            wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.bIsSupportedToBeQueried = false;
            wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.IsServiceReq = GfxService.GET_SERVICE;
            // The mode fields are set before this self-assignment, here and in the apply, cancel
            // and tab-init methods, so the assignment sees the request mode chosen for that call.
            wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.AdvancedDisplayInstance = wndParent.m_gfxFunc.m_builder.advancedDisplaySettings;
            // The backup is cloned after the query, so OnAdvancedDisplayCancel restores the values
            // that were read here.
            this.bkpUpAdvancedDisplaySettings = (CAdvancedDisplaySettings)wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.Clone();
            displaySettingsWindow.DisplayGeneralSettingsControlInstance.lblMCCSNoSupportMessage.Visibility = Visibility.Visible;
            // Every HDMI control is first collapsed and its position reset. InitAdvHDMIControls
            // then shows only the controls the device supports, so a control that is not reported
            // stays hidden.
            this.HideAdvancedHDMIControls();
            if (this.IsAdvHDMISupported(ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].TargetDevice.U32DeviceID))
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.lblMCCSNoSupportMessage.Visibility = Visibility.Collapsed;
                this.InitAdvHDMIControls(ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].TargetDevice.U32DeviceID);
            }
            else
            {
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.lblMCCSNoSupportMessage.Visibility = Visibility.Visible;
            }
        }

        //The target device should be DP/HDMI/DFP device (i.e, DP also) to set/query the HDMI advanced settings
        private bool IsAdvHDMISupported(uint u32DeviceID)
        {
            // Starts from a new device object for the id. Only a DFP device whose info query
            // succeeds gets IsHDMISupported from bIsHDMIDevice. In every other case the method
            // returns the value the new object already holds.
            CAdvancedDisplayDevice displayDevice = new CAdvancedDisplayDevice(u32DeviceID);
            ServiceLibrary.CDisplayConfig.CDeviceInfo advdeviceInfo = new ServiceLibrary.CDisplayConfig.CDeviceInfo();
            if (displayDevice.IsDFP())
            {
                advdeviceInfo.DisplayDev.U32DeviceID = displayDevice.U32DeviceID;
                ServiceLibrary.CDisplayConfig dispConfigObj = new ServiceLibrary.CDisplayConfig();
                if (dispConfigObj.GetDisplayDeviceInfo(ref advdeviceInfo))
                {
                    displayDevice.IsHDMISupported = advdeviceInfo.bIsHDMIDevice;
                }
            }
            return displayDevice.IsHDMISupported;
        }

        /// <summary>
        /// Marks the builder's advanced settings for a write and reassigns the instance so that
        /// request takes effect. It does nothing when no advanced settings object exists.
        /// </summary>
        public void OnAdvancedDisplayApply()
        {
            if (wndParent.m_gfxFunc.m_builder.advancedDisplaySettings != null)
            {
                wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.IsServiceReq = GfxService.SERVICE_ONLY;
                wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.AdvancedDisplayInstance = wndParent.m_gfxFunc.m_builder.advancedDisplaySettings;
            }
        }

        /// <summary>
        /// Replaces the edited settings with a clone of the backup, so the backup itself stays
        /// unchanged for a later cancel. The restored values are written, and then the controls are
        /// rebuilt from the device.
        /// </summary>
        public void OnAdvancedDisplayCancel()
        {
            if (wndParent.m_gfxFunc.m_builder.advancedDisplaySettings != null && this.bkpUpAdvancedDisplaySettings != null)
            {
                wndParent.m_gfxFunc.m_builder.advancedDisplaySettings =
                    (CAdvancedDisplaySettings)this.bkpUpAdvancedDisplaySettings.Clone();
                // The restored clone carries the IsServiceReq it had when backed up, which
                // InitAdvancedDisplayControls sets to 1 before cloning. It is replaced by the
                // write request 2, as on apply.
                wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.IsServiceReq = GfxService.SERVICE_ONLY;
                wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.AdvancedDisplayInstance = wndParent.m_gfxFunc.m_builder.advancedDisplaySettings;
                // With the flag set during re-initialisation, any HDMI selection callback fired
                // while the controls are repopulated returns without changing settings or setting
                // IsModified.
                bAdvDisplayInit = true;
                this.InitAdvancedDisplayControls(wndParent);
                bAdvDisplayInit = false;
            }
        }
        // HDMI Settings peculiar functions
        private void HideAdvancedHDMIControls()
        {
            // The position values set here (-1 for PAR, -2 for IT content) are the same values
            // InitAdvHDMIControls writes when a feature is not supported, so both paths leave the
            // view model in the same state.
            displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Visibility = Visibility.Collapsed;
            displaySettingsWindow.DisplayGeneralSettingsControlInstance.displayGeneralSettingsControlVM.PARPosition = -1;

            displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIQRange.Visibility = Visibility.Collapsed;
            displaySettingsWindow.DisplayGeneralSettingsControlInstance.displayGeneralSettingsControlVM.MoveITContent = -2;

            displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIITContent.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// Reads the HDMI properties for the device. For each of PAR, quantization range and IT
        /// content, it shows the control and selects the device's current value when the matching
        /// flag bit is set and the resource string is not empty.
        /// </summary>
        private void InitAdvHDMIControls(uint u32DeviceID)
        {
            ServiceLibrary.CDisplayConfig.CHDMIInfo HDMIProperties = new ServiceLibrary.CDisplayConfig.CHDMIInfo() { uiDeviceID = u32DeviceID };
            ServiceLibrary.CDisplayConfig dispConfig = new ServiceLibrary.CDisplayConfig();
            if (dispConfig.GetHDMIInfo(ref HDMIProperties))
            {
                // When no flags are set, nothing below runs, and the collapsed state from
                // HideAdvancedHDMIControls remains.
                if (HDMIProperties.uiFlags != 0)
                {
                    // The bit test passes only when every bit of PAR_SUPPORTED is present in
                    // uiFlags.
                    if ((uint)ServiceLibrary.CDisplayConfig.IHDMIInfo.Flags.PAR_SUPPORTED == ((uint)ServiceLibrary.CDisplayConfig.IHDMIInfo.Flags.PAR_SUPPORTED & HDMIProperties.uiFlags))
                    {
                        if (hdmiPARString != "")
                        {
                            // A PAR value of 0 is skipped, which avoids index -1. Device PAR
                            // values start at 1 and PARList at 0: for example, uiPAR 2 selects
                            // PARList[1]. PARSelectionChangedCallBack applies the reverse mapping.
                            if (HDMIProperties.uiPAR != 0)
                            {
                                displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Visibility = Visibility.Visible;
                                displaySettingsWindow.DisplayGeneralSettingsControlVM.PARPosition = 0;
                                displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Select(displaySettingsWindow.DisplayGeneralSettingsControlInstance.PARList[(int)HDMIProperties.uiPAR - 1]);
                            }
                        }
                    }
                    else
                    {
                        displaySettingsWindow.DisplayGeneralSettingsControlVM.PARPosition = -1;
                        // Hidden keeps the control's layout space, unlike the Collapsed state set
                        // in HideAdvancedHDMIControls.
                        displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIPAR.Visibility = Visibility.Hidden;
                    }
                    if ((uint)ServiceLibrary.CDisplayConfig.IHDMIInfo.Flags.QRANGE_SUPPORTED == ((uint)ServiceLibrary.CDisplayConfig.IHDMIInfo.Flags.QRANGE_SUPPORTED & HDMIProperties.uiFlags))
                    {
                        if (hdmiQRangeString != "")
                        {
                            displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIQRange.Visibility = Visibility.Visible;
                            displaySettingsWindow.DisplayGeneralSettingsControlVM.MoveITContent = 0;
                            // The quantization range is used directly as a list index, with no
                            // offset, unlike PAR: uiQRange 1 selects QRangeList[1].
                            displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIQRange.Select(displaySettingsWindow.DisplayGeneralSettingsControlInstance.QRangeList[(int)HDMIProperties.uiQRange]);
                        }
                    }
                    else
                    {
                        displaySettingsWindow.DisplayGeneralSettingsControlVM.MoveITContent = -2;
                        displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIQRange.Visibility = Visibility.Hidden;
                    }

                    if ((uint)ServiceLibrary.CDisplayConfig.IHDMIInfo.Flags.ITCONTENT_SUPPORTED == ((uint)ServiceLibrary.CDisplayConfig.IHDMIInfo.Flags.ITCONTENT_SUPPORTED & HDMIProperties.uiFlags))
                    {
                        if (hdmiITContentString != "")
                        {
                            displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIITContent.Visibility = Visibility.Visible;
                            displaySettingsWindow.DisplayGeneralSettingsControlInstance.SetITContent(HDMIProperties.bITContent);
                        }
                    }
                    else
                    {
                        displaySettingsWindow.DisplayGeneralSettingsControlInstance.AdvancedHDMIITContent.Visibility = Visibility.Hidden;
                    }
                    // Called after all three visibility decisions, so the control positions are
                    // recomputed from the final PARPosition and MoveITContent values.
                    displaySettingsWindow.DisplayGeneralSettingsControlVM.UpdateHDMIControlPositions();
                }
            }
        }

        /// <summary>
        /// Refreshes the main window reference, then queries the advanced settings with
        /// bIsSupportedToBeQueried set only around the self-assignment and cleared right after,
        /// before InitAdvancedSettings runs.
        /// </summary>
        public void InitAdvancedDisplayTab()
        {
            wndParent = (MainWindow)System.Windows.Application.Current.MainWindow;
            if (wndParent.m_gfxFunc.m_builder.advancedDisplaySettings != null)
            {
                wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.IsServiceReq = GfxService.GET_SERVICE;
                wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.bIsSupportedToBeQueried = true;
                wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.AdvancedDisplayInstance = wndParent.m_gfxFunc.m_builder.advancedDisplaySettings;
                wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.bIsSupportedToBeQueried = false;
                this.InitAdvancedSettings();
            }
        }

        /// <summary>
        /// Overwrites the cancel backup with a clone of the current advanced settings; nothing is
        /// stored when there is no settings object.
        /// </summary>
        public void AdvDisplayBackupCurrentSettings()
        {
            if (wndParent.m_gfxFunc.m_builder.advancedDisplaySettings != null)
            {
                bkpUpAdvancedDisplaySettings =
                    (CAdvancedDisplaySettings)wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.Clone();
            }
        }

        /// <summary>
        /// After the advanced query, DeviceData is read again from the builder's display settings,
        /// so it matches the state the query produced.
        /// </summary>
        private void ShowAdvancedOptionsCallBack()
        {
            this.InitAdvancedDisplayTab();
            wndParent = (MainWindow)System.Windows.Application.Current.MainWindow;
            DeviceData = wndParent.m_gfxFunc.m_builder.DisplaySettings.DeviceData;
        }

        /// <summary>
        /// Ignored during initialisation or when there is no selection (-1). Otherwise it stores
        /// the list index itself as QuantizationRange and marks the settings modified, so the
        /// change is picked up on apply.
        /// </summary>
        private void QRangeSelectionChangedCallBack()
        {
            if (wndParent.m_gfxFunc.m_builder.advancedDisplaySettings != null &&
                bAdvDisplayInit == false)
            {
                CAdvancedHDMISettings hdmiSettings =
                    wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.advHDMISettings;
                int selIndex = displaySettingsWindow.DisplayGeneralSettingsControlInstance.GetCurrentSelectedQRange();
                if (hdmiSettings != null && -1 != selIndex)
                {
                    hdmiSettings.QuantizationRange = (uint)selIndex;
                    wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.IsModified = true;
                }
            }
        }

        /// <summary>
        /// Stores the list index plus one, because PAR list index 0 corresponds to device value 1.
        /// Selecting index 2, for example, stores PictureAspectRatio 3, which InitAdvHDMIControls
        /// turns back into PARList[2].
        /// </summary>
        private void PARSelectionChangedCallBack()
        {
            if (wndParent.m_gfxFunc.m_builder.advancedDisplaySettings != null &&
                bAdvDisplayInit == false)
            {
                CAdvancedHDMISettings hdmiSettings =
                    wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.advHDMISettings;
                int selIndex = displaySettingsWindow.DisplayGeneralSettingsControlInstance.GetCurrentSelectedPAR();
                if (hdmiSettings != null && -1 != selIndex)
                {
                    hdmiSettings.PictureAspectRatio = (uint)selIndex + 1;
                    wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.IsModified = true;
                }
            }
        }

        /// <summary>
        /// Clears IT content and marks the settings modified, unless initialisation is running or
        /// no HDMI settings object exists.
        /// </summary>
        private void ITUncheckedCallBack()
        {
            if (wndParent.m_gfxFunc.m_builder.advancedDisplaySettings != null &&
                bAdvDisplayInit == false)
            {
                CAdvancedHDMISettings hdmiSettings =
                    wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.advHDMISettings;
                if (hdmiSettings != null)
                {
                    hdmiSettings.ITContent = false;
                    wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.IsModified = true;
                }
            }
        }

        /// <summary>
        /// Sets IT content and marks the settings modified, under the same conditions as the
        /// unchecked handler.
        /// </summary>
        private void ITCheckedCallBack()
        {
            if (wndParent.m_gfxFunc.m_builder.advancedDisplaySettings != null &&
                bAdvDisplayInit == false)
            {
                CAdvancedHDMISettings hdmiSettings =
                    wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.advHDMISettings;
                if (hdmiSettings != null)
                {
                    hdmiSettings.ITContent = true;
                    wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.IsModified = true;
                }
            }
        }


        /// <summary>
        /// Matches the trimmed menu text against the loaded resource strings and swaps
        /// contentGrid's single child. It returns false when the audio tab's warning declines
        /// leaving it, and true otherwise, including for text that matches no entry.
        /// </summary>
        public bool MenuSelectionChanged(int selectedIndex)
        {
            bool result = true;
            string menustring = menuoptions[selectedIndex].Trim();
            if (menustring.Equals(displaySettingsString))
            {
                // Because && binds tighter than ||, the page is switched when no audio tab exists
                // or when the audio tab's warning returns false. The warning is called only when
                // the tab exists.
                if (null != this.audioSettingsTab && !this.audioSettingsTab.ShowDisplaySelectWarningMessage() || null == this.audioSettingsTab)
                {
                    contentGrid.Children.Clear();
                    contentGrid.Children.Add(this.DisplaySettingsWindowInstance);
                    this.AddAppBarButtons();
                }
                else
                {
                    result = false;
                }
            }
            else if (menustring.Equals(multipleDisplaysString))
            {
                if (null != this.audioSettingsTab && !this.audioSettingsTab.ShowDisplaySelectWarningMessage() || null == this.audioSettingsTab)
                {
                    contentGrid.Children.Clear();
                    contentGrid.Children.Add(this.MultipleDisplaysWindowInstance);
                    this.AddAppBarButtons();
                }
                else
                {
                    result = false;
                }

                // This runs whether or not the switch was declined.
                this.RemoveRestoreDefaultsOption();
            }
            else if (menustring.Equals(audioSettingsString))
            {
                // Switching to audio is not gated by the warning. The audio tab installs its own
                // app bar buttons, which is why the display branches call AddAppBarButtons again.
                contentGrid.Children.Clear();
                contentGrid.Children.Add(AudioSettingsTabInstance);
                this.AudioSettingsTabInstance.AddAppBarButtons();
            }

            return result;
        }

        /// <summary>
        /// Replaces an existing color backup with a clone of the current color data. When
        /// backupColorData or colorData is still null, nothing is stored.
        /// </summary>
        public void BackupCurrentSettings()
        {
            if (this.backupColorData != null && this.colorData != null)
            {
                backupColorData = this.colorData.Clone();
            }
        }

        /// <summary>
        /// Clones the rotation and scaling data only when backupColorData, dspSettings and its
        /// RotationScalingData are all non-null; otherwise the previous scaling backup is kept.
        /// </summary>
        public void BackupCustomScaling()
        {
            if (backupColorData != null && dspSettings != null && dspSettings.RotationScalingData != null)
            {
                backupScalingData = dspSettings.RotationScalingData.Clone();
            }
        }
    }
}
