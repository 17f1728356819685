using System;

namespace GfxUIMetro.Options
{
    /// <summary>
    /// The panel's own preferences: the on-screen keyboard before a name is typed, and the
    /// warnings before a profile is changed.
    /// </summary>
    public class Preferences : ICloneable
    {
        public bool bShowVirtualKeyBorad;
        public bool bEnableProfilesWarningMsgs = true;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
