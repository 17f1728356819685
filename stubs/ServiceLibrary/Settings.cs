// Stand-in for the driver's service library: driver and adapter information, hotkeys, driver DWORD values, power and audio settings. Written from its callers in src/.
using System;
using System.Collections.Generic;

namespace ServiceLibrary
{
    /// <summary>Colorimetry a display accepts, as bits.</summary>
    public enum StateColorimetrySupport : uint
    {
        Colorimetry_xvYCC = 1,
        Colorimetry_YCbCr = 2
    }

    public class Settings
    {
        public enum CclSettingType : uint
        {
            eD3D = 1
        }

        public static bool GetDisplayDriverInformation(ref GRAPHICS_FAMILY_NAME familyName)
        {
            familyName.eFamilyName = Adapter.Family;
            return true;
        }

        public static bool GetDriverRegDWORD(string name, out uint value, uint settingType)
        {
            Dictionary<string, uint> values;
            value = 0;
            return Adapter.Registry.TryGetValue((CclSettingType)settingType, out values) && values.TryGetValue(name, out value);
        }

        public bool GetAdapterInformation(ref AdapterIdentity identity)
        {
            identity = Copy.Deep(Adapter.Identity);
            return true;
        }

        /// <summary>False when the adapter has no SDVO encoder (no flag set).</summary>
        public bool GetSDVOEncoderData(ref SDVO_ENCODER_DATA encoder)
        {
            encoder = Copy.Deep(Adapter.Encoder);
            return (encoder.u32Flags1 | encoder.u32Flags2) != 0;
        }

        public static bool GetHotKey(string actionId, out string keys)
        {
            return Adapter.HotKeys.TryGetValue(actionId, out keys);
        }

        public static void SetHotKey(string actionId, string keys)
        {
            Adapter.HotKeys[actionId] = keys;
        }

        public static bool GetStaticDetection(ref bool supported)
        {
            supported = Adapter.StaticDetection;
            return true;
        }

        /// <summary>The display's extended colorimetry (xvYCC or YCbCr) setting and the kinds it accepts.</summary>
        public static bool GetCOLORIMETRYInfo(CDevice device, ref CheckBoxFeature colorimetry, ref uint flags)
        {
            AdapterDisplay display = Adapter.Find(device.U32DeviceID);
            if (display == null)
            {
                return false;
            }
            colorimetry = (CheckBoxFeature)display.Colorimetry.Clone();
            flags = display.ColorimetryFlags;
            return true;
        }
    }

    /// <summary>Power plan and display power-saving features for one power source.</summary>
    public class PowerInfo : ICloneable
    {
        /// <summary>1 longest battery life, 2 balanced, 3 best performance.</summary>
        public uint PowerPlan;
        public CheckBoxFeature DPST, PSR, DRRS, ADB, DFPS;
        /// <summary>Display power saving level, 1 to DPSTMaxLevel.</summary>
        public uint DPSTLevel, DPSTMaxLevel;

        internal static PowerInfo Device(uint plan, bool onBattery)
        {
            return new PowerInfo
            {
                PowerPlan = plan,
                DPST = CheckBoxFeature.Of(true, onBattery),
                PSR = CheckBoxFeature.Of(true, true),
                DRRS = CheckBoxFeature.Of(false, false),
                ADB = CheckBoxFeature.Of(false, false),
                DFPS = CheckBoxFeature.Of(true, onBattery),
                DPSTLevel = 3,
                DPSTMaxLevel = 5,
            };
        }

        public object Clone()
        {
            return Copy.Deep(this);
        }
    }

    /// <summary>HDMI/DisplayPort audio: the audio-capable displays, the one preferred, and whether audio follows video.</summary>
    public class AudioFeatures : ICloneable
    {
        public bool bAudioSupport;
        public uint AudioConfig, AudioPriority, AudioWtVideo;

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
