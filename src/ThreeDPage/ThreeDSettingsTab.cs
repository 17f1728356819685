/*
 * The page edits global 3D options held in the main window's shared myThreeD object. These are a
 * basic preset, anisotropic filtering with custom 2x to 16x levels, vertical sync and the AIL
 * option, plus a custom anisotropic level stored as binary bytes in the current user's registry.
 * On load it builds the app-bar buttons, reads the stored level and clones myThreeD into BckThreeD
 * as a snapshot. It then fills the controls while the static BInitialise flag keeps the change
 * handlers from writing back. After that, each handler stores a numeric code in myThreeD, flags it
 * as a set request through UpdateThreeDSettings and refreshes the Restore Defaults button. Apply
 * asks for confirmation and either re-snapshots or reverts, while Cancel and the home-page check
 * compare against the snapshot and restore it. Empty resource labels hide their controls, and the
 * visibility setters push row offsets into the view model.
 */
namespace GfxUIMetro.ThreeDPage
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using MetroIntelGenericUIFramework.Common;
    using MetroIntelGenericUIFramework.Common.Delegates;
    using MetroIntelGenericUIFramework.Common.Utils;
    using MetroIntelGenericUIFramework.CustomControls;
    using MetroIntelGenericUIFramework.UserControls;


    public partial class ThreeDSettingsTab : MainPage
    {
        /// <summary>
        /// Created in Window3DLoaded before InitialiseControls runs, so the appBar enable and
        /// disable calls made during initialisation find them already set.
        /// </summary>
        private MetroIntelGenericUIFramework.UserControls.AppBarButton applyButton;
        private MetroIntelGenericUIFramework.UserControls.AppBarButton cancelButton;
        private MetroIntelGenericUIFramework.UserControls.AppBarButton restoreDefultButton;

        /// <summary>
        /// Labels loaded once per instance. An empty label means the feature is not offered:
        /// InitialiseControls and ShowHideCustomSettingsControls collapse the matching control when
        /// its label is empty.
        /// </summary>
        private string threeDAppAnisotropicFilteringString = Utils.LoadResource("ThreeDAppAnisotropicFiltering");
        private string threeDSemanticString = Utils.LoadResource("3DSemantic");
        private string threeDAppWaitForVSyncString = Utils.LoadResource("ThreeDAppWaitForVSync");
        private string threeDBasicCustomString = Utils.LoadResource("ThreeDBasicCustom");
        /// <summary>
        /// The four level labels become the content of the custom anisotropic radio buttons, and an
        /// empty label collapses only that one button.
        /// </summary>
        private string threeDApp2x = Utils.LoadResource("ThreeDApp2x");
        private string threeDApp4x = Utils.LoadResource("ThreeDApp4x");
        private string threeDApp8x = Utils.LoadResource("ThreeDApp8x");
        private string threeDApp16x = Utils.LoadResource("ThreeDApp16x");

        /// <summary>
        /// Registry value name under REG_3D that holds the custom anisotropic level as four bytes,
        /// read with BitConverter.ToInt32. For example, bytes 2,0,0,0 read as 2 on a little-endian
        /// machine.
        /// </summary>
        private string strthreeDCustomAnisotropic = "CustomAnisotropicFiltering";
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER. Reads open it read-only, and the two writers (restore
        /// defaults and SetBackUpValue) open it with write access.
        /// </summary>
        private string  REG_3D = "Software\\Intel\\Display\\igfxcui\\3D";

        /// <summary>
        /// Set as the DataContext in the constructor. The visibility setters write row offsets into
        /// its Move properties and BasicSettingsPosition: 0 when a row is shown, a negative number
        /// when it is collapsed.
        /// </summary>
        private readonly ThreeDSettingsCustomizationVM viewModel = new ThreeDSettingsCustomizationVM();      

        /// <summary>
        /// Gets or sets the backup custom anisotropic value.
        /// </summary>
        /// <value>
        /// The backup custom anisotropic value.
        /// </value>
        public byte[] BackUpCustomAnisotropicValue
        {
            // Registry bytes captured at load and again after a confirmed Apply. SetBackUpValue
            // writes them back when OnCancel restores the snapshot.
            set;
            get;
        }

        /// <summary>
        /// Gets or sets the b custom anisotropic value.
        /// </summary>
        /// <value>
        /// The b custom anisotropic value.
        /// </value>
        public byte[] bCustomAnisotropicValue
        {
            // Working copy of the registry value, replaced by each ReadCurrentAnisotropicValue
            // call. It is never null after that call, because a missing key or value falls back to
            // the 2x bytes.
            set;
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThreeDSettingsTab"/> class.
        /// </summary>
        public ThreeDSettingsTab()
        {
            // Must run first so that contentGrid and headergrid exist before their widths and
            // title are set below.
            InitializeComponent();

            // In landscape, column 0 gets a third of the main window's minimum width and column 1
            // a quarter more. For example, MinWidth 900 gives 300 and 375. In portrait, column 0
            // has no minimum and column 1 gets 900 / 2 * 1.25 = 562.5.
            if (MainWindow.IsLandscape)
            {
                this.contentGrid.ColumnDefinitions[0].MinWidth = MainWindow.myP.MinWidth / 3;
                this.contentGrid.ColumnDefinitions[1].MinWidth = MainWindow.myP.MinWidth / 3 * 1.25;
            }
            else
            {
                this.contentGrid.ColumnDefinitions[0].MinWidth = 0;
                this.contentGrid.ColumnDefinitions[1].MinWidth = MainWindow.myP.MinWidth / 2 * 1.25;
            }

            this.DataContext = this.viewModel; 
            // The title resource key is chosen by the graphics-family check, so the header reads
            // one of two application names.
            this.headergrid.PageTitle = Utils.LoadResource(gfxFunc.IsIrisGraphics() ?
                "ApplicationNameForIris" : "ApplicationName");
            // Adds the page label to the header with an empty item list and no handler.
            this.headergrid.AddMenu(new ObservableCollection<string>(), Utils.LoadResource("MainWindowThreeD"), null);
           

        }

        /// <summary>
        /// Event raised when the window is loaded
        /// Initialize all the contros in the page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window3DLoaded(object sender, RoutedEventArgs e)
        {
            // Any exception during setup is caught and dropped, so the page stays open with
            // whatever had been built up to that point.
            try
            {
                this.applyButton = new MetroIntelGenericUIFramework.UserControls.AppBarButton(Utils.LoadResource("AppBarApply"),
                    MetroIntelGenericUIFramework.UserControls.AppBarButton.AppBarButtonType.Apply);

                this.cancelButton = new MetroIntelGenericUIFramework.UserControls.AppBarButton(Utils.LoadResource("Cancel"),
                    MetroIntelGenericUIFramework.UserControls.AppBarButton.AppBarButtonType.Cancel);

                this.restoreDefultButton = new MetroIntelGenericUIFramework.UserControls.AppBarButton(
                    Utils.LoadResource("ThreeDAppRestoreDefaults"),
                    MetroIntelGenericUIFramework.UserControls.AppBarButton.AppBarButtonType.RestoreDefault);

                // Clearing first means a repeated Loaded event replaces the buttons instead of
                // adding a second set.
                this.appBar.ClearAppBar();
                this.appBar.AddButton(this.applyButton);
                this.appBar.AddButton(this.cancelButton);
                this.appBar.AddButton(this.restoreDefultButton);

                // Apply and Cancel start disabled. In this class only the public
                // EnableApplyCancelbutton turns them back on, and Apply and Cancel disable them
                // again after running.
                this.appBar.DisableButton(this.applyButton);
                this.appBar.DisableButton(this.cancelButton);

                // Controls are filled before the layout calls below, because the visibility
                // setters inside it change the view-model offsets that UpdateControlPositions then
                // works from.
                InitialiseControls();

                // RotationChanged also sets column 0's Width (star in landscape, zero in
                // portrait), which the constructor does not do. The MinWidth block that follows
                // repeats values RotationChanged has just set.
                this.RotationChanged(MainWindow.IsLandscape);
                this.viewModel.UpdateControlPositions(); 
                if (MainWindow.IsLandscape)
                {
                    this.contentGrid.ColumnDefinitions[0].MinWidth = MainWindow.myP.MinWidth / 3;
                    this.contentGrid.ColumnDefinitions[1].MinWidth = MainWindow.myP.MinWidth / 3 * 1.25;
                }
                else
                {
                    this.contentGrid.ColumnDefinitions[0].MinWidth = 0;
                    this.contentGrid.ColumnDefinitions[1].MinWidth = MainWindow.myP.MinWidth  / 2 * 1.25;                   
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Initialises the controls.
        /// </summary>
        private void InitialiseControls()
        {
            try
            {
                // An explicit cast, so a main window of another type throws; the catch below
                // absorbs it and the page stays unfilled.
                this.WndParent = (MainWindow)Application.Current.MainWindow;
                if (WndParent != null)
                {
                    // Marks myThreeD as a get request and points D3DInstance at itself.
                    // UpdateThreeDSettings sets the same pair with SET_REQUEST.
                    this.WndParent.m_gfxFunc.m_builder.myThreeD.IsServiceReq = gfxFunc.GET_REQUEST;
                    this.WndParent.m_gfxFunc.m_builder.myThreeD.D3DInstance = this.WndParent.m_gfxFunc.m_builder.myThreeD;

                    // The registry read must come before the backup assignment below, so that
                    // BackUpCustomAnisotropicValue holds the level that was stored on entry.
                    ReadCurrentAnisotropicValue();
                    // Snapshot taken with Clone. CompareWithBackup compares against it and
                    // OnCancel restores from it; later edits touch only the live object.
                    BckThreeD = (ThreeDSettings)this.WndParent.m_gfxFunc.m_builder.myThreeD.Clone();
                    // Shares the array reference rather than copying it. No code here changes
                    // either array in place; both are only ever replaced.
                    BackUpCustomAnisotropicValue = bCustomAnisotropicValue;
                    // The static flag stays true for the whole fill, and every value-changed
                    // handler returns early while it is set. This keeps programmatic Select calls
                    // from writing into myThreeD or refreshing buttons.
                    BInitialise = true;

                    // The semantic label gates the whole preset block. Without it, the basic
                    // selector and every custom row are collapsed.
                    if (!threeDSemanticString.Equals(""))
                    {
                        LoadBasicVal();

                        // The anisotropic and vertical sync rows also need the Custom label,
                        // matching ShowHideCustomSettingsControls, which shows them only when that
                        // label exists.
                        if (!threeDAppAnisotropicFilteringString.Equals("") && !threeDBasicCustomString.Equals(""))
                        {
                            LoadAnistropicFiltering();
                        }
                        else
                        {
                            // Collapsing both rows sets their view-model offsets to -2 each, so
                            // the rows beneath move up.
                            this.AnisotropicFilteringVisibility = Visibility.Collapsed;
                            this.AnisotropicRadioButtonsVisibility = Visibility.Collapsed;
                        }

                        if (!threeDAppWaitForVSyncString.Equals("") && !threeDBasicCustomString.Equals(""))
                        {
                            LoadVSync();
                        }
                        else
                        {
                            this.VerticalSyncVisibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        this.BasicSettingsVisibility = Visibility.Collapsed;
                        // Collapsing with Visibility.Collapsed always takes the branch that hides
                        // all three custom rows, whatever the labels are.
                        ShowHideCustomSettingsControls(Visibility.Collapsed);
                        
                    }

                    uint BSupportAIL = 0;

                    // The AIL row appears only when this driver DWORD read succeeds and returns
                    // exactly 1. A failed read and any other value both collapse the row.
                    bool result = ServiceLibrary.Settings.GetDriverRegDWORD("SupportAIL", out  BSupportAIL, (uint)ServiceLibrary.Settings.CclSettingType.eD3D);

                    if (result)
                    {
                        if (BSupportAIL == 1)
                        {
                            LoadAIL();
                        }
                        else
                        {
                            this.radioButtonAIL.Visibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        this.radioButtonAIL.Visibility = Visibility.Collapsed;
                    }

                    // Order matters. The restore-default state is computed first, then
                    // DisplayCurrentValues selects controls from myThreeD, and then the registry
                    // level is checked last, so its radio button is the one left checked.
                    UpdateRestoreDefaultButton();
                    DisplayCurrentValues();
                    SelectLastAppliedCustomAnisotropicFiltering();
                    BInitialise = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the current anisotropic value.
        /// </summary>
        private void ReadCurrentAnisotropicValue()
        {
            // OpenSubKey returns null when the key does not exist, and GetValue returns null when
            // the value is missing. Both cases reach the 2x fallback below.
            RegistryKey localKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_3D);

            if (localKey != null)
            {
                bCustomAnisotropicValue = (Byte[])localKey.GetValue(strthreeDCustomAnisotropic);
                // The key handle is closed as soon as the value has been read.
                localKey.Close();
            }

            if (bCustomAnisotropicValue == null)
            {
                // The default is four bytes that BitConverter.ToInt32 reads as 2, the level
                // UpdateRestoreDefaultButton treats as default.
                bCustomAnisotropicValue = new byte[4] { 2, 0, 0, 0 };
            }
        }

        /// <summary>
        /// Selects the last applied custom anisotropic filtering.
        /// </summary>
        private void SelectLastAppliedCustomAnisotropicFiltering()
        {
            // Maps the stored level to one radio button. For example, bytes 8,0,0,0 give 8 and
            // check 8x. A value other than 2, 4, 8 or 16 leaves all four check states as they
            // were.
            if ((BitConverter.ToInt32(bCustomAnisotropicValue, 0) == 2))
            {
                radioButton3dCustomAnistropic2x.IsChecked = true;
            }
            else if ((BitConverter.ToInt32(bCustomAnisotropicValue, 0) == 4))
            {
                radioButton3dCustomAnistropic4x.IsChecked = true;
            }
            else if ((BitConverter.ToInt32(bCustomAnisotropicValue, 0) == 8))
            {
                radioButton3dCustomAnistropic8x.IsChecked = true;
            }
            else if ((BitConverter.ToInt32(bCustomAnisotropicValue, 0) == 16))
            {
                radioButton3dCustomAnistropic16x.IsChecked = true;
            }
        }

        /// <summary>
        /// Sets the visibility of the AnisotropicRadioButtons control.
        /// </summary>
        /// <value>
        /// The anisotropic radio buttons visibility.
        /// </value>
        private Visibility AnisotropicRadioButtonsVisibility
        {
            set
            {
                // Hiding the level buttons sets MoveVerticalSync to -2 in the view model; showing
                // them resets it to 0.
                this.stkAnistropicRadioButton.Visibility = value;
                if (value == Visibility.Visible)
                {
                    this.viewModel.MoveVerticalSync = 0;
                }
                else
                {
                    this.viewModel.MoveVerticalSync = -2;
                }
            }
        }

        /// <summary>
        /// Sets the visibility of the AnisotropicFiltering control.
        /// </summary>
        /// <value>
        /// The anisotropic filtering visibility.
        /// </value>
        private Visibility AnisotropicFilteringVisibility
        {
            set
            {
                // Hiding the anisotropic selector sets MoveAnisotropicFilteringButtons to -2;
                // showing it resets it to 0.
                this.grdAnistropicFiltering.Visibility = value;
                if (value == Visibility.Visible)
                {
                    this.viewModel.MoveAnisotropicFilteringButtons = 0;
                }
                else
                {
                    this.viewModel.MoveAnisotropicFilteringButtons = -2;
                }
            }
        }

        /// <summary>
        /// Loads the basic val.
        /// </summary>
        private void LoadBasicVal()
        {
            // Builds the preset list from whichever labels are non-empty, in the order
            // Performance, Balanced, Quality, Custom. The first entry becomes the initial
            // selection. For example, with an empty Quality label the list is Performance,
            // Balanced, Custom, and Performance is preselected.
            ObservableCollection<string> lstBasicVal = new ObservableCollection<string>();

            string strThreeDBasicPerf = Utils.LoadResource("ThreeDBasicPerf");
            if (strThreeDBasicPerf != "")
            {
                lstBasicVal.Add(strThreeDBasicPerf);
            }
            string strThreeDBasicBal = Utils.LoadResource("ThreeDBasicBalanced");
            if (strThreeDBasicBal != "")
            {
                lstBasicVal.Add(strThreeDBasicBal);
            }

            string strThreeDBasicQua = Utils.LoadResource("ThreeDBasicQuality");
            if (strThreeDBasicQua != "")
            {
                lstBasicVal.Add(strThreeDBasicQua);
            }
            string strThreeDBasicCus = Utils.LoadResource("ThreeDBasicCustom");
            if (strThreeDBasicCus != "")
            {
                lstBasicVal.Add(strThreeDBasicCus);
            }
            else
            {
                // Without a Custom label there is no way into the custom rows, so they are hidden
                // here as well.
                ShowHideCustomSettingsControls(Visibility.Collapsed);
            }

            // With no labels at all, the preset selector is hidden and its view-model offset
            // becomes -4.
            if (lstBasicVal.Count > 0)
            {
                // Initialises the selector with a title, the items, a default item and the
                // callback that writes the chosen preset into myThreeD.
                this.radioButton3dBasicSettings.Init(this.threeDSemanticString, lstBasicVal, lstBasicVal[0], this.RadioButton3DBasicSettingsValueChanged);
                MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.radioButton3dBasicSettings, Utils.LoadResource("TT_3D_GlobalBasic_PerfQual_Slider"));
            }
            else
            {
                BasicSettingsVisibility = Visibility.Collapsed;
                ShowHideCustomSettingsControls(Visibility.Collapsed);
            }
        }

        /// <summary>
        /// Sets the visibility of the BasicSettings control.
        /// </summary>
        /// <value>
        /// The BasicSettings visibility.
        /// </value>
        private Visibility BasicSettingsVisibility
        {
            set
            {
                // A collapsed preset selector sets BasicSettingsPosition to -4; a visible one sets
                // it to 0.
                this.radioButton3dBasicSettings.Visibility = value;
                if (value == Visibility.Visible)
                {
                    this.viewModel.BasicSettingsPosition = 0;
                }
                else
                {
                    this.viewModel.BasicSettingsPosition = -4;
                }
            }
        }

        /// <summary>
        /// Loads the anistropic filtering.
        /// </summary>
        private void LoadAnistropicFiltering()
        {
            // Each level button takes its label as content, and a button whose label is empty is
            // collapsed individually.
            radioButton3dCustomAnistropic2x.Content = threeDApp2x;
            if (radioButton3dCustomAnistropic2x.Content.Equals(""))
            {
                radioButton3dCustomAnistropic2x.Visibility = Visibility.Collapsed;
            }

            radioButton3dCustomAnistropic4x.Content = threeDApp4x;
            if (radioButton3dCustomAnistropic4x.Content.Equals(""))
            {
                radioButton3dCustomAnistropic4x.Visibility = Visibility.Collapsed;
            }

            radioButton3dCustomAnistropic8x.Content = threeDApp8x;
            if (radioButton3dCustomAnistropic8x.Content.Equals(""))
            {
                radioButton3dCustomAnistropic8x.Visibility = Visibility.Collapsed;
            }

            radioButton3dCustomAnistropic16x.Content = threeDApp16x;
            if (radioButton3dCustomAnistropic16x.Content.Equals(""))
            {
                radioButton3dCustomAnistropic16x.Visibility = Visibility.Collapsed;
            }

            // The first option, using application settings, is the default; the second shows the
            // custom level buttons.
            ObservableCollection<string> lstAnistropicFiltering = new ObservableCollection<string>
                                                                       {
                                                                           Utils.LoadResource("UseAppSettings"), Utils.LoadResource("CustomAniso")
                                                                       };

            // The callback is called from two places: when the selector changes, and from
            // RadioButton3DCustomAnistropicFilteringValueChanged when a level button is clicked.
            radioButton3dAnistropicFiltering.Init(this.threeDAppAnisotropicFilteringString, lstAnistropicFiltering, lstAnistropicFiltering[0], this.RadioButton3DAnistropicFilteringValueChanged);
            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.radioButton3dAnistropicFiltering, Utils.LoadResource("TT_3D_Global_Anisotropic_Filter_Option_Menu"));
        }

        /// <summary>
        /// Loads the v sync.
        /// </summary>
        private void LoadVSync()
        {
            // Two options map to vertical sync codes 0 and 1 in
            // RadioButton3DVerticalSyncValueChanged.
            ObservableCollection<string> lstVertcialSync = new ObservableCollection<string>
                                                               {
                                                                   Utils.LoadResource("UseAppSettings"), Utils.LoadResource("ThreeDAppAlwaysON")
                                                               };

            radioButton3dVerticalSync.Init(threeDAppWaitForVSyncString, lstVertcialSync, lstVertcialSync[0], RadioButton3DVerticalSyncValueChanged);
            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.radioButton3dVerticalSync, Utils.LoadResource("TT_3D_Global_V_Sync_Flip_Option_Menu"));
        }

        /// <summary>
        /// LoadAIL
        /// </summary>
        private void LoadAIL()
        {
            // The AIL row needs its own label as well as the driver DWORD checked in
            // InitialiseControls.
            string strAIL = Utils.LoadResource("ThreeDBasicAIL");
            if (!strAIL.Equals(""))
            {
                ObservableCollection<string> lstAil = new ObservableCollection<string>();
                lstAil.Add(Utils.LoadResource("ISOn"));
                lstAil.Add(Utils.LoadResource("ISOff"));

                // Preselects lstAil[1], the Off label. In the handler the On label maps to
                // I32AILVal 0 and Off maps to 1.
                this.radioButtonAIL.Init(Utils.LoadResource("ThreeDBasicAIL"), lstAil, 4, lstAil[1], RadioButtonAilValueChanged);
                MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(this.radioButtonAIL, Utils.LoadResource("TT_3D_Global_Application_Optimal_Mode_CheckBox_IGX"));
            }
            else
            {
                this.radioButtonAIL.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Updates the restore default button.
        /// </summary>
        private void UpdateRestoreDefaultButton()
        {
            // The registry is re-read first, so the comparison uses the level currently stored
            // rather than an array from earlier.
            ReadCurrentAnisotropicValue();

            // The defaults are AIL 0, anisotropic 0, preset 1 (Balanced), vertical sync 0 and a
            // stored level of 2. Any difference enables Restore Defaults. For example, preset 3
            // with everything else at default enables it.
            if (this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AILVal != 0
                || this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AnisotropicVal != 0
                || this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal != 1
                || this.WndParent.m_gfxFunc.m_builder.myThreeD.I32VSyncVal != 0
                || BitConverter.ToInt32(bCustomAnisotropicValue, 0) != 2
                )
            {
                this.appBar.EnableButton(this.restoreDefultButton);
            }
            else
            {
                this.appBar.DisableButton(this.restoreDefultButton);
            }
        }

        /// <summary>
        /// Shows the hide custom settings controls.
        /// </summary>
        /// <param name="visibility">The visibility.</param>
        private void ShowHideCustomSettingsControls(Visibility visibility)
        {
            // The custom rows are shown only when Visible is requested and both the semantic and
            // Custom labels exist; every other case collapses all three rows.
            if ((visibility == Visibility.Visible)
                && !threeDSemanticString.Equals("") && !threeDBasicCustomString.Equals(""))
            {
                if (!threeDAppAnisotropicFilteringString.Equals(""))
                {
                    this.AnisotropicFilteringVisibility = visibility;
                    // A nonzero anisotropic code means a custom level is in use. The level buttons
                    // are shown, the stored level is re-read and checked, and CustomAniso is
                    // selected; otherwise the buttons are hidden and application settings is
                    // selected.
                    if (this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AnisotropicVal != 0)
                    {
                        this.AnisotropicRadioButtonsVisibility = visibility;
                        ReadCurrentAnisotropicValue();
                        SelectLastAppliedCustomAnisotropicFiltering();
                        radioButton3dAnistropicFiltering.Select(Utils.LoadResource("CustomAniso"));
                    }
                    else
                    {
                        this.AnisotropicRadioButtonsVisibility = Visibility.Collapsed;
                        radioButton3dAnistropicFiltering.Select(Utils.LoadResource("UseAppSettings"));
                    }
                }
                else
                {
                    this.AnisotropicFilteringVisibility = Visibility.Collapsed;
                    this.AnisotropicRadioButtonsVisibility = Visibility.Collapsed;
                }
                
                // Vertical sync follows the requested visibility only when its own label exists.
                if (!threeDAppWaitForVSyncString.Equals(""))
                {
                    this.VerticalSyncVisibility = visibility;
                }
                else
                {
                    this.VerticalSyncVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.AnisotropicFilteringVisibility = Visibility.Collapsed;
                this.AnisotropicRadioButtonsVisibility = Visibility.Collapsed;
                this.VerticalSyncVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets the visibility of the VerticalSync control.
        /// </summary>
        /// <value>
        /// The VerticalSync visibility.
        /// </value>
        private Visibility VerticalSyncVisibility
        {
            set
            {
                // Hiding the vertical sync row sets MoveAIL to -3; showing it resets it to 0.
                this.grdVerticalSync.Visibility = value;
                if (value == Visibility.Visible)
                {
                    this.viewModel.MoveAIL = 0;
                }
                else
                {
                    this.viewModel.MoveAIL = -3;
                }
            }
        }

        /// <summary>
        /// Displays the current values.
        /// </summary>
        private void DisplayCurrentValues()
        {
            // Preset codes are 0 Performance, 1 Balanced, 2 Quality and 3 Custom. Only Custom
            // shows the custom rows and then selects its anisotropic state. Any other code selects
            // nothing and leaves the rows unchanged.
            uint basicVal = this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal;

            switch (basicVal)
            {
                case 0:
                    this.radioButton3dBasicSettings.Select(Utils.LoadResource("ThreeDBasicPerf"));
                    ShowHideCustomSettingsControls(Visibility.Collapsed);
                    break;
                case 1:
                    this.radioButton3dBasicSettings.Select(Utils.LoadResource("ThreeDBasicBalanced"));
                    ShowHideCustomSettingsControls(Visibility.Collapsed);
                    break;
                case 2:
                    this.radioButton3dBasicSettings.Select(Utils.LoadResource("ThreeDBasicQuality"));
                    ShowHideCustomSettingsControls(Visibility.Collapsed);
                    break;
                case 3:
                    this.radioButton3dBasicSettings.Select(Utils.LoadResource("ThreeDBasicCustom"));
                    ShowHideCustomSettingsControls(Visibility.Visible);
                    DisplayCurrentAnisotropicValues();
                    break;
            }

            // Vertical sync code 0 selects application settings and 1 selects always on. Other
            // codes leave the selector unchanged.
            uint vSyncVal = this.WndParent.m_gfxFunc.m_builder.myThreeD.I32VSyncVal;

            switch (vSyncVal)
            {
                case 0:
                    this.radioButton3dVerticalSync.Select(Utils.LoadResource("UseAppSettings"));
                    break;
                case 1:
                    this.radioButton3dVerticalSync.Select(Utils.LoadResource("ThreeDAppAlwaysON"));
                    break;
            }

            // AIL code 0 selects the On label and 1 selects Off, the inverse-looking pairing that
            // RadioButtonAilValueChanged also uses.
            uint AilVal = this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AILVal;

            switch (AilVal)
            {
                case 0:
                    this.radioButtonAIL.Select(Utils.LoadResource("ISOn"));
                    break;
                case 1:
                    this.radioButtonAIL.Select(Utils.LoadResource("ISOff"));
                    break;
            }
        }

        /// <summary>
        /// Displays the current anisotropic values.
        /// </summary>
        private void DisplayCurrentAnisotropicValues()
        {
            // Code 0 selects application settings and disables the level buttons. Codes 2, 4, 8
            // and 16 select CustomAniso, enable the buttons and check the matching level. Any
            // other code changes nothing.
            uint anisotropicVal = this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AnisotropicVal;
            switch (anisotropicVal)
            {
                case 0:
                    radioButton3dAnistropicFiltering.Select(Utils.LoadResource("UseAppSettings"));
                    EnableCustomAnisotropicRadioButton(false);
                    break;
                case 2:
                    radioButton3dAnistropicFiltering.Select(Utils.LoadResource("CustomAniso"));
                    EnableCustomAnisotropicRadioButton(true);
                    radioButton3dCustomAnistropic2x.IsChecked = true;
                    break;
                case 4:
                    radioButton3dAnistropicFiltering.Select(Utils.LoadResource("CustomAniso"));
                    EnableCustomAnisotropicRadioButton(true);
                    radioButton3dCustomAnistropic4x.IsChecked = true;
                    break;
                case 8:
                    radioButton3dAnistropicFiltering.Select(Utils.LoadResource("CustomAniso"));
                    EnableCustomAnisotropicRadioButton(true);
                    radioButton3dCustomAnistropic8x.IsChecked = true;
                    break;
                case 16:
                    radioButton3dAnistropicFiltering.Select(Utils.LoadResource("CustomAniso"));
                    EnableCustomAnisotropicRadioButton(true);
                    radioButton3dCustomAnistropic16x.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Enables the custom anisotropic filtering.
        /// </summary>
        /// <param name="isEnable">if set to <c>true</c> [is enable].</param>
        private void EnableCustomAnisotropicRadioButton(bool isEnable)
        {
            // Enabled state is set for all four buttons together. When enabling, each button's
            // visibility then depends on whether its own label is non-empty.
            radioButton3dCustomAnistropic2x.IsEnabled = isEnable;
            radioButton3dCustomAnistropic4x.IsEnabled = isEnable;
            radioButton3dCustomAnistropic8x.IsEnabled = isEnable;
            radioButton3dCustomAnistropic16x.IsEnabled = isEnable;

            if (isEnable)
            {
                this.AnisotropicRadioButtonsVisibility = Visibility.Visible;
                if (!(threeDApp2x.Equals("")))
                {
                    radioButton3dCustomAnistropic2x.Visibility = Visibility.Visible;
                }
                else
                {
                    radioButton3dCustomAnistropic2x.Visibility = Visibility.Collapsed;
                }
                if (!(threeDApp4x.Equals("")))
                {
                    radioButton3dCustomAnistropic4x.Visibility = Visibility.Visible;
                }
                else
                {
                    radioButton3dCustomAnistropic4x.Visibility = Visibility.Collapsed;
                }
                if (!(threeDApp8x.Equals("")))
                {
                    radioButton3dCustomAnistropic8x.Visibility = Visibility.Visible;
                }
                else
                {
                    radioButton3dCustomAnistropic8x.Visibility = Visibility.Collapsed;
                }
                if (!(threeDApp16x.Equals("")))
                {
                    radioButton3dCustomAnistropic16x.Visibility = Visibility.Visible;
                }
                else
                {
                    radioButton3dCustomAnistropic16x.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.AnisotropicRadioButtonsVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Radio Button3D Anistropic filtering value changed.
        /// </summary>
        /// <param name="selectedAnistropicOption">The selected anistropic option.</param>
        private void RadioButton3DAnistropicFilteringValueChanged(string selectedAnistropicOption)
        {
            // Ignored during initialisation, so selections made by DisplayCurrentValues never
            // reach myThreeD.
            if (!BInitialise)
            {
                try
                {
                    // For Custom, the code is taken from whichever level button is checked. For
                    // example, switching to Custom with 8x checked stores 8. If no button is
                    // checked, the previous code is kept.
                    if (selectedAnistropicOption.Equals(Utils.LoadResource("UseAppSettings")))
                    {
                        this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AnisotropicVal = 0;
                        EnableCustomAnisotropicRadioButton(false);
                    }
                    else if (selectedAnistropicOption.Equals(Utils.LoadResource("CustomAniso")))
                    {
                        radioButton3dCustomAnistropic2x.IsEnabled = true;
                        EnableCustomAnisotropicRadioButton(true);
                        if (radioButton3dCustomAnistropic2x.IsChecked == true)
                        {
                            this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AnisotropicVal = 2;
                        }
                        else if (radioButton3dCustomAnistropic4x.IsChecked == true)
                        {
                            this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AnisotropicVal = 4;
                        }
                        else if (radioButton3dCustomAnistropic8x.IsChecked == true)
                        {
                            this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AnisotropicVal = 8;
                        }
                        else if (radioButton3dCustomAnistropic16x.IsChecked == true)
                        {
                            this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AnisotropicVal = 16;
                        }
                    }
                    // A change while the Custom preset is selected re-asserts preset code 3 in
                    // myThreeD.
                    if (radioButton3dBasicSettings.CurrentSelected().Equals(Utils.LoadResource("ThreeDBasicCustom")))
                    {
                        this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal = 3;
                    }

                    // Flags myThreeD as a set request and then recomputes the Restore Defaults
                    // state from the new codes.
                    UpdateThreeDSettings();

                    this.UpdateRestoreDefaultButton();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Handles a click on one of the custom anisotropic filtering radio buttons.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void RadioButton3DCustomAnistropicFilteringValueChanged(object sender, RoutedEventArgs e)
        {
            // Level button clicks go through the selector handler with the selector's current
            // item. For example, clicking 16x while CustomAniso is selected stores 16; while
            // application settings is selected, the code is set to 0 again.
            RadioButton3DAnistropicFilteringValueChanged(radioButton3dAnistropicFiltering.CurrentSelected());
        }

        /// <summary>
        /// Radio Button3D vertical sync value changed.
        /// </summary>
        /// <param name="selectedOption">The selected option.</param>
        private void RadioButton3DVerticalSyncValueChanged(string selectedOption)
        {
            if (!BInitialise)
            {
                try
                {
                    // The selector's current item is read directly; the passed option is not used.
                    if (radioButton3dVerticalSync.CurrentSelected().Equals(Utils.LoadResource("UseAppSettings")))
                    {
                        this.WndParent.m_gfxFunc.m_builder.myThreeD.I32VSyncVal = 0;
                    }
                    else if (radioButton3dVerticalSync.CurrentSelected().Equals(Utils.LoadResource("ThreeDAppAlwaysON")))
                    {
                        this.WndParent.m_gfxFunc.m_builder.myThreeD.I32VSyncVal = 1;
                    }

                    if (radioButton3dBasicSettings.CurrentSelected().Equals(Utils.LoadResource("ThreeDBasicCustom")))
                    {
                        this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal = 3;
                    }

                    UpdateThreeDSettings();
                    this.UpdateRestoreDefaultButton();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Radio Button AIL value changed.
        /// </summary>
        /// <param name="selectedOption">The selected option.</param>
        private void RadioButtonAilValueChanged(string selectedOption)
        {
            if (!BInitialise)
            {
                // The On label stores 0 and any other option stores 1.
                if (selectedOption.Equals(Utils.LoadResource("ISOn")))
                {
                    this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AILVal = 0;
                }
                else
                {
                    this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AILVal = 1;
                }

                UpdateThreeDSettings();
                this.UpdateRestoreDefaultButton();
            }
        }

        /// <summary>
        /// Radio Button3D basic settings value changed.
        /// </summary>
        /// <param name="selectedOption">The selected option.</param>
        private void RadioButton3DBasicSettingsValueChanged(string selectedOption)
        {
            if (!BInitialise)
            {
                // An unrecognised option leaves the preset code as it was, but the request flag
                // and the Restore Defaults state are still refreshed.
                if (selectedOption.Equals(Utils.LoadResource("ThreeDBasicPerf")))
                {
                    this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal = 0;
                    ShowHideCustomSettingsControls(Visibility.Collapsed);
                }
                else if (selectedOption.Equals(Utils.LoadResource("ThreeDBasicBalanced")))
                {
                    this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal = 1;
                    ShowHideCustomSettingsControls(Visibility.Collapsed);
                }
                else if (selectedOption.Equals(Utils.LoadResource("ThreeDBasicQuality")))
                {
                    this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal = 2;
                    ShowHideCustomSettingsControls(Visibility.Collapsed);
                }
                else if (selectedOption.Equals(Utils.LoadResource("ThreeDBasicCustom")))
                {
                    this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal = 3;
                    ShowHideCustomSettingsControls(Visibility.Visible);
                }

                UpdateThreeDSettings();
                this.UpdateRestoreDefaultButton();
            }
        }

        /// <summary>
        /// Updates the ThreeDSettings.
        /// </summary>
        public void UpdateThreeDSettings()
        {
            // Only sets the request flag and the self-reference on myThreeD; this method makes no
            // driver or registry call itself.
            this.WndParent.m_gfxFunc.m_builder.myThreeD.IsServiceReq = gfxFunc.SET_REQUEST;
            this.WndParent.m_gfxFunc.m_builder.myThreeD.D3DInstance = this.WndParent.m_gfxFunc.m_builder.myThreeD;
        }

        /// <summary>
        /// Event raised when the threed restore default button is clicked
        /// </summary>
        private void BtnThreedRestoreDefaultClick()
        {
            // Writes the default codes directly. The preset code is set to 1 after the Select
            // call, so it ends as Balanced however that selection is handled.
            this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AnisotropicVal = 0;
            this.WndParent.m_gfxFunc.m_builder.myThreeD.I32VSyncVal = 0;
            this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AILVal = 0;

            radioButton3dBasicSettings.Select(Utils.LoadResource("ThreeDBasicBalanced"));
            this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal = 1;

            this.WndParent.m_gfxFunc.m_builder.myThreeD.IsServiceReq = gfxFunc.SET_REQUEST;
            this.WndParent.m_gfxFunc.m_builder.myThreeD.D3DInstance = this.WndParent.m_gfxFunc.m_builder.myThreeD;
            // 2x is checked and the registry level is reset to 2x. When the key cannot be opened
            // for writing, the registry is left unchanged.
            radioButton3dCustomAnistropic2x.IsChecked = true;

            // Update Custom Anistroic in the registry
            byte[] bCustomAnisotropicValue2x = new byte[4] { 2, 0, 0, 0 };

            RegistryKey localKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_3D, true);

            if (localKey != null)
            {
                localKey.SetValue(strthreeDCustomAnisotropic, bCustomAnisotropicValue2x, RegistryValueKind.Binary);
                localKey.Close();
            }

            // Controls are re-synced from the restored codes. The button check re-reads the
            // registry, so Restore Defaults normally ends up disabled.
            this.DisplayCurrentValues();
            this.UpdateRestoreDefaultButton();
        }

        /// <summary>
        /// Handles the Click event of the AppBarButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void AppBarAppButtonClick(object sender, RoutedEventArgs e)
        {
            // Buttons are told apart by comparing their Tag with the localized label. A source
            // that is not an AppBarButton, or an unmatched tag, does nothing.
            MetroIntelGenericUIFramework.UserControls.AppBarButton btn = e.OriginalSource as MetroIntelGenericUIFramework.UserControls.AppBarButton;

            if ((btn != null) && btn.Tag.Equals(Utils.LoadResource("AppBarApply")))
            {
                Apply();
            }
            else if ((btn != null) && btn.Tag.Equals(Utils.LoadResource("ThreeDAppRestoreDefaults")))
            {
                BtnThreedRestoreDefaultClick();
            }
            else if ((btn != null) && btn.Tag.Equals(Utils.LoadResource("Cancel")))
            {
                // Cancel reverts to the snapshot and then disables Apply and Cancel even when
                // nothing was changed.
                this.OnCancel();
                DsiableApplyCancelbutton();
            }
        }

        #region AppBarOptions

        /// <summary>
        /// Enables the Apply Cancel buttons
        /// </summary>
        public void EnableApplyCancelbutton()
        {
            this.appBar.EnableButton(this.applyButton);
            this.appBar.EnableButton(this.cancelButton);
        }

        /// <summary>
        /// Disables the Apply Cancel buttons
        /// </summary>
        private void DsiableApplyCancelbutton()
        {
            this.appBar.DisableButton(this.applyButton);
            this.appBar.DisableButton(this.cancelButton);
        }

        /// <summary>
        /// Event raised when apply button is clicked
        /// I32AnisotropicVal, I32VSyncVal, I32BasicVal
        /// </summary>
        private void Apply()
        {
            // OnApply runs before the dialog. Yes keeps the changes by taking a new snapshot, No
            // reverts through OnCancel, and in both cases Apply and Cancel are disabled
            // afterwards.
            this.OnApply();
            string messageString = Utils.LoadResource("ApplyButtonConfirmationMessage");
            string caption = gfxFunc.appName;
            string revertMessage = Utils.LoadResource("ApplyButtonRevertMessage");
            var result = GfxMessageBoxControl.ShowDialogMe(
                this,
                 System.Windows.WindowStartupLocation.CenterOwner,
                messageString,
                caption,
                GfxMessageBoxImage.Information,
                GfxMessageBoxButton.YesNo,
                new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") },true, 15,
                revertMessage);
            if (GfxMessageBoxResult.Yes == result)
            {
                this.BackupCurrentSettings();
            }
            else
            {
                this.OnCancel();
            }
            DsiableApplyCancelbutton();
        }
        #endregion              

        /// <summary>
        /// Gets or sets a value indicating whether [Initialise].
        /// </summary>
        public static bool BInitialise = false;

        /// <summary>
        /// On Apply 
        /// </summary>
        public void OnApply()
        {
            // Acts only when the preset is Custom (3). It keeps code 3 and flags a set request;
            // other presets pass through unchanged.
            if (3 == this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal)
            {
                this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal = 3;

                this.UpdateThreeDSettings();
            }                
        }

        /// <summary>
        /// Backs up the current settings.
        /// </summary>
        public void BackupCurrentSettings()
        {
            // Re-clones myThreeD so that later Cancel and home-page checks compare against the
            // settings just accepted.
            BckThreeD = (ThreeDSettings)this.WndParent.m_gfxFunc.m_builder.myThreeD.Clone();
            BackupCustomAnisotropicValue();
        }

        /// <summary>
        /// Backups the custom anisotropic value.
        /// </summary>
        private void BackupCustomAnisotropicValue()
        {
            // Same read and 2x fallback as ReadCurrentAnisotropicValue, but it writes into the
            // backup property instead.
            RegistryKey localKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_3D);

            if (localKey != null)
            {
                BackUpCustomAnisotropicValue = (Byte[])localKey.GetValue(strthreeDCustomAnisotropic);
                localKey.Close();
            }

            if (BackUpCustomAnisotropicValue == null)
            {
                BackUpCustomAnisotropicValue = new byte[4] { 2, 0, 0, 0 }; 
            }
        }


        /// <summary>
        /// On Cancel button Click
        /// Revert the changes done to the sliders.
        /// </summary>
        public void OnCancel()
        {
            // Restores only when one of the four codes differs from the snapshot; a difference in
            // the registry level alone does not trigger it.
            if (CompareWithBackup())
            {
                // Assigns a clone of the snapshot, so the snapshot itself stays unchanged for any
                // later Cancel.
                this.WndParent.m_gfxFunc.m_builder.myThreeD = (ThreeDSettings)((ThreeDSettings)this.BckThreeD).Clone();
                this.WndParent.m_gfxFunc.m_builder.myThreeD.IsServiceReq = gfxFunc.SET_REQUEST;
                this.WndParent.m_gfxFunc.m_builder.myThreeD.D3DInstance = this.WndParent.m_gfxFunc.m_builder.myThreeD;
                // Writes the backed-up level to the registry before InitialiseControls re-reads it
                // and takes a fresh snapshot.
                SetBackUpValue();
                InitialiseControls();
            }
        }

        /// <summary>
        /// Sets the back up value.
        /// </summary>
        private void SetBackUpValue()
        {
            // Opened with write access. If the key is missing, the stored level is left unchanged.
            RegistryKey localKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_3D, true);

            if (localKey != null)
            {
                localKey.SetValue(strthreeDCustomAnisotropic, BackUpCustomAnisotropicValue, RegistryValueKind.Binary);
                localKey.Close();
            }
        }

        /// <summary>
        /// Compares the ThreeDSettings with its backup.
        /// </summary>
        /// <returns>bool value</returns>
        public bool CompareWithBackup()
        {
            // Returns false when the main window or the snapshot is null. Otherwise it returns
            // true if any of the anisotropic, vertical sync, preset or AIL codes differ.
            bool compareResult = false;
            ThreeDSettings m_bckThreeDSettings = (ThreeDSettings)BckThreeD;
            if (this.WndParent != null && m_bckThreeDSettings != null)
            {
                if (this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AnisotropicVal != m_bckThreeDSettings.I32AnisotropicVal
                    || this.WndParent.m_gfxFunc.m_builder.myThreeD.I32VSyncVal != m_bckThreeDSettings.I32VSyncVal
                    || this.WndParent.m_gfxFunc.m_builder.myThreeD.I32BasicVal != m_bckThreeDSettings.I32BasicVal
                    || this.WndParent.m_gfxFunc.m_builder.myThreeD.I32AILVal != m_bckThreeDSettings.I32AILVal)
                {
                    compareResult = true;
                }
            }
            return compareResult;
        }

        /// <summary>
        /// Override For Home Click Check Whether User Is Clicking On
        /// Apply Or Cancel.
        /// </summary>
        /// <returns>Returns a boolean value indicating whether
        /// user clicked on apply or cancel.
        /// True if user clicked on apply button else false.
        /// </returns>
        public override bool HomePageClicked()
        {
            // With no changes, this returns true without a dialog. With changes, Yes reverts
            // through OnCancel and returns true, and No returns false.
            bool isApply = true;
            string messageString = Utils.LoadResource("HomePageConfirmation");
            string captionString = gfxFunc.appName;
            GfxMessageBoxResult messageResult = GfxMessageBoxResult.Yes;
            if (this.CompareWithBackup())
            {
                messageResult = GfxMessageBoxControl.ShowDialogMe(
                    this,
                    WindowStartupLocation.CenterOwner,
                    messageString,
                    captionString,
                    GfxMessageBoxImage.Information,
                    GfxMessageBoxButton.YesNo,
                    new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") });
                if (GfxMessageBoxResult.Yes == messageResult)
                {
                    this.OnCancel();
                    isApply = true;
                }
                else
                {
                    isApply = false;
                }

            }
            return isApply;
        }

        /// <summary>
        /// Override For Handling Display Orientation Changed
        /// </summary>
        /// <param name="isLandscape"></param>
        public override void RotationChanged(bool isLandscape)
        {
            // In portrait, column 0 gets zero width so only column 1 shows; in landscape it takes
            // a star share.
            this.contentGrid.ColumnDefinitions[0].Width = isLandscape ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
            if (isLandscape)
            {
                this.contentGrid.ColumnDefinitions[0].MinWidth = MainWindow.myP.MinWidth / 3;
                this.contentGrid.ColumnDefinitions[1].MinWidth = MainWindow.myP.MinWidth / 3 * 1.25;
            }
            else
            {
                this.contentGrid.ColumnDefinitions[0].MinWidth = 0;
                this.contentGrid.ColumnDefinitions[1].MinWidth = MainWindow.myP.MinWidth / 2 * 1.25;                
            }
        }
    }
}
