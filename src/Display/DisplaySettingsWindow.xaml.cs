using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GfxUIMetro.Display
{
    /// <summary>
    /// The display settings tab: the display to set up, and its general and colour settings on
    /// two tabs. Both controls share the view model of the general settings.
    /// </summary>
    public partial class DisplaySettingsWindow : UserControl
    {
        public GfxUtils.SelectionChangedDelegate DisplaySelectionChangedCallBack_ForGeneralSettings, DisplaySelectionChangedCallBack_ForColor;

        public DisplaySettingsWindow()
        {
            InitializeComponent();
            lblChooseDisplay.Text = Utils.LoadResource("DisplaySelect");
            DisplayColorControlInstance.DataContext = DisplayColorControlInstance.ViewModel = DisplayGeneralSettingsControlVM;
            List<string> tabs = new List<string> { Utils.LoadResource("DisplaySettingsWindow"), Utils.LoadResource("DisplayColor") };
            DisplayFeaturesTabControl.Init(tabs.Count, tabs, tabs[0], TabChanged);
        }

        public CommonViewModel DisplayGeneralSettingsControlVM
        {
            get { return DisplayGeneralSettingsControlInstance.displayGeneralSettingsControlVM; }
        }

        /// <summary>
        /// Shows the chosen tab; restore defaults is offered on the colour tab of a display whose
        /// colour can be set.
        /// </summary>
        private void TabChanged(string tab)
        {
            bool general = tab == Utils.LoadResource("DisplaySettingsWindow");
            DisplayGeneralSettingsControlInstance.Visibility = general ? Visibility.Visible : Visibility.Collapsed;
            DisplayColorControlInstance.Visibility = general ? Visibility.Collapsed : Visibility.Visible;
            if (general)
            {
                DisplayGeneralSettingsControlInstance.RemoveRestoreDefaultOption?.Invoke();
            }
            else if (DisplayColorControlInstance.DisplayTabChanged())
            {
                DisplayColorControlInstance.ShowRestoreDeafultOption?.Invoke();
            }
        }

        private void ComboBoxChooseDisplaySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DisplaySelectionChangedCallBack_ForGeneralSettings?.Invoke();
            DisplaySelectionChangedCallBack_ForColor?.Invoke();
        }
    }
}
