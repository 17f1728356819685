/*
 * Reads the media settings through the builder's shared media settings instance, with a get
 * request for all media, and keeps a cloned backup of them. It then binds three sliders and an
 * on/off control to the scaling values. Each user change updates the current values, flags the
 * profile's media settings as changed and puts a set request for the scaling service, with a
 * cloned copy of the values, on that same shared instance. Restore puts each value back to its
 * default, Cancel swaps in a clone of the backup, and loading a profile replaces either the
 * current values or the backup baseline.
 */
using System.Windows;
using System.Windows.Controls;
using GfxUIMetro.CustomControls;
using ServiceLibrary;

namespace GfxUIMetro.Media
{
    /// <summary>
    /// The Image Scaling section: non-linear anamorphic scaling with its linear region and its
    /// non-linear and vertical crops (the driver's video scaling settings), sent as they change.
    /// </summary>
    public partial class MediaScaling : UserControl
    {
        private readonly MainWindow wndParent = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// The builder's media settings, or after Cancel a copy of the backup.
        /// </summary>
        private CMediaSettings mediaScalingCurrent;
        private CMediaSettings mediaScalingBackup;
        private bool isScalingSetToDefaults;

        /// <summary>
        /// Reads the settings from the driver, then builds the controls.
        /// </summary>
        public MediaScaling()
        {
            InitializeComponent();
            // This is the builder's own object, not a copy, so until Cancel replaces it, edits
            // here are edits to the builder's instance.
            mediaScalingCurrent = wndParent.m_gfxFunc.m_builder.mediaSettingsInstance;
            mediaScalingCurrent.IsServiceReq = gfxFunc.GET_REQUEST;
            mediaScalingCurrent.curService = CMediaSettings.Service.AllMedia;
            mediaScalingCurrent.MediaInstance = mediaScalingCurrent;
            // The backup is cloned before any control exists, so it holds the values as first
            // read.
            BackUpScalingValues();
            lblSelectProfileImageScaling.Text = Utils.LoadResource("MediaProfiles");

            SrvMediaData.videoScaling s = mediaScalingCurrent.cScaling;
            // Each callback reads mediaScalingCurrent.cScaling when it fires instead of capturing
            // s, so after Cancel swaps in a clone the sliders write into the new object.
            sliderHLinearRegion.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaLinearRegion"), s.sdHLinearRegion.fMin, s.sdHLinearRegion.fMax, s.sdHLinearRegion.fValue,
                value => SliderChanged(mediaScalingCurrent.cScaling.sdHLinearRegion, value), s.sdHLinearRegion.fStep);
            sliderNonLinearCrop.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaNonLinearCrop"), s.sdNonLinearCrop.fMin, s.sdNonLinearCrop.fMax, s.sdNonLinearCrop.fValue,
                value => SliderChanged(mediaScalingCurrent.cScaling.sdNonLinearCrop, value), s.sdNonLinearCrop.fStep);
            sliderVerticalCrop.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaVerticalCrop"), s.sdVerticalCrop.fMin, s.sdVerticalCrop.fMax, s.sdVerticalCrop.fValue,
                value => SliderChanged(mediaScalingCurrent.cScaling.sdVerticalCrop, value), s.sdVerticalCrop.fStep);
            // NLASChanged runs when the on/off selection changes.
            MediaUtils.InitOnOff(nlasControl, Utils.LoadResource("MediaNLAS"), s.cbNLAS, NLASChanged);

            UpdateUIControls();
            // The starting orientation comes from MainWindow.IsLandscape; LandscapeUI and
            // PortraitUI change it later.
            MediaUtils.SetOrientation(stkSelectProfile, gridSettings, MainWindow.IsLandscape);
            UpdateMediaBitmap();
        }

        private void NLASChanged(string selectedItem)
        {
            // The change is sent only when SetEnabled returns true, but the controls are refreshed
            // either way so the sliders follow the on/off state.
            if (MediaUtils.SetEnabled(mediaScalingCurrent.cScaling.cbNLAS, selectedItem == MediaUtils.OnOffItems[0]))
            {
                SetMediaScaling();
                UpdateRestoreControl();
            }
            UpdateUIControls();
        }

        private void SliderChanged(SrvMediaData.SliderData slider, double value)
        {
            // A callback carrying the value already held sends nothing and leaves the restore
            // button as it is.
            if (value != slider.fValue)
            {
                slider.fValue = value;
                SetMediaScaling();
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Hands the scaling settings to the builder, which writes them to the driver.
        /// </summary>
        private void SetMediaScaling()
        {
            CMediaSettings media = wndParent.m_gfxFunc.m_builder.mediaSettingsInstance;
            // Flags the profile's media settings as changed.
            wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.bIsValueChanged = true;
            media.IsServiceReq = gfxFunc.SET_REQUEST;
            media.curService = CMediaSettings.Service.Scaling;
            // Only the scaling part is replaced, with a clone; while both references point to one
            // object, this swaps in a fresh copy of the same values.
            media.cScaling = (SrvMediaData.videoScaling)mediaScalingCurrent.cScaling.Clone();
            media.MediaInstance = media;
        }

        /// <summary>
        /// Shows the current values; the sliders only while the scaling is on.
        /// </summary>
        private void UpdateUIControls()
        {
            SrvMediaData.videoScaling s = mediaScalingCurrent.cScaling;
            nlasControl.Select(MediaUtils.OnOffItems[s.cbNLAS.bEnabled ? 0 : 1]);
            MediaUtils.ShowSlider(sliderHLinearRegion, s.sdHLinearRegion, s.cbNLAS.bEnabled);
            MediaUtils.ShowSlider(sliderNonLinearCrop, s.sdNonLinearCrop, s.cbNLAS.bEnabled);
            MediaUtils.ShowSlider(sliderVerticalCrop, s.sdVerticalCrop, s.cbNLAS.bEnabled);
        }

        /// <summary>
        /// The restore button is enabled while the scaling or a slider differs from its default.
        /// </summary>
        public void UpdateRestoreControl()
        {
            SrvMediaData.videoScaling s = mediaScalingCurrent.cScaling;
            // Exact comparisons: if any one of the four differs, the flag is false and the button
            // is enabled.
            isScalingSetToDefaults = s.cbNLAS.bEnabled == s.cbNLAS.bDefault && s.sdHLinearRegion.fValue == s.sdHLinearRegion.fDefault
                && s.sdNonLinearCrop.fValue == s.sdNonLinearCrop.fDefault && s.sdVerticalCrop.fValue == s.sdVerticalCrop.fDefault;
            wndParent.EnableRestoreDefaultButton(!isScalingSetToDefaults);
        }

        public bool IsSetToDefaults()
        {
            // The cached flag stays false until UpdateRestoreControl has run once.
            return isScalingSetToDefaults;
        }

        public void OnRestore()
        {
            SrvMediaData.videoScaling s = mediaScalingCurrent.cScaling;
            // Only the enabled flag and the slider values are reset; the ranges and steps stay as
            // read.
            s.cbNLAS.bEnabled = s.cbNLAS.bDefault;
            s.sdHLinearRegion.fValue = s.sdHLinearRegion.fDefault;
            s.sdNonLinearCrop.fValue = s.sdNonLinearCrop.fDefault;
            s.sdVerticalCrop.fValue = s.sdVerticalCrop.fDefault;
            // The defaults are sent before the controls are refreshed and the restore button is
            // updated.
            SetMediaScaling();
            UpdateUIControls();
            UpdateRestoreControl();
        }

        /// <summary>
        /// Sends the backup again when the scaling or a slider differs from it.
        /// </summary>
        public void OnCancel()
        {
            SrvMediaData.videoScaling current = mediaScalingCurrent.cScaling, backup = mediaScalingBackup.cScaling;
            // NLAS is compared by its enabled flag alone and the sliders through Utils.AreEqual;
            // if nothing differs, nothing is sent.
            if (current.cbNLAS.bEnabled != backup.cbNLAS.bEnabled || !Utils.AreEqual(current.sdHLinearRegion, backup.sdHLinearRegion)
                || !Utils.AreEqual(current.sdNonLinearCrop, backup.sdNonLinearCrop) || !Utils.AreEqual(current.sdVerticalCrop, backup.sdVerticalCrop))
            {
                // From here on mediaScalingCurrent is a clone and no longer the builder's
                // instance; SetMediaScaling copies its scaling across.
                mediaScalingCurrent = (CMediaSettings)mediaScalingBackup.Clone();
                SetMediaScaling();
                UpdateUIControls();
            }
        }

        public void BackUpScalingValues()
        {
            mediaScalingBackup = (CMediaSettings)mediaScalingCurrent.Clone();
        }

        public void GetBackUpScalingData(ref SrvMediaData.videoScaling scalingData)
        {
            if (null != mediaScalingBackup)
            {
                // Leaves scalingData unchanged when no backup has been taken.
                scalingData = mediaScalingBackup.cScaling;
            }
        }

        /// <summary>
        /// The loaded profile's settings become the baseline that Cancel returns to.
        /// </summary>
        public void UpdateBackupWithCurrentProfileValues(CProfilesData profilesData)
        {
            // Only the backup's scaling is replaced, so a later Cancel compares against and
            // returns to the profile's values.
            mediaScalingBackup.cScaling = (SrvMediaData.videoScaling)profilesData.mediaSettings.mediaData.cScaling.Clone();
        }

        /// <summary>
        /// Takes a copy of the profile's settings, sends them and shows them.
        /// </summary>
        public void UpdateMediaProfileValuesToUI(CProfilesData profilesData)
        {
            // A clone, so later slider edits do not change the profile data.
            mediaScalingCurrent.cScaling = (SrvMediaData.videoScaling)profilesData.mediaSettings.mediaData.cScaling.Clone();
            SetMediaScaling();
            UpdateUIControls();
        }

        public void UpdateMediaBitmap()
        {
            // The preview takes the colour settings of the builder's instance, not the scaling
            // values.
            MediaUtils.ShowPreview(imgPreview, wndParent.m_gfxFunc.m_builder.mediaSettingsInstance.cColor);
        }

        public void LandscapeUI()
        {
            MediaUtils.SetOrientation(stkSelectProfile, gridSettings, true);
        }

        public void PortraitUI()
        {
            MediaUtils.SetOrientation(stkSelectProfile, gridSettings, false);
        }
    }
}
