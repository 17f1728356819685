using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GfxUIMetro.CustomControls;
using ServiceLibrary;

namespace GfxUIMetro.Media
{
    /// <summary>
    /// The Image Enhancement section: sharpness, noise reduction, skin tone enhancement, image
    /// stabilization, adaptive contrast enhancement and film mode detection (the driver's video
    /// quality settings), each sent to the driver as it changes.
    /// </summary>
    public partial class MediaImageEnhancement : UserControl
    {
        /// <summary>
        /// A field initializer, so it runs before the constructor body.
        /// Application.Current.MainWindow must already be a MainWindow, or the cast throws.
        /// </summary>
        private readonly MainWindow wndParent = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// The builder's media settings, or after Cancel a copy of the backup.
        /// </summary>
        private CMediaSettings mediaImageCurrent;
        /// <summary>
        /// A clone, so edits to the current settings do not reach it; Cancel goes back to it.
        /// </summary>
        private CMediaSettings mediaImageBackup;
        /// <summary>
        /// Only UpdateRestoreControl sets it; until then it is false.
        /// </summary>
        private bool isImageSetToDefaults;
        /// <summary>
        /// Positions matter: 0 is off, 1 optimal, 2 custom, matching SharpnessIndex and
        /// SharpnessChanged.
        /// </summary>
        private readonly ObservableCollection<string> sharpnessItems = new ObservableCollection<string> { Utils.LoadResource("TCCOff"), Utils.LoadResource("MediaOptimal"), Utils.LoadResource("MediaCustom") };
        /// <summary>
        /// Positions matter: 0 is off, 1 on, 2 auto detect, matching NoiseIndex and NoiseChanged.
        /// </summary>
        private readonly ObservableCollection<string> noiseItems = new ObservableCollection<string> { Utils.LoadResource("TCCOff"), Utils.LoadResource("TCCOn"), Utils.LoadResource("MediaAutoDetect") };

        /// <summary>
        /// Reads the settings from the driver, then builds the controls; the rows follow the
        /// customization view model.
        /// </summary>
        public MediaImageEnhancement(MediaImageEnhancementCustomizationVM mediaImageEnhancementCustomizationVM)
        {
            InitializeComponent();
            DataContext = mediaImageEnhancementCustomizationVM;
            mediaImageCurrent = wndParent.m_gfxFunc.m_builder.mediaSettingsInstance;
            // Request type and service are set before MediaInstance is assigned, the assignment
            // that acts on them.
            mediaImageCurrent.IsServiceReq = gfxFunc.GET_REQUEST;
            mediaImageCurrent.curService = CMediaSettings.Service.AllMedia;
            mediaImageCurrent.MediaInstance = mediaImageCurrent;
            // Taken after the read, so Cancel returns to the driver's values.
            BackUpImageEnhancementValues();
            lblSelectProfileImageEnhancement.Text = Utils.LoadResource("MediaProfiles");

            // The handlers read mediaImageCurrent.cQuality afresh instead of q, because
            // SetMediaQuality and OnCancel can replace that object and q would then be stale.
            SrvMediaData.videoQuality q = mediaImageCurrent.cQuality;
            sliderSharpness.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaSharpness"), q.sdSharpness.fMin, q.sdSharpness.fMax, q.sdSharpness.fValue,
                value => SliderChanged(mediaImageCurrent.cQuality.sdSharpness, value), q.sdSharpness.fStep);
            sliderSkinTone.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaSkinTone"), q.sdSkinTone.fMin, q.sdSkinTone.fMax, q.sdSkinTone.fValue,
                value => SliderChanged(mediaImageCurrent.cQuality.sdSkinTone, value), q.sdSkinTone.fStep);
            sliderDenoiseLuma.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaDenoiseLuma"), q.sdDenoiseLuma.fMin, q.sdDenoiseLuma.fMax, q.sdDenoiseLuma.fValue,
                value => SliderChanged(mediaImageCurrent.cQuality.sdDenoiseLuma, value), q.sdDenoiseLuma.fStep);
            sliderDenoiseLumaAndChroma.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaDenoiseLumaAndChroma"), q.sdDenoiseLumaAndChroma.fMin, q.sdDenoiseLumaAndChroma.fMax,
                q.sdDenoiseLumaAndChroma.fValue, value => SliderChanged(mediaImageCurrent.cQuality.sdDenoiseLumaAndChroma, value), q.sdDenoiseLumaAndChroma.fStep);

            sharpnessControl.Visibility = q.cbSharpness.bSupported ? Visibility.Visible : Visibility.Collapsed;
            sharpnessControl.Init(Utils.LoadResource("MediaSharpness"), sharpnessItems, sharpnessItems[SharpnessIndex(q)], SharpnessChanged);
            noiseControl.Visibility = q.cbNoiseReduction.bSupported ? Visibility.Visible : Visibility.Collapsed;
            noiseControl.Init(Utils.LoadResource("MediaNoiseReduction"), noiseItems, noiseItems[NoiseIndex(q)], NoiseChanged);
            MediaUtils.InitOnOff(skinToneControl, Utils.LoadResource("MediaSkinTone"), q.cbSkinToneEnhancement, item => FeatureChanged(mediaImageCurrent.cQuality.cbSkinToneEnhancement, item));
            MediaUtils.InitOnOff(imageStabilizationControl, Utils.LoadResource("MediaImageStabilization"), q.cbImageStabilization, item => FeatureChanged(mediaImageCurrent.cQuality.cbImageStabilization, item));
            MediaUtils.InitOnOff(aceControl, Utils.LoadResource("MediaAdaptiveContrast"), q.cbAutoContrastEnhancement, item => FeatureChanged(mediaImageCurrent.cQuality.cbAutoContrastEnhancement, item));
            MediaUtils.InitOnOff(fmdControl, Utils.LoadResource("MediaFilmModeDetection"), q.cbFilmModeDetection, item => FeatureChanged(mediaImageCurrent.cQuality.cbFilmModeDetection, item));

            // Also hides the sliders of features that are off.
            UpdateUIControls();
            MediaUtils.SetOrientation(stkSelectProfile, gridSettings, MainWindow.IsLandscape);
            UpdateMediaBitmap();
        }

        /// <summary>
        /// Sharpness is off, optimal, or custom with its slider.
        /// </summary>
        private static int SharpnessIndex(SrvMediaData.videoQuality q)
        {
            // The optimal flag counts only while sharpness is enabled: enabled with optimal gives
            // 1, enabled without it gives 2.
            return !q.cbSharpness.bEnabled ? 0 : (q.cbOptimalSharpness.bEnabled ? 1 : 2);
        }

        /// <summary>
        /// Noise reduction is off, on, or on with auto detection.
        /// </summary>
        private static int NoiseIndex(SrvMediaData.videoQuality q)
        {
            // Auto detect takes precedence over plain on, and counts only while noise reduction is
            // enabled.
            return !q.cbNoiseReduction.bEnabled ? 0 : (q.cbDenoiseAutoDetect.bEnabled ? 2 : 1);
        }

        /// <summary>
        /// Restore, the defaults check and Cancel all go by this list and the sliders list, so a
        /// new setting has to be added to both.
        /// </summary>
        private static CheckBoxFeature[] Features(SrvMediaData.videoQuality q)
        {
            return new[] { q.cbSharpness, q.cbOptimalSharpness, q.cbNoiseReduction, q.cbDenoiseAutoDetect, q.cbImageStabilization, q.cbFilmModeDetection, q.cbSkinToneEnhancement, q.cbAutoContrastEnhancement };
        }

        private static SrvMediaData.SliderData[] Sliders(SrvMediaData.videoQuality q)
        {
            return new[] { q.sdSharpness, q.sdDenoiseLuma, q.sdDenoiseLumaAndChroma, q.sdSkinTone };
        }

        private void SharpnessChanged(string selectedItem)
        {
            SrvMediaData.videoQuality q = mediaImageCurrent.cQuality;
            // The operator is | rather than ||, so both flags are always set. Going from Optimal
            // to Custom leaves cbSharpness as it is but clears cbOptimalSharpness.
            Changed(MediaUtils.SetEnabled(q.cbSharpness, selectedItem != sharpnessItems[0]) | MediaUtils.SetEnabled(q.cbOptimalSharpness, selectedItem == sharpnessItems[1]));
        }

        private void NoiseChanged(string selectedItem)
        {
            SrvMediaData.videoQuality q = mediaImageCurrent.cQuality;
            Changed(MediaUtils.SetEnabled(q.cbNoiseReduction, selectedItem != noiseItems[0]) | MediaUtils.SetEnabled(q.cbDenoiseAutoDetect, selectedItem == noiseItems[2]));
        }

        private void FeatureChanged(CheckBoxFeature feature, string selectedItem)
        {
            // OnOffItems[0] is On, as UpdateUIControls also assumes.
            Changed(MediaUtils.SetEnabled(feature, selectedItem == MediaUtils.OnOffItems[0]));
        }

        /// <summary>
        /// A choice that changed a setting sends it; the sliders then follow the choices.
        /// </summary>
        private void Changed(bool bChanged)
        {
            if (bChanged)
            {
                SetMediaQuality();
                UpdateRestoreControl();
            }
            // Runs even when nothing changed, so the controls go back to the stored values.
            UpdateUIControls();
        }

        private void SliderChanged(SrvMediaData.SliderData slider, double value)
        {
            // Exact comparison, so the same value again sends nothing.
            if (value != slider.fValue)
            {
                slider.fValue = value;
                SetMediaQuality();
                UpdateRestoreControl();
            }
        }

        /// <summary>
        /// Hands the image enhancement settings to the builder, which writes them to the driver.
        /// </summary>
        private void SetMediaQuality()
        {
            CMediaSettings media = wndParent.m_gfxFunc.m_builder.mediaSettingsInstance;
            // Marks the profile's media settings as changed.
            wndParent.m_gfxFunc.m_builder.profilesData.mediaSettings.bIsValueChanged = true;
            media.IsServiceReq = gfxFunc.SET_REQUEST;
            media.curService = CMediaSettings.Service.Quality;
            // The builder gets a clone of the data, not mediaImageCurrent's own object.
            media.cQuality = (SrvMediaData.videoQuality)mediaImageCurrent.cQuality.Clone();
            // Assigned last, after request type, service and data, because this assignment acts on
            // them.
            media.MediaInstance = media;
        }

        /// <summary>
        /// Shows the current values: the choices, and each slider while its feature is on.
        /// </summary>
        private void UpdateUIControls()
        {
            SrvMediaData.videoQuality q = mediaImageCurrent.cQuality;
            sharpnessControl.Select(sharpnessItems[SharpnessIndex(q)]);
            noiseControl.Select(noiseItems[NoiseIndex(q)]);
            skinToneControl.Select(MediaUtils.OnOffItems[q.cbSkinToneEnhancement.bEnabled ? 0 : 1]);
            imageStabilizationControl.Select(MediaUtils.OnOffItems[q.cbImageStabilization.bEnabled ? 0 : 1]);
            aceControl.Select(MediaUtils.OnOffItems[q.cbAutoContrastEnhancement.bEnabled ? 0 : 1]);
            fmdControl.Select(MediaUtils.OnOffItems[q.cbFilmModeDetection.bEnabled ? 0 : 1]);
            // The slider shows only for custom sharpness (index 2).
            MediaUtils.ShowSlider(sliderSharpness, q.sdSharpness, 2 == SharpnessIndex(q));
            MediaUtils.ShowSlider(sliderSkinTone, q.sdSkinTone, q.cbSkinToneEnhancement.bEnabled);
            // Both denoise sliders follow noise reduction, including auto detect.
            MediaUtils.ShowSlider(sliderDenoiseLuma, q.sdDenoiseLuma, q.cbNoiseReduction.bEnabled);
            MediaUtils.ShowSlider(sliderDenoiseLumaAndChroma, q.sdDenoiseLumaAndChroma, q.cbNoiseReduction.bEnabled);
        }

        /// <summary>
        /// The restore button is enabled while any feature or slider differs from its default.
        /// </summary>
        public void UpdateRestoreControl()
        {
            SrvMediaData.videoQuality q = mediaImageCurrent.cQuality;
            // Exact equality, so a slider moved one step off its default and back again counts as
            // default.
            isImageSetToDefaults = Features(q).All(f => f.bEnabled == f.bDefault) && Sliders(q).All(s => s.fValue == s.fDefault);
            // The main window forwards this only while the Media page is current.
            wndParent.EnableRestoreDefaultButton(!isImageSetToDefaults);
        }

        public bool IsSetToDefaults()
        {
            return isImageSetToDefaults;
        }

        public void OnRestore()
        {
            SrvMediaData.videoQuality q = mediaImageCurrent.cQuality;
            foreach (CheckBoxFeature feature in Features(q))
            {
                // Sends even when everything is already at default.
                feature.bEnabled = feature.bDefault;
            }
            foreach (SrvMediaData.SliderData slider in Sliders(q))
            {
                slider.fValue = slider.fDefault;
            }
            SetMediaQuality();
            UpdateUIControls();
            UpdateRestoreControl();
        }

        /// <summary>
        /// Sends the backup again when any feature or slider differs from it.
        /// </summary>
        public void OnCancel()
        {
            SrvMediaData.videoQuality current = mediaImageCurrent.cQuality, backup = mediaImageBackup.cQuality;
            // Compares only the enabled flags and the slider values, position by position;
            // defaults and support flags are not compared.
            if (!Features(current).Select(f => f.bEnabled).SequenceEqual(Features(backup).Select(f => f.bEnabled))
                || !Sliders(current).Zip(Sliders(backup), Utils.AreEqual).All(equal => equal))
            {
                // A clone, so later edits do not reach the backup and Cancel can be used again.
                mediaImageCurrent = (CMediaSettings)mediaImageBackup.Clone();
                SetMediaQuality();
                UpdateUIControls();
            }
        }

        public void BackUpImageEnhancementValues()
        {
            mediaImageBackup = (CMediaSettings)mediaImageCurrent.Clone();
        }

        public void GetBackUpImageEnhancementData(ref SrvMediaData.videoQuality qualityData)
        {
            // With no backup, qualityData keeps the value it had.
            if (null != mediaImageBackup)
            {
                qualityData = mediaImageBackup.cQuality;
            }
        }

        /// <summary>
        /// The loaded profile's settings become the baseline that Cancel returns to.
        /// </summary>
        public void UpdateBackupWithCurrentProfileValues(CProfilesData profilesData)
        {
            // Only the quality data is replaced; the rest of the backup stays.
            mediaImageBackup.cQuality = (SrvMediaData.videoQuality)profilesData.mediaSettings.mediaData.cQuality.Clone();
        }

        /// <summary>
        /// Takes a copy of the profile's settings, sends them and shows them.
        /// </summary>
        public void UpdateMediaProfileValuesToUI(CProfilesData profilesData)
        {
            mediaImageCurrent.cQuality = (SrvMediaData.videoQuality)profilesData.mediaSettings.mediaData.cQuality.Clone();
            SetMediaQuality();
            UpdateUIControls();
        }

        public void UpdateMediaBitmap()
        {
            // The preview is built from the builder's colour settings, not from this section's
            // quality values.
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
