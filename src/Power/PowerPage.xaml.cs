using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.UserControls;

namespace GfxUIMetro.Power
{
    /// <summary>
    /// Power plan and display power-saving features of one power source at a time; the header
    /// menu picks battery or plugged in. A change waits in the source's CPower until Apply writes
    /// it; Cancel reads the driver's values again.
    /// </summary>
    public partial class PowerPage : MainPage
    {
        private readonly Builder builder = MainWindow.myP.m_gfxFunc.m_builder;
        private readonly PowerCostumizationVM viewModel = new PowerCostumizationVM();
        /// <summary>
        /// Plan names in the order of CPower.PowerPolicies, which counts from 1.
        /// </summary>
        private readonly string[] plans = { Utils.LoadResource("PowerMaxBatteryLife"), Utils.LoadResource("ThreeDBasicBalanced"), Utils.LoadResource("ThreeDBasicPerf") };
        private readonly AppBarButton applyButton = new AppBarButton(Utils.LoadResource("AppBarApply"), AppBarButton.AppBarButtonType.Apply);
        private readonly AppBarButton cancelButton = new AppBarButton(Utils.LoadResource("Cancel"), AppBarButton.AppBarButtonType.Cancel);
        private CPower power;
        /// <summary>
        /// True while the controls are filled from the model, so the slider's events change nothing.
        /// </summary>
        private bool bShowing = true;

        public PowerPage()
        {
            InitializeComponent();
            DataContext = viewModel;
            for (int row = 0; row <= viewModel.DFPSPosition; row++)
            {
                rowsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            chkADB.Content = Utils.LoadResource("PowerADB");
            chkDRRS.Content = Utils.LoadResource("PowerDRRS");
            chkPSR.Content = Utils.LoadResource("PowerPSR");
            chkDPST.Content = Utils.LoadResource("PowerDPST");
            chkDFPS.Content = Utils.LoadResource("PowerDFPS");
            headergrid.PageTitle = gfxFunc.appName;
            headergrid.AddMenu(new List<string> { Utils.LoadResource("MainWindowPowerOnBattery"), Utils.LoadResource("MainWindowPowerPluggedIn") },
                Utils.LoadResource("MainWindowPower"), MenuSelectionChanged);
            appBar.AddButton(applyButton);
            appBar.AddButton(cancelButton);
            power = builder.powerSettingsDC;
            ApplyOrCancel(false);
            RotationChanged(MainWindow.IsLandscape);
        }

        private bool MenuSelectionChanged(int selectedIndex)
        {
            power = selectedIndex == 0 ? builder.powerSettingsDC : builder.powerSettingsAC;
            ShowValues();
            return true;
        }

        /// <summary>
        /// Fills the controls from the shown source; a feature the driver does not support is hidden.
        /// </summary>
        private void ShowValues()
        {
            bShowing = true;
            ServiceLibrary.PowerInfo info = power.powerInfo;
            planList.Init(null, plans, plans[info.PowerPlan - 1], PlanChanged);
            ShowFeature(chkADB, info.ADB);
            ShowFeature(chkDRRS, info.DRRS);
            ShowFeature(chkPSR, info.PSR);
            ShowFeature(chkDPST, info.DPST);
            ShowFeature(chkDFPS, info.DFPS);
            sliderDPST.Visibility = chkDPST.Visibility;
            sliderDPST.IsEnabled = info.DPST.bEnabled;
            sliderDPST.Maximum = info.DPSTMaxLevel;
            sliderDPST.Value = info.DPSTLevel;
            bShowing = false;
        }

        private static void ShowFeature(CheckBox box, ServiceLibrary.CheckBoxFeature feature)
        {
            box.Visibility = feature.bSupported ? Visibility.Visible : Visibility.Collapsed;
            box.IsChecked = feature.bEnabled;
        }

        private void PlanChanged(string selection)
        {
            if (!bShowing)
            {
                power.powerInfo.PowerPlan = (uint)Array.IndexOf(plans, selection) + 1;
                power.IsServiceReq = gfxFunc.SET_REQUEST;
            }
        }

        private void FeatureClick(object sender, RoutedEventArgs e)
        {
            ServiceLibrary.PowerInfo info = power.powerInfo;
            info.ADB.bEnabled = chkADB.IsChecked == true;
            info.DRRS.bEnabled = chkDRRS.IsChecked == true;
            info.PSR.bEnabled = chkPSR.IsChecked == true;
            info.DPST.bEnabled = chkDPST.IsChecked == true;
            info.DFPS.bEnabled = chkDFPS.IsChecked == true;
            sliderDPST.IsEnabled = info.DPST.bEnabled;
            power.IsServiceReq = gfxFunc.SET_REQUEST;
        }

        private void DPSTLevelChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bShowing)
            {
                power.powerInfo.DPSTLevel = (uint)e.NewValue;
                power.IsServiceReq = gfxFunc.SET_REQUEST;
            }
        }

        /// <summary>
        /// Apply writes each source that has a change pending; then both are read back from the
        /// driver, which drops what was not applied.
        /// </summary>
        private void ApplyOrCancel(bool apply)
        {
            foreach (CPower source in new[] { builder.powerSettingsDC, builder.powerSettingsAC })
            {
                if (apply && gfxFunc.SET_REQUEST == source.IsServiceReq)
                {
                    Request(source, gfxFunc.SET_REQUEST);
                }
                Request(source, gfxFunc.GET_REQUEST);
            }
            ShowValues();
            AnimateApplyButton(Visibility.Collapsed);
        }

        /// <summary>
        /// Carries a get or set of the plan, then of the features, to the dispatcher.
        /// </summary>
        private static void Request(CPower source, uint request)
        {
            foreach (CPower.Service part in new[] { CPower.Service.PowerPlan, CPower.Service.PowerFeature })
            {
                source.curService = part;
                source.IsServiceReq = request;
                source.GfxUIPowerInstance = source;
            }
        }

        public void AnimateApplyButton(Visibility visibilityState)
        {
            applyButton.IsEnabled = cancelButton.IsEnabled = visibilityState == Visibility.Visible;
        }

        private void AppBarAppButtonClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == applyButton || e.OriginalSource == cancelButton)
            {
                ApplyOrCancel(e.OriginalSource == applyButton);
            }
        }

        /// <summary>
        /// With a change pending, asks whether to leave: Yes drops the change and leaves, No stays.
        /// </summary>
        public override bool HomePageClicked()
        {
            if (applyButton.IsEnabled)
            {
                GfxMessageBoxResult result = GfxMessageBoxControl.ShowDialogMe(this, WindowStartupLocation.CenterOwner, Utils.LoadResource("HomePageConfirmation"),
                    gfxFunc.appName, GfxMessageBoxImage.Warning, GfxMessageBoxButton.YesNo, new List<string> { Utils.LoadResource("Yes"), Utils.LoadResource("No") });
                if (GfxMessageBoxResult.Yes != result)
                {
                    return false;
                }
                ApplyOrCancel(false);
            }
            return true;
        }

        /// <summary>
        /// In landscape the settings keep the right half, as on the 3D page; in portrait they take
        /// the whole width.
        /// </summary>
        public override void RotationChanged(bool isLandscape)
        {
            contentGrid.ColumnDefinitions[0].Width = isLandscape ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
        }
    }
}
