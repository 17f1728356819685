// Stand-in for the maker's UI control library: the delegates of Common.Delegates and Common.Utils. Written from its callers in src/.
namespace MetroIntelGenericUIFramework.Common.Delegates
{
    /// <summary>
    /// Called with the index of the header menu entry the user picked; false keeps the old entry.
    /// </summary>
    public delegate bool MenuItemClickDelegate(int selectedIndex);
}

namespace MetroIntelGenericUIFramework.Common.Utils
{
    /// <summary>
    /// Called with the text of the list or tab item the user picked.
    /// </summary>
    public delegate void MouseDownDelegate(string selection);
}
