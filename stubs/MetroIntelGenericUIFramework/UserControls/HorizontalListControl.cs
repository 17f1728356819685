// Stand-in for the maker's UI control library: HorizontalListControl, a titled grid of choices. Written from its callers in src/.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MetroIntelGenericUIFramework.Common.Utils;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// A title over radio buttons laid out in a given number of columns. Init (with the chosen
    /// item) and a click on a new choice call the delegate; Select only shows a choice.
    /// </summary>
    public class HorizontalListControl : UserControl
    {
        private readonly TextBlock title = new TextBlock();
        private readonly UniformGrid grid = new UniformGrid();
        private MouseDownDelegate selectionChanged;
        private string selected;

        public HorizontalListControl()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(this.title);
            panel.Children.Add(this.grid);
            this.Content = panel;
        }

        /// <summary>
        /// The text over the choices; an empty one is not shown.
        /// </summary>
        public string Title
        {
            get
            {
                return this.title.Text;
            }

            set
            {
                this.title.Text = value;
                this.title.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public void Init(string title, IList<string> items, int columns, string selected, MouseDownDelegate selectionChanged)
        {
            this.Title = title;
            this.grid.Columns = columns;
            this.grid.Children.Clear();
            foreach (string item in items)
            {
                RadioButton button = new RadioButton { Content = new TextBlock { Text = item }, Tag = item };
                button.Click += (s, e) => this.OnClick(item);
                this.grid.Children.Add(button);
            }

            this.selected = null;
            this.selectionChanged = selectionChanged;
            this.Select(selected);
            if (this.selected != null)
            {
                selectionChanged?.Invoke(this.selected);
            }
        }

        public virtual void Select(string item)
        {
            foreach (RadioButton button in this.grid.Children)
            {
                if (Equals(button.Tag, item))
                {
                    button.IsChecked = true;
                    this.selected = item;
                }
            }
        }

        /// <summary>
        /// Puts at most maxItems choices in a column; more go into further columns.
        /// </summary>
        public void SetMaxItems(int maxItems)
        {
            this.grid.Columns = (this.grid.Children.Count + maxItems - 1) / maxItems;
        }

        /// <summary>
        /// The text of the chosen item, or null when none is chosen.
        /// </summary>
        public string CurrentSelected()
        {
            return this.selected;
        }

        private void OnClick(string item)
        {
            if (item != this.selected)
            {
                this.selected = item;
                this.selectionChanged?.Invoke(item);
            }
        }
    }
}
