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
            CProfilesData d = (CProfilesData)aService;
            bool media = d.uiProfileCategory == (uint)CUI_PROFILE_CATEGORY.CUI_PROFILE_TYPE_BASIC_SETTINGS;
            SavedProfile p = FindProfile(d.profileName, d.uiProfileCategory);
            CUI_PROFILE_OPS op = (CUI_PROFILE_OPS)d.uiProfileOps;
            if (op != CUI_PROFILE_OPS.CUI_PROFILE_OP_GET && p != null && p.Preference == (uint)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM)
            {
                return;
            }
            switch (op)
            {
                case CUI_PROFILE_OPS.CUI_PROFILE_OP_GET:
                    d.bValidProfilesOnly = p != null && (media || p.SysConfig.DispCfg.All(c => c.DisplayDev.U32DeviceID == 0 || Adapter.Displays.Any(a => a.Device.U32DeviceID == c.DisplayDev.U32DeviceID)));
                    if (p == null)
                    {
                        break;
                    }
                    p = (SavedProfile)p.Clone();
                    if (media)
                    {
                        d.mediaSettings.mediaData = p.Media;
                        d.mediaSettings.uiProfilePreference = p.Preference;
                        d.mediaSettings.uiVersion = p.Version;
                    }
                    else
                    {
                        d.displaySettings.sysConfig = p.SysConfig;
                        d.displaySettings.colorData = System.Array.ConvertAll(p.Colors, AsCColor);
                        d.displaySettings.uiProfilePreference = p.Preference;
                        d.displaySettings.uiVersion = p.Version;
                    }
                    break;
                case CUI_PROFILE_OPS.CUI_PROFILE_OP_SET:
                case CUI_PROFILE_OPS.CUI_PROFILE_OP_ADD:
                    Adapter.Profiles.Remove(p);
                    Adapter.Profiles.Add((SavedProfile)new SavedProfile
                    {
                        Name = d.profileName,
                        Category = d.uiProfileCategory,
                        Preference = media ? d.mediaSettings.uiProfilePreference : d.displaySettings.uiProfilePreference,
                        Version = media ? d.mediaSettings.uiVersion : d.displaySettings.uiVersion,
                        SysConfig = media ? null : d.displaySettings.sysConfig,
                        Colors = media ? null : d.displaySettings.colorData,
                        Media = media ? d.mediaSettings.mediaData : null,
                    }.Clone());
                    break;
                case CUI_PROFILE_OPS.CUI_PROFILE_OP_DELETE:
                    Adapter.Profiles.Remove(p);
                    break;
                case CUI_PROFILE_OPS.CUI_PROFILE_OP_RENAME:
                    SavedProfile target = FindProfile(d.newProfileName, d.uiProfileCategory);
                    if (p != null && target?.Preference != (uint)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM)
                    {
                        if (target != p)
                        {
                            Adapter.Profiles.Remove(target);
                        }
                        p.Name = d.newProfileName;
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills the names of the driver's user and system profiles of the list's category.
        /// </summary>
        private void ServiceProfilesList(object aService)
        {
            CProfilesList l = (CProfilesList)aService;
            SavedProfile[] own = Adapter.Profiles.Where(p => p.Category == (uint)l.ProfileCategory).ToArray();
            l.userProfiles = own.Where(p => p.Preference != (uint)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM).Select(p => p.Name).ToArray();
            l.systemProfiles = own.Where(p => p.Preference == (uint)CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_SYSTEM).Select(p => p.Name).ToArray();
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
