/*
 * Shows graphics and system information in a WPF tab and saves the same data as a plain-text
 * report. On load, InitSystemInfo takes the shared CInformation object from the main window and
 * fills a combo with a system entry, an optional SDVO entry and one entry per display. The combo
 * selection then decides which panel is visible and fills it from that object. The save path
 * writes system, accelerator, per-display (with raw EDID) and SDVO sections through one
 * StreamWriter. WriteSDVOInfo fills labels when given a null writer and writes text otherwise.
 * SystemInformation switches the thread culture to en-US, and the unload handler restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.Common;
using System.Windows.Input;
using System.IO;

namespace GfxUIMetro.Options
{
    /// <summary>
    /// Interaction logic for InformationTab.xaml
    /// </summary>
    public partial class InformationTab : UserControl
    {
        #region Public Variables
        /// <summary>
        /// Main window, assigned in InitSystemInfo on each load. The save handler reads the
        /// on-screen keyboard preference through it and tests it for null first, because it stays
        /// null until the tab has loaded once.
        /// </summary>
        public MainWindow wndParent;
        /// <summary>
        /// Shared information object taken from the main window's builder in InitSystemInfo. Every
        /// panel and every report section reads it, so it must be set before a combo selection or a
        /// save touches it.
        /// </summary>
        public CInformation infoData;
        /// <summary>
        /// Device IDs of the displays in DisplayInfo order. It is sized to nDisplays in
        /// InitSystemInfo and filled by LoadDevicesCombo. It is a separate member from
        /// infoData.AvailableDevices, which the report code uses to classify devices.
        /// </summary>
        public uint[] AvailableDevices;
        /// <summary>
        /// Owner page whose app bar hosts the save button. It must be non-null when passed in,
        /// because the constructor uses its appBar at once.
        /// </summary>
        public OptionsMainPage OptionsMainPage { get; set; }
        /// <summary>
        /// Created once in the constructor and added again to the app bar on every load, because
        /// the load handler clears the app bar first.
        /// </summary>
        public AppBarButton btnSaveToFile;

        #endregion
        #region Private Variables
        /// <summary>
        /// Built from the current culture's name when the tab is constructed, which is before
        /// SystemInformation replaces the thread culture with en-US. Assigning it back therefore
        /// undoes that switch.
        /// </summary>
        private System.Globalization.CultureInfo defaultculture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name); 
        # endregion
        
        #region Constructor
        public InformationTab(OptionsMainPage optionsMainPage)
        {
            // The page is stored before anything else because the app-bar call below goes through
            // OptionsMainPage.
            this.OptionsMainPage = optionsMainPage;
            InitializeComponent();
            // The button caption comes from the InformationSave resource, and the Save type
            // selects the button style the app bar uses for it.
            btnSaveToFile = new AppBarButton(Utils.LoadResource("InformationSave"), AppBarButton.AppBarButtonType.Save);
            this.OptionsMainPage.appBar.AddButton(btnSaveToFile);
            // Named elements such as txtSelectReportType exist only after InitializeComponent, so
            // the resource text is set after that call.
            this.txtSelectReportType.Text = Utils.LoadResource("SelectReportType");
        }

        ~InformationTab()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = defaultculture;       
        }
        #endregion
        #region Event Handler.

        private void InformationtabLoaded(object sender, RoutedEventArgs e)//Once Information tab clicked.
        {
           // Fresh data is read and the combo is rebuilt before the layout is chosen. Rebuilding
           // the combo selects index 0, so the system panel is filled as part of this call.
           InitSystemInfo();
           // The app bar is cleared and only the save button is added back, so while this tab is
           // shown its bar holds that one button.
           this.OptionsMainPage.appBar.ClearAppBar();
           this.OptionsMainPage.appBar.AddButton(btnSaveToFile);

           // MainWindow.IsLandscape is read once per load. Both layout methods only resize the
           // first column and row and move stkSelectDevice, so calling either one again gives the
           // same result.
           if (MainWindow.IsLandscape)
           {
             LandscapeUI();
           }
           else
           {
             PortraitUI();
           }
        }

        private void InformationtabUnloaded(object sender, RoutedEventArgs e)
        {
            // Leaving the tab restores, on the UI thread, the culture SystemInformation switched.
            System.Threading.Thread.CurrentThread.CurrentCulture = defaultculture;
        }

        public void PortraitUI()
        {
            // Portrait layout: column 0 gets zero width, which hides the landscape column, and row
            // 0 gets a quarter-star height to make room above the content.
            this.informationGrid.ColumnDefinitions[0].Width = new GridLength(0.0);
            this.informationGrid.RowDefinitions[0].Height = new GridLength(.25, GridUnitType.Star);
            // The selector panel is removed from the landscape column before it is added to the
            // portrait column, because WPF throws when an element that already has a parent is
            // added to a second one. The Contains checks make repeated calls do nothing extra.
            if (this.LandscapeColumnOne.Children.Contains(this.stkSelectDevice))
            {
                this.LandscapeColumnOne.Children.Remove(this.stkSelectDevice);
            }
            if (!this.portraitColumnOne.Children.Contains(this.stkSelectDevice))
            {
                this.portraitColumnOne.Children.Add(this.stkSelectDevice);
                // In portrait mode the panel sits at row 1, column 0 of portraitColumnOne.
                Grid.SetColumn(this.stkSelectDevice, 0);
                Grid.SetRow(this.stkSelectDevice, 1);
            }
        }
        public void LandscapeUI()
        {
            // Landscape layout reverses the portrait one. Column 0 gets one star of width and row
            // 0 collapses to zero height.
            this.informationGrid.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
            this.informationGrid.RowDefinitions[0].Height = new GridLength(0.0);
            // As in PortraitUI, the panel leaves its old parent before it is added to
            // LandscapeColumnOne. The new position is column 1, row 0.
            if (this.portraitColumnOne.Children.Contains(this.stkSelectDevice))
            {
                this.portraitColumnOne.Children.Remove(this.stkSelectDevice);
            }
            if (!this.LandscapeColumnOne.Children.Contains(this.stkSelectDevice))
            {
                this.LandscapeColumnOne.Children.Add(this.stkSelectDevice);
                Grid.SetColumn(this.stkSelectDevice, 1);
                Grid.SetRow(this.stkSelectDevice, 0);
            }
        }
        #endregion
        #region Functions.
        /// <summary>
        /// Select Detailed information for selected Device.
        /// </summary>
        private void comboInfo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Combo layout from LoadDevicesCombo: index 0 is system information, index 1 is SDVO
            // only when infoData.Encoder is non-null, and the remaining entries are displays.
            // Index 0 shows both hardware panels and hides the display and SDVO panels.
            if (0 == comboInfo.SelectedIndex)
            {
                stkGraphicsHardware1.Visibility = Visibility.Visible;
                stkGraphicsHardware2.Visibility = Visibility.Visible;
                stkDisplayInfo1.Visibility = Visibility.Collapsed;
                stkDisplayInfo2.Visibility = Visibility.Collapsed;
                stkSdvo.Visibility = Visibility.Collapsed;
                
                // SystemInformation runs before AcceleratorInformation. Each time index 0 is
                // chosen, the date and time labels are refreshed to the moment of selection, and
                // that is what a later save writes.
                SystemInformation();
                AcceleratorInformation();
         
            }
            else if (1 == comboInfo.SelectedIndex && null != infoData.Encoder)
            {
                // SDVO view: only stkSdvo stays visible. This branch is reached only when the
                // encoder object exists.
                stkGraphicsHardware1.Visibility = Visibility.Collapsed;
                stkGraphicsHardware2.Visibility = Visibility.Collapsed;
                stkDisplayInfo1.Visibility = Visibility.Collapsed;
                stkDisplayInfo2.Visibility = Visibility.Collapsed;
                stkSdvo.Visibility = Visibility.Visible;

                // A null writer makes WriteSDVOInfo fill the on-screen SDVO labels instead of
                // writing text. That method never assigns the ref variable.
                StreamWriter wReport = null;
                WriteSDVOInfo(ref wReport);
            }
            else
            {
                // Display view. This branch also catches index 1 when there is no encoder, and
                // SelectedIndex -1 when the selection is cleared.
                stkGraphicsHardware1.Visibility = Visibility.Collapsed;
                stkGraphicsHardware2.Visibility = Visibility.Collapsed;
                stkSdvo.Visibility = Visibility.Collapsed;
                stkDisplayInfo1.Visibility = Visibility.Visible;
                stkDisplayInfo2.Visibility = Visibility.Visible;
           
                // Converts a combo index to a DisplayInfo index by subtracting the entries before
                // the first display: two with an encoder, one without. With an encoder, index 3
                // gives devIndex 1. Without one, index 1 gives devIndex 0.
                int devIndex = 0;
                if (null != infoData.Encoder)
                {
                    devIndex = comboInfo.SelectedIndex - 2;
                }
                else
                {
                    devIndex = comboInfo.SelectedIndex - 1;
                }

                // A cleared selection (SelectedIndex -1) gives -3 or -2 here, so the panel is left
                // unchanged instead of indexing DisplayInfo with a negative number.
                if (0 <= devIndex)
                {
                    DisplayInformation(ref devIndex);
                }
            }
        }
        /// <summary>
        /// Get System Info
        /// </summary>
        public void SystemInformation()
        {
            // The time is captured once so that the date and time labels agree with each other.
            DateTime reportTime = DateTime.Now;
            // The thread culture is switched to en-US here and restored when the tab is unloaded.
            // Culture-sensitive formatting anywhere on this thread is affected until then.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            // On chipsets at or above either ChipsetFamily value, the title is the adapter name.
            // Otherwise it is strReportTitle.
            if ((ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.TGL) || (ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.RKL))
            {
                lbReportTitle.Text = infoData.stradapterName;
            }
            else
            {
                lbReportTitle.Text = infoData.strReportTitle;
            }

            // Pattern used throughout this method: the caption comes from a resource. An empty
            // resource string collapses only the caption and leaves the value label as it was.
            // Otherwise the value is filled from infoData.
            lbReportDate.Content = Utils.LoadResource("InformationReportDate");
            if (lbReportDate.Content.Equals(""))
            {
                lbReportDate.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Month and day are not zero-padded and the order is month/day/year whatever the
                // culture. Month 3, day 7 gives a value beginning "3/7/".
                lbReportDateVal.Content = reportTime.Month.ToString() + "/" +       // Month
                                          reportTime.Day.ToString() + "/" +         // Day
                                          reportTime.Year.ToString();               // Year
            }
            lbReportTime.Content = Utils.LoadResource("InformationReportTime");
            if (lbReportTime.Content.Equals(""))
            {
                lbReportTime.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Each part is padded by hand to two digits, so 9 h 5 min 7 s becomes "09:05:07".
                // Hours come from TimeOfDay, so the clock runs 0 to 23.
                lbReportTimeVal.Content = (reportTime.TimeOfDay.Hours < 10 ? "0" : "") + reportTime.TimeOfDay.Hours.ToString() +     // Hours
                                          ":" +
                                          (reportTime.TimeOfDay.Minutes < 10 ? "0" : "") + reportTime.TimeOfDay.Minutes.ToString() + // minutes
                                          ":" +
                                          (reportTime.TimeOfDay.Seconds < 10 ? "0" : "") + reportTime.TimeOfDay.Seconds.ToString();   // Seconds
            }
            lbDriverVersion.Content = Utils.LoadResource("InformationDriverVersion");
            if (lbDriverVersion.Content.Equals(""))
            {
                lbDriverVersion.Visibility = Visibility.Collapsed;
            }
            else if (null != infoData.AdapterInfo)
            {
                // Only element 0 of the AdapterInfo arrays is shown. When AdapterInfo is null, the
                // value label keeps whatever it held before.
                lbDriverVersionVal.Content = infoData.AdapterInfo.strCurrentDriverVersion[0].ToString();
            }
            lbOEMVersion.Content = Utils.LoadResource("InformationOEMVersion");
            // The OEM row, including its grid gOEMVers and the value label, is hidden in two
            // cases: when the caption resource is empty, and when the value equals the localized
            // NotAvailable text.
            if (lbOEMVersion.Content.Equals("") || (infoData.strOEMDriverVersion == Utils.LoadResource("NotAvailable")))
            {
                gOEMVers.Visibility = Visibility.Collapsed;
                lbOEMVersion.Visibility = Visibility.Collapsed;
                lbOEMVersionVal.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbOEMVersionVal.Content = infoData.strOEMDriverVersion;
            }
            lbOperatingSystem.Text = Utils.LoadResource("InformationOS");
            if (lbOperatingSystem.Text.Equals(""))
            {
                lbOperatingSystem.Visibility = Visibility.Collapsed;
            }
            else
            {

                // Under the ar-SA and he-IL UI cultures the value is forced left-to-right, so text
                // made of Latin letters and digits keeps its order inside a right-to-left layout.
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "ar-SA" || System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "he-IL")
                {
                    lbOperatingSystemVal.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                }
                lbOperatingSystemVal.Text = infoData.strOSVersion;
            }
            lbDefaultLanguage.Content = Utils.LoadResource("InformationDefaultLang");
            if (lbDefaultLanguage.Content.Equals(""))
            {
                lbDefaultLanguage.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Same left-to-right override as the operating system value, for the language
                // name.
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "ar-SA" || System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "he-IL")
                {
                    lbDefaultLanguageVal.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                }
                lbDefaultLanguageVal.Text = infoData.strDefaultOSLanguage;
            }
            lbDirectXVersion.Content = Utils.LoadResource("InformationDXVersion");
            if (lbDirectXVersion.Content.Equals(""))
            {
                lbDirectXVersion.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbDirectXVersionVal.Content = infoData.strDirectXVersion;
            }
            lbDirectXVersionSup.Content = Utils.LoadResource("InformationDXVersionSupported");
            if (lbDirectXVersionSup.Content.Equals(""))
            {
                lbDirectXVersionSup.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbDirectXVersionSupVal.Content = infoData.strDirectXSupportedVersion;
            }
            lbCSVersion.Content = Utils.LoadResource("InformationCSVersion");
            if (lbCSVersion.Content.Equals(""))
            {
                lbCSVersion.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbCSVersionVal.Content = infoData.strComputeShaderVersion;
            }
            lbOGLVersion.Content = Utils.LoadResource("InformationOGLVersion");
            if (lbOGLVersion.Content.Equals(""))
            {
                lbOGLVersion.Visibility = Visibility.Collapsed;
            }		    	
            else
            {
                lbOGLVersionVal.Content = infoData.strOGLVersion;
            }
			
            lbOCLVersion.Content = Utils.LoadResource("InformationOCLVersion");
            // OpenCL has extra rules: the row is also hidden when the value is empty or exactly
            // "0.0". In that case both the caption and the value are collapsed.
            if (lbOCLVersion.Content.Equals("") || infoData.strOCLVersion.Equals("") || infoData.strOCLVersion.Equals("0.0"))
            {
                lbOCLVersionVal.Visibility = Visibility.Collapsed;
                lbOCLVersion.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbOCLVersionVal.Content = infoData.strOCLVersion;
            }
            lbPhysicalMemory.Content = Utils.LoadResource("InformationPhysicalMem");
            if (lbPhysicalMemory.Content.Equals(""))
            {
                lbPhysicalMemory.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbPhysicalMemoryVal.Content = infoData.strPhysicalMemory;
            }
            lbProcessor.Content = Utils.LoadResource("InformationProcessor");
            if (lbProcessor.Content.Equals(""))
            {
                lbProcessor.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbProcessorVal.Text = infoData.strProcessorType;
            }
            lbProcessorSpeed.Content = Utils.LoadResource("InformationProcessorSpeed");
            if (lbProcessorSpeed.Content.Equals(""))
            {
                lbProcessorSpeed.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbProcessorSpeedVal.Content = infoData.strProcessorSpeed;
            }
            // Vendor and device IDs show element 0 of the AdapterInfo arrays, formatted with the
            // invariant culture. Nothing is set when AdapterInfo is null.
            lbVendorId.Content = Utils.LoadResource("InformationVendorID");
            if (lbVendorId.Content.Equals(""))
            {
                lbVendorId.Visibility = Visibility.Collapsed;
            }
            else if (null != infoData.AdapterInfo)
            {
                lbVendorIdVal.Content = infoData.AdapterInfo.strVendorID[0].ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            lbDeviceId.Content = Utils.LoadResource("InformationDeviceID");
            if (lbDeviceId.Content.Equals(""))
            {
                lbDeviceId.Visibility = Visibility.Collapsed;
            }
            else if (null != infoData.AdapterInfo)
            {
                lbDeviceIdVal.Content = infoData.AdapterInfo.strDeviceID[0].ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            lbDeviceRev.Content = Utils.LoadResource("InformationDeviceRevision");
            if (lbDeviceRev.Content.Equals(""))
            {
                lbDeviceRev.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // The revision value uses element 0 as well and needs AdapterInfo to be non-null.
                if (null != infoData.AdapterInfo)
                {
                    lbDeviceRevVal.Content = infoData.AdapterInfo.strHWRevisionID[0].ToString();
                }
            }
           }
        /// <summary>
        /// Get Accelerator Information.
        /// </summary>
        void AcceleratorInformation()
        {
            // Uses the same chipset test as the title. Newer chipsets label this panel as
            // processor graphics and older ones as accelerator, and both use the same tooltip
            // resource. The caption is supplied through a label view model set as DataContext.
            if ((ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.TGL) || (ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.RKL))
            {
                lbAccelerationInfo.DataContext = new MetroIntelGenericUIFramework.ViewModels.IntelLabelControlViewModel(Utils.LoadResource("InformationProcessorGraphicsInfo"));
                MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(lbAccelerationInfo, Utils.LoadResource("TT_Information_ProcessGraphics"));
            }
            else
            {
                lbAccelerationInfo.DataContext = new MetroIntelGenericUIFramework.ViewModels.IntelLabelControlViewModel(Utils.LoadResource("InformationAcceleratorInfo"));
                MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(lbAccelerationInfo, Utils.LoadResource("TT_Information_ProcessGraphics"));
            }

            // Content is checked after the view model is assigned, and an empty Content collapses
            // the heading.
            if (lbAccelerationInfo.Content.Equals(""))
            {
                lbAccelerationInfo.Visibility = Visibility.Collapsed;
            }
            // The in-use row follows the same split. Newer chipsets show stradapterName. Older
            // ones show element 0 of AdapterInfo.strAdapterName, and nothing is set when
            // AdapterInfo is null.
            if ((ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.TGL) || (ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.RKL))
            {
                lbAcceleratorUse.Text = Utils.LoadResource("InformationProcessorGraphicsUse");
            }
            else
            {
                lbAcceleratorUse.Text = Utils.LoadResource("InformationAcceleratorUse");
            }
            if (lbAcceleratorUse.Text.Equals(""))
            {
                lbAcceleratorUse.Visibility = Visibility.Collapsed;
            }
            else
            {
                if ((ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.TGL) || (ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.RKL))
                {
                    lbAcceleratorUseVal.Text = infoData.stradapterName;
                }
                else if (null != infoData.AdapterInfo)
                {
                    lbAcceleratorUseVal.Text = infoData.AdapterInfo.strAdapterName[0].ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            // bGOP_VBIOS only picks the caption; both cases show strVBIOSVersion.
            if (!infoData.bGOP_VBIOS)
            {
                lbVideoBios.Content = Utils.LoadResource("InformationVBIOS");
            }
            else
            {
                lbVideoBios.Content = Utils.LoadResource("InformationGOP");
            }
            // An empty caption also collapses the gVideobios grid, which holds the row.
            if (lbVideoBios.Content.Equals(""))
            {
                lbVideoBios.Visibility = Visibility.Collapsed;
                gVideobios.Visibility = Visibility.Collapsed;
            }
            else
            {
                lbVideoBiosVal.Content = infoData.strVBIOSVersion;
            }
            // The mode value needs AdapterInfo and a non-null first mode entry. In the two
            // right-to-left UI cultures it is also aligned left as well as set left-to-right.
            lbCurrentMode.Content = Utils.LoadResource("InformationCurGfxMode");
            if (lbCurrentMode.Content.Equals(""))
            {
                lbCurrentMode.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (null != infoData.AdapterInfo)
                {
                    if (null != infoData.AdapterInfo.strCurrentGraphicsMode[0])
                    {
                        if (System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "ar-SA" || System.Threading.Thread.CurrentThread.CurrentUICulture.Name == "he-IL")
                        {
                            lbCurrentModeVal.FlowDirection = System.Windows.FlowDirection.LeftToRight;
                            lbCurrentModeVal.HorizontalAlignment = HorizontalAlignment.Left;
                        }
                        lbCurrentModeVal.Content = infoData.AdapterInfo.strCurrentGraphicsMode[0].ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
        }
        /// <summary>
        /// Get Display Information.
        /// </summary>
        public void DisplayInformation(ref int index)
        {
            // Fills the display panel from DisplayInfo[index]. The index must be in
            // 0..nDisplays-1, which the combo mapping guarantees. The method reads the ref
            // argument but does not change it. Section headings (general, maximum image size,
            // power, supported modes) are view-model captions with tooltips. The other rows follow
            // the rule that an empty caption collapses the row.
            this.lbDeviceType.Text = this.infoData.DisplayInfo[index].strDisplayName;
            this.lbGeneralInfo.DataContext = new MetroIntelGenericUIFramework.ViewModels.IntelLabelControlViewModel(Utils.LoadResource("InformationGeneralInfo"));
            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(lbGeneralInfo, Utils.LoadResource("TT_Information_DisplayInformation"));
            if (this.lbGeneralInfo.Content.Equals(""))
            {
                this.lbGeneralInfo.Visibility = Visibility.Collapsed;
            }
            this.lbDevDisplayType.Content = Utils.LoadResource("InformationDevDisplayType");
            if (this.lbDevDisplayType.Content.Equals(""))
            {
                this.lbDevDisplayType.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Display type, serial number, DDC2 support, gamma, connector and device type are
                // copied as stored strings, with no formatting here.
                this.lbDevDisplayTypeVal.Content = this.infoData.DisplayInfo[index].strDisplayType;
            }
            this.lbDevSerialNo.Content = Utils.LoadResource("InformationDevSerialNo");
            if (this.lbDevSerialNo.Content.Equals(""))
            {
                this.lbDevSerialNo.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbDevSerialNoVal.Content = this.infoData.DisplayInfo[index].strSerialNumber;
            }
            this.lbDevDdc2Protocol.Content = Utils.LoadResource("InformationDevDDC2Protocol");
            if (this.lbDevDdc2Protocol.Content.Equals(""))
            {
                this.lbDevDdc2Protocol.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbDevDdc2ProtocolVal.Content = this.infoData.DisplayInfo[index].strIsDDC2Supported;
            }
            this.lbDevGamma.Content = Utils.LoadResource("InformationDevGamma");
            if (this.lbDevGamma.Content.Equals(""))
            {
                this.lbDevGamma.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbDevGammaVal.Content = this.infoData.DisplayInfo[index].strGamma;
            }
            this.lbDevConnectorType.Content = Utils.LoadResource("InformationDevConnectorType");
            if (this.lbDevConnectorType.Content.Equals(""))
            {
                this.lbDevConnectorType.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbDevConnectorTypeVal.Text = this.infoData.DisplayInfo[index].strConnectorInfo;
            }
            this.lbDevDeviceType.Content = Utils.LoadResource("InformationDevDeviceType");
            if (this.lbDevDeviceType.Content.Equals(""))
            {
                this.lbDevDeviceType.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbDevDeviceTypeVal.Content = this.infoData.DisplayInfo[index].strDeviceType;
            }
            // Maximum image size heading. The horizontal and vertical values below are strHorSize
            // and strVerSize as stored, with no unit added here.
            this.lbDevMaxImageSize.DataContext = new MetroIntelGenericUIFramework.ViewModels.IntelLabelControlViewModel(Utils.LoadResource("InformationDevMaxImageSize"));
            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(lbDevMaxImageSize, Utils.LoadResource("TT_Information_MaxImageSize"));
            if (this.lbDevMaxImageSize.Content.Equals(""))
            {
                this.lbDevMaxImageSize.Visibility = Visibility.Collapsed;
            }
            this.lbDevHorizontal.Content = Utils.LoadResource("InformationDevHorizontal");
            if (this.lbDevHorizontal.Content.Equals(""))
            {
                this.lbDevHorizontal.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbDevHorizontalVal.Content = this.infoData.DisplayInfo[index].strHorSize;
            }
            this.lbDevVertical.Content = Utils.LoadResource("InformationDevVertical");
            if (this.lbDevVertical.Content.Equals(""))
            {
                this.lbDevVertical.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbDevVerticalVal.Content = this.infoData.DisplayInfo[index].strVerSize;
            }
            // Power management heading, followed by the standby, suspend and active-off rows taken
            // from the DPMS strings.
            this.lbDevPowerInfo.DataContext = new MetroIntelGenericUIFramework.ViewModels.IntelLabelControlViewModel(Utils.LoadResource("InformationDevPowerMgmtSupport"));
            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(lbDevPowerInfo, Utils.LoadResource("TT_Information_PowerMgmt"));
            if (this.lbDevPowerInfo.Content.Equals(""))
            {
                this.lbDevPowerInfo.Visibility = Visibility.Collapsed;
            }
            this.lbDevPowerStandby.Content = Utils.LoadResource("InformationDevPowerStandby");
            if (this.lbDevPowerStandby.Content.Equals(""))
            {
                this.lbDevPowerStandby.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbDevPowerStandbyVal.Content = this.infoData.DisplayInfo[index].strIsDPMSStandbySupported;
            }
            this.lbDevPowerSuspend.Content = Utils.LoadResource("InformationDevPowerSuspend");
            this.lbDevPowerSuspendVal.Content = this.infoData.DisplayInfo[index].strIsDPMSSuspendSupported;
            this.lbDevPowerActiveOff.Content = Utils.LoadResource("InformationDevPowerActiveOff");
            if (this.lbDevPowerActiveOff.Content.Equals(""))
            {
                this.lbDevPowerActiveOff.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.lbDevPowerActiveOffVal.Content = this.infoData.DisplayInfo[index].strIsActiveOffModeSupported;
            }
            // Supported-modes heading. The list itself is filled only when the heading text is
            // non-empty.
            this.lbDevSuppModes.DataContext = new MetroIntelGenericUIFramework.ViewModels.IntelLabelControlViewModel(Utils.LoadResource("InformationDevSupportedModes"));
            MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(lbDevSuppModes, Utils.LoadResource("TT_Information_SupportedModes"));
            if (this.lbDevSuppModes.Content.Equals(""))
            {
                this.lbDevSuppModes.Visibility = Visibility.Collapsed;
            }
            else
            {
                // strDisplayModes goes into listModes as one block of text. The file report splits
                // the same field in ReportInfo on '\n' and writes one mode per line.
                this.listModes.Text = this.infoData.DisplayInfo[index].strDisplayModes;
            }
        }
        /// <summary>
        /// Write Report to File.
        /// </summary>
        public void btnSaveToFile_Click()
        {
            // When the user preference asks for it, the on-screen keyboard opens before the save
            // dialog.
            if (this.wndParent != null && this.wndParent.m_gfxFunc.m_builder.preferences.bShowVirtualKeyBorad)
            {
                Utils.OpenVirtualKeyBoard();
            }
            Stream wStream;
            SaveFileDialog wfileDilg = new SaveFileDialog();
            DateTime reportTime = DateTime.Now;
            // Default file name: the adapter name, then month, day and year tagged M, D and Y,
            // then zero-padded hours, minutes and seconds tagged h, m and s. Month 3, day 7 at
            // 09:05:07 gives the adapter name, "_3M7D", the year, then "Y_09h05m07s".
            string defaultName = ((infoData.stradapterName + "_" + 
                                // Month M
                                reportTime.Month.ToString() + "M" +    
                                // Day D
                                reportTime.Day.ToString() + "D" +      
                                // Year Y
                                reportTime.Year.ToString() + "Y_" +    
                                // Hours
                                (reportTime.TimeOfDay.Hours < 10 ? "0" : "") + reportTime.TimeOfDay.Hours.ToString() + "h" +
                                // Minutes
                                (reportTime.TimeOfDay.Minutes < 10 ? "0" : "") + reportTime.TimeOfDay.Minutes.ToString() + "m" +  
                                // Seconds
                                (reportTime.TimeOfDay.Seconds < 10 ? "0" : "") + reportTime.TimeOfDay.Seconds.ToString() + "s"));
           
            // Only text files are offered. RestoreDirectory makes the dialog put the process's
            // current directory back after it closes.
            wfileDilg.Filter = "Text Files (*.txt)|*.txt";
            wfileDilg.FilterIndex = 1;
            wfileDilg.RestoreDirectory = true;
            wfileDilg.FileName = defaultName;

            // ShowDialog returns a nullable bool, so comparing it with true treats both false and
            // null as no save.
            if (true == wfileDilg.ShowDialog())
            {
                try
                {
                    // OpenFile opens the chosen path for writing. Writing to a protected path
                    // raises UnauthorizedAccessException, which is caught below and shown as an
                    // error box. Other exceptions are not caught here.
                    if ((wStream = wfileDilg.OpenFile()) != null)
                    {
                        // The writer wraps the dialog's stream, and closing the writer in the
                        // finally block also closes that stream.
                        StreamWriter sReport = new StreamWriter(wStream);
                        try
                        {
                            WriteReport(ref sReport);
                        }
                        finally
                        {
                            // Closing the writer flushes the report and closes the underlying
                            // stream, also when WriteReport throws.
                            sReport.Close();
                        }
                    }
                }
                catch(UnauthorizedAccessException)
                {
                    // The error box is owned by this control, centred on its owner, and has a
                    // single OK button whose text comes from resources.
                    string msgBoxErrorInvalidData = Utils.LoadResource("ErrorInvalidData");
                    GfxMessageBoxControl.ShowDialogMe(this, System.Windows.WindowStartupLocation.CenterOwner,
                                                      msgBoxErrorInvalidData, gfxFunc.appName,
                                                      GfxMessageBoxImage.Error, GfxMessageBoxButton.OK,
                                                      new System.Collections.Generic.List<string> 
                                                     { 
                                                         Utils.LoadResource("OK") 
                                                     }, 
                                                      false, 0, string.Empty);
                }
            }
        }
        /// <summary>
        /// Write all required data into the text file.
        /// </summary>
        private void WriteReport(ref StreamWriter wReport)
        {
            // Section order in the file: system, accelerator, devices, SDVO, then a fixed trailing
            // line. The same writer goes to every section. The SDVO section adds nothing when
            // there is no encoder or when both of its flag words are zero.
            WriteSystemInfo(ref wReport);
            WriteAcceleratorInfo(ref wReport);
            WriteDevicesInfo(ref wReport);
            WriteSDVOInfo(ref wReport);

            wReport.WriteLine("* Other names and brands are the property of their respective owners. *");
        }
        /// <summary>
        /// Write system info to text file.
        /// </summary>
        private void WriteSystemInfo(ref StreamWriter wReport)
        {
            // The title line follows the same chipset split as the on-screen title.
            if ((ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.TGL) || (ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.RKL))
            {
                wReport.WriteLine(infoData.stradapterName);
            }
            else
            {
                wReport.WriteLine(infoData.strReportTitle);
            }
            // WriteLine(wReport.NewLine) writes the newline once as text and once as the line end.
            // Each such call adds two line breaks, so the pair here leaves four.
            wReport.WriteLine(wReport.NewLine);
            wReport.WriteLine(wReport.NewLine);
            wReport.WriteLine("Report Date:\t\t\t" + lbReportDateVal.Content);
            wReport.WriteLine("Report Time[hh:mm:ss]:\t\t" + lbReportTimeVal.Content);
            // These lines rely on lbReportDateVal and lbReportTimeVal already being filled by
            // SystemInformation. The AdapterInfo lines are left out when it is null, as on screen.
            if (null != infoData.AdapterInfo)
            {
                wReport.WriteLine("Driver Version:\t\t\t" + infoData.AdapterInfo.strCurrentDriverVersion[0].ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            // Captions are fixed English text padded with tabs so that values line up at tab
            // stops. These rows ignore the caption resources, so a row that is hidden on screen
            // still appears in the file.
            wReport.WriteLine("Operating System:\t\t" + infoData.strOSVersion);
            wReport.WriteLine("Default Language:\t\t" + infoData.strDefaultOSLanguage);
            wReport.WriteLine("Installed DirectX* Version:\t" + infoData.strDirectXVersion);
            wReport.WriteLine("Supported DirectX* Version:\t" + infoData.strDirectXSupportedVersion);
            wReport.WriteLine("Shader Version:\t\t\t" + infoData.strComputeShaderVersion);
            wReport.WriteLine("OpenGL* Version:\t\t" + infoData.strOGLVersion);
            wReport.WriteLine("OpenCL* Version:\t\t" + infoData.strOCLVersion);
            wReport.WriteLine("Physical Memory:\t\t" + infoData.strPhysicalMemory);
            wReport.WriteLine("Processor:\t\t\t" + infoData.strProcessorType);
            wReport.WriteLine("Processor Speed:\t\t" + infoData.strProcessorSpeed);
            if (null != infoData.AdapterInfo)
            {
                wReport.WriteLine("Vendor ID:\t\t\t" + infoData.AdapterInfo.strVendorID[0].ToString(System.Globalization.CultureInfo.InvariantCulture));
                wReport.WriteLine("Device ID:\t\t\t" + infoData.AdapterInfo.strDeviceID[0].ToString(System.Globalization.CultureInfo.InvariantCulture));
                wReport.WriteLine("Device Revision:\t\t" + infoData.AdapterInfo.strHWRevisionID[0].ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            wReport.WriteLine(wReport.NewLine);
            wReport.WriteLine(wReport.NewLine);
        }
        /// <summary>
        /// Write accelerator info to text file.
        /// </summary>
        private void WriteAcceleratorInfo(ref StreamWriter wReport)
        {
            // The heading and the in-use line follow the chipset split used on screen.
            if ((ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.TGL) || (ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.RKL))
            {
                wReport.WriteLine("*   Processor Graphics Information   *");
            }
            else
            {
                wReport.WriteLine("*   Accelerator Information   *");
            }

            wReport.WriteLine(wReport.NewLine);

            if ((ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.TGL) || (ChipSetCheck.UlChipsetID >= (ulong)ChipsetFamily.RKL))
            {
                wReport.WriteLine("Processor Graphics in Use:\t" + infoData.stradapterName);
            }
            else if (null != infoData.AdapterInfo)
            {
                wReport.WriteLine("Accelerator in Use:\t\t" + infoData.AdapterInfo.strAdapterName[0].ToString());
            }
            // The version line is labelled GOP Version when bGOP_VBIOS is true and Video BIOS
            // otherwise.
            if (infoData.bGOP_VBIOS)
            {
                wReport.WriteLine("GOP Version:\t\t\t" + infoData.strVBIOSVersion);
            }
            else
            {
                wReport.WriteLine("Video BIOS:\t\t\t" + infoData.strVBIOSVersion);
            }
            // The && stops at a null AdapterInfo, so the mode entry is only read when AdapterInfo
            // exists.
            if (null != infoData.AdapterInfo && null != infoData.AdapterInfo.strCurrentGraphicsMode[0])
            {
                wReport.WriteLine("Current Graphics Mode:\t\t" + infoData.AdapterInfo.strCurrentGraphicsMode[0].ToString());
            }
            wReport.WriteLine(wReport.NewLine);
            wReport.WriteLine(wReport.NewLine);
        }
        /// <summary>
        /// Write all available devices that are connected to the 
        /// graphics accelerator into text file.
        /// </summary>
        private void WriteDevicesInfo(ref StreamWriter wReport)
        {
            // Delegates to WriteActiveDevices, which writes the summary counts and then one block
            // for every reported display, whether active or not.
            WriteActiveDevices(ref wReport);
        }
        /// <summary>
        /// Write all devices that are connected to the
        /// graphics accelerator into text file.
        /// </summary>
        private void WriteActiveDevices(ref StreamWriter wReport)
        {
            // First pass: counts active and inactive devices per kind, using
            // ReportInfo[n].bActive. The counters cover monitors, televisions, USB, HDMI and other
            // digital displays, and built-in panels.
            int crtActiveCount = 0, cvActiveCount = 0, dviActiveCount = 0, hdmiActiveCount = 0, usbActiveCount = 0, lfpActiveCount = 0;
            int crtNActiveCount = 0, cvNActiveCount = 0, dviNActiveCount = 0, hdmiNActiveCount = 0, usbNActiveCount = 0, lfpNActiveCount = 0; // Not active counters
            int nDevice;
            for (nDevice = 0; nDevice < infoData.nDisplays; nDevice++)
            {
                // The device ID is set on the shared infoData.AvailableDevices object before its
                // Is* tests are asked. After the loop that object holds the last device's ID.
                infoData.AvailableDevices.U32DeviceID = (uint)infoData.ReportInfo[nDevice].i32Device;
                if (infoData.AvailableDevices.IsCRT())
                {
                    if(infoData.ReportInfo[nDevice].bActive)
                        crtActiveCount++;
                    else
                        crtNActiveCount++; 
                }
                if (infoData.AvailableDevices.IsTV())
                {
                    if(infoData.ReportInfo[nDevice].bActive)
                        cvActiveCount++;
                    else
                        cvNActiveCount++;
                }
                // A DFP device is split by eDFPDevType. USB and HDMI get their own counters, and
                // every other DFP type is counted as a digital display.
                if (infoData.AvailableDevices.IsDFP())
                {
                    if (Utils.DFP_TYPES.DFP_TYPE_USB == infoData.ReportInfo[nDevice].eDFPDevType)
                    {
                        if(infoData.ReportInfo[nDevice].bActive)
                            usbActiveCount++;
                        else
                            usbNActiveCount++;
                    }
                    else if (Utils.DFP_TYPES.DFP_TYPE_HDMI == infoData.ReportInfo[nDevice].eDFPDevType)
                    {
                        if (infoData.ReportInfo[nDevice].bActive)
                            hdmiActiveCount++;
                        else
                            hdmiNActiveCount++;
                    }
                    else
                    {
                        if (infoData.ReportInfo[nDevice].bActive)
                            dviActiveCount++;
                        else
                            dviNActiveCount++;
                    }
                }
                if (infoData.AvailableDevices.IsLFP())
                {
                    if(infoData.ReportInfo[nDevice].bActive)
                        lfpActiveCount++;
                    else
                        lfpNActiveCount++;
                }
            }
            // The heading and count lines are written only when at least one device was counted,
            // and a zero count writes no line. Active counts come first, then the non-active ones,
            // in the same order of kinds. One active HDMI device and one inactive built-in panel
            // give "Active Digital Televisions: 1" and "Non Active Notebook Displays: 1".
            if (crtActiveCount > 0 || dviActiveCount > 0 || hdmiActiveCount > 0 ||
                usbActiveCount > 0 || lfpActiveCount > 0 || cvActiveCount > 0 ||
                crtNActiveCount > 0 || dviNActiveCount > 0 || lfpNActiveCount > 0 ||
                hdmiNActiveCount > 0 || usbNActiveCount > 0 || cvNActiveCount > 0)
            {
                wReport.WriteLine("*   Devices Connected to the Graphics Accelerator   *");
                wReport.WriteLine(wReport.NewLine);
                // write active devices.
                if(crtActiveCount > 0)
                    wReport.WriteLine("Active Monitors: " + crtActiveCount);
                if (cvActiveCount > 0)
                    wReport.WriteLine("Active Televisions: " + cvActiveCount);
                if (dviActiveCount > 0)
                    wReport.WriteLine("Active Digital Displays: " + dviActiveCount);
                if (hdmiActiveCount > 0)
                    wReport.WriteLine("Active Digital Televisions: " + hdmiActiveCount);
                if (usbActiveCount > 0)
                    wReport.WriteLine("Active Contoso\xae WiDi: " + usbActiveCount);
                if (lfpActiveCount > 0)
                    wReport.WriteLine("Active Notebook Displays: " + lfpActiveCount);
                // write not active devices.
                if (crtNActiveCount > 0)
                    wReport.WriteLine("Non Active Monitors: " + crtNActiveCount);
                if (cvNActiveCount > 0)
                    wReport.WriteLine("Non Active Televisions: " + cvNActiveCount);
                if (dviNActiveCount > 0)
                    wReport.WriteLine("Non Active Digital Displays: " + dviNActiveCount);
                if (hdmiNActiveCount > 0)
                    wReport.WriteLine("Non Active Digital Televisions: " + hdmiNActiveCount);
                if (usbNActiveCount > 0)
                    wReport.WriteLine("Non Active Contoso\xae WiDi: " + usbNActiveCount);
                if (lfpNActiveCount > 0)
                    wReport.WriteLine("Non Active Notebook Displays: " + lfpNActiveCount);
            }
            // These counters are passed to GetDisplayName in the order HDMI, DVI, USB; dviIndex
            // counts the digital displays that are neither HDMI nor USB. Each starts at 1, so the
            // first device of a kind is written without a number and the second is written as "2".
            int dviIndex = 1;  int hdmiIndex = 1; int usbIndex = 1;
            string strDisplayType = String.Empty;

            for (int nDevice2 = 0; nDevice2 < (infoData.nDisplays); nDevice2++)
            {
                int nIndex = 0;
                // Second pass: the first bit that matches in the chain below decides the block
                // heading, so a device ID with several bits set is named by the earliest test.
                // Fixed kinds set nIndex directly: the first of a kind gets 0, and the second,
                // third and fourth get 2, 3 and 4.
                if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.CRT_1))
                {
                    strDisplayType = "Monitor";
                    nIndex = 0;
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.CRT_2))
                {
                    strDisplayType = "Monitor";
                    nIndex = 2;

                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.CRT_3))
                {
                    strDisplayType = "Monitor";
                    nIndex = 3;
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.CRT_4))
                {
                    strDisplayType = "Monitor";
                    nIndex = 4;
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.CV_1))
                {
                    strDisplayType = "Television";
                    nIndex = 0;
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.CV_2))
                {
                    strDisplayType = "Television";
                    nIndex = 2;
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.CV_3))
                {
                    strDisplayType = "Television";
                    nIndex = 3;
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.CV_4))
                {
                    strDisplayType = "Television";
                    nIndex = 4;
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.DFP_1))
                {
                    // All digital bits (DFP_1 to DFP_4, HDMI_1 to HDMI_4, TMDS, DIIGA, DVO and
                    // USB) go through GetDisplayName. It names the device from eDFPDevType rather
                    // than from the bit, and takes the next number from the matching counter.
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.DFP_2))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.DFP_3))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.DFP_4))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.HDMI_1))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.HDMI_2))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.HDMI_3))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.HDMI_4))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.TMDS))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.DIIGA))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.DVO))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.USB))
                {
                    strDisplayType = GetDisplayName(ref hdmiIndex, ref dviIndex, ref usbIndex, out nIndex,
                    infoData.ReportInfo[nDevice2].eDFPDevType);
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.LFP_1))
                {
                    // Built-in panels follow the same numbering as monitors and televisions: LFP_1
                    // gets 0, and LFP_2 to LFP_4 get 2 to 4.
                    strDisplayType = "Built-in Display";
                    nIndex = 0;
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.LFP_2))
                {
                    strDisplayType = "Built-in Display";
                    nIndex = 2;
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.LFP_3))
                {
                    strDisplayType = "Built-in Display";
                    nIndex = 3;
                }
                else if (0 != (infoData.ReportInfo[nDevice2].i32Device & (int)Utils.DISPLAY_DEVICES.LFP_4))
                {
                    strDisplayType = "Built-in Display";
                    nIndex = 4;
                }
                wReport.WriteLine(wReport.NewLine);
                // A heading carries a number only when nIndex is above 1. An nIndex of 0 or 1
                // gives "\t*\tMonitor\t*", and 2 gives "\t*\tMonitor 2\t*".
                if (!strDisplayType.Equals(String.Empty) && nIndex > 1)
                {
                    wReport.WriteLine("\t*\t" + strDisplayType + " " + nIndex.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\t*");
                    nIndex = 0;
                }
                else
                {
                    wReport.WriteLine("\t*\t" + strDisplayType + "\t*");
                }
                wReport.WriteLine(wReport.NewLine);
                // WriteDeviceData looks the device up again by ID and writes a details block for
                // every ReportInfo entry that has this ID.
                WriteDeviceData(ref wReport, ref infoData.ReportInfo[nDevice2].i32Device);

            }
        }
        /// <summary>
        /// Get Display Name by type.
        /// </summary>
        private string GetDisplayName(ref int nHDMIIndex, ref int nDVIIndex, ref int nUSBIndex, out int nIndex, Utils.DFP_TYPES eDfpDevType)
        {
            string strDisplayType;
            // Returns the kind name for a digital device and assigns its number. nIndex gets the
            // current value of the matching counter, which is then incremented. Because the
            // counters are passed by ref, they carry over between calls. The first HDMI device
            // gets 1 (no number in the heading) and the second gets 2. Anything that is not USB or
            // HDMI is counted as a digital display.
            if (Utils.DFP_TYPES.DFP_TYPE_USB == eDfpDevType)
            {
                strDisplayType = "Contoso\xae WiDi";
                nIndex = nUSBIndex;
                nUSBIndex++;
            }
            else if (Utils.DFP_TYPES.DFP_TYPE_HDMI == eDfpDevType)
            {
                strDisplayType = "Digital Television";
                nIndex = nHDMIIndex;
                nHDMIIndex++;
            }
            else
            {
                strDisplayType = "Digital Display";
                nIndex = nDVIIndex;
                nDVIIndex++;
            }
            return strDisplayType;
        }
        /// <summary>
        /// Write device information and EDID into text file.
        /// </summary>
        private void WriteDeviceData(ref StreamWriter wReport, ref int i32Device)
        {
            // Scans every reported display for entries whose ID equals i32Device. For each match
            // it writes identity rows, maximum image size, supported modes and power-management
            // rows, plus raw EDID when the device is active. i32Device is only read.
            for (int j = 0; j < (infoData.nDisplays); j++)
            {
                if (infoData.ReportInfo[j].i32Device == i32Device)
                {
                    wReport.WriteLine("Monitor Name:\t\t\t" + infoData.ReportInfo[j].strDisplayName);
                    wReport.WriteLine("Display Type:\t\t\t" + infoData.ReportInfo[j].strDisplayType);
                    wReport.WriteLine("Connector Type:\t\t\t" + infoData.ReportInfo[j].strConnectorInfo);
                    wReport.WriteLine("Serial Number:\t\t\t" + infoData.ReportInfo[j].strSerialNumber);
                    wReport.WriteLine("Gamma:\t\t\t\t" + infoData.ReportInfo[j].strGamma);
                    wReport.WriteLine("DDC2 Protocol:\t\t\t" + infoData.ReportInfo[j].strIsDDC2Supported);
                    wReport.WriteLine("Device Type:\t\t\t" + infoData.ReportInfo[j].strDeviceType);
                    wReport.WriteLine(wReport.NewLine);
                    wReport.WriteLine("Maximum Image Size:");
                    wReport.WriteLine("Horizontal:\t\t\t" + infoData.ReportInfo[j].strHorSize);
                    wReport.WriteLine("Vertical:\t\t\t" + infoData.ReportInfo[j].strVerSize);
                    wReport.WriteLine(wReport.NewLine);
                    wReport.WriteLine("Monitor Supported Modes:");
                    // An empty mode string prints "Not Available". Otherwise the string is split
                    // on '\n' and each piece gets its own line, so a trailing '\n' adds one empty
                    // line.
                    if (!infoData.ReportInfo[j].strDisplayModes.Equals(String.Empty))
                    {
                        string[] modes = infoData.ReportInfo[j].strDisplayModes.Split(new char[]{'\n'});

                        foreach (string str in modes)
                        {
                            wReport.WriteLine(str);
                        }
                    }
                    else
                    {
                        wReport.WriteLine("Not Available");
                    }
                    wReport.WriteLine(wReport.NewLine);
                    wReport.WriteLine("Display Power Management Support:");
                    wReport.WriteLine("Standby Mode:\t\t\t" + infoData.ReportInfo[j].strIsDPMSStandbySupported);
                    wReport.WriteLine("Suspend Mode:\t\t\t" + infoData.ReportInfo[j].strIsDPMSSuspendSupported);
                    wReport.WriteLine("Active Off Mode:\t\t" + infoData.ReportInfo[j].strIsActiveOffModeSupported);
                    wReport.WriteLine(wReport.NewLine);
                    // Raw EDID is read only for active devices. Block 0 is fetched first, and its
                    // extension flag sets how many blocks follow. A flag of 1 makes the loop read
                    // blocks 0 and 1; a flag of 0 reads block 0 only.
                    if (true == infoData.ReportInfo[j].bActive)
                    {
                        wReport.WriteLine("Raw EDID:");
                        // 129 bytes are allocated. The copy below fills indices 0 to 127, and the
                        // print loop reads those same 128.
                        byte[] pbyEDID = new byte[129];
                        uint u32Block = 0;
                        uint u32ExtBlocks = 0;
                        for (u32Block = 0; u32Block < (1 + u32ExtBlocks); u32Block++)
                        {
                            // Each block request starts from a cleared EdidData, then sets the
                            // device ID and block number before GetEDIDBlock fills EdidBlock.
                            infoData.EdidData.Clear();
                            infoData.EdidData.DsiplayDev.U32DeviceID = (uint)infoData.ReportInfo[j].i32Device;
                            infoData.EdidData.U32EDIDBlock = u32Block;
                            infoData.EdidInfo.GetEDIDBlock(ref infoData.EdidData);
                            // Only block 0's flag sets the loop bound. In later blocks, the byte
                            // in that position is copied and printed like any other byte.
                            if (0 == u32Block)
                            {
                                u32ExtBlocks = infoData.EdidData.EdidBlock.byEDID_ExtensionFlag;
                            }
                            {
                                // Rebuilds the 128-byte block from its parsed fields in order: 8
                                // header, 10 product info, 2 version, 5 basic parameters, 10
                                // colour, 3 established rates, 16 standard rates, 72 detailed
                                // rates, then the extension flag and the checksum.
                                // 8+10+2+5+10+3+16+72+1+1 = 128.
                                uint i1 = 0;
                                uint pbyEDIDindex = 0;
                                for (i1 = 0; i1 < 8; i1++)
                                {
                                    pbyEDID[pbyEDIDindex] = infoData.EdidData.EdidBlock.byEDID_Header[i1];
                                    pbyEDIDindex++;
                                }
                                for (i1 = 0; i1 < 10; i1++)
                                {
                                    pbyEDID[pbyEDIDindex] = infoData.EdidData.EdidBlock.byEDID_ProductInfo[i1];
                                    pbyEDIDindex++;
                                }
                                for (i1 = 0; i1 < 2; i1++)
                                {
                                    pbyEDID[pbyEDIDindex] = infoData.EdidData.EdidBlock.byEDID_EDIDVersion[i1];
                                    pbyEDIDindex++;
                                }
                                for (i1 = 0; i1 < 5; i1++)
                                {
                                    pbyEDID[pbyEDIDindex] = infoData.EdidData.EdidBlock.byEDID_BasicParams[i1];
                                    pbyEDIDindex++;
                                }
                                for (i1 = 0; i1 < 10; i1++)
                                {
                                    pbyEDID[pbyEDIDindex] = infoData.EdidData.EdidBlock.byEDID_ColorChars[i1];
                                    pbyEDIDindex++;
                                }
                                for (i1 = 0; i1 < 3; i1++)
                                {
                                    pbyEDID[pbyEDIDindex] = infoData.EdidData.EdidBlock.byEDID_EstablishedRates[i1];
                                    pbyEDIDindex++;
                                }
                                for (i1 = 0; i1 < 16; i1++)
                                {
                                    pbyEDID[pbyEDIDindex] = infoData.EdidData.EdidBlock.byEDID_StandardRates[i1];
                                    pbyEDIDindex++;
                                }
                                for (i1 = 0; i1 < 72; i1++)
                                {
                                    pbyEDID[pbyEDIDindex] = infoData.EdidData.EdidBlock.byEDID_DetailedRates[i1];
                                    pbyEDIDindex++;
                                }
                                pbyEDID[pbyEDIDindex] = infoData.EdidData.EdidBlock.byEDID_ExtensionFlag;
                                pbyEDIDindex++;
                                pbyEDID[pbyEDIDindex] = infoData.EdidData.EdidBlock.byEDID_Checksum;
                                pbyEDIDindex++;
                                // Prints 16 bytes per row as two-digit uppercase hex, each
                                // followed by a space. i1 takes 0, 16, …, 112, and the bound of
                                // 126 stops it before 128, so eight rows cover bytes 0 to 127.
                                for (i1 = 0; i1 < (16 * 7) + 14; i1 += 16)
                                {
                                    wReport.Write(pbyEDID[i1].ToString("X2") + " " +
                                        pbyEDID[i1 + 1].ToString("X2") + " " +
                                        pbyEDID[i1 + 2].ToString("X2") + " " +
                                        pbyEDID[i1 + 3].ToString("X2") + " " +
                                        pbyEDID[i1 + 4].ToString("X2") + " " +
                                        pbyEDID[i1 + 5].ToString("X2") + " " +
                                        pbyEDID[i1 + 6].ToString("X2") + " " +
                                        pbyEDID[i1 + 7].ToString("X2") + " " +
                                        pbyEDID[i1 + 8].ToString("X2") + " " +
                                        pbyEDID[i1 + 9].ToString("X2") + " " +
                                        pbyEDID[i1 + 10].ToString("X2") + " " +
                                        pbyEDID[i1 + 11].ToString("X2") + " " +
                                        pbyEDID[i1 + 12].ToString("X2") + " " +
                                        pbyEDID[i1 + 13].ToString("X2") + " " +
                                        pbyEDID[i1 + 14].ToString("X2") + " " +
                                        pbyEDID[i1 + 15].ToString("X2") + " ");

                                    wReport.Write(wReport.NewLine);
                                }
                            }
                        }
                        // Leaves the shared EdidData set to block 0 after the loop.
                        infoData.EdidData.U32EDIDBlock = 0;
                    }
                    wReport.WriteLine(wReport.NewLine);
                }
            }
        }
        /// <summary>
        /// Write SDVO Encoder information into text file.
        /// </summary>
        private void WriteSDVOInfo(ref StreamWriter wReport)
        {
            // Serves both the screen and the file. A null wReport fills the SDVO labels, and a
            // non-null one writes report lines. The method returns without doing anything when
            // there is no encoder object, or when neither encoder's flag word has any bit set.
            if (null == infoData.Encoder)
            {
                return;
            }

            if (0 == infoData.Encoder.u32Flags1 && 0 == infoData.Encoder.u32Flags2)
            {
                return;
            }
            if (null != wReport)
            {
                wReport.WriteLine("*\t\tSDVO Encoder Report\t\t*");
                wReport.WriteLine(wReport.NewLine);
            }
            else
            {
                // In screen mode the title comes from a resource. In file mode a fixed heading is
                // written instead.
                this.lbSdvoTitle.Content = Utils.LoadResource("InformationSDVOTitle");
                MetroIntelGenericUIFramework.CustomControls.ToolTipManager.SetToolTip(lbSdvoTitle, "Need to add tooltip");
            }
            // Encoder 1 block. Each field appears only when its validity bit in u32Flags1 is set;
            // otherwise its caption is set to Hidden, which keeps its layout space. These Hidden
            // assignments also run in file mode.
            if (0 != infoData.Encoder.u32Flags1)
            {
                if (null != wReport)
                {
                    wReport.WriteLine("** Encoder 1 **");
                }
                else
                {
                    this.lbEncoderType1.Content = Utils.LoadResource("InformationEncoder1");
                }
                if (0 != (infoData.Encoder.u32Flags1 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER1_VENDOR_VALID))
                {
                    string strEnc_Type1 = "Not Available";
                    // Three known vendor IDs map to fixed vendor names. Any other ID is written as
                    // "Not Available" followed directly by the ID in decimal.
                    switch (infoData.Encoder.u32VendorID1)
                    {
                        case (uint)Utils.ENCODER_VENDOR_ID.CHRONTEL_CH7307:
                            strEnc_Type1 = "Chrontel";
                            break;
                        case (uint)Utils.ENCODER_VENDOR_ID.CONEXANT_CX25871:
                            strEnc_Type1 = "Conexant";
                            break;
                        case (uint)Utils.ENCODER_VENDOR_ID.SILICONIMAGE_SI1164:
                            strEnc_Type1 = "Silicon Image";
                            break;
                        default:
                            strEnc_Type1 += infoData.Encoder.u32VendorID1.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            break;
                    }
                    if (null == wReport)
                    {
                        lbVendorID1.Content = Utils.LoadResource("InformationVendorID1");
                        lbVendorID1Val.Content = strEnc_Type1;
                    }
                    else
                    {
                        wReport.WriteLine("Vendor ID:\t\t\t" + strEnc_Type1);
                    }
                }
                else
                {
                    this.lbVendorID1.Visibility = Visibility.Hidden;
                }
            }
            // The device ID, revision and SDVO version fields are placed on the labels as raw uint
            // values and written to the file in decimal.
            if (0 != (infoData.Encoder.u32Flags1 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER1_DEVICE_VALID))
            {
                if (null == wReport)
                {
                    this.lbDeviceID1.Content = Utils.LoadResource("InformationDeviceID1");
                    this.lbDeviceID1Val.Content = infoData.Encoder.u32DeviceID1;
                }
                else
                {
                    wReport.WriteLine("Device ID:\t\t\t" + infoData.Encoder.u32DeviceID1);
                }
            }
            else
            {
                this.lbDeviceID1.Visibility = Visibility.Hidden;
            }
            if (0 != (infoData.Encoder.u32Flags1 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER1_REVISION_VALID))
            {
                if (null == wReport)
                {
                    lbDeviceRevision1.Content = Utils.LoadResource("InformationDeviceRev1");
                    lbDeviceRevision1Val.Content = infoData.Encoder.u32DeviceRevID1;
                }
                else
                {
                    wReport.WriteLine("Device Revision:\t\t" + infoData.Encoder.u32DeviceRevID1);
                }
            }
            else
            {
                this.lbDeviceRevision1.Visibility = Visibility.Hidden;
            }
            if (0 != (infoData.Encoder.u32Flags1 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER1_VERSION_MAJOR_VALID))
            {
                if (null == wReport)
                {
                    lbMajorVersion1.Content = Utils.LoadResource("InformationMajorRev1");
                    lbMajorVersion1Val.Content = infoData.Encoder.u32DeviceSDVOVersionMajor1;
                }
                else
                {
                    wReport.WriteLine("Major Version:\t\t\t" + infoData.Encoder.u32DeviceSDVOVersionMajor1);
                }
            }
            else
            {
                this.lbMajorVersion1.Visibility = Visibility.Hidden;
            } if (0 != (infoData.Encoder.u32Flags1 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER1_VERSION_MINOR_VALID))
            {
                if (null == wReport)
                {
                    lbMinorVersion1.Content = Utils.LoadResource("InformationMinorRev1");
                    lbMinorVersion1Val.Content = infoData.Encoder.u32DeviceSDVOVersionMinor1;
                }
                else
                {
                    wReport.WriteLine("Minor Version:\t\t\t" + infoData.Encoder.u32DeviceSDVOVersionMinor1);
                }
            }
            else
            {
                this.lbMinorVersion1.Visibility = Visibility.Hidden;
            }
            if (0 != (infoData.Encoder.u32Flags1 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER1_FIRMWARE_VALID))
            {
                uint u32ExpansionPack = 0;
                uint u32MajorFWVersion = 0;
                uint u32MinorFWVersion = 0;
                uint u32HotFixVersion = 0;
                u32ExpansionPack = infoData.Encoder.u32SDVOFirmwareRev1 & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_EXPANSION;
                u32ExpansionPack >>= 24;
                u32MajorFWVersion = infoData.Encoder.u32SDVOFirmwareRev1 & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_MAJOR_FW_REV;
                u32MajorFWVersion >>= 16;
                u32MinorFWVersion = infoData.Encoder.u32SDVOFirmwareRev1 & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_MINOR_FW_REV;
                u32MinorFWVersion >>= 8;
                u32HotFixVersion = infoData.Encoder.u32SDVOFirmwareRev1 & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_HOTFIX;
                if (0 == u32ExpansionPack)
                {
                    if (null == wReport)
                    {
                        lbFirmwareRev1.Content = Utils.LoadResource("InformationFirmwareRev1");
                        lbFirmwareRev1Val.Content = u32MajorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                            u32MinorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                            u32HotFixVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        wReport.WriteLine("Firmware Revision:\t\t" + u32MajorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                                                     u32MinorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                                                     u32HotFixVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    if (null == wReport)
                    {
                        this.lbFirmwareRev1.Content = Utils.LoadResource("InformationFirmwareRev1");
                        lbFirmwareRev1Val.Content = u32ExpansionPack.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                            u32MajorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                            u32MinorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                            u32HotFixVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        wReport.WriteLine("Firmware Revision:\t\t" + u32ExpansionPack.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                                                      u32MajorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                                                      u32MinorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                                                      u32HotFixVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
            else
            {
                this.lbFirmwareRev1.Visibility = Visibility.Hidden;
            }
            // The 64-bit firmware signature is shown in decimal using the invariant culture.
            if (0 != (infoData.Encoder.u32Flags1 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER1_SIGNATURE_VALID))
            {
                if (null == wReport)
                {
                    this.lbFirmwareSig1.Content = Utils.LoadResource("InformationFirmwareSig1");
                    this.lbFirmwareSig1Val.Content = infoData.Encoder.u64SDVOFirmwareSignature1.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    wReport.WriteLine("Firmware Signature:\t\t" + infoData.Encoder.u64SDVOFirmwareSignature1.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            else
            {
                this.lbFirmwareSig1.Visibility = Visibility.Hidden;
            }
            // Encoder 2 mirrors encoder 1, using the eENCODER2 flags and the fields ending in 2.
            // Here all field checks sit inside the u32Flags2 test.
            if (0 != infoData.Encoder.u32Flags2)
            {
                if (null != wReport)
                {
                    wReport.WriteLine("** Encoder 2 **");
                }
                else
                {
                    this.lbEncoderType2.Content = Utils.LoadResource("InformationEncoder2");
                }
                if (0 != (infoData.Encoder.u32Flags2 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER2_VENDOR_VALID))
                {
                    string strEnc_Type2 = "Not Available";
                    switch (infoData.Encoder.u32VendorID2)
                    {
                        case (uint)Utils.ENCODER_VENDOR_ID.CHRONTEL_CH7307:
                            strEnc_Type2 = "Chrontel";
                            break;
                        case (uint)Utils.ENCODER_VENDOR_ID.CONEXANT_CX25871:
                            strEnc_Type2 = "Conexant";
                            break;
                        case (uint)Utils.ENCODER_VENDOR_ID.SILICONIMAGE_SI1164:
                            strEnc_Type2 = "Silicon Image";
                            break;
                        default:
                            strEnc_Type2 += infoData.Encoder.u32VendorID2.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            break;
                    }
                    if (null == wReport)
                    {
                        lbVendorID2.Content = Utils.LoadResource("InformationVendorID2");
                        lbVendorID2Val.Content = strEnc_Type2;
                    }
                    else
                    {
                        wReport.WriteLine("Vendor ID:\t\t\t" + strEnc_Type2);
                    }
                }
                else
                {
                    this.lbVendorID2.Visibility = Visibility.Hidden;
                }
                if (0 != (infoData.Encoder.u32Flags2 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER2_DEVICE_VALID))
                {
                    if (null == wReport)
                    {
                        this.lbDeviceID2.Content = Utils.LoadResource("InformationDeviceID2");
                        this.lbDeviceID2Val.Content = infoData.Encoder.u32DeviceID2;
                    }
                    else
                    {
                        wReport.WriteLine("Device ID:\t\t\t" + infoData.Encoder.u32DeviceID2);
                    }
                }
                else
                {
                    this.lbDeviceID2.Visibility = Visibility.Hidden;
                }
                if (0 != (infoData.Encoder.u32Flags2 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER2_REVISION_VALID))
                {
                    if (null == wReport)
                    {
                        this.lbDeviceRevision2.Content = Utils.LoadResource("InformationDeviceRev2");
                        this.lbDeviceRevision2Val.Content = infoData.Encoder.u32DeviceRevID2;
                    }
                    else
                    {
                        wReport.WriteLine("Device Revision:\t\t" + infoData.Encoder.u32DeviceRevID2);
                    }
                }
                else
                {
                    this.lbDeviceRevision2.Visibility = Visibility.Hidden;
                }
                if (0 != (infoData.Encoder.u32Flags2 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER2_VERSION_MAJOR_VALID))
                {
                    if (null == wReport)
                    {
                        this.lbMajorVersion2.Content = Utils.LoadResource("InformationMajorRev2");
                        this.lbMajorVersion2Val.Content = infoData.Encoder.u32DeviceSDVOVersionMajor2;
                    }
                    else
                    {
                        wReport.WriteLine("Major Version:\t\t\t" + infoData.Encoder.u32DeviceSDVOVersionMajor2);
                    }
                }
                else
                {
                    this.lbMajorVersion2.Visibility = Visibility.Hidden;
                } if (0 != (infoData.Encoder.u32Flags2 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER2_VERSION_MINOR_VALID))
                {
                    if (null == wReport)
                    {
                        lbMinorVersion2.Content = Utils.LoadResource("InformationMinorRev2");
                        lbMinorVersion2Val.Content = infoData.Encoder.u32DeviceSDVOVersionMinor2;
                    }
                    else
                    {
                        wReport.WriteLine("Minor Version:\t\t\t" + infoData.Encoder.u32DeviceSDVOVersionMinor2);
                    }
                }
                else
                {
                    this.lbMinorVersion2.Visibility = Visibility.Hidden;
                }
                // Same decoding as encoder 1's firmware revision, applied to u32SDVOFirmwareRev2.
                if (0 != (infoData.Encoder.u32Flags2 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER2_FIRMWARE_VALID))
                {
                    uint u32ExpansionPack = 0;
                    uint u32MajorFWVersion = 0;
                    uint u32MinorFWVersion = 0;
                    uint u32HotFixVersion = 0;
                    u32ExpansionPack = infoData.Encoder.u32SDVOFirmwareRev2 & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_EXPANSION;
                    u32ExpansionPack >>= 24;
                    u32MajorFWVersion = infoData.Encoder.u32SDVOFirmwareRev2 & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_MAJOR_FW_REV;
                    u32MajorFWVersion >>= 16;
                    u32MinorFWVersion = infoData.Encoder.u32SDVOFirmwareRev2 & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_MINOR_FW_REV;
                    u32MinorFWVersion >>= 8;
                    u32HotFixVersion = infoData.Encoder.u32SDVOFirmwareRev2 & (uint)Utils.SDVO_REVCODE_BITFIELD.SDVO_REVISION_CODE_HOTFIX;
                    if (0 == u32ExpansionPack)
                    {
                        if (null == wReport)
                        {
                            lbFirmwareRev2.Content = Utils.LoadResource("InformationFirmwareRev2");
                            lbFirmwareRev2Val.Content = u32MajorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                u32MinorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                 u32HotFixVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            wReport.WriteLine("Firmware Revision:\t\t" + u32MajorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                                                         u32MinorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                                                         u32HotFixVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                    else
                    {
                        if (null == wReport)
                        {
                            lbFirmwareRev2.Content = Utils.LoadResource("InformationFirmwareRev2");
                            lbFirmwareRev2Val.Content = u32ExpansionPack.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                u32MajorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                u32MinorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                u32HotFixVersion.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            wReport.WriteLine("Firmware Revision:\t\t" + u32ExpansionPack.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                                                         u32MajorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                                                         u32MinorFWVersion.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." +
                                                                         u32HotFixVersion.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                    }
                }
                else
                {
                    this.lbFirmwareRev2.Visibility = Visibility.Hidden;
                }
                if (0 != (infoData.Encoder.u32Flags2 & (uint)Utils.DISPLAY_DEVICE_FLAGS.eENCODER2_SIGNATURE_VALID))
                {
                    if (null == wReport)
                    {
                        this.lbFirmwareSig2.Content = Utils.LoadResource("InformationFirmwareSig2");
                        this.lbFirmwareSig2Val.Content = infoData.Encoder.u64SDVOFirmwareSignature2.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        wReport.WriteLine("Firmware Signature:\t\t" + infoData.Encoder.u64SDVOFirmwareSignature2.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    this.lbFirmwareSig2.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // When u32Flags2 is zero, every encoder-2 caption is hidden in one go. Only the
                // captions listed here change; the value labels keep their content.
                this.lbEncoderType2.Visibility = Visibility.Hidden;
                this.lbVendorID2.Visibility = Visibility.Hidden; 
                this.lbDeviceID2.Visibility = Visibility.Hidden;
                this.lbDeviceRevision2.Visibility = Visibility.Hidden;
                this.lbMajorVersion2.Visibility = Visibility.Hidden;
                this.lbMinorVersion2.Visibility = Visibility.Hidden;
                this.lbFirmwareRev2.Visibility = Visibility.Hidden;
                this.lbFirmwareSig2.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Initialize all system info.
        /// </summary>
        public void InitSystemInfo()
        {
            // The cast requires the application's main window to be a MainWindow. The builder's
            // information settings are marked with the GET_REQUEST service flag and given
            // InfoInstance pointing at themselves, and that same object becomes infoData.
            this.wndParent = (MainWindow)System.Windows.Application.Current.MainWindow;
            this.wndParent.m_gfxFunc.m_builder.infoSettings.IsServiceReq = gfxFunc.GET_REQUEST;
            this.wndParent.m_gfxFunc.m_builder.infoSettings.InfoInstance = this.wndParent.m_gfxFunc.m_builder.infoSettings;
            this.infoData = this.wndParent.m_gfxFunc.m_builder.infoSettings;
            // AvailableDevices is sized to nDisplays before LoadDevicesCombo runs, because the
            // combo loop writes indices 0..nDisplays-1 into it.
            this.AvailableDevices = new uint[this.infoData.nDisplays];

            for (int nDevice = 0; nDevice < (this.infoData.nDisplays); nDevice++)
            {
                this.AvailableDevices[nDevice] = 0;
            }
            LoadDevicesCombo();
        }
        /// <summary>
        /// Load the report types and devices into the combo.
        /// </summary>
        public void LoadDevicesCombo()
        {
            // Rebuilds the combo from scratch in the order the selection handler expects: the
            // system entry, the SDVO entry only when an encoder object exists, then one name per
            // DisplayInfo entry from Utils.GetDeviceDisplayStrings.
            comboInfo.Items.Clear();
            comboInfo.Items.Add(Utils.LoadResource("InformationSystemInfo"));
            if (null != infoData.Encoder)
            {
                comboInfo.Items.Add(Utils.LoadResource("InformationSDVOInfo"));
            }
            for (int nDevice = 0; nDevice < (this.infoData.nDisplays); nDevice++)
            {
                // AvailableDevices gets each display's ID at the same position as the display in
                // DisplayInfo.
                AvailableDevices[nDevice] = (uint)(this.infoData.DisplayInfo[nDevice].i32Device);
                comboInfo.Items.Add(Utils.GetDeviceDisplayStrings((uint)(this.infoData.DisplayInfo[nDevice].i32Device)));
            }

            // After Clear the selection is -1, so selecting index 0 here raises SelectionChanged
            // once the items exist. That shows and fills the system panel on every load.
            comboInfo.SelectedIndex = 0;
        }
        /// <summary>
        /// Handle keyboard navigation on the report type combo.
        /// </summary>
        private void ComboInfoPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Tab always closes the drop-down but is left unhandled, so normal Tab navigation
            // still moves focus. Escape acts only while the list is open: it closes the list,
            // moves focus to the next element and is marked handled. An Escape pressed with the
            // list closed passes on untouched.
            if (Key.Tab == e.Key || (Key.Escape == e.Key && comboInfo.IsDropDownOpen))
            {
                comboInfo.IsDropDownOpen = false;
                if (System.Windows.Input.Key.Escape == e.Key)
                {
                    comboInfo.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }

            }
            else if (Key.System == e.Key)
            {
                // WPF reports Alt and Alt combinations as Key.System. With the list open, the list
                // stays open and the key is swallowed. With the list closed, the main window's
                // focused element is cleared and the key is swallowed as well.
                if (comboInfo.IsDropDownOpen)
                {
                    comboInfo.IsDropDownOpen = true;
                    e.Handled = true;
                }
                else
                {
                    FocusManager.SetFocusedElement(Application.Current.MainWindow, null);
                    e.Handled = true;
                }
            }
        }
        #endregion

     }
}
