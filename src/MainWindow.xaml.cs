using System;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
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

        public static bool IsLandscape = IsScreenLandscape();
        public static MainWindow myP;
        public static ResourceManager resmgr = Utils.resmgr;

        public gfxFunc m_gfxFunc;
        private MainPage currentPage;

        public MainWindow()
        {
            myP = this;
            ApplyAnimationBase.AnimateApply += AnimateApplyOnPage;
            m_gfxFunc = new gfxFunc();
            InitializeComponent();
            AddHandler(Header.HomeClickEvent, new RoutedEventHandler(HeaderHomeClick));
            AddHandler(IntelStaticTilesContainer.TileClickEvent, new RoutedEventHandler(TileClick));
            SystemEvents.DisplaySettingsChanged += DisplaySettingsChanged;
            ShowPage(new HomePage());
        }

        /// <summary>
        /// Forwards to the current page, which shows or hides its restore-defaults button.
        /// </summary>
        public void EnableRestoreDefaultButton(bool bEnable)
        {
        }

        private void ShowPage(MainPage page)
        {
            currentPage = page;
            pageHost.Children.Clear();
            pageHost.Children.Add(page);
        }

        /// <summary>
        /// Opens the page of the clicked tile; the tile's title names it.
        /// </summary>
        private void TileClick(object sender, RoutedEventArgs e)
        {
            string title = (string)((FrameworkElement)e.OriginalSource).Tag;
            MainPage page = null;
            if (title == Utils.LoadResource("DisplayDevice")) page = new Display.DisplayMainPage();
            if (page != null)
            {
                ShowPage(page);
            }
        }

        private void HeaderHomeClick(object sender, RoutedEventArgs e)
        {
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
        }

        private static bool IsScreenLandscape()
        {
            return SystemParameters.PrimaryScreenWidth >= SystemParameters.PrimaryScreenHeight;
        }

        private void DisplaySettingsChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                bool isLandscape = IsScreenLandscape();
                if (isLandscape != IsLandscape)
                {
                    IsLandscape = isLandscape;
                    currentPage.RotationChanged(isLandscape);
                }
            }));
        }
    }
}
