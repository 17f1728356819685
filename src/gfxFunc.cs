namespace GfxUIMetro
{
    /// <summary>
    /// The service dispatcher of the panel: it carries the requests of the settings models to
    /// the driver's service library and fills the models from it.
    /// </summary>
    public class gfxFunc
    {
        public static string appName = Utils.LoadResource(IsIrisGraphics() ? "ApplicationNameForIris" : "ApplicationName");

        /// <summary>
        /// The graphics family the driver reports, read once; 0 (CHIPSET.INVALID) when the read
        /// fails.
        /// </summary>
        public static ulong GetChipsetID(bool bCached)
        {
            return ChipSetCheck.UlChipsetID;
        }

        /// <summary>
        /// None of the families the panel knows (CHIPSET) has the premium graphics tier.
        /// </summary>
        public static bool IsIrisGraphics()
        {
            return false;
        }
    }
}
