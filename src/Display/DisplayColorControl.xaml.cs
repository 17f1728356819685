/*
 * Holds the colour controls of one display but no colour values. Each control reports a change
 * through a delegate field that the owner assigns, and the owner reads the values back from the
 * controls. The basic/advanced switch shows one of two groups. PopulateGammaRamp redraws the three
 * channel curves each time the owner calls it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GfxUIMetro.CustomControls;
using ServiceLibrary;

namespace GfxUIMetro.Display
{
    /// <summary>
    /// Colour settings of one display: colour depth; in the basic view gamma, brightness and
    /// contrast of all or one channel, in the advanced view hue, saturation and wide gamut; colour
    /// accuracy, xvYCC/YCbCr and a preview of the gamma ramp. Each change is reported through its
    /// callback.
    /// </summary>
    public partial class DisplayColorControl : UserControl
    {
        public CommonViewModel ViewModel;
        /// <summary>
        /// Filled by the owner with the texts of the colour depth list; ColorDepthSelectedIndex
        /// looks the current text up here and gives -1 if it is absent.
        /// </summary>
        public List<string> ColorDepthItems = new List<string>();
        /// <summary>
        /// The first entry names the basic view; SubTabChanged treats any other text as the
        /// advanced view.
        /// </summary>
        public List<string> subTabOptions = new List<string> { Utils.LoadResource("ColorBasic"), Utils.LoadResource("ColorAdvanced") };

        /// <summary>
        /// Each stays null until the owner assigns it, and every call goes through ?., so a change
        /// with no handler is dropped.
        /// </summary>
        public GfxUtils.SelectionChangedDelegate SelectionChangedCallBack, XvyCCChangedCallBack, ColorAccuracyChangedCallBack, GammaChangedCallBack, ContrastChangedCallBack, BrightnessChangedCallBack,
            HueChangedCallBack, SaturationChangedCallBack, WideGamutSelectionChangedCallBack, ColorDepthSelectionChangedCallBack, ShowRestoreDeafultOption;

        /// <summary>
        /// Asked when the colour tab is shown: true when the display's colour can be set.
        /// </summary>
        public GfxUtils.TabSelectionChangedDelegate DisplayTabChanged;

        public DisplayColorControl()
        {
            InitializeComponent();
            ColorNoSupportControl.Text = Utils.LoadResource("NotAvailable");
            lblWideGamut.Text = Utils.LoadResource("ColorGE");
            previewCheck.Content = Utils.LoadResource("MediaImagePreview");
            // Listed in the order of EnumUIColorIndex: all channels, then red, green and blue.
            rgbSelector.ItemsSource = new[] { Utils.LoadResource("ColorAll"), Utils.LoadResource("MediaColorTCCRed"), Utils.LoadResource("MediaColorTCCGreen"), Utils.LoadResource("MediaColorTCCBlue") };
            // The callbacks drop the slider value; the owner reads it from the slider when
            // notified.
            sliderGamma.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("ColorGamma"), 0, 1, 0, value => GammaChangedCallBack?.Invoke(), 0.1);
            sliderBrightness.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaBrightness"), 0, 1, 0, value => BrightnessChangedCallBack?.Invoke(), 1);
            sliderContrast.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaContrast"), 0, 1, 0, value => ContrastChangedCallBack?.Invoke(), 1);
            sliderHue.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaHue"), 0, 1, 0, value => HueChangedCallBack?.Invoke(), 1);
            sliderSaturation.DataContext = new GfxSliderControlViewModel(Utils.LoadResource("MediaSaturation"), 0, 1, 0, value => SaturationChangedCallBack?.Invoke(), 1);
            // On comes first and Off second in both two-item lists.
            colorAccuracyControl.Init(Utils.LoadResource("ColorNG"), new List<string> { Utils.LoadResource("ISOn"), Utils.LoadResource("ISOff") }, 2, null, item => ColorAccuracyChangedCallBack?.Invoke());
            xvyccControl.Init(string.Empty, new List<string> { Utils.LoadResource("AudioOn"), Utils.LoadResource("AudioOff") }, 2, null, item => XvyCCChangedCallBack?.Invoke());
            basicAdvOptions.Init(subTabOptions.Count, subTabOptions, subTabOptions[0], SubTabChanged);
        }

        /// <summary>
        /// The chosen text is ignored; the owner gets the position through ColorDepthSelectedIndex.
        /// </summary>
        public void ColorDepthChanged(string colorDepth)
        {
            ColorDepthSelectionChangedCallBack?.Invoke();
        }

        public int ColorDepthSelectedIndex()
        {
            return ColorDepthItems.IndexOf(colorDepthControl.CurrentSelected());
        }

        /// <summary>
        /// Collapsed, unlike Hidden, frees the layout space the slider used.
        /// </summary>
        public void ShowHue()
        {
            sliderHue.Visibility = Visibility.Visible;
        }

        public void CollapseHue()
        {
            sliderHue.Visibility = Visibility.Collapsed;
        }

        public void ShowSaturation()
        {
            sliderSaturation.Visibility = Visibility.Visible;
        }

        public void CollapseSaturation()
        {
            sliderSaturation.Visibility = Visibility.Collapsed;
        }

        public void ShowXvyCC()
        {
            xvyccControl.Visibility = Visibility.Visible;
        }

        public void CollapseXvyCC()
        {
            xvyccControl.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Draws the red, green and blue output curves of the ramp while the preview is checked.
        /// </summary>
        public void PopulateGammaRamp(GammaRamp gammaRamp)
        {
            // The ramps are in the same red, green, blue order as the curves they feed.
            ushort[][] ramps = { gammaRamp.u16Red, gammaRamp.u16Green, gammaRamp.u16Blue };
            Polyline[] curves = { redCurve, greenCurve, blueCurve };
            for (int channel = 0; channel < curves.Length; channel++)
            {
                PointCollection points = new PointCollection();
                // With the preview unchecked the loop never runs, so each curve gets an empty
                // point set and disappears.
                for (int level = 0; previewCheck.IsChecked == true && level < ramps[channel].Length; level++)
                {
                    // x is half the level and y falls from 128 as the output grows: level 255 with
                    // the value 65535 lands at about (127.5, 0.0), so a 256-level 16-bit ramp
                    // fills a 128 by 128 area.
                    points.Add(new Point(level / 2.0, 128 - ramps[channel][level] / 512.0));
                }

                curves[channel].Points = points;
            }
        }

        private void SubTabChanged(string tab)
        {
            bool basic = tab == subTabOptions[0];
            basicGroup.Visibility = basic ? Visibility.Visible : Visibility.Collapsed;
            advancedGroup.Visibility = basic ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// The new value is ignored; the owner reads the wide gamut control itself.
        /// </summary>
        private void WideGamutValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            WideGamutSelectionChangedCallBack?.Invoke();
        }

        /// <summary>
        /// PopulateGammaRamp reads IsChecked only when it is called, so the curves change only when
        /// the owner calls it again after this notice.
        /// </summary>
        private void PreviewClick(object sender, RoutedEventArgs e)
        {
            SelectionChangedCallBack?.Invoke();
        }
    }
}
