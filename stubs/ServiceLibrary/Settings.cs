// Stand-in for the driver's service library: driver and adapter information, hotkeys, driver DWORD values, colour and colorimetry settings, power and audio settings. Written from its callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>Turns the display's extended colorimetry on or off; false for a display without it.</summary>
        public static bool SetCOLORIMETRYInfo(CDevice device, CheckBoxFeature colorimetry)
        {
            AdapterDisplay display = Adapter.Find(device.U32DeviceID);
            if (display == null || !display.Colorimetry.bSupported)
            {
                return false;
            }
            display.Colorimetry.bEnabled = colorimetry.bEnabled;
            return true;
        }

        /// <summary>Fills <paramref name="info"/> with the colour of the display in its <c>device</c>.</summary>
        public static bool GetColorInfo(ColorInfo info)
        {
            AdapterDisplay display = Adapter.Find(info.device.U32DeviceID);
            if (display == null)
            {
                return false;
            }
            ColorInfo c = Copy.Deep(display.Color);
            info.bGammaSupport = c.bGammaSupport;
            info.bHLSSupport = c.bHLSSupport;
            info.Gamma = c.Gamma;
            info.Brightness = c.Brightness;
            info.Contrast = c.Contrast;
            info.Hue = c.Hue;
            info.Saturation = c.Saturation;
            info.gammaRamp = c.gammaRamp;
            info.gamutExpansion = c.gamutExpansion;
            info.narrowGamut = c.narrowGamut;
            return true;
        }

        /// <summary>
        /// Writes gamma, brightness and contrast of <paramref name="info"/> to its display and, when
        /// asked, hue and saturation, wide gamut and colour accuracy; a value out of its range is
        /// refused. The display's new gamma ramp is read back into <paramref name="info"/>.
        /// </summary>
        public static bool SetColorInfo(ColorInfo info, bool hueSaturation, bool wideGamut, bool narrowGamut)
        {
            AdapterDisplay display = Adapter.Find(info.device.U32DeviceID);
            if (display == null || !display.Color.bGammaSupport)
            {
                return false;
            }
            ColorInfo c = display.Color;
            bool set = Set(c.Gamma, info.Gamma) & Set(c.Brightness, info.Brightness) & Set(c.Contrast, info.Contrast);
            if (hueSaturation && c.bHLSSupport)
            {
                set &= Set(c.Hue, info.Hue) & Set(c.Saturation, info.Saturation);
            }
            if (wideGamut && c.gamutExpansion.bSupported && info.gamutExpansion.GamutExpansionLevel >= 1 && info.gamutExpansion.GamutExpansionLevel <= 9)
            {
                c.gamutExpansion.GamutExpansionLevel = info.gamutExpansion.GamutExpansionLevel;
                c.gamutExpansion.bEnabled = info.gamutExpansion.bEnabled;
            }
            if (narrowGamut && c.narrowGamut.bSupported)
            {
                c.narrowGamut.bEnabled = info.narrowGamut.bEnabled;
            }
            c.UpdateGammaRamp();
            info.gammaRamp = Copy.Deep(c.gammaRamp);
            return set;
        }

        static bool Set(ColorFeature target, ColorFeature value)
        {
            if (value.I32CurrentValues.Any(v => v < target.I32MinValue || v > target.I32MaxValue))
            {
                return false;
            }
            target.I32CurrentValues = (int[])value.I32CurrentValues.Clone();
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
