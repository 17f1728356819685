/*
 * Groups the state kept as a backup: system configuration, topology, preferences, and per-display
 * checkbox features and xvYCC flags. The per-display arrays have Utils.NUMDISPLAYS entries,
 * indexed by display slot.
 */
namespace GfxUIMetro
{
    /// <summary>
    /// This class is used to take the backup of display parameters before proceeding with XPDM mode sets.
    /// </summary>
    public class CBackUpDisplayData
    {
        public ServiceLibrary.CDisplayConfig.CSystemConfig BackUpSysConfig = new ServiceLibrary.CDisplayConfig.CSystemConfig();
        public ServiceLibrary.CDisplayConfig.CTopology BackupTopology = new ServiceLibrary.CDisplayConfig.CTopology();
        public ServiceLibrary.CheckBoxFeature[] MBMSettings = new ServiceLibrary.CheckBoxFeature[Utils.NUMDISPLAYS];
        public ServiceLibrary.CheckBoxFeature[] COLORIMETRYSettings = new ServiceLibrary.CheckBoxFeature[Utils.NUMDISPLAYS];
        public bool[] isXvycc = new bool[Utils.NUMDISPLAYS];
        public GfxUIMetro.Options.Preferences bck_Preferences = new GfxUIMetro.Options.Preferences();
        /// <summary>
        /// Fills every slot of both feature arrays, so indexing any slot from 0 to NUMDISPLAYS - 1
        /// never yields null. Setting isXvycc to false repeats the array's default.
        /// </summary>
        public CBackUpDisplayData()
        {
            for (int count = 0; count < Utils.NUMDISPLAYS; count++)
            {
                MBMSettings[count] = new ServiceLibrary.CheckBoxFeature();
                COLORIMETRYSettings[count] = new ServiceLibrary.CheckBoxFeature();
                isXvycc[count] = false;
            }
        }

       

    }
}
