using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace GfxUIMetro.CustomControls
{
    /// <summary>
    /// Interaction logic for GfxSlideControl.xaml
    /// </summary>
    public partial class GfxSliderControl : UserControl
    {
        /// <summary>
        /// Culture names are matched exactly, so "he", "ar-EG" and other Hebrew or Arabic variants
        /// keep the inherited flow direction.
        /// </summary>
        public GfxSliderControl()
        {
            InitializeComponent();
            if (Thread.CurrentThread.CurrentUICulture.Name == "he-IL")
            {
                // Under Hebrew the value label is forced left to right, so its number reads the
                // same as in other languages.
                Value.FlowDirection = FlowDirection.LeftToRight;
            }
            if (Thread.CurrentThread.CurrentUICulture.Name == "ar-SA")
            {
                Value.FlowDirection = FlowDirection.RightToLeft;
            }
        }

        /// <summary>
        /// to hide the value control in graphics.
        /// </summary>
        public void HideValue()
        {
            // Hidden, not Collapsed, so the label keeps its place and the slider column does not
            // widen.
            Value.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// used to disable the control in graphics.
        /// </summary>
        public void Disable()
        {
            sliderName.IsEnabled = false;
            Value.IsEnabled = false;
            lblText.IsEnabled = false;
        }

        /// <summary>
        /// used to enable the control in graphics.
        /// </summary>
        public void Enable()
        {
            sliderName.IsEnabled = true;
            Value.IsEnabled = true;
            lblText.IsEnabled = true;
        }

        /// <summary>
        /// Event handler for value changed of the slider control to notify view model about it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderNameValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A DataContext of any other type, or none, leaves the change unreported.
            GfxSliderControlViewModel model = DataContext as GfxSliderControlViewModel;
            if (model != null)
            {
                model.SliderChanged();
            }
        }
    }
}
