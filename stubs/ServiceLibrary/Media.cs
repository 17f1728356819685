// Stand-in for the driver's service library: video playback settings (colour, image enhancement, scaling, gamut). Written from its callers in src/.
using System;

namespace ServiceLibrary
{
    /// <summary>
    /// The media (video playback) settings of the adapter. uMediaCaps has a bit per part it
    /// offers: 1 colour, 2 image enhancement, 4 scaling, 8 gamut.
    /// </summary>
    public class SrvMediaData
    {
        /// <summary>A slider value with its range, step and default.</summary>
        public class SliderData
        {
            public double fMin, fMax, fStep, fDefault, fValue;

            internal static SliderData Of(double min, double max, double step, double defaultValue)
            {
                return new SliderData { fMin = min, fMax = max, fStep = step, fDefault = defaultValue, fValue = defaultValue };
            }
        }

        /// <summary>Video colour: basic controls, total colour correction and the YUV input range (1 limited, 2 full; set by application 0 or driver 1).</summary>
        public class videoColor : ICloneable
        {
            public CheckBoxFeature cbVideoColor = new CheckBoxFeature(), cbTotalColorCorrection = new CheckBoxFeature();
            public SliderData sdBrightness = new SliderData(), sdContrast = new SliderData(), sdHue = new SliderData(), sdSaturation = new SliderData();
            public SliderData sdRed = new SliderData(), sdGreen = new SliderData(), sdBlue = new SliderData(), sdCyan = new SliderData(), sdMagenta = new SliderData(), sdYellow = new SliderData();
            public uint uiInputRangeAppDriverSettings, uiInputRangeAppDriverSettingsDef, uiInputYUVRange, uiInputYUVRangeDef;

            public object Clone()
            {
                return Copy.Deep(this);
            }
        }

        /// <summary>Image enhancement.</summary>
        public class videoQuality : ICloneable
        {
            public CheckBoxFeature cbSharpness = new CheckBoxFeature(), cbOptimalSharpness = new CheckBoxFeature(), cbNoiseReduction = new CheckBoxFeature(), cbDenoiseAutoDetect = new CheckBoxFeature();
            public CheckBoxFeature cbImageStabilization = new CheckBoxFeature(), cbFilmModeDetection = new CheckBoxFeature(), cbSkinToneEnhancement = new CheckBoxFeature(), cbAutoContrastEnhancement = new CheckBoxFeature();
            public SliderData sdSharpness = new SliderData(), sdDenoiseLuma = new SliderData(), sdDenoiseLumaAndChroma = new SliderData(), sdSkinTone = new SliderData();

            public object Clone()
            {
                return Copy.Deep(this);
            }
        }

        /// <summary>Non-linear anamorphic scaling.</summary>
        public class videoScaling : ICloneable
        {
            public CheckBoxFeature cbNLAS = new CheckBoxFeature();
            public SliderData sdHLinearRegion = new SliderData(), sdNonLinearCrop = new SliderData(), sdVerticalCrop = new SliderData();

            public object Clone()
            {
                return Copy.Deep(this);
            }
        }

        /// <summary>Gamut compression and expansion; each mode is 1 or 2.</summary>
        public class videoGamut : ICloneable
        {
            public CheckBoxFeature cbGamutCompression = new CheckBoxFeature(), cbGamutExpansion = new CheckBoxFeature();
            public uint uiGamutCompressionVal, uiGamutCompressionDefVal, uiGamutExpansionVal, uiGamutExpansionDefVal;

            public object Clone()
            {
                return Copy.Deep(this);
            }
        }

        public videoColor cColor = new videoColor();
        public videoQuality cQuality = new videoQuality();
        public videoScaling cScaling = new videoScaling();
        public videoGamut cGamut = new videoGamut();
        public uint uMediaCaps;

        /// <summary>
        /// Fills every media part with the driver's current settings; false when the driver
        /// offers no media feature.
        /// </summary>
        public bool GetAllMediaInfo()
        {
            SrvMediaData driverMedia = Adapter.Media;
            cColor = (videoColor)driverMedia.cColor.Clone();
            cQuality = (videoQuality)driverMedia.cQuality.Clone();
            cScaling = (videoScaling)driverMedia.cScaling.Clone();
            cGamut = (videoGamut)driverMedia.cGamut.Clone();
            uMediaCaps = driverMedia.uMediaCaps;
            return 0 != uMediaCaps;
        }

        /// <summary>The adapter's media settings with their device ranges and defaults.</summary>
        internal static SrvMediaData Device()
        {
            SrvMediaData m = new SrvMediaData { uMediaCaps = 0xF };
            videoColor c = m.cColor;
            c.cbVideoColor = CheckBoxFeature.Of(true, false);
            c.cbTotalColorCorrection = CheckBoxFeature.Of(true, false);
            c.sdBrightness = SliderData.Of(-100, 100, 1, 0);
            c.sdContrast = SliderData.Of(0, 10, 0.01, 1);
            c.sdHue = SliderData.Of(-180, 180, 1, 0);
            c.sdSaturation = SliderData.Of(0, 10, 0.01, 1);
            c.sdRed = SliderData.Of(0, 255, 1, 220);
            c.sdGreen = SliderData.Of(0, 255, 1, 220);
            c.sdBlue = SliderData.Of(0, 255, 1, 220);
            c.sdCyan = SliderData.Of(0, 255, 1, 220);
            c.sdMagenta = SliderData.Of(0, 255, 1, 220);
            c.sdYellow = SliderData.Of(0, 255, 1, 220);
            c.uiInputYUVRange = c.uiInputYUVRangeDef = 1;
            videoQuality q = m.cQuality;
            q.cbSharpness = CheckBoxFeature.Of(true, true);
            q.cbOptimalSharpness = CheckBoxFeature.Of(true, false);
            q.cbNoiseReduction = CheckBoxFeature.Of(true, true);
            q.cbDenoiseAutoDetect = CheckBoxFeature.Of(true, true);
            q.cbImageStabilization = CheckBoxFeature.Of(true, false);
            q.cbFilmModeDetection = CheckBoxFeature.Of(true, true);
            q.cbSkinToneEnhancement = CheckBoxFeature.Of(true, false);
            q.cbAutoContrastEnhancement = CheckBoxFeature.Of(true, false);
            q.sdSharpness = SliderData.Of(0, 63, 1, 44);
            q.sdDenoiseLuma = SliderData.Of(0, 64, 1, 32);
            q.sdDenoiseLumaAndChroma = SliderData.Of(0, 64, 1, 32);
            q.sdSkinTone = SliderData.Of(0, 9, 1, 3);
            m.cScaling.cbNLAS = CheckBoxFeature.Of(true, false);
            m.cScaling.sdHLinearRegion = SliderData.Of(0, 1, 0.01, 0.33);
            m.cScaling.sdNonLinearCrop = SliderData.Of(0, 1, 0.01, 0);
            m.cScaling.sdVerticalCrop = SliderData.Of(0, 1, 0.01, 0);
            m.cGamut.cbGamutCompression = CheckBoxFeature.Of(true, false);
            m.cGamut.cbGamutExpansion = CheckBoxFeature.Of(true, false);
            m.cGamut.uiGamutCompressionVal = m.cGamut.uiGamutCompressionDefVal = 1;
            m.cGamut.uiGamutExpansionVal = m.cGamut.uiGamutExpansionDefVal = 1;
            return m;
        }
    }
}
