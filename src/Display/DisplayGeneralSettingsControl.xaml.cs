/*
 * Holds the general controls of one display and reports each change through a delegate field that
 * the owner assigns. The owner reads values back through getters such as GetCurrentSelectedPAR.
 * UpdatePreviewForScaling sizes a picture inside a panel-shaped preview from the path's mode, the
 * native mode and the scaling value, then turns it with UpdatePreview. The basic/advanced switch
 * shows or hides the HDMI panel, and IsBasic is read from that panel's visibility.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ServiceLibrary;

namespace GfxUIMetro.Display
{
    /// <summary>
    /// General settings of one display: resolution, refresh rate, rotation, scaling with custom
    /// sizes, a preview of the picture on the panel and, in the advanced view, the HDMI options.
    /// Each change is reported through its callback.
    /// </summary>
    public partial class DisplayGeneralSettingsControl : UserControl
    {
        public CommonViewModel displayGeneralSettingsControlVM = new CommonViewModel();
        public ObservableCollection<string> RotationList = new ObservableCollection<string>();
        public ObservableCollection<string> ScalingList = new ObservableCollection<string>();

        /// <summary>
        /// Picture aspect ratios; the driver counts them from 1.
        /// </summary>
        public List<string> PARList = new List<string> { "4:3", "16:9" };

        /// <summary>
        /// Quantization ranges; the driver counts them from 0.
        /// </summary>
        public List<string> QRangeList = new List<string> { Utils.LoadResource("VideoInputRangeLimited"), Utils.LoadResource("VideoInputRangeFull") };

        /// <summary>
        /// Null until the owner assigns them; each call uses ?., so an unassigned change is
        /// dropped.
        /// </summary>
        public GfxUtils.SelectionChangedDelegate ResolutionSelectionChangedCallBack, RefreshRateSelectionChangedCallBack, RotationSelectionChangedCallBack, ScalingSelectionChangedCallBack,
            HScalingSelectionChangedCallBack, VScalingSelectionChangedCallBack, RemoveRestoreDefaultOption, ShowAdvancedOptionsCallBack,
            ITCheckedCallBack, ITUncheckedCallBack, PARSelectionChangedCallBack, QRangeSelectionChangedCallBack;

        public DisplayGeneralSettingsControl()
        {
            InitializeComponent();
            lblResolution.Text = Utils.LoadResource("DisplayResolution");
            lblRefreshRate.Text = Utils.LoadResource("DisplayRefreshRate");
            lblMCCSNoSupportMessage.Text = Utils.LoadResource("NotAvailable");
            AdvancedHDMIITContent.Content = Utils.LoadResource("HDMIITContent");
            // Each list gets its own view model, whose SelectionChanged fires only when
            // CurrentSelectedIndex takes a new value, so choosing the same entry again raises
            // nothing.
            resolutionControl.DataContext = new CommonViewModel { SelectionChanged = () => ResolutionSelectionChangedCallBack?.Invoke() };
            refreshRateControl.DataContext = new CommonViewModel { SelectionChanged = () => RefreshRateSelectionChangedCallBack?.Invoke() };
            AdvancedHDMIPAR.Init(Utils.LoadResource("HDMIPAR"), PARList, PARList.Count, null, item => PARSelectionChangedCallBack?.Invoke());
            AdvancedHDMIQRange.Init(Utils.LoadResource("HDMIQRange"), QRangeList, QRangeList.Count, null, item => QRangeSelectionChangedCallBack?.Invoke());
            List<string> views = new List<string> { Utils.LoadResource("ColorBasic"), Utils.LoadResource("ColorAdvanced") };
            basicAdvancedTabs.Init(views.Count, views, views[0], ViewChanged);
        }

        /// <summary>
        /// True while the basic view (without the HDMI options) is shown.
        /// </summary>
        public bool IsBasic
        {
            // Derived from the panel rather than stored: Hidden and Collapsed both count as basic.
            get { return advancedPanel.Visibility != Visibility.Visible; }
        }

        public void RotationSelectionChanged(string rotation)
        {
            RotationSelectionChangedCallBack?.Invoke();
        }

        public void ScalingSelectionChanged(string scaling)
        {
            ScalingSelectionChangedCallBack?.Invoke();
        }

        public void ShowRotation()
        {
            rotationControl.Visibility = Visibility.Visible;
        }

        public void CollapseRotation()
        {
            rotationControl.Visibility = Visibility.Collapsed;
        }

        public void SetITContent(bool itContent)
        {
            AdvancedHDMIITContent.IsChecked = itContent;
        }

        public int GetCurrentSelectedPAR()
        {
            // The list index counts from 0, so 16:9 gives 1 although the driver counts it as 2; an
            // unknown text gives -1.
            return PARList.IndexOf(AdvancedHDMIPAR.CurrentSelected());
        }

        public int GetCurrentSelectedQRange()
        {
            // Here the list index and the driver value agree, Limited 0 and Full 1; it is -1 when
            // nothing matches.
            return QRangeList.IndexOf(AdvancedHDMIQRange.CurrentSelected());
        }

        /// <summary>
        /// Shows the picture of the path's mode on the native panel as its scaling places it (centred,
        /// full screen, keeping the aspect ratio, or the custom sizes in percent), and the custom
        /// sliders only for custom scaling.
        /// </summary>
        public void UpdatePreviewForScaling(CDisplayConfig.CPathInfo path, CDisplayConfig.CMode nativeMode, bool show, ushort appliedRotation)
        {
            CDisplayConfig.CMode mode = path.currentMode;
            CDisplayConfig.CCompensation scaling = mode.compensationArgs;
            // By default the picture keeps its own size, capped at the panel: 1280 by 720 on a
            // 1920 by 1080 panel gives about 0.67 of each side.
            double width = Math.Min(1, (double)mode.U16HzRes / nativeMode.U16HzRes);
            double height = Math.Min(1, (double)mode.U16VtRes / nativeMode.U16VtRes);
            if (scaling.U16Compensation == 2)
            {
                // The value 2 fills the whole panel.
                width = height = 1;
            }
            else if (scaling.U16Compensation == 4)
            {
                // The value 4 scales by the smaller of the two ratios so that one side fills: 1280
                // by 1024 on 1920 by 1080 gives a fit of 1.0547, a width of about 0.70 and a
                // height of 1.0.
                double fit = Math.Min((double)nativeMode.U16HzRes / mode.U16HzRes, (double)nativeMode.U16VtRes / mode.U16VtRes);
                width = mode.U16HzRes * fit / nativeMode.U16HzRes;
                height = mode.U16VtRes * fit / nativeMode.U16VtRes;
            }
            else if (scaling.U16Compensation == 8)
            {
                // The value 8 takes the custom sizes as percents, so 90 and 80 give 0.9 and 0.8 of
                // the panel.
                width = scaling.U16CustomX / 100.0;
                height = scaling.U16CustomY / 100.0;
            }

            // The fractions are applied to the size of the preview screen, which stands for the
            // native panel.
            previewImage.Width = previewScreen.Width * width;
            previewImage.Height = previewScreen.Height * height;
            customScalingPanel.Visibility = scaling.U16Compensation == 8 ? Visibility.Visible : Visibility.Collapsed;
            // show hides the whole preview, but the picture is sized and turned either way.
            previewScreen.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            UpdatePreview(appliedRotation, mode.U16Rotation);
        }

        /// <summary>
        /// Turns the preview by the angle between the applied rotation and the chosen one.
        /// </summary>
        public void UpdatePreview(ushort appliedRotation, ushort newRotation)
        {
            // Each step along Utils.RotationStrings is a quarter turn: applied at index 0 and
            // chosen at index 3 gives 270 degrees, and the reverse gives -270. A value missing
            // from the table counts as index -1.
            int turns = Array.FindIndex(Utils.RotationStrings, r => r.u32Value == newRotation) - Array.FindIndex(Utils.RotationStrings, r => r.u32Value == appliedRotation);
            // A layout transform, unlike a render transform, makes the layout reserve the turned
            // size.
            previewScreen.LayoutTransform = new RotateTransform(90 * turns);
        }

        private void ViewChanged(string view)
        {
            advancedPanel.Visibility = view == Utils.LoadResource("ColorAdvanced") ? Visibility.Visible : Visibility.Collapsed;
            // Only switching to the advanced view notifies the owner; going back to basic raises
            // nothing.
            if (!IsBasic)
            {
                ShowAdvancedOptionsCallBack?.Invoke();
            }
        }

        /// <summary>
        /// Any sender other than hzSlider counts as the vertical slider.
        /// </summary>
        private void ScalingSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            (sender == hzSlider ? HScalingSelectionChangedCallBack : VScalingSelectionChangedCallBack)?.Invoke();
        }

        /// <summary>
        /// IsChecked is read when the event fires, and null counts as unchecked.
        /// </summary>
        private void ITContentChecked(object sender, RoutedEventArgs e)
        {
            (AdvancedHDMIITContent.IsChecked == true ? ITCheckedCallBack : ITUncheckedCallBack)?.Invoke();
        }
    }
}
