// Stand-in for the maker's UI control library: ToolTipManager, which sets tool tips. Written from its callers in src/.
using System.Windows;
using System.Windows.Controls;

namespace MetroIntelGenericUIFramework.CustomControls
{
    public static class ToolTipManager
    {
        public enum ToolTipDuration
        {
            TwentySeconds = 20000
        }

        /// <summary>
        /// An empty text leaves the element without a tool tip.
        /// </summary>
        public static void SetToolTip(FrameworkElement element, string text)
        {
            element.ToolTip = string.IsNullOrEmpty(text) ? null : text;
        }

        public static void SetToolTipWithDuration(FrameworkElement element, string text, ToolTipDuration duration)
        {
            SetToolTip(element, text);
            ToolTipService.SetShowDuration(element, (int)duration);
        }
    }
}
