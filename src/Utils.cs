using System.Resources;

namespace GfxUIMetro
{
    /// <summary>
    /// Shared helpers of the panel: the string table and the conversions the pages use.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The panel's one string table (Resources/Strings.resx).
        /// </summary>
        public static readonly ResourceManager resmgr = new ResourceManager("GfxUIMetro.Resources.Strings", typeof(Utils).Assembly);

        /// <summary>
        /// Returns the text of the key, or an empty string for an absent key; an empty string
        /// hides the tile or control that asks for it.
        /// </summary>
        public static string LoadResource(string key)
        {
            return resmgr.GetString(key) ?? string.Empty;
        }
    }
}
