using System;
using System.Windows;
using System.Windows.Media.Animation;
using GfxUIMetro.HelperClasses.Win32API;
using System.Threading;
using System.Windows.Automation;

namespace GfxUIMetro
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Held in a field so the named mutex lives as long as the app; the first instance owns it
        /// from creation.
        /// </summary>
        Mutex m_SingleAppInstanceMutex = null;
        /// <summary>
        /// The main window's title, by which a second launch finds the open window.
        /// </summary>
        public const string MainWindowTitle = "Intel(R) Graphics";
        bool bCreatedNew = false;
        const int SC_RESTORE = 0xF120;  // Restore the Control Panel Window
        const int WM_SYSCOMMAND = 0x0112;
        private void OnAppStartup(object sender, StartupEventArgs e)
        {
            //Check whether the instance of the CP is already running.
            //If it is already running, bring it to the front 
             m_SingleAppInstanceMutex = new System.Threading.Mutex(true, @"Intel Graphics Control Panel", out bCreatedNew); 
            // A second launch finds the name taken, hands focus to the open window and exits.
            if (!bCreatedNew)
            {
                IntPtr pMainWindow = NativeMethods.FindWindowW(null, MainWindowTitle);
                if (pMainWindow != IntPtr.Zero)
                {
                    // A minimized window is restored by a posted restore command, since bringing
                    // it forward alone would leave it minimized.
                    if (NativeMethods.IsMinimized((int)pMainWindow))
                    {
                        NativeMethods.PostMessageW((int)pMainWindow, WM_SYSCOMMAND, SC_RESTORE, 0);
                    }
                    else
                    {
                        NativeMethods.SetForegroundWindow((int)pMainWindow);
                    }
                }

                // Exits whether or not the existing window was found by its title.
                StartupUri = null;
                this.Shutdown();
            }
        }
    }
}
