/*
 * Runs the media settings page. A menu of up to four sections (colour, image enhancement, scaling,
 * and gamut mapping when supported) swaps one lazily created section control at a time into
 * contentGrid. Apply, cancel, backup, rotation and preview refresh are passed on to the sections.
 * Each section holds a profile combo box, and this page keeps all four in step while reading back
 * the colour one. Profile reads, adds, saves, renames and deletes are written as requests into the
 * shared profilesData on the main window's builder. Preview refreshes come from a background
 * thread woken every 1.2 s, or from the one-shot 300 ms MediaLivePreviewTimer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ServiceLibrary.Utils;
using System.Threading;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Diagnostics;
using MetroIntelGenericUIFramework.UserControls;

namespace GfxUIMetro.Media
{
    /// <summary>
    /// Interaction logic for MediaMainPage.xaml
    /// </summary>
    public partial class MediaMainPage : MainPage
    {
        /// <summary>
        /// Wraps UpdateMediaBitmap so the live preview thread can queue it on this page's
        /// Dispatcher. The thread may not touch the section controls directly, because they belong
        /// to the UI thread.
        /// </summary>
        public delegate void MediaLivePreviewDelegate();
        public delegate void MediaTimerDelegate();

        /// <summary>
        /// The application's main window, cast once in the constructor. Its m_gfxFunc.m_builder
        /// holds profilesList and profilesData, which every profile method below reads or fills in.
        /// Calls through it fail if the cast did not succeed.
        /// </summary>
        public MainWindow wndParent;
        /// <summary>
        /// The position of each entry is the index MenuSelectionChanged receives: 0 colour, 1 image
        /// enhancement, 2 scaling, 3 gamut. The gamut entry is added only when the feature is
        /// supported, so index 3 can only arrive in that case.
        /// </summary>
        public ObservableCollection<String> menuoptions;
        /// <summary>
        /// Each section field stays null until its property below first reads it. The
        /// IsXInitialized checks let broadcast methods skip sections that were never created,
        /// instead of creating them just to forward a call.
        /// </summary>
        MediaColor mediaColor = null;
        MediaImageEnhancement mediaImage = null;
        MediaScaling mediaScaling = null;
        MediaGamut mediaGamut = null;
        MediaImageEnhancementCustomizationVM mediaCustomizationVM = null;
        /// <summary>
        /// Created on first read. The colour and image enhancement properties both pass this same
        /// instance to their sections, so the two share one view model.
        /// </summary>
        public MediaImageEnhancementCustomizationVM MediaImageEnhancementCustomizationVM { get { return mediaCustomizationVM == null ? mediaCustomizationVM = new MediaImageEnhancementCustomizationVM() : mediaCustomizationVM; } }
        AppBarButton applyButton = null;
        AppBarButton cancelButton = null;
        public AppBarButton restoreDefultButton = null;
        AppBarButton deleteButton = null;
        AppBarButton renameButton = null;
        AppBarButton saveButton = null;
        /// <summary>
        /// InitializeComponent-independent field. Its interval and Tick handler are set in
        /// MediaMainPageLoaded. The handler stops the timer before refreshing, so each Start
        /// produces exactly one preview update.
        /// </summary>
        public DispatcherTimer MediaLivePreviewTimer = new DispatcherTimer();
        /// <summary>
        /// Created only together with the live preview thread. On each 1200 ms tick it sets
        /// livePreviewResetEvent to wake that thread.
        /// </summary>
        DispatcherTimer dTimer;
        public Thread livePreviewThread;
        /// <summary>
        /// Stays null unless InitializeLivePreviewThread ran. The thread body and the timer
        /// callback both check for null before using it.
        /// </summary>
        public ManualResetEvent livePreviewResetEvent = null;
        /// <summary>
        /// Null until the first Apply or Rename touches it. OnProfilesCancel falls back to the
        /// default combo entry while it is null. Rename and delete keep it pointing at an entry
        /// that still exists in the combos.
        /// </summary>
        string LastAppliedMediaProfileName;
        /// <summary>
        /// Set true by the SelectedProfileIndex setter. It is cleared only in the single-entry
        /// branch of comboMediaProfileSelector_SelectionChanged.
        /// </summary>
        bool bSkipUpdate = false;
        /// <summary>
        /// Re-entrancy guard. While the selection handler copies one combo's index to all four, the
        /// SelectionChanged events those copies raise return at once instead of running the handler
        /// again.
        /// </summary>
        bool bProfileFlag = false;

        /// <summary>
        /// Builds the menu and app bar, shows the colour section and may start the live preview
        /// thread. Only the colour section exists when the constructor ends; the other sections are
        /// created by InitMediaProfiles when the page loads.
        /// </summary>
        public MediaMainPage()
        {
            InitializeComponent();
            // A direct cast, so an InvalidCastException is thrown if the application's main window
            // is not a MainWindow.
            wndParent = (MainWindow)Application.Current.MainWindow;
            menuoptions = new ObservableCollection<string>();
            menuoptions.Add(Utils.LoadResource("MainWindowMediaBasicColor"));
            menuoptions.Add(Utils.LoadResource("MainWindowMediaImageEnhancement"));
            menuoptions.Add(Utils.LoadResource("MainWindowMediaImageScaling"));
            // Decides whether the fourth menu entry exists, and with it whether menu index 3 can
            // ever be selected.
            if (MediaGamut.IsGamutFeatureSupported())
            {
                menuoptions.Add(Utils.LoadResource("MainWindowMediaGamutMapping"));
            }
            headergrid.PageTitle = gfxFunc.appName;
            headergrid.AddMenu(menuoptions, Utils.LoadResource("MainWindowMedia"), MenuSelectionChanged);
            contentGrid.Children.Clear();
            // Reading MediaColor here creates the colour section. That section is the only one
            // that exists before the page loads.
            contentGrid.Children.Add(MediaColor);
            InitializeAppBar();
            // Runs last, so the app bar and colour section are already in place when the preview
            // thread starts.
            FallBackLogicForLivePreviewThread();
        }

        /// <summary>
        /// Reads the LivePreviewThreadFailed value under the current user's MediaLivePreview
        /// registry key. The thread is started only when the value reads as 1.
        /// </summary>
        private void FallBackLogicForLivePreviewThread()
        {
            int fallbackValue = 0;
            try
            {
                // Registry.GetValue returns the default 1 when the value is absent. It returns
                // null when the key itself is missing; the (int) cast then throws, and the catch
                // also yields 1. A non-integer value also throws and yields 1, while a stored 0 or
                // any other number leaves the thread unstarted.
                fallbackValue = (int)Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\Intel\\Display\\igfxcui\\MediaLivePreview",
                    "LivePreviewThreadFailed", 1);
            }
            catch (Exception)
            {
                fallbackValue = 1;
            }
            if (1 == fallbackValue)
            {
                InitializeLivePreviewThread();
            }

        }

        /// <summary>
        /// Each Loaded event sets the preview interval and adds the Tick handler. It then loads the
        /// profiles, which creates all four sections and fills their combos, and finally shows the
        /// colour section again with Apply and Cancel disabled.
        /// </summary>
        void MediaMainPageLoaded(object sender, RoutedEventArgs e)
        {
            // TimeSpan ticks are 100 ns each, so 3,000,000 ticks gives a 300 ms delay between
            // MediaLivePreviewTimer.Start and the preview refresh.
            MediaLivePreviewTimer.Interval = new TimeSpan(3000000);
            MediaLivePreviewTimer.Tick += new EventHandler(OnElapsed_MediaLivePreviewTimer);
            // Called before the colour section is re-added and before UpdateRestoreControl runs,
            // so the section already shows the default profile's values when the restore button
            // state is computed.
            InitMediaProfiles();
            contentGrid.Children.Clear();
            contentGrid.Children.Add(MediaColor);
            // The page is shown now, so the restore button can follow the colour values.
            this.MediaColor.UpdateRestoreControl();
            //Disable the ApplyButton.
            AnimateApplyButton(Visibility.Collapsed);
        }

        /// <summary>
        /// Stops the timer first so it fires once per Start. It then refreshes the preview of
        /// whichever created section is visible. Any exception from the refresh is swallowed.
        /// </summary>
        public void OnElapsed_MediaLivePreviewTimer(object sender, EventArgs eArgs)
        {
            try
            {
                MediaLivePreviewTimer.Stop();
                UpdateMediaBitmap();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true when the page may be left. With Apply disabled, the default OK result
        /// passes the first test, so Cancel runs and true is returned. With Apply enabled, the user
        /// is asked: Yes runs Cancel and returns true, No returns false. Cancel runs even when
        /// nothing was pending.
        /// </summary>
        public override bool HomePageClicked()
        {
            bool retVal = false;
            MetroIntelGenericUIFramework.Common.GfxMessageBoxResult retMessageBox = MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.OK; //retMessageBox's default value
            string msg = Utils.LoadResource("HomePageConfirmation");
            string caption = gfxFunc.appName;
            // The Apply button's enabled state is used as the "unsaved changes" flag.
            // AnimateApplyButton keeps it in step with Cancel.
            if (applyButton.IsEnabled)
            {
                retMessageBox = MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, msg, caption, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Warning, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") });
                if (MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.No == retMessageBox)
                {
                    retVal = false;
                }
            }

            if ((!applyButton.IsEnabled && MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.No != retMessageBox)
                || (applyButton.IsEnabled && MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.Yes == retMessageBox))
            {
                OnCancel();
                retVal = true;
            }
            return retVal;
        }
        /// <summary>
        /// The thread starts first and blocks on the unsignalled event. The dispatcher timer then
        /// sets the event every 1200 ms, so the thread does nothing until the first tick.
        /// </summary>
        private void InitializeLivePreviewThread()
        {
            livePreviewResetEvent = new ManualResetEvent(false);
            livePreviewThread = new Thread(UpdateLivePreviewThread);
            livePreviewThread.Start();
            dTimer = new DispatcherTimer();
            dTimer.Tick += new EventHandler(TimerCallBackRoutinue);
            dTimer.Interval = TimeSpan.FromMilliseconds(1200);
            dTimer.Start();
        }

        /// <summary>
        /// The app bar click handler identifies buttons by comparing their Tag with these same
        /// resource strings. A button added here needs a matching branch in appBar_AppButtonClick.
        /// </summary>
        void InitializeAppBar()
        {
            applyButton = new AppBarButton(Utils.LoadResource("AppBarApply"), AppBarButton.AppBarButtonType.Check);
            cancelButton = new AppBarButton(Utils.LoadResource("Cancel"), AppBarButton.AppBarButtonType.Cancel);
            restoreDefultButton = new AppBarButton(Utils.LoadResource("AppBarRestoreDefault"), AppBarButton.AppBarButtonType.restore);
            saveButton = new AppBarButton(Utils.LoadResource("AppBarSaveProfile"), AppBarButton.AppBarButtonType.save);
            deleteButton = new AppBarButton(Utils.LoadResource("DeleteProfile"), AppBarButton.AppBarButtonType.delete);
            renameButton = new AppBarButton(Utils.LoadResource("RenameProfile"), AppBarButton.AppBarButtonType.edit);
            appBar.ClearAppBar();
            appBar.AddButton(applyButton);
            appBar.AddButton(cancelButton);
            appBar.AddButton(saveButton);
            appBar.AddButton(deleteButton);
            appBar.AddButton(renameButton);
            appBar.AddButton(restoreDefultButton);
        }

        /// <summary>
        /// Visible enables Apply and Cancel and disables Save. Any other value disables Apply and
        /// Cancel and enables Save. Save is therefore only available while no edits are pending.
        /// </summary>
        public void AnimateApplyButton(Visibility visibilityState)
        {
            if (visibilityState == Visibility.Visible)
            {
                //instead of hiding we are disabling
                appBar.EnableButton(applyButton);
                appBar.EnableButton(cancelButton);
                saveButton.IsEnabled = false;
            }
            else
            {
                appBar.DisableButton(applyButton);
                appBar.DisableButton(cancelButton);
                saveButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Only the first visible section is checked, in the order colour, image, scaling, gamut.
        /// Restore is enabled when that section is away from its defaults. Reading these properties
        /// creates any section that does not exist yet. When no section is visible, the button is
        /// left unchanged.
        /// </summary>
        public void EnableRestoreDefaultButton(bool bEnable)
        {
            if (this.MediaColor.IsVisible)
            {
                if (false == this.MediaColor.IsSetToDefaults())
                {
                    appBar.EnableButton(restoreDefultButton);
                }
                else
                {
                    appBar.DisableButton(restoreDefultButton);
                }
            }
            else if (MediaImage.IsVisible)
            {
                if (false == MediaImage.IsSetToDefaults())
                {
                    appBar.EnableButton(restoreDefultButton);
                }
                else
                {
                    appBar.DisableButton(restoreDefultButton);
                }
            }
            else if (this.MediaScaling.IsVisible)
            {
                if (false == this.MediaScaling.IsSetToDefaults())
                {
                    appBar.EnableButton(restoreDefultButton);
                }
                else
                {
                    appBar.DisableButton(restoreDefultButton);
                }
            }
            else if (this.MediaGamut.IsVisible)
            {
                if (false == this.MediaGamut.IsSetToDefaults())
                {
                    appBar.EnableButton(restoreDefultButton);
                }
                else
                {
                    appBar.DisableButton(restoreDefultButton);
                }
            }
        }

        /// <summary>
        /// Lazy accessors. The first read constructs the section and caches it in its field. The
        /// matching IsXInitialized property reports whether that has happened without creating
        /// anything.
        /// </summary>
        MediaColor MediaColor { get { return mediaColor == null ? mediaColor = new MediaColor(this.MediaImageEnhancementCustomizationVM) : mediaColor; } }
        bool IsMediaColorInitialized { get { return mediaColor == null ? false : true; } }

        MediaImageEnhancement MediaImage { get { return mediaImage == null ? mediaImage = new MediaImageEnhancement(this.MediaImageEnhancementCustomizationVM) : mediaImage; } }
        bool IsMediaImageInitialized { get { return mediaImage == null ? false : true; } }

        MediaScaling MediaScaling { get { return mediaScaling == null ? mediaScaling = new MediaScaling() : mediaScaling; } }
        bool IsMediaScalingInitialized { get { return mediaScaling == null ? false : true; } }

        MediaGamut MediaGamut { get { return mediaGamut == null ? mediaGamut = new MediaGamut() : mediaGamut; } }
        bool IsMediaGamutInitialized { get { return mediaGamut == null ? false : true; } }

        /// <summary>
        /// Clears contentGrid, shows the section for the index and refreshes that section's restore
        /// control. An index outside 0 to 3 leaves the grid empty. True is returned in every case.
        /// </summary>
        public Boolean MenuSelectionChanged(int selectedIndex)
        {
            contentGrid.Children.Clear();
            switch (selectedIndex)
            {
                case 0:
                    {
                        contentGrid.Children.Add(this.MediaColor);
                        this.MediaColor.UpdateRestoreControl();
                    }
                    break;

                case 1:
                    {
                        contentGrid.Children.Add(MediaImage);
                        MediaImage.UpdateRestoreControl();
                    }
                    break;

                case 2:
                    {
                        contentGrid.Children.Add(this.MediaScaling);
                        this.MediaScaling.UpdateRestoreControl();
                    }
                    break;
                case 3:
                    {
                        contentGrid.Children.Add(this.MediaGamut);
                        this.MediaGamut.UpdateRestoreControl();
                    }
                    break;
            }
            return true;
        }
        /// <summary>
        /// This is called after the user confirms Apply. The current values become the new rollback
        /// point for each section that exists, and the selected profile the one Cancel returns to.
        /// </summary>
        public void BackUpMediaValues()
        {
            // Only created sections are backed up. A section created later takes its own values as
            // they are at that time.
            if (IsMediaColorInitialized)
                this.MediaColor.BackUpColorValues();

            if (IsMediaImageInitialized)
                MediaImage.BackUpImageEnhancementValues();

            if (IsMediaScalingInitialized)
                this.MediaScaling.BackUpScalingValues();

            if (IsMediaGamutInitialized)
                this.MediaGamut.BackUpGamutValues();

            // Runs after the section backups, so the remembered profile name is recorded alongside
            // the values it now stands for.
            OnProfilesApply();
        }

        /// <summary>
        /// Rolls back each created section to its last backup, then restores the remembered profile
        /// selection, then disables Apply and Cancel. The selection change can run the selection
        /// handler, which compares against the just-restored backups.
        /// </summary>
        public void OnCancel()
        {
            if (IsMediaColorInitialized)
                this.MediaColor.OnCancel();

            if (IsMediaImageInitialized)
                MediaImage.OnCancel();

            if (IsMediaScalingInitialized)
                this.MediaScaling.OnCancel();

            if (IsMediaGamutInitialized)
                this.MediaGamut.OnCancel();

            OnProfilesCancel();
            AnimateApplyButton(Visibility.Collapsed);
        }

        /// <summary>
        /// Only a created section that is currently visible is reset, so at most the section on
        /// screen changes. The profile selection then goes back to the last applied profile. Apply
        /// state is left to the sections.
        /// </summary>
        public void RestoreDefaults()
        {
            if (IsMediaColorInitialized && this.MediaColor.IsVisible)
            {
                this.MediaColor.OnRestore();
            }
            if (IsMediaImageInitialized && MediaImage.IsVisible)
            {
                MediaImage.OnRestore();
            }
            if (IsMediaScalingInitialized && this.MediaScaling.IsVisible)
            {
                this.MediaScaling.OnRestore();
            }
            if (IsMediaGamutInitialized && this.MediaGamut.IsVisible)
            {
                this.MediaGamut.OnRestore();
            }
            OnProfilesCancel();
        }

        /// <summary>
        /// Asks for confirmation with a revert message. Yes makes the current values the new
        /// backups; any other result rolls every section back. Apply and Cancel are then disabled.
        /// An exception skips that last step and is swallowed.
        /// </summary>
        public void OnApply()
        {
            try
            {
                string confMsg = Utils.LoadResource("ApplyButtonConfirmationMessage");
                string caption = gfxFunc.appName;
                string RevertText = Utils.LoadResource("ApplyButtonRevertMessage");

                MetroIntelGenericUIFramework.Common.GfxMessageBoxResult retMessageBox = MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe
                     (wndParent, WindowStartupLocation.CenterOwner, confMsg, caption, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Warning,
                     MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, true, 15, RevertText);
                if (MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.Yes == retMessageBox)
                    BackUpMediaValues();
                else
                    OnCancel();

                AnimateApplyButton(Visibility.Collapsed);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Dispatches on the clicked button's Tag by comparing it with localised resource strings
        /// in turn. A click whose source is not an AppBarButton is ignored.
        /// </summary>
        private void appBar_AppButtonClick(object sender, RoutedEventArgs e)
        {
            AppBarButton appBarButton = e.OriginalSource as AppBarButton;
            if (null != appBarButton)
            {
                if (appBarButton.Tag.Equals(Utils.LoadResource("AppBarApply")))
                {
                    OnApply();
                }
                else if (appBarButton.Tag.Equals(Utils.LoadResource("AppBarRestoreDefault")))
                {
                    RestoreDefaults();
                }
                else if (appBarButton.Tag.Equals(Utils.LoadResource("Cancel")))
                {
                    OnCancel();
                }
                else if (appBarButton.Tag.Equals(Utils.LoadResource("AppBarSaveProfile")))
                {
                    // Runs the full name-validation and save flow. Afterwards, if the selected
                    // entry is a user profile rather than the default entry or a system preset,
                    // Save is disabled again.
                    btnMediaProfileSave_Click();

                    String profileSelected = ProfilesSelectedItem;
                    if (profileSelected != Utils.LoadResource("ProfileComboDefault") && false == IsSystemProfile(profileSelected))
                    {
                        // Kept here due to - from now onwards this button would be used to save user profiles only
                        saveButton.IsEnabled = false;
                    }
                }
                else if (appBarButton.Tag.Equals(Utils.LoadResource("DeleteProfile")))
                {
                    menuItemDeleteMediaProfile_Click();
                }
                else if (appBarButton.Tag.Equals(Utils.LoadResource("RenameProfile")))
                {
                    menuItemRenameMediaProfile_Click();
                }
            }
        }

        /// <summary>
        /// Refreshes the preview of the visible created section, if any. Gamut is not part of this
        /// refresh. Runs on the UI thread, either from the one-shot timer or queued by the preview
        /// thread.
        /// </summary>
        public void UpdateMediaBitmap()
        {
            if (IsMediaColorInitialized && mediaColor.IsVisible)
            {
                mediaColor.UpdateMediaBitmap();
            }
            if (IsMediaImageInitialized && mediaImage.IsVisible)
            {
                mediaImage.UpdateMediaBitmap();
            }
            if (IsMediaScalingInitialized && mediaScaling.IsVisible)
            {
                mediaScaling.UpdateMediaBitmap();
            }
        }
        /// <summary>
        /// With no timeout, WaitOne either returns true or throws, so the loop runs until the
        /// thread is aborted. Each wake queues one UpdateMediaBitmap at Send priority and resets
        /// the event. Several Set calls before the Reset collapse into one refresh.
        /// </summary>
        void UpdateLivePreviewThread()
        {
            if (null != livePreviewResetEvent)
            {
                bool retVal = livePreviewResetEvent.WaitOne();
                while (retVal)
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new MediaLivePreviewDelegate(UpdateMediaBitmap));
                    livePreviewResetEvent.Reset();
                    retVal = livePreviewResetEvent.WaitOne();
                }
            }
        }

        /// <summary>
        /// Aborts the thread and stops its timer, but only while the thread is running. When the
        /// thread was never started, dTimer is null and is not touched.
        /// </summary>
        public void AbortMediaLivePreviewThread()
        {
            if (null != livePreviewThread && livePreviewThread.IsAlive)
            {
                livePreviewThread.Abort();
                dTimer.Stop();
            }
        }

        /// <summary>
        /// Signals the preview thread once per tick. It does nothing when no reset event was
        /// created.
        /// </summary>
        void TimerCallBackRoutinue(object sender, EventArgs e)
        {
            if (null != livePreviewResetEvent)
            {
                livePreviewResetEvent.Set();
            }
        }

        /// <summary>
        /// Sends the new orientation only to sections already created. A section created afterwards
        /// builds its layout on its own.
        /// </summary>
        public override void RotationChanged(Boolean isLandscape)
        {
            if (isLandscape)
            {
                if (IsMediaColorInitialized)
                {
                    this.MediaColor.LandscapeUI();
                }
                if (IsMediaImageInitialized)
                {
                    MediaImage.LandscapeUI();
                }
                if (IsMediaScalingInitialized)
                {
                    this.MediaScaling.LandscapeUI();
                }
                if (IsMediaGamutInitialized)
                {
                    this.MediaGamut.LandscapeUI();
                }
            }
            else
            {
                if (IsMediaColorInitialized)
                {
                    this.MediaColor.PortraitUI();
                }
                if (IsMediaImageInitialized)
                {
                    MediaImage.PortraitUI();
                }
                if (IsMediaScalingInitialized)
                {
                    this.MediaScaling.PortraitUI();
                }
                if (IsMediaGamutInitialized)
                {
                    this.MediaGamut.PortraitUI();
                }
            }
        }

        #region Media Profile Methods

        /// <summary>
        /// Reading the other sections' combos here, and in UpdateMediaProfilesCombo, creates all
        /// four sections. After the page loads, every IsXInitialized check is true. The selection
        /// handler is attached only when the MediaProfiles label resource is non-empty. The combos
        /// are then filled and the default entry selected.
        /// </summary>
        public void InitMediaProfiles()
        {
            this.MediaColor.lblSelectProfileColor.Text = Utils.LoadResource("MediaProfiles");
            if (this.MediaColor.lblSelectProfileColor.Text.Equals(string.Empty))
            {
                this.MediaColor.stkSelectProfile.Visibility = Visibility.Hidden;
                ProfilesComboBoxVisibility = Visibility.Collapsed;
            }
            else
            {
                // One handler serves all four combos; see SetMediaProfileSelectionEventHandler.
                SetMediaProfileSelectionEventHandler(new SelectionChangedEventHandler(comboMediaProfileSelector_SelectionChanged));
            }

            UpdateMediaProfilesCombo();
            // Setting the index raises SelectionChanged on each combo, so the selection handler
            // loads the default entry's values into the UI here.
            this.SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault"));
            ProfilesComboBoxVisibility = Visibility.Visible;
            this.MediaColor.lblSelectProfileColor.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The getter reads only the colour combo. The setter writes the same index to all four
        /// combos, and each write can raise SelectionChanged. An index of -1, which IndexOf returns
        /// for a missing name, clears the selection.
        /// </summary>
        private Int32 SelectedProfileIndex
        {
            get { return ComboSelectProfile.SelectedIndex; }
            set
            {
                bSkipUpdate = true;
                ComboSelectProfile.SelectedIndex = value;
                bSkipUpdate = true;
                MediaImage.cmbProfileImage.SelectedIndex = value; ;
                this.MediaScaling.cmbProfileScaling.SelectedIndex = value;
                this.MediaGamut.cmbProfileGamut.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Attaches the same handler to every combo. The handler treats any of them as the source
        /// and copies its index to the rest.
        /// </summary>
        private void SetMediaProfileSelectionEventHandler(SelectionChangedEventHandler comboSelectProfileOnSelectionChanged)
        {
            ComboSelectProfile.SelectionChanged += comboSelectProfileOnSelectionChanged;
            MediaImage.cmbProfileImage.SelectionChanged += comboSelectProfileOnSelectionChanged;
            this.MediaScaling.cmbProfileScaling.SelectionChanged += comboSelectProfileOnSelectionChanged;
            this.MediaGamut.cmbProfileGamut.SelectionChanged += comboSelectProfileOnSelectionChanged;
        }

        /// <summary>
        /// The getter reads the colour combo only. The setter shows or hides the combos and labels
        /// of the other three sections together with it. The colour section's label is set
        /// separately in InitMediaProfiles.
        /// </summary>
        private Visibility ProfilesComboBoxVisibility
        {
            get { return ComboSelectProfile.Visibility; }
            set
            {
                ComboSelectProfile.Visibility = value;
                MediaImage.cmbProfileImage.Visibility = value;
                MediaImage.lblSelectProfileImageEnhancement.Visibility = value;
                this.MediaScaling.cmbProfileScaling.Visibility = value;
                this.MediaScaling.lblSelectProfileImageScaling.Visibility = value;
                this.MediaGamut.cmbProfileGamut.Visibility = value;
                this.MediaGamut.lblSelectProfileGamut.Visibility = value;
            }
        }
        /// <summary>
        /// The colour section's combo is the reference copy. Counts, lookups and the selected item
        /// are read from it, and the other three are kept identical.
        /// </summary>
        private ComboBox ComboSelectProfile { get { return this.MediaColor.cmbProfileColor; } }

        /// <summary>
        /// Points the shared profilesList at the basic-settings category, marks no service request
        /// and assigns ProfilesListInstance to itself before reading the name arrays. The result
        /// always starts with the default entry, followed by user then system names. With 2 user
        /// and 4 system names it has 7 entries; with both arrays null it has only the default
        /// entry.
        /// </summary>
        private string[] GetProfilesList()
        {

            string[] profilesUp = null;
            string[] profilesSp = null;
            string[] profiles = null;

            wndParent.m_gfxFunc.m_builder.profilesList.ProfileCategory = CUI_PROFILE_CATEGORY.CUI_PROFILE_TYPE_BASIC_SETTINGS;
            wndParent.m_gfxFunc.m_builder.profilesList.IsServiceReq = (UInt32)CUI_PROFILE_SERVICE_REQ.CUI_REQ_NOT_REQUIRED;
            wndParent.m_gfxFunc.m_builder.profilesList.ProfilesListInstance = wndParent.m_gfxFunc.m_builder.profilesList;

            profilesUp = wndParent.m_gfxFunc.m_builder.profilesList.userProfiles;
            profilesSp = wndParent.m_gfxFunc.m_builder.profilesList.systemProfiles;

            int userProfileCount = 0;
            int systemProfileCount = 0;

            if (profilesUp != null) userProfileCount = profilesUp.Length;
            if (profilesSp != null) systemProfileCount = profilesSp.Length;

            profiles = new string[userProfileCount + systemProfileCount + 1];
            profiles.SetValue(Utils.LoadResource("ProfileComboDefault"), 0);

            if (userProfileCount != 0 || systemProfileCount != 0)
            {
                // System names start after the user names. A null array counts as length 0, so the
                // offsets stay correct when either list is missing.
                if (profilesUp != null) profilesUp.CopyTo(profiles, 1);
                if (profilesSp != null) profilesSp.CopyTo(profiles, 1 + userProfileCount);
            }

            return profiles;
        }

        /// <summary>
        /// Selects the default entry and reads its data, which GetMediaProfileData fills from the
        /// live settings. It pushes that data into the UI and into each section's backup, then
        /// enables Apply only when the profile data and a fresh live read differ.
        /// </summary>
        public void UpdateMediaProfilesOnApplyFromDTCM()
        {
            if (ComboSelectProfile.Items.Count > 0)
            {
                this.SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault"));
            }

            CProfilesData profilesData = GetMediaProfileData(Utils.LoadResource("ProfileComboDefault"));
            UpdateMediaProfileDatatoUI(profilesData);
            this.MediaColor.UpdateBackupWithCurrentProfileValues(profilesData);
            MediaImage.UpdateBackupWithCurrentProfileValues(profilesData);
            this.MediaScaling.UpdateBackupWithCurrentProfileValues(profilesData);
            this.MediaGamut.UpdateBackupWithCurrentProfileValues(profilesData);
            // The comparison returns true on a difference or on a failed live read. False
            // therefore means nothing is pending, and Apply is hidden.
            if (!CompareMediaProfiledataWithCurData(profilesData.profileName))
            {
                AnimateApplyButton(Visibility.Collapsed);
            }
            else
            {
                AnimateApplyButton(Visibility.Visible);
            }
        }

        /// <summary>
        /// Removes index 0 from all four combos until the reference combo is empty, then refills
        /// them from GetProfilesList. Removing items can raise SelectionChanged. An exception stops
        /// the rebuild where it is and is only written to debug output.
        /// </summary>
        private void UpdateMediaProfilesCombo()
        {
            try
            {
                int itemCount = ComboSelectProfile.Items.Count;
                if (itemCount > 0)
                {
                    do
                    {
                        this.ProfileRemoveAt(0);
                    }
                    while (0 < ComboSelectProfile.Items.Count);
                }
                string[] profiles = GetProfilesList();
                foreach (string s in profiles)
                {
                    AddProfilestoComboBox(s);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine("Exception in Updating Profiles Combo : " + e.ToString());
            }
        }

        /// <summary>
        /// The four built-in preset names are shown by their localised resource text; any other
        /// name is added verbatim. The same text goes into all four combos at the same position,
        /// which keeps their indices aligned.
        /// </summary>
        private void AddProfilestoComboBox(string str)
        {
            if (str.Equals("Brighten Movie"))
            {
                ComboSelectProfile.Items.Add(Utils.LoadResource("MediaColorProfileBrightenMovie"));
                MediaImage.cmbProfileImage.Items.Add(Utils.LoadResource("MediaColorProfileBrightenMovie"));
                this.MediaScaling.cmbProfileScaling.Items.Add(Utils.LoadResource("MediaColorProfileBrightenMovie"));
                this.MediaGamut.cmbProfileGamut.Items.Add(Utils.LoadResource("MediaColorProfileBrightenMovie"));
            }
            else if (str.Equals("Darken Movie"))
            {
                ComboSelectProfile.Items.Add(Utils.LoadResource("MediaColorProfileDarkenMovie"));
                MediaImage.cmbProfileImage.Items.Add(Utils.LoadResource("MediaColorProfileDarkenMovie"));
                this.MediaScaling.cmbProfileScaling.Items.Add(Utils.LoadResource("MediaColorProfileDarkenMovie"));
                this.MediaGamut.cmbProfileGamut.Items.Add(Utils.LoadResource("MediaColorProfileDarkenMovie"));
            }
            else if (str.Equals("Default Profile"))
            {
                ComboSelectProfile.Items.Add(Utils.LoadResource("MediaColorProfileDefault"));
                MediaImage.cmbProfileImage.Items.Add(Utils.LoadResource("MediaColorProfileDefault"));
                this.MediaScaling.cmbProfileScaling.Items.Add(Utils.LoadResource("MediaColorProfileDefault"));
                this.MediaGamut.cmbProfileGamut.Items.Add(Utils.LoadResource("MediaColorProfileDefault"));
            }
            else if (str.Equals("Vivid Colors"))
            {
                ComboSelectProfile.Items.Add(Utils.LoadResource("MediaColorProfileVividColors"));
                MediaImage.cmbProfileImage.Items.Add(Utils.LoadResource("MediaColorProfileVividColors"));
                this.MediaScaling.cmbProfileScaling.Items.Add(Utils.LoadResource("MediaColorProfileVividColors"));
                this.MediaGamut.cmbProfileGamut.Items.Add(Utils.LoadResource("MediaColorProfileVividColors"));
            }
            else
            {
                ComboSelectProfile.Items.Add(str);
                MediaImage.cmbProfileImage.Items.Add(str);
                this.MediaScaling.cmbProfileScaling.Items.Add(str);
                this.MediaGamut.cmbProfileGamut.Items.Add(str);
            }
        }

        /// <summary>
        /// Removes the same position from all four combos. It throws if any of them has fewer items
        /// than the reference combo.
        /// </summary>
        private void ProfileRemoveAt(int removeIndex)
        {
            ComboSelectProfile.Items.RemoveAt(removeIndex);
            MediaImage.cmbProfileImage.Items.RemoveAt(removeIndex);
            this.MediaScaling.cmbProfileScaling.Items.RemoveAt(removeIndex);
            this.MediaGamut.cmbProfileGamut.Items.RemoveAt(removeIndex);
        }

        /// <summary>
        /// Exact, case-sensitive match against the raw user profile names. Every entry is scanned.
        /// A null list returns false, and a null profileName throws when the list is non-empty.
        /// </summary>
        private Boolean IsUserProfile(string profileName)
        {
            Boolean found = false;

            if (wndParent.m_gfxFunc.m_builder.profilesList.userProfiles != null)
            {
                foreach (string p in wndParent.m_gfxFunc.m_builder.profilesList.userProfiles)
                {
                    if (profileName.Equals(p))
                    {
                        found = true;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Compares against the names as shown in the combos: the localised text for the four
        /// built-in presets, the raw name otherwise. For example, with a translated Vivid Colors
        /// resource, only the translated text matches, not "Vivid Colors".
        /// </summary>
        private Boolean IsSystemProfile(string profileName)
        {
            Boolean found = false;

            if (wndParent.m_gfxFunc.m_builder.profilesList.systemProfiles != null)
            {
                foreach (string p in wndParent.m_gfxFunc.m_builder.profilesList.systemProfiles)
                {
                    string name = "";
                    if (p.Equals("Brighten Movie"))
                    {
                        name = Utils.LoadResource("MediaColorProfileBrightenMovie");
                    }
                    else if (p.Equals("Darken Movie"))
                    {
                        name = Utils.LoadResource("MediaColorProfileDarkenMovie");
                    }
                    else if (p.Equals("Default Profile"))
                    {
                        name = Utils.LoadResource("MediaColorProfileDefault");
                    }
                    else if (p.Equals("Vivid Colors"))
                    {
                        name = Utils.LoadResource("MediaColorProfileVividColors");
                    }
                    else
                    {
                        name = p;
                    }

                    if (profileName.Equals(name))
                    {
                        found = true;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Ignores case and also accepts the raw internal preset name. For example, "vivid colors"
        /// matches the Vivid Colors preset whatever the localised text is. Used to block adding or
        /// renaming onto any spelling of a preset.
        /// </summary>
        private Boolean IsSystemProfileCaseInsensitive(string profileName)
        {
            Boolean found = false;

            if (wndParent.m_gfxFunc.m_builder.profilesList.systemProfiles != null)
            {
                foreach (string p in wndParent.m_gfxFunc.m_builder.profilesList.systemProfiles)
                {
                    string name = "";
                    if (p.Equals("Brighten Movie"))
                    {
                        name = Utils.LoadResource("MediaColorProfileBrightenMovie");
                    }
                    else if (p.Equals("Darken Movie"))
                    {
                        name = Utils.LoadResource("MediaColorProfileDarkenMovie");
                    }
                    else if (p.Equals("Default Profile"))
                    {
                        name = Utils.LoadResource("MediaColorProfileDefault");
                    }
                    else if (p.Equals("Vivid Colors"))
                    {
                        name = Utils.LoadResource("MediaColorProfileVividColors");
                    }
                    else
                    {
                        name = p;
                    }

                    if (profileName.Equals(name, StringComparison.OrdinalIgnoreCase)
                        || profileName.Equals(p, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// True when the name clashes, ignoring case, with a user profile, a system preset, the
        /// default entry or the literal "Current Settings". string.Compare with true ignores case
        /// using the current culture. Checks stop after the first group that matches.
        /// </summary>
        private Boolean IsMediaProfileNameWithCaseInversion(string profileName)
        {
            Boolean found = false;
            int checkresult;
            if (wndParent.m_gfxFunc.m_builder.profilesList.userProfiles != null)
            {
                foreach (string p in wndParent.m_gfxFunc.m_builder.profilesList.userProfiles)
                {
                    checkresult = string.Compare(profileName, p, true);
                    if (checkresult == 0)
                    {
                        found = true;
                    }
                }
            }
            if (!found)
            {
                found = IsSystemProfileCaseInsensitive(profileName);
            }
            if (!found)
            {
                int checkdefaultprofile = string.Compare(profileName, Utils.LoadResource("ProfileComboDefault"), true);
                int checkcs = String.Compare(profileName, "Current Settings", true);
                if (checkdefaultprofile == 0 || checkcs == 0)
                {
                    found = true;
                }
            }
            return found;
        }

        private Boolean IsMediaProfileNameWithoutCaseInversion(string profileName)
        {
            Boolean found = false;

            if (wndParent.m_gfxFunc.m_builder.profilesList.userProfiles != null)
            {
                foreach (string p in wndParent.m_gfxFunc.m_builder.profilesList.userProfiles)
                {
                    if (profileName.Equals(p))
                    {
                        found = true;
                    }
                }
            }

            if (!found)
            {
                found = IsSystemProfile(profileName);
            }

            if (!found)
            {
                int checkdefaultprofile = string.Compare(profileName, Utils.LoadResource("ProfileComboDefault"), false);
                if (checkdefaultprofile == 0)
                {
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Returns the stored spelling of the first user profile that matches ignoring case. For
        /// example, "night" finds "Night", and MatchedProfileName becomes "Night".
        /// MatchedProfileName is left untouched when nothing matches.
        /// </summary>
        private Boolean IsMediaUserProfileNameWithCaseInversion(string profileName, ref string MatchedProfileName)
        {
            int checkresult;
            if (wndParent.m_gfxFunc.m_builder.profilesList.userProfiles != null)
            {
                foreach (string p in wndParent.m_gfxFunc.m_builder.profilesList.userProfiles)
                {
                    checkresult = string.Compare(profileName, p, true);
                    if (checkresult == 0)
                    {
                        MatchedProfileName = p;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Only length is checked: up to 32 characters is valid, and 33 is not. An empty name
        /// passes here, since callers filter it earlier. A null name throws.
        /// </summary>
        private Boolean IsMediaProfileNameValid(string profileName)
        {
            Boolean retVal = true;

            if (profileName.Length > 32)
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Loads the profile's values into every created section. The dirty flag is then cleared,
        /// because the UI now matches the profile.
        /// </summary>
        private void UpdateMediaProfileDatatoUI(CProfilesData profilesData)
        {
            if (IsMediaColorInitialized)
                 this.MediaColor.UpdateMediaProfileValuesToUI(profilesData);

            if (IsMediaImageInitialized)
                 MediaImage.UpdateMediaProfileValuesToUI(profilesData);

            if (IsMediaScalingInitialized)
                 this.MediaScaling.UpdateMediaProfileValuesToUI(profilesData);

            if (IsMediaGamutInitialized)
                 this.MediaGamut.UpdateMediaProfileValuesToUI(profilesData);

             UpdateDirtyBitForMediaProfiles(false);
        }
        
      /// <summary>
      /// Fills the shared profilesData with a GET request for the name, marking it user or system
      /// by lookup. A name that is neither keeps the previous preference. When the live read
      /// succeeds, the default entry takes the live values; other names get a non-service request.
      /// Feature support flags then come from IsMediaFeatureSupported, and a new CProfilesData is
      /// built from the shared fields.
      /// </summary>
      private CProfilesData GetMediaProfileData(string profileName)
        {
            CProfilesData profilesData = new CProfilesData();
            wndParent.m_gfxFunc.m_builder.profilesData.profileName = profileName;
            wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory = (UInt32)CUI_PROFILE_CATEGORY.CUI_PROFILE_TYPE_BASIC_SETTINGS;
            wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps = (UInt32)CUI_PROFILE_OPS.CUI_PROFILE_OP_GET;
            if (IsUserProfile(profileName))
            {
                wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.IsPresetProfile = false;
                wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.uiProfilePreference = (UInt32)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_USER;
            }
            else if (IsSystemProfile(profileName))
            {
                wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.IsPresetProfile = true;
                wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.uiProfilePreference = (UInt32)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM;
            }
            CMediaSettings mediaSettingsOutParam = new CMediaSettings();
            // When this live read fails, neither branch runs. The media data stays as the previous
            // request left it.
            bool isCurrentValues = mediaSettingsOutParam.GetAllMediaInfo();
            if (isCurrentValues)
            {
                // The default combo entry has no stored data of its own. It stands for the current
                // live settings, which is why comparing it with a live read normally finds no
                // difference.
                if (Utils.LoadResource("ProfileComboDefault") == profileName)
                {
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.IsPresetProfile = false;
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cColor = mediaSettingsOutParam.cColor;
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cQuality = mediaSettingsOutParam.cQuality;
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cScaling = mediaSettingsOutParam.cScaling;
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cGamut = mediaSettingsOutParam.cGamut;
                }
                else
                {
                    wndParent.m_gfxFunc.m_builder.profilesData.IsServiceReq = (UInt32)CUI_PROFILE_SERVICE_REQ.CUI_REQ_NOT_REQUIRED;
                    wndParent.m_gfxFunc.m_builder.profilesData.ProfilesInstance = wndParent.m_gfxFunc.m_builder.profilesData;
                }
            }
            object mediaObject = mediaSettingsOutParam;
            // Passed by ref as an object, so the supported flags are read back from mediaObject
            // after the call.
            wndParent.m_gfxFunc.IsMediaFeatureSupported(ref mediaObject);
            profilesData.mediaSettings = wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings;
            profilesData.uiProfileCategory = wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory;
            profilesData.profileName = wndParent.m_gfxFunc.m_builder.profilesData.profileName;
            profilesData.uiProfileOps = wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps;
            // Copies eleven support flags, two colour, six quality, one scaling and two gamut,
            // onto the returned data. The sections use them to decide what to show.
            profilesData.mediaSettings.mediaData.cColor.cbVideoColor.bSupported = ((CMediaSettings)mediaObject).cColor.cbVideoColor.bSupported;
            profilesData.mediaSettings.mediaData.cColor.cbTotalColorCorrection.bSupported = ((CMediaSettings)mediaObject).cColor.cbTotalColorCorrection.bSupported;
            profilesData.mediaSettings.mediaData.cQuality.cbSharpness.bSupported = ((CMediaSettings)mediaObject).cQuality.cbSharpness.bSupported;
            profilesData.mediaSettings.mediaData.cQuality.cbNoiseReduction.bSupported = ((CMediaSettings)mediaObject).cQuality.cbNoiseReduction.bSupported;
            profilesData.mediaSettings.mediaData.cQuality.cbImageStabilization.bSupported = ((CMediaSettings)mediaObject).cQuality.cbImageStabilization.bSupported;
            profilesData.mediaSettings.mediaData.cQuality.cbFilmModeDetection.bSupported = ((CMediaSettings)mediaObject).cQuality.cbFilmModeDetection.bSupported;
            profilesData.mediaSettings.mediaData.cQuality.cbSkinToneEnhancement.bSupported = ((CMediaSettings)mediaObject).cQuality.cbSkinToneEnhancement.bSupported;
            profilesData.mediaSettings.mediaData.cQuality.cbAutoContrastEnhancement.bSupported = ((CMediaSettings)mediaObject).cQuality.cbAutoContrastEnhancement.bSupported;
            profilesData.mediaSettings.mediaData.cScaling.cbNLAS.bSupported = ((CMediaSettings)mediaObject).cScaling.cbNLAS.bSupported;
            profilesData.mediaSettings.mediaData.cGamut.cbGamutCompression.bSupported = ((CMediaSettings)mediaObject).cGamut.cbGamutCompression.bSupported;
            profilesData.mediaSettings.mediaData.cGamut.cbGamutExpansion.bSupported = ((CMediaSettings)mediaObject).cGamut.cbGamutExpansion.bSupported;
            return profilesData;
        }

      /// <summary>
      /// The default entry is never saved, and system presets are never overwritten. Only user
      /// profile names reach the SET request, and only with the live settings read; a failure
      /// shows the add-error message.
      /// </summary>
      private void SaveMediaProfileData(String ProfileName)
        {
            if (wndParent == null)
                return;

            if (ProfileName != Utils.LoadResource("ProfileComboDefault"))
            {
                // Read first to learn whether the name is a preset. Presets take the early return,
                // so only user names reach the SET request below.
                CProfilesData profileData = GetMediaProfileData(ProfileName);
                if (profileData.mediaSettings.IsPresetProfile && IsSystemProfile(ProfileName))
                {
                    return;
                }
                try
                {
                    // The category, SET operation, user preference, name, preset flag and version
                    // are set before the live values are copied. ProfilesInstance is assigned only
                    // after all of them.
                    wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory = (UInt32)CUI_PROFILE_CATEGORY.CUI_PROFILE_TYPE_BASIC_SETTINGS;
                    wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps = (UInt32)CUI_PROFILE_OPS.CUI_PROFILE_OP_SET;
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.uiProfilePreference = (UInt32)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_USER;
                    wndParent.m_gfxFunc.m_builder.profilesData.profileName = ProfileName;
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.IsPresetProfile = false;
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.uiVersion = CUI_PROFILES_CONSTANTS.USER_PROFILE_VERSION;
                    CMediaSettings mediaSettingsOutParam = new CMediaSettings();
                    bool isCurrentValues = mediaSettingsOutParam.GetAllMediaInfo();
                    if (isCurrentValues)
                    {
                        wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cColor = mediaSettingsOutParam.cColor;
                        wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cQuality = mediaSettingsOutParam.cQuality;
                        wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cScaling = mediaSettingsOutParam.cScaling;
                        wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cGamut = mediaSettingsOutParam.cGamut;

                    }
                    else
                    {
                        string msg = Utils.LoadResource("ProfilesErrorInvalidData");
                        MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this,
                            WindowStartupLocation.CenterOwner, msg, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information,
                            MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
                        return;
                    }

                    // After the request is issued, the dirty flag is cleared and the combos are
                    // rebuilt. The saved name is then selected by its text; if it is missing from
                    // the rebuilt list, IndexOf gives -1 and the selection is cleared.
                    wndParent.m_gfxFunc.m_builder.profilesData.IsServiceReq = (UInt32)CUI_PROFILE_SERVICE_REQ.CUI_REQ_REQUIRED;
                    wndParent.m_gfxFunc.m_builder.profilesData.ProfilesInstance = wndParent.m_gfxFunc.m_builder.profilesData;
                    UpdateDirtyBitForMediaProfiles(false);
                    // Update profiles comboBox.
                    UpdateMediaProfilesCombo();
                    // Select the new profile in the modified Combobox.
                    this.SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(wndParent.m_gfxFunc.m_builder.profilesData.profileName);
                }
                catch (Exception)
                {
                    MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
                        Utils.LoadResource("ProfilesErrorAdd"), gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK,
                        new List<string> { Utils.LoadResource("OK") });
                }
            }
        }

        /// <summary>
        /// Sets or clears bIsValueChanged on the shared profilesData. OnProfilesApply and
        /// DetectMediaProfileChangesDuringAppClose read it. Nothing happens when there is no main
        /// window.
        /// </summary>
        public void UpdateDirtyBitForMediaProfiles(bool bSet)
        {
            if (wndParent != null)
            {
                if (bSet == true)
                {
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.bIsValueChanged = true;
                }
                else
                {
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.bIsValueChanged = false;
                }
            }
        }

        /// <summary>
        /// Returns the typed name only when the dialog result is true. Cancel or close returns the
        /// empty string, which callers treat as "do nothing".
        /// </summary>
        String LaunchMediaProfileNameDialog()
        {
            string newProfileName;
            newProfileName = string.Empty;

            CustomControls.ProfileNameDialog dialog = new CustomControls.ProfileNameDialog(MainWindow.myP, Utils.LoadResource("ProfileDialogHeaderNew"));
            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                newProfileName = dialog.ProfileName;
            }
            return newProfileName;
        }

        /// <summary>
        /// On success the combos are rebuilt and the new name is selected. An over-long name, or a
        /// failed read of the live settings, only shows the invalid-data message.
        /// </summary>
        private void CreateNewMediaProfile(String newProfileName)
        {
            if (IsMediaProfileNameValid(newProfileName))
            {
                // Same request shape as a save, but with the ADD operation and the new name.
                // ProfilesInstance is again assigned last, after the live values are copied.
                wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory = (UInt32)CUI_PROFILE_CATEGORY.CUI_PROFILE_TYPE_BASIC_SETTINGS;
                wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps = (UInt32)CUI_PROFILE_OPS.CUI_PROFILE_OP_ADD;
                wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.uiProfilePreference = (UInt32)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_USER;
                wndParent.m_gfxFunc.m_builder.profilesData.profileName = newProfileName;
                wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.uiVersion = CUI_PROFILES_CONSTANTS.USER_PROFILE_VERSION;
                wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.IsPresetProfile = false;
                CMediaSettings mediaSettingsOutParam = new CMediaSettings();
                bool isCurrentValues = mediaSettingsOutParam.GetAllMediaInfo();
                if (isCurrentValues)
                {
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cColor = mediaSettingsOutParam.cColor;
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cQuality = mediaSettingsOutParam.cQuality;
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cScaling = mediaSettingsOutParam.cScaling;
                    wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.mediaData.cGamut = mediaSettingsOutParam.cGamut;
                }
                else
                {
                    string msg = Utils.LoadResource("ProfilesErrorInvalidData");
                    MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this,
                        WindowStartupLocation.CenterOwner, msg, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information,
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
                    return;
                }

                wndParent.m_gfxFunc.m_builder.profilesData.IsServiceReq = (UInt32)CUI_PROFILE_SERVICE_REQ.CUI_REQ_REQUIRED;
                wndParent.m_gfxFunc.m_builder.profilesData.ProfilesInstance = wndParent.m_gfxFunc.m_builder.profilesData;
                // The combos are rebuilt before the new name is selected, so IndexOf can find it.
                UpdateMediaProfilesCombo();
                UpdateDirtyBitForMediaProfiles(false);
                SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(newProfileName);
                return;
            }

            string retmsgText = Utils.LoadResource("ProfilesErrorInvalidData");
            MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
                retmsgText, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK,
                new List<string> { Utils.LoadResource("OK") });
        }

        /// <summary>
        /// The getter returns null when nothing is selected. The setter selects the same item in
        /// all four combos, which can raise SelectionChanged on each.
        /// </summary>
        private string ProfilesSelectedItem
        {
            get { return ComboSelectProfile.SelectedItem as String; }
            set
            {
                ComboSelectProfile.SelectedItem = value;
                MediaImage.cmbProfileImage.SelectedItem = value;
                this.MediaScaling.cmbProfileScaling.SelectedItem = value;
                this.MediaGamut.cmbProfileGamut.SelectedItem = value;
            }
        }

        /// <summary>
        /// When the default entry or a preset is selected, a new name is asked for; otherwise the
        /// selected user profile's name is reused. A new name is created outright. A preset clash,
        /// or the default entry or "Current Settings", shows an error and restarts. The current
        /// user profile is saved directly, and another user profile is overwritten only after Yes.
        /// </summary>
        private void ValidateAndCreateNewMediaProfile()
        {
            String prstrdata = this.ProfilesSelectedItem;
            // A null selection makes IsSystemProfile throw when system profiles exist.
            // btnMediaProfileSave_Click catches that and shows the add-error message.
            if (prstrdata == Utils.LoadResource("ProfileComboDefault") || this.IsSystemProfile(prstrdata))
            {
                prstrdata = LaunchMediaProfileNameDialog();
            }

            if (string.Empty != prstrdata)
            {
                // False means no clash in any case-insensitive form, so a new profile is added
                // with the name as typed.
                if (false == IsMediaProfileNameWithCaseInversion(prstrdata))
                {
                    CreateNewMediaProfile(prstrdata);
                }
                else
                {
                    int result = string.Compare(prstrdata, Utils.LoadResource("ProfileComboDefault"), true);
                    int checkcs = string.Compare(prstrdata, "Current Settings", true);
                    if (false == IsSystemProfileCaseInsensitive(prstrdata))
                    {
                        if (result != 0 && checkcs != 0)
                        {
                            // An exact match with the selected entry means the user is saving over
                            // the profile already selected, so no overwrite question is asked.
                            if (prstrdata.Equals(ProfilesSelectedItem))
                            {
                                this.SaveMediaProfileData(prstrdata);
                            }
                            else
                            {
                                string msgText = Utils.LoadResource("ProfilesErrorAlreadyExists");
                                if (!msgText.Equals(""))
                                {
                                    MetroIntelGenericUIFramework.Common.GfxMessageBoxResult retMessageBox 
                                        = MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, msgText,
                                        gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.YesNo,
                                        new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") });
                                    // No restarts the whole flow, which asks for a name again when
                                    // the default entry or a preset is selected. Yes overwrites
                                    // the clashing profile under its stored spelling; for example,
                                    // a typed "DAY" saves to an existing "Day".
                                    if (MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.Yes != retMessageBox)
                                    {
                                        ValidateAndCreateNewMediaProfile();
                                    }
                                    else
                                    {
                                        string UserProfileName = string.Empty;
                                        if (IsMediaUserProfileNameWithCaseInversion(prstrdata, ref UserProfileName))
                                        {
                                            prstrdata = UserProfileName;
                                        }
                                        SaveMediaProfileData(prstrdata);
                                        SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(prstrdata);
                                    }
                                }
                                else
                                {
                                    // With an empty "already exists" message resource, the
                                    // overwrite happens without asking.
                                    SaveMediaProfileData(prstrdata);
                                    SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(prstrdata);
                                }
                            }
                        }
                        else
                        {
                            string msgText = Utils.LoadResource("ProfilesErrorInvalidData");
                            MetroIntelGenericUIFramework.Common.GfxMessageBoxResult retMessageBox = MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this,
                                WindowStartupLocation.CenterOwner, msgText, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, 
                                MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });

                            if (MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.OK == retMessageBox)
                            {
                                // Restarts on OK. The flow repeats until the user cancels the name
                                // dialog or picks an acceptable name.
                                ValidateAndCreateNewMediaProfile();
                            }
                        }
                    }
                    else
                    {
                        string retmsgText = Utils.LoadResource("ProfilesErrorInvalidOperation");
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxResult retMessageBox = MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this,
                                WindowStartupLocation.CenterOwner, retmsgText, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, 
                                MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });
                        if (retMessageBox == MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.OK)
                        {
                            ValidateAndCreateNewMediaProfile();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pre-fills the old name. The new name is returned only when the dialog result is true;
        /// otherwise the empty string is returned.
        /// </summary>
        string LaunchMediaProfileRenameDialog(String oldProfileName)
        {
            string profileName;
            profileName = string.Empty;

            CustomControls.ProfileNameDialog dialog = new CustomControls.ProfileNameDialog(MainWindow.myP, Utils.LoadResource("ProfileDialogHeaderRename"), true);
            dialog.ProfileName = oldProfileName;
            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                profileName = dialog.NewProfileName;
            }
            return profileName;
        }

        /// <summary>
        /// Sends a RENAME request with the old and new names. The combos are then rebuilt. If the
        /// renamed profile was the last applied one, the remembered name follows it, so Cancel
        /// still finds it. Finally the new name is selected. A name over 32 characters only shows
        /// the invalid-data message.
        /// </summary>
        private void RenameMediaProfile(String oldProfileName, String newProfileName)
        {
            if (IsMediaProfileNameValid(newProfileName) == true)
            {
                wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory = (UInt32)CUI_PROFILE_CATEGORY.CUI_PROFILE_TYPE_BASIC_SETTINGS;
                wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps = (UInt32)CUI_PROFILE_OPS.CUI_PROFILE_OP_RENAME;
                wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.uiProfilePreference = (UInt32)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_USER;
                wndParent.m_gfxFunc.m_builder.profilesData.profileName = oldProfileName;
                wndParent.m_gfxFunc.m_builder.profilesData.newProfileName = newProfileName;
                wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.uiVersion = CUI_PROFILES_CONSTANTS.USER_PROFILE_VERSION;
                wndParent.m_gfxFunc.m_builder.profilesData.IsServiceReq = (UInt32)CUI_PROFILE_SERVICE_REQ.CUI_REQ_REQUIRED;
                wndParent.m_gfxFunc.m_builder.profilesData.ProfilesInstance = wndParent.m_gfxFunc.m_builder.profilesData;
                UpdateMediaProfilesCombo();
                if (oldProfileName.Equals(LastAppliedMediaProfileName))
                    LastAppliedMediaProfileName = newProfileName;
                SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(newProfileName);
            }
            else
            {
                string msgtxt = Utils.LoadResource("ProfilesErrorInvalidData");
                MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, msgtxt,
                    gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK,
                    new List<string> { Utils.LoadResource("OK") });
            }
        }

        /// <summary>
        /// Renames the selected profile after validating the new name the same way as a save. A
        /// preset clash shows invalid-operation and restarts. The default entry or "Current
        /// Settings" shows invalid-data and restarts. A user-name clash asks Yes or No: No
        /// restarts, and Yes continues as described below.
        /// </summary>
        private void ValidateAndRenameMediaProfile()
        {
            String oldprstrdata = this.ProfilesSelectedItem;

            String newprstrdata = LaunchMediaProfileRenameDialog(oldprstrdata);

            if (string.Empty != newprstrdata)
            {
                if (false == IsMediaProfileNameWithCaseInversion(newprstrdata))
                {
                    RenameMediaProfile(oldprstrdata, newprstrdata);
                }
                else
                {
                    // Both checks ignore case with an ordinal comparison, so "current settings" is
                    // refused like "Current Settings".
                    bool isDefaultCaseInsensitive = newprstrdata.Equals(Utils.LoadResource("ProfileComboDefault"), StringComparison.OrdinalIgnoreCase);
                    bool isCsCaseInsensitive = newprstrdata.Equals("Current Settings", StringComparison.OrdinalIgnoreCase);
                    if (IsSystemProfileCaseInsensitive(newprstrdata))
                    {
                        string msgText = Utils.LoadResource("ProfilesErrorInvalidOperation");
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxResult retMessageBox = MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe
                        (this, WindowStartupLocation.CenterOwner, msgText, gfxFunc.appName,
                         MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });

                        if (MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.OK == retMessageBox)
                        {
                            ValidateAndRenameMediaProfile();
                        }
                    }
                    else if (isDefaultCaseInsensitive || isCsCaseInsensitive)
                    {
                        string msgText = Utils.LoadResource("ProfilesErrorInvalidData");
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxResult retMessageBox = MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe
                        (this, WindowStartupLocation.CenterOwner, msgText, gfxFunc.appName,
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK, new List<string> { Utils.LoadResource("OK") });

                        if (MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.OK == retMessageBox)
                        {
                            ValidateAndRenameMediaProfile();
                        }
                    }
                    else
                    {
                        if (IsMediaProfileNameWithCaseInversion(newprstrdata) == true)
                        {
                            String msgText = Utils.LoadResource("ProfilesErrorAlreadyExists");
                            if (false == msgText.Equals(string.Empty))
                            {
                                MetroIntelGenericUIFramework.Common.GfxMessageBoxResult retMessageBox = MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe
                                  (this, WindowStartupLocation.CenterOwner, msgText, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information,
                                   MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") });
                                if (MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.Yes != retMessageBox)
                                {
                                    ValidateAndRenameMediaProfile();
                                }
                                else
                                {
                                    string MatchedProfileName = string.Empty;
                                    // A case-only rename of the same profile, such as "Night" to
                                    // "night", finds "Night" equal to the old name and returns
                                    // without a request. For another user profile, the stored
                                    // spelling replaces the typed one before renaming.
                                    if (IsMediaUserProfileNameWithCaseInversion(newprstrdata, ref MatchedProfileName))
                                    {
                                        if (oldprstrdata.Equals(MatchedProfileName))
                                        {
                                            // Do nothing, as rename and profile conisdered to be same.
                                            return;
                                        }
                                        else
                                        {
                                            newprstrdata = MatchedProfileName;
                                        }
                                    }
                                    RenameMediaProfile(oldprstrdata, newprstrdata);
                                }
                            }
                            else
                            {
                                RenameMediaProfile(oldprstrdata, newprstrdata);
                            }
                        }
                        else
                        {
                            RenameMediaProfile(oldprstrdata, newprstrdata);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Offers to save only when the dirty flag is set, a profile is selected and it differs
        /// from a live read. The default entry and presets are never offered; for a user profile,
        /// Yes saves the live values into it.
        /// </summary>
        public void DetectMediaProfileChangesDuringAppClose()
        {
            if (wndParent != null && wndParent.m_gfxFunc.m_builder.profilesData != null && wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.bIsValueChanged)
            {
                String oldprstrdata = this.ProfilesSelectedItem;
                if (oldprstrdata != null && CompareMediaProfiledataWithCurData(oldprstrdata))
                {
                    if (oldprstrdata == Utils.LoadResource("ProfileComboDefault"))
                    {
                        return;
                    }
                    else if (IsSystemProfile(oldprstrdata))
                    {
                        return;
                    }
                    else
                    {
                        string msgText = Utils.LoadResource("ProfilesSaveConfirmationMessage");
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxResult retMessageBox = MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this,
                            WindowStartupLocation.CenterOwner, msgText, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information,
                            MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") });

                        if (MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.Yes == retMessageBox)
                        {
                            this.SaveMediaProfileData(oldprstrdata);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True means different. A null name counts as different. The profile is compared with the
        /// sections' backups rather than the live settings. A group whose section was never created
        /// keeps the values of a fresh CMediaSettings.
        /// </summary>
        private Boolean CompareMediaProfileDataWithBackupData(string prName)
        {
            if (prName == null)
                return true;
            CProfilesData currentData = GetMediaProfileData(prName);
            CMediaSettings backUpSettings = new CMediaSettings();
            if (IsMediaColorInitialized)
                this.MediaColor.GetBackUpColorData(ref backUpSettings.cColor);
            if (IsMediaImageInitialized)
                MediaImage.GetBackUpImageEnhancementData(ref backUpSettings.cQuality);
            if (IsMediaScalingInitialized)
                this.MediaScaling.GetBackUpScalingData(ref backUpSettings.cScaling);
            if (IsMediaGamutInitialized)
                this.MediaGamut.GetBackUpGamutData(ref backUpSettings.cGamut);

            return CompareProfileWithSettings(ref currentData, ref backUpSettings);
        }

        /// <summary>
        /// True means different. A null name, or a failed live read, counts as different, so
        /// callers show Apply or ask to save in those cases.
        /// </summary>
        private Boolean CompareMediaProfiledataWithCurData(string prName)
        {
            if (prName == null)
                return true;
            CProfilesData profileValues = GetMediaProfileData(prName);
            CMediaSettings mediaSettingsOutParam = new CMediaSettings();
            bool realstate = mediaSettingsOutParam.GetAllMediaInfo();
            if (!realstate)
                return true;
            return CompareProfileWithSettings(ref profileValues, ref mediaSettingsOutParam);
        }

      /// <summary>
      /// Returns true when any compared setting differs. Slider values count as equal while they
      /// are within one step of each other: with fStep 1, 50 and 51 are equal but 50 and 52 differ.
      /// A slider group or gamut mode is compared only when its enable flag is set in the live
      /// settings.
      /// </summary>
      private Boolean CompareProfileWithSettings(ref CProfilesData profileData, ref CMediaSettings mediaData)
        {
            Boolean retVal = false;
            // The two colour enable flags are compared in both directions before any slider
            // values.
            if (mediaData.cColor.cbVideoColor.bEnabled != profileData.mediaSettings.mediaData.cColor.cbVideoColor.bEnabled)
            {
                retVal = true;
            }
            if (mediaData.cColor.cbTotalColorCorrection.bEnabled != profileData.mediaSettings.mediaData.cColor.cbTotalColorCorrection.bEnabled)
            {
                retVal = true;
            }

            // An else-if chain: the first slider outside its step is enough, and the rest are
            // skipped. retVal is never reset to false, so the checks can be reordered without
            // changing the result. The tolerance is the live side's fStep; with fStep 0.5, 50 and
            // 50.5 are equal but 50 and 51 differ.
            if (mediaData.cColor.cbVideoColor.bEnabled)
            {
                if (Math.Abs((profileData.mediaSettings.mediaData.cColor.sdBrightness.fValue - mediaData.cColor.sdBrightness.fValue)) > mediaData.cColor.sdBrightness.fStep)
                {
                    retVal = true;
                }
                else if (Math.Abs((profileData.mediaSettings.mediaData.cColor.sdContrast.fValue - mediaData.cColor.sdContrast.fValue)) > mediaData.cColor.sdContrast.fStep)
                {
                    retVal = true;
                }
                else if (Math.Abs((profileData.mediaSettings.mediaData.cColor.sdHue.fValue - mediaData.cColor.sdHue.fValue)) > mediaData.cColor.sdHue.fStep)
                {
                    retVal = true;
                }
                else if (Math.Abs((profileData.mediaSettings.mediaData.cColor.sdSaturation.fValue - mediaData.cColor.sdSaturation.fValue)) > mediaData.cColor.sdSaturation.fStep)
                {
                    retVal = true;
                }
            }
            if (mediaData.cColor.cbTotalColorCorrection.bEnabled)
            {
                if (Math.Abs((profileData.mediaSettings.mediaData.cColor.sdRed.fValue - mediaData.cColor.sdRed.fValue)) > mediaData.cColor.sdRed.fStep)
                {
                    retVal = true;
                }
                else if (Math.Abs((profileData.mediaSettings.mediaData.cColor.sdGreen.fValue - mediaData.cColor.sdGreen.fValue)) > mediaData.cColor.sdGreen.fStep)
                {
                    retVal = true;
                }
                else if (Math.Abs((profileData.mediaSettings.mediaData.cColor.sdBlue.fValue - mediaData.cColor.sdBlue.fValue)) > mediaData.cColor.sdBlue.fStep)
                {
                    retVal = true;
                }
                else if (Math.Abs((profileData.mediaSettings.mediaData.cColor.sdMagenta.fValue - mediaData.cColor.sdMagenta.fValue)) > mediaData.cColor.sdMagenta.fStep)
                {
                    retVal = true;
                }
                else if (Math.Abs((profileData.mediaSettings.mediaData.cColor.sdYellow.fValue - mediaData.cColor.sdYellow.fValue)) > mediaData.cColor.sdYellow.fStep)
                {
                    retVal = true;
                }
                else if (Math.Abs((profileData.mediaSettings.mediaData.cColor.sdCyan.fValue - mediaData.cColor.sdCyan.fValue)) > mediaData.cColor.sdCyan.fStep)
                {
                    retVal = true;
                }
            }

            // The input range mode is compared first. The YUV range itself is compared only when
            // both sides are in CUI_ANDROID_YUV_RANGE mode; in any other mode a different YUV
            // range is ignored.
            if (profileData.mediaSettings.mediaData.cColor.uiInputRangeAppDriverSettings != mediaData.cColor.uiInputRangeAppDriverSettings)
            {
                retVal = true;
            }
            else if ((int)CUI_FEATURE_ANDROID_YUV_INPUT_RANGE.CUI_ANDROID_YUV_RANGE == mediaData.cColor.uiInputRangeAppDriverSettings)
            {
                if (profileData.mediaSettings.mediaData.cColor.uiInputYUVRange != mediaData.cColor.uiInputYUVRange)
                {
                    retVal = true;
                }
            }

            // Seven quality toggles are compared exactly, whatever state they are in.
            if (profileData.mediaSettings.mediaData.cQuality.cbAutoContrastEnhancement.bEnabled != mediaData.cQuality.cbAutoContrastEnhancement.bEnabled)
            {
                retVal = true;
            }
            if (profileData.mediaSettings.mediaData.cQuality.cbFilmModeDetection.bEnabled != mediaData.cQuality.cbFilmModeDetection.bEnabled)
            {
                     retVal = true;
            }
            if (profileData.mediaSettings.mediaData.cQuality.cbNoiseReduction.bEnabled != mediaData.cQuality.cbNoiseReduction.bEnabled)
            {
                     retVal = true;
            }
            if (profileData.mediaSettings.mediaData.cQuality.cbOptimalSharpness.bEnabled != mediaData.cQuality.cbOptimalSharpness.bEnabled)
            {
                     retVal = true;
            }
            if (profileData.mediaSettings.mediaData.cQuality.cbSkinToneEnhancement.bEnabled != mediaData.cQuality.cbSkinToneEnhancement.bEnabled)
            {
                     retVal = true;
            }
            if (profileData.mediaSettings.mediaData.cQuality.cbSharpness.bEnabled != mediaData.cQuality.cbSharpness.bEnabled)
            {
                     retVal = true;
            }
            if (profileData.mediaSettings.mediaData.cQuality.cbDenoiseAutoDetect.bEnabled != mediaData.cQuality.cbDenoiseAutoDetect.bEnabled)
            {
                retVal = true;
            }

            // The denoise sliders count only when auto-detect is enabled in the live settings.
            // Both sliders are checked independently, not as an else-if chain.
            if (mediaData.cQuality.cbDenoiseAutoDetect.bEnabled)
            {

                if (Math.Abs((profileData.mediaSettings.mediaData.cQuality.sdDenoiseLuma.fValue - mediaData.cQuality.sdDenoiseLuma.fValue)) > mediaData.cQuality.sdDenoiseLuma.fStep)
                {
                    retVal = true;
                }
                if (Math.Abs((profileData.mediaSettings.mediaData.cQuality.sdDenoiseLumaAndChroma.fValue - mediaData.cQuality.sdDenoiseLumaAndChroma.fValue)) > mediaData.cQuality.sdDenoiseLumaAndChroma.fStep)
                {
                    retVal = true;
                }
            }
            if (mediaData.cQuality.cbSharpness.bEnabled && Math.Abs((profileData.mediaSettings.mediaData.cQuality.sdSharpness.fValue - mediaData.cQuality.sdSharpness.fValue)) > mediaData.cQuality.sdSharpness.fStep)
            {
                retVal = true;
            }
            if (mediaData.cQuality.cbSkinToneEnhancement.bEnabled && Math.Abs((profileData.mediaSettings.mediaData.cQuality.sdSkinTone.fValue - mediaData.cQuality.sdSkinTone.fValue)) > mediaData.cQuality.sdSkinTone.fStep)
            {
                retVal = true;
            }

            // The three scaling sliders follow the same first-difference rule as the colour
            // sliders, and are checked only when NLAS is enabled live.
            if (mediaData.cScaling.cbNLAS.bEnabled)
            {
                if (Math.Abs((profileData.mediaSettings.mediaData.cScaling.sdHLinearRegion.fValue - mediaData.cScaling.sdHLinearRegion.fValue)) > mediaData.cScaling.sdHLinearRegion.fStep)
                {
                    retVal = true;
                }
                else if (Math.Abs((profileData.mediaSettings.mediaData.cScaling.sdNonLinearCrop.fValue - mediaData.cScaling.sdNonLinearCrop.fValue)) > mediaData.cScaling.sdNonLinearCrop.fStep)
                {
                    retVal = true;
                }
                else if (Math.Abs((profileData.mediaSettings.mediaData.cScaling.sdVerticalCrop.fValue - mediaData.cScaling.sdVerticalCrop.fValue)) > mediaData.cScaling.sdVerticalCrop.fStep)
                {
                    retVal = true;
                }
            }

            if (profileData.mediaSettings.mediaData.cGamut.cbGamutCompression.bEnabled != mediaData.cGamut.cbGamutCompression.bEnabled)
            {
                retVal = true;
            }
            if (profileData.mediaSettings.mediaData.cGamut.cbGamutExpansion.bEnabled != mediaData.cGamut.cbGamutExpansion.bEnabled)
            {
                retVal = true;
            }
            // Gamut values are compared exactly, with no step tolerance, and only for modes
            // enabled in the live settings.
            if (mediaData.cGamut.cbGamutCompression.bEnabled && profileData.mediaSettings.mediaData.cGamut.uiGamutCompressionVal != mediaData.cGamut.uiGamutCompressionVal)
            {
                retVal = true;
            }
            if (mediaData.cGamut.cbGamutExpansion.bEnabled && profileData.mediaSettings.mediaData.cGamut.uiGamutExpansionVal != mediaData.cGamut.uiGamutExpansionVal)
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Records the selected entry as the profile Cancel returns to. When the dirty flag is set
        /// and that entry is a preset, both the selection and the remembered name become the
        /// default entry, which stands for the live settings.
        /// </summary>
        public void OnProfilesApply()
        {
            if (wndParent != null)
            {
                LastAppliedMediaProfileName = ProfilesSelectedItem;
                if (wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.bIsValueChanged)
                {
                    if (IsSystemProfile(LastAppliedMediaProfileName))
                    {
                        // Setting the item raises SelectionChanged, so the selection handler
                        // reloads the UI from the default entry's data.
                        ProfilesSelectedItem = Utils.LoadResource("ProfileComboDefault");
                        LastAppliedMediaProfileName = Utils.LoadResource("ProfileComboDefault");
                    }
                }
            }
        }

        /// <summary>
        /// Selects the last applied profile, or the default entry when nothing has been applied. A
        /// name no longer in the combos gives IndexOf -1, which clears the selection.
        /// </summary>
        public void OnProfilesCancel()
        {
            if (LastAppliedMediaProfileName != null)
            {
                this.SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(LastAppliedMediaProfileName);
            }
            else
            {
                this.SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault"));
            }
        }

        /// <summary>
        /// Copies the sender's index to all four combos under the bProfileFlag guard. With more
        /// than one entry, it loads the selected profile into the UI, enables Delete and Rename
        /// only for user profiles, and disables Apply when the profile matches the backups. With
        /// only the default entry left, it disables Delete, Rename and Apply.
        /// </summary>
        public void comboMediaProfileSelector_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (bProfileFlag)
            {
                return;
            }
            ComboBox comboProfiles = sender as ComboBox;
            if (null != comboProfiles)
            {
                bProfileFlag = true;
                this.SelectedProfileIndex = comboProfiles.SelectedIndex; 
                bProfileFlag = false;
            }
            if (ComboSelectProfile.Items.Count > 1)
            {
                string prstrdata = this.ProfilesSelectedItem;
                if (prstrdata != null)
                {
                    CProfilesData profilesData = GetMediaProfileData(prstrdata);
                    // The default entry and presets cannot be deleted or renamed, so both buttons
                    // are disabled for them.
                    if (IsSystemProfile(prstrdata) || ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault")) == this.SelectedProfileIndex)
                    {
                        appBar.DisableButton(deleteButton);
                        appBar.DisableButton(renameButton);
                    }
                    else
                    {
                        appBar.EnableButton(deleteButton);
                        appBar.EnableButton(renameButton);
                        // Re-selects the loaded profile across all four combos. This runs outside
                        // the bProfileFlag guard, so the resulting events can enter this handler
                        // again.
                        this.SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(profilesData.profileName);
                    }

                    UpdateMediaProfileDatatoUI(profilesData);
                    // False means the profile equals the backups. In that case nothing is pending
                    // and Apply is hidden; when they differ, the buttons are left as they are.
                    if (!this.CompareMediaProfileDataWithBackupData(profilesData.profileName))
                    {
                        AnimateApplyButton(Visibility.Collapsed);

                        // If user selects System profiles or the app comes here after pressing Restore-Defaults 
                        if (!IsSystemProfile(prstrdata) && ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault")) != this.SelectedProfileIndex)
                        {
                            saveButton.IsEnabled = false;
                        }
                    }
                }
            }
            else if (ComboSelectProfile.Items.Count == 1)
            {
                appBar.DisableButton(deleteButton);
                appBar.DisableButton(renameButton);
                this.SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault"));
                if (bSkipUpdate == true)
                {
                    bSkipUpdate = false;
                }
                AnimateApplyButton(Visibility.Collapsed);
            }

        }

        /// <summary>
        /// Any exception from the whole create or save flow, including its recursive retries, is
        /// written to the console and reported with the add-error message.
        /// </summary>
        public void btnMediaProfileSave_Click()
        {
            try
            {
                ValidateAndCreateNewMediaProfile();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                String msgText = Utils.LoadResource("ProfilesErrorAdd");
                MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
                    msgText, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK,
                    new List<string> { Utils.LoadResource("OK") });
            }
        }

        /// <summary>
        /// Any exception from the rename flow is written to the console and reported with the
        /// rename-error message.
        /// </summary>
        public void menuItemRenameMediaProfile_Click()
        {
            try
            {
                ValidateAndRenameMediaProfile();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                String msgtxt = Utils.LoadResource("ProfilesErrorRename");
                MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
                    msgtxt, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK,
                    new List<string> { Utils.LoadResource("OK") });
            }
        }

        /// <summary>
        /// Deletes the selected entry after optional confirmation. Two or more entries must exist
        /// and the default entry must not be selected. Confirmation is asked only when the
        /// preferences enable profile warnings; otherwise deletion proceeds without asking.
        /// </summary>
        public void menuItemDeleteMediaProfile_Click()
        {
            if (ComboSelectProfile.Items.Count > 1)
            {
                if (ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault")) != this.SelectedProfileIndex)
                {
                    Boolean bResult = false;
                    Boolean bDisplayMessageBox = false;
                    if (wndParent.m_gfxFunc.m_builder.preferences.bEnableProfilesWarningMsgs)
                    {
                        bDisplayMessageBox = true;
                    }
                    if (bDisplayMessageBox)
                    {
                        String msgText = Utils.LoadResource("ProfilesDeleteConfirmationMessage");
                        MetroIntelGenericUIFramework.Common.GfxMessageBoxResult retMessageBox = MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe
                         (this, WindowStartupLocation.CenterOwner, msgText, gfxFunc.appName,
                         MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.YesNo,
                         new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") });
                        if (MetroIntelGenericUIFramework.Common.GfxMessageBoxResult.Yes == retMessageBox)
                        {
                            bResult = true;
                        }
                    }
                    if (bDisplayMessageBox == false || bResult == true)
                    {
                        try
                        {
                            wndParent.m_gfxFunc.m_builder.profilesData.uiProfileCategory = (UInt32)CUI_PROFILE_CATEGORY.CUI_PROFILE_TYPE_BASIC_SETTINGS;
                            wndParent.m_gfxFunc.m_builder.profilesData.uiProfileOps = (UInt32)CUI_PROFILE_OPS.CUI_PROFILE_OP_DELETE;
                            wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.uiProfilePreference = (UInt32)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_USER;
                            // The name is taken from the reference combo before it is rebuilt.
                            // After the rebuild, it is still available through
                            // profilesData.profileName for the comparison below.
                            wndParent.m_gfxFunc.m_builder.profilesData.profileName = ProfilesSelectedItem;
                            wndParent.m_gfxFunc.m_builder.profilesData.IsServiceReq = (UInt32)CUI_PROFILE_SERVICE_REQ.CUI_REQ_REQUIRED;
                            wndParent.m_gfxFunc.m_builder.profilesData.ProfilesInstance = wndParent.m_gfxFunc.m_builder.profilesData;
                            this.UpdateMediaProfilesCombo();
                            // If the deleted profile was the last applied one, the remembered name
                            // goes back to the default entry, which is selected. Otherwise the last
                            // applied profile is selected again.
                            if (0 < ComboSelectProfile.Items.Count)
                            {
                                if (LastAppliedMediaProfileName != null)
                                {
                                    if (LastAppliedMediaProfileName.Equals(wndParent.m_gfxFunc.m_builder.profilesData.profileName))
                                    {
                                        this.SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault"));
                                        LastAppliedMediaProfileName = Utils.LoadResource("ProfileComboDefault");
                                    }
                                    else
                                    {
                                        this.SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(LastAppliedMediaProfileName);
                                    }
                                }
                                else
                                {
                                    this.SelectedProfileIndex = ComboSelectProfile.Items.IndexOf(Utils.LoadResource("ProfileComboDefault"));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                            String msgText = Utils.LoadResource("ProfilesErrorDelete");
                            MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
                                msgText, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK,
                                new List<string> { Utils.LoadResource("OK") });
                        }
                    }
                }
                else
                {
                    // Selecting the default entry and pressing Delete ends here with the
                    // invalid-profile message.
                    String msgText = Utils.LoadResource("ProfilesErrorInvalid");
                    MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
                        msgText, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK,
                        new List<string> { Utils.LoadResource("OK") });
                    return;
                }
            }
            else
            {
                // Only the default entry exists, so there is nothing to delete.
                String msgText = Utils.LoadResource("ProfilesErrorNone");
                MetroIntelGenericUIFramework.UserControls.GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner,
                    msgText, gfxFunc.appName, MetroIntelGenericUIFramework.Common.GfxMessageBoxImage.Information, MetroIntelGenericUIFramework.Common.GfxMessageBoxButton.OK,
                    new List<string> { Utils.LoadResource("OK") });
            }
        }
        #endregion
    }
}
