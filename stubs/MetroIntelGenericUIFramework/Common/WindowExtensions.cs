// Stand-in for the maker's UI control library: the extension GetParentWindow(). Written from its callers in src/.
using System.Windows;

namespace MetroIntelGenericUIFramework.Common
{
    public static class WindowExtensions
    {
        /// <summary>
        /// The window that holds the element (the element itself if it is a window), or null.
        /// </summary>
        public static Window GetParentWindow(this DependencyObject element)
        {
            return Window.GetWindow(element);
        }
    }
}
