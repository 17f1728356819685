// Stand-in for the driver's service library: profile constants and request values. Written from its callers in src/.
namespace ServiceLibrary
{
    /// <summary>Profile values as the Display pages name them; all but the category are those of ServiceLibrary.Utils.</summary>
    public static class ProfilesConstants
    {
        public enum enUiProfileCategories : uint
        {
            DISPLAY = 1
        }

        public enum enUiProfileActions : uint
        {
            SAVE = (uint)Utils.CUI_PROFILE_OPS.CUI_PROFILE_OP_SET,
            NEW = (uint)Utils.CUI_PROFILE_OPS.CUI_PROFILE_OP_ADD,
            RENAME = (uint)Utils.CUI_PROFILE_OPS.CUI_PROFILE_OP_RENAME
        }

        public enum enBitMaskProfilePrefernece : uint
        {
            DEFAULT = (uint)Utils.CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_USER
        }

        public enum enCTcCfgCurUsrProfileCfgVersion : uint
        {
            G4_USR_PROFILE_CFG_VERSION1 = Utils.CUI_PROFILES_CONSTANTS.USER_PROFILE_VERSION
        }
    }

    /// <summary>Profile values as the Display page's delete path names them: the display category and those of ServiceLibrary.Utils.</summary>
    public enum eProfilesUICategory : uint
    {
        PROFILES_REGISTRY_PROFILE = (uint)ProfilesConstants.enUiProfileCategories.DISPLAY
    }

    public enum eProfilesUIOps : uint
    {
        PROFILES_REGISTRY_OPS_DELETE = (uint)Utils.CUI_PROFILE_OPS.CUI_PROFILE_OP_DELETE
    }

    public enum eProfilesPreference : uint
    {
        PROFILES_DISPLAY_PROFILE = (uint)Utils.CUI_PROFILE_PREFRENCE.CUI_PREFRENCE_USER
    }

    /// <summary>Request value of a profile operation: a write.</summary>
    public enum eEscapeEvent : uint
    {
        ESF_Profiles = (uint)Utils.CUI_PROFILE_SERVICE_REQ.CUI_REQ_REQUIRED
    }
}

namespace ServiceLibrary.Utils
{
    public enum CUI_PROFILE_CATEGORY : uint
    {
        CUI_PROFILE_TYPE_BASIC_SETTINGS = 2
    }

    public enum CUI_PROFILE_OPS : uint
    {
        CUI_PROFILE_OP_GET = 1,
        CUI_PROFILE_OP_SET = 2,
        CUI_PROFILE_OP_ADD = 3,
        CUI_PROFILE_OP_DELETE = 4,
        CUI_PROFILE_OP_RENAME = 5
    }

    public enum CUI_PROFILE_PREFRENCE : uint
    {
        CUI_PREFRENCE_USER = 1,
        CUI_PREFRENCE_SYSTEM = 2
    }

    /// <summary>A profile request only reads (1) or writes (2).</summary>
    public enum CUI_PROFILE_SERVICE_REQ : uint
    {
        CUI_REQ_NOT_REQUIRED = 1,
        CUI_REQ_REQUIRED = 2
    }

    public static class CUI_PROFILES_CONSTANTS
    {
        public const uint USER_PROFILE_VERSION = 1;
    }

    /// <summary>Who sets the video input range: the application (0) or the driver (1).</summary>
    public enum CUI_FEATURE_ANDROID_YUV_INPUT_RANGE
    {
        CUI_ANDROID_YUV_RANGE = 1
    }
}

namespace ServiceLibrary.RSParam
{
    /// <summary>Request value of a display profile operation: a write.</summary>
    public enum ApplyResult : uint
    {
        PROFILE_DISPLAY_SUCCESS_MASK = (uint)Utils.CUI_PROFILE_SERVICE_REQ.CUI_REQ_REQUIRED
    }
}
