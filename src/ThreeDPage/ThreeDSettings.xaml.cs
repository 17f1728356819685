namespace GfxUIMetro.ThreeDPage
{
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using MetroIntelGenericUIFramework.Common.Delegates;
    using MetroIntelGenericUIFramework.Common.Utils;
    using MetroIntelGenericUIFramework.CustomControls;
    using MetroIntelGenericUIFramework.UserControls;

    /// <summary>
    /// 3D Settings Class For Load Configuration
    /// </summary>
    public partial class ThreeDSettingsTab : MainPage
    {
        /// <summary>
        /// Window 3D Instance
        /// </summary>
        public MainWindow WndParent;        
        /// <summary>
        /// Clone of myThreeD taken at load and by BackupCurrentSettings, which OnCancel restores.
        /// Must hold a ThreeDSettings or null, since readers cast it directly; while null, Cancel
        /// reverts nothing.
        /// </summary>
        public object BckThreeD;
    }
}
