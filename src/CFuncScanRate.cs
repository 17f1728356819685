/*
 * Wraps the library's scan-rate type by copying its refresh rate and interlace flag, and tests
 * whether a scan rate matches a mode.
 */
using CScanRate = ServiceLibrary.CDisplayConfig.CScanRate;
using CMode = ServiceLibrary.CDisplayConfig.CMode;
namespace GfxUIMetro
{
    public class CFuncScanRate : CScanRate
    {
        public CFuncScanRate(object obj)
        {
            // Any object that is not a CScanRate, null included, leaves both fields at their
            // defaults.
            if (obj is CScanRate)
            {
                this.u16RefreshRate = (obj as CScanRate).u16RefreshRate;
                this.IsInterlaced = (obj as CScanRate).IsInterlaced;
            }
        }

        public static bool EqCondition(CScanRate ScanRate, CMode Mode)
        {
            bool retVal = false;
            // Both values must be equal, so 60 progressive does not match 60 interlaced.
            if ((ScanRate.u16RefreshRate == Mode.U16RefreshRate) && (ScanRate.IsInterlaced == Mode.BInterlaceFlag))
            {
                retVal = true;
            }
            return retVal;
        }
    }
}
