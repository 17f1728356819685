// Stand-in for the maker's UI control library: Header, a page's title bar with home button and section menu. Written from its callers in src/.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.Common.Delegates;

namespace MetroIntelGenericUIFramework.UserControls
{
    public class Header : UserControl
    {
        /// <summary>
        /// Bubbles from the header when its home/back button is clicked.
        /// </summary>
        public static readonly RoutedEvent HomeClickEvent = EventManager.RegisterRoutedEvent(
            "HomeClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Header));

        private readonly Button home = new Button { Content = "\u2190", Width = 40, Margin = new Thickness(4) };
        private readonly TextBlock title = new TextBlock { FontSize = 20 };
        private readonly TextBlock section = new TextBlock { FontSize = 16 };
        private readonly HorizontalListControl menu = new HorizontalListControl();

        public Header()
        {
            this.home.Click += (s, e) => this.RaiseEvent(new RoutedEventArgs(HomeClickEvent));
            StackPanel texts = new StackPanel();
            texts.Children.Add(this.title);
            texts.Children.Add(this.section);
            texts.Children.Add(this.menu);
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(this.home, Dock.Left);
            panel.Children.Add(this.home);
            panel.Children.Add(texts);
            this.Content = panel;
        }

        public string PageTitle
        {
            get { return this.title.Text; }
            set { this.title.Text = value; }
        }

        /// <summary>
        /// Shows the section title and its menu, first entry chosen. A click on another entry calls
        /// menuClick with its index; when that returns false the old entry stays chosen. A null
        /// section title (the home page) hides the home button.
        /// </summary>
        public void AddMenu(IList<string> menuItems, string sectionTitle, MenuItemClickDelegate menuClick)
        {
            this.section.Text = sectionTitle;
            this.home.Visibility = sectionTitle == null ? Visibility.Collapsed : Visibility.Visible;
            menuItems = menuItems ?? new string[0];
            string first = menuItems.Count > 0 ? menuItems[0] : null;
            string current = first;
            this.menu.Init(null, menuItems, menuItems.Count, first, item =>
            {
                // Init reports the first entry, which the page shows itself; only a click goes on.
                if (item == current)
                {
                    return;
                }

                if (menuClick == null || menuClick(menuItems.IndexOf(item)))
                {
                    current = item;
                }
                else
                {
                    this.menu.Select(current);
                }
            });
        }
    }
}
