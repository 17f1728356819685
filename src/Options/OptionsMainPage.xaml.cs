/*
 * Hosts the options screen, which shows one tab at a time (hotkeys, information or preferences) in
 * contentGrid and coordinates apply, cancel and leaving the page across them. The constructor
 * builds a header menu from the non-empty tab labels and shows the first entry's tab, the load
 * handler shows it again, and menu clicks swap the grid's child. Tabs are created lazily by their
 * properties, so most methods test the backing field and act only on tabs that already exist.
 * Apply, Cancel and the home-page check apply, revert or back up hotkey and preference settings
 * together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.Common;
using GfxUIMetro;
using ServiceLibrary.Utils;

namespace GfxUIMetro.Options
{
    /// <summary>
    /// Interaction logic for OptionsMainPage.xaml
    /// </summary>
    public partial class OptionsMainPage : MainPage
    {
        /// <summary>
        /// Field initializers load these labels before the constructor body runs. The menu entries
        /// are loaded again from the same keys, so matching a menu entry to a tab relies on
        /// LoadResource returning the same text for the same key.
        /// </summary>
        private string mainWindowToolsHotkeysString = Utils.LoadResource("MainWindowToolsHotkeys");
        private string mainWindowToolsInformationCenterString = Utils.LoadResource("MainWindowToolsInformationCenter");
        private string mainWindowToolsPreferencesString = Utils.LoadResource("MainWindowToolsPreferences");
        public readonly OptionsCustomizationVM optionsCustomizationVM = new OptionsCustomizationVM();

        public ObservableCollection<string> menuoptions;

        public OptionsMainPage()
        {
            InitializeComponent();

            menuoptions = new ObservableCollection<string>();

            // A tab joins the menu only when its label is non-empty, in the fixed order hotkeys,
            // information, preferences; with the hotkeys label empty, index 0 is the information
            // tab.
            if (!mainWindowToolsHotkeysString.Equals(String.Empty))
            {
                menuoptions.Add(Utils.LoadResource("MainWindowToolsHotkeys"));
            }

            if (!mainWindowToolsInformationCenterString.Equals(String.Empty))
            {
                menuoptions.Add(Utils.LoadResource("MainWindowToolsInformationCenter"));
            }

            if (!mainWindowToolsPreferencesString.Equals(String.Empty))
            {
                menuoptions.Add(Utils.LoadResource("MainWindowToolsPreferences"));
            }
            
            this.headergrid.PageTitle = gfxFunc.appName;
            
            this.DataContext = optionsCustomizationVM;

            optionsCustomizationVM.UpdateHotkeyList2Positions();
            optionsCustomizationVM.UpdateControlPositions();

            if (menuoptions.Count > 0)
            {
                headergrid.AddMenu(menuoptions, Utils.LoadResource("MainWindowTools"),
                    new MetroIntelGenericUIFramework.Common.Delegates.MenuItemClickDelegate(OptinsMenuSelectionChanged));

                // Clearing first keeps one tab in the grid; the first menu entry's tab is then
                // created through its lazy property and shown.
                contentGrid.Children.Clear();
                if (menuoptions[0].Equals(mainWindowToolsHotkeysString))
                {
                    contentGrid.Children.Add(HotkeyManagerTab);
                }

                if (menuoptions[0].Equals(mainWindowToolsInformationCenterString))
                {
                    contentGrid.Children.Add(InformationTab);
                }

                if (menuoptions[0].Equals(mainWindowToolsPreferencesString))
                {
                    contentGrid.Children.Add(PreferencesTab);
                }
            }

            // Passes the window's current orientation through RotationChanged, which acts only on
            // tabs whose IsVisible is true.
            RotationChanged(MainWindow.IsLandscape);
        }

        /// <summary>
        /// Shows the first menu entry's tab again on load. The grid is cleared first because the
        /// same tab instance is re-added, and a WPF element can have only one parent.
        /// </summary>
        private void OptionsWindowLoaded(object sender, RoutedEventArgs e)
        {
            contentGrid.Children.Clear();
            if (menuoptions[0].Equals(mainWindowToolsHotkeysString))
            {
                contentGrid.Children.Add(HotkeyManagerTab);
            }

            if (menuoptions[0].Equals(mainWindowToolsInformationCenterString))
            {
                contentGrid.Children.Add(InformationTab);
            }

            if (menuoptions[0].Equals(mainWindowToolsPreferencesString))
            {
                contentGrid.Children.Add(PreferencesTab);
            }
        }

        /// <summary>
        /// Only tabs that exist and are visible switch layout; a hidden or never-built tab keeps
        /// its previous layout.
        /// </summary>
        public override void RotationChanged(bool isLandscape)
        {
            if (isLandscape)
            {
                if (this.m_HotkeyManagerTab != null && this.m_HotkeyManagerTab.IsVisible)
                    this.m_HotkeyManagerTab.LandscapeUI();

                if (this.m_InformationTab != null && this.m_InformationTab.IsVisible)
                    this.m_InformationTab.LandscapeUI();

                if (this.m_PreferencesTab != null && this.m_PreferencesTab.IsVisible)
                    this.m_PreferencesTab.LandscapeUI();
            }
            else
            {
                if (this.m_HotkeyManagerTab != null && this.m_HotkeyManagerTab.IsVisible)
                    this.m_HotkeyManagerTab.PortraitUI();

                if (this.m_InformationTab != null && this.m_InformationTab.IsVisible)
                    this.m_InformationTab.PortraitUI();

                if (this.m_PreferencesTab != null && this.m_PreferencesTab.IsVisible)
                    this.m_PreferencesTab.PortraitUI();
            }
        }

        /// <summary>
        /// Rebuilds the hotkey list from the tab's own hkSettings, passing false; does nothing if
        /// the hotkey tab was never created.
        /// </summary>
        public void UpdateHotKeyList() 
        {
            if (m_HotkeyManagerTab != null)
            {
                this.m_HotkeyManagerTab.ShowHotkeyList(false, this.m_HotkeyManagerTab.hkSettings);
            }
        }

        /// <summary>
        /// Buttons are told apart by comparing their Tag to localized resource text, so each Tag
        /// must hold the same string LoadResource returns for that key. Sources that are not an
        /// AppBarButton are ignored.
        /// </summary>
        private void AppBarAppButtonClick(object sender, RoutedEventArgs e)
        {
            var btn = e.OriginalSource as AppBarButton;
            if (btn != null)
            {
                if (btn.Tag.Equals(Utils.LoadResource("AppBarApply")))
                {
                    string strconfirmation = Utils.LoadResource("ApplyButtonConfirmationMessage");
                    string caption = gfxFunc.appName;
                    string strCountMessage = Utils.LoadResource("ApplyButtonRevertMessage");
                    GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strconfirmation, caption,
                        GfxMessageBoxImage.Warning, GfxMessageBoxButton.YesNo, new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") },
                        true, 15, strCountMessage);

                    // Yes applies pending hotkey and preference edits; any other result reverts
                    // both tabs, the same as the Cancel button.
                    if (result == GfxMessageBoxResult.Yes)
                    {
                        if (this.m_HotkeyManagerTab != null)
                        {
                            this.m_HotkeyManagerTab.OnHotKeysApply();
                        }

                        if (this.m_PreferencesTab != null)
                        {
                            this.m_PreferencesTab.SetPreferenceData();
                        }
                    }
                    else
                    {
                        if (this.m_HotkeyManagerTab != null)
                        {
                            this.m_HotkeyManagerTab.OnHotKeysCancel(true);
                        }

                        if (this.m_PreferencesTab != null)
                        {
                            this.m_PreferencesTab.OnPreferencesCancel(true);
                        }
                    }

                    // Backup the hotkey and preferences settings
                    if (this.m_HotkeyManagerTab != null)
                        this.m_HotkeyManagerTab.BackupCurrentSettings();

                    if (this.m_PreferencesTab != null)
                        this.m_PreferencesTab.UpdateBckupPreferences();

                    // Runs after either branch, so after a revert the backups hold the restored
                    // values and the apply and cancel buttons are disabled.
                    this.DisableApplyCancelButton();
                }
                else if (btn.Tag.Equals(Utils.LoadResource("HotkeyRestoreDefaults")))
                {
                    if (this.m_HotkeyManagerTab != null)
                    {
                        this.m_HotkeyManagerTab.ResDefBtnIsClicked();
                    }
                }
                else if (btn.Tag.Equals(Utils.LoadResource("Cancel")))
                {
                    if (this.m_HotkeyManagerTab != null)
                    {
                        this.m_HotkeyManagerTab.OnHotKeysCancel(true);
                    }

                    if (this.m_PreferencesTab != null)
                    {
                        this.m_PreferencesTab.OnPreferencesCancel(true);
                    }
                    
                    this.DisableApplyCancelButton();
                }
                else if (btn.Tag.Equals(Utils.LoadResource("InformationSave")))
                {
                    // Saving works only while the information tab exists and is on screen.
                    if (this.m_InformationTab != null && this.m_InformationTab.IsVisible)
                    {
                        this.m_InformationTab.btnSaveToFile_Click();
                    }
                }
            }
        }

        /// <summary>
        /// selectedIndex indexes menuoptions, so it follows the filtered order built in the
        /// constructor; an entry that matches no label leaves the grid empty. Always returns true.
        /// </summary>
        private bool OptinsMenuSelectionChanged(int selectedIndex) 
        {
            this.contentGrid.Children.Clear();
            
            string strCategory = menuoptions[selectedIndex];

            if (strCategory.Equals(mainWindowToolsHotkeysString))
            {
                contentGrid.Children.Add(HotkeyManagerTab);
            }
            else if (strCategory.Equals(mainWindowToolsInformationCenterString))
            {
                contentGrid.Children.Add(InformationTab);
            }
            else if (strCategory.Equals(mainWindowToolsPreferencesString))
            {
                contentGrid.Children.Add(PreferencesTab);
            }

            return true;
        }

        private HotkeyManagerTab m_HotkeyManagerTab;
        /// <summary>
        /// Each tab property builds its tab on first read, passing this page as owner, and returns
        /// the same instance afterwards. Code that must not create a tab reads the m_ field
        /// instead.
        /// </summary>
        public HotkeyManagerTab HotkeyManagerTab
        {
            get
            {
                if (this.m_HotkeyManagerTab == null)
                {
                    this.m_HotkeyManagerTab = new HotkeyManagerTab(this);
                }

                return this.m_HotkeyManagerTab;
            }
        }

        public InformationTab m_InformationTab;

        private InformationTab InformationTab
        {
            get 
            {
                if (this.m_InformationTab == null)
                {
                    this.m_InformationTab = new InformationTab(this);
                }

                return this.m_InformationTab; 
            }
        }

        private PreferencesTab m_PreferencesTab;
        public PreferencesTab PreferencesTab
        {
            get
            {
                if (this.m_PreferencesTab == null)
                {
                    this.m_PreferencesTab = new PreferencesTab(this);
                }

                return this.m_PreferencesTab;
            }
        }

        /// <summary>
        /// Acts only once the hotkey tab exists and reports bInitialize. The preferences tab then
        /// gets the call either way, since the else branch reads the property and so creates that
        /// tab if it is missing.
        /// </summary>
        public void EnableApplyCancelButton() 
        {
            if (this.m_HotkeyManagerTab != null && this.m_HotkeyManagerTab.bInitialize)
            {
                this.HotkeyManagerTab.EnableApplyCancelButton();

                if (this.m_PreferencesTab != null)
                {
                    this.m_PreferencesTab.EnableApplyCancelButton();
                }
                else
                {
                    this.PreferencesTab.EnableApplyCancelButton();
                }
            }
        }

        /// <summary>
        /// Mirrors EnableApplyCancelButton, including creating the preferences tab when it does not
        /// yet exist.
        /// </summary>
        public void DisableApplyCancelButton()
        {
            if (this.m_HotkeyManagerTab != null && this.m_HotkeyManagerTab.bInitialize)
            {
                this.HotkeyManagerTab.DisableApplyCancelButton();

                if (this.m_PreferencesTab != null)
                {
                    this.m_PreferencesTab.DisableApplyCancelButton();
                }
                else
                {
                    this.PreferencesTab.DisableApplyCancelButton();
                }
            }
        }

        /// <summary>
        /// Forwards to the hotkey tab only if it has been created.
        /// </summary>
        public void UpdateDTCHValueforHotkey()
        {
            if (this.m_HotkeyManagerTab != null)
            {
                this.m_HotkeyManagerTab.UpdateDTCMValue();
            }
        }
 
        /// <summary>
        /// An uncreated tab counts as unchanged. Preferences are queried only when the hotkey tab
        /// reports no change, so a hotkey change returns true without asking the preferences tab.
        /// </summary>
        public bool IsOptionsValueChanged() 
        {
            bool bRet = false;

            if (this.m_HotkeyManagerTab != null)
            {
                bRet = this.m_HotkeyManagerTab.IsHotKeysChanged();
            }

            if (this.m_PreferencesTab != null && bRet == false)
            {
                bRet = this.m_PreferencesTab.IsPreferencesUpdated();
            }
            
            return bRet;
        }

        /// <summary>
        /// With no pending change, leaving is allowed at once. Otherwise Yes discards both tabs'
        /// edits, disables apply and cancel, and returns true, while No returns false.
        /// </summary>
        public override bool HomePageClicked()
        {
            bool bRet = false;

            string strconfirmation = Utils.LoadResource("HomePageConfirmation");
            string caption = gfxFunc.appName;
            GfxMessageBoxResult result = GfxMessageBoxResult.No;
            if (this.IsOptionsValueChanged())
            {
                result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, strconfirmation, caption,
                    GfxMessageBoxImage.Warning, GfxMessageBoxButton.YesNo, new List<string>() { Utils.LoadResource("Yes"), Utils.LoadResource("No") },
                    false, 0, String.Empty);

                if (result == GfxMessageBoxResult.Yes)
                {
                    if (this.m_HotkeyManagerTab != null)
                    {
                        this.m_HotkeyManagerTab.OnHotKeysCancel(true);
                    }

                    if (this.m_PreferencesTab != null)
                    {
                        this.m_PreferencesTab.OnPreferencesCancel(true);
                    }

                    this.DisableApplyCancelButton();

                    bRet = true;
                }
            }
            else
            {
                bRet = true;
            }

            return bRet;
        }
    }//Class
}//namespace
