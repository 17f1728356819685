/*
 * Checks that GetDeviceDisplayStrings names a display by the kind and number of its device bit. It
 * also checks that a new Preferences instance reads back the preferences that Save wrote under the
 * current user's registry key. The preference test changes real registry values, so it records
 * them first and restores or removes them afterwards.
 */
using System.Linq;
using GfxUIMetro.Options;
using Microsoft.Win32;
using Xunit;

namespace GfxUIMetro.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void ADisplayIsNamedByTheKindAndNumberOfItsDeviceBit()
        {
            Assert.Equal("Built-in Display", Utils.GetDeviceDisplayStrings((uint)Utils.DISPLAY_DEVICES.LFP_1));
            Assert.Equal("Digital Display 2", Utils.GetDeviceDisplayStrings((uint)Utils.DISPLAY_DEVICES.DFP_2));
        }

        [Fact]
        public void SavedPreferencesAreReadAtTheNextStart()
        {
            string[] names = { "ShowVirtualKeyboard", "EnableProfilesWarningMsgs" };
            object[] before = names.Select(name => Registry.GetValue(@"HKEY_CURRENT_USER\Software\GfxUIMetro\Preferences", name, null)).ToArray();
            try
            {
                new Preferences { bShowVirtualKeyBorad = true, bEnableProfilesWarningMsgs = false }.Save();
                Preferences read = new Preferences();
                Assert.True(read.bShowVirtualKeyBorad);
                Assert.False(read.bEnableProfilesWarningMsgs);
            }
            finally
            {
                using (RegistryKey saved = Registry.CurrentUser.OpenSubKey(@"Software\GfxUIMetro\Preferences", true))
                {
                    for (int i = 0; i < names.Length; i++)
                    {
                        // A value that was absent before the test is deleted again. The false
                        // argument stops DeleteValue from throwing when the value is already
                        // missing.
                        if (before[i] == null)
                        {
                            saved.DeleteValue(names[i], false);
                        }
                        else
                        {
                            saved.SetValue(names[i], before[i], RegistryValueKind.DWord);
                        }
                    }
                }
            }
        }
    }
}
