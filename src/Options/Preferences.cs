using System;
using Microsoft.Win32;

namespace GfxUIMetro.Options
{
    /// <summary>
    /// The panel's own preferences: the on-screen keyboard before a name is typed, and the
    /// warnings before a profile is changed.
    /// </summary>
    public class Preferences : ICloneable
    {
        private const string KeyName = @"HKEY_CURRENT_USER\Software\GfxUIMetro\Preferences";

        public bool bShowVirtualKeyBorad;
        public bool bEnableProfilesWarningMsgs = true;

        /// <summary>
        /// Starts from the preferences last saved; one never saved keeps its default.
        /// </summary>
        public Preferences()
        {
            bShowVirtualKeyBorad = Read("ShowVirtualKeyboard", bShowVirtualKeyBorad);
            bEnableProfilesWarningMsgs = Read("EnableProfilesWarningMsgs", bEnableProfilesWarningMsgs);
        }

        /// <summary>
        /// Keeps the preferences for the next start.
        /// </summary>
        public void Save()
        {
            Registry.SetValue(KeyName, "ShowVirtualKeyboard", bShowVirtualKeyBorad ? 1 : 0, RegistryValueKind.DWord);
            Registry.SetValue(KeyName, "EnableProfilesWarningMsgs", bEnableProfilesWarningMsgs ? 1 : 0, RegistryValueKind.DWord);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        private static bool Read(string name, bool defaultValue)
        {
            object value = Registry.GetValue(KeyName, name, null);
            return value is int ? (int)value != 0 : defaultValue;
        }
    }
}
