/*
 * Builds the home screen's tiles from localized label strings and the detected chipset, then keeps
 * the tile grid matched to screen orientation. The constructor fills two parallel collections,
 * titles and image paths, adding to both in the same step so the title and image at each index
 * belong together, and hands them to TilesContainer.InitTiles. The load handler and
 * RotationChanged both set the portrait flag first and then rebuild the grid.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GfxUIMetro.CustomControls;
using MetroIntelGenericUIFramework.Common;
using ServiceLibrary.Utils;

namespace GfxUIMetro
{
    /// <summary>
    /// Interaction logic for HomePage.xaml
    /// </summary>
    public partial class HomePage : MainPage
    {
        public ObservableCollection<string> TileTitles;
        private readonly ObservableCollection<string> tileImages;
      
        public HomePage()
        {
            InitializeComponent();

            TileTitles = new ObservableCollection<string>();
            tileImages = new ObservableCollection<string>();

            // Each tile is added only when its label resource is non-empty; the display tile also
            // needs at least one of the display settings, display devices or audio labels.
            if (!Utils.LoadResource("DisplayDevice").Equals(String.Empty))
			{
                if (!Utils.LoadResource("DisplaySettings").Equals(String.Empty) || !Utils.LoadResource("MainWindowDisplayDevices").Equals(String.Empty) || !Utils.LoadResource("MainWindowAudioSettings").Equals(String.Empty))
                {
                    TileTitles.Add(Utils.LoadResource("DisplayDevice"));
                    
                    tileImages.Add("../Images/Displays_icon.png");
                }
			}

            if (!Utils.LoadResource("MainWindowMedia").Equals(String.Empty))
            {
                TileTitles.Add(Utils.LoadResource("MainWindowMedia"));
                
                tileImages.Add("../Images/Video_icon.png");
            }

            if (!Utils.LoadResource("MainWindowThreeD").Equals(String.Empty))
            {
                TileTitles.Add(Utils.LoadResource("MainWindowThreeD"));
                
                tileImages.Add("../Images/3d_icon.png");
            }

            ulong chipsetid = 0;
            chipsetid = gfxFunc.GetChipsetID(true);

            // Shutdown is requested on an invalid chipset, but there is no return here, so the
            // remaining tiles are still built and the constructor runs to its end.
            if ((ulong)CHIPSET.INVALID == chipsetid)
            {
                System.Windows.Application.Current.Shutdown();
            }
            
            // The power tile appears only on these six chipsets. Example: with every label present
            // on an unlisted chipset the tile order is Display, Media, 3D, Tools, Support.
            if ((int)CHIPSET.BAYTRAIL == (int)chipsetid ||
                (int)CHIPSET.BSW == (int)chipsetid ||
                (int)CHIPSET.CHERRYTRAIL == (int)chipsetid ||
                (int)CHIPSET.ANNIEDALE == (int)chipsetid ||
                (int)CHIPSET.MERRIFIELD == (int)chipsetid ||
                (int)CHIPSET.MOOREFIELD == (int)chipsetid)
            {
                if (!Utils.LoadResource("MainWindowPower").Equals(String.Empty))
                {
                    TileTitles.Add(Utils.LoadResource("MainWindowPower"));                   

                    tileImages.Add("../Images/Power_icon.png");
                }
            }
            
            if (!Utils.LoadResource("MainWindowTools").Equals(String.Empty))
	        {
		        TileTitles.Add(Utils.LoadResource("MainWindowTools"));
                
                tileImages.Add("../Images/Options_icon.png");
	        }

            if (!Utils.LoadResource("MainWindowToolsHelpSupport").Equals(String.Empty))
            {
                TileTitles.Add(Utils.LoadResource("MainWindowToolsHelpSupport"));

                tileImages.Add("../Images/Support_icon.png");
            }

            TilesContainer.InitTiles(TileTitles, tileImages);

            this.headergrid.PageTitle = gfxFunc.appName;

            // Passes null for all three menu arguments, whereas the options page passes its item
            // list, title and click handler.
            this.headergrid.AddMenu(null, null, null);

            AppBadge.SetAppHugBadgeDescription(Utils.LoadResource("AppDescription"));
        }

        public override void RotationChanged(bool isLandscape)
        {
            TilesContainer.IsPortrait = !isLandscape;
            TilesContainer.UpdateTilesGrid();
        }

        /// <summary>
        /// Always returns true with no confirmation, unlike the options page, which may ask first.
        /// </summary>
        public override bool HomePageClicked() { return true; }

        /// <summary>
        /// Applies the orientation at load time from MainWindow.IsLandscape; RotationChanged does
        /// the same from the value it is given.
        /// </summary>
        private void HomePageLoaded(object sender, RoutedEventArgs e)
        {
            TilesContainer.IsPortrait = !MainWindow.IsLandscape;
            TilesContainer.UpdateTilesGrid();
        }

    }
}//namespace
