// Stand-in for the driver's service library: display colour (gamma, brightness, contrast, hue, saturation, gamut) and gamma ramps. Written from its callers in src/.
using System;
using System.Linq;

namespace ServiceLibrary
{
    /// <summary>An on/off feature: whether the display offers it, its state and its default.</summary>
    public class CheckBoxFeature : ICloneable
    {
        public bool bSupported, bEnabled, bDefault;

        internal static CheckBoxFeature Of(bool supported, bool enabledByDefault)
        {
            return new CheckBoxFeature { bSupported = supported, bEnabled = enabledByDefault, bDefault = enabledByDefault };
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>Wide-gamut (expansion) colour, level 1 to 9.</summary>
    public class GamutExpansion : CheckBoxFeature
    {
        public uint GamutExpansionLevel;
    }

    /// <summary>Colour accuracy: limits the panel to the standard gamut.</summary>
    public class NarrowGamut : CheckBoxFeature
    {
    }

    /// <summary>One colour control with a value per channel (red, green, blue).</summary>
    public class ColorFeature : ICloneable
    {
        public int[] I32CurrentValues = new int[3];
        public int I32MinValue, I32MaxValue, I32DefaultValue;

        internal static ColorFeature Of(int min, int max, int defaultValue)
        {
            return new ColorFeature { I32MinValue = min, I32MaxValue = max, I32DefaultValue = defaultValue, I32CurrentValues = new[] { defaultValue, defaultValue, defaultValue } };
        }

        public bool IsAllColorChannelsValueSame()
        {
            return I32CurrentValues.All(v => v == I32CurrentValues[0]);
        }

        public bool IsSetToDefault()
        {
            return I32CurrentValues.All(v => v == I32DefaultValue);
        }

        public object Clone()
        {
            return Copy.Deep(this);
        }
    }

    /// <summary>256 output levels per channel.</summary>
    public class GammaRamp : ICloneable
    {
        public ushort[] u16Red = new ushort[256], u16Green = new ushort[256], u16Blue = new ushort[256];

        public object Clone()
        {
            return Copy.Deep(this);
        }
    }

    /// <summary>
    /// Colour of one display. Gamma is in hundredths (100 = 1.0), contrast 50 leaves the signal
    /// as it is, brightness 0 adds nothing.
    /// </summary>
    public class ColorInfo
    {
        public CDevice device = new CDevice();
        public bool bGammaSupport, bHLSSupport;
        public uint selectedColor;
        public ColorFeature Gamma = new ColorFeature(), Brightness = new ColorFeature(), Contrast = new ColorFeature(), Hue = new ColorFeature(), Saturation = new ColorFeature();
        public GammaRamp gammaRamp = new GammaRamp();
        public GamutExpansion gamutExpansion = new GamutExpansion();
        public NarrowGamut narrowGamut = new NarrowGamut();

        /// <summary>
        /// A wide panel has wide gamut and colour accuracy, a monitor hue and saturation: the page
        /// compares them as one or the other.
        /// </summary>
        internal static ColorInfo Device(CDevice device, bool widePanel)
        {
            ColorInfo c = new ColorInfo
            {
                device = (CDevice)device.Clone(),
                bGammaSupport = true,
                bHLSSupport = !widePanel,
                Gamma = ColorFeature.Of(30, 280, 100),
                Brightness = ColorFeature.Of(-50, 50, 0),
                Contrast = ColorFeature.Of(0, 100, 50),
                Hue = ColorFeature.Of(-30, 30, 0),
                Saturation = ColorFeature.Of(0, 100, 50),
                narrowGamut = new NarrowGamut { bSupported = widePanel },
                gamutExpansion = new GamutExpansion { bSupported = widePanel, bEnabled = widePanel, bDefault = widePanel, GamutExpansionLevel = 5 },
            };
            c.UpdateGammaRamp();
            return c;
        }

        /// <summary>Computes the ramp from gamma, contrast and brightness of each channel.</summary>
        internal void UpdateGammaRamp()
        {
            ushort[][] ramps = { gammaRamp.u16Red, gammaRamp.u16Green, gammaRamp.u16Blue };
            for (int c = 0; c < 3; c++)
            {
                for (int i = 0; i < 256; i++)
                {
                    double level = Math.Pow(i / 255.0, 100.0 / Gamma.I32CurrentValues[c]) * Contrast.I32CurrentValues[c] / 50.0 + Brightness.I32CurrentValues[c] / 100.0;
                    ramps[c][i] = (ushort)(Math.Max(0.0, Math.Min(1.0, level)) * 65535 + 0.5);
                }
            }
        }
    }
}
