using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace GfxUIMetro.Display
{
    /// <summary>
    /// How a monitor tile is being used.
    /// </summary>
    public enum MonitorState
    {
        STANDARD,
        HOVER,
        SELECTED_FOCUS
    }

    /// <summary>
    /// The canvas position a monitor tile moved to.
    /// </summary>
    public class MonitorPositionChangedEventArgs : EventArgs
    {
        public Point NewPosition;
    }

    /// <summary>
    /// A display of the extended desktop as a numbered tile on a canvas. RealRect is the display's
    /// place in desktop pixels; the tile shows it scaled down. A draggable tile moves with the
    /// mouse in steps of SnapTolerance canvas pixels and reports each move through PositionChanged.
    /// </summary>
    public class MonitorControl : Thumb
    {
        /// <summary>
        /// The tile of the primary display, to which the others attach.
        /// </summary>
        public static MonitorControl Primary;

        /// <summary>
        /// Desktop pixels per canvas pixel when the tiles were laid out.
        /// </summary>
        public static double ScaleFactor;

        public delegate void PositionChangedDelegate(object sender, MonitorPositionChangedEventArgs e);

        public event PositionChangedDelegate PositionChanged;

        public Rect RealRect;
        public uint OrderIndex;
        public bool Draggable;
        public double SnapTolerance = 1;

        public MonitorControl()
        {
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetValue(TextBlock.TextProperty, new TemplateBindingExtension(TagProperty));
            text.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            text.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            FrameworkElementFactory tile = new FrameworkElementFactory(typeof(Border));
            tile.SetValue(Border.BackgroundProperty, Brushes.SteelBlue);
            tile.SetValue(Border.BorderBrushProperty, Brushes.White);
            tile.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            tile.AppendChild(text);
            Template = new ControlTemplate(typeof(Thumb)) { VisualTree = tile };
            DragDelta += MonitorDragDelta;
        }

        /// <summary>
        /// The number shown on the tile.
        /// </summary>
        public string Identity
        {
            get { return (string)Tag; }
            set { Tag = value; }
        }

        private void MonitorDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (Draggable)
            {
                MonitorPositionChangedEventArgs args = new MonitorPositionChangedEventArgs();
                args.NewPosition = new Point(Snap(Canvas.GetLeft(this) + e.HorizontalChange), Snap(Canvas.GetTop(this) + e.VerticalChange));
                Canvas.SetLeft(this, args.NewPosition.X);
                Canvas.SetTop(this, args.NewPosition.Y);
                PositionChanged?.Invoke(this, args);
            }
        }

        private double Snap(double position)
        {
            return Math.Round(position / SnapTolerance) * SnapTolerance;
        }
    }
}
