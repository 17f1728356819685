/*
 * Holds profile requests and profile data as plain public fields: one type describes a profile
 * list request and the other a single profile with its display and media settings. Each type
 * raises its StatesChanged event with the new object whenever its write-only instance property is
 * assigned, so subscribers hear of the update at the moment of assignment. CProfilesData also
 * keeps a modified flag that, when raised, makes its apply-animation element visible.
 */
using System.Windows;
using GfxUIMetro.Media;
using GfxUIMetro.Display;
using System;
using MetroIntelGenericUIFramework.Common;

namespace GfxUIMetro
{
    public class CProfilesList
    {
        public delegate void StateChangedDelegate(object aService);

        /// <summary>
        /// The event fires synchronously inside the setter; with no subscriber the null-conditional
        /// call does nothing.
        /// </summary>
        public event StateChangedDelegate StatesChanged;

        private object _profilesListInstance;

        /// <summary>
        /// Setting raises StatesChanged directly.
        /// </summary>
        public object ProfilesListInstance
        {
            set
            {
                _profilesListInstance = value;
                StatesChanged?.Invoke(_profilesListInstance);
            }
        }

        public ServiceLibrary.Utils.CUI_PROFILE_CATEGORY ProfileCategory;

        public int bValidProfilesOnly;

        public string[] userProfiles;

        public string[] systemProfiles;

        /// <summary>
        /// Starts at 0; the property below reads and writes it with no checks or notification.
        /// </summary>
        private uint _isServiceReq = 0;

        public uint IsServiceReq
        {
            get { return _isServiceReq; }
            set { _isServiceReq = value; }
        }
    }

    /// <summary>
    /// Class to store the profiles data with its display and media settings.
    /// </summary>
    public class CProfilesData : ICloneable
    {
        public delegate void StateChangedDelegate(object aService);

        public event StateChangedDelegate StatesChanged;

        private object _profilesInstance;

        /// <summary>
        /// Same as CProfilesList: setting raises StatesChanged directly.
        /// </summary>
        public object ProfilesInstance
        {
            set
            {
                _profilesInstance = value;
                StatesChanged?.Invoke(_profilesInstance);
            }
        }

        public uint uiProfileCategory;

        public uint uiProfileOps;

        public bool bValidProfilesOnly;

        public string profileName;

        public string newProfileName;

        /// <summary>
        /// Each CProfilesData creates its own display and media settings objects when it is
        /// constructed, so neither is null unless a caller replaces it.
        /// </summary>
        public CProfilesDisplaySettings displaySettings = new CProfilesDisplaySettings();

        public CProfilesMediaSettings mediaSettings = new CProfilesMediaSettings();

        private uint _isServiceReq = 0;

        public uint IsServiceReq
        {
            get { return _isServiceReq; }
            set { _isServiceReq = value; }
        }

        private Boolean _IsModified = false;
        private ApplyAnimationBase ApplyAnimation = new ApplyAnimationBase();

        /// <summary>
        /// Setting true makes the apply animation visible; setting false only clears the flag and
        /// leaves ApplyVisibility as it was.
        /// </summary>
        public Boolean IsModified
        {
            get { return _IsModified; }
            set
            {
                _IsModified = value;
                if (_IsModified == true)
                {
                    
                    this.ApplyAnimation.ApplyVisibility = Visibility.Visible;
                }
            }
        }

        public object Clone()
        {
            return new CProfilesData();
        }
    }
}//namespace
