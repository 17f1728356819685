// Stand-in for the driver's service library: TV parameters and monitor (MCCS) controls. Written from its callers in src/.
using System;

namespace ServiceLibrary
{
    /// <summary>One TV or monitor control: whether it is offered, its range, default and value.</summary>
    public class Values : ICloneable
    {
        public bool bSupported;
        public int I32Min, I32Max, I32Default, I32Current;

        internal static Values Of(int min, int max, int defaultValue)
        {
            return new Values { bSupported = true, I32Min = min, I32Max = max, I32Default = defaultValue, I32Current = defaultValue };
        }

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

        /// <summary>The TV settings of the display in <c>curDevice</c>; false for a display that is no TV.</summary>
        public static bool GetVideoParameter(ref CVideoParameter parameter)
        {
            AdapterDisplay display = Adapter.Find(parameter.curDevice.U32DeviceID);
            if (display == null || display.Tv == null)
            {
                return false;
            }
            parameter = Copy.Deep(display.Tv);
            return true;
        }
    }

    /// <summary>Monitor controls over DDC/CI (Monitor Control Command Set); the values are kept per display.</summary>
    public class MCCS
    {
    }

    public class MCCSConstants
    {
    }
}
