using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using ServiceLibrary;

namespace GfxUIMetro.Display
{
    /// <summary>
    /// The multiple displays tab: operating mode, collage, number of active displays, the display
    /// of each place and, in extended mode, the layout of the displays with identify. Each choice
    /// is reported through its callback.
    /// </summary>
    public partial class MultipleDisplays : UserControl
    {
        public ObservableCollection<string> opModeCollection = new ObservableCollection<string>();
        public List<ushort> ActiveDeviceOptions = new List<ushort>();
        public int numConnectedDevices;
        public int NumActiveDevices;

        public GfxUtils.SelectionChangedDelegate OpModeSelectionChangedCallBack, PrimaryDisplaySelectionChangedCallBack, SecondaryDisplaySelectionChangedCallBack,
            ThirdDisplaySelectionChangedCallBack, RemoveRestoreDefaultOption, ConfigurationChangedCallBack;

        /// <summary>
        /// Called with "Yes" or "No" when the user turns collage on or off.
        /// </summary>
        public GfxUtils.MouseDownDelegate CollageEnableSelectionChangedCallBack;

        private readonly List<IdentityWindow> idWindows = new List<IdentityWindow>();
        private bool collageBackup;

        public MultipleDisplays(CommonViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            lblActiveDevices.Text = Utils.LoadResource("DisplayActiveDevices");
            lblPrimary.Text = Utils.LoadResource("DisplayPrimaryDevice");
            lblSecondary.Text = Utils.LoadResource("Display2ndDevice");
            lblThird.Text = Utils.LoadResource("Display3rdDevice");
            lblPositioning.Text = Utils.LoadResource("DisplayPositioning");
            btnIdentify.Content = Utils.LoadResource("DisplayIdentify");
            IsVisibleChanged += (sender, e) =>
            {
                if (IsVisible)
                {
                    RemoveRestoreDefaultOption?.Invoke();
                }
            };
        }

        public void InitOpmodeList()
        {
            opModeList.Init(Utils.LoadResource("DisplaySelectMode"), opModeCollection, opModeCollection.Count, null, mode => OpModeSelectionChangedCallBack?.Invoke());
        }

        public void SelectOpmode(string opMode)
        {
            opModeList.Select(opMode);
        }

        /// <summary>
        /// Shows whether the driver's collage engine is on; Cancel returns it to this state.
        /// </summary>
        public void InitCollageControls()
        {
            new CDisplayConfig.CTopology().GetCollageStatus(ref collageBackup);
            collageList.Init(Utils.GetOpModeDisplayString((uint)eViewType.COLLAGE), new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") }, 2, null, CollageChanged);
            collageList.Select(Utils.LoadResource(collageBackup ? "Yes" : "No"));
        }

        public eCollageType GetDefaultCollageType()
        {
            return eCollageType.HORIZONTAL;
        }

        public void OnCollageClose()
        {
            InitCollageControls();
        }

        public void OnCollageCancel()
        {
            new CDisplayConfig.CTopology().SetCollageStatus(collageBackup, false);
            InitCollageControls();
        }

        /// <summary>
        /// A changed configuration can be applied; the collage choice shows in collage mode and
        /// the layout only in extended mode.
        /// </summary>
        public void OnConfigurationChanged()
        {
            string opMode = opModeList.CurrentSelected();
            collageList.Visibility = opMode == Utils.GetOpModeDisplayString((uint)eViewType.COLLAGE) ? Visibility.Visible : Visibility.Collapsed;
            if (opMode != Utils.GetOpModeDisplayString((uint)eViewType.EXTENDED))
            {
                CollapsePositionWindow();
            }

            new ApplyAnimationBase().ApplyVisibility = Visibility.Visible;
            ConfigurationChangedCallBack?.Invoke();
        }

        public void ShowOptionsForExtended()
        {
            positionWindow.Visibility = Visibility.Visible;
        }

        public void CollapsePositionWindow()
        {
            positionWindow.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This chipset family drives two displays at most.
        /// </summary>
        public bool IsVLVChipsetFamily()
        {
            return gfxFunc.GetChipsetID(true) == (ulong)CHIPSET.BAYTRAIL;
        }

        public void CloseIdWindows()
        {
            foreach (IdentityWindow window in idWindows.ToArray())
            {
                window.Close();
            }
        }

        /// <summary>
        /// The collage engine goes on or off at once; the page then reads the driver's mode back,
        /// and the user's collage mode is chosen again.
        /// </summary>
        private void CollageChanged(string selection)
        {
            bool enable = selection == Utils.LoadResource("Yes");
            string opMode = opModeList.CurrentSelected();
            new CDisplayConfig.CTopology().SetCollageStatus(enable, false);
            CollageEnableSelectionChangedCallBack?.Invoke(enable ? "Yes" : "No");
            if (opModeList.CurrentSelected() != opMode)
            {
                SelectOpmode(opMode);
                OpModeSelectionChangedCallBack?.Invoke();
            }
        }

        /// <summary>
        /// Hides the display choices beyond the number of active displays; the page shows the others.
        /// </summary>
        private void ActiveDevicesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Grid[] grids = { primaryDisplayGrid, secondaryDisplayGrid, thirdDisplayGrid };
            for (int i = cmbActiveDevices.SelectedItem == null ? 0 : (ushort)cmbActiveDevices.SelectedItem; i < grids.Length; i++)
            {
                grids[i].Visibility = Visibility.Collapsed;
            }
        }

        private void DeviceComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender == comboBoxPrimary ? PrimaryDisplaySelectionChangedCallBack : sender == comboBoxSecondary ? SecondaryDisplaySelectionChangedCallBack : ThirdDisplaySelectionChangedCallBack)?.Invoke();
        }

        /// <summary>
        /// Shows the number of each active display on that display for three seconds.
        /// </summary>
        private void IdentifyClick(object sender, RoutedEventArgs e)
        {
            CloseIdWindows();
            CDisplayConfig.CTopology topology = new CDisplayConfig.CTopology();
            new CDisplayConfig().GetConfiguration(ref topology);
            for (int i = 0; i < topology.U32NumOfPaths; i++)
            {
                IdentityWindow window = new IdentityWindow { WindowStyle = WindowStyle.None, Topmost = true, ShowInTaskbar = false };
                window.Identity = (i + 1).ToString(CultureInfo.InvariantCulture);
                window.SetDimension(200, 200);
                window.SetPosition(topology.PathInfo[i].Position.ILeft + 40, topology.PathInfo[i].Position.ITop + 40);
                window.SetDuration(3000);
                window.Closed += (s, args) => idWindows.Remove((IdentityWindow)s);
                idWindows.Add(window);
                window.PreviewId();
            }
        }
    }
}
