/*
 * Checks the video-colour preview and its controls. Preview turns on video colour and total colour
 * correction, applies one slider change and runs a pixel through MediaColorPreview.ModifyPixel,
 * returning its red, green and blue. BitmapColor is checked on its own, and so is the slider view
 * model's reporting.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GfxUIMetro.CustomControls;
using GfxUIMetro.Media;
using ServiceLibrary;
using Xunit;

namespace GfxUIMetro.Tests
{
    public class MediaTests
    {
        private static long[] Preview(long r, long g, long b, Action<SrvMediaData.videoColor> change)
        {
            // Changes go to a clone, so Adapter.Media's own colour settings stay as they were for
            // later calls.
            SrvMediaData.videoColor color = (SrvMediaData.videoColor)Adapter.Media.cColor.Clone();
            color.cbVideoColor.bEnabled = color.cbTotalColorCorrection.bEnabled = true;
            change(color);
            BitmapColor pixel = new BitmapColor { lR = r, lG = g, lB = b };
            new MediaColorPreview { m_videoColor = color }.ModifyPixel(pixel);
            return new[] { pixel.lR, pixel.lG, pixel.lB };
        }

        [Fact]
        public void BitmapColorConvertsToStudioRangeAndClampsOnTheWayBack()
        {
            BitmapColor white = new BitmapColor { lR = 255, lG = 255, lB = 255 };
            white.ConvertRGBtoYUV();
            Assert.Equal(new long[] { 235, 128, 128 }, new[] { white.lY, white.lU, white.lV });
            BitmapColor bright = new BitmapColor { lY = 255, lU = 128, lV = 255 };
            bright.ConvertYUVtoRGB();
            // With Y and V both at 255, red and blue reach 255 through clamping, while green, 175,
            // lies within range.
            Assert.Equal(new long[] { 255, 175, 255 }, new[] { bright.lR, bright.lG, bright.lB });
        }

        [Fact]
        public void PreviewFollowsBrightnessAndSaturation()
        {
            Assert.Single(Preview(200, 60, 30, c => c.sdSaturation.fValue = 0).Distinct());
            Assert.True(Preview(100, 100, 100, c => c.sdBrightness.fValue = 20)[0] >= 120);
        }

        [Fact]
        public void TotalColorCorrectionChangesOnlyTheColourOfItsSlider()
        {
            long[] red = Preview(200, 20, 20, c => c.sdRed.fValue = 0);
            Assert.True(red[0] - red[1] <= 2);
            Assert.Equal(Preview(20, 20, 200, c => { }), Preview(20, 20, 200, c => c.sdRed.fValue = 0));
        }

        [Fact]
        public void SliderReportsMovesRoundedToItsStep()
        {
            List<double> reported = new List<double>();
            GfxSliderControlViewModel contrast = new GfxSliderControlViewModel("Contrast", 0, 10, 1, reported.Add, 0.01);
            // Building the slider reports nothing. Only a change to Value is reported, rounded to
            // the step 0.01, so 1.23456 gives 1.23.
            Assert.Empty(reported);
            contrast.Value = 1.23456;
            Assert.Equal(new[] { 1.23 }, reported);
        }
    }
}
