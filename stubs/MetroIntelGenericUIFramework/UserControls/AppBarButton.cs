// Stand-in for the maker's UI control library: AppBarButton, a button of the AppBar. Written from its callers in src/.
using System.Windows;
using System.Windows.Controls;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Shows a symbol for its type over its text; Tag holds the text, by which pages tell buttons apart.
    /// A click raises AppBar.AppButtonClick with the button as OriginalSource.
    /// </summary>
    public class AppBarButton : Button
    {
        // One symbol per AppBarButtonType member, in declaration order.
        private const string Symbols = "\u2714\u2716\u2714\u232B\u270E\u21BA\u21BA\u21E9\u232B\u270E\u21BA\u21E9";

        public AppBarButton(string text, AppBarButtonType type)
        {
            this.Tag = text;
            this.Margin = new Thickness(4);
            this.Content = new TextBlock { Text = Symbols[(int)type] + "\n" + text, TextAlignment = TextAlignment.Center };
        }

        public enum AppBarButtonType
        {
            Apply,
            Cancel,
            Check,
            Delete,
            Rename,
            Restore,
            RestoreDefault,
            Save,
            delete,
            edit,
            restore,
            save
        }

        protected override void OnClick()
        {
            base.OnClick();
            this.RaiseEvent(new RoutedEventArgs(AppBar.AppButtonClickEvent));
        }
    }
}
