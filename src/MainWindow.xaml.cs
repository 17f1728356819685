/*
 * Hosts one page at a time inside pageHost, starting with HomePage, and switches pages when a tile
 * or the header's Home button is clicked. The window stores itself in the static field myP, and it
 * listens to ApplyAnimationBase.AnimateApply so that a pending change reaches the Apply button of
 * the current page. It also tracks whether the primary screen is landscape and tells the page when
 * that changes. The Media page gets extra care: its preview thread is stopped whenever it is
 * replaced or the window closes.
 */
using System;
using System.Resources;
using System.Windows;
using GfxUIMetro.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using Microsoft.Win32;

namespace GfxUIMetro
{
    /// <summary>
    /// The shell: it holds the service dispatcher and shows one page at a time, Home first.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Positions of the hotkeys in HotKeySettings.HotKeys.
        /// </summary>
        public enum HotkeyIndex
        {
            /// <summary>
            /// Each member's value is its index, from 0 for HotkeyMainUIMenu up to 11 for
            /// HotkeyGraphicsDefaults, so the order of members must stay in step with the order of
            /// the list.
            /// </summary>
            HotkeyMainUIMenu,
            HotkeyDisplaySwithching,
            HotkeyPanelFitting,
            HotkeyEnableS3D,
            HotkeyLaunchIntelGfxUI,
            HotkeyRotateZero,
            HotkeyRotate90,
            HotkeyRotate180,
            HotkeyRotate270,
            HotkeyLaunchTVWizard,
            HotkeyStaticDetection,
            HotkeyGraphicsDefaults
        }

        /// <summary>
        /// Computed once, when the type is first used, and updated later only by
        /// DisplaySettingsChanged; a square screen such as 1080x1080 counts as landscape.
        /// </summary>
        public static bool IsLandscape = IsScreenLandscape();
        public static MainWindow myP;
        public static ResourceManager resmgr = Utils.resmgr;

        public gfxFunc m_gfxFunc;
        private MainPage currentPage;

        public MainWindow()
        {
            myP = this;
            // This is a static event, so the handler keeps this window reachable for as long as
            // the subscription stays.
            ApplyAnimationBase.AnimateApply += AnimateApplyOnPage;
            m_gfxFunc = new gfxFunc();
            InitializeComponent();
            // Registering the handler on the window catches the Home click as it bubbles up from
            // the header inside the window's tree.
            AddHandler(Header.HomeClickEvent, new RoutedEventHandler(HeaderHomeClick));
            AddHandler(IntelStaticTilesContainer.TileClickEvent, new RoutedEventHandler(TileClick));
            // SystemEvents can raise this on a thread other than the UI thread, which is why the
            // handler goes through the Dispatcher.
            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;
            // After this call currentPage is never null, which HeaderHomeClick and
            // DisplaySettingsChanged depend on.
            ShowPage(new HomePage());
        }

        /// <summary>
        /// Forwards to the current page, which shows or hides its restore-defaults button.
        /// </summary>
        public void EnableRestoreDefaultButton(bool bEnable)
        {
            (currentPage as Media.MediaMainPage)?.EnableRestoreDefaultButton(bEnable);
        }

        private void ShowPage(MainPage page)
        {
            (currentPage as Media.MediaMainPage)?.AbortMediaLivePreviewThread();
            currentPage = page;
            // Clearing first keeps exactly one page in the host.
            pageHost.Children.Clear();
            pageHost.Children.Add(page);
        }

        /// <summary>
        /// Opens the page of the clicked tile; the tile's title names it.
        /// </summary>
        private void TileClick(object sender, RoutedEventArgs e)
        {
            // The tile's Tag holds its localized title, so the checks below compare against the
            // same resource strings and break if the two come from different languages.
            string title = (string)((FrameworkElement)e.OriginalSource).Tag;
            MainPage page = null;
            if (title == Utils.LoadResource("DisplayDevice"))
            {
                page = new Display.DisplayMainPage();
            }
            else if (title == Utils.LoadResource("MainWindowThreeD"))
            {
                page = new ThreeDPage.ThreeDSettingsTab();
            }
            else if (title == Utils.LoadResource("MainWindowPower"))
            {
                page = new Power.PowerPage();
            }
            else if (title == Utils.LoadResource("MainWindowTools"))
            {
                page = new Options.OptionsMainPage();
            }
            else if (title == Utils.LoadResource("MainWindowMedia"))
            {
                page = new Media.MediaMainPage();
            }
            // A title that matches none of the pages leaves the current page in place.
            if (page != null)
            {
                ShowPage(page);
            }
        }

        private void HeaderHomeClick(object sender, RoutedEventArgs e)
        {
            // When the current page is already Home, HomePageClicked is not called; otherwise that
            // page can keep the user on it by returning false.
            if (!(currentPage is HomePage) && currentPage.HomePageClicked())
            {
                ShowPage(new HomePage());
            }
        }

        /// <summary>
        /// A pending change (or its end) reaches the current page's Apply button.
        /// </summary>
        private void AnimateApplyOnPage(Visibility visibility)
        {
            (currentPage as Display.DisplayMainPage)?.AnimateApplyButton(visibility);
            // The 3D and Options pages only react to Visible; a Collapsed signal leaves their
            // Apply and Cancel buttons as they are.
            if (currentPage is ThreeDPage.ThreeDSettingsTab && visibility == Visibility.Visible)
            {
                ((ThreeDPage.ThreeDSettingsTab)currentPage).EnableApplyCancelbutton();
            }
            (currentPage as Power.PowerPage)?.AnimateApplyButton(visibility);
            if (currentPage is Options.OptionsMainPage && visibility == Visibility.Visible)
            {
                ((Options.OptionsMainPage)currentPage).EnableApplyCancelButton();
            }
            Media.MediaMainPage mediaPage = currentPage as Media.MediaMainPage;
            if (mediaPage != null)
            {
                mediaPage.AnimateApplyButton(visibility);
                // The change shows in the preview once, after the timer's 300 ms.
                mediaPage.MediaLivePreviewTimer.Start();
            }
        }

        /// <summary>
        /// On leaving, the Display or Media page offers to save a changed profile; Media stops its preview thread.
        /// </summary>
        private void MainWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            (currentPage as Display.DisplayMainPage)?.DetectDisplayProfileChangesDuringAppClose();
            Media.MediaMainPage mediaPage = currentPage as Media.MediaMainPage;
            if (mediaPage != null)
            {
                mediaPage.DetectMediaProfileChangesDuringAppClose();
                mediaPage.AbortMediaLivePreviewThread();
            }
        }

        private static bool IsScreenLandscape()
        {
            // Compares the primary screen only; the other displays do not affect the result.
            return SystemParameters.PrimaryScreenWidth >= SystemParameters.PrimaryScreenHeight;
        }

        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            // BeginInvoke queues the check on the UI thread and returns at once, so the event
            // source is not kept waiting.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                bool isLandscape = IsScreenLandscape();
                // Only a real flip, for example from 1920x1080 to 1080x1920, calls
                // RotationChanged; a change of resolution that keeps the orientation does not.
                if (isLandscape != IsLandscape)
                {
                    IsLandscape = isLandscape;
                    currentPage.RotationChanged(isLandscape);
                }
            }));
        }
    }
}
