using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

namespace GfxUIMetro.CustomControls
{
    /// <summary>
    /// The Home page's grid of tiles, one a page; a click raises TileClick from the tile, whose
    /// Tag is its title.
    /// </summary>
    public class IntelStaticTilesContainer : UserControl
    {
        public static readonly RoutedEvent TileClickEvent = EventManager.RegisterRoutedEvent("TileClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(IntelStaticTilesContainer));

        private readonly UniformGrid tilesGrid = new UniformGrid();

        public bool IsPortrait { get; set; }

        public IntelStaticTilesContainer()
        {
            Content = tilesGrid;
        }

        /// <summary>
        /// Builds one tile for each title, with the image of the same index.
        /// </summary>
        public void InitTiles(ObservableCollection<string> titles, ObservableCollection<string> images)
        {
            tilesGrid.Children.Clear();
            for (int i = 0; i < titles.Count; i++)
            {
                StackPanel tileContent = new StackPanel();
                tileContent.Children.Add(new Image { Source = new BitmapImage(new Uri(images[i], UriKind.Relative)), Width = 96, Height = 96 });
                tileContent.Children.Add(new TextBlock { Text = titles[i], HorizontalAlignment = HorizontalAlignment.Center });
                Button tile = new Button { Content = tileContent, Tag = titles[i], Margin = new Thickness(8) };
                tile.Click += (sender, e) => tile.RaiseEvent(new RoutedEventArgs(TileClickEvent, tile));
                tilesGrid.Children.Add(tile);
            }
            UpdateTilesGrid();
        }

        /// <summary>
        /// Lays the tiles out in rows for landscape and in columns for portrait.
        /// </summary>
        public void UpdateTilesGrid()
        {
            int count = Math.Max(tilesGrid.Children.Count, 1);
            int across = (int)Math.Ceiling(Math.Sqrt(count));
            int down = (count + across - 1) / across;
            tilesGrid.Columns = IsPortrait ? down : across;
            tilesGrid.Rows = IsPortrait ? across : down;
        }
    }
}
