/*
 * Declares delegate signatures for mouse-down, tab-selection, value-change and selection-change
 * callbacks; only the tab-selection one returns a value.
 */
namespace GfxUIMetro
{
    public class GfxUtils
    {
        public delegate void MouseDownDelegate(string selection);
        public delegate bool TabSelectionChangedDelegate();
        public delegate void ValueChangedDelegate(double selection);
        public delegate void SelectionChangedDelegate();
    }
}
