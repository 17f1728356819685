/*
 * Edits the builder's audio model: which display able to play audio has priority, and whether
 * audio follows video. A read or a write is issued by setting IsServiceReq and then assigning the
 * model to GfxUIAudioInstance. Each read keeps a clone as a backup. Each user change edits the
 * live model and compares it with that backup to enable Apply and Cancel. Apply writes and then
 * reads again, while Cancel only reads again.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.UserControls;

namespace GfxUIMetro.Display
{
    /// <summary>
    /// The audio tab of the Display page: the display that plays the audio, among those that can,
    /// and whether audio follows video. It brings its own Apply and Cancel buttons.
    /// </summary>
    public partial class AudioSettingsTab : UserControl
    {
        private readonly DisplayMainPage page;
        private readonly AppBarButton applyButton = new AppBarButton(Utils.LoadResource("AppBarApply"), AppBarButton.AppBarButtonType.Apply);
        private readonly AppBarButton cancelButton = new AppBarButton(Utils.LoadResource("Cancel"), AppBarButton.AppBarButtonType.Cancel);
        /// <summary>
        /// One bit mask per listed display, in the same order as the names shown, so a chosen name
        /// maps back to its mask.
        /// </summary>
        private readonly List<uint> audioDevices = new List<uint>();
        private CAudio backup;

        public AudioSettingsTab(DisplayMainPage page, CommonViewModel viewModel)
        {
            InitializeComponent();
            this.page = page;
            DataContext = viewModel;
            // Every app bar click of the page arrives here, so AppButtonClick matches
            // OriginalSource against this tab's own buttons.
            page.appBar.AppButtonClick += AppButtonClick;
        }

        private CAudio Audio
        {
            get { return page.wndParent.m_gfxFunc.m_builder.AudioSettings; }
        }

        /// <summary>
        /// Reads the audio settings from the driver and shows them with nothing pending.
        /// </summary>
        public void GetAudioSettingsFromDriver()
        {
            Audio.IsServiceReq = gfxFunc.GET_REQUEST;
            Audio.GfxUIAudioInstance = Audio;
            // Cloned right after the read, so the backup equals what the driver holds until the
            // next read.
            backup = (CAudio)Audio.Clone();
            List<string> names = new List<string>();
            audioDevices.Clear();
            // Each set bit among the low 24 of AudioConfig is one display; for example 0x5 lists
            // the masks 1 and 4.
            for (int bit = 0; bit < 24; bit++)
            {
                if ((Audio.audioFeatures.AudioConfig & (1u << bit)) != 0)
                {
                    audioDevices.Add(1u << bit);
                    names.Add(Utils.GetDeviceDisplayStrings(1u << bit));
                }
            }

            audioDisplayList.Init(Utils.LoadResource("AudioPriority"), names, null, item => SettingsChanged());
            audioDisplayList.Select(Utils.GetDeviceDisplayStrings(Audio.audioFeatures.AudioPriority));
            List<string> onOff = new List<string> { Utils.LoadResource("AudioOn"), Utils.LoadResource("AudioOff") };
            audioWithVideoList.Init(Utils.LoadResource("AudioWithVideo"), onOff, 2, null, item => SettingsChanged());
            audioWithVideoList.Select(onOff[Audio.audioFeatures.AudioWtVideo != 0 ? 0 : 1]);
            // Set last, so whatever the Select calls above triggered, freshly read settings show
            // nothing pending.
            applyButton.IsEnabled = cancelButton.IsEnabled = false;
        }

        public void AddAppBarButtons()
        {
            page.appBar.ClearAppBar();
            page.appBar.AddButtons(new[] { applyButton, cancelButton });
        }

        /// <summary>
        /// Asks whether to discard a pending audio change and leave the tab; true keeps the user on
        /// the tab.
        /// </summary>
        public bool ShowDisplaySelectWarningMessage()
        {
            if (!applyButton.IsEnabled)
            {
                return false;
            }

            if (GfxMessageBoxResult.Yes != GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, Utils.LoadResource("HomePageConfirmation"), gfxFunc.appName,
                GfxMessageBoxImage.Warning, GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }))
            {
                return true;
            }

            // Yes discards the change by reading the driver again, which also resets the backup
            // and disables the buttons.
            GetAudioSettingsFromDriver();
            return false;
        }

        private void SettingsChanged()
        {
            // Find gives 0 when no mask matches the selected name, and a 0 keeps the old priority
            // in the next line.
            uint display = audioDevices.Find(device => Utils.GetDeviceDisplayStrings(device) == audioDisplayList.CurrentSelected());
            Audio.audioFeatures.AudioPriority = display == 0 ? Audio.audioFeatures.AudioPriority : display;
            Audio.audioFeatures.AudioWtVideo = audioWithVideoList.CurrentSelected() == Utils.LoadResource("AudioOn") ? 1u : 0u;
            // Returning to the values that were read disables the buttons again, since only a
            // difference from the backup enables them.
            applyButton.IsEnabled = cancelButton.IsEnabled = !Audio.Compare(backup);
        }

        private void ApplyAudioSettings()
        {
            Audio.IsServiceReq = gfxFunc.SET_REQUEST;
            Audio.GfxUIAudioInstance = Audio;
            // Reading after the write refreshes the backup, so Apply and Cancel end disabled.
            GetAudioSettingsFromDriver();
        }

        private void AppButtonClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == applyButton)
            {
                ApplyAudioSettings();
            }
            else if (e.OriginalSource == cancelButton)
            {
                GetAudioSettingsFromDriver();
            }
        }
    }
}
