/*
 * Runs the media colour page as a WPF user control. It covers basic adjustments (brightness,
 * contrast, hue and saturation, behind an application or driver choice), total colour correction
 * sliders for six colours, the video input range, and a live preview of a sample image. The
 * constructor reads the shared CMediaSettings from the main window's builder and clones it as a
 * backup. It then builds each control group only when the device reports the feature supported and
 * its resource captions are non-empty. Each user change edits mediaColorCurrent and pushes a
 * cloned colour block through SetMediaColor, after which the restore-defaults button is
 * recomputed. OnCancel, OnRestore and the profile methods rewrite mediaColorCurrent and then
 * refresh the controls through the Update methods.
 */
namespace GfxUIMetro.Media
{
    using GfxUIMetro.CustomControls;
    using MetroIntelGenericUIFramework.Common;
    using MetroIntelGenericUIFramework.CustomControls;
    using MetroIntelGenericUIFramework.UserControls;
    using MetroIntelGenericUIFramework.ViewModels;
    using System;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    public partial class MediaColor : UserControl
    {
        /// <summary>
        /// Snapshot used by OnCancel and CompareWithBackUp. It is taken in GetMediaColorValues and
        /// again by BackUpColorValues, and UpdateBackupWithCurrentProfileValues replaces its colour
        /// block.
        /// </summary>
        private CMediaSettings mediaColorBackup;

        /// <summary>
        /// Main window, fetched in GetMediaColorValues. Its m_gfxFunc.m_builder holds the shared
        /// settings instance and the profile data that SetMediaColor writes to, and it owns the
        /// restore-default button.
        /// </summary>
        private MainWindow wndParent = null;

        /// <summary>
        /// Working settings that every control reads and every handler edits. After
        /// GetMediaColorValues this is the builder's own mediaSettingsInstance object; after
        /// OnCancel it is a separate clone of the backup.
        /// </summary>
        private CMediaSettings mediaColorCurrent;

        /// <summary>
        /// Tab captions in the order basic, then advanced, holding only those whose resource
        /// strings are non-empty. It stays null when both captions are empty.
        /// </summary>
        private ObservableCollection<string> mediaFeaturesList;

        /// <summary>
        /// Sample captions offered in the preview selector; LoadLivePreviewBitmaps maps each
        /// caption back to an embedded image by comparing strings.
        /// </summary>
        private ObservableCollection<string> previewImageListItems;
        /// <summary>
        /// Renderer used by UpdateMediaBitmap. It is created only in InitPreviewControls, so it
        /// stays null when InitPreviewControls returns early.
        /// </summary>
        private MediaColorPreview mediaColorPreview;    
        /// <summary>
        /// Public static table of 360 by 360 BitmapColor entries. initStde allocates it before a
        /// render with total colour correction on, and freeStde clears it after the render.
        /// </summary>
        public static BitmapColor[,] m_STE_dec;
        /// <summary>
        /// Unmodified sample bitmap. Each render starts from a copy of it, so adjustments never
        /// pile up on top of earlier ones.
        /// </summary>
        private Bitmap InColorbmp;
        /// <summary>
        /// True only while InitializeControls runs InitPreviewControls. It tells
        /// previewImageChanged to load the sample without rendering it.
        /// </summary>
        private bool bInitialize;
        /// <summary>
        /// View model set as DataContext. The visibility setters below write its SCCCollapsed and
        /// SCCOptionsCollapsed values.
        /// </summary>
        private readonly MediaImageEnhancementCustomizationVM mediaCustomizationVM;   

        /// <summary>
        /// Radio captions: index 0 labels radioButtonLimited and index 1 labels radioButtonFull.
        /// </summary>
        private readonly ObservableCollection<string> inputRangeListItems = new ObservableCollection<string>() { Utils.LoadResource("VideoInputRangeLimited"), Utils.LoadResource("VideoInputRangeFull") };
        /// <summary>
        /// Items for the input range source selector. Index 0 is the application choice, stored as
        /// 0u, and index 1 the driver choice, stored as 1u. InputRangeAppDriverSettingsChanged and
        /// UpdateInputRangeControls rely on this order.
        /// </summary>
        private readonly ObservableCollection<string> inputRangeWithAppSettingsItems = new ObservableCollection<string>() { Utils.LoadResource("MediaApplicationSettings"), Utils.LoadResource("MediaDriverSettings") };

        /// <summary>
        /// Result of the last UpdateRestoreControl run, read by IsSetToDefaults. It is false until
        /// that method first runs.
        /// </summary>
        private bool IsColorSetToDefaults
        {
            get;
            set;
        }

        /// <summary>
        /// Binds the view model, loads the settings, builds the tab strip from whichever captions
        /// exist, then initializes every group. GetMediaColorValues must come before
        /// InitializeControls, because every Init method reads mediaColorCurrent.
        /// </summary>
        public MediaColor(MediaImageEnhancementCustomizationVM mediaImageEnhancementCustomizationVM)
        {
            InitializeComponent();
            this.mediaCustomizationVM = mediaImageEnhancementCustomizationVM;
			this.DataContext = this.mediaCustomizationVM;
            GetMediaColorValues();

            // Three cases choose the tab list. For example, a non-empty ColorBasic with an empty
            // ColorAdvanced gives a one-entry list, and the strip gets a single tab that starts
            // selected. MediaColorTabChanged is the callback in every case.
            if ((!Utils.LoadResource("ColorBasic").Equals("")) &&
                (!Utils.LoadResource("ColorAdvanced").Equals("")))
            {
                mediaFeaturesList = new ObservableCollection<string>() { Utils.LoadResource("ColorBasic"), Utils.LoadResource("ColorAdvanced")};
                MediaColorTabControl.Init(mediaFeaturesList.Count, mediaFeaturesList, mediaFeaturesList[0], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(MediaColorTabChanged));
            }
            else if(!Utils.LoadResource("ColorBasic").Equals(""))
            {
                mediaFeaturesList = new ObservableCollection<string>() { Utils.LoadResource("ColorBasic") };
                MediaColorTabControl.Init(mediaFeaturesList.Count, mediaFeaturesList, mediaFeaturesList[0], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(MediaColorTabChanged));
            }
            else if (!Utils.LoadResource("ColorAdvanced").Equals(""))
            {
                mediaFeaturesList = new ObservableCollection<string>() { Utils.LoadResource("ColorAdvanced") };
                MediaColorTabControl.Init(mediaFeaturesList.Count, mediaFeaturesList, mediaFeaturesList[0], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(MediaColorTabChanged));
            }
            else
            {
                // With neither caption available nothing colour-related is shown: the basic grid,
                // the advanced grid (which also hides the strip), the preview and the profile
                // selector are all collapsed.
                gridColorBasic.Visibility = Visibility.Collapsed;
                GridColorAdvancedVisibility = Visibility.Collapsed;
                gridColorPreview.Visibility = Visibility.Collapsed;
                stkSelectProfile.Visibility = Visibility.Collapsed;
            }
            // Runs in every case, including when everything above was collapsed. Unsupported or
            // caption-less features are hidden again inside it.
            InitializeControls();
        }

        /// <summary>
        /// Loaded handler. It lays out the page for the current orientation and returns the strip
        /// to the first tab when both tabs exist. It then makes the first preview render, which
        /// InitializeControls skipped while bInitialize was set.
        /// </summary>
        private void MediaColorPageLoaded(object sender, RoutedEventArgs e)
        {
            if (MainWindow.IsLandscape)
            {
                LandscapeUI();
            }
            else
            {
                PortraitUI();
            }

            if ((!Utils.LoadResource("ColorBasic").Equals("")) &&
               (!Utils.LoadResource("ColorAdvanced").Equals("")))
            {
                MediaColorTabControl.Select(mediaFeaturesList[0]);
            }

            // Renders the chosen sample with the current colour values; any failure is swallowed
            // inside UpdateMediaBitmap.
            UpdateMediaBitmap();
        }

        /// <summary>
        /// Landscape layout: column 0 gets a star width, row 0 gets zero height, and the profile
        /// selector moves into LandscapeColumnOne at column 1, row 0.
        /// </summary>
        public void LandscapeUI()
        {
            this.mediaColorGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            this.mediaColorGrid.RowDefinitions[0].Height = new GridLength(0);

            // Move profile name control to right column
            if (this.portraitColumnOne.Children.Contains(this.stkSelectProfile))
            {
                // A WPF element can have only one parent panel, so the selector is taken out of
                // the portrait panel before being added here. Adding it while it is still attached
                // elsewhere would throw.
                this.portraitColumnOne.Children.Remove(this.stkSelectProfile);
            }

            // The Contains checks make the method repeatable, so orientation changes never add the
            // selector twice.
            if (!this.LandscapeColumnOne.Children.Contains(this.stkSelectProfile))
            {
                this.LandscapeColumnOne.Children.Add(this.stkSelectProfile);
                Grid.SetColumn(this.stkSelectProfile, 1);
                Grid.SetRow(this.stkSelectProfile, 0);
            }
        }

        /// <summary>
        /// Portrait layout, the mirror of LandscapeUI: column 0 shrinks to zero width, row 0 takes
        /// a quarter star, and the profile selector moves to portraitColumnOne at column 0, row 1.
        /// </summary>
        public void PortraitUI()
        {
            this.mediaColorGrid.ColumnDefinitions[0].Width = new GridLength(0);
            this.mediaColorGrid.RowDefinitions[0].Height = new GridLength(0.25, GridUnitType.Star);

            if (this.LandscapeColumnOne.Children.Contains(this.stkSelectProfile))
            {
                this.LandscapeColumnOne.Children.Remove(this.stkSelectProfile);
            }

            if (!this.portraitColumnOne.Children.Contains(this.stkSelectProfile))
            {
                this.portraitColumnOne.Children.Add(this.stkSelectProfile);
                Grid.SetColumn(this.stkSelectProfile, 0);
                Grid.SetRow(this.stkSelectProfile, 1);
            }
        }

        /// <summary>
        /// Points mediaColorCurrent at the builder's shared instance, marks that instance for a get
        /// request on all media services, then snapshots it. The backup is cloned after the request
        /// fields are set, so it carries them as well.
        /// </summary>
        private void GetMediaColorValues()
        {
            this.wndParent = (MainWindow)Application.Current.MainWindow;

            this.mediaColorCurrent = new CMediaSettings();
            // This assigns a reference, so mediaColorCurrent and the builder now share one object
            // and edits through either are seen by both. The object built on the line above is
            // dropped.
            this.mediaColorCurrent = this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance;

            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.IsServiceReq = gfxFunc.GET_REQUEST;
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.curService = CMediaSettings.Service.AllMedia;
            // MediaInstance is assigned last, after the request type and service are set;
            // SetMediaColor follows the same order.
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.MediaInstance = this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance;
            // The clone is a separate snapshot, so later edits to mediaColorCurrent do not reach
            // the backup until BackUpColorValues runs.
            mediaColorBackup = (CMediaSettings)mediaColorCurrent.Clone();
        }

        /// <summary>
        /// When this flag is on, the basic selector shows the driver choice and the four basic
        /// sliders are shown.
        /// </summary>
        private bool IsProcampEnabled()
        {
            return this.mediaColorCurrent.cColor.cbVideoColor.bEnabled;
        }

        /// <summary>
        /// Refreshes the basic section from mediaColorCurrent after a restore, cancel or profile
        /// load. It casts each slider's DataContext to GfxSliderControlViewModel, so
        /// InitProcampControls must have run first.
        /// </summary>
        private void UpdateProcampControls()
        {
            // This is the same gate as in InitProcampControls. With no standard colour correction
            // caption, or with neither choice caption, the whole basic section is hidden and
            // nothing else runs.
            if (Utils.LoadResource("MediaStandardColorCorrection").Equals("") ||
               (Utils.LoadResource("MediaDriverSettings").Equals("") &&
               Utils.LoadResource("MediaApplicationSettings").Equals("")))
            {
                SCCControlVisibility = Visibility.Collapsed;
                return;
            }

            // Slider values are written only when the driver caption exists, because only then did
            // InitSliderControls create their view models.
            if (!Utils.LoadResource("MediaDriverSettings").Equals(""))
            {
                ((GfxSliderControlViewModel)sliderBrightness.DataContext).Value = mediaColorCurrent.cColor.sdBrightness.fValue;
                ((GfxSliderControlViewModel)sliderContrast.DataContext).Value = mediaColorCurrent.cColor.sdContrast.fValue;
                ((GfxSliderControlViewModel)sliderHue.DataContext).Value = mediaColorCurrent.cColor.sdHue.fValue;
                ((GfxSliderControlViewModel)sliderSaturation.DataContext).Value = mediaColorCurrent.cColor.sdSaturation.fValue;
            }
            else
            {
                sliderBrightness.Visibility = Visibility.Collapsed;
                sliderContrast.Visibility = Visibility.Collapsed;
                sliderHue.Visibility = Visibility.Collapsed;
                sliderSaturation.Visibility = Visibility.Collapsed;
            }

            // Rebuilt on each call; the selector matches entries by string. Index 0 is the
            // application choice and index 1 the driver choice.
            ObservableCollection<string> basicPreferenceItems = new ObservableCollection<string>() { Utils.LoadResource("MediaApplicationSettings"), Utils.LoadResource("MediaDriverSettings") };
            // The application item is picked when procamp is off and its caption exists, or when
            // there is no driver caption at all. For example, bEnabled false with both captions
            // present selects index 0, while bEnabled true with both present falls through to the
            // driver branch.
            if (((IsProcampEnabled() == false) && (!Utils.LoadResource("MediaApplicationSettings").Equals(""))) ||
                (Utils.LoadResource("MediaDriverSettings").Equals("")))
            {
                this.basicPreferences.Select(basicPreferenceItems[0]);
            }
            else if(!Utils.LoadResource("MediaDriverSettings").Equals(""))
            {
                this.basicPreferences.Select(basicPreferenceItems[1]);
            }
            // Shows or hides the slider group to match the enable flag, using the same rule as
            // BasicPreferenceChanged.
            EnableProcampControls(IsProcampEnabled());
        }

        /// <summary>
        /// Write-only setter for the visibility of the basic section. Collapsing it also sets the
        /// view model's SCCOptionsCollapsed to -4 and SCCCollapsed to -2; making it visible leaves
        /// both values untouched.
        /// </summary>
        private Visibility SCCControlVisibility
        {
            set
            {
                sccControl.Visibility = value;
                if (Visibility.Collapsed == value)
                {
                    this.mediaCustomizationVM.SCCOptionsCollapsed = -4;
                    this.mediaCustomizationVM.SCCCollapsed = -2;
                }
            }
        }

        /// <summary>
        /// Gives each of the four basic sliders a view model holding its caption, range, current
        /// value, change callback and step, all taken from the matching slider data. A slider whose
        /// caption is empty is collapsed and gets no view model.
        /// </summary>
        private void InitSliderControls()
        {
            if (!Utils.LoadResource("MediaBrightness").Equals(""))
            {
                sliderBrightness.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaBrightness"),
                                                                            mediaColorCurrent.cColor.sdBrightness.fMin,
                                                                            mediaColorCurrent.cColor.sdBrightness.fMax,
                                                                            mediaColorCurrent.cColor.sdBrightness.fValue,
                                                                            new GfxUtils.ValueChangedDelegate(BrightnessChanged),
                                                                            mediaColorCurrent.cColor.sdBrightness.fStep);
            }
            else
            {
                sliderBrightness.Visibility = Visibility.Collapsed;
            }

            if (!Utils.LoadResource("MediaContrast").Equals(""))
            {
                sliderContrast.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaContrast"),
                                                                          mediaColorCurrent.cColor.sdContrast.fMin,
                                                                          mediaColorCurrent.cColor.sdContrast.fMax,
                                                                          mediaColorCurrent.cColor.sdContrast.fValue,
                                                                         new GfxUtils.ValueChangedDelegate(ContrastChanged),
                                                                         mediaColorCurrent.cColor.sdContrast.fStep);
            }
            else
            {
                sliderContrast.Visibility = Visibility.Collapsed;
            }

            if (!Utils.LoadResource("MediaHue").Equals(""))
            {
                sliderHue.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaHue"),
                                                                     mediaColorCurrent.cColor.sdHue.fMin,
                                                                     mediaColorCurrent.cColor.sdHue.fMax,
                                                                     mediaColorCurrent.cColor.sdHue.fValue,
                                                                     new GfxUtils.ValueChangedDelegate(HueChanged),
                                                                     mediaColorCurrent.cColor.sdHue.fStep);
            }
            else
            {
                sliderHue.Visibility = Visibility.Collapsed;
            }

            if (!Utils.LoadResource("MediaSaturation").Equals(""))
            {
                sliderSaturation.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaSaturation"),
                                                                            mediaColorCurrent.cColor.sdSaturation.fMin,
                                                                            mediaColorCurrent.cColor.sdSaturation.fMax,
                                                                            mediaColorCurrent.cColor.sdSaturation.fValue,
                                                                         new GfxUtils.ValueChangedDelegate(SaturationChanged),
                                                                         mediaColorCurrent.cColor.sdSaturation.fStep);
            }
            else
            {
                sliderSaturation.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Builds the basic section once. It creates the sliders when the driver caption exists,
        /// then sets up the application/driver selector with its initial item and
        /// BasicPreferenceChanged as the callback.
        /// </summary>
        private void InitProcampControls()
        {
            if (Utils.LoadResource("MediaStandardColorCorrection").Equals("") ||
               (Utils.LoadResource("MediaDriverSettings").Equals("") &&
               Utils.LoadResource("MediaApplicationSettings").Equals("")))
            {
                SCCControlVisibility = Visibility.Collapsed;
                return;
            }

            if (!Utils.LoadResource("MediaDriverSettings").Equals(""))
            {
                InitSliderControls();
            }
           
            ObservableCollection<string> basicPreferenceItems = new ObservableCollection<string>() { Utils.LoadResource("MediaApplicationSettings"), Utils.LoadResource("MediaDriverSettings") };
            // Uses the same choice rule as UpdateProcampControls, but here Init also supplies the
            // title, the items and the callback.
            if (((IsProcampEnabled() == false) && (!Utils.LoadResource("MediaApplicationSettings").Equals(""))) ||
                (Utils.LoadResource("MediaDriverSettings").Equals("")))
            {
                basicPreferences.Init(Utils.LoadResource("MediaStandardColorCorrection"),
                                      basicPreferenceItems,
                                      basicPreferenceItems[0],
                                      new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(BasicPreferenceChanged));
            }
            else if (!Utils.LoadResource("MediaDriverSettings").Equals(""))
            {
                basicPreferences.Init(Utils.LoadResource("MediaStandardColorCorrection"),
                                       basicPreferenceItems,
                                       basicPreferenceItems[1],
                                       new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(BasicPreferenceChanged));
            }

            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(basicPreferences, Utils.LoadResource("TT_Video_ColorEnhance_OverrideApp_ComboBox"));
        }

        /// <summary>
        /// Shows the slider group only when procamp is enabled and the driver caption exists.
        /// Otherwise the group is collapsed, which also sets SCCOptionsCollapsed to -4.
        /// </summary>
        private void EnableProcampControls(bool bEnable)
        {
            if ((bEnable == true) && (!Utils.LoadResource("MediaDriverSettings").Equals("")))
            {
                this.GrpBoxColorBasicVisibility = Visibility.Visible;
            }
            else
            {
                this.GrpBoxColorBasicVisibility = Visibility.Collapsed;
            }
        }

        private bool IsTCCEnabled()
        {
            return this.mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled;
        }

        /// <summary>
        /// Refreshes the six colour sliders and the on/off selector from mediaColorCurrent. Like
        /// UpdateProcampControls it casts each DataContext, so InitTccControls must have run first.
        /// </summary>
        private void UpdateTccControls()
        {
            // A missing section caption, or a missing on or off caption, hides the advanced grid.
            // That also hides the tab strip and moves it to the basic tab.
            if (Utils.LoadResource("MediaColorTCC").Equals("") ||
               (Utils.LoadResource("TCCOn").Equals("")) ||
               (Utils.LoadResource("TCCOff").Equals("")))
            {
                GridColorAdvancedVisibility = Visibility.Collapsed;
                return;
            }

            ((GfxSliderControlViewModel)sliderRed.DataContext).Value = mediaColorCurrent.cColor.sdRed.fValue;
            ((GfxSliderControlViewModel)sliderGreen.DataContext).Value = mediaColorCurrent.cColor.sdGreen.fValue;
            ((GfxSliderControlViewModel)sliderBlue.DataContext).Value = mediaColorCurrent.cColor.sdBlue.fValue;
            ((GfxSliderControlViewModel)sliderCyan.DataContext).Value = mediaColorCurrent.cColor.sdCyan.fValue;
            ((GfxSliderControlViewModel)sliderMagenta.DataContext).Value = mediaColorCurrent.cColor.sdMagenta.fValue;
            ((GfxSliderControlViewModel)sliderYellow.DataContext).Value = mediaColorCurrent.cColor.sdYellow.fValue;

            // Index 0 is on and index 1 is off, so a disabled flag maps to index 1 and an enabled
            // flag to index 0.
            ObservableCollection<string> advancedPreferenceItems = new ObservableCollection<string>() { Utils.LoadResource("TCCOn"), Utils.LoadResource("TCCOff") };
            if (IsTCCEnabled() == false)
            {
                this.advancedPreferences.Select(advancedPreferenceItems[1]);
            }
            else
            {
                this.advancedPreferences.Select(advancedPreferenceItems[0]);
            }
            EnableTCCControls(IsTCCEnabled());
        }

        /// <summary>
        /// Builds the advanced section: six sliders, each collapsed when its caption is empty, then
        /// the on/off selector showing the current state, its tooltip, and the slider group
        /// visibility.
        /// </summary>
        private void InitTccControls()
        {
            if (Utils.LoadResource("MediaColorTCC").Equals("") ||
               (Utils.LoadResource("TCCOn").Equals("")) ||
               (Utils.LoadResource("TCCOff").Equals("")))
            {
                GridColorAdvancedVisibility = Visibility.Collapsed;
                return;
            }

            if (!Utils.LoadResource("MediaColorTCCRed").Equals(""))
            {
                // Unlike the basic sliders, the step here is a fixed 1 rather than the slider
                // data's fStep. The same holds for the other five colours.
                sliderRed.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaColorTCCRed"),
                                                                     mediaColorCurrent.cColor.sdRed.fMin,
                                                                     mediaColorCurrent.cColor.sdRed.fMax,
                                                                     mediaColorCurrent.cColor.sdRed.fValue,
                                                                     new GfxUtils.ValueChangedDelegate(RedChanged),
                                                                     1);
            }
            else
            {
                sliderRed.Visibility = Visibility.Collapsed;
            }

            if (!Utils.LoadResource("MediaColorTCCGreen").Equals(""))
            {
                sliderGreen.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaColorTCCGreen"),
                                                                       mediaColorCurrent.cColor.sdGreen.fMin,
                                                                       mediaColorCurrent.cColor.sdGreen.fMax,
                                                                       mediaColorCurrent.cColor.sdGreen.fValue,
                                                                       new GfxUtils.ValueChangedDelegate(GreenChanged),
                                                                       1);
            }
            else
            {
                sliderGreen.Visibility = Visibility.Collapsed;
            }

            if (!Utils.LoadResource("MediaColorTCCBlue").Equals(""))
            {
                sliderBlue.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaColorTCCBlue"),
                                                                     mediaColorCurrent.cColor.sdBlue.fMin,
                                                                     mediaColorCurrent.cColor.sdBlue.fMax,
                                                                     mediaColorCurrent.cColor.sdBlue.fValue,
                                                                     new GfxUtils.ValueChangedDelegate(BlueChanged),
                                                                     1);
            }
            else
            {
                sliderBlue.Visibility = Visibility.Collapsed;
            }

            if (!Utils.LoadResource("MediaColorTCCCyan").Equals(""))
            {
                sliderCyan.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaColorTCCCyan"),
                                                                      mediaColorCurrent.cColor.sdCyan.fMin,
                                                                      mediaColorCurrent.cColor.sdCyan.fMax,
                                                                      mediaColorCurrent.cColor.sdCyan.fValue,
                                                                      new GfxUtils.ValueChangedDelegate(CyanChanged),
                                                                      1);
            }
            else
            {
                sliderCyan.Visibility = Visibility.Collapsed;
            }

            if (!Utils.LoadResource("MediaColorTCCMagenta").Equals(""))
            {
                sliderMagenta.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaColorTCCMagenta"),
                                                                          mediaColorCurrent.cColor.sdMagenta.fMin,
                                                                          mediaColorCurrent.cColor.sdMagenta.fMax,
                                                                          mediaColorCurrent.cColor.sdMagenta.fValue,
                                                                          new GfxUtils.ValueChangedDelegate(MagentaChanged),
                                                                          1);
            }
            else
            {
                sliderMagenta.Visibility = Visibility.Collapsed;
            }

            if (!Utils.LoadResource("MediaColorTCCYellow").Equals(""))
            {
                sliderYellow.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaColorTCCYellow"),
                                                                        mediaColorCurrent.cColor.sdYellow.fMin,
                                                                        mediaColorCurrent.cColor.sdYellow.fMax,
                                                                        mediaColorCurrent.cColor.sdYellow.fValue,
                                                                          new GfxUtils.ValueChangedDelegate(YellowChanged),
                                                                          1);
            }
            else
            {
                sliderYellow.Visibility = Visibility.Collapsed;
            }

            ObservableCollection<string> advancedPreferenceItems = new ObservableCollection<string>() { Utils.LoadResource("TCCOn"), Utils.LoadResource("TCCOff") };
            if (IsTCCEnabled() == false)
            {
                // The count argument 2 matches the two on/off entries. A disabled flag starts on
                // index 1 and an enabled flag on index 0.
                advancedPreferences.Init(Utils.LoadResource("MediaColorTCC"), advancedPreferenceItems, 2, advancedPreferenceItems[1], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(AdvancedPreferenceChanged));
            }
            else
            {
                advancedPreferences.Init(Utils.LoadResource("MediaColorTCC"), advancedPreferenceItems, 2, advancedPreferenceItems[0], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(AdvancedPreferenceChanged));
            }

            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(advancedPreferences, Utils.LoadResource("TT_Video_ColorEnhance_TotalColor_CheckBox"));

            // The slider group starts shown or hidden according to the current flag.
            EnableTCCControls(IsTCCEnabled());
        }

        /// <summary>
        /// Initializes the groups in order: basic, advanced, input range, preview. Unsupported
        /// features are only hidden, never initialized, which is why UpdateUIControls also checks
        /// support before refreshing.
        /// </summary>
        private void InitializeControls()
        {
            if (IsProcampSupported() == false)
            {
                GrpBoxColorBasicVisibility = Visibility.Collapsed;
            }
            else
            {
                InitProcampControls();
            }

            if (IsTCCSupported() == false)
            {
                GridColorAdvancedVisibility = Visibility.Collapsed;
            }
            else
            {
                InitTccControls();
            }

            InitInputRangeControls();

            // bInitialize brackets only the preview setup. A selection callback fired there loads
            // the sample without rendering it, and the first render happens in
            // MediaColorPageLoaded.
            bInitialize = true;

            InitPreviewControls();

            bInitialize = false;
        }

        /// <summary>
        /// Refreshes the input range section. The stored source value, cast to
        /// Utils.INPUT_RANGE_APP_DRIVER_SETTINGS, picks the selector item. The driver choice also
        /// shows the range radios and syncs them to uiInputYUVRange.
        /// </summary>
        private void UpdateInputRangeControls()
        {
            Utils.INPUT_RANGE_APP_DRIVER_SETTINGS inputRangeAppDriverSettings = (Utils.INPUT_RANGE_APP_DRIVER_SETTINGS)mediaColorCurrent.cColor.uiInputRangeAppDriverSettings;
            if (inputRangeAppDriverSettings == Utils.INPUT_RANGE_APP_DRIVER_SETTINGS.DriverSettings)
            {
                inputRangeWithAppSettings.Select(inputRangeWithAppSettingsItems[1]);
                GridInputRangeDrvSettingOptionsVisibility = Visibility.Visible;
                UpdateInputRangeDriverSettingsUIControls();
            }
            else
            {
                inputRangeWithAppSettings.Select(inputRangeWithAppSettingsItems[0]);
                GridInputRangeDrvSettingOptionsVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Builds the input range section. The radio captions are set first. The selector then
        /// starts on the driver item when the stored value is 1u, and on the application item for
        /// any other value, including values beyond 0 and 1.
        /// </summary>
        private void InitInputRangeControls()
        {
            radioButtonLimited.Content = inputRangeListItems[0];
            radioButtonFull.Content = inputRangeListItems[1];

            string inputRange = Utils.LoadResource("VideoInputRange");
            if (1u == mediaColorCurrent.cColor.uiInputRangeAppDriverSettings)
            {
                inputRangeWithAppSettings.Init(inputRange,
                        inputRangeWithAppSettingsItems,
                        inputRangeWithAppSettingsItems[1],
                        new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(InputRangeAppDriverSettingsChanged));
                // Radios are synced only on the driver path; on the application path their checked
                // state is left as the markup set it.
                UpdateInputRangeDriverSettingsUIControls();
            }
            else
            {
                inputRangeWithAppSettings.Init(inputRange,
                        inputRangeWithAppSettingsItems,
                        inputRangeWithAppSettingsItems[0],
                        new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(InputRangeAppDriverSettingsChanged));
            }

            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTipWithDuration(inputRangeWithAppSettings, Utils.LoadResource("TT_VideoInputRange"), ToolTipManager.ToolTipDuration.TwentySeconds);

            // An empty VideoInputRange caption hides both grids after setup, and
            // GridInputRangeDrvSettingOptionsVisibility then refuses to show the options grid
            // again.
            if (inputRange.Equals(""))
            {
                gridInputRangeWithAppSettings.Visibility = Visibility.Collapsed;
                gridInputRangeDrvSettingOptions.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Maps the stored range to the radios: 2u checks Full, and any other value, including 0u
        /// and 1u, checks Limited.
        /// </summary>
        private void UpdateInputRangeDriverSettingsUIControls()
        {
            if (2u == mediaColorCurrent.cColor.uiInputYUVRange)
            {
                RadioButtonFullChecked = true;
            }
            else
            {
                RadioButtonLimitedChecked = true;
            }
        }

        /// <summary>
        /// Each setter writes both radios, so exactly one of them ends up checked; the Limited
        /// setter does the same in reverse.
        /// </summary>
        private bool RadioButtonFullChecked
        {
            set
            {
                radioButtonFull.IsChecked = value;
                radioButtonLimited.IsChecked = !value;
            }
        }

        private bool RadioButtonLimitedChecked
        {
            set
            {
                radioButtonLimited.IsChecked = value;
                radioButtonFull.IsChecked = !value;
            }
        }

        /// <summary>
        /// Callback of the input range source selector. It stores 0u for the application item or 1u
        /// for the driver item, sends only when the stored value changed, and shows the range
        /// radios only for the driver item. An item matching neither stores and sends nothing, but
        /// the restore button is still refreshed.
        /// </summary>
        private void InputRangeAppDriverSettingsChanged(string selectedItem)
        {
            bool bSendGfxVerbDll = false;
            if (selectedItem.Equals(inputRangeWithAppSettingsItems[0]))
            {
                if (0u != mediaColorCurrent.cColor.uiInputRangeAppDriverSettings)
                {
                    mediaColorCurrent.cColor.uiInputRangeAppDriverSettings = 0u;
                    bSendGfxVerbDll = true;
                }

                GridInputRangeDrvSettingOptionsVisibility = Visibility.Collapsed;
            }
            else if (selectedItem.Equals(inputRangeWithAppSettingsItems[1]))
            {
                if (1u != mediaColorCurrent.cColor.uiInputRangeAppDriverSettings)
                {
                    mediaColorCurrent.cColor.uiInputRangeAppDriverSettings = 1u;
                    bSendGfxVerbDll = true;
                }

                GridInputRangeDrvSettingOptionsVisibility = Visibility.Visible;
                UpdateInputRangeDriverSettingsUIControls();
            }

            // Skipping the send when nothing changed avoids flagging the profile data as changed,
            // since SetMediaColor sets bIsValueChanged.
            if (bSendGfxVerbDll == true)
            {
                SetMediaColor();
            }

            UpdateRestoreControl();
        }

        /// <summary>
        /// Limited is stored as 1u and Full as 2u, matching
        /// UpdateInputRangeDriverSettingsUIControls. Clicking the choice that is already stored
        /// sends nothing.
        /// </summary>
        private void RadioButtonLimitedClick(Object sender, RoutedEventArgs e)
        {
            if (1u != mediaColorCurrent.cColor.uiInputYUVRange)
            {
                mediaColorCurrent.cColor.uiInputYUVRange = 1u;
                SetMediaColor();
            }

            UpdateRestoreControl();
        }

        private void RadioButtonFullClick(Object sender, RoutedEventArgs e)
        {
            if (2u != mediaColorCurrent.cColor.uiInputYUVRange)
            {
                mediaColorCurrent.cColor.uiInputYUVRange = 2u;
                SetMediaColor();
            }

            UpdateRestoreControl();
        }

        /// <summary>
        /// Write-only setter that is ignored when the VideoInputRange caption is empty, so the
        /// options grid stays collapsed in that case.
        /// </summary>
        private Visibility GridInputRangeDrvSettingOptionsVisibility
        {
            set
            {
                if (!Utils.LoadResource("VideoInputRange").Equals(""))
                {
                    gridInputRangeDrvSettingOptions.Visibility = value;
                }
            }
        }

        /// <summary>
        /// Sets up the preview, which needs the preview caption and at least one sample caption. It
        /// sizes the renderer and MediaUtils to 360 by 360, then fills the selector with the
        /// available samples.
        /// </summary>
        private void InitPreviewControls()
        {
            if (Utils.LoadResource("MediaImagePreview").Equals("") ||
               (Utils.LoadResource("MediaSample1").Equals("") &&
               Utils.LoadResource("MediaSample2").Equals("")))
            {
                gridColorPreview.Visibility = Visibility.Collapsed;
                return;
            }

            mediaColorPreview = new MediaColorPreview();
            mediaColorPreview.video_height = 360;
            mediaColorPreview.video_width = 360;
            // The 360 by 360 size matches the embedded 360x360 sample images loaded in
            // LoadLivePreviewBitmaps and the table size in initStde.
            MediaUtils.SetWidthAndHeight(360, 360);

            // Three cases, as for the tab strip: both samples give a two-entry list with count 2,
            // and a single sample gives a one-entry list with count 1.
            if ((!Utils.LoadResource("MediaSample1").Equals("")) &&
                (!Utils.LoadResource("MediaSample2").Equals("")))
            {
                previewImageListItems = new ObservableCollection<string>() { Utils.LoadResource("MediaSample1"), Utils.LoadResource("MediaSample2")};
                previewColorControl.Init(null, previewImageListItems, 2, previewImageListItems[0], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(previewImageChanged));
            }
            else if (!Utils.LoadResource("MediaSample1").Equals(""))
            {
                previewImageListItems = new ObservableCollection<string>() { Utils.LoadResource("MediaSample1") };
                previewColorControl.Init(null, previewImageListItems, 1, previewImageListItems[0], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(previewImageChanged));
            }
            else if (!Utils.LoadResource("MediaSample2").Equals(""))
            {
                previewImageListItems = new ObservableCollection<string>() { Utils.LoadResource("MediaSample2") };
                previewColorControl.Init(null, previewImageListItems, 1, previewImageListItems[0], new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(previewImageChanged));
            }
            else
            {
                stkMediaImage.Visibility = Visibility.Collapsed;
            }

            // The title and its tooltip are set only while the image area is visible.
            if (stkMediaImage.Visibility == Visibility.Visible)
            {
                previewTitleColor.DataContext = new IntelLabelControlViewModel(Utils.LoadResource("MediaImagePreview"));
                ToolTipManager.SetToolTip(previewTitleColor, Utils.LoadResource("TT_Video_Global_Display_Window_IGX"));
            }
        }

        /// <summary>
        /// The sample is re-encoded as BMP into memory so System.Drawing.Bitmap can read it. Bitmap
        /// cannot open a pack URI directly. The result is kept in InColorbmp as the untouched
        /// source for every later render; the bitmap it replaces, with its stream, is released.
        /// </summary>
        private void LoadLivePreviewBitmaps(string selection)
        {
            // The stream is not disposed here, because System.Drawing.Bitmap keeps reading its
            // source stream for its whole lifetime.
            MemoryStream stream = new MemoryStream();

            //Code added to read image from assemblky and not from PNG or bmp
            var bitmapEncoder = new BmpBitmapEncoder();
            // The selection is matched against the sample captions. A selection matching neither
            // adds no frame, and an encoder with no frames cannot be saved.
            if (selection.Equals(Utils.LoadResource("MediaSample1")))
            {
                bitmapEncoder.Frames.Add(BitmapFrame.Create(new Uri("pack://application:,,/Images/360x360_balloons.bmp"), BitmapCreateOptions.None, BitmapCacheOption.None));
            }
            else if (selection.Equals(Utils.LoadResource("MediaSample2")))
            {
                bitmapEncoder.Frames.Add(BitmapFrame.Create(new Uri("pack://application:,,/Images/360x360_girl.bmp"), BitmapCreateOptions.None, BitmapCacheOption.None));
            }
            
            bitmapEncoder.Save(stream);
            // Disposes the previous source before replacing it. The null-conditional call covers
            // the first load, when there is none.
            InColorbmp?.Dispose();
            InColorbmp = new System.Drawing.Bitmap(stream);
            // Shows the unmodified sample at once; UpdateMediaBitmap later replaces it with the
            // adjusted render.
            imgColorPreview.Source = MediaUtils.GetWPFBitmapImageSource(InColorbmp);
        }

        /// <summary>
        /// Selector callback. It always reloads the source bitmap, and renders it unless
        /// InitializeControls is still running.
        /// </summary>
        private void previewImageChanged(string selection)
        {
            LoadLivePreviewBitmaps(selection);
            if (!bInitialize)
            {
                UpdateMediaBitmap();
            }
        }

        /// <summary>
        /// Device support flags read from the working settings. InitializeControls and
        /// UpdateUIControls use them to decide whether a section is built and refreshed at all.
        /// </summary>
        private bool IsProcampSupported()
        {
            return this.mediaColorCurrent.cColor.cbVideoColor.bSupported;
        }

        private bool IsTCCSupported()
        {
            return this.mediaColorCurrent.cColor.cbTotalColorCorrection.bSupported;
        }

        /// <summary>
        /// The advanced slider group follows the on/off flag. Unlike GrpBoxColorBasicVisibility,
        /// this touches no view model value.
        /// </summary>
        private void EnableTCCControls(bool bEnable)
        {
            if (bEnable == true)
            {
                grpBoxColorAdvanced.Visibility = Visibility.Visible;
            }
            else
            {
                grpBoxColorAdvanced.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Finishes a tab switch. On basic it hides the on/off selector and shows the basic grid;
        /// on advanced it does the reverse. Any other caption changes nothing.
        /// </summary>
        private void UpdateColorOptions(string selectedItem)
        {
            if (selectedItem.Equals(Utils.LoadResource("ColorBasic")))
            {
                advancedPreferences.Visibility = Visibility.Collapsed;
                gridColorBasic.Visibility = Visibility.Visible;
            }
            else if (selectedItem.Equals(Utils.LoadResource("ColorAdvanced")))
            {
                gridColorBasic.Visibility = Visibility.Collapsed;
                advancedPreferences.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Write-only setter for the basic selector's visibility. It sets SCCCollapsed to -2 when
        /// collapsed and to 0 otherwise.
        /// </summary>
        private Visibility BasicPreferencesVisibility
        {
            set
            {
                basicPreferences.Visibility = value;
                if (Visibility.Collapsed == value)
                {
                    this.mediaCustomizationVM.SCCCollapsed = -2;
                }
                else
                {
                    this.mediaCustomizationVM.SCCCollapsed = 0;
                }
            }
        }

        /// <summary>
        /// Pushes the working colour block to the builder. It flags the profile data as changed,
        /// marks a set request for the colour service, and stores a clone of cColor so later edits
        /// do not alter what was sent. MediaInstance is assigned last. Every change path calls this
        /// after editing mediaColorCurrent.
        /// </summary>
        private void SetMediaColor()
        {
            this.wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.bIsValueChanged = true;
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.IsServiceReq = gfxFunc.SET_REQUEST;
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.curService = CMediaSettings.Service.Color;
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.cColor = (ServiceLibrary.SrvMediaData.videoColor)this.mediaColorCurrent.cColor.Clone();
            this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.MediaInstance = this.wndParent.m_gfxFunc.m_builder.mediaSettingsInstance;
        }

        /// <summary>
        /// Callback of the tab strip. It hides the other tab's grid, shows this tab's section only
        /// if its captions exist, and finally calls UpdateColorOptions. For example, choosing
        /// advanced while TCCOff is empty hides the basic grid and leaves the advanced grid as it
        /// was.
        /// </summary>
        private void MediaColorTabChanged(string selectedItem)
        {
            if (selectedItem.Equals(Utils.LoadResource("ColorBasic")))
            {
                this.gridColorAdvanced.Visibility = Visibility.Collapsed;
                if ((!Utils.LoadResource("MediaStandardColorCorrection").Equals("")) &&
                    ((!Utils.LoadResource("MediaDriverSettings").Equals("")) ||
                     (!Utils.LoadResource("MediaApplicationSettings").Equals(""))))
                {
                    // Making the section visible resets neither view model value here.
                    // MakeBasicColorControlsVisible then sets SCCOptionsCollapsed through
                    // GrpBoxColorBasicVisibility.
                    this.SCCControlVisibility = Visibility.Visible;
                    this.MakeBasicColorControlsVisible();                    
                }
            }
            else
            {
                this.gridColorBasic.Visibility = Visibility.Collapsed;
                if ((!Utils.LoadResource("MediaColorTCC").Equals("")) &&
                    (!Utils.LoadResource("TCCOn").Equals("")) &&
                    (!Utils.LoadResource("TCCOff").Equals("")))
                {
                    GridColorAdvancedVisibility = Visibility.Visible;
                    MakeAdvancedColorControlsVisible();
                }                
            }
            UpdateColorOptions(selectedItem);
        }

        /// <summary>
        /// Write-only setter: the advanced grid and the whole tab strip share one visibility. On
        /// collapse, the strip is moved to the basic tab if another tab is selected, so the hidden
        /// advanced tab never stays current.
        /// </summary>
        private Visibility GridColorAdvancedVisibility
        {
            set
            {
                gridColorAdvanced.Visibility = value;
                MediaColorTabControl.Visibility = value;
                if (Visibility.Collapsed == value)
                {
                    String basicColor = Utils.LoadResource("ColorBasic");
                    // A null selection is left alone and no Select call is made.
                    String selectedTab = this.MediaColorTabControl.CurrentSelected();
                    if ((null != this.MediaColorTabControl) && (null != selectedTab) && (!selectedTab.Equals(basicColor)))
                    {
                        this.MediaColorTabControl.Select(basicColor);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the advanced grid only when the feature is supported, with the slider group
        /// following the on/off flag. When unsupported, both the grid and the strip are hidden.
        /// </summary>
        private void MakeAdvancedColorControlsVisible()
        {
            if (this.IsTCCSupported())
            {
                GridColorAdvancedVisibility = Visibility.Visible;
                this.grpBoxColorAdvanced.Visibility = this.IsTCCEnabled() ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                GridColorAdvancedVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hides the slider group when procamp is off or there is no driver caption. This is the
        /// same rule as EnableProcampControls, written the other way round.
        /// </summary>
        private void MakeBasicColorControlsVisible()
        {
            if ((!this.IsProcampEnabled()) ||
                (Utils.LoadResource("MediaDriverSettings").Equals("")))
            {
                this.GrpBoxColorBasicVisibility = Visibility.Collapsed;
            }
            else
            {
                this.GrpBoxColorBasicVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Write-only setter that keeps grpBoxColorBasic and the view model's SCCOptionsCollapsed
        /// in step: -4 when collapsed and 0 otherwise.
        /// </summary>
        private Visibility GrpBoxColorBasicVisibility
        {
            set
            {
                grpBoxColorBasic.Visibility = value;
                if (Visibility.Collapsed == value)
                {
                    this.mediaCustomizationVM.SCCOptionsCollapsed = -4;
                }
                else
                {
                    this.mediaCustomizationVM.SCCOptionsCollapsed = 0;
                }
            }
        }

        /// <summary>
        /// Callback of the basic selector. The application item clears cbVideoColor.bEnabled and
        /// the driver item sets it. It sends only on a real change, then always updates the slider
        /// group and the restore button.
        /// </summary>
        private void BasicPreferenceChanged(string selectedItem)
        {
            bool bSendGfxVerbDll = false;
            if (selectedItem.Equals(Utils.LoadResource("MediaApplicationSettings")))
            {
                if (this.mediaColorCurrent.cColor.cbVideoColor.bEnabled == true)
                {
                    this.mediaColorCurrent.cColor.cbVideoColor.bEnabled = false;
                    bSendGfxVerbDll = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("MediaDriverSettings")))
            {
                if (this.mediaColorCurrent.cColor.cbVideoColor.bEnabled == false)
                {
                    this.mediaColorCurrent.cColor.cbVideoColor.bEnabled = true;
                    bSendGfxVerbDll = true;
                }
            }

            if (bSendGfxVerbDll == true)
            {
                SetMediaColor();
            }

            EnableProcampControls(IsProcampEnabled());
            UpdateRestoreControl();
        }

        /// <summary>
        /// Callback of the on/off selector for total colour correction. TCCOn sets the flag and
        /// TCCOff clears it, with the same send-only-on-change rule.
        /// </summary>
        private void AdvancedPreferenceChanged(string selectedItem)
        {
            bool bSendGfxVerbDll = false;
            if (selectedItem.Equals(Utils.LoadResource("TCCOn")))
            {
                if (this.mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled == false)
                {
                    this.mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled = true;
                    bSendGfxVerbDll = true;
                }
            }
            else if (selectedItem.Equals(Utils.LoadResource("TCCOff")))
            {
                if (this.mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled == true)
                {
                    this.mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled = false;
                    bSendGfxVerbDll = true;
                }
            }

            if (bSendGfxVerbDll == true)
            {
                SetMediaColor();
            }

            EnableTCCControls(IsTCCEnabled());
            UpdateRestoreControl();
        }

        /// <summary>
        /// Every slider callback follows one pattern: store the new value and send it only when it
        /// differs from the stored one, then refresh the restore button. Exact equality is used, so
        /// any difference, however small, is sent.
        /// </summary>
        private void ContrastChanged(double fSliderContrastVal)
        {
            if (fSliderContrastVal != mediaColorCurrent.cColor.sdContrast.fValue)
            {
                mediaColorCurrent.cColor.sdContrast.fValue = fSliderContrastVal;
                SetMediaColor();
                UpdateRestoreControl();
            }
        }

        private void BrightnessChanged(double fSliderBrightnessVal)
        {
            if (fSliderBrightnessVal != mediaColorCurrent.cColor.sdBrightness.fValue)
            {
                mediaColorCurrent.cColor.sdBrightness.fValue = fSliderBrightnessVal;
                SetMediaColor();
                UpdateRestoreControl();
            }
        }

        private void HueChanged(double fSliderHueVal)
        {
            if (fSliderHueVal != mediaColorCurrent.cColor.sdHue.fValue)
            {
                mediaColorCurrent.cColor.sdHue.fValue = fSliderHueVal;
                SetMediaColor();
                UpdateRestoreControl();
            }
        }

        private void SaturationChanged(double fSliderSaturationVal)
        {
            if (fSliderSaturationVal != mediaColorCurrent.cColor.sdSaturation.fValue)
            {
                mediaColorCurrent.cColor.sdSaturation.fValue = fSliderSaturationVal;
                SetMediaColor();
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Same pattern for the six total colour correction values. Each value is sent whether or
        /// not total colour correction is enabled.
        /// </summary>
        private void RedChanged(double fSliderRedVal)
        {
            if (fSliderRedVal != mediaColorCurrent.cColor.sdRed.fValue)
            {
                mediaColorCurrent.cColor.sdRed.fValue = fSliderRedVal;
                SetMediaColor();
                UpdateRestoreControl();
            }
        }

        private void GreenChanged(double fSliderGreenVal)
        {
            if (fSliderGreenVal != mediaColorCurrent.cColor.sdGreen.fValue)
            {
                mediaColorCurrent.cColor.sdGreen.fValue = fSliderGreenVal;
                SetMediaColor();
                UpdateRestoreControl();
            }
        }

        private void BlueChanged(double fSliderBlueVal)
        {
            if (fSliderBlueVal != mediaColorCurrent.cColor.sdBlue.fValue)
            {
                mediaColorCurrent.cColor.sdBlue.fValue = fSliderBlueVal;
                SetMediaColor();
                UpdateRestoreControl();
            }
        }

        private void CyanChanged(double fSliderCyanVal)
        {
            if (fSliderCyanVal != mediaColorCurrent.cColor.sdCyan.fValue)
            {
                mediaColorCurrent.cColor.sdCyan.fValue = fSliderCyanVal;
                SetMediaColor();
                UpdateRestoreControl();
            }
        }

        private void MagentaChanged(double fSliderMagentaVal)
        {
            if (fSliderMagentaVal != mediaColorCurrent.cColor.sdMagenta.fValue)
            {
                mediaColorCurrent.cColor.sdMagenta.fValue = fSliderMagentaVal;
                SetMediaColor();
                UpdateRestoreControl();
            }
        }

        private void YellowChanged(double fSliderYellowVal)
        {
            if (fSliderYellowVal != mediaColorCurrent.cColor.sdYellow.fValue)
            {
                mediaColorCurrent.cColor.sdYellow.fValue = fSliderYellowVal;
                SetMediaColor();
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Resets every field this page edits to its default: both enable flags, the ten slider
        /// values and the two input range values. It always sends, even when nothing differed, then
        /// refreshes the controls and the restore button.
        /// </summary>
        public void OnRestore()
        {
            mediaColorCurrent.cColor.cbVideoColor.bEnabled = mediaColorCurrent.cColor.cbVideoColor.bDefault;
            mediaColorCurrent.cColor.sdBrightness.fValue = mediaColorCurrent.cColor.sdBrightness.fDefault;
            mediaColorCurrent.cColor.sdContrast.fValue = mediaColorCurrent.cColor.sdContrast.fDefault;
            mediaColorCurrent.cColor.sdHue.fValue = mediaColorCurrent.cColor.sdHue.fDefault;
            mediaColorCurrent.cColor.sdSaturation.fValue = mediaColorCurrent.cColor.sdSaturation.fDefault;

            mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled = mediaColorCurrent.cColor.cbTotalColorCorrection.bDefault;
            mediaColorCurrent.cColor.sdRed.fValue = mediaColorCurrent.cColor.sdRed.fDefault;
            mediaColorCurrent.cColor.sdGreen.fValue = mediaColorCurrent.cColor.sdGreen.fDefault;
            mediaColorCurrent.cColor.sdBlue.fValue = mediaColorCurrent.cColor.sdBlue.fDefault;
            mediaColorCurrent.cColor.sdMagenta.fValue = mediaColorCurrent.cColor.sdMagenta.fDefault;
            mediaColorCurrent.cColor.sdCyan.fValue = mediaColorCurrent.cColor.sdCyan.fDefault;
            mediaColorCurrent.cColor.sdYellow.fValue = mediaColorCurrent.cColor.sdYellow.fDefault;

            mediaColorCurrent.cColor.uiInputRangeAppDriverSettings = mediaColorCurrent.cColor.uiInputRangeAppDriverSettingsDef;
            mediaColorCurrent.cColor.uiInputYUVRange = mediaColorCurrent.cColor.uiInputYUVRangeDef;

            SetMediaColor();
            UpdateUIControls();
            UpdateRestoreControl();
        }

        /// <summary>
        /// Returns true only when every field that OnRestore resets matches the backup. Slider data
        /// objects go through Utils.AreEqual, while enable flags and range values are compared with
        /// ==. OnCancel uses this to skip a needless send.
        /// </summary>
        private bool CompareWithBackUp()
        {
            if (Utils.AreEqual(mediaColorBackup.cColor.sdBrightness, mediaColorCurrent.cColor.sdBrightness) &&
                Utils.AreEqual(mediaColorBackup.cColor.sdContrast, mediaColorCurrent.cColor.sdContrast) &&
                Utils.AreEqual(mediaColorBackup.cColor.sdHue, mediaColorCurrent.cColor.sdHue) &&
                Utils.AreEqual(mediaColorBackup.cColor.sdSaturation, mediaColorCurrent.cColor.sdSaturation) &&
                mediaColorBackup.cColor.cbVideoColor.bEnabled == mediaColorCurrent.cColor.cbVideoColor.bEnabled &&

                mediaColorBackup.cColor.cbTotalColorCorrection.bEnabled == mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled &&
                Utils.AreEqual(mediaColorBackup.cColor.sdRed, mediaColorCurrent.cColor.sdRed) &&
                Utils.AreEqual(mediaColorBackup.cColor.sdGreen, mediaColorCurrent.cColor.sdGreen) &&
                Utils.AreEqual(mediaColorBackup.cColor.sdBlue, mediaColorCurrent.cColor.sdBlue) &&
                Utils.AreEqual(mediaColorBackup.cColor.sdYellow, mediaColorCurrent.cColor.sdYellow) &&
                Utils.AreEqual(mediaColorBackup.cColor.sdCyan, mediaColorCurrent.cColor.sdCyan) &&
                Utils.AreEqual(mediaColorBackup.cColor.sdMagenta, mediaColorCurrent.cColor.sdMagenta) &&
                mediaColorBackup.cColor.uiInputYUVRange == mediaColorCurrent.cColor.uiInputYUVRange &&
                mediaColorBackup.cColor.uiInputRangeAppDriverSettings == mediaColorCurrent.cColor.uiInputRangeAppDriverSettings
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Refreshes the controls from mediaColorCurrent only; nothing is sent from here. Callers
        /// run SetMediaColor first when the change must reach the builder. A feature the device
        /// does not support was never initialised (InitializeControls), so it is not refreshed.
        /// </summary>
        private void UpdateUIControls()
        {
            if (IsProcampSupported())
            {
                UpdateProcampControls();
            }
            if (IsTCCSupported())
            {
                UpdateTccControls();
            }
            // The input range section is refreshed on every call, with no support check.
            UpdateInputRangeControls();
        }

        /// <summary>
        /// Rolls back to the backup, but only when something differs. The working object becomes a
        /// fresh clone of the backup, so from this point it is no longer the builder's shared
        /// instance. SetMediaColor copies its colour block into that instance.
        /// </summary>
        public void OnCancel()
        {
            if (CompareWithBackUp() == false)
            {
                this.mediaColorCurrent = (CMediaSettings)this.mediaColorBackup.Clone();
                SetMediaColor();
                UpdateUIControls();
            }
        }

        /// <summary>
        /// Takes a new snapshot; a later OnCancel returns to these values.
        /// </summary>
        public void BackUpColorValues()
        {
            mediaColorBackup = (CMediaSettings)mediaColorCurrent.Clone();
        }


        /// <summary>
        /// Hands the caller the backup's own cColor object, not a clone, so changes made through
        /// colorData reach the backup. A null backup leaves colorData as it was passed in.
        /// </summary>
        public void GetBackUpColorData(ref ServiceLibrary.SrvMediaData.videoColor colorData)
        {
            if (null != this.mediaColorBackup)
            {
                colorData = this.mediaColorBackup.cColor;
            }  
        }
        
        /// <summary>
        /// Recomputes IsColorSetToDefaults from three groups: basic, total colour correction and
        /// input range. Any single value differing from its default clears the flag, and the
        /// restore button is enabled exactly when the flag is false. For example, hue at 5 with a
        /// default of 0 makes it false and calls EnableRestoreDefaultButton(true).
        /// </summary>
        public void UpdateRestoreControl()
        {
            // Starts true; the checks below can only lower it.
            IsColorSetToDefaults = true;
            if (mediaColorCurrent.cColor.sdHue.fValue != mediaColorCurrent.cColor.sdHue.fDefault ||
                mediaColorCurrent.cColor.sdBrightness.fValue != mediaColorCurrent.cColor.sdBrightness.fDefault ||
                mediaColorCurrent.cColor.sdSaturation.fValue != mediaColorCurrent.cColor.sdSaturation.fDefault ||
                mediaColorCurrent.cColor.sdContrast.fValue != mediaColorCurrent.cColor.sdContrast.fDefault ||
                    mediaColorCurrent.cColor.cbVideoColor.bEnabled != mediaColorCurrent.cColor.cbVideoColor.bDefault)
            {
                IsColorSetToDefaults = false;
            }

            if (mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled != mediaColorCurrent.cColor.cbTotalColorCorrection.bDefault ||
                mediaColorCurrent.cColor.sdRed.fValue != mediaColorCurrent.cColor.sdRed.fDefault ||
                mediaColorCurrent.cColor.sdGreen.fValue != mediaColorCurrent.cColor.sdGreen.fDefault ||
                mediaColorCurrent.cColor.sdBlue.fValue != mediaColorCurrent.cColor.sdBlue.fDefault ||
                mediaColorCurrent.cColor.sdYellow.fValue != mediaColorCurrent.cColor.sdYellow.fDefault ||
                mediaColorCurrent.cColor.sdCyan.fValue != mediaColorCurrent.cColor.sdCyan.fDefault ||
                mediaColorCurrent.cColor.sdMagenta.fValue != mediaColorCurrent.cColor.sdMagenta.fDefault)
            {
                IsColorSetToDefaults = false;
            }

            if (mediaColorCurrent.cColor.uiInputYUVRange != mediaColorCurrent.cColor.uiInputYUVRangeDef ||
                 mediaColorCurrent.cColor.uiInputRangeAppDriverSettings != mediaColorCurrent.cColor.uiInputRangeAppDriverSettingsDef)
            {
                IsColorSetToDefaults = false;
            }

            this.wndParent.EnableRestoreDefaultButton(!IsColorSetToDefaults);
        }

        /// <summary>
        /// Copies the basic enable flag and the four basic values from the profile, plus the total
        /// colour correction enable flag. The input range fields are not touched.
        /// </summary>
        private void CopyProfileValuesToProcampInstance(CProfilesData profilesData)
        {
            mediaColorCurrent.cColor.cbVideoColor.bEnabled = profilesData.mediaSettings.mediaData.cColor.cbVideoColor.bEnabled;
            mediaColorCurrent.cColor.sdBrightness.fValue = profilesData.mediaSettings.mediaData.cColor.sdBrightness.fValue;
            mediaColorCurrent.cColor.sdContrast.fValue = profilesData.mediaSettings.mediaData.cColor.sdContrast.fValue;
            mediaColorCurrent.cColor.sdHue.fValue = profilesData.mediaSettings.mediaData.cColor.sdHue.fValue;
            mediaColorCurrent.cColor.sdSaturation.fValue = profilesData.mediaSettings.mediaData.cColor.sdSaturation.fValue;
            mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled = profilesData.mediaSettings.mediaData.cColor.cbTotalColorCorrection.bEnabled;
        }

        /// <summary>
        /// Copies the total colour correction flag and its six values from the profile.
        /// </summary>
        private void CopyProfileValuesToTccInstance(CProfilesData profilesData)
        {
            mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled = profilesData.mediaSettings.mediaData.cColor.cbTotalColorCorrection.bEnabled;
            mediaColorCurrent.cColor.sdBlue.fValue = profilesData.mediaSettings.mediaData.cColor.sdBlue.fValue;
            mediaColorCurrent.cColor.sdCyan.fValue = profilesData.mediaSettings.mediaData.cColor.sdCyan.fValue;
            mediaColorCurrent.cColor.sdGreen.fValue = profilesData.mediaSettings.mediaData.cColor.sdGreen.fValue;
            mediaColorCurrent.cColor.sdMagenta.fValue = profilesData.mediaSettings.mediaData.cColor.sdMagenta.fValue;
            mediaColorCurrent.cColor.sdYellow.fValue = profilesData.mediaSettings.mediaData.cColor.sdYellow.fValue;
            mediaColorCurrent.cColor.sdRed.fValue = profilesData.mediaSettings.mediaData.cColor.sdRed.fValue;
        }
      
        /// <summary>
        /// Applies both halves; the total colour correction flag is written twice with the same
        /// value.
        /// </summary>
        private void CopyProfileValuesToColorInstance(CProfilesData profilesData)
        {
            CopyProfileValuesToProcampInstance(profilesData);
            CopyProfileValuesToTccInstance(profilesData);
        }

        /// <summary>
        /// Renders the preview. It gives MediaColorPreview a clone of the colour block, prepares
        /// the static table when total colour correction is on, and runs ModifyBitmap on a copy of
        /// the source. It then frees the table, shows Outbitmap and disposes both bitmaps. Any
        /// exception is swallowed and reported only when Utils.bShowExceptoin is true.
        /// </summary>
        public void UpdateMediaBitmap()
        {
            try
            {
                // Cloned so the render works on a fixed set of values; the reference is cleared
                // once the render is done.
                mediaColorPreview.m_videoColor = (ServiceLibrary.SrvMediaData.videoColor)mediaColorCurrent.cColor.Clone();

                if (mediaColorPreview.m_videoColor.cbTotalColorCorrection.bEnabled)
                {
                    initStde();
                }

                // A copy, so the adjustment never modifies InColorbmp and each render starts from
                // the original sample.
                mediaColorPreview.Inbitmap = new Bitmap(InColorbmp);
                mediaColorPreview.ModifyBitmap();
                
                // Runs whether or not initStde ran; it does nothing when the table is already
                // null.
                freeStde();
                
                mediaColorPreview.m_videoColor = null;
                // The image source is built before Outbitmap is disposed on the lines below.
                imgColorPreview.Source = MediaUtils.GetWPFBitmapImageSource(mediaColorPreview.Outbitmap);
                mediaColorPreview.Inbitmap.Dispose();
                mediaColorPreview.Outbitmap.Dispose();
            }
            catch(Exception ex)
            {
                if (Utils.bShowExceptoin)
                    Utils.ExceptionOccured(ex);
            }
        }

        /// <summary>
        /// Allocates 360 × 360 = 129,600 fresh BitmapColor objects on each call, matching the
        /// preview size set in InitPreviewControls.
        /// </summary>
        private void initStde()
        {
            m_STE_dec = new BitmapColor[360, 360];

            for (int i = 0; i < 360; i++)
            {
                for (int j = 0; j < 360; j++)
                {
                    m_STE_dec[i, j] = new BitmapColor();
                }
            }
        }

        /// <summary>
        /// Clears every entry and then the array itself, so the static field holds nothing between
        /// renders.
        /// </summary>
        private void freeStde()
        {
            if (m_STE_dec != null)
            {
                for (int i = 0; i < 360; i++)
                {
                    for (int j = 0; j < 360; j++)
                    {
                        m_STE_dec[i, j] = null;
                    }
                }

                m_STE_dec = null;
            }
        }

        /// <summary>
        /// Replaces only the backup's colour block with a clone of the profile's, so a later
        /// OnCancel returns to the profile values.
        /// </summary>
        public void UpdateBackupWithCurrentProfileValues(CProfilesData profilesData)
        {
            mediaColorBackup.cColor = (ServiceLibrary.SrvMediaData.videoColor)profilesData.mediaSettings.mediaData.cColor.Clone();
        }

        /// <summary>
        /// Applies a profile to the working settings and sends it. For a preset profile, the basic
        /// enable flag is forced on and the six total colour correction values go to their
        /// defaults; otherwise they come from the profile. The total colour correction flag, the
        /// four basic values and both input range values always come from the profile.
        /// </summary>
        public void UpdateMediaProfileValuesToUI(CProfilesData profilesData)
        {
            // Cloned so the values read below do not share an object with the profile data.
            ServiceLibrary.SrvMediaData.videoColor profileColor = (ServiceLibrary.SrvMediaData.videoColor)profilesData.mediaSettings.mediaData.cColor.Clone();
            
            mediaColorCurrent.cColor.cbVideoColor.bEnabled = this.wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.IsPresetProfile ? true : profileColor.cbVideoColor.bEnabled;
            mediaColorCurrent.cColor.sdHue.fValue = profileColor.sdHue.fValue;
            mediaColorCurrent.cColor.sdSaturation.fValue = profileColor.sdSaturation.fValue;
            mediaColorCurrent.cColor.sdBrightness.fValue = profileColor.sdBrightness.fValue;
            mediaColorCurrent.cColor.sdContrast.fValue = profileColor.sdContrast.fValue;
            mediaColorCurrent.cColor.cbTotalColorCorrection.bEnabled = profileColor.cbTotalColorCorrection.bEnabled;

            if (this.wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.IsPresetProfile)
            {
                mediaColorCurrent.cColor.sdRed.fValue = mediaColorCurrent.cColor.sdRed.fDefault;
                mediaColorCurrent.cColor.sdGreen.fValue = mediaColorCurrent.cColor.sdGreen.fDefault;
                mediaColorCurrent.cColor.sdBlue.fValue = mediaColorCurrent.cColor.sdBlue.fDefault;
                mediaColorCurrent.cColor.sdYellow.fValue = mediaColorCurrent.cColor.sdYellow.fDefault;
                mediaColorCurrent.cColor.sdMagenta.fValue = mediaColorCurrent.cColor.sdMagenta.fDefault;
                mediaColorCurrent.cColor.sdCyan.fValue = mediaColorCurrent.cColor.sdCyan.fDefault;
            }
            else
            {
                mediaColorCurrent.cColor.sdRed.fValue = profileColor.sdRed.fValue;
                mediaColorCurrent.cColor.sdGreen.fValue = profileColor.sdGreen.fValue;
                mediaColorCurrent.cColor.sdBlue.fValue = profileColor.sdBlue.fValue;
                mediaColorCurrent.cColor.sdYellow.fValue = profileColor.sdYellow.fValue;
                mediaColorCurrent.cColor.sdMagenta.fValue = profileColor.sdMagenta.fValue;
                mediaColorCurrent.cColor.sdCyan.fValue = profileColor.sdCyan.fValue;
            }

            mediaColorCurrent.cColor.uiInputYUVRange = profileColor.uiInputYUVRange;
            mediaColorCurrent.cColor.uiInputRangeAppDriverSettings = profileColor.uiInputRangeAppDriverSettings;

            SetMediaColor();

            UpdateUIControls();
        }

        /// <summary>
        /// Keyboard handler for the profile combo box. Tab, or Escape while the list is open,
        /// closes the list. Escape also moves focus to the next element and is marked handled,
        /// while Tab is left to normal focus movement.
        /// </summary>
        private void CmbProfileColorPreviewKeyDown(object sender, KeyEventArgs e)
        {
            //The Expansion Bug workaround keyboard part
            if ((e.Key == Key.Tab) || (e.Key == Key.Escape && cmbProfileColor.IsDropDownOpen))
            {
                cmbProfileColor.IsDropDownOpen = false;

                if (Key.Escape == e.Key)
                {
                    cmbProfileColor.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.System)
            {
                // WPF reports Alt-modified keys as Key.System. With the list open, the key is
                // swallowed and the list stays open; with it closed, focus is cleared in the main
                // window's focus scope.
                if (cmbProfileColor.IsDropDownOpen)
                {
                    cmbProfileColor.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Reports the result of the last UpdateRestoreControl run; it is false if that method has
        /// never run.
        /// </summary>
        public bool IsSetToDefaults()
        {
            return this.IsColorSetToDefaults;
        }
    }
}
