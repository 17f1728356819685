// Stand-in for the maker's UI control library: the slider IntelSlider. Written from its callers in src/.
using System.Windows.Controls;

namespace MetroIntelGenericUIFramework.CustomControls
{
    public class IntelSlider : Slider
    {
    }
}
