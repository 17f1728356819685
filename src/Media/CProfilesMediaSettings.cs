/*
 * Holds a media profile's version, preference, preset and changed flags, and its media data, and
 * can produce a partial copy of itself.
 */
using System;
using ServiceLibrary;

namespace GfxUIMetro.Media
{
    public class CProfilesMediaSettings : ICloneable
    {
        public UInt32 uiVersion;
        public UInt32 uiProfilePreference;
        
        public bool IsPresetProfile;
        public bool bIsValueChanged;
        
        public SrvMediaData mediaData = new SrvMediaData();

        /// <summary>
        /// The copy carries only version and preference; its flags start false and its mediaData is
        /// a new SrvMediaData from the field initializer, not shared with this one.
        /// </summary>
        public object Clone()
        {
            return new CProfilesMediaSettings
            {
                uiProfilePreference = this.uiProfilePreference,
                uiVersion = this.uiVersion,
            };
        }
        public CProfilesMediaSettings()
        {
        }
    }
}
