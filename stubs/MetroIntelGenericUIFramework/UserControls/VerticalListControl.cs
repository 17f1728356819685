// Stand-in for the maker's UI control library: VerticalListControl, a titled column of choices. Written from its callers in src/.
using System.Collections.Generic;
using MetroIntelGenericUIFramework.Common.Utils;

namespace MetroIntelGenericUIFramework.UserControls
{
    public class VerticalListControl : HorizontalListControl
    {
        public void Init(string title, IList<string> items, string selected, MouseDownDelegate selectionChanged)
        {
            this.Init(title, items, 1, selected, selectionChanged);
        }
    }
}
