// Stand-in for the maker's UI control library: AppHugBadgeControl, a badge with the application's description. Written from its callers in src/.
using System.Windows;
using System.Windows.Controls;

namespace MetroIntelGenericUIFramework.UserControls
{
    public class AppHugBadgeControl : UserControl
    {
        private readonly TextBlock description = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8) };

        public AppHugBadgeControl()
        {
            this.HorizontalAlignment = HorizontalAlignment.Right;
            this.VerticalAlignment = VerticalAlignment.Bottom;
            this.MaxWidth = 300;
            this.Content = this.description;
        }

        public void SetAppHugBadgeDescription(string description)
        {
            this.description.Text = description;
        }
    }
}
