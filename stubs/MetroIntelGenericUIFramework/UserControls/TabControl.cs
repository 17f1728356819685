// Stand-in for the maker's UI control library: TabControl, a row of tabs. Written from its callers in src/.
using System.Collections.Generic;
using MetroIntelGenericUIFramework.Common.Utils;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// One tab per item in a row. Like the lists, Init calls the delegate once; unlike them, Select
    /// calls it too, so the page shows the section of the tab it selects.
    /// </summary>
    public class TabControl : HorizontalListControl
    {
        private MouseDownDelegate tabChanged;

        public void Init(int count, IList<string> items, string selected, MouseDownDelegate tabChanged)
        {
            this.tabChanged = null;
            this.Init(null, items, count, selected, tabChanged);
            this.tabChanged = tabChanged;
        }

        public override void Select(string item)
        {
            base.Select(item);
            if (this.tabChanged != null && item == this.CurrentSelected())
            {
                this.tabChanged(item);
            }
        }
    }
}
