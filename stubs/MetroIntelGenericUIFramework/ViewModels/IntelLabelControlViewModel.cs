// Stand-in for the maker's UI control library: the view model of IntelLabelControl. Written from its callers in src/.
namespace MetroIntelGenericUIFramework.ViewModels
{
    public class IntelLabelControlViewModel
    {
        public IntelLabelControlViewModel(string labelText)
        {
            this.LabelText = labelText;
        }

        public string LabelText { get; private set; }
    }
}
