// Stand-in for the driver's service library: TV parameters and monitor (MCCS) controls. Written from its callers in src/.
using System;

namespace ServiceLibrary
{
    /// <summary>One TV or monitor control.</summary>
    public class Values : ICloneable
    {
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>TV-out settings.</summary>
    public class TVParam
    {
        public class CVideoParameter
        {
            public CDevice curDevice = new CDevice();
            public bool bIsHDTV;
            public uint u32TVStandard, u32AvailableTVStandard, u32OverScanX, u32OverScanY, u32TvFormat;
        }

        /// <summary>No display of the simulated adapter is a TV: false.</summary>
        public static bool GetVideoParameter(ref CVideoParameter parameter)
        {
            return false;
        }
    }

    /// <summary>Monitor controls over DDC/CI (Monitor Control Command Set).</summary>
    public class MCCS
    {
    }

    public class MCCSConstants
    {
    }
}
