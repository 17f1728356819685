using System.Linq;
using ServiceLibrary;
using ServiceLibrary.Utils;

namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        /// <summary>
        /// Carries out the profile operation named by uiProfileOps on the driver's profiles of the
        /// request's category (media: CUI_PROFILE_TYPE_BASIC_SETTINGS; display: any other). A get
        /// fills that part and sets bValidProfilesOnly when the profile exists and its displays are
        /// there; set and add store the part under profileName; delete drops it; rename moves it to
        /// newProfileName, over a user profile of that name. System profiles are never written.
        /// </summary>
        private void ServiceProfiles(object aService)
        {
            CProfilesData data = (CProfilesData)aService;
            bool media = data.uiProfileCategory == (uint)CUI_PROFILE_CATEGORY.CUI_PROFILE_TYPE_BASIC_SETTINGS;
            SavedProfile profile = FindProfile(data.profileName, data.uiProfileCategory);
            CUI_PROFILE_OPS op = (CUI_PROFILE_OPS)data.uiProfileOps;
            if (op != CUI_PROFILE_OPS.CUI_PROFILE_OP_GET && profile != null && profile.Preference == (uint)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM)
            {
                return;
            }
            switch (op)
            {
                case CUI_PROFILE_OPS.CUI_PROFILE_OP_GET:
                    data.bValidProfilesOnly = profile != null && (media || profile.SysConfig.DispCfg.All(c => c.DisplayDev.U32DeviceID == 0 || Adapter.Displays.Any(a => a.Device.U32DeviceID == c.DisplayDev.U32DeviceID)));
                    if (profile == null)
                    {
                        break;
                    }
                    profile = (SavedProfile)profile.Clone();
                    if (media)
                    {
                        data.mediaSettings.mediaData = profile.Media;
                        data.mediaSettings.uiProfilePreference = profile.Preference;
                        data.mediaSettings.uiVersion = profile.Version;
                    }
                    else
                    {
                        data.displaySettings.sysConfig = profile.SysConfig;
                        data.displaySettings.colorData = System.Array.ConvertAll(profile.Colors, AsCColor);
                        data.displaySettings.uiProfilePreference = profile.Preference;
                        data.displaySettings.uiVersion = profile.Version;
                    }
                    break;
                case CUI_PROFILE_OPS.CUI_PROFILE_OP_SET:
                case CUI_PROFILE_OPS.CUI_PROFILE_OP_ADD:
                    Adapter.Profiles.Remove(profile);
                    Adapter.Profiles.Add((SavedProfile)new SavedProfile
                    {
                        Name = data.profileName,
                        Category = data.uiProfileCategory,
                        Preference = media ? data.mediaSettings.uiProfilePreference : data.displaySettings.uiProfilePreference,
                        Version = media ? data.mediaSettings.uiVersion : data.displaySettings.uiVersion,
                        SysConfig = media ? null : data.displaySettings.sysConfig,
                        Colors = media ? null : data.displaySettings.colorData,
                        Media = media ? data.mediaSettings.mediaData : null,
                    }.Clone());
                    break;
                case CUI_PROFILE_OPS.CUI_PROFILE_OP_DELETE:
                    Adapter.Profiles.Remove(profile);
                    break;
                case CUI_PROFILE_OPS.CUI_PROFILE_OP_RENAME:
                    SavedProfile target = FindProfile(data.newProfileName, data.uiProfileCategory);
                    if (profile != null && target?.Preference != (uint)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM)
                    {
                        if (target != profile)
                        {
                            Adapter.Profiles.Remove(target);
                        }
                        profile.Name = data.newProfileName;
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills the names of the driver's user and system profiles of the list's category.
        /// </summary>
        private void ServiceProfilesList(object aService)
        {
            CProfilesList list = (CProfilesList)aService;
            SavedProfile[] own = Adapter.Profiles.Where(p => p.Category == (uint)list.ProfileCategory).ToArray();
            list.userProfiles = own.Where(p => p.Preference != (uint)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM).Select(p => p.Name).ToArray();
            list.systemProfiles = own.Where(p => p.Preference == (uint)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM).Select(p => p.Name).ToArray();
        }

        /// <summary>
        /// A colour the driver keeps in its own type (a system profile's) comes back as the page's.
        /// </summary>
        private static CColor AsCColor(ColorInfo c)
        {
            CColor color = c as CColor;
            if (c != null && color == null)
            {
                color = new CColor();
                foreach (System.Reflection.FieldInfo f in typeof(ColorInfo).GetFields())
                {
                    f.SetValue(color, f.GetValue(c));
                }
            }
            return color;
        }

        private static SavedProfile FindProfile(string name, uint category)
        {
            return Adapter.Profiles.Find(p => p.Name == name && p.Category == category);
        }
    }
}
