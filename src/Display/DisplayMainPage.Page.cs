using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.UserControls;
using ServiceLibrary;
using ServiceLibrary.Utils;

namespace GfxUIMetro.Display
{
    /// <summary>
    /// The page's shared state, its joins to the main window and the app bar, Apply and Cancel,
    /// the monitor layout callbacks and the display profile helpers.
    /// </summary>
    public partial class DisplayMainPage
    {
        /// <summary>
        /// Tells the driver's companion dialog of new custom scaling sizes.
        /// </summary>
        private const int WM_CUI_CUSTOM_SCALING_MSG = GUIConstants.WM_CUI_AVAILABLE_MODES_MSG + 1;

        public MainWindow wndParent;
        public ObservableCollection<string> menuoptions;
        private DisplaySettingsWindow displaySettingsWindow;
        private MultipleDisplays multipleDisplaysWindow;
        private AudioSettingsTab audioSettingsTab;
        private AppBarButton applyButton, cancelButton, restoreDefaultsButton, saveButton, deleteButton, renameButton;
        private DisplaySettings dspSettings;
        private CDeviceData DeviceData;
        private CResolutionData ResolutionData;
        private CRotationScalingData RotationScalingData;
        private CColorData colorData;
        private CColor instanceColor;
        private CResolution Resolution;

        /// <summary>
        /// Colour and custom scaling as last applied, for Cancel (a CColorData and a CRotationScalingData).
        /// </summary>
        private object backupColorData, backupScalingData;
        private CAdvancedDisplaySettings bkpUpAdvancedDisplaySettings;
        private MonitorControl[] adap1Monitors;
        private ComboBox[] DeviceCombos;
        private Grid[] DeviceGroupBoxes;
        private List<uint>[] DeviceOptions;
        private bool m_displayGammaRampChangeEnabled, bIsInit, _isInternalUpdate, _isScalingUpdate, _isdeviceUpdate, bProfileFlag, bSkipUpdate;
        private string LastAppliedDisplayProfileName;

        private int SelectedProfileIndex
        {
            get { return ComboSelectProfile.SelectedIndex; }
            set { ComboSelectProfile.SelectedIndex = value; }
        }

        /// <summary>
        /// The page has one profile combo, so keeping the combos in step is choosing its entry.
        /// </summary>
        private int SyncProfileIndex
        {
            set { SelectedProfileIndex = value; }
        }

        private string ProfilesSelectedItem
        {
            get { return ComboSelectProfile.SelectedItem as string; }
            set { ComboSelectProfile.SelectedItem = value; }
        }

        /// <summary>
        /// Apply and Cancel are enabled while a change is pending; a profile is saved only when
        /// nothing is.
        /// </summary>
        public void AnimateApplyButton(Visibility visibilityState)
        {
            applyButton.IsEnabled = cancelButton.IsEnabled = visibilityState == Visibility.Visible;
            saveButton.IsEnabled = !applyButton.IsEnabled;
        }

        public override void RotationChanged(bool isLandscape)
        {
            DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.layoutPanel.Orientation = isLandscape ? Orientation.Horizontal : Orientation.Vertical;
        }

        /// <summary>
        /// With a change pending, the user discards it and goes home, or stays on the page.
        /// </summary>
        public override bool HomePageClicked()
        {
            if (audioSettingsTab.ShowDisplaySelectWarningMessage())
            {
                return false;
            }

            if (applyButton.IsEnabled)
            {
                if (GfxMessageBoxResult.Yes != GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, Utils.LoadResource("HomePageConfirmation"), gfxFunc.appName,
                    GfxMessageBoxImage.Warning, GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }))
                {
                    return false;
                }

                OnCloseDisplay();
                CancelCollageStatus();
                OnAdvancedDisplayCancel();
            }

            return true;
        }

        /// <summary>
        /// Takes the display models of the builder and shows the display settings; choosing the
        /// default profile entry reads the current settings into the page.
        /// </summary>
        private void DisplayMainPageLoaded(object sender, RoutedEventArgs e)
        {
            dspSettings = wndParent.m_gfxFunc.m_builder.DisplaySettings;
            DeviceData = dspSettings.DeviceData;
            ResolutionData = dspSettings.ResolutionData;
            RotationScalingData = dspSettings.RotationScalingData;
            colorData = dspSettings.colorData;
            lblProfiles.Text = Utils.LoadResource("MediaProfiles");
            contentGrid.Children.Clear();
            contentGrid.Children.Add(DisplaySettingsWindowInstance);
            RotationChanged(MainWindow.IsLandscape);
            RemoveRestoreDefaultsOption();
            UpdateDisplayProfilesCombo();
            SelectedProfileIndex = 0;
        }

        private void appBar_AppButtonClick(object sender, RoutedEventArgs e)
        {
            object button = e.OriginalSource;
            if (button == applyButton)
            {
                OnApply();
            }
            else if (button == cancelButton)
            {
                OnCloseDisplay();
                CancelCollageStatus();
                OnAdvancedDisplayCancel();
                UpdateCurrentSettingsData();
                AnimateApplyButton(Visibility.Collapsed);
            }
            else if (button == restoreDefaultsButton)
            {
                RestoreDefaults();
            }
            else if (button == saveButton)
            {
                btnDisplayProfileSave_Click();
            }
            else if (button == deleteButton)
            {
                menuItemDeleteDisplayProfile_Click();
            }
            else if (button == renameButton)
            {
                menuItemRenameDisplayProfile_Click();
            }
        }

        /// <summary>
        /// Writes the staged configuration (the selected topology with the layout of the tiles and
        /// the colorimetry; the colour is already set) and the changed HDMI settings. The user keeps
        /// them within the countdown, or the configuration the dispatcher backed up before writing
        /// comes back.
        /// </summary>
        private void OnApply()
        {
            colorData.IsServiceReq = GfxService.NO_SERVICE;
            DeviceData.IsServiceReq = ResolutionData.IsServiceReq = GfxService.SERVICE_ONLY;
            MultipleDisplaysConfigurationChanged();
            dspSettings.DisplayInstance = dspSettings;
            if (wndParent.m_gfxFunc.m_builder.advancedDisplaySettings.IsModified)
            {
                OnAdvancedDisplayApply();
            }

            if (GfxMessageBoxResult.Yes == GfxMessageBoxControl.ShowDialogMe(wndParent, WindowStartupLocation.CenterOwner, Utils.LoadResource("ApplyButtonConfirmationMessage"), gfxFunc.appName,
                GfxMessageBoxImage.Warning, GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, true, 15, Utils.LoadResource("ApplyButtonRevertMessage")))
            {
                UpdateCollageStatus();
                UpdateCurrentSettingsData();
                BackupCurrentSettings();
                BackupCustomScaling();
                AdvDisplayBackupCurrentSettings();
                OnProfilesApply();
            }
            else
            {
                CBackUpDisplayData backup = wndParent.m_gfxFunc.BackUpDisplayData;
                ResolutionData.selTopology = CDisplayConfig.CTopology.DeepCopy(backup.BackupTopology);
                CancelCollageStatus();
                for (int i = 0; i < ResolutionData.Resolutions.Length; i++)
                {
                    ResolutionData.Resolutions[i].COLORIMETRYSettings = (CheckBoxFeature)backup.COLORIMETRYSettings[i].Clone();
                }

                DeviceData.IsServiceReq = GfxService.NO_SERVICE;
                ResolutionData.IsServiceReq = GfxService.SERVICE_ONLY;
                dspSettings.DisplayInstance = dspSettings;
                OnAdvancedDisplayCancel();
                OnCloseDisplay();
                UpdateCurrentSettingsData();
            }

            AnimateApplyButton(Visibility.Collapsed);
        }

        private void PositionWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (adap1Monitors != null)
            {
                AlignMonitors();
            }
        }

        /// <summary>
        /// A tile moved; a move by the user (not the first layout) is a pending change.
        /// </summary>
        private void monitor_PositionChanged(object sender, MonitorPositionChangedEventArgs e)
        {
            UpdateMonitorPosition((MonitorControl)sender, e);
            if (!bIsInit)
            {
                DeviceData.IsServiceReq = GfxService.SERVICE_ONLY;
                UpdateDirtyBitForDisplayProfiles(true);
            }
        }

        /// <summary>
        /// In extended mode the tiles follow a changed choice of displays (their sizes and names)
        /// and, at Apply, the staged modes, so displays that touched still touch.
        /// </summary>
        private void MultipleDisplaysConfigurationChanged()
        {
            if (ResolutionData.selTopology.OpMode.IsExtended)
            {
                InitMonitors();
            }
        }

        /// <summary>
        /// The tile's canvas position, in desktop pixels, becomes its display's position.
        /// </summary>
        private void UpdateMonitorPosition(MonitorControl monitor, MonitorPositionChangedEventArgs e)
        {
            monitor.RealRect = new Rect(e.NewPosition.X * ScaleFactor, e.NewPosition.Y * ScaleFactor, monitor.RealRect.Width, monitor.RealRect.Height);
            DeviceData.PositionData[monitor.OrderIndex] = monitor.RealRect;
        }

        /// <summary>
        /// Reads the current settings of every display into the page.
        /// </summary>
        private void UpdateCurrentSettingsData()
        {
            InitDeviceControls();
        }

        /// <summary>
        /// The default entry, then the user and the system display profiles.
        /// </summary>
        private void UpdateDisplayProfilesCombo()
        {
            CProfilesList profilesList = wndParent.m_gfxFunc.m_builder.profilesList;
            profilesList.ProfileCategory = (CUI_PROFILE_CATEGORY)ProfilesConstants.enUiProfileCategories.DISPLAY;
            profilesList.ProfilesListInstance = profilesList;
            ComboSelectProfile.Items.Clear();
            ComboSelectProfile.Items.Add(Utils.LoadResource("ProfileComboDefault"));
            foreach (string profileName in (profilesList.userProfiles ?? new string[0]).Concat(profilesList.systemProfiles ?? new string[0]))
            {
                ComboSelectProfile.Items.Add(profileName);
            }
        }

        private bool IsUserProfile(string profileName)
        {
            return wndParent.m_gfxFunc.m_builder.profilesList.userProfiles?.Contains(profileName) == true;
        }

        /// <summary>
        /// The name is a system profile's in any case.
        /// </summary>
        private bool IsSystemProfile(string profileName)
        {
            return wndParent.m_gfxFunc.m_builder.profilesList.systemProfiles?.Any(name => string.Compare(name, profileName, true) == 0) == true;
        }

        private bool IsDisplayProfileNameWithCaseInversion(string profileName)
        {
            string storedName = null;
            return IsDisplayProfileNameWithCaseInversion(profileName, ref storedName);
        }

        /// <summary>
        /// True when a user profile has the name in another case; storedName then gets its name as
        /// stored.
        /// </summary>
        private bool IsDisplayProfileNameWithCaseInversion(string profileName, ref string storedName)
        {
            string found = wndParent.m_gfxFunc.m_builder.profilesList.userProfiles?.FirstOrDefault(name => string.Compare(name, profileName, true) == 0);
            storedName = found ?? storedName;
            return found != null;
        }

        /// <summary>
        /// A profile name has 1 to 32 characters.
        /// </summary>
        private bool IsDisplayProfileNameValid(string profileName)
        {
            return !string.IsNullOrWhiteSpace(profileName) && profileName.Length <= 32;
        }

        /// <summary>
        /// The name is the default entry, a system profile or a user profile in any case.
        /// </summary>
        private bool IsExistingDisplayProfile(string profileName)
        {
            return string.Compare(profileName, Utils.LoadResource("ProfileComboDefault"), true) == 0 || IsSystemProfile(profileName) || IsDisplayProfileNameWithCaseInversion(profileName);
        }

        /// <summary>
        /// Reads the named display profile into the builder's profile data and returns it; the
        /// profile service tells whether it is valid.
        /// </summary>
        private CProfilesData GetDisplayProfileData(string profileName)
        {
            CProfilesData profilesData = wndParent.m_gfxFunc.m_builder.profilesData;
            profilesData.profileName = profileName;
            profilesData.uiProfileCategory = (uint)ProfilesConstants.enUiProfileCategories.DISPLAY;
            profilesData.uiProfileOps = (uint)CUI_PROFILE_OPS.CUI_PROFILE_OP_GET;
            profilesData.ProfilesInstance = profilesData;
            return profilesData;
        }

        /// <summary>
        /// Stages the profile's configuration in the page for Apply and sets its colours at once,
        /// as the colour controls do. A system profile, which the driver never changes, can't be
        /// deleted or renamed.
        /// </summary>
        private void UpdateDisplayProfileDataToUI(CProfilesData profilesData)
        {
            CDisplayConfig.CSystemConfig sysConfig = profilesData.displaySettings.sysConfig;
            DeviceData.CurConfig.OpMode = sysConfig.OpMode;
            ResolutionData.selTopology.PathInfo.Clear();
            ResolutionData.selTopology.addPaths(sysConfig.OpMode.U16NActiveDevices);
            for (int i = 0; i < sysConfig.DispCfg.Length; i++)
            {
                CDisplayConfig.CDisplayCfg displayCfg = sysConfig.DispCfg[i];
                DeviceData.CurConfig.ConfigElements.Devices[i].U32DeviceID = displayCfg.DisplayDev.U32DeviceID;
                DeviceData.PositionData[i] = new Rect(displayCfg.Position.ILeft, displayCfg.Position.ITop, displayCfg.Position.IRight - displayCfg.Position.ILeft, displayCfg.Position.IBottom - displayCfg.Position.ITop);
                if (i < ResolutionData.selTopology.U32NumOfPaths)
                {
                    CDisplayConfig.CPathInfo path = ResolutionData.selTopology.PathInfo[i];
                    path.TargetDevice.U32DeviceID = displayCfg.DisplayDev.U32DeviceID;
                    path.currentMode = displayCfg.Resolution;
                    path.currentMode.U16Rotation = displayCfg.DisplayOrientation.Orientation;
                    path.currentMode.compensationArgs = new CDisplayConfig.CCompensation { U16Compensation = (ushort)displayCfg.Scaling.u32AspectOption, U16CustomX = (ushort)displayCfg.Scaling.u32DevCurrentXX, U16CustomY = (ushort)displayCfg.Scaling.u32DevCurrentYY };
                    path.Position = displayCfg.Position;
                }

                CColor color = profilesData.displaySettings.colorData[i];
                if (color != null && color.device != null && color.device.U32DeviceID != 0)
                {
                    colorData.colors[i] = (CColor)color.Clone();
                    colorData.colors[i].IsServiceReq = colorData.colors[i].IsHLSServiceReq = colorData.colors[i].IsWGServiceReq = colorData.colors[i].IsNGServiceReq = GfxService.SERVICE_ONLY;
                }
            }

            colorData.IsServiceReq = GfxService.SERVICE_ONLY;
            dspSettings.DisplayInstance = dspSettings;
            // Filling the display choices keeps each display's mode from curTopology: meanwhile it is the profile's.
            CDisplayConfig.CTopology current = ResolutionData.curTopology;
            ResolutionData.curTopology = CDisplayConfig.CTopology.DeepCopy(ResolutionData.selTopology);
            IsInternalUpdate = true;
            UpdateModeAndDevices();
            IsInternalUpdate = false;
            ResolutionData.curTopology = current;
            DeviceData.IsServiceReq = ResolutionData.IsServiceReq = GfxService.SERVICE_ONLY;
            deleteButton.IsEnabled = renameButton.IsEnabled = deleteButton.IsEnabled && !IsSystemProfile(profilesData.profileName);
        }
    }
}
