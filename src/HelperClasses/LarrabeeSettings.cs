/*
 * Reads and writes on/off settings stored as DWORD values under the key path in LARRABEE_KEY, 1
 * for true and 0 for false. Four user settings live under HKEY_CURRENT_USER and can be read and
 * written. If a user value cannot be read, its getter writes a default in its place. Three policy
 * flags live under HKEY_LOCAL_MACHINE and are only read; a missing or unreadable policy flag
 * counts as false. Every property opens its key afresh through the Get...Key helpers, then passes
 * it to GetBoolValue or SetBoolValue, which turn registry errors into a false return.
 */
namespace GfxUIMetro.HelperClasses
{
    using Microsoft.Win32;
    using System.Diagnostics;
    using System;

    /// <summary>
    /// This class wraps the gfx processer automation settings in the registry.
    /// </summary>
    class LarrabeeSettings
    {
        // gcpa settings
        //HKLM\SOFTWARE\Intel\Gfx
        static private string LARRABEE_KEY = "Software\\Intel\\Gfx";
        /// <summary>
        /// Registry value names under the key path. Renaming one makes existing stored settings
        /// invisible; user getters then write their default under the new name.
        /// </summary>
        static private string strEventNotificationKey = "ShowEventNotifications";
        static private string strShowTrayAppOnStartup = "ShowTrayAppOnStartup";
        static private string strShowTrayAppIcon = "ShowTrayAppIcon";        
        static private string strDisableLaunchOverclockingUtilityWarning = "DisableLaunchOverclockingUtilityWarning";
        static private string strAllowOverclocking = "AllowOverclocking";
        static private string strAllowDiags = "AllowDiags";       
        static private string strAllowHWSettings = "AllowHWSettings";        

        static public bool ShowEventNotifications
        {
            get
            {
                // If the read succeeds, GetBoolValue overwrites this through the ref. If the read
                // fails, it stays untouched and the branch below sets the default.
                bool bDefault = false;

                RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAUserKey();
                if (false == GetBoolValue(rk, strEventNotificationKey, ref bDefault))
                {
                    // when we do not find the registry key we need to create that one
                    bDefault = true;
                    // A read can fail for several reasons: the value is absent, the key is null,
                    // or the value is not an int. Any of these makes the getter store true and
                    // return it. The getter throws only when that write also fails, for example
                    // when the key could not be opened and rk is null.
                    if (false == SetBoolValue(rk, strEventNotificationKey, bDefault))
                    {
                        throw new Exception();
                    }
                }

                return bDefault;
            }

            // Write failures are not reported to the caller. SetBoolValue catches its own
            // exceptions and returns false, and that result is ignored here.
            set
            {
                try
                {
                    RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAUserKey();
                    SetBoolValue(rk, strEventNotificationKey, value);
                }
                catch (Exception e)
                {                    
                    Trace.WriteLine(e.Message);
                    return;
                }
            }

        }

        static public bool ShowTrayAppOnStartup
        {
            get
            {
                bool bDefault = false;

                RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAUserKey();
                if (false == GetBoolValue(rk, strShowTrayAppOnStartup, ref bDefault))
                {
                    // when we do not find the registry key we need to create that one
                    bDefault = true;
                    if (false == SetBoolValue(rk, strShowTrayAppOnStartup, bDefault))
                    {
                        throw new Exception();
                    }
                }

                return bDefault;
            }

            set
            {
                try
                {
                    RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAUserKey();
                    SetBoolValue(rk, strShowTrayAppOnStartup, value);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.Message);
                    return;
                }
            }
        }

        static public bool ShowTrayAppIcon
        {
            get
            {
                bool bDefault = false;

                RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAUserKey();
                if (false == GetBoolValue(rk, strShowTrayAppIcon, ref bDefault))
                {
                    // when we do not find the registry key we need to create that one
                    bDefault = true;
                    if (false == SetBoolValue(rk, strShowTrayAppIcon, bDefault))
                    {
                        throw new Exception();
                    }
                }

                return bDefault;
            }

            set
            {
                try
                {
                    RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAUserKey();
                    SetBoolValue(rk, strShowTrayAppIcon, value);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.Message);                   
                    return;
                }
            }
        }
       
        /// <summary>
        /// Unlike the other user settings, this one defaults to false when absent. The warning
        /// therefore stays enabled until it is explicitly turned off.
        /// </summary>
        static public bool DisableOverclockingUtilityWarning
        {
            get
            {
                bool bDefault = false;

                RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAUserKey();
                if (false == GetBoolValue(rk, strDisableLaunchOverclockingUtilityWarning, ref bDefault))
                {
                    // when we do not find the registry key we need to create that one
                    bDefault = false;
                    if (false == SetBoolValue(rk, strDisableLaunchOverclockingUtilityWarning, bDefault))
                    {
                        throw new Exception();
                    }
                }

                return bDefault;
            }

            set
            {
                try
                {
                    RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAUserKey();
                    SetBoolValue(rk, strDisableLaunchOverclockingUtilityWarning, value);
                }
                catch (Exception e)
                {                   
                    // This setter shows a dialog rather than only tracing, but SetBoolValue
                    // already absorbs registry write errors, so it reaches here only for other
                    // failures.
                    Errors.ShowExceptionDialog(e);
                    return;
                }
            }
        }
        
        /// <summary>
        /// Machine-wide flags have no setter, and nothing is written when they are missing. The
        /// return value of GetBoolValue is ignored because false is already the intended fallback.
        /// </summary>
        static public bool AllowOverclocking
        {
            get
            {
                bool bDefault = false;

                RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAMachineKey();
                GetBoolValue(rk, strAllowOverclocking, ref bDefault);
                
                return bDefault;
            }
        }

        static public bool AllowDiags
        {
            get
            {
                bool bDefault = false;

                RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAMachineKey();
                GetBoolValue(rk, strAllowDiags, ref bDefault);
                
                return bDefault;
            }
        }

        static public bool AllowHWSettings
        {
            get
            {
                bool bDefault = false;

                RegistryKey rk = LarrabeeSettings.GetLarrabeeGCPAMachineKey();
                GetBoolValue(rk, strAllowHWSettings, ref bDefault);

                return bDefault;
            }
        }
       
        /// <summary>
        /// The parameterless overload always asks for a writable key, because the user getters may
        /// need to store a default.
        /// </summary>
        static private RegistryKey GetLarrabeeGCPAUserKey()
        {
            return GetLarrabeeGCPAUserKey(true);
        }

        /// <summary>
        /// CreateSubKey opens the key for writing, creating it if absent. OpenSubKey opens it
        /// read-only and returns null when it does not exist. On an exception a dialog is shown and
        /// null is returned, which later makes GetBoolValue and SetBoolValue report failure.
        /// </summary>
        static private RegistryKey GetLarrabeeGCPAUserKey(bool bWriteable) 
        {
            
            RegistryKey rk = null;
            try
            {
                
                if (false == bWriteable)
                {
                    rk = Registry.CurrentUser.OpenSubKey(LARRABEE_KEY);
                }
                else
                {
                    rk = Registry.CurrentUser.CreateSubKey(LARRABEE_KEY);
                }
                

            }
            catch (Exception e)
            {                
                Errors.ShowExceptionDialog(e);
            }
            return rk;
        }

        static private RegistryKey GetLarrabeeGCPAMachineKey()
        {
            return GetLarrabeeGCPAMachineKey(true);
        }

        static private RegistryKey GetLarrabeeGCPAMachineKey(bool bWriteable)
        {

            RegistryKey rk = null;

            // temporary fix for permission issues: the machine key is always opened read-only
            bWriteable = false;
            try
            {

                // Because of the assignment above, only the OpenSubKey branch runs. A missing
                // machine key yields null, so every policy flag reads as false.
                if (false == bWriteable)
                {
                    rk = Registry.LocalMachine.OpenSubKey(LARRABEE_KEY);
                }
                else
                {
                    rk = Registry.LocalMachine.CreateSubKey(LARRABEE_KEY);
                }


            }
            catch (Exception e)
            {
                Errors.ShowExceptionDialog(e);
            }
            return rk;
        }

        /// <summary>
        /// Stores the bool as an int, which the registry keeps as a DWORD, so true becomes 1 and
        /// false becomes 0. It returns false instead of throwing when rk is null or the write is
        /// refused.
        /// </summary>
        static private bool SetBoolValue(RegistryKey rk, string strValueName, bool bValue)
        {
            bool retval = true;
            try
            {
                int nValue = 0;
                if (true == bValue)
                {
                    nValue = 1;
                }
                rk.SetValue(strValueName, nValue);
            }
            catch (Exception e)
            {
                Trace.WriteLine("SetBoolValue: " + e.ToString());
                retval = false;
            }
            return retval;

        }
        /// <summary>
        /// Returns true only when the value exists and unboxes as an int. Any non-zero number maps
        /// to true, so a stored 2 reads as true. On failure the caller's bDefault is left
        /// unchanged.
        /// </summary>
        static private bool GetBoolValue(RegistryKey rk, string strValueName, ref bool bDefault)
        {
            bool retval = true;
            try
            {
                // If the value is missing, GetValue yields null and the cast throws. A string or
                // binary value throws an invalid cast. In both cases the catch turns the error
                // into a false return.
                int nDefault = (int)rk.GetValue(strValueName);
                if (0 == nDefault)
                {
                    bDefault = false;
                }
                else
                {
                    bDefault = true;
                }
                
            }
            catch (Exception e)
            {
                Trace.WriteLine("GetBoolValue: " + e.ToString());
                retval = false;
            }
            return retval;
        }
    }
}
