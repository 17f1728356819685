// Stand-in for the maker's UI control library: IntelLabelControl, a label fed by its view model. Written from its callers in src/.
using System.Windows.Controls;
using MetroIntelGenericUIFramework.ViewModels;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Shows the text of an IntelLabelControlViewModel set as its DataContext; Content may also be set directly.
    /// </summary>
    public class IntelLabelControl : Label
    {
        public IntelLabelControl()
        {
            this.DataContextChanged += (s, e) =>
            {
                IntelLabelControlViewModel viewModel = e.NewValue as IntelLabelControlViewModel;
                if (viewModel != null)
                {
                    this.Content = viewModel.LabelText;
                }
            };
        }
    }
}
