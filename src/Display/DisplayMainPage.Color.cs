/*
 * Connects the color section of the display settings window to per-display color data.
 * InitColorControls picks the selected display's entry from colorData.colors into the shared field
 * instanceColor, then LoadGammaCurveRelatedControls copies its values into sliders and toggles.
 * The change handlers go the other way: they write slider and toggle values back into
 * instanceColor, mirror them into LastcolorData, raise the IsServiceReq flags and refresh the
 * restore-defaults button. The field m_displayGammaRampChangeEnabled is cleared while code sets
 * control values, so handlers that check it ignore those changes and only user edits are written
 * back.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Messaging;
using System.Linq;
using GfxUIMetro.CustomControls;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.CustomControls;
using ServiceLibrary;

namespace GfxUIMetro.Display
{
    public partial class DisplayMainPage : MainPage
    {
        /// <summary>
        /// Sets every color control from instanceColor. It shows or hides each section from the
        /// driver support flags and from whether its resource string is non-empty. Slider values
        /// come from the red channel, except that the channel selector chooses All or Red depending
        /// on whether the three channels agree. Hue and saturation values are loaded after the main
        /// branch, so they are refreshed whether or not gamma is supported.
        /// </summary>
        private void LoadGammaCurveRelatedControls()
        {
            // Turns off the handlers that check this flag while sliders are set below, so loading
            // values does not mark the profile dirty or raise service requests. The flag is set
            // back to true only at the end of this method.
            m_displayGammaRampChangeEnabled = false;
            // The whole color section needs driver gamma support and a non-empty "ColorSelect"
            // resource; if either fails, the else branch hides everything and removes restore
            // defaults.
            if (instanceColor.bGammaSupport && (!Utils.LoadResource("ColorSelect").Equals("")))
            {
                DisplaySettingsWindowInstance.DisplayColorControlInstance.RGB_SelectionGrid.Visibility = Visibility.Visible;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderBrightness.Visibility = Visibility.Visible;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderContrast.Visibility = Visibility.Visible;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderGamma.Visibility = Visibility.Visible;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorNoSupportControl.Visibility = Visibility.Collapsed;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.basicAdvOptions.Visibility = Visibility.Visible;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorBasicSettings.Visibility = Visibility.Visible;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorPreviewGrid.Visibility = Visibility.Visible;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.colorAccuracyControl.Visibility = Visibility.Visible;

                // The slider view-model properties return null when a slider's DataContext is not
                // a GfxSliderControlViewModel, so each block is skipped in that case and the other
                // sliders are still set.
                if (GammaSliderViewModel != null)
                {
                    // Gamma is stored as an integer scaled by 100 and shown with one decimal. A
                    // stored red value of 220 becomes 220 / 100f = 2.2, rounded to 2.2. The bounds
                    // use the same scaling, so a minimum of 30 shows as 0.3. IsGammaValueChanged
                    // reverses this when writing back.
                    GammaSliderViewModel.Value = Math.Round((double)(instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Red] / 100f), 1);
                    GammaSliderViewModel.SliderMinimum = Math.Round((double)(instanceColor.Gamma.I32MinValue / 100f), 1);
                    GammaSliderViewModel.SliderMaximum = Math.Round((double)(instanceColor.Gamma.I32MaxValue / 100f), 1);
                }

                if (BrightnessSliderViewModel != null)
                {
                    // Brightness, contrast, hue and saturation use their stored integers directly
                    // as slider values, with no scaling.
                    BrightnessSliderViewModel.Value = (double)instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Red];
                    BrightnessSliderViewModel.SliderMinimum = (double)instanceColor.Brightness.I32MinValue;
                    BrightnessSliderViewModel.SliderMaximum = (double)instanceColor.Brightness.I32MaxValue;
                }

                if (ContrastSliderViewModel != null)
                {
                    ContrastSliderViewModel.Value = (double)instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Red];
                    ContrastSliderViewModel.SliderMinimum = (double)instanceColor.Contrast.I32MinValue;
                    ContrastSliderViewModel.SliderMaximum = (double)instanceColor.Contrast.I32MaxValue;
                }

                // If all three channels match for gamma, brightness and contrast, the selector
                // shows All. If any channel differs, it shows Red, which matches the red-channel
                // values just put on the sliders.
                if (instanceColor.Gamma.IsAllColorChannelsValueSame() && instanceColor.Brightness.IsAllColorChannelsValueSame() &&
                    instanceColor.Contrast.IsAllColorChannelsValueSame())
                {
                    DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.SelectedColorOption = (int)EnumUIColorIndex.All;
                }
                else
                {
                    DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.SelectedColorOption = (int)EnumUIColorIndex.Red;
                }

                // Hue and saturation share one driver flag. Passing true can still collapse them
                // when their own resource string is empty.
                if (instanceColor.bHLSSupport)
                {
                    HideShowHueControls(true);
                    HideShowSaturationControls(true);
                }
                else
                {
                    HideShowHueControls(false);
                    HideShowSaturationControls(false);
                }

                // Wide gamut needs a non-null gamutExpansion object that reports support, plus a
                // non-empty "ColorGE" resource.
                if (instanceColor.gamutExpansion != null && instanceColor.gamutExpansion.bSupported && (!Utils.LoadResource("ColorGE").Equals("")))
                {
                    // Enable Wide gamut in case Gamut Expansion is manipulated
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.WideGamutFeature.Visibility = Visibility.Visible;
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.ViewModel.Movexvycc = 0;
                    // The slider is zero-based while the stored level starts at 1: level 3 shows
                    // as slider 2. sliderColorProcessing_ValueChanged adds the 1 back.
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderWideGamut.Value = Convert.ToInt32(instanceColor.gamutExpansion.GamutExpansionLevel) - 1;
                }
                else
                {
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.WideGamutFeature.Visibility = Visibility.Collapsed;
                    // Movexvycc is 0 when the wide gamut feature is shown and -1 when it is
                    // hidden.
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.ViewModel.Movexvycc = -1;
                }
               
                // The color accuracy toggle needs a non-null narrowGamut object with bSupported
                // and a non-empty "ColorNG" resource. Otherwise it is collapsed even though it was
                // made visible above.
                if (instanceColor.narrowGamut != null && instanceColor.narrowGamut.bSupported && (!Utils.LoadResource("ColorNG").Equals("")))
                {
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.colorAccuracyControl.Visibility = System.Windows.Visibility.Visible;
                    // The toggle is chosen by its localized label ("ISOn"/"ISOff").
                    // chkClrAccuracyclicked compares against the same "ISOn" text to read it back.
                    if (instanceColor.narrowGamut.bEnabled)
                    {
                        DisplaySettingsWindowInstance.DisplayColorControlInstance.colorAccuracyControl.Select(Utils.LoadResource("ISOn"));
                    }
                    else
                    {
                        DisplaySettingsWindowInstance.DisplayColorControlInstance.colorAccuracyControl.Select(Utils.LoadResource("ISOff"));
                    }

                }
                else
                {
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.colorAccuracyControl.Visibility = System.Windows.Visibility.Collapsed;
                }

                // The restore-defaults option is added only when the current tab's text differs
                // from the "DisplaySettingsWindow" resource and the multiple-displays window is
                // hidden. EnableOrDisableRestoreDefaults still runs in every case.
                if (!DisplaySettingsWindowInstance.DisplayFeaturesTabControl.CurrentSelected().ToString().Equals(Utils.LoadResource("DisplaySettingsWindow")) &&
                    !MultipleDisplaysWindowInstance.IsVisible)
                {
                    ShowRestoreDefaultsOption();
                }


                EnableOrDisableRestoreDefaults();
            }
            else
            {
                // Unsupported path: the no-support message replaces all color controls, and the
                // restore-defaults option is removed.
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorNoSupportControl.Visibility = Visibility.Visible;
                // Selects the first sub-tab before hiding the tab strip, so a later visit to a
                // supported display starts on that tab.
                DisplaySettingsWindowInstance.DisplayColorControlInstance.basicAdvOptions.Select(DisplaySettingsWindowInstance.DisplayColorControlInstance.subTabOptions[0]);
                DisplaySettingsWindowInstance.DisplayColorControlInstance.basicAdvOptions.Visibility = Visibility.Collapsed;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorBasicSettings.Visibility = Visibility.Collapsed;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorPreviewGrid.Visibility = Visibility.Collapsed;
                DisplaySettingsWindowInstance.DisplayColorControlInstance.colorAccuracyControl.Visibility = Visibility.Collapsed;
                HideShowSaturationControls(false);
                

                HideShowHueControls(false);

                RemoveRestoreDefaultsOption();
            }

            // Hue and saturation sliders are only filled when both objects exist and HLS is
            // supported. Each uses only its red-channel slot, because these settings are not per
            // channel.
            if (instanceColor.Hue != null && instanceColor.Saturation != null && instanceColor.bHLSSupport)
            {
                if (HueSliderViewModel != null)
                {
                    HueSliderViewModel.Value = (double)instanceColor.Hue.I32CurrentValues[(int)EnumColorChannelIndex.Red];
                    HueSliderViewModel.SliderMinimum = (double)instanceColor.Hue.I32MinValue;
                    HueSliderViewModel.SliderMaximum = (double)instanceColor.Hue.I32MaxValue;
                }

                if (SaturationSliderViewModel != null)
                {
                    SaturationSliderViewModel.Value = (double)instanceColor.Saturation.I32CurrentValues[(int)EnumColorChannelIndex.Red];
                    SaturationSliderViewModel.SliderMinimum = (double)instanceColor.Saturation.I32MinValue;
                    SaturationSliderViewModel.SliderMaximum = (double)instanceColor.Saturation.I32MaxValue;
                }

            }
            else
            {
                // Without hue or saturation data, both stay hidden, even if the branch above had
                // shown them.
                HideShowSaturationControls(false);
                HideShowHueControls(false);
            }

            // Handlers that check this flag respond to slider and toggle changes again from here
            // on.
            m_displayGammaRampChangeEnabled = true;
        }

        /// <summary>
        /// The five slider view-model properties read the slider's DataContext on each access and
        /// cast it with "as". They yield null rather than throwing when the context is missing or
        /// of another type.
        /// </summary>
        private GfxUIMetro.CustomControls.GfxSliderControlViewModel SaturationSliderViewModel
        {
            get
            {
                return DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderSaturation.DataContext as GfxUIMetro.CustomControls.GfxSliderControlViewModel;
            }
        }

        private GfxUIMetro.CustomControls.GfxSliderControlViewModel HueSliderViewModel
        {
            get
            {
                return DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderHue.DataContext as GfxUIMetro.CustomControls.GfxSliderControlViewModel;
            }
        }

        private GfxUIMetro.CustomControls.GfxSliderControlViewModel ContrastSliderViewModel
        {
            get
            {
                return DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderContrast.DataContext as GfxUIMetro.CustomControls.GfxSliderControlViewModel;
            }
        }

        private GfxUIMetro.CustomControls.GfxSliderControlViewModel BrightnessSliderViewModel
        {
            get
            {
                return DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderBrightness.DataContext as GfxUIMetro.CustomControls.GfxSliderControlViewModel;
            }
        }

        private GfxUIMetro.CustomControls.GfxSliderControlViewModel GammaSliderViewModel
        {
            get
            {
                return DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderGamma.DataContext as GfxUIMetro.CustomControls.GfxSliderControlViewModel;
            }
        }

        /// <summary>
        /// Shows hue only when the caller asks for it and the "ColorHue" resource is non-empty;
        /// every other case collapses it.
        /// </summary>
        private void HideShowHueControls(bool bShow)
        {
            if (bShow && !Utils.LoadResource("ColorHue").Equals(""))
            {
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ShowHue();
            }
            else
            {
                DisplaySettingsWindowInstance.DisplayColorControlInstance.CollapseHue();
            }
        }

        /// <summary>
        /// Same rule as for hue, using the "ColorSaturation" resource.
        /// </summary>
        private void HideShowSaturationControls(bool bShow)
        {
            if (bShow && !Utils.LoadResource("ColorSaturation").Equals(""))
            {
                DisplaySettingsWindowInstance.DisplayColorControlInstance.ShowSaturation();
            }
            else
            {
                DisplaySettingsWindowInstance.DisplayColorControlInstance.CollapseSaturation();
            }
        }

        /// <summary>
        /// Redraws the gamma ramp preview from instanceColor's current gammaRamp, without changing
        /// any stored value.
        /// </summary>
        private void chkColorPreviewClicked()
        {
            DisplaySettingsWindowInstance.DisplayColorControlInstance.PopulateGammaRamp(instanceColor.gammaRamp);
        }

        /// <summary>
        /// Writes the colorimetry toggle back into ResolutionData for the display chosen in the
        /// combo box. A service request is raised only when the stored bEnabled value really
        /// changes.
        /// </summary>
        private void chkxvYCCClicked()
        {
            int iIndex = DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex;
            try
            {
                // Nothing is written while Resolution is null or while IsInternalUpdate reports a
                // programmatic update. This plays the part of the m_displayGammaRampChangeEnabled
                // guard in the other handlers.
                if (Resolution != null && !IsInternalUpdate)
                {
                    bool bEnableORDisable = false;
                    if (ResolutionData.Resolutions[iIndex].COLORIMETRYSettings.bSupported == true)
                    {
                        // The toggle state is read by comparing its selected label with the
                        // "AudioOn" resource, the same text InitColorControls uses when it selects
                        // the toggle.
                        bool bIsOn = DisplaySettingsWindowInstance.DisplayColorControlInstance.xvyccControl.CurrentSelected().Equals(Utils.LoadResource("AudioOn")) ? true : false;
                        if (ResolutionData.Resolutions[iIndex].COLORIMETRYSettings.bEnabled != bIsOn)
                        {
                            ResolutionData.Resolutions[iIndex].COLORIMETRYSettings.bEnabled = bIsOn;
                            bEnableORDisable = true;
                        }
                    }
                    // Re-clicking the current state leaves IsServiceReq untouched, but the
                    // restore-defaults button is still re-evaluated below.
                    if (bEnableORDisable)
                    {
                        ResolutionData.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                    }
                    EnableOrDisableRestoreDefaults();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the color accuracy toggle into instanceColor.narrowGamut and marks the profile
        /// dirty. It also raises the general and narrow-gamut service requests on instanceColor and
        /// colorData.
        /// </summary>
        private void chkClrAccuracyclicked()
        {
            if (m_displayGammaRampChangeEnabled)
            {
                UpdateDirtyBitForDisplayProfiles(true);
                // The toggle is read only when narrow gamut exists and is supported. Otherwise
                // bEnabled keeps its value, but the service flags below are still raised.
                if (instanceColor.narrowGamut != null && instanceColor.narrowGamut.bSupported)
                {
                    bool bIsOn = false;

                        bIsOn = DisplaySettingsWindowInstance.DisplayColorControlInstance.colorAccuracyControl.CurrentSelected().Equals(Utils.LoadResource("ISOn")) ? true : false;                    
                    instanceColor.narrowGamut.bEnabled = bIsOn;
                }
                instanceColor.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                instanceColor.IsNGServiceReq = (uint)CStates.EnumService.Service_Enable;
                colorData.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                // Mirrors the new state into LastcolorData at the selected display's index. The
                // color change handlers in this class do the same for the settings they change.
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].narrowGamut.bEnabled = instanceColor.narrowGamut.bEnabled;
                dspSettings.DisplayInstance = dspSettings;
                EnableOrDisableRestoreDefaults();
            }
        }

        /// <summary>
        /// Builds the color section for the display selected in the combo box. It loads
        /// instanceColor and its controls, then decides how to show the gamma ramp. Last, it
        /// queries colorimetry support to label, show or hide the YCbCr/xvYCC toggle. A
        /// SelectedIndex of -1 (no display selected) leaves everything as it is.
        /// </summary>
        public void InitColorControls()
        {
            int iIndex = DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex;

            ServiceLibrary.CDevice cd = new ServiceLibrary.CDevice();
            ServiceLibrary.CheckBoxFeature colorimetry = new ServiceLibrary.CheckBoxFeature();

            uint iFlag = 0;

            if (-1 != iIndex)
            {
                // Every later handler works on instanceColor, so it must point at the chosen
                // display before the controls are loaded.
                instanceColor = colorData.colors[iIndex];
                LoadGammaCurveRelatedControls();

                // Only the blue curve is scanned. A ramp whose blue entries are all zero, or an
                // empty blue array, counts as unset. One non-zero blue point is enough to use the
                // ramp as it is.
                bool bIsGammaRampZero = true;
                if (instanceColor.gammaRamp != null)
                {
                    for (int i = 0; i < instanceColor.gammaRamp.u16Blue.Length; i++)
                    {
                        if (instanceColor.gammaRamp.u16Blue[i] != 0)
                        {
                            bIsGammaRampZero = false;
                            break;
                        }
                    }

                    if (bIsGammaRampZero == true)    // If all Gammaramp points are 0, default UI settings is displayed
                    {
                        // Records whether Apply was disabled before the gamma handler runs. The
                        // handler can make Apply available through the change it marks.
                        bool wasApplyButtonDisabled = false;
                        if (!applyButton.IsEnabled)
                        {
                            wasApplyButtonDisabled = true;
                        }
                        // The guard is back on after LoadGammaCurveRelatedControls, so this runs
                        // the gamma handler. If the slider value differs from a stored channel,
                        // the handler writes it back, raises the service requests and redraws the
                        // ramp.
                        sliderDisplayGamma_ValueChanged();
                        // Apply button should stay disabled, as the default UI needs no setting to be applied.
                        if (wasApplyButtonDisabled == true && applyButton.IsEnabled)
                        {
                            AnimateApplyButton(Visibility.Collapsed);
                        }

                    }
                    else
                    {
                        DisplaySettingsWindowInstance.DisplayColorControlInstance.PopulateGammaRamp(instanceColor.gammaRamp);
                    }
                }

                // The colorimetry query runs only when ResolutionData marks colorimetry as
                // supported for this display. The display is identified by its device ID.
                if (ResolutionData.Resolutions[iIndex].COLORIMETRYSettings.bSupported == true)
                {
                    cd.U32DeviceID = ResolutionData.Resolutions[iIndex].DisplayDev.U32DeviceID;
                    ServiceLibrary.Settings.GetCOLORIMETRYInfo(cd, ref colorimetry, ref iFlag);

                    // YCbCr is checked first, so it wins when the flags report both YCbCr and
                    // xvYCC. If neither bit is set, the Title is not assigned here and keeps its
                    // earlier text.
                    if ((iFlag & (uint)StateColorimetrySupport.Colorimetry_YCbCr) != 0)
                    {
                        DisplaySettingsWindowInstance.DisplayColorControlInstance.xvyccControl.Title = Utils.LoadResource("DisplayYCbCr");

                        MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(DisplaySettingsWindowInstance.DisplayColorControlInstance.xvyccControl, Utils.LoadResource("TT_Display_ColorEnhance_YCbCr_Gamut_CheckBox"));
                    }
                    else
                        if ((iFlag & (uint)StateColorimetrySupport.Colorimetry_xvYCC) != 0)
                        {
                            DisplaySettingsWindowInstance.DisplayColorControlInstance.xvyccControl.Title = Utils.LoadResource("DisplayxvYCC");

                            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(DisplaySettingsWindowInstance.DisplayColorControlInstance.xvyccControl, Utils.LoadResource("TT_Display_ColorEnhance_XVYCC_Gamut_CheckBox"));
                        }

                    // An empty title means no known colorimetry mode was found, so the toggle is
                    // hidden rather than shown without a label.
                    if (DisplaySettingsWindowInstance.DisplayColorControlInstance.xvyccControl.Title.Equals(""))
                    {
                        DisplaySettingsWindowInstance.DisplayColorControlInstance.CollapseXvyCC();
                    }
                    else
                    {
                        DisplaySettingsWindowInstance.DisplayColorControlInstance.ShowXvyCC();
                    }


                    // The toggle shows the driver's bEnabled state using the "AudioOn"/"AudioOff"
                    // labels, which chkxvYCCClicked reads back.
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.xvyccControl.Select(colorimetry.bEnabled ? Utils.LoadResource("AudioOn") : Utils.LoadResource("AudioOff"));
                }
                else
                {
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.CollapseXvyCC();
                }
                // The ramp preview is drawn at the end, after whichever ramp path ran above.
                DisplaySettingsWindowInstance.DisplayColorControlInstance.PopulateGammaRamp(instanceColor.gammaRamp);
            }
        }

        /// <summary>
        /// Rebuilds the whole color section when the display selection changes, unless a load is in
        /// progress and the guard is off.
        /// </summary>
        private void comboColorDevice_SelectionChanged()
        {
            if (m_displayGammaRampChangeEnabled)
            {
                InitColorControls();
            }
        }

        /// <summary>
        /// Updates the sliders for the channel just picked. The guard is off while they are set, so
        /// the gamma, brightness and contrast handlers that check it do not write those values back
        /// into other channels.
        /// </summary>
        private void comboRGBSelector_SelectionChanged()
        {
            if (m_displayGammaRampChangeEnabled)
            {
                m_displayGammaRampChangeEnabled = false;
                var selectColor = (EnumUIColorIndex)DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.SelectedColorOption;
                // The selection is stored in instanceColor along with the other settings.
                instanceColor.selectedColor = (uint)DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.SelectedColorOption;
                switch (selectColor)
                {
                    case EnumUIColorIndex.All:
                        // Switching to All when channels differ copies red into green and blue for
                        // gamma, brightness and contrast. With brightness R=10, G=20, B=30, all
                        // three become 10. If the channels already match, nothing is written and
                        // no service request is raised.
                        if (!instanceColor.Gamma.IsAllColorChannelsValueSame() || !instanceColor.Brightness.IsAllColorChannelsValueSame() ||
                            !instanceColor.Contrast.IsAllColorChannelsValueSame())
                        {
                            instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Green] =
                                instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Red];

                            instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Green] =
                               instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Red];

                            instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Green] =
                               instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Red];

                            // The sliders now show the unified red values, with gamma scaled down
                            // by 100 as it is when loading.
                            BrightnessSliderViewModel.Value = (double)instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Red];
                            ContrastSliderViewModel.Value = (double)instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Red];
                            GammaSliderViewModel.Value = Math.Round((double)(instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Red] / 100f), 1);

                            // LastcolorData receives the same Brightness, Contrast and Gamma
                            // objects held by instanceColor, and service requests are raised so
                            // the unified values get applied.
                            LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Brightness = instanceColor.Brightness;
                            LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Contrast = instanceColor.Contrast;
                            LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Gamma = instanceColor.Gamma;
                            instanceColor.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                            colorData.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                            dspSettings.DisplayInstance = dspSettings;

                            DisplaySettingsWindowInstance.DisplayColorControlInstance.PopulateGammaRamp(instanceColor.gammaRamp);
                        }
                        // In All mode, hue and saturation are shown again when their data exists
                        // and HLS is supported.
                        if (instanceColor.Hue != null && instanceColor.Saturation != null && instanceColor.bHLSSupport)
                        {
                            HideShowHueControls(true);
                            HideShowSaturationControls(true);
                        }
                        break;

                    // Single-channel cases only move that channel's stored values onto the
                    // sliders. Nothing is marked dirty until the user moves a slider.
                    case EnumUIColorIndex.Red:
                        GammaSliderViewModel.Value = Math.Round((double)(instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Red] / 100f), 1);
                        BrightnessSliderViewModel.Value = (double)instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Red];
                        ContrastSliderViewModel.Value = (double)instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Red];
                        break;

                    case EnumUIColorIndex.Green:
                        GammaSliderViewModel.Value = Math.Round((double)(instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Green] / 100f), 1);
                        BrightnessSliderViewModel.Value = (double)instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Green];
                        ContrastSliderViewModel.Value = (double)instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Green];
                        break;

                    case EnumUIColorIndex.Blue:
                        GammaSliderViewModel.Value = Math.Round((double)(instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Blue] / 100f), 1);

                        BrightnessSliderViewModel.Value = (double)instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Blue];
                        ContrastSliderViewModel.Value = (double)instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Blue];

                        break;
                }
                // The guard is restored only inside the outer if, so it is never set to true here
                // if it was off on entry.
                m_displayGammaRampChangeEnabled = true;
            }
        }

        /// <summary>
        /// Stores the wide gamut slider as a gamut expansion level, marks the profile dirty and
        /// raises the general and wide-gamut service requests.
        /// </summary>
        private void sliderColorProcessing_ValueChanged()
        {
            if (m_displayGammaRampChangeEnabled)
            {
                UpdateDirtyBitForDisplayProfiles(true);
                // Adds 1 to the zero-based slider, so slider 0 gives level 1 and slider 2 gives
                // level 3. Convert.ToUInt32 rounds a fractional value to the nearest whole number,
                // with halves going to the even one, and throws OverflowException for negative
                // values.
                instanceColor.gamutExpansion.GamutExpansionLevel = 1 + Convert.ToUInt32(DisplaySettingsWindowInstance.DisplayColorControlInstance.sliderWideGamut.Value);

                // bEnabled is set to bSupported.
                if (!instanceColor.gamutExpansion.bSupported)
                {
                    instanceColor.gamutExpansion.bEnabled = false;
                }
                else
                {
                    instanceColor.gamutExpansion.bEnabled = true;
                }

                instanceColor.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                instanceColor.IsWGServiceReq = (uint)CStates.EnumService.Service_Enable;
                colorData.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                // Level and enabled state are both mirrored into LastcolorData for the selected
                // display.
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].gamutExpansion.GamutExpansionLevel = instanceColor.gamutExpansion.GamutExpansionLevel;
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].gamutExpansion.bEnabled = instanceColor.gamutExpansion.bEnabled;
                dspSettings.DisplayInstance = dspSettings;
                EnableOrDisableRestoreDefaults();
            }
        }

        /// <summary>
        /// Copies the gamma slider into the channels named by the RGB selector and reports whether
        /// any stored channel actually changed. The result decides whether the caller raises
        /// service requests.
        /// </summary>
        private bool IsGammaValueChanged()
        {
            bool valueChanged = false;
            var selectColor = (EnumUIColorIndex)DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.SelectedColorOption;

            // This reverses the scaling used when loading: slider 2.25 rounds to 2.2 (banker's
            // rounding on .5), and 2.2 × 100 gives 220.
            int value = (int)Math.Round(Math.Round(GammaSliderViewModel.Value, 1) * 100);
            switch (selectColor)
            {
                // In All mode, a difference in any one channel rewrites all three. Slider 2.2 over
                // R=220, G=220, B=200 sets all to 220 and returns true; if all are 220 it returns
                // false.
                case EnumUIColorIndex.All:
                    if (instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Red] != value ||
                        instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Green] != value ||
                        instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Blue] != value)
                    {
                        instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Red] = instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Green] =
                            instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = value;
                        valueChanged = true;
                    }

                    break;

                // A single-channel mode compares and writes only that channel and leaves the other
                // two untouched.
                case EnumUIColorIndex.Red:
                    if (instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Red] != value)
                    {
                        instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Red] = value;
                        valueChanged = true;
                    }
                    break;

                case EnumUIColorIndex.Green:
                    if (instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Green] != value)
                    {
                        instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Green] = value;
                        valueChanged = true;
                    }
                    break;

                case EnumUIColorIndex.Blue:
                    if (instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Blue] != value)
                    {
                        instanceColor.Gamma.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = value;
                        valueChanged = true;
                    }
                    break;
            }

            return valueChanged;
        }

        /// <summary>
        /// Handles a gamma slider change. It stops while the guard is off or Gamma is null. When a
        /// channel value changed, it marks the profile dirty, raises service requests, mirrors
        /// Gamma into LastcolorData and redraws the ramp preview.
        /// </summary>
        private void sliderDisplayGamma_ValueChanged()
        {
            if (m_displayGammaRampChangeEnabled)
            {
               //Prevents further execution when gamma isn't valid
                if (instanceColor.Gamma == null)
                    return;
              
                // Calling this also writes the new value into instanceColor.Gamma, so the stored
                // curve is updated before the flags below are raised.
                bool valueChanged = IsGammaValueChanged();

                // An unchanged value, for example a slider that rounds back to the stored number,
                // causes no dirty mark and no service request.
                if (valueChanged)
                {
                    UpdateDirtyBitForDisplayProfiles(true);
                    instanceColor.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                    colorData.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                    // Do not do apply restart if others settings are enabled.
                    RotationScalingData.IsServiceReq = GfxService.NO_SERVICE;
                    LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Gamma = instanceColor.Gamma;
                    dspSettings.DisplayInstance = dspSettings;

                    // The ramp preview is redrawn from the same gammaRamp object, after the gamma
                    // channels were updated.
                    DisplaySettingsWindowInstance.DisplayColorControlInstance.PopulateGammaRamp(instanceColor.gammaRamp);
                    EnableOrDisableRestoreDefaults();
                }
            }
        }

        /// <summary>
        /// Same pattern as IsGammaValueChanged, but brightness is compared unscaled. The (int) cast
        /// drops the fraction toward zero, so 12.7 is stored as 12 and -3.5 as -3.
        /// </summary>
        private bool IsBrightnessValueChanged()
        {
            bool valueChanged = false;
            var selectColor = (EnumUIColorIndex)DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.SelectedColorOption;

            switch (selectColor)
            {
                case EnumUIColorIndex.All:
                    // In All mode, any channel that differs from the slider causes all three to be
                    // overwritten with the slider value.
                    if (instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Red] != (int)BrightnessSliderViewModel.Value ||
                        instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Green] != (int)BrightnessSliderViewModel.Value ||
                        instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Blue] != (int)BrightnessSliderViewModel.Value)
                    {
                        instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Red] = instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Green] =
                            instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = (int)BrightnessSliderViewModel.Value;
                        valueChanged = true;
                    }

                    break;

                case EnumUIColorIndex.Red:
                    if (instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Red] != (int)BrightnessSliderViewModel.Value)
                    {
                        instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Red] = (int)BrightnessSliderViewModel.Value;
                        valueChanged = true;
                    }
                    break;

                case EnumUIColorIndex.Green:
                    if (instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Green] != (int)BrightnessSliderViewModel.Value)
                    {
                        instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Green] = (int)BrightnessSliderViewModel.Value;
                        valueChanged = true;
                    }
                    break;

                case EnumUIColorIndex.Blue:
                    if (instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Blue] != (int)BrightnessSliderViewModel.Value)
                    {
                        instanceColor.Brightness.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = (int)BrightnessSliderViewModel.Value;
                        valueChanged = true;
                    }
                    break;
            }

            return valueChanged;
        }

        /// <summary>
        /// Brightness counterpart of the gamma handler, using the same dirty-marking,
        /// service-request, mirroring and redraw steps.
        /// </summary>
        private void sliderDisplayBrightness_ValueChanged()
        {
            // The Brightness null check comes before IsBrightnessValueChanged on purpose: that
            // method reads Brightness with no check of its own, and the && stops it from running
            // when Brightness is null.
            if (m_displayGammaRampChangeEnabled && (instanceColor.Brightness != null) && IsBrightnessValueChanged())
            {
                UpdateDirtyBitForDisplayProfiles(true);
                instanceColor.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                colorData.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                // Do not do apply restart if others settings are enabled.
                RotationScalingData.IsServiceReq = GfxService.NO_SERVICE;
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Brightness = instanceColor.Brightness;
                dspSettings.DisplayInstance = dspSettings;

                DisplaySettingsWindowInstance.DisplayColorControlInstance.PopulateGammaRamp(instanceColor.gammaRamp);
                EnableOrDisableRestoreDefaults();
            }
        }

        /// <summary>
        /// Contrast version of IsBrightnessValueChanged, with the same truncating cast and the same
        /// All versus single-channel rules.
        /// </summary>
        private bool IsContrastValueChanged()
        {
            bool valueChanged = false;
            var selectColor = (EnumUIColorIndex)DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.SelectedColorOption;

            switch (selectColor)
            {
                case EnumUIColorIndex.All:
                    if (instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Red] != (int)ContrastSliderViewModel.Value ||
                        instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Green] != (int)ContrastSliderViewModel.Value ||
                        instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Blue] != (int)ContrastSliderViewModel.Value)
                    {
                        instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Red] = instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Green] =
                            instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = (int)ContrastSliderViewModel.Value;
                        valueChanged = true;
                    }

                    break;

                case EnumUIColorIndex.Red:
                    if (instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Red] != (int)ContrastSliderViewModel.Value)
                    {
                        instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Red] = (int)ContrastSliderViewModel.Value;
                        valueChanged = true;
                    }
                    break;

                case EnumUIColorIndex.Green:
                    if (instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Green] != (int)ContrastSliderViewModel.Value)
                    {
                        instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Green] = (int)ContrastSliderViewModel.Value;
                        valueChanged = true;
                    }
                    break;

                case EnumUIColorIndex.Blue:
                    if (instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Blue] != (int)ContrastSliderViewModel.Value)
                    {
                        instanceColor.Contrast.I32CurrentValues[(int)EnumColorChannelIndex.Blue] = (int)ContrastSliderViewModel.Value;
                        valueChanged = true;
                    }
                    break;
            }

            return valueChanged;
        }

        /// <summary>
        /// Contrast counterpart of the brightness handler.
        /// </summary>
        private void sliderDisplayContrast_ValueChanged()
        {
            // As with brightness, the null test must come first so that IsContrastValueChanged is
            // only called when Contrast exists.
            if (m_displayGammaRampChangeEnabled && (instanceColor.Contrast != null) && IsContrastValueChanged())
            {
                UpdateDirtyBitForDisplayProfiles(true);
                instanceColor.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                colorData.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                // Do not do apply restart if others settings are enabled.
                RotationScalingData.IsServiceReq = GfxService.NO_SERVICE;
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Contrast = instanceColor.Contrast;
                dspSettings.DisplayInstance = dspSettings;

                DisplaySettingsWindowInstance.DisplayColorControlInstance.PopulateGammaRamp(instanceColor.gammaRamp);
                EnableOrDisableRestoreDefaults();
            }
        }

        /// <summary>
        /// Hue is one value kept in the red slot. The handler runs only when that value differs
        /// from the truncated slider value, which avoids repeat service requests for the same
        /// position.
        /// </summary>
        private void sliderDisplayHue_ValueChanged()
        {
            if (m_displayGammaRampChangeEnabled && (instanceColor.Hue != null) && instanceColor.Hue.I32CurrentValues[(int)EnumColorChannelIndex.Red] != (int)HueSliderViewModel.Value)
            {
                UpdateDirtyBitForDisplayProfiles(true);
                instanceColor.Hue.I32CurrentValues[(int)EnumColorChannelIndex.Red] = (int)HueSliderViewModel.Value;

                instanceColor.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                // Along with the general request, the HLS-specific service request is raised. Hue
                // needs no gamma ramp redraw.
                instanceColor.IsHLSServiceReq = (uint)CStates.EnumService.Service_Enable;

                colorData.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                // Do not do apply restart if others settings are enabled.
                RotationScalingData.IsServiceReq = GfxService.NO_SERVICE;
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Hue = instanceColor.Hue;
                dspSettings.DisplayInstance = dspSettings;
                EnableOrDisableRestoreDefaults();
            }
        }

        /// <summary>
        /// Saturation counterpart of the hue handler. Instead of calling
        /// EnableOrDisableRestoreDefaults, it decides the restore-defaults button itself.
        /// </summary>
        private void sliderDisplaySaturation_ValueChanged()
        {
            // Saturation also lives in the red slot only and is compared after truncating the
            // slider value to int.
            if (m_displayGammaRampChangeEnabled && (instanceColor.Saturation != null) && instanceColor.Saturation.I32CurrentValues[(int)EnumColorChannelIndex.Red] != (int)SaturationSliderViewModel.Value)
            {
                instanceColor.Saturation.I32CurrentValues[(int)EnumColorChannelIndex.Red] = (int)SaturationSliderViewModel.Value;
                UpdateDirtyBitForDisplayProfiles(true);
                instanceColor.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                instanceColor.IsHLSServiceReq = (uint)CStates.EnumService.Service_Enable;
                colorData.IsServiceReq = (uint)CStates.EnumService.Service_Enable;
                // Do not do apply restart if others settings are enabled.
                RotationScalingData.IsServiceReq = GfxService.NO_SERVICE;
                LastcolorData.colors[DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex].Saturation = instanceColor.Saturation;
                dspSettings.DisplayInstance = dspSettings;
                // Restore defaults is enabled first, then disabled again only if every relevant
                // setting is at its default.
                appBar.EnableButton(restoreDefaultsButton);
                // Gamma, brightness and contrast must all be at their defaults. When HLS is
                // supported, saturation must be too, and hue's red slot must equal its default
                // value.
                if (instanceColor.Gamma.IsSetToDefault() && instanceColor.Brightness.IsSetToDefault()
                    && instanceColor.Contrast.IsSetToDefault())
                {
                    if (instanceColor.bHLSSupport)
                    {
                        if (instanceColor.Saturation.IsSetToDefault() && instanceColor.Hue.I32CurrentValues[(int)EnumColorChannelIndex.Red] == instanceColor.Hue.I32DefaultValue)
                        {
                            appBar.DisableButton(restoreDefaultsButton);
                        }
                    }
                    else
                    {
                        appBar.DisableButton(restoreDefaultsButton);
                    }
                }
            }
        }

    }
}
