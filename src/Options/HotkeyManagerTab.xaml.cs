using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.UserControls;

namespace GfxUIMetro.Options
{
    /// <summary>
    /// Turns the hotkeys on or off and records the key combination of each hotkey the device
    /// supports; the page's Apply has the driver take them.
    /// </summary>
    public partial class HotkeyManagerTab : UserControl
    {
        public HotKeySettings hkSettings;

        /// <summary>
        /// Set once the hotkey list is shown; until then the page leaves the app bar alone.
        /// </summary>
        public bool bInitialize;

        private HotKeySettings hkBackup;
        private readonly OptionsMainPage optionsMainPage;
        /// <summary>
        /// Created once per tab, and added again on each Loaded.
        /// </summary>
        private readonly AppBarButton btnApply = new AppBarButton(Utils.LoadResource("AppBarApply"), AppBarButton.AppBarButtonType.Apply);
        private readonly AppBarButton btnCancel = new AppBarButton(Utils.LoadResource("Cancel"), AppBarButton.AppBarButtonType.Cancel);
        private readonly AppBarButton btnRestoreDefaults = new AppBarButton(Utils.LoadResource("HotkeyRestoreDefaults"), AppBarButton.AppBarButtonType.RestoreDefault);

        public HotkeyManagerTab(OptionsMainPage optionsMainPage)
        {
            this.optionsMainPage = optionsMainPage;
            InitializeComponent();
            chkEnableHotkeys.Content = Utils.LoadResource("HotkeyEnableHotkeys");
            // Setting the request type and then assigning HKInstance reads the hotkeys; the backup
            // is taken after that read.
            hkSettings = MainWindow.myP.m_gfxFunc.m_builder.hkeySettings;
            hkSettings.IsServiceReq = gfxFunc.GET_REQUEST;
            hkSettings.HKInstance = hkSettings;
            BackupCurrentSettings();
            ShowHotkeyList(false, hkSettings);
            // Apply and Cancel start disabled until a change is pending.
            DisableApplyCancelButton();
        }

        private void HotkeyManagerTabLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire each time the tab comes back into the tree, so the bar is cleared
            // before the buttons are added.
            optionsMainPage.appBar.ClearAppBar();
            optionsMainPage.appBar.AddButtons(new[] { btnApply, btnCancel, btnRestoreDefaults });
            LandscapeUI();
        }

        /// <summary>
        /// The positions follow MainWindow.IsLandscape, so either orientation only refreshes them.
        /// </summary>
        public void LandscapeUI()
        {
            optionsMainPage.optionsCustomizationVM.UpdateHotkeyList2Positions();
            optionsMainPage.optionsCustomizationVM.UpdateControlPositions();
        }

        public void PortraitUI()
        {
            LandscapeUI();
        }

        /// <summary>
        /// Lists the hotkeys the device supports, half in each list, with their key combinations;
        /// with bDefaults the defaults replace them, as changes to apply.
        /// </summary>
        public void ShowHotkeyList(bool bDefaults, HotKeySettings settings)
        {
            ServiceLibrary.CDevice devices = new ServiceLibrary.CDevice();
            new ServiceLibrary.CDisplayConfig().GetAvailableDevices(ref devices);
            // The indices into HotKeys that the present devices support, in order. Unsupported
            // hotkeys are neither listed nor reset.
            uint[] supported = Enumerable.Range(0, settings.HotKeys.Length).Select(i => (uint)i).Where(i => settings.GetIsHotkeySupported(i, devices)).ToArray();
            chkEnableHotkeys.IsChecked = settings.HotkeysEnabledInt != 0;
            // While hotkeys are off, the list is still built but disabled.
            hotkeyLists.IsEnabled = settings.HotkeysEnabledInt != 0;
            hotkeyList1.Children.Clear();
            hotkeyList2.Children.Clear();
            // The first list takes the larger half. With 5 supported hotkeys, (5 + 1) / 2 = 3 go
            // in the first list and 2 in the second; with none, both lists are empty.
            for (int n = 0; n < supported.Length; n++)
            {
                HotKeySettings.HotKeyCollection hotkey = settings.HotKeys[supported[n]];
                // Only hotkeys that differ from their default are marked changed, so a restore
                // with everything at default leaves nothing pending.
                if (bDefaults && hotkey.CurrentActionID != hotkey.DefaultActionID)
                {
                    hotkey.CurrentActionID = hotkey.DefaultActionID;
                    hotkey.IsChanged = true;
                }

                Grid row = new Grid();
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200) });
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(180) });
                // Tag carries the hotkey, so the focus handler writes back to it.
                HotKeyTextBox box = new HotKeyTextBox { Text = hotkey.CurrentActionID, Tag = hotkey, Margin = new Thickness(2) };
                box.LostKeyboardFocus += HotKeyBoxLostFocus;
                Grid.SetColumn(box, 1);
                row.Children.Add(new TextBlock { Text = hotkey.StringID, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center });
                row.Children.Add(box);
                (n < (supported.Length + 1) / 2 ? hotkeyList1 : hotkeyList2).Children.Add(row);
            }

            // Set at the end of every listing, not only the first.
            bInitialize = true;
        }

        /// <summary>
        /// A box keeps a new combination once focus leaves it; the change is then pending.
        /// </summary>
        private void HotKeyBoxLostFocus(object sender, RoutedEventArgs e)
        {
            HotKeyTextBox box = (HotKeyTextBox)sender;
            HotKeySettings.HotKeyCollection hotkey = (HotKeySettings.HotKeyCollection)box.Tag;
            // Unchanged text leaves the hotkey and the request type as they are.
            if (box.Text != hotkey.CurrentActionID)
            {
                hotkey.CurrentActionID = box.Text;
                hotkey.IsChanged = true;
                hkSettings.IsServiceReq = gfxFunc.SET_REQUEST;
            }
        }

        private void EnableHotkeysClick(object sender, RoutedEventArgs e)
        {
            // An IsChecked of null counts as off.
            hkSettings.HotkeysEnabledInt = chkEnableHotkeys.IsChecked == true ? 1 : 0;
            hotkeyLists.IsEnabled = hkSettings.HotkeysEnabledInt != 0;
            hkSettings.IsServiceReq = gfxFunc.SET_REQUEST;
        }

        public void ResDefBtnIsClicked()
        {
            ShowHotkeyList(true, hkSettings);
            // If nothing differs after the reset, the request type is left as it was.
            if (IsHotKeysChanged())
            {
                hkSettings.IsServiceReq = gfxFunc.SET_REQUEST;
            }
        }

        /// <summary>
        /// The displays changed: lists again the hotkeys the device now supports.
        /// </summary>
        public void UpdateDTCMValue()
        {
            ShowHotkeyList(false, hkSettings);
        }

        public void OnHotKeysApply()
        {
            hkSettings.IsServiceReq = gfxFunc.SET_REQUEST;
            // HKInstance is assigned after SET_REQUEST is set, which sends the settings.
            hkSettings.HKInstance = hkSettings;
        }

        /// <summary>
        /// Goes back to the settings of the last backup; bShowList shows them.
        /// </summary>
        public void OnHotKeysCancel(bool bShowList)
        {
            for (int i = 0; i < hkSettings.HotKeys.Length; i++)
            {
                // Per-hotkey clones, so later edits do not reach the backup. The IsChanged flags
                // also come back from the backup.
                hkSettings.HotKeys[i] = (HotKeySettings.HotKeyCollection)hkBackup.HotKeys[i].Clone();
            }

            // The enabled state is restored from BackupHotkeysEnabledInt, not from hkBackup.
            hkSettings.HotkeysEnabledInt = hkSettings.BackupHotkeysEnabledInt;
            if (bShowList)
            {
                ShowHotkeyList(false, hkSettings);
            }
        }

        public void BackupCurrentSettings()
        {
            // The enabled state is kept apart in BackupHotkeysEnabledInt, which Cancel and
            // IsHotKeysChanged read.
            hkBackup = (HotKeySettings)hkSettings.Clone();
            hkSettings.BackupHotkeysEnabledInt = hkSettings.HotkeysEnabledInt;
        }

        public bool IsHotKeysChanged()
        {
            // A combination changed and then typed back stays counted, since nothing here clears
            // IsChanged.
            return hkSettings.HotkeysEnabledInt != hkSettings.BackupHotkeysEnabledInt || hkSettings.HotKeys.Any(k => k.IsChanged);
        }

        public void EnableApplyCancelButton()
        {
            optionsMainPage.appBar.EnableButton(btnApply);
            optionsMainPage.appBar.EnableButton(btnCancel);
        }

        public void DisableApplyCancelButton()
        {
            optionsMainPage.appBar.DisableButton(btnApply);
            optionsMainPage.appBar.DisableButton(btnCancel);
        }
    }
}
