namespace GfxUIMetro
{
    /// <summary>
    /// Graphics families as the driver numbers them; INVALID is what a failed read gives.
    /// </summary>
    public enum CHIPSET : ulong
    {
        INVALID = 0,
        BAYTRAIL = 1,
        CHERRYTRAIL = 2,
        BSW = 3,
        ANNIEDALE = 4,
        MERRIFIELD = 5,
        MOOREFIELD = 6
    }

    /// <summary>
    /// Families from which the information page reads the newer driver data.
    /// </summary>
    public enum ChipsetFamily : ulong
    {
        TGL = 12,
        RKL = 13
    }
}
