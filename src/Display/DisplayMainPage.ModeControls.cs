/*
 * Fills the display settings page's per-display mode controls (resolution, refresh rate, color
 * depth, scaling and rotation) from ResolutionData for one path of the selected topology.
 * populateSettings asks for the path's graphics mode list and builds the resolution strings,
 * swapping width and height when the live topology's rotation calls for it. It then calls
 * Fallbackmode, which resolves indices into GraphicsModes.SortedModeList, trying in turn the
 * selected mode, the live mode of the same device in curTopology, the optimal mode and finally
 * index 0, and writes them to the controls. InitScaling reads the resolution and refresh indices
 * Fallbackmode left in the view models, so it needs them to be valid. InitRotation asks the
 * rotation interface what the selected display supports. UpdateCustomScalingSliders writes packed
 * custom scaling values into the selected topology, the rotation/scaling data and the sliders.
 */
using MetroIntelGenericUIFramework;
using MetroIntelGenericUIFramework.Common.Utils;
using MetroIntelGenericUIFramework.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Globalization;
using System.Timers;
using MetroIntelGenericUIFramework.CustomControls;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using ServiceLibrary;

namespace GfxUIMetro.Display
{
    public partial class DisplayMainPage : MainPage
    {
        /// <summary>
        /// Rebuilds the resolution list for selTopology.PathInfo[pathnum] and then lets
        /// Fallbackmode choose the selections. Nothing is rebuilt unless a selected topology with
        /// at least one path exists, but IsInternalUpdate is cleared at the end in either case.
        /// </summary>
        private void populateSettings(int pathnum)
        {
            if (ResolutionData.selTopology != null && 0 != ResolutionData.selTopology.U32NumOfPaths)
            {
                // IsInternalUpdate is set here and again before the list is built, and it stays
                // true until the method's last line.
                IsInternalUpdate = true;
                // The device is passed by ref, and GraphicsModes is read right after this call, so
                // the mode list used below is the one for this path's target device.
                ResolutionData.getGraphicsModeList(ref ResolutionData.selTopology.PathInfo[pathnum].TargetDevice);
                if (null != ResolutionData.GraphicsModes)
                {
                    // When u32flags is exactly 2, the bandwidth note is appended to the resolution
                    // tooltip, and only when the path differs from the last one handled. Any other
                    // flag value resets the tooltip to the plain text.
                    if (2u == ResolutionData.GraphicsModes.u32flags)
                    {
                        if (wndParent.m_gfxFunc.m_builder.DisplaySettings.previousPath != wndParent.m_gfxFunc.m_builder.DisplaySettings.currentPath)
                        {
                            ToolTipManager.SetToolTip(this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.resolutionControl, Utils.LoadResource("TT_Display_General_Resolution_Menu") + " " + Utils.LoadResource("BandwidthRestrictionsMessage"));

                        }
                    }
                    else
                    {
                        ToolTipManager.SetToolTip(this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.resolutionControl, Utils.LoadResource("TT_Display_General_Resolution_Menu"));
                    }
                    // Recording the current path means the bandwidth tooltip is set once per path
                    // change and is not rebuilt on a repeat call for the same path.
                    wndParent.m_gfxFunc.m_builder.DisplaySettings.previousPath = wndParent.m_gfxFunc.m_builder.DisplaySettings.currentPath;
                }
                IsInternalUpdate = true;
                List<string> resolutionList = new List<string>();  // start with a clean list every time
                resolutionList.Clear();

                // The control stays disabled while its Items collection is replaced, and it is
                // enabled again once the new list is in place.
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.resolutionControl.IsEnabled = false;

                // Clearing the selection before the items change means the only selection the
                // control ends up with is the one Fallbackmode writes afterwards.
                ResolutionViewModel.CurrentSelectedIndex = -1;

                // Outside collage mode, the rotation used for the labels comes from the
                // live-topology path that has the same device ID as this path.
                if (!ResolutionData.selTopology.OpMode.IsCollage)
                {
                    int i = 0;
                    bool exists = false;
                    // After this loop, i is the matching curTopology index when exists is true.
                    // When nothing matches, i equals the path count, and the exists test below
                    // short-circuits before i is used.
                    for (i = 0; i < ResolutionData.curTopology.U32NumOfPaths; i++)
                    {
                        if (ResolutionData.selTopology.PathInfo[pathnum].TargetDevice.U32DeviceID == ResolutionData.curTopology.PathInfo[i].TargetDevice.U32DeviceID)
                        {
                            exists = true; break;
                        }
                    }
                    for (int x = 0; x < ResolutionData.GraphicsModes.SortedModeList.Count; x++)
                    {
                        string res = null;
                        // Only rotation values 1 and 4 swap the order. For example, a 1920 by 1080
                        // mode with rotation 4 is formatted with 1080 as the first argument and
                        // 1920 as the second.
                        if (exists && (1 == ResolutionData.curTopology.PathInfo[i].currentMode.U16Rotation || 4 == ResolutionData.curTopology.PathInfo[i].currentMode.U16Rotation))
                        {
                            res = string.Format(CultureInfo.CurrentUICulture, Utils.LoadResource("ResolutionFormat"), ResolutionData.GraphicsModes.SortedModeList[x].U16VtRes, ResolutionData.GraphicsModes.SortedModeList[x].U16HzRes);
                        }
                        else
                        {
                            res = string.Format(CultureInfo.CurrentUICulture, Utils.LoadResource("ResolutionFormat"), ResolutionData.GraphicsModes.SortedModeList[x].U16HzRes, ResolutionData.GraphicsModes.SortedModeList[x].U16VtRes);
                        }
                        resolutionList.Add(res);
                    }
                }
                else
                {
                    for (int x = 0; x < ResolutionData.GraphicsModes.SortedModeList.Count; x++)
                    {
                        string res = null;
                        // In collage mode the rotation of curTopology path 0 applies to every
                        // entry. Mask 5 tests bits 0 and 2, so rotation 1 or 4 swaps (4 & 5 = 4),
                        // while rotation 2 does not (2 & 5 = 0).
                        if (0 != (ResolutionData.curTopology.PathInfo[0].currentMode.U16Rotation & 5))
                        {
                            res = string.Format(CultureInfo.CurrentUICulture, Utils.LoadResource("ResolutionFormat"), ResolutionData.GraphicsModes.SortedModeList[x].U16VtRes, ResolutionData.GraphicsModes.SortedModeList[x].U16HzRes);
                        }
                        else
                        {
                            res = string.Format(CultureInfo.CurrentUICulture, Utils.LoadResource("ResolutionFormat"), ResolutionData.GraphicsModes.SortedModeList[x].U16HzRes, ResolutionData.GraphicsModes.SortedModeList[x].U16VtRes);
                        }
                        resolutionList.Add(res);
                    }
                }

                // Each string's position equals its SortedModeList index. Fallbackmode depends on
                // this when it writes resolutionIndex directly as the control's selected index.
                ResolutionViewModel.Items = new ObservableCollection<string>(resolutionList);

                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.resolutionControl.IsEnabled = true;


                // The path number is passed on as Fallbackmode's selectedindex.
                Fallbackmode(pathnum);

            }
            IsInternalUpdate = false;
        }
        /// <summary>
        /// Returns the resolution control's DataContext cast with 'as', which gives null when that
        /// context is not a CommonViewModel.
        /// </summary>
        private CommonViewModel ResolutionViewModel
        {
            get
            {
                return this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.resolutionControl.DataContext as CommonViewModel;
            }
        }

        /// <summary>
        /// Same lookup as ResolutionViewModel, but on the refresh rate control's DataContext.
        /// </summary>
        private CommonViewModel RefreshRateViewModel
        {
            get
            {
                return this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.refreshRateControl.DataContext as CommonViewModel;
            }
        }

        /// <summary>
        /// Resolves resolution, refresh and pixel depth indices into GraphicsModes.SortedModeList
        /// and selects them in the controls. The first pass reads the path at DisplaySelectedIndex
        /// (the combo box), while the fallback pass reads and writes the path at selectedindex, so
        /// the two touch the same path only when the combo box selection equals selectedindex.
        /// </summary>
        private void Fallbackmode(int selectedindex)
        {
            bool found = false;
            bool fallbackFlag = false;
            int resolutionIndex = -1;
            int refreshIndex = -1;
            int pixelDepthIndex = -1;
            int scalingIndex = -1;
            int index = 0;

            // When the selected mode's resolution is not in the mode list, SetMode is called for
            // the selected display before the index lookup below.
            if (!ResolutionData.GraphicsModes.IsResolutionSupported(ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16HzRes,
                ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16VtRes))
            {
                SetMode(DisplaySelectedIndex);
            }

            // FindXYResolutionIndex returns -1 when the width and height pair is not in
            // SortedModeList; every use below checks for -1 before indexing.
            resolutionIndex = ResolutionData.GraphicsModes.FindXYResolutionIndex(ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16HzRes,
                ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16VtRes);
            if (-1 != resolutionIndex)
            {
                // A refresh entry matches only if both its interlace flag and its refresh rate
                // equal the current mode's; the first such entry is taken.
                for (int i = 0; i < ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo.Count; i++)
                {
                    if (ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[i].BIsInterlaced ==
                        ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.BInterlaceFlag &&
                        ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[i].SupportedRefreshRate.u16RefreshRate ==
                        ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16RefreshRate)
                    {
                        refreshIndex = i;
                        break; // found the required frequency index
                    }
                }

                // In clone or collage mode, an unmatched refresh rate is not treated as a failure,
                // and the first refresh entry of the resolution is used instead.
                if (-1 == refreshIndex && ResolutionData.selTopology.OpMode.IsCloneOrCollage)
                {
                    refreshIndex = 0;  //use the first index only
                }

                if (-1 != refreshIndex)
                {
                    // find the pixel depth index
                    List<ushort> pixelDepths = new List<ushort>();
                    // Bit n of the pixel depth mask stands for depth 4 << n, so the bits give 4,
                    // 8, 16 and 32. For example, mask 12 (bits 2 and 3) yields the list [16, 32],
                    // and a current depth of 32 gives index 1.
                    uint pixelDepthMask = ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[refreshIndex].U16PixelDepth;
                    pixelDepths.Clear();
                    int Iloop;
                    for (Iloop = 0; Iloop < 4; Iloop++)
                    {
                        if (0 != ((1 << Iloop) & pixelDepthMask))
                        {
                            pixelDepths.Add((ushort)(4 << Iloop));
                        }
                    }
                    // IndexOf gives -1 when the current depth is not among the mask's depths, and
                    // the mode is then not counted as found.
                    pixelDepthIndex = pixelDepths.IndexOf(ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16PixelDepth);

                    //Find Aspect ratio index
                    List<uint> aspectRatios = new List<uint>();
                    // Collects the value of each scaling option whose bit is set in this mode's
                    // supported compensation mask, in the order of ScalingStrings.
                    foreach (Utils.CIntStringPair i in Utils.ScalingStrings)
                    {
                        if (i.IsSupported(ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[refreshIndex].SupportedCompensation.U16Compensation))
                        {
                            aspectRatios.Add(i.u32Value);
                        }
                    }
                    scalingIndex = aspectRatios.IndexOf(ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16Compensation);

                    // An unsupported rotation is replaced with 8. This happens even when the mode
                    // ends up not found; in that case the fallback pass sets the rotation again
                    // for the path at selectedindex.
                    if (!IsRotationValid(DisplaySelectedIndex, ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16Rotation))
                    {
                        ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16Rotation =
                            Convert.ToUInt16(8);
                    }

                    // refreshIndex and resolutionIndex are already known to be non-negative at
                    // this point, so found is set only when the pixel depth was found too.
                    if ((-1 != pixelDepthIndex) && (-1 != refreshIndex) && (-1 != resolutionIndex))
                    {
                        // A current scaling that this mode does not support is replaced with the
                        // first supported one. When that value is 8, the custom X and Y come from
                        // the mode's supported compensation. With no supported scalings, the
                        // compensation is left unchanged.
                        if (-1 == scalingIndex && 0 < aspectRatios.Count)
                        {
                            ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16Compensation = Convert.ToUInt16(aspectRatios[0]);

                            if (ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16Compensation == 8)
                            {
                                ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16CustomX =
                                    ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].
                                    ModeInfo[refreshIndex].SupportedCompensation.U16CustomX;
                                ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16CustomY = ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[refreshIndex].SupportedCompensation.U16CustomY;
                            }
                        }
                        found = true;
                    }
                }
            }
            // Fallback pass: all four indices are reset, then the live mode of the same device is
            // tried, then the optimal mode, then index 0.
            if (!found)
            {
                resolutionIndex = -1;
                refreshIndex = -1;
                pixelDepthIndex = -1;
                scalingIndex = -1;

                // Looks for the selected path's device in the live topology; k becomes the index
                // used for both curTopology and RotationScaling.
                for (int k = 0; k < ResolutionData.curTopology.U32NumOfPaths; k++)
                {
                    if (ResolutionData.curTopology.PathInfo[k].TargetDevice.U32DeviceID == ResolutionData.selTopology.PathInfo[selectedindex].TargetDevice.U32DeviceID)
                    {
                        fallbackFlag = true; index = k;
                        break;
                    }
                }
                if (fallbackFlag)
                {
                    // The live mode's resolution is looked up in the new mode list, and the
                    // refresh match below tests SupportedRefreshRate.IsInterlaced together with
                    // the refresh rate.
                    resolutionIndex = ResolutionData.GraphicsModes.FindXYResolutionIndex(ResolutionData.curTopology.PathInfo[index].currentMode.U16HzRes,
                        ResolutionData.curTopology.PathInfo[index].currentMode.U16VtRes);
                    if (-1 != resolutionIndex)
                    {
                        for (int i = 0; i < ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo.Count; i++)
                        {
                            if (ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[i].SupportedRefreshRate.u16RefreshRate ==
                                ResolutionData.curTopology.PathInfo[index].currentMode.U16RefreshRate &&
                                ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[i].SupportedRefreshRate.IsInterlaced ==
                                ResolutionData.curTopology.PathInfo[index].currentMode.BInterlaceFlag)
                            {
                                refreshIndex = i;
                                break; // found the required frequency index
                            }
                        }
                        if (-1 != refreshIndex)
                        {
                            // find the pixel depth index
                            List<ushort> pixelDepths = new List<ushort>();
                            uint pixelDepthMask = ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[refreshIndex].U16PixelDepth;
                            pixelDepths.Clear();
                            for (int i = 0; i < 4; i++)
                            {
                                if (0 != ((1 << i) & pixelDepthMask))
                                {
                                    pixelDepths.Add((ushort)(4 << i));
                                }
                            }
                            pixelDepthIndex = pixelDepths.IndexOf(ResolutionData.curTopology.PathInfo[index].currentMode.U16PixelDepth);

                            if (-1 != pixelDepthIndex)
                            {
                                // The selected path takes the full live mode, and its custom
                                // scaling X and Y come from the current custom values in
                                // RotationScaling at the live path's index.
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.copyMode(ref ResolutionData.curTopology.PathInfo[index].currentMode, ref ResolutionData.selTopology.PathInfo[selectedindex].currentMode);
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.compensationArgs.U16CustomX = (ushort)RotationScalingData.RotationScaling[index].Scaling.customScalingX.u32CustomActionCurrent;
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.compensationArgs.U16CustomY = (ushort)RotationScalingData.RotationScaling[index].Scaling.customScalingY.u32CustomActionCurrent;
                            }
                        }
                    }
                    // Rotation is copied from the live path whenever the device is found there,
                    // even when the resolution, refresh or depth lookup failed.
                    ResolutionData.selTopology.PathInfo[selectedindex].currentMode.U16Rotation = ResolutionData.curTopology.PathInfo[index].currentMode.U16Rotation;
                }
                else
                {
                    // A device that is not in the live topology gets the optimal rotation from the
                    // mode list.
                    ResolutionData.selTopology.PathInfo[selectedindex].currentMode.U16Rotation = ResolutionData.GraphicsModes.optimalMode.U16OptimalRotation;
                }
                // This branch also covers a device missing from curTopology, because all three
                // indices are still -1 from the reset above.
                if (-1 == resolutionIndex || -1 == pixelDepthIndex || -1 == refreshIndex)
                {
                    //fallback to the optimal mode without checking the aspect ratios
                    resolutionIndex = ResolutionData.GraphicsModes.FindXYResolutionIndex(ResolutionData.GraphicsModes.optimalMode.U16OptimalHzRes,
                        ResolutionData.GraphicsModes.optimalMode.U16OptimalVtRes);
                    if (-1 != resolutionIndex)
                    {
                        for (int i = 0; i < ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo.Count; i++)
                        {
                            if (ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[i].SupportedRefreshRate.u16RefreshRate ==
                                ResolutionData.GraphicsModes.optimalMode.U16OptimalRefreshRate && ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[i].SupportedRefreshRate.IsInterlaced ==
                                ResolutionData.GraphicsModes.optimalMode.BIsInterlaced)
                            {
                                refreshIndex = i;
                                break; // found the required frequency index
                            }
                        }
                        if (-1 != refreshIndex)
                        {
                            // find the pixel depth index
                            List<ushort> pixelDepths = new List<ushort>();
                            uint pixelDepthMask = ResolutionData.GraphicsModes.SortedModeList[resolutionIndex].ModeInfo[refreshIndex].U16PixelDepth;
                            pixelDepths.Clear();
                            for (int i = 0; i < 4; i++)
                            {
                                if (0 != ((1 << i) & pixelDepthMask))
                                {
                                    pixelDepths.Add((ushort)(4 << i));
                                }
                            }
                            // The optimal mode's pixel depth has to appear in the mask of the
                            // matched refresh entry; only then is the optimal mode copied into the
                            // path below.
                            pixelDepthIndex = pixelDepths.IndexOf(ResolutionData.GraphicsModes.optimalMode.U16OptimalPixelDepth);

                            if (-1 != pixelDepthIndex)
                            {
                                // The optimal mode is written into the selected path only when all
                                // three optimal indices resolve; otherwise the path keeps its mode
                                // and the last-resort step below applies.
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.U16HzRes = ResolutionData.GraphicsModes.optimalMode.U16OptimalHzRes;
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.U16VtRes = ResolutionData.GraphicsModes.optimalMode.U16OptimalVtRes;
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.U16RefreshRate = ResolutionData.GraphicsModes.optimalMode.U16OptimalRefreshRate;
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.BInterlaceFlag = ResolutionData.GraphicsModes.optimalMode.BIsInterlaced;
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.U16PixelDepth = ResolutionData.GraphicsModes.optimalMode.U16OptimalPixelDepth;
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.compensationArgs.U16Compensation =
                                    ResolutionData.GraphicsModes.optimalMode.OptimalCompensation.U16Compensation;
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.compensationArgs.U16CustomX =
                                    ResolutionData.GraphicsModes.optimalMode.OptimalCompensation.U16CustomX;
                                ResolutionData.selTopology.PathInfo[selectedindex].currentMode.compensationArgs.U16CustomY =
                                    ResolutionData.GraphicsModes.optimalMode.OptimalCompensation.U16CustomY;
                            }
                        }
                    }
                }
                // Last resort: the first resolution, the first refresh entry and the first color
                // depth item are selected, and the path's own mode values are left as they are.
                if (-1 == resolutionIndex || -1 == refreshIndex || -1 == pixelDepthIndex)
                {
                    resolutionIndex = 0;
                    refreshIndex = 0;
                    pixelDepthIndex = 0;
                }
            }
            // Either pass leaves every index non-negative here: the first sets found only when
            // all three resolve, and the fallback ends at index 0 for any it cannot resolve.
            if (-1 != resolutionIndex || -1 != refreshIndex || -1 != pixelDepthIndex)
            {
                // resolutionIndex is a SortedModeList index, so it matches the Items list
                // populateSettings built. refreshIndex is a position in that resolution's ModeInfo
                // list and is written directly as the refresh control's selection.
                ResolutionViewModel.CurrentSelectedIndex = resolutionIndex;

                RefreshRateViewModel.CurrentSelectedIndex = refreshIndex;

                // The color depth item is picked by position, so ColorDepthItems has to be in the
                // same order as the depth list decoded from the mask.
                this.DisplaySettingsWindowInstance.DisplayColorControlInstance.colorDepthControl.Select(this.DisplaySettingsWindowInstance.DisplayColorControlInstance.ColorDepthItems[pixelDepthIndex]);
            }
        }

        /// <summary>
        /// Mirrors the display combo box's SelectedIndex, which is -1 when nothing is selected;
        /// every read of selTopology.PathInfo through it depends on that selection.
        /// </summary>
        private int DisplaySelectedIndex
        {
            get
            {
                return DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex;
            }
            set
            {
                DisplaySettingsWindowInstance.comboBoxChooseDisplay.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Rebuilds the scaling choices supported by the mode at the resolution and refresh view
        /// models' current indices, so both indices must already be valid. The selection goes to
        /// the current compensation, else the preferred one, else the first entry. The custom
        /// sliders are set up when the result is 8.
        /// </summary>
        private void InitScaling()
        {
            this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.IsEnabled = false;

            this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList.Clear();

            foreach (Utils.CIntStringPair i in Utils.ScalingStrings)
            {
                // Options with empty text are skipped, as are options whose bit is absent from the
                // selected mode's compensation mask.
                if (!i.ToString().Equals(string.Empty) && i.IsSupported(ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[RefreshRateViewModel.CurrentSelectedIndex].SupportedCompensation.U16Compensation))
                {
                    this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList.Add(i.ToString());
                }
            }

            if (this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList.Count > 0)
            {
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.IsEnabled = true;

                string selected = null;
                // The loop does not break, so when several strings map to the current compensation
                // value, the last one is selected.
                foreach (string str in this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList)
                {
                    if (ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16Compensation == Utils.GetScalingValue(str))
                    {
                        selected = str;
                    }
                }

                string text = Utils.LoadResource("DisplayScaling");

                // Empty label text hides the control, but it is still filled and given a selection
                // below, so the path's compensation is kept consistent.
                if (text.Equals(""))
                {
                    this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.Visibility = Visibility.Collapsed;
                }

                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.Init(text, this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList,
                   selected, new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingSelectionChanged));

                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.SetMaxItems(5);
                // The preferred compensation is used only when nothing matched the current value
                // and the mode defines one. Choosing it also writes it into the selected path.
                if (null == this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.CurrentSelected() && null != ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[RefreshRateViewModel.CurrentSelectedIndex].PreferredCompensation)
                {
                    foreach (string str in this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList)
                    {
                        if (Utils.GetScalingValue(str) == ResolutionData.GraphicsModes.SortedModeList[ResolutionViewModel.CurrentSelectedIndex].ModeInfo[RefreshRateViewModel.CurrentSelectedIndex].PreferredCompensation.U16Compensation)
                        {
                            ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16Compensation = Utils.GetScalingValue(str);
                            this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.Select(str);
                        }
                    }
                }
                // The enclosing count check guarantees that ScalingList[0] exists when the first
                // entry is chosen here.
                if (null == this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.CurrentSelected())
                {
                    ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16Compensation = Utils.GetScalingValue(this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList[0]);
                    this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.scalingControl.Select(this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ScalingList[0]);
                }
            }
            // Compensation 8 is the value whose custom X and Y are copied in Fallbackmode. The
            // sliders show those values on a 0 to 100 range in steps of 1.
            if (8 == ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16Compensation)
            {
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value = ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16CustomX;
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Minimum = 0;
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Maximum = 100;
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.TickFrequency = 1;

                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value = ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.compensationArgs.U16CustomY;
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Minimum = 0;
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Maximum = 100;
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.TickFrequency = 1;
            }

            // The service request state is reset to NO_SERVICE once the controls have been
            // rebuilt.
            ResolutionData.IsServiceReq = GfxService.NO_SERVICE;
        }

        /// <summary>
        /// iscaling packs custom X in its low 16 bits and custom Y in its high 16 bits; for
        /// example, 0x0032005A gives X = 90 and Y = 50. The values go to every selTopology path
        /// with a matching device ID, and RotationScaling is indexed by that same path index.
        /// </summary>
        public void UpdateCustomScalingSliders(int iDeviceID, int iscaling)
        {
            for (int i = 0; i < ResolutionData.selTopology.U32NumOfPaths; i++)
            {
                if (iDeviceID == ResolutionData.selTopology.PathInfo[i].TargetDevice.U32DeviceID)
                {
                    ResolutionData.selTopology.PathInfo[i].currentMode.compensationArgs.U16CustomX = (ushort)(iscaling & 0xFFFF);
                    ResolutionData.selTopology.PathInfo[i].currentMode.compensationArgs.U16CustomY = (ushort)((iscaling >> 16) & 0xFFFF);
                    dspSettings.RotationScalingData.RotationScaling[i].Scaling.customScalingX.u32CustomActionCurrent = (uint)(iscaling & 0xFFFF);
                    dspSettings.RotationScalingData.RotationScaling[i].Scaling.customScalingY.u32CustomActionCurrent = (uint)((iscaling >> 16) & 0xFFFF);
                }
                // A device ID of 0 together with a scaling of 0, when a backup exists, sets
                // GET_SERVICE on the rotation/scaling data, assigns GfxUIScalingOptions and
                // replaces the backup with a fresh clone of RotationScalingData.
                if (0 == iDeviceID && 0 == iscaling && backupScalingData != null)
                {
                    dspSettings.RotationScalingData.IsServiceReq = GfxService.GET_SERVICE;
                    dspSettings.RotationScalingData.GfxUIScalingOptions = dspSettings.RotationScalingData;
                    backupScalingData = (CRotationScalingData)RotationScalingData.Clone();
                }
            }
            // IsScalingUpdate is held true only while the slider values are being set here.
            IsScalingUpdate = true;
            // The sliders move only when the device is the one shown in the display combo box; the
            // other paths change only in the stored data.
            if (iDeviceID == ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].TargetDevice.U32DeviceID)
            {
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.hzSlider.Value = (iscaling & 0xFFFF);
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.vtSlider.Value = ((iscaling >> 16) & 0xFFFF);
            }
            IsScalingUpdate = false;
        }
        /// <summary>
        /// Asks the rotation interface which rotations the selected display supports, given every
        /// path's device, rotation and resolution in the selected topology. It fills and selects
        /// the rotation control, or hides it when there are none.
        /// </summary>
        private void InitRotation()
        {
            CRotationInterface.ROTCAPS rotCaps = new CRotationInterface.ROTCAPS();
            int pathCounter;

            // Entry n of rotInfo describes path n, so the caps read later at DisplaySelectedIndex
            // belong to the displayed path.
            for (pathCounter = 0; pathCounter < ResolutionData.selTopology.PathInfo.Count; pathCounter++)
            {
                rotCaps.rotInfo[pathCounter].DisplayDev = ResolutionData.selTopology.PathInfo[pathCounter].TargetDevice.U32DeviceID;
                rotCaps.rotInfo[pathCounter].DevRotation = ResolutionData.selTopology.PathInfo[pathCounter].currentMode.U16Rotation;
                rotCaps.rotInfo[pathCounter].HzRes = ResolutionData.selTopology.PathInfo[pathCounter].currentMode.U16HzRes;
                rotCaps.rotInfo[pathCounter].VtRes = ResolutionData.selTopology.PathInfo[pathCounter].currentMode.U16VtRes;
            }

            rotCaps.OpMode = ResolutionData.selTopology.OpMode;

            rotCaps.numDevices = ResolutionData.selTopology.PathInfo.Count;

            // bUseGivenSettings asks for caps based on the rotInfo configuration filled in above
            // rather than on anything else.
            rotCaps.bUseGivenSettings = true; //get caps based on given configuration in rotCaps.rotInfo

            // rotCaps is passed by ref, and the result is read back from
            // rotInfo[DisplaySelectedIndex].DevRotVisibility.
            CRotationInterface.GetRotationCapability(ref rotCaps);


            ObservableCollection<string> supportedType = new ObservableCollection<string>();
            supportedType.Clear();

            // Get the supported rotation caps for selected device
            foreach (Utils.CIntStringPair i in Utils.RotationStrings)
            {
                // An empty mode list, blank option text or a bit missing from the visibility mask
                // excludes an option; with no options left, the rotation control is collapsed.
                if (0 < ResolutionData.GraphicsModes.SortedModeList.Count && !i.ToString().Equals(string.Empty) && i.IsSupported(rotCaps.rotInfo[DisplaySelectedIndex].DevRotVisibility))
                {
                    supportedType.Add(Utils.GetRotationString((ushort)i.u32Value));
                }
            }

            //Update List if we are able to find supported roatations
            if (supportedType.Count > 0)
            {
                // The list is cleared and then replaced with a new collection, which is the one
                // passed to the control's Init below.
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RotationList.Clear();
                DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RotationList = new ObservableCollection<string>(supportedType);
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.ShowRotation();
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.rotationControl.IsEnabled = true;

                string text = Utils.LoadResource("DisplayRotation");

                // Empty label text hides the rotation control and sets MoveScaling to -1 on the
                // general settings view model, but the control is still filled and selected.
                if (text.Equals(""))
                {
                    this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.rotationControl.Visibility = Visibility.Collapsed;
                    this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlVM.MoveScaling = -1;
                }

                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.rotationControl.Init(text, this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RotationList, 4,
                    "", new MetroIntelGenericUIFramework.Common.Utils.MouseDownDelegate(this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RotationSelectionChanged));

                // select the current rotation of the display
                foreach (string str in this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RotationList)
                {
                    // The first string whose rotation value equals the path's current rotation is
                    // selected, and the loop stops there.
                    int value = Utils.GetRotationValue(str);
                    if (ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16Rotation == value)
                    {
                        this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.rotationControl.Select(str);
                        break;
                    }
                }

                // When the current rotation is not offered, the first supported rotation is both
                // selected and written into the selected path.
                if (null == this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.rotationControl.CurrentSelected())
                {
                    // still not found, default to the first one
                    ResolutionData.selTopology.PathInfo[DisplaySelectedIndex].currentMode.U16Rotation =
                        Utils.GetRotationValue(this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RotationList[0]);
                    this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.rotationControl.Select(
                        this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.RotationList[0]);
                }
            }
            else
            {
                // With no supported rotation, the rotation control is collapsed, and the list and
                // the path's rotation are left unchanged.
                this.DisplaySettingsWindowInstance.DisplayGeneralSettingsControlInstance.CollapseRotation();
            }

            // As in InitScaling, the service request state is reset to NO_SERVICE at the end.
            ResolutionData.IsServiceReq = GfxService.NO_SERVICE;
        }
    }
}
