/*
 * Serves four of the panel's models against the driver. Each handler casts the model it is given,
 * reads or writes through a new CDisplayConfig or the shared Settings and Adapter objects, and
 * clears the model's request flags at the end. ServiceDisplay keeps the layout and colorimetry it
 * reads in BackUpDisplayData.
 */
using System;
using System.Windows;
using ServiceLibrary;
using CDC = ServiceLibrary.CDisplayConfig;

namespace GfxUIMetro
{
    public partial class gfxFunc
    {
        /// <summary>
        /// Serves the display settings by the flags of their parts. Reads fill the device data, the
        /// colorimetry of each display (kept as the backup too) and its colour; a colour write goes
        /// to the driver at once, since the page shows colour live. With no read and no colour
        /// request, the staged configuration (DeviceData or ResolutionData at 2) is written, after
        /// the current one is backed up: Apply, which takes the layout of the displays from the device
        /// data. A served flag goes back to 0.
        /// </summary>
        private void ServiceDisplay(object aService)
        {
            DisplaySettings settings = (DisplaySettings)aService;
            CDeviceData device = settings.DeviceData;
            CResolutionData resolution = settings.ResolutionData;
            CColorData color = settings.colorData;
            CDC config = new CDC();
            // Decided before any flag is cleared: a write needs a set on device or resolution, no
            // get on either, and no colour request. For example, device 2 and resolution 0 writes;
            // device 2 and resolution 1 does not, and the device flag then stays at 2.
            bool write = device.IsServiceReq != GET_REQUEST && resolution.IsServiceReq != GET_REQUEST && color.IsServiceReq == 0
                && (device.IsServiceReq == SET_REQUEST || resolution.IsServiceReq == SET_REQUEST);
            if (device.IsServiceReq == GET_REQUEST)
            {
                CDC.CTopology topology = new CDC.CTopology();
                CDevice available = new CDevice();
                config.GetConfiguration(ref topology);
                config.GetAvailableDevices(ref available);
                device.AvailableDevices = available.U32DeviceID;
                device.AvailableConfigs = Adapter.AvailableConfigs;
                device.CurConfig.OpMode = topology.OpMode;
                for (int i = 0; i < device.PositionData.Length; i++)
                {
                    // Slots past the topology's path count get a fresh CPathInfo, so stale devices
                    // and positions from an earlier read are overwritten.
                    CDC.CPathInfo path = i < topology.U32NumOfPaths ? topology.PathInfo[i] : new CDC.CPathInfo();
                    device.CurConfig.ConfigElements.Devices[i].U32DeviceID = path.TargetDevice.U32DeviceID;
                    // Rect takes a width and height, so they come from the edges: left 1920 and
                    // right 3840 give a width of 1920.
                    device.PositionData[i] = new Rect(path.Position.ILeft, path.Position.ITop, path.Position.IRight - path.Position.ILeft, path.Position.IBottom - path.Position.ITop);
                }
            }

            if (write)
            {
                // The current topology is saved before SetConfiguration, so BackupTopology holds
                // the layout as it was before the write.
                config.GetConfiguration(ref BackUpDisplayData.BackupTopology);
                CDC.CTopology topology = resolution.selTopology;
                // Positions are only copied for a device set in extended mode. They are made
                // relative to display 0: X values of 100 and 2020 give display 1 an ILeft of 1920.
                // Math.Round rounds halves to even.
                for (int i = 0; device.IsServiceReq == SET_REQUEST && topology.OpMode.IsExtended && i < topology.U32NumOfPaths; i++)
                {
                    topology.PathInfo[i].Position.ILeft = (int)Math.Round(device.PositionData[i].X - device.PositionData[0].X);
                    topology.PathInfo[i].Position.ITop = (int)Math.Round(device.PositionData[i].Y - device.PositionData[0].Y);
                }

                config.SetConfiguration(topology);
            }

            // color.colors is indexed alongside Resolutions, so it must be at least as long.
            for (int i = 0; i < resolution.Resolutions.Length; i++)
            {
                CResolution display = resolution.Resolutions[i];
                CColor colorOfDisplay = color.colors[i];
                uint colorimetryFlags = 0;
                // The driver is only read on a resolution get, because && stops the call
                // otherwise. Only a successful read is cloned into the backup slot of that
                // display.
                if (resolution.IsServiceReq == GET_REQUEST && Settings.GetCOLORIMETRYInfo(display.DisplayDev, ref display.COLORIMETRYSettings, ref colorimetryFlags))
                {
                    BackUpDisplayData.COLORIMETRYSettings[i] = (CheckBoxFeature)display.COLORIMETRYSettings.Clone();
                }
                else if (write && resolution.IsServiceReq == SET_REQUEST && display.COLORIMETRYSettings.bSupported)
                {
                    Settings.SetCOLORIMETRYInfo(display.DisplayDev, display.COLORIMETRYSettings);
                }

                // Displays with no device are skipped on a colour read.
                if (color.IsServiceReq == GET_REQUEST && colorOfDisplay.device != null)
                {
                    Settings.GetColorInfo(colorOfDisplay);
                }
                else if (color.IsServiceReq == SET_REQUEST && colorOfDisplay.IsServiceReq == SET_REQUEST)
                {
                    Settings.SetColorInfo(colorOfDisplay, colorOfDisplay.IsHLSServiceReq == SET_REQUEST, colorOfDisplay.IsWGServiceReq == SET_REQUEST, colorOfDisplay.IsNGServiceReq == SET_REQUEST);
                    colorOfDisplay.IsServiceReq = colorOfDisplay.IsHLSServiceReq = colorOfDisplay.IsWGServiceReq = colorOfDisplay.IsNGServiceReq = 0;
                }
            }

            // A set that was not carried out keeps its flag. Only a served get or write goes back
            // to 0.
            if (write || device.IsServiceReq == GET_REQUEST)
            {
                device.IsServiceReq = 0;
            }

            if (write || resolution.IsServiceReq == GET_REQUEST)
            {
                resolution.IsServiceReq = 0;
            }

            // The group colour flags are cleared on every call, even when no colour request was
            // made.
            color.IsServiceReq = color.IsNGServiceReq = 0;
        }

        /// <summary>
        /// Reads the scaling of each display of the current topology, or writes the custom scaling
        /// sizes of the display at SelectedDeviceIndex (shown at once where custom scaling is on).
        /// </summary>
        private void ServiceRotationScaling(object aService)
        {
            CRotationScalingData data = (CRotationScalingData)aService;
            CDC config = new CDC();
            CDC.CTopology topology = new CDC.CTopology();
            // The topology is read on a set as well, but only a get uses it.
            config.GetConfiguration(ref topology);
            for (int i = 0; i < data.RotationScaling.Length; i++)
            {
                CAspectScaling scaling = data.RotationScaling[i].Scaling;
                CDC.CAspectOptions options = new CDC.CAspectOptions();
                options.curDevice.U32DeviceID = data.RotationScaling[i].DisplayDev.U32DeviceID;
                // A set writes only the display at SelectedDeviceIndex; the other entries are left
                // untouched.
                if (data.IsServiceReq == SET_REQUEST && i == data.SelectedDeviceIndex)
                {
                    // The cast to ushort drops the high bits: a value of 70000 becomes 4464.
                    options.currentMode.compensationArgs.U16CustomX = (ushort)scaling.customScalingX.u32CustomActionCurrent;
                    options.currentMode.compensationArgs.U16CustomY = (ushort)scaling.customScalingY.u32CustomActionCurrent;
                    config.SetAspectRatioSettings(ref options);
                }
                else if (data.IsServiceReq == GET_REQUEST && i < topology.U32NumOfPaths)
                {
                    options.currentMode = topology.PathInfo[i].currentMode;
                    // The model's DisplayDev is replaced by the device the topology reports for
                    // this path.
                    options.curDevice.U32DeviceID = data.RotationScaling[i].DisplayDev.U32DeviceID = topology.PathInfo[i].TargetDevice.U32DeviceID;
                    config.GetAspectRatioSettings(ref options);
                    scaling.u32CurrentAspectOption = options.u32CurrentAspectOption;
                    scaling.u32SupportedAspectOption = options.u32SupportedAspectOption;
                    scaling.customScalingX.u32CustomActionCurrent = options.currentMode.compensationArgs.U16CustomX;
                    scaling.customScalingY.u32CustomActionCurrent = options.currentMode.compensationArgs.U16CustomY;
                }
            }

            // Cleared for any flag value, including values that matched neither branch.
            data.IsServiceReq = 0;
        }

        /// <summary>
        /// Writes (bit 2) the HDMI settings of the display in DeviceID, else reads them.
        /// </summary>
        private void ServiceAdvancedDisplay(object aService)
        {
            CAdvancedDisplaySettings settings = (CAdvancedDisplaySettings)aService;
            CAdvancedHDMISettings hdmi = settings.advHDMISettings;
            CDC config = new CDC();
            // With no DeviceID, the request goes to device 0.
            CDC.CHDMIInfo info = new CDC.CHDMIInfo { uiDeviceID = settings.DeviceID == null ? 0 : settings.DeviceID.U32DeviceID };
            // This tests a bit, so 3 counts as a set. Any value without bit 2, 0 included, falls
            // through to a read.
            if ((settings.IsServiceReq & SET_REQUEST) != 0)
            {
                info.uiFlags = hdmi.Flags;
                info.uiPAR = hdmi.PictureAspectRatio;
                info.uiQRange = hdmi.QuantizationRange;
                info.bITContent = hdmi.ITContent;
                // IsModified is cleared only when the driver accepts the write. A failed write
                // leaves it set.
                if (config.SetHDMIInfo(ref info))
                {
                    settings.IsModified = false;
                }
            }
            else if (config.GetHDMIInfo(ref info))
            {
                hdmi.Flags = info.uiFlags;
                hdmi.PictureAspectRatio = info.uiPAR;
                hdmi.QuantizationRange = info.uiQRange;
                hdmi.ITContent = info.bITContent;
            }

            settings.IsServiceReq = 0;
        }

        /// <summary>
        /// Reads the adapter's audio settings, or writes the ones the user sets: the display that
        /// plays the audio (one of those that can) and whether audio follows video.
        /// </summary>
        private void ServiceAudio(object aService)
        {
            CAudio audio = (CAudio)aService;
            // The chosen display's bit must be among the AudioConfig bits. A priority of 2 against
            // a config of 3 is written; against a config of 1 it is dropped and the flag still
            // clears.
            if (audio.IsServiceReq == SET_REQUEST && (audio.audioFeatures.AudioPriority & Adapter.Audio.AudioConfig) != 0)
            {
                Adapter.Audio.AudioPriority = audio.audioFeatures.AudioPriority;
                Adapter.Audio.AudioWtVideo = audio.audioFeatures.AudioWtVideo;
            }
            else if (audio.IsServiceReq == GET_REQUEST)
            {
                // The model gets a clone of the adapter's audio settings, typed as AudioFeatures.
                audio.audioFeatures = (AudioFeatures)Adapter.Audio.Clone();
            }

            audio.IsServiceReq = 0;
        }
    }
}
