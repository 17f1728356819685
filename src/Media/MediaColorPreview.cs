using System;
using System.Drawing;
using ServiceLibrary;

namespace GfxUIMetro.Media
{
    /// <summary>
    /// The live preview: the sample bitmap as the video looks with the colour values, worked out
    /// on each pixel's studio-range YUV (BitmapColor).
    /// </summary>
    public class MediaColorPreview
    {
        public int video_width;
        public int video_height;
        public SrvMediaData.videoColor m_videoColor;
        public Bitmap Inbitmap;
        public Bitmap Outbitmap;

        /// <summary>
        /// Outbitmap becomes Inbitmap with each pixel inside video_width by video_height changed by
        /// ModifyPixel; while total colour correction is on, the pixels are kept in
        /// MediaColor.m_STE_dec.
        /// </summary>
        public void ModifyBitmap()
        {
            Outbitmap = new Bitmap(Inbitmap);
            BitmapColor pixel = new BitmapColor();
            for (int y = 0; y < Math.Min(video_height, Inbitmap.Height); y++)
            {
                for (int x = 0; x < Math.Min(video_width, Inbitmap.Width); x++)
                {
                    if (null != MediaColor.m_STE_dec)
                    {
                        pixel = MediaColor.m_STE_dec[x, y];
                    }
                    Color color = Inbitmap.GetPixel(x, y);
                    pixel.lA = color.A;
                    pixel.lR = color.R;
                    pixel.lG = color.G;
                    pixel.lB = color.B;
                    ModifyPixel(pixel);
                    Outbitmap.SetPixel(x, y, Color.FromArgb((int)pixel.lA, (int)pixel.lR, (int)pixel.lG, (int)pixel.lB));
                }
            }
        }

        /// <summary>
        /// Changes the RGB of one pixel. Total colour correction scales the chroma by the slider of
        /// the pixel's nearest colour over its default; the driver settings (procamp) then give
        /// Y' = Y * contrast + brightness and turn the chroma by the hue and scale it by contrast
        /// times saturation.
        /// </summary>
        public void ModifyPixel(BitmapColor pixel)
        {
            SrvMediaData.videoColor c = m_videoColor;
            double chroma = 1, hue = 0;
            long max = Math.Max(pixel.lR, Math.Max(pixel.lG, pixel.lB));
            long min = Math.Min(pixel.lR, Math.Min(pixel.lG, pixel.lB));
            if (c.cbTotalColorCorrection.bEnabled && max > min)
            {
                // The pixel's hue in sixths of the circle: 0 red, 1 yellow, 2 green, 3 cyan, 4 blue, 5 magenta.
                double sixth = max == pixel.lR ? (double)(pixel.lG - pixel.lB) / (max - min)
                    : max == pixel.lG ? 2 + (double)(pixel.lB - pixel.lR) / (max - min) : 4 + (double)(pixel.lR - pixel.lG) / (max - min);
                SrvMediaData.SliderData slider = new[] { c.sdRed, c.sdYellow, c.sdGreen, c.sdCyan, c.sdBlue, c.sdMagenta }[((int)Math.Round(sixth) + 6) % 6];
                chroma = slider.fValue / slider.fDefault;
            }
            pixel.ConvertRGBtoYUV();
            double luma = pixel.lY - 16, u = pixel.lU - 128, v = pixel.lV - 128;
            if (c.cbVideoColor.bEnabled)
            {
                luma = luma * c.sdContrast.fValue + c.sdBrightness.fValue;
                chroma *= c.sdContrast.fValue * c.sdSaturation.fValue;
                hue = c.sdHue.fValue * Math.PI / 180;
            }
            pixel.lY = (long)Math.Round(luma) + 16;
            pixel.lU = (long)Math.Round((u * Math.Cos(hue) + v * Math.Sin(hue)) * chroma) + 128;
            pixel.lV = (long)Math.Round((v * Math.Cos(hue) - u * Math.Sin(hue)) * chroma) + 128;
            pixel.ConvertYUVtoRGB();
        }
    }
}
