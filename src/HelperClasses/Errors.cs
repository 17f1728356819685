/*
 * Shows error dialogs for the application through a static helper.
 */
using IntelGFXControlPanel.HelperClasses;
using System;
using System.Windows;

namespace GfxUIMetro.HelperClasses
{
    public class Errors
    {
        /// <summary>
        /// Function to show error message box
        /// </summary>
        public static void ErrorMessageBox(String msg, Exception ex)
        {
            // The message comes first, then the exception's text under a "Stack Trace:" heading.
            MessageBox.Show(msg + "\n\n\nStack Trace:\n\n" + ex, "Fabrikam(R) Graphics properties - Error");
        }

        public static void ShowExceptionDialog(Exception ex)
        {
        }
    }
}
