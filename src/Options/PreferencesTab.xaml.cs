/*
 * Lets the user change the panel's two preferences through two check boxes. Each click writes
 * straight into the builder's Preferences, while a clone in BackUpDisplayData holds the last kept
 * state. The constructor takes that backup from the current preferences, then restores from it, so
 * the boxes start matched with Apply and Cancel disabled. SetPreferenceData writes the live values
 * to the registry, UpdateBckupPreferences moves the backup forward, OnPreferencesCancel restores
 * from the backup, and IsPreferencesUpdated compares the two field by field.
 */
using System.Windows;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.UserControls;

namespace GfxUIMetro.Options
{
    /// <summary>
    /// Changes the preferences the builder holds; the page's Apply keeps them for the next start,
    /// its Cancel goes back to the backup.
    /// </summary>
    public partial class PreferencesTab : UserControl
    {
        private readonly OptionsMainPage optionsMainPage;
        /// <summary>
        /// OnPreferencesCancel replaces the builder's preferences object, so every method reads
        /// m_builder.preferences afresh instead of keeping a reference to it.
        /// </summary>
        private readonly gfxFunc m_gfxFunc = MainWindow.myP.m_gfxFunc;
        private readonly AppBarButton btnApply = new AppBarButton(Utils.LoadResource("AppBarApply"), AppBarButton.AppBarButtonType.Apply);
        private readonly AppBarButton btnCancel = new AppBarButton(Utils.LoadResource("Cancel"), AppBarButton.AppBarButtonType.Cancel);

        public PreferencesTab(OptionsMainPage optionsMainPage)
        {
            this.optionsMainPage = optionsMainPage;
            InitializeComponent();
            chkVirtualKeyboard.Content = Utils.LoadResource("PreferencesVirtualKeyboard");
            chkProfilesWarning.Content = Utils.LoadResource("PreferencesProfilesWarning");
            // The backup must exist before OnPreferencesCancel clones it; passing true also fills
            // the check boxes from it.
            UpdateBckupPreferences();
            OnPreferencesCancel(true);
            DisableApplyCancelButton();
        }

        private void PreferencesTabLoaded(object sender, RoutedEventArgs e)
        {
            // The app bar is shared by the options page, so each load clears it before this tab's
            // own buttons go in.
            optionsMainPage.appBar.ClearAppBar();
            optionsMainPage.appBar.AddButtons(new[] { btnApply, btnCancel });
            LandscapeUI();
        }

        /// <summary>
        /// The positions follow MainWindow.IsLandscape, so either orientation only refreshes them.
        /// </summary>
        public void LandscapeUI()
        {
            optionsMainPage.optionsCustomizationVM.UpdateControlPositions();
        }

        public void PortraitUI()
        {
            LandscapeUI();
        }

        private void PreferenceClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and comparing with true turns an indeterminate box
            // into false.
            m_gfxFunc.m_builder.preferences.bShowVirtualKeyBorad = chkVirtualKeyboard.IsChecked == true;
            m_gfxFunc.m_builder.preferences.bEnableProfilesWarningMsgs = chkProfilesWarning.IsChecked == true;
            // Any click enables Apply and Cancel, even one that puts the values back as they were.
            optionsMainPage.EnableApplyCancelButton();
        }

        public void SetPreferenceData()
        {
            // Only writes the live values; the backup stays as it was until UpdateBckupPreferences
            // is called.
            m_gfxFunc.m_builder.preferences.Save();
        }

        /// <summary>
        /// Goes back to the preferences of the last backup; bShow shows them.
        /// </summary>
        public void OnPreferencesCancel(bool bShow)
        {
            // A clone, so later clicks on the live object leave the backup untouched; with bShow
            // false the boxes keep what they show.
            m_gfxFunc.m_builder.preferences = (Preferences)m_gfxFunc.BackUpDisplayData.bck_Preferences.Clone();
            if (bShow)
            {
                chkVirtualKeyboard.IsChecked = m_gfxFunc.m_builder.preferences.bShowVirtualKeyBorad;
                chkProfilesWarning.IsChecked = m_gfxFunc.m_builder.preferences.bEnableProfilesWarningMsgs;
            }
        }

        public void UpdateBckupPreferences()
        {
            m_gfxFunc.BackUpDisplayData.bck_Preferences = (Preferences)m_gfxFunc.m_builder.preferences.Clone();
        }

        public bool IsPreferencesUpdated()
        {
            Preferences backup = m_gfxFunc.BackUpDisplayData.bck_Preferences;
            // True when either flag differs from the backup.
            return m_gfxFunc.m_builder.preferences.bShowVirtualKeyBorad != backup.bShowVirtualKeyBorad
                || m_gfxFunc.m_builder.preferences.bEnableProfilesWarningMsgs != backup.bEnableProfilesWarningMsgs;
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
