/*
 * Holds one pixel as long-valued Y, U, V and R, G, B, A components and converts between RGB and
 * YUV with BT.601 integer fixed-point formulas scaled by 256. Callers set one side, call the
 * matching conversion and read the other. ConvertYUVtoRGB ends by clamping RGB into 0..255, while
 * ConvertRGBtoYUV applies no clamp.
 */
using System.Runtime.Remoting;
using System.Windows;
using MetroIntelGenericUIFramework.UserControls;
using MetroIntelGenericUIFramework.Common;

namespace GfxUIMetro.Media
{
    public class BitmapColor
    {
        public long lY { get; set; }
        public long lU { get; set; }
        public long lV { get; set; }
        public long lR { get; set; }
        public long lG { get; set; }
        public long lB { get; set; }
        public long lA { get; set; }

        public void Init()
        {
            this.lY = 0;
            this.lU = 0;
            this.lV = 0;
            this.lR = 0;
            this.lG = 0;
            this.lB = 0;
            this.lA = 0;
        }


        /// <summary>
        /// Only R, G and B are limited to 0..255; Y, U, V and A keep whatever values they hold.
        /// </summary>
        public void ClampRGB()
        {
            if (this.lR > 255)
            {
                this.lR = 255;
            }
            if (this.lG > 255)
            {
                this.lG = 255;
            }
            if (this.lB > 255)
            {
                this.lB = 255;
            }

            if (this.lR < 0)
            {
                this.lR = 0;
            }
            if (this.lG < 0)
            {
                this.lG = 0;
            }

            if (this.lB < 0)
            {
                this.lB = 0;
            }
        }


        public void ConvertRGBtoYUV()
        {

            // Example: white (255,255,255) gives Y = ((220*255)>>8)+16 = 235, and U and V = 128
            // because their coefficients each sum to 0.
            this.lY = ((66 * this.lR + 129 * this.lG + 25 * this.lB) >> 8) + 16;
            this.lU = ((-38 * this.lR + -74 * this.lG + 112 * this.lB) >> 8) + 128;
            this.lV = ((112 * this.lR + -94 * this.lG + -18 * this.lB) >> 8) + 128;

        }

        public void ConvertYUVtoRGB()
        {
            // C and E factor out the luma and V offsets for red, and the G and B lines repeat the
            // same terms inline; adding 128 before >>8 rounds to nearest. Example: Y=235, U=V=128
            // gives C=65262 and R=(65262+128)>>8=255.
            long C = 298 * (this.lY - 16);
            long E = this.lV - 128;

            this.lR = (C + 409 * E + 128) >> 8;
            this.lG = (298 * (this.lY - 16) + -100 * (this.lU - 128) + -208 * (this.lV - 128) + 128) >> 8;
            this.lB = (298 * (this.lY - 16) + 516 * (this.lU - 128) + 128) >> 8;

            this.ClampRGB();

        }


    }//Class
}//Namespace
