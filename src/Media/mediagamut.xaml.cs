using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GfxUIMetro.HelperClasses;
using IntelGFXControlPanel.HelperClasses;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.Common.Utils;
using System.Collections.ObjectModel;
using MetroIntelGenericUIFramework.CustomControls;

namespace GfxUIMetro.Media
{
    public partial class MediaGamut : UserControl
    {
        /// <summary>
        /// Snapshot taken when the page loads or on BackUpGamutValues; OnCancel restores from it
        /// and GetBackUpGamutData hands out its cGamut.
        /// </summary>
        private CMediaSettings mediaGamutBackup;
        MainWindow wndParent;
        /// <summary>
        /// Holds the same object as the builder's mediaSettingsInstance, so edits here change the
        /// shared settings directly, not a private copy.
        /// </summary>
        private CMediaSettings mediaGamutCurrent;
        /// <summary>
        /// True only while both on/off switches and both modes match their defaults; set by
        /// UpdateRestoreControl and read through IsSetToDefaults.
        /// </summary>
        private bool IsGamutSetToDefaults { get; set; }

        /// <summary>
        /// Page load function to set initial rotation state
        /// </summary>
        /// <remarks> This function will be executed on page load </remarks>
        private void MediaGamutPageLoaded(object sender, RoutedEventArgs e)
        {
            // The starting layout comes from the window-wide orientation flag; later orientation
            // changes call LandscapeUI or PortraitUI directly.
            if (MainWindow.IsLandscape)
            {
                this.LandscapeUI();
            }
            else
            {
                this.PortraitUI();
            }
        }

        /// <summary>
        /// Landscape UI function to set landscape state
        /// </summary>
        /// <remarks> This function will be called on landscape orientation. </remarks>
        public void LandscapeUI()
        {
            // Landscape gives column 0 one star and closes row 0, so only LandscapeColumnOne in
            // row 1 is laid out.
            this.mediaGamutGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            this.mediaGamutGrid.RowDefinitions[0].Height = new GridLength(0);
            // The profile panel has to leave its current parent before it is added to another,
            // because a WPF element cannot have two logical parents.
            if (this.portraitColumnOne.Children.Contains(this.stkSelectProfile))
            {
                this.portraitColumnOne.Children.Remove(this.stkSelectProfile);
            }
            // The Contains check keeps a repeated call from adding the panel twice, which would
            // throw.
            if (!this.LandscapeColumnOne.Children.Contains(this.stkSelectProfile))
            {
                this.LandscapeColumnOne.Children.Add(this.stkSelectProfile);
                // Row and column are set again because the panel keeps the attached values it had
                // in its previous grid.
                Grid.SetColumn(this.stkSelectProfile, 1);
                Grid.SetRow(this.stkSelectProfile, 0);
            }
        }

        /// <summary>
        /// Portrait UI function to set portrait state
        /// </summary>
        /// <remarks> This function will be called on portrait orientation. </remarks>
        public void PortraitUI()
        {
            // Portrait closes column 0 and opens row 0 at a quarter star; with row 1 at one star,
            // row 0 gets 0.25 of 1.25, which is 20% of the height.
            this.mediaGamutGrid.ColumnDefinitions[0].Width = new GridLength(0);
            this.mediaGamutGrid.RowDefinitions[0].Height = new GridLength((0.25), GridUnitType.Star);
            if (this.LandscapeColumnOne.Children.Contains(this.stkSelectProfile))
            {
                this.LandscapeColumnOne.Children.Remove(this.stkSelectProfile);
            }
            if (!this.portraitColumnOne.Children.Contains(this.stkSelectProfile))
            {
                this.portraitColumnOne.Children.Add(this.stkSelectProfile);
                Grid.SetColumn(this.stkSelectProfile, 0);
                // Row 1 of portraitColumnOne is its star row, so the panel fills the space under
                // the Auto row.
                Grid.SetRow(this.stkSelectProfile, 1);
            }
        }

        /// <summary>
        /// Function to get the status of Gamut Compression support feature.
        /// Return Value:
        ///              true  - If Gamut Compression is supported
        ///              false - If Gamut Compression is not supported
        /// </summary>
        private bool IsGamutCompressionSupported()
        {
            return mediaGamutCurrent.cGamut.cbGamutCompression.bSupported;
        }
        /// <summary>
        /// Function to get the current status of Gamut Compression.
        /// Return Value:
        ///              true  - If Gamut Compression is enabled.
        ///              false - If Gamut Compression is disabled.
        /// </summary>
        private bool IsGamutCompressionEnabled()
        {
            return mediaGamutCurrent.cGamut.cbGamutCompression.bEnabled;
        }

        /// <summary>
        /// Function to Initialize the Gamut Compression Radio Buttons.
        /// </summary>
        private void InitGamutCompressionOptions()
        {
            // An empty resource string hides the matching radio button, so a language without that
            // text shows no option instead of a blank one.
            if ((Utils.LoadResource("MediaGCRelative")).Equals(String.Empty))
            {
                rbRelativeCompression.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.rbRelativeCompression.Content = (Utils.LoadResource("MediaGCRelative"));
            }

            if ((Utils.LoadResource("MediaGCPerceptual")).Equals(String.Empty))
            {
                rbPerceptualCompression.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.rbPerceptualCompression.Content = (Utils.LoadResource("MediaGCPerceptual"));
            }

            // 1 means relative and 2 means perceptual; any other stored value shows relative
            // checked but leaves the stored value alone until a Checked handler runs.
            if (1 == mediaGamutCurrent.cGamut.uiGamutCompressionVal)
            {
                this.rbRelativeCompression.IsChecked = true;
            }
            else if (2 == mediaGamutCurrent.cGamut.uiGamutCompressionVal)
            {
                this.rbPerceptualCompression.IsChecked = true;
            }

            // Setting the Default option.
            else
            {
                this.rbRelativeCompression.IsChecked = true;
            }
        }

        /// <summary>
        /// Function to Hide the Gamut Compression Radio Buttons.
        /// </summary>
        private void HideGamutCompressionOptions()
        {
            this.grpBoxGamutCompression.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Function to Update the UI for Gamut Compression, such that combobox and corrsponding radio button status changes.
        /// </summary>
        private void UpdateGamutCompression()
        {
            // This list is built but never passed to the control; only Select on the existing
            // items is used.
            ObservableCollection<string> itemsGC = new ObservableCollection<string>();
            itemsGC.Add((Utils.LoadResource("GamutCompressionOn")));
            itemsGC.Add((Utils.LoadResource("GamutCompressionOff")));
            // This uses the same hide conditions as InitGamutCompression, so an update cannot
            // bring back a control that init hid.
            if (!IsGamutCompressionSupported()
                || Utils.LoadResource("MediaGamutCompression").Equals("")
                || Utils.LoadResource("GamutCompressionOn").Equals("")
                || Utils.LoadResource("GamutCompressionOff").Equals(""))
            {
                this.gamutCompressionControl.Visibility = Visibility.Collapsed;
                this.HideGamutCompressionOptions();
                return;
            }

            // The radio options are set up only when the feature is on; the group box is then
            // shown or hidden to match.
            if (!IsGamutCompressionEnabled())
            {
                this.gamutCompressionControl.Select((Utils.LoadResource("GamutCompressionOff")));
            }
            else
            {

                this.gamutCompressionControl.Select((Utils.LoadResource("GamutCompressionOn")));
                // Checking a radio here raises its Checked handler, which can write the value back
                // and call SetMediaGamut.
                this.InitGamutCompressionOptions();
            }
            this.EnableCompressionControls(this.IsGamutCompressionEnabled());
        }

        /// <summary>
        /// Function to initialize the Gamut Compression Comboxbox and the corresponding radio buttons.
        /// </summary>
        private void InitGamutCompression()
        {
            // The control is hidden when the feature is unsupported or any of its three labels is
            // missing, because Init needs all of them.
            if (!IsGamutCompressionSupported()
                || Utils.LoadResource("MediaGamutCompression").Equals("")
                || Utils.LoadResource("GamutCompressionOn").Equals("")
                || Utils.LoadResource("GamutCompressionOff").Equals(""))
            {
                this.gamutCompressionControl.Visibility = Visibility.Collapsed;
                this.HideGamutCompressionOptions();
                return;
            }

            ObservableCollection<string> itemsGC = new ObservableCollection<string>
                                                     {(Utils.LoadResource("GamutCompressionOn")),
                                                      (Utils.LoadResource("GamutCompressionOff"))
                                                     };
            // The item order is On then Off, so a disabled feature selects index 1; the third
            // argument is the item count.
            this.gamutCompressionControl.Init(Utils.LoadResource("MediaGamutCompression"),
                                        itemsGC,
                                        2,
                                        (!IsGamutCompressionEnabled() ? itemsGC[1] : itemsGC[0]),
                                        this.GamutCompressionPreferenceChanged);

            ToolTipManager.SetToolTip(this.gamutCompressionControl, Utils.LoadResource("TT_Video_ImageEnhance_GC_Combobox"));

            // When the feature is off the radio buttons get no text or check state.
            if (IsGamutCompressionEnabled() == true)
            {
                InitGamutCompressionOptions();
            }
        }

        /// <summary>
        /// Function to get the status of Gamut Expansion support feature.
        /// Return Value:
        ///              true  - If Gamut expansion is supported
        ///              false - If Gamut expansion is not supported
        /// </summary>
        private bool IsGamutExpansionSupported()
        {
            return mediaGamutCurrent.cGamut.cbGamutExpansion.bSupported;
        }

        /// <summary>
        /// Function to get the current status of Gamut expansion.
        /// Return Value:
        ///              true  - If Gamut expansion is enabled.
        ///              false - If Gamut expansion is disabled.
        /// </summary>
        private bool IsGamutExpansionEnabled()
        {
            return mediaGamutCurrent.cGamut.cbGamutExpansion.bEnabled;
        }

        /// <summary>
        /// Function to Initialize the Gamut Expansion Radio Buttons.
        /// </summary>
        private void InitGamutExpansionOptions()
        {
            if ((Utils.LoadResource("MediaGEColorimetric")).Equals(String.Empty))
            {
                rbAbsolute.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                 this.rbAbsolute.Content = (Utils.LoadResource("MediaGEColorimetric"));
            }

            if ((Utils.LoadResource("MediaGEGlobalBlending")).Equals(String.Empty))
            {
                rbGlobalBlending.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                 this.rbGlobalBlending.Content = (Utils.LoadResource("MediaGEGlobalBlending"));
            }

            // 1 means colorimetric, shown as rbAbsolute, and 2 means global blending; any other
            // value checks rbAbsolute without changing the stored value.
            switch (mediaGamutCurrent.cGamut.uiGamutExpansionVal)
            {
                case 1:
                    this.rbAbsolute.IsChecked = true;
                    break;
                case 2:
                    this.rbGlobalBlending.IsChecked = true;
                    break;


                // Setting the Default option.
                default:
                    this.rbAbsolute.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Function to Hide the Gamut Expansion Radio Buttons.
        /// </summary>
        private void HideGamutExpansionOptions()
        {
            this.grpBoxGamutExpansion.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Function to Update the UI for Gamut Expansion, such that combobox and corrsponding radio button status changes.
        /// </summary>
        private void UpdateGamutExpansion()
        {
            ObservableCollection<string> itemsGE = new ObservableCollection<string>();
            itemsGE.Add((Utils.LoadResource("GamutExpansionOn")));
            itemsGE.Add((Utils.LoadResource("GamutExpansionOff")));
            // This mirrors InitGamutExpansion so both paths hide the control under the same
            // conditions.
            if (!IsGamutExpansionSupported()
                || Utils.LoadResource("MediaGamutExpansion").Equals("")
                || Utils.LoadResource("GamutExpansionOn").Equals("")
                || Utils.LoadResource("GamutExpansionOff").Equals(""))
            {
                this.gamutExpansionControl.Visibility = Visibility.Collapsed;
                this.HideGamutExpansionOptions();
                return;
            }

            if (!IsGamutExpansionEnabled())
            {
                this.gamutExpansionControl.Select((Utils.LoadResource("GamutExpansionOff")));
            }
            else
            {

                this.gamutExpansionControl.Select((Utils.LoadResource("GamutExpansionOn")));
                this.InitGamutExpansionOptions();
            }
            this.EnableExpansionControls(this.IsGamutExpansionEnabled());
        }

        /// <summary>
        /// Function to initialize the Gamut Expansion Comboxbox and the corresponding radio buttons.
        /// </summary>
        private void InitGamutExpansion()
        {
            if (!IsGamutExpansionSupported()
                || Utils.LoadResource("MediaGamutExpansion").Equals("")
                || Utils.LoadResource("GamutExpansionOn").Equals("")
                || Utils.LoadResource("GamutExpansionOff").Equals(""))
            {
                this.gamutExpansionControl.Visibility = Visibility.Collapsed;
                this.HideGamutExpansionOptions();
                return;
            }

            ObservableCollection<string> itemsGE = new ObservableCollection<string>
                                                     {(Utils.LoadResource("GamutExpansionOn")),
                                                      (Utils.LoadResource("GamutExpansionOff"))
                                                     };
            // The items are On then Off, so disabled selects itemsGE[1].
            this.gamutExpansionControl.Init(Utils.LoadResource("MediaGamutExpansion"),
                                        itemsGE,
                                        2,
                                        (!IsGamutExpansionEnabled() ? itemsGE[1] : itemsGE[0]),
                                        this.GamutExpansionPreferenceChanged);
            ToolTipManager.SetToolTip(this.gamutExpansionControl, Utils.LoadResource("TT_Video_ImageEnhance_GE_Combobox"));

            if (IsGamutExpansionEnabled() == true)
            {
                InitGamutExpansionOptions();
            }
        }

        /// <summary>
        /// Function to Initialize the Media Gamut controls.
        /// </summary>
        private void InitializeGamutControls()
        {
            // This runs after GetMediaGamutValues, because the Init calls below read
            // mediaGamutCurrent.
            if ((Utils.LoadResource("MediaProfiles")).Equals(""))
            {
                stkSelectProfile.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.lblSelectProfileGamut.Text = (Utils.LoadResource("MediaProfiles"));
            }
            this.InitGamutCompression();
            this.InitGamutExpansion();
            // The profile panel is hidden when neither feature is shown, even if its label loaded.
            if ((Visibility.Collapsed == this.gamutCompressionControl.Visibility) && (Visibility.Collapsed == this.gamutExpansionControl.Visibility))
            {
                this.stkSelectProfile.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Helper function to get Media Gamut values .
        /// </summary>
        private void GetMediaGamutValues()
        {
            // This assumes the application's main window is a MainWindow; otherwise the cast
            // throws.
            this.wndParent = (MainWindow)Application.Current.MainWindow;
            // The new instance is replaced on the next line; from here on the page edits the
            // builder's shared instance.
            mediaGamutCurrent = new CMediaSettings();
            mediaGamutCurrent = this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance;
            // Request 1 with service AllMedia marks this as a read of every media setting;
            // SetMediaGamut uses 2 with Gamut.
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.IsServiceReq = gfxFunc.GET_REQUEST;
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.curService = CMediaSettings.Service.AllMedia;
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.MediaInstance = this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance;
            // The backup is cloned so later edits to the shared instance do not change it.
            mediaGamutBackup = (CMediaSettings)mediaGamutCurrent.Clone();
        }

        /// <summary>
        /// Helper function to Set Media Gamut values.
        /// </summary>
        private void SetMediaGamut()
        {
            // This marks the profile's media settings as changed and queues a Gamut-only request
            // of type 2.
            this.wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.bIsValueChanged = true;
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.IsServiceReq = gfxFunc.SET_REQUEST;
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.curService = CMediaSettings.Service.Gamut;
            // A clone of cGamut is stored; when mediaGamutCurrent is the builder instance, this
            // replaces its own cGamut with a copy.
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.cGamut = (ServiceLibrary.SrvMediaData.videoGamut)mediaGamutCurrent.cGamut.Clone();
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.MediaInstance = this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance;
        }

        /// <summary>
        /// Constructor of MediaGamut class.
        /// </summary>

        public MediaGamut()
        {
            this.InitializeComponent();
            // Values must be loaded before the controls are built, because InitializeGamutControls
            // reads them.
            this.GetMediaGamutValues();
            this.InitializeGamutControls();
        }

        /// <summary>
        /// Function to find if gamut feature is supported in the system.
        /// Return Values:
        ///             True - if Gamut Compression/Expansion is supported.
        ///             False - if Gamut Compression/Expansion is not supported.
        /// </summary>
        public bool IsGamutFeatureSupported()
        {
            return ((mediaGamutCurrent.cGamut.cbGamutCompression.bSupported) || (mediaGamutCurrent.cGamut.cbGamutExpansion.bSupported));
        }

        /// <summary>
        /// Function to Update the restore button's status.
        /// This function changes the restore button's visible status according to the current media gamut's settings.
        /// </summary>
        public void UpdateRestoreControl()
        {
            // The two enable flags and the compression and expansion mode values are compared
            // with their defaults, as OnRestore resets all four.
            this.IsGamutSetToDefaults = true;
            if ((mediaGamutCurrent.cGamut.cbGamutCompression.bEnabled
                    != mediaGamutCurrent.cGamut.cbGamutCompression.bDefault)
                || (mediaGamutCurrent.cGamut.cbGamutExpansion.bEnabled
                    != mediaGamutCurrent.cGamut.cbGamutExpansion.bDefault)
                || (mediaGamutCurrent.cGamut.uiGamutCompressionVal
                    != mediaGamutCurrent.cGamut.uiGamutCompressionDefVal)
                || (mediaGamutCurrent.cGamut.uiGamutExpansionVal
                    != mediaGamutCurrent.cGamut.uiGamutExpansionDefVal))
            {
                // Set this as false since we found an entry that is not equal to default
                this.IsGamutSetToDefaults = false;
            }

            wndParent.EnableRestoreDefaultButton(!IsGamutSetToDefaults);

        }

        /// <summary>
        /// Function to Enable/Disable the Gamut Compression Radio Buttons.
        /// </summary>
        /// <param name="bEnable">The status of enable/disable</param>
        private void EnableCompressionControls(bool bEnable)
        {
            if (bEnable == true)
            {
                grpBoxGamutCompression.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                grpBoxGamutCompression.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Function to Enable/Disable the Gamut Expansion Radio Buttons.
        /// </summary>
        /// <param name="bEnable">The status of enable/disable</param>
        private void EnableExpansionControls(bool bEnable)
        {
            grpBoxGamutExpansion.Visibility = (bEnable == true) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Event to handle changes in Gamut Compression
        /// </summary>
        private void GamutCompressionPreferenceChanged(string selectedItem)
        {
            // The selected text is matched against the localized On and Off strings, so any other
            // text changes nothing.
            bool bIsGCChanged = false;
            if (selectedItem.Equals(Utils.LoadResource("GamutCompressionOn")))
            {
                if (mediaGamutCurrent.cGamut.cbGamutCompression.bEnabled == false)
                {
                    mediaGamutCurrent.cGamut.cbGamutCompression.bEnabled = true;
                    bIsGCChanged = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("GamutCompressionOff")))
            {
                if (mediaGamutCurrent.cGamut.cbGamutCompression.bEnabled == true)
                {
                    mediaGamutCurrent.cGamut.cbGamutCompression.bEnabled = false;
                    bIsGCChanged = true;
                }
            }

            // The settings are sent only on a real on/off change; the lines below still refresh
            // the radios and restore state each time.
            if (bIsGCChanged)
            {
                this.SetMediaGamut();
            }

            // Setting the options up again can fire Checked handlers, which may call SetMediaGamut
            // a second time.
            if (this.IsGamutCompressionEnabled())
            {
                this.InitGamutCompressionOptions();
            }

            this.EnableCompressionControls(this.IsGamutCompressionEnabled());
            this.UpdateRestoreControl();
        }

        /// <summary>
        /// Event to handle changes in Gamut Expansion.
        /// </summary>
        private void GamutExpansionPreferenceChanged(string selectedItem)
        {
            bool bIsGEChanged = false;
            if (selectedItem.Equals(Utils.LoadResource("GamutExpansionOn")))
            {
                if (mediaGamutCurrent.cGamut.cbGamutExpansion.bEnabled == false)
                {
                    mediaGamutCurrent.cGamut.cbGamutExpansion.bEnabled = true;
                    bIsGEChanged = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("GamutExpansionOff")))
            {
                if (mediaGamutCurrent.cGamut.cbGamutExpansion.bEnabled == true)
                {
                    mediaGamutCurrent.cGamut.cbGamutExpansion.bEnabled = false;
                    bIsGEChanged = true;
                }
            }

            // This follows the same order as compression: apply, set up options, show or hide the
            // group, then refresh restore.
            if (bIsGEChanged)
            {
                this.SetMediaGamut();
            }

            if (this.IsGamutExpansionEnabled())
            {
                this.InitGamutExpansionOptions();
            }

            this.EnableExpansionControls(this.IsGamutExpansionEnabled());
            this.UpdateRestoreControl();
        }

        /// <summary>
        /// Function to Backup Media Gamut settings.
        /// </summary>
        public void BackUpGamutValues()
        {
            mediaGamutBackup = (CMediaSettings)mediaGamutCurrent.Clone();
        }

        /// <summary>
        /// Function to get the backed up Media Gamut settings.
        /// </summary>    
        public void GetBackUpGamutData(ref ServiceLibrary.SrvMediaData.videoGamut gamutData)
        {
            // With no backup the ref argument is left as it was. It receives the backup's own
            // cGamut object, not a copy.
            if (mediaGamutBackup != null)
            {
                gamutData = mediaGamutBackup.cGamut;
            }
        }
        /// <summary>
        /// Function to compare the current media gamut settings with the backup settings.
        /// </summary>
        private bool CompareWithBackUp()
        {
            // All four fields must match for a true result; the default fields are not compared.
            bool bCompareStatus = false;
            if ((mediaGamutBackup.cGamut.cbGamutCompression.bEnabled == mediaGamutCurrent.cGamut.cbGamutCompression.bEnabled)
                 && (mediaGamutBackup.cGamut.cbGamutExpansion.bEnabled == mediaGamutCurrent.cGamut.cbGamutExpansion.bEnabled)

                 && (mediaGamutBackup.cGamut.uiGamutCompressionVal == mediaGamutCurrent.cGamut.uiGamutCompressionVal)
                 && (mediaGamutBackup.cGamut.uiGamutExpansionVal == mediaGamutCurrent.cGamut.uiGamutExpansionVal))
            {
                bCompareStatus = true;
            }
            else
            {
                bCompareStatus = false;
            }
            return bCompareStatus;
        }

        /// <summary>
        /// Function to update gamut controls on touch display switch
        /// </summary>
        public void UpdateUIControls()
        {
            this.UpdateGamutCompression();
            this.UpdateGamutExpansion();
            return;
        }
        /// <summary>
        /// Function to Cancel Gamut Changes.
        /// </summary>
        public void OnCancel()
        {
            // Nothing is sent when nothing changed; otherwise the backup is cloned so the backup
            // itself stays untouched.
            if (!CompareWithBackUp())
            {
                // After this, mediaGamutCurrent is no longer the builder instance; SetMediaGamut
                // then copies its cGamut back into the builder.
                mediaGamutCurrent = (CMediaSettings)mediaGamutBackup.Clone();
                this.SetMediaGamut();
                this.UpdateUIControls();
            }
        }

        /// <summary>
        /// Fucntion to handle changes in Gamut expansion radio button.
        /// </summary>
        private void rbAbsolute_Checked(object sender, RoutedEventArgs e)
        {
            // The guard stops a re-check of the current mode from sending the settings again.
            if (1 != mediaGamutCurrent.cGamut.uiGamutExpansionVal)
            {
                // This handler runs only on Checked, so the value is 1 here and SetMediaGamut
                // always follows.
                if (this.rbAbsolute.IsChecked == true && true == rbAbsolute.IsChecked)
                {
                    mediaGamutCurrent.cGamut.uiGamutExpansionVal = 1;
                }
                SetMediaGamut();
                this.UpdateRestoreControl();
            }
        }

        private void rbGlobalBlending_Checked(object sender, RoutedEventArgs e)
        {
            if (2 != mediaGamutCurrent.cGamut.uiGamutExpansionVal)
            {
                if (this.rbGlobalBlending.IsChecked == true && true == rbGlobalBlending.IsChecked)
                {
                    mediaGamutCurrent.cGamut.uiGamutExpansionVal = 2;
                }
                SetMediaGamut();
                this.UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Fucntion to handle changes in Gamut compression radio button.
        /// </summary>
        private void rbRelativeCompression_Checked(object sender, RoutedEventArgs e)
        {
            if (1 != mediaGamutCurrent.cGamut.uiGamutCompressionVal)
            {
                if (this.rbRelativeCompression.IsChecked == true && true == rbRelativeCompression.IsChecked)
                {
                    mediaGamutCurrent.cGamut.uiGamutCompressionVal = 1;
                }
                SetMediaGamut();
                this.UpdateRestoreControl();
            }
        }

        private void rbPerceptualCompression_Checked(object sender, RoutedEventArgs e)
        {
            if (2 != mediaGamutCurrent.cGamut.uiGamutCompressionVal)
            {
                if (this.rbPerceptualCompression.IsChecked == true && true == rbPerceptualCompression.IsChecked)
                {
                    mediaGamutCurrent.cGamut.uiGamutCompressionVal = 2;
                }
                SetMediaGamut();
                this.UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Function to Restore default Gamut settings.
        /// </summary>
        public void OnRestore()
        {
            // Both mode values and both enable flags are reset to defaults before one apply, then
            // the UI and restore state are refreshed.
            mediaGamutCurrent.cGamut.uiGamutExpansionVal = mediaGamutCurrent.cGamut.uiGamutExpansionDefVal;
            mediaGamutCurrent.cGamut.uiGamutCompressionVal = mediaGamutCurrent.cGamut.uiGamutCompressionDefVal;
            mediaGamutCurrent.cGamut.cbGamutCompression.bEnabled = mediaGamutCurrent.cGamut.cbGamutCompression.bDefault;
            mediaGamutCurrent.cGamut.cbGamutExpansion.bEnabled = mediaGamutCurrent.cGamut.cbGamutExpansion.bDefault;
            SetMediaGamut();
            this.UpdateUIControls();
            this.UpdateRestoreControl();
        }

        /// <summary>
        /// Function to Update backup with profile values
        /// </summary>   
        public void UpdateBackupWithCurrentProfileValues(CProfilesData profilesData)
        {
            // A copy of the profile's cGamut becomes the baseline that Cancel returns to.
            mediaGamutBackup.cGamut = (ServiceLibrary.SrvMediaData.videoGamut)profilesData.mediaSettings.mediaData.cGamut.Clone();
        }

        /// <summary>
        /// Helper function to apply Gamut profile values to UI
        /// </summary>
        public void UpdateMediaProfileValuesToUI(CProfilesData profilesData)
        {
            // The profile data is cloned so writing back through SetMediaGamut cannot change the
            // profile.
            ServiceLibrary.SrvMediaData.videoGamut profileGamut = (ServiceLibrary.SrvMediaData.videoGamut)profilesData.mediaSettings.mediaData.cGamut.Clone();
            mediaGamutCurrent.cGamut.cbGamutCompression.bEnabled = profileGamut.cbGamutCompression.bEnabled;
            mediaGamutCurrent.cGamut.cbGamutExpansion.bEnabled = profileGamut.cbGamutExpansion.bEnabled;

            // Only 1 or 2 are copied; any other mode value from the profile leaves the current
            // value unchanged.
            if (1 == profileGamut.uiGamutCompressionVal)
            {
                mediaGamutCurrent.cGamut.uiGamutCompressionVal = 1;
            }
            else if (2 == profileGamut.uiGamutCompressionVal)
            {
                mediaGamutCurrent.cGamut.uiGamutCompressionVal = 2;
            }
            if (1 == profileGamut.uiGamutExpansionVal)
            {
                mediaGamutCurrent.cGamut.uiGamutExpansionVal = 1;
            }
            else if (2 == profileGamut.uiGamutExpansionVal)
            {
                mediaGamutCurrent.cGamut.uiGamutExpansionVal = 2;
            }
            SetMediaGamut();
            this.UpdateUIControls();
        }
        /// <summary>
        /// Function to handle key down events for the combo box control.
        /// </summary>    
        private void CmbProfileGamutPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab always closes the drop-down but does not handle the key; Escape is acted on only
            // when the list is open.
            if ((e.Key == Key.Tab) ||
                (e.Key == Key.Escape && (this.cmbProfileGamut.IsDropDownOpen == true)))
            {
                this.cmbProfileGamut.IsDropDownOpen = false;
                if (Key.Escape == e.Key)
                {
                    // Escape moves focus to the next control and is marked handled, so it does not
                    // reach the window.
                    cmbProfileGamut.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.System)
            {
                // An Alt key press while the list is open keeps it open; when closed, keyboard
                // focus is taken off the main window.
                if (this.cmbProfileGamut.IsDropDownOpen == true)
                {
                    this.cmbProfileGamut.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    System.Windows.Input.FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Function to get the status of restore button
        /// </summary>
        public bool IsSetToDefaults()
        {
            return this.IsGamutSetToDefaults;
        }
    }
}
