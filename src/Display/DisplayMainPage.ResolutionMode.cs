/*
 * Works out the display mode (resolution, refresh rate, pixel depth, rotation and scaling) for
 * each path of ResolutionData.selTopology, using either optimal values or values carried over from
 * ResolutionData.curTopology. SetOptimalMode and RetainMode choose a branch from the operating
 * mode: SPSD and extended paths are validated one by one, while clone and collage paths after
 * index 0 follow path 0. Every setter writes into selTopology.PathInfo[i].currentMode, and later
 * steps read what earlier steps wrote, so the order is resolution, then refresh rate, pixel depth,
 * rotation and scaling. Three combo handlers put a chosen device on slot 0, 1 or 2, recompute
 * modes and report the change, unless IsInternalUpdate is set, which InitResolutionControls does
 * while it fills the controls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using ServiceLibrary;

namespace GfxUIMetro.Display
{
    /// <summary>
    /// Interaction logic for DisplayMainPage.xaml
    /// </summary>
    public partial class DisplayMainPage : MainPage
    {
        // Function to make optimal settings for all active displays in a given topology 
        private void SetOptimalMode(int selectedIndex)
        {
            // The operating mode of the selected topology picks one branch. If none of IsSPSD,
            // IsExtended, IsClone or IsCollage is set, the path is left unchanged. SPSD and
            // extended share SetOptimalConfig because each of their paths is validated on its own.
            if (ResolutionData.selTopology.OpMode.IsSPSD || ResolutionData.selTopology.OpMode.IsExtended)
            {
                SetOptimalConfig(selectedIndex);
            }
            else if (ResolutionData.selTopology.OpMode.IsClone)
            {
                SetOptimalConfigInClone(selectedIndex);
            }
            else if (ResolutionData.selTopology.OpMode.IsCollage)
            {
                SetOptimalConfigInCollage(selectedIndex);
            }
        }

        // Function to retain configuration from the current topology as much as possible, else set optimal
        private void RetainMode(int selectedTopologyIndex, int currentTopologyIndex)
        {
            // Dispatches like SetOptimalMode, but the Retain variants first try the values of
            // curTopology path currentTopologyIndex. They fall back to optimal values only where a
            // value is rejected for the selected display.
            if (ResolutionData.selTopology.OpMode.IsSPSD || ResolutionData.selTopology.OpMode.IsExtended)
            {
                RetainConfig(selectedTopologyIndex, currentTopologyIndex);
            }
            else if (ResolutionData.selTopology.OpMode.IsClone)
            {
                RetainConfigInClone(selectedTopologyIndex, currentTopologyIndex);
            }
            else if (ResolutionData.selTopology.OpMode.IsCollage)
            {
                RetainConfigInCollage(selectedTopologyIndex, currentTopologyIndex);
            }
        }

        /// <summary>
        /// The loop runs from index 0 upward. This matters in clone and collage, where the paths
        /// after 0 take their values from path 0.
        /// </summary>
        private void SetModeForAllDisplaysInSelToplogy()
        {
            for (int i = 0; i < ResolutionData.selTopology.U32NumOfPaths; i++)
            {
                SetMode(i);
            }
        }

        private void SetOptimalConfig(int selectedIndex)
        {
            // Each call validates against what the previous call wrote into currentMode.
            // SetResolution stores U16HzRes and U16VtRes first, and the refresh rate is then
            // checked at that resolution. The pixel depth is checked at that resolution and rate,
            // and the rotation caps are queried with the new resolution.
            SetResolution(selectedIndex, ResolutionData.GraphicsModes.optimalMode.U16OptimalHzRes,
                                        ResolutionData.GraphicsModes.optimalMode.U16OptimalVtRes);

            ValidateAndSetRefreshRate(selectedIndex, ResolutionData.GraphicsModes.optimalMode.U16OptimalRefreshRate,
                                        ResolutionData.GraphicsModes.optimalMode.BIsInterlaced);

            // The pixel depth is checked against the refresh rate and interlace flag now stored in
            // currentMode, not the optimal ones passed above, because ValidateAndSetRefreshRate
            // may have stored a different rate.
            ValidateAndSetPixelDepth(selectedIndex, ResolutionData.GraphicsModes.optimalMode.U16OptimalPixelDepth,
                                                    ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16RefreshRate,
                                                    ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.BInterlaceFlag);

            ValidateAndSetRotation(selectedIndex, ResolutionData.GraphicsModes.optimalMode.U16OptimalRotation);
            // Scaling comes last because it is matched against the final resolution, refresh rate
            // and interlace flag. It first tries the scaling of curTopology path 0, then the
            // preferred scaling of the matching mode entry.
            SetScalingOfPrimaryDisplayFromCurrTopology(selectedIndex);            
        }

        private void SetOptimalConfigInClone(int selectedIndex)
        {
            // Path 0 is the clone source and gets the full optimal configuration. Every other path
            // is fitted to path 0, so path 0 of selTopology must already hold its final mode
            // before this runs for a higher index.
            if (selectedIndex == 0)
            {
                SetOptimalConfig(selectedIndex);
                return;
            }

            // Clone paths try path 0's resolution. If IsResolutionSupported rejects it,
            // SetResolution stores the optimalMode resolution instead. The refresh rate still
            // comes from optimalMode and is validated at whatever resolution was stored.
            SetResolution(selectedIndex, ResolutionData.selTopology.PathInfo[0].currentMode.U16HzRes,
                                    ResolutionData.selTopology.PathInfo[0].currentMode.U16VtRes);

            ValidateAndSetRefreshRate(selectedIndex, ResolutionData.GraphicsModes.optimalMode.U16OptimalRefreshRate,
                                        ResolutionData.GraphicsModes.optimalMode.BIsInterlaced);

            // Pixel depth and rotation are taken from path 0 so the clone matches its source. The
            // usual fallbacks apply: the optimal pixel depth, or path 0's rotation when the
            // rotation is rejected.
            ValidateAndSetPixelDepth(selectedIndex, ResolutionData.selTopology.PathInfo[0].currentMode.U16PixelDepth,
                                                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16RefreshRate,
                                                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.BInterlaceFlag);

            ValidateAndSetRotation(selectedIndex, ResolutionData.selTopology.PathInfo[0].currentMode.U16Rotation);
            SetScalingOfPrimaryDisplayFromCurrTopology(selectedIndex);
        }

        private void SetOptimalConfigInCollage(int selectedIndex)
        {
            // In collage, path 0 gets the optimal configuration and serves as the template for
            // every other tile.
            if (selectedIndex == 0)
            {
                SetOptimalConfig(selectedIndex);
                return;
            }

            // Unlike clone, these five fields are copied from path 0 with no support check. Each
            // collage tile therefore carries exactly path 0's resolution, interlace flag, refresh
            // rate and pixel depth.
            ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16HzRes = ResolutionData.selTopology.PathInfo[0].currentMode.U16HzRes;
            ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16VtRes = ResolutionData.selTopology.PathInfo[0].currentMode.U16VtRes;
            ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.BInterlaceFlag = ResolutionData.selTopology.PathInfo[0].currentMode.BInterlaceFlag;
            ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16RefreshRate = ResolutionData.selTopology.PathInfo[0].currentMode.U16RefreshRate;
            ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16PixelDepth = ResolutionData.selTopology.PathInfo[0].currentMode.U16PixelDepth;

            // Only rotation and scaling are still validated for this path, with the fallbacks in
            // ValidateAndSetRotation and SetScalingOfPrimaryDisplayFromCurrTopology.
            ValidateAndSetRotation(selectedIndex, ResolutionData.selTopology.PathInfo[0].currentMode.U16Rotation);
            SetScalingOfPrimaryDisplayFromCurrTopology(selectedIndex);
        }

        private void RetainConfig(int selectedPathIndex, int currentPathIndex)
        {
            // selectedPathIndex indexes selTopology and currentPathIndex indexes curTopology, so
            // the same display can sit at different positions in the two topologies. Each retained
            // value passes through the same validators as in SetOptimalConfig, so anything
            // unsupported falls back to optimal values.
            SetResolution(selectedPathIndex, ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.U16HzRes,
                                                ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.U16VtRes);

            ValidateAndSetRefreshRate(selectedPathIndex, ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.U16RefreshRate,
                                                        ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.BInterlaceFlag);

            ValidateAndSetPixelDepth(selectedPathIndex, ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.U16PixelDepth,
                                                        ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.U16RefreshRate,
                                                        ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.BInterlaceFlag);

            ValidateAndSetRotation(selectedPathIndex, ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.U16Rotation);

            // First tries to keep the scaling this same display had in curTopology. If that
            // compensation matches no mode at the new resolution, refresh rate and interlace flag,
            // it falls back to path 0's scaling and then to the preferred scaling.
            if (!ValidateAndSetScaling(selectedPathIndex, ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.U16RefreshRate,
                                                        ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.BInterlaceFlag,
                                                        ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.compensationArgs.U16Compensation,
                                                        ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.compensationArgs.U16CustomX,
                                                        ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.compensationArgs.U16CustomY))
            {
                SetScalingOfPrimaryDisplayFromCurrTopology(selectedPathIndex);
            }
        }

        private void RetainConfigInClone(int selectedPathIndex, int currentPathIndex)
        {
            // Path 0 keeps its own previous configuration, and the other clone paths follow it.
            if (selectedPathIndex == 0)
            {
                RetainConfig(selectedPathIndex, currentPathIndex);
                return;
            }

            // Resolution and pixel depth come from selTopology path 0 so the clone matches its
            // source. Refresh rate, rotation and scaling are retained from this display's own
            // curTopology entry where they are still supported, and the refresh rate is checked at
            // path 0's resolution.
            SetResolution(selectedPathIndex, ResolutionData.selTopology.PathInfo[0].currentMode.U16HzRes,
                                            ResolutionData.selTopology.PathInfo[0].currentMode.U16VtRes);

            ValidateAndSetRefreshRate(selectedPathIndex, ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.U16RefreshRate,
                                ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.BInterlaceFlag);

            ValidateAndSetPixelDepth(selectedPathIndex, ResolutionData.selTopology.PathInfo[0].currentMode.U16PixelDepth,
                                                        ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.U16RefreshRate,
                                                        ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.BInterlaceFlag);

            ValidateAndSetRotation(selectedPathIndex, ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.U16Rotation);

            if (!ValidateAndSetScaling(selectedPathIndex, ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.U16RefreshRate,
                                                        ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.BInterlaceFlag,
                                                        ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.compensationArgs.U16Compensation,
                                                        ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.compensationArgs.U16CustomX,
                                                        ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.compensationArgs.U16CustomY))
            {
                SetScalingOfPrimaryDisplayFromCurrTopology(selectedPathIndex);
            }
        }

        private void RetainConfigInCollage(int selectedPathIndex, int currentPathIndex)
        {
            // Path 0 retains its own configuration and becomes the template for the remaining
            // collage tiles.
            if (selectedPathIndex == 0)
            {
                RetainConfig(selectedPathIndex, currentPathIndex);
                return;
            }

            // As in SetOptimalConfigInCollage, these fields are copied unchecked from path 0. Only
            // rotation and scaling are retained from this display's curTopology entry.
            ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.U16HzRes = ResolutionData.selTopology.PathInfo[0].currentMode.U16HzRes;
            ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.U16VtRes = ResolutionData.selTopology.PathInfo[0].currentMode.U16VtRes;
            ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.BInterlaceFlag = ResolutionData.selTopology.PathInfo[0].currentMode.BInterlaceFlag;
            ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.U16RefreshRate = ResolutionData.selTopology.PathInfo[0].currentMode.U16RefreshRate;
            ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.U16PixelDepth = ResolutionData.selTopology.PathInfo[0].currentMode.U16PixelDepth;

            ValidateAndSetRotation(selectedPathIndex, ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.U16Rotation);

            if (!ValidateAndSetScaling(selectedPathIndex, ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.U16RefreshRate,
                                                        ResolutionData.selTopology.PathInfo[selectedPathIndex].currentMode.BInterlaceFlag,
                                                        ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.compensationArgs.U16Compensation,
                                                        ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.compensationArgs.U16CustomX,
                                                        ResolutionData.curTopology.PathInfo[currentPathIndex].currentMode.compensationArgs.U16CustomY))
            {
                SetScalingOfPrimaryDisplayFromCurrTopology(selectedPathIndex);
            }
        }


        /// <summary>
        /// Writes only U16HzRes and U16VtRes. When IsResolutionSupported rejects the requested
        /// pair, optimalMode.U16OptimalHzRes and U16OptimalVtRes are stored instead, and that pair
        /// is not checked again.
        /// </summary>
        private void SetResolution(int selectedIndex, ushort hzResolution, ushort vtResolution)
        {
            //if the resolution exists in the available list, select else select optimal
            if (ResolutionData.GraphicsModes.IsResolutionSupported(hzResolution, vtResolution))
            {

                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16HzRes = hzResolution;
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16VtRes = vtResolution;
            }
            else
            {
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16HzRes = ResolutionData.GraphicsModes.optimalMode.U16OptimalHzRes;
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16VtRes = ResolutionData.GraphicsModes.optimalMode.U16OptimalVtRes;
            }
        }

        /// <summary>
        /// Uses a three-step fallback, each step checked at the resolution already stored for this
        /// path: the requested rate and flag, then the optimal rate and flag, then the last mode
        /// entry for that resolution. Example: requesting 75 where only 60 exists and the optimal
        /// rate is 60 stores 60 with optimalMode.BIsInterlaced. It returns false only when the last
        /// step finds nothing, leaving the old rate in place.
        /// </summary>
        private bool ValidateAndSetRefreshRate(int selectedIndex, ushort refreshRate, bool interlaceFlag)
        {
            //if the refreshRate and interacedFlag are supported for the selected resolution, select else select optimal
            if (ResolutionData.GraphicsModes.IsRefreshRateSupported(refreshRate, ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16HzRes,
                                                                        ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16VtRes, interlaceFlag))
            {
                //Assign the user requested/current flag, because the refresh rate will be same for both interlaced / non-interlaced
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.BInterlaceFlag = interlaceFlag;
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16RefreshRate = refreshRate;
            }
            else if (ResolutionData.GraphicsModes.IsRefreshRateSupported(ResolutionData.GraphicsModes.optimalMode.U16OptimalRefreshRate,
                                                            ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16HzRes,
                                                            ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16VtRes,
                                                            ResolutionData.GraphicsModes.optimalMode.BIsInterlaced))
            {
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.BInterlaceFlag = ResolutionData.GraphicsModes.optimalMode.BIsInterlaced;
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16RefreshRate = ResolutionData.GraphicsModes.optimalMode.U16OptimalRefreshRate;
            }
            else
            {
                return SetHighestRefreshRateForDisplay(selectedIndex);
            }
            return true;
        }

        // Function to get highest refresh rate from the available modes list for 
        // a given x & y resolution
        private bool SetHighestRefreshRateForDisplay(int selectedIndex)
        {
            // Looks up the stored resolution in SortedModeList. A result of -1 means there is no
            // entry, and nothing is written.
            int resIndex = ResolutionData.GraphicsModes.FindXYResolutionIndex(
                                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16HzRes, 
                                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16VtRes);

            if (resIndex == -1)
            {
                return false;
            }
            // Uses the last ModeInfo entry for this resolution. With an empty list, modeIndex is
            // -1 and the method returns false with currentMode unchanged.
            int modeIndex = ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo.Count - 1;
            if (modeIndex >= 0)
            {
                ushort refreshRate = ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo[modeIndex].SupportedRefreshRate.u16RefreshRate;
                bool interlacedFlag = ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo[modeIndex].SupportedRefreshRate.IsInterlaced;
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16RefreshRate = refreshRate;
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.BInterlaceFlag = interlacedFlag;
                return true;
            }
            return false;
        }

        private bool SetScalingOfPrimaryDisplayFromCurrTopology(int selectedIndex)
        {
            // For any path, it first tries the compensation values of curTopology path 0, checked
            // against this path's resolution, refresh rate and interlace flag.
            if (!ValidateAndSetScaling(selectedIndex, ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16RefreshRate,
                                                        ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.BInterlaceFlag,
                                                        ResolutionData.curTopology.PathInfo[0].currentMode.compensationArgs.U16Compensation,
                                                        ResolutionData.curTopology.PathInfo[0].currentMode.compensationArgs.U16CustomX,
                                                        ResolutionData.curTopology.PathInfo[0].currentMode.compensationArgs.U16CustomY))
            {
                // When path 0's scaling does not fit, it fetches the preferred compensation of the
                // mode entry matching this path's rate and flag, then validates it. It returns
                // false, keeping the previous scaling, if no such entry exists or the preferred
                // value fails the compensation test.
                ushort compensation = 0, customX = 0, customY = 0;
                if (!GetPreferredScaling(selectedIndex,ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16RefreshRate,
                                                        ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.BInterlaceFlag,
                                                        ref compensation,
                                                        ref customX,
                                                        ref customY))
                {
                    return false;
                }
                return ValidateAndSetScaling(selectedIndex, ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16RefreshRate,
                                                        ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.BInterlaceFlag,
                                                        compensation, customX, customY);
            }
            return true;
        }

        private void ValidateAndSetRotation(int selectedIndex, ushort rotation)
        {
            // Fallback order: the requested rotation if the caps allow it. Otherwise optimalMode's
            // rotation for topologies other than clone or collage and for path 0. Otherwise path
            // 0's rotation, so secondary clone or collage paths turn with their source.
            if (IsRotationValid(selectedIndex, rotation))
            {
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16Rotation = rotation;
            }
            else if (!ResolutionData.selTopology.OpMode.IsCloneOrCollage || selectedIndex == 0)
            {
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16Rotation = ResolutionData.GraphicsModes.optimalMode.U16OptimalRotation;
            }
            else
            {
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16Rotation = ResolutionData.selTopology.PathInfo[0].currentMode.U16Rotation;
            }
        }

        private bool IsRotationValid(int selectedIndex, uint rotation)
        {
            // Rotation capabilities are queried fresh on every call from the current state of
            // selTopology. A path's resolution must therefore be written before its rotation is
            // validated.
            bool isSupported = false;
            CRotationInterface.ROTCAPS topRotCaps = new CRotationInterface.ROTCAPS();
            GetRotationCaps(ref topRotCaps);
            if (ResolutionData.selTopology.OpMode.IsCloneOrCollage)
            {
                // In clone or collage, if bIs90270RotationSupported or bIsDDCRotationSupported is
                // false, every path is judged by path 0's DevRotVisibility instead of its own.
                if (!topRotCaps.bIs90270RotationSupported || !topRotCaps.bIsDDCRotationSupported)
                {
                    //If Either 90/270 or DDC-CI is not supported, then the overall rotation is not supported in collage/clone
                    isSupported = ((uint)0 == (rotation & topRotCaps.rotInfo[0].DevRotVisibility)) ? false : true;
                }
                else
                {
                    isSupported = ((uint)0 == (rotation & topRotCaps.rotInfo[selectedIndex].DevRotVisibility)) ? false : true;
                }
            }
            else
            {
                // A rotation is accepted when it shares at least one bit with DevRotVisibility.
                // Example: rotation 2 against a mask of 3 gives 2 and is accepted; against a mask
                // of 1 it gives 0 and is rejected.
                isSupported = ((uint)0 == (rotation & topRotCaps.rotInfo[selectedIndex].DevRotVisibility)) ? false : true;
            }
            return isSupported;
        }

        private void GetRotationCaps(ref CRotationInterface.ROTCAPS rotCaps)
        {
            // Copies the device ID, resolution and current rotation of every selTopology path into
            // rotInfo. OpMode and the path count are added before rotCaps is passed by reference
            // to GetRotationCapability, and IsRotationValid then reads DevRotVisibility and the
            // two support flags from it.
            for (int i = 0; i < ResolutionData.selTopology.PathInfo.Count; i++)
            {
                rotCaps.rotInfo[i].DisplayDev           = ResolutionData.selTopology.PathInfo[i].TargetDevice.U32DeviceID;
                rotCaps.rotInfo[i].HzRes                = ResolutionData.selTopology.PathInfo[i].currentMode.U16HzRes;
                rotCaps.rotInfo[i].VtRes                = ResolutionData.selTopology.PathInfo[i].currentMode.U16VtRes;
                rotCaps.rotInfo[i].DevRotation          = ResolutionData.selTopology.PathInfo[i].currentMode.U16Rotation;
            }
            rotCaps.OpMode                              = ResolutionData.selTopology.OpMode;
            rotCaps.numDevices                          = ResolutionData.selTopology.PathInfo.Count;

            rotCaps.bUseGivenSettings = true;
            CRotationInterface.GetRotationCapability(ref rotCaps);
        }

        private bool ValidateAndSetScaling(int selectedIndex, ushort refreshRate, bool interlacedFlag,
                                            ushort compensation, ushort customX, ushort customY)
        {
            // Finds the stored resolution in SortedModeList. Without an entry no scaling can be
            // matched, and it returns false.
            int resIndex = ResolutionData.GraphicsModes.FindXYResolutionIndex(
                                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16HzRes,
                                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16VtRes);
            if (resIndex == -1)
            {
                return false;
            }
            // The first ModeInfo entry with the same refresh rate and interlace flag and
            // overlapping compensation bits wins, and all three compensation fields are stored
            // together. Example: requesting 2 against a supported value of 6 gives 2 and matches,
            // while a request of 0 never matches. With no match, compensationArgs keeps its old
            // values and false is returned.
            for (int modeIndex = 0; modeIndex < ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo.Count; modeIndex++)
            {
                if ((refreshRate == ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo[modeIndex].SupportedRefreshRate.u16RefreshRate) &&
                    (interlacedFlag == ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo[modeIndex].SupportedRefreshRate.IsInterlaced) &&
                    ((compensation & ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo[modeIndex].SupportedCompensation.U16Compensation) != 0))
                {
                    ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.compensationArgs.U16Compensation = compensation;
                    ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.compensationArgs.U16CustomX        = customX;
                    ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.compensationArgs.U16CustomY        = customY;
                    return true;
                }
            }
            return false;
        }

        private bool GetPreferredScaling(int selectedIndex, ushort refreshRate, bool interlacedFlag,
                                                ref ushort compensation, ref ushort customX, ref ushort customY)
        {
            // Uses the same resolution lookup as ValidateAndSetScaling. When the resolution is
            // unknown it returns false without touching the ref arguments.
            int resIndex = ResolutionData.GraphicsModes.FindXYResolutionIndex(
                                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16HzRes,
                                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16VtRes);
            if (resIndex == -1)
            {
                return false;
            }
            // Returns the PreferredCompensation of the first entry matching the refresh rate and
            // interlace flag. No compensation test is made here; the caller validates the result
            // afterwards with ValidateAndSetScaling.
            for (int modeIndex = 0; modeIndex < ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo.Count; modeIndex++)
            {
                if ((refreshRate == ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo[modeIndex].SupportedRefreshRate.u16RefreshRate) &&
                    (interlacedFlag == ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo[modeIndex].SupportedRefreshRate.IsInterlaced))
                {
                    compensation = ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo[modeIndex].PreferredCompensation.U16Compensation;
                    customX = ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo[modeIndex].PreferredCompensation.U16CustomX;
                    customY = ResolutionData.GraphicsModes.SortedModeList[resIndex].ModeInfo[modeIndex].PreferredCompensation.U16CustomY;
                    return true;
                }
            }
            return false;
        }

        private bool ValidateAndSetPixelDepth(int selectedIndex, ushort pixelDepth, ushort refreshRate, bool interlaceFlag)
        {
            // Tries the requested pixel depth, then optimalMode.U16OptimalPixelDepth, each checked
            // at the stored resolution with the given refresh rate and interlace flag. When both
            // are rejected it returns false and U16PixelDepth keeps its old value.
            if (ResolutionData.GraphicsModes.IsBPPSupported(ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16HzRes,
                                                                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16VtRes,
                                                                pixelDepth,
                                                                refreshRate,
                                                                interlaceFlag))
            {
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16PixelDepth = pixelDepth;
            }
            else if (ResolutionData.GraphicsModes.IsBPPSupported(ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16HzRes,
                                                                 ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16VtRes,
                                                                 ResolutionData.GraphicsModes.optimalMode.U16OptimalPixelDepth,
                                                                 refreshRate,
                                                                 interlaceFlag))
            {
                ResolutionData.selTopology.PathInfo[selectedIndex].currentMode.U16PixelDepth = ResolutionData.GraphicsModes.optimalMode.U16OptimalPixelDepth;
            }
            else
            {
                return false;
            }
            return true;
        }

        private int GetCurrentTopologyDevIndex(uint deviceId)
        {
            return ResolutionData.curTopology.GetDeviceIndex(deviceId);
        }

        private void comboPrimaryDevice_SelectionChanged()
        {
            // Acts only on a real choice: an index of -1 or the NoneDisplay entry changes nothing.
            // Slot 0 also requires at least one path in selTopology.
            if (DeviceCombos[0].SelectedIndex != -1 && 
                (!DeviceCombos[0].SelectedItem.Equals(Utils.LoadResource("NoneDisplay"))))
            {
                if (ResolutionData.selTopology.U32NumOfPaths < 1)
                {
                    return;
                }
                
                // displayConfigArr records the device ID of each curTopology path before slot 0 is
                // overwritten with the device picked in the combo. MakeConfigValid then receives
                // the config, that array and slot number 0.
                CDisplayConfig.CConfig curConfig = DeviceData.CurConfig;
                uint[] displayConfigArr = new uint[Utils.NUMDISPLAYS];
                for (ushort displayIndex = 0; displayIndex < ResolutionData.curTopology.U32NumOfPaths; displayIndex++)
                {
                    displayConfigArr[displayIndex] = curConfig.ConfigElements.Devices[displayIndex].U32DeviceID;
                }
                curConfig.ConfigElements.Devices[0].U32DeviceID = DeviceOptions[0][DeviceCombos[0].SelectedIndex];
              
                DeviceData.AvailableConfigs.MakeConfigValid(ref curConfig, ref displayConfigArr, 0);
                bool devIndexFound = false;
                
                // If a selTopology path already targets the chosen device, swapPaths moves it to
                // position 0. Otherwise path 0's target device ID is overwritten in place.
                for (int devIndex = 0; devIndex < ResolutionData.selTopology.U32NumOfPaths; devIndex++)
                {
                    if (ResolutionData.selTopology.PathInfo[devIndex].TargetDevice.U32DeviceID ==
                        curConfig.ConfigElements.Devices[0].U32DeviceID)
                    {
                        if (devIndex != 0)
                        {
                            ResolutionData.selTopology.swapPaths(0, devIndex);
                        }
                        devIndexFound = true;
                        break;
                    }
                }
                if (!devIndexFound)
                {
                    ResolutionData.selTopology.PathInfo[0].TargetDevice.U32DeviceID = curConfig.ConfigElements.Devices[0].U32DeviceID;
                }
                // Slot 0 is marked PATH_MODE_INFO_PREPERRED with FIRST_IMP before its mode is
                // recomputed. In clone or collage all paths are recomputed, because the other
                // paths take their values from path 0.
                ResolutionData.selTopology.PathInfo[0].EModeInfoType = CDisplayConfig.ModeInfoType.PATH_MODE_INFO_PREPERRED;
                ResolutionData.selTopology.PathInfo[0].EImpOrdinal = CDisplayConfig.Imp_Ordinal.FIRST_IMP;
               
                if (ResolutionData.selTopology.OpMode.IsCloneOrCollage)
                {
                    SetModeForAllDisplaysInSelToplogy();
                }
                else
                {
                    SetMode(0);
                }
                // In extended mode each slot's path gets a source ID equal to its slot number,
                // here 0.
                if (ResolutionData.selTopology.OpMode.IsExtended)
                {
                    ResolutionData.selTopology.PathInfo[0].U32SourceID = 0;
                }
                // Skipped while IsInternalUpdate is true, as during InitResolutionControls.
                // Programmatic selection changes therefore do not refresh the combos, enable
                // Apply, mark profiles dirty or request the service.
                if (!IsInternalUpdate)
                {
                    UpdateDevicesComboSlection();
                    //for enabling the Apply button
                    MultipleDisplaysWindowInstance.OnConfigurationChanged();
                    UpdateDirtyBitForDisplayProfiles(true);
                    DeviceData.IsServiceReq = GfxService.SERVICE_ONLY;
                }
            }
            
        }        

        private void comboSecondaryDevice_SelectionChanged()
        {
            // Follows the same steps as the primary handler for slot 1. It needs a real selection
            // and at least two paths in selTopology.
            if (DeviceCombos[1].SelectedIndex != -1 && 
                (!DeviceCombos[1].SelectedItem.Equals(Utils.LoadResource("NoneDisplay"))))
            {
                if (ResolutionData.selTopology.U32NumOfPaths < 2)
                {
                    return;
                }

                CDisplayConfig.CConfig curConfig = DeviceData.CurConfig;
                uint[] displayConfigArr = new uint[Utils.NUMDISPLAYS];
                for (ushort displayIndex = 0; displayIndex < ResolutionData.curTopology.U32NumOfPaths; displayIndex++)
                {
                    displayConfigArr[displayIndex] = curConfig.ConfigElements.Devices[displayIndex].U32DeviceID;
                }
                // Slot 1 of the config takes the chosen device, and MakeConfigValid is told that
                // slot 1 changed.
                curConfig.ConfigElements.Devices[1].U32DeviceID = DeviceOptions[1][DeviceCombos[1].SelectedIndex];
                DeviceData.AvailableConfigs.MakeConfigValid(ref curConfig, ref displayConfigArr, 1);
                bool devIndexFound = false;
                // Moves the path already targeting the chosen device to index 1, or retargets path
                // 1 when no path targets it.
                for (int devIndex = 0; devIndex < ResolutionData.selTopology.U32NumOfPaths; devIndex++)
                {
                    if (ResolutionData.selTopology.PathInfo[devIndex].TargetDevice.U32DeviceID ==
                        curConfig.ConfigElements.Devices[1].U32DeviceID)
                    {
                        if (devIndex != 1)
                        {
                            ResolutionData.selTopology.swapPaths(1, devIndex);
                        }
                        devIndexFound = true;
                        break;
                    }
                }
                if (!devIndexFound)
                {
                    ResolutionData.selTopology.PathInfo[1].TargetDevice.U32DeviceID = curConfig.ConfigElements.Devices[1].U32DeviceID;
                }
                // Path 1 gets SECOND_IMP. Clone and collage recompute every path, other modes
                // recompute only path 1, and extended mode sets source ID 1.
                ResolutionData.selTopology.PathInfo[1].EModeInfoType = CDisplayConfig.ModeInfoType.PATH_MODE_INFO_PREPERRED;
                ResolutionData.selTopology.PathInfo[1].EImpOrdinal = CDisplayConfig.Imp_Ordinal.SECOND_IMP;
                if (ResolutionData.selTopology.OpMode.IsCloneOrCollage)
                {
                    SetModeForAllDisplaysInSelToplogy();
                }
                else
                {
                    SetMode(1);
                }
                if (ResolutionData.selTopology.OpMode.IsExtended)
                {
                    ResolutionData.selTopology.PathInfo[1].U32SourceID = 1;
                }
                // Runs the same notifications as slot 0 and is likewise skipped during internal
                // updates.
                if (!IsInternalUpdate)
                {
                    UpdateDevicesComboSlection();
                    MultipleDisplaysWindowInstance.OnConfigurationChanged();
                    UpdateDirtyBitForDisplayProfiles(true);                   
                    DeviceData.IsServiceReq = GfxService.SERVICE_ONLY;
                }
            }
        }

        private void comboThirdDevice_SelectionChanged()
        {
            // Handler for slot 2. It needs a real selection and at least three paths in
            // selTopology.
            if (DeviceCombos[2].SelectedIndex != -1 && 
                (!DeviceCombos[2].SelectedItem.Equals(Utils.LoadResource("NoneDisplay"))))
            {
                if (ResolutionData.selTopology.U32NumOfPaths < 3)
                {
                    return;
                }
                
                CDisplayConfig.CConfig curConfig = DeviceData.CurConfig;
                uint[] displayConfigArr = new uint[Utils.NUMDISPLAYS];
                for (ushort displayIndex = 0; displayIndex < ResolutionData.curTopology.U32NumOfPaths; displayIndex++)
                {
                    displayConfigArr[displayIndex] = curConfig.ConfigElements.Devices[displayIndex].U32DeviceID;
                }
                // Writes the chosen device into slot 2 and calls MakeConfigValid for that slot,
                // then finds or retargets path 2 as the other handlers do.
                curConfig.ConfigElements.Devices[2].U32DeviceID = DeviceOptions[2][DeviceCombos[2].SelectedIndex];
                DeviceData.AvailableConfigs.MakeConfigValid(ref curConfig, ref displayConfigArr, 2);
                bool devIndexFound = false;
                for (int devIndex = 0; devIndex < ResolutionData.selTopology.U32NumOfPaths; devIndex++)
                {
                    if (ResolutionData.selTopology.PathInfo[devIndex].TargetDevice.U32DeviceID ==
                        curConfig.ConfigElements.Devices[2].U32DeviceID)
                    {
                        if (devIndex != 2)
                        {
                            ResolutionData.selTopology.swapPaths(2, devIndex);
                        }
                        devIndexFound = true;
                        break;
                    }
                }
                if (!devIndexFound)
                {
                    ResolutionData.selTopology.PathInfo[2].TargetDevice.U32DeviceID = curConfig.ConfigElements.Devices[2].U32DeviceID;
                }
                // Path 2 gets THIRD_IMP and, in extended mode, source ID 2. As with the other
                // slots, clone and collage recompute every path.
                ResolutionData.selTopology.PathInfo[2].EModeInfoType = CDisplayConfig.ModeInfoType.PATH_MODE_INFO_PREPERRED;
                ResolutionData.selTopology.PathInfo[2].EImpOrdinal = CDisplayConfig.Imp_Ordinal.THIRD_IMP;
                if (ResolutionData.selTopology.OpMode.IsCloneOrCollage)
                {
                    SetModeForAllDisplaysInSelToplogy();
                }
                else
                {
                    SetMode(2);
                }
                if (ResolutionData.selTopology.OpMode.IsExtended)
                {
                    ResolutionData.selTopology.PathInfo[2].U32SourceID = 2;
                }
                // Change notifications run only for user-driven selections.
                if (!IsInternalUpdate)
                {
                    UpdateDevicesComboSlection();
                    MultipleDisplaysWindowInstance.OnConfigurationChanged();
                    UpdateDirtyBitForDisplayProfiles(true);                   
                    DeviceData.IsServiceReq = GfxService.SERVICE_ONLY;
                }
            }
        }
        public void ValidateMode(int SelectedDeviceIndex)
        {            
        }

        public void ValidateScanRate(int SelectedDeviceIndex, int SelectedModeIndex)
        {
        }      
        public void InitResolutionControls(int SelectedDeviceIndex)
        {
            // IsInternalUpdate stays true while populateSettings runs, so the combo handlers skip
            // their notifications for changes made here. An index of -1 or past the end of
            // ResolutionData.Resolutions skips loading.
            IsInternalUpdate = true;
            if ((-1 != SelectedDeviceIndex) && (SelectedDeviceIndex < ResolutionData.Resolutions.Length))
            {
                try
                {
                    // An exception from populateSettings is caught, so the reset of
                    // IsInternalUpdate below still runs. NO_SERVICE is set only when
                    // populateSettings returns normally.
                    Resolution = ResolutionData.Resolutions[SelectedDeviceIndex];                                       
                    populateSettings(SelectedDeviceIndex);
                    ResolutionData.IsServiceReq = GfxService.NO_SERVICE;                    
                }
                catch (Exception)
                {
                }
            }
            IsInternalUpdate = false;
        }
       
    }
}
