// Stand-in for the maker's UI control library: AppBar, the row of command buttons at a page's foot. Written from its callers in src/.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MetroIntelGenericUIFramework.UserControls
{
    public class AppBar : UserControl
    {
        /// <summary>
        /// Bubbles from the clicked AppBarButton, which is the event's OriginalSource.
        /// </summary>
        public static readonly RoutedEvent AppButtonClickEvent = EventManager.RegisterRoutedEvent(
            "AppButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AppBar));

        private readonly StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };

        public AppBar()
        {
            this.Content = this.buttons;
        }

        public event RoutedEventHandler AppButtonClick
        {
            add { this.AddHandler(AppButtonClickEvent, value); }
            remove { this.RemoveHandler(AppButtonClickEvent, value); }
        }

        public void AddButton(AppBarButton button)
        {
            this.buttons.Children.Add(button);
        }

        public void AddButtons(IEnumerable<AppBarButton> buttons)
        {
            foreach (AppBarButton button in buttons)
            {
                this.AddButton(button);
            }
        }

        public void ClearAppBar()
        {
            this.buttons.Children.Clear();
        }

        public void EnableButton(AppBarButton button)
        {
            button.IsEnabled = true;
        }

        public void DisableButton(AppBarButton button)
        {
            button.IsEnabled = false;
        }
    }
}
