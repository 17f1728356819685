/*
 * Converts between the library's integer edge rectangle (left, top, right, bottom) and the WPF
 * Rect (position plus size), in both directions.
 */
using System.Windows;
using CRectangle = ServiceLibrary.CDisplayConfig.CRectangle;

namespace GfxUIMetro
{
    public class CFuncRectangle : CRectangle
    {
        public static void CopyToRect(CRectangle intPosition, ref Rect PositionRect)
        {
            PositionRect.X = intPosition.ILeft;
            PositionRect.Y = intPosition.ITop;
            // Width and height are edge differences: left 10 and right 110 give width 100. A right
            // edge left of the left edge gives a negative size, which the Rect setter rejects with
            // an exception.
            PositionRect.Width = intPosition.IRight - intPosition.ILeft;
            PositionRect.Height = intPosition.IBottom - intPosition.ITop;
            return;
        }

        public static void CopyFromRect(ref CRectangle intPosition, Rect PositionRect)
        {
            // Convert.ToInt32 rounds to the nearest integer, with ties going to even, so 2.5
            // becomes 2 and 3.5 becomes 4.
            intPosition.ILeft = System.Convert.ToInt32(PositionRect.Left);
            intPosition.ITop = System.Convert.ToInt32(PositionRect.Top);
            intPosition.IRight = System.Convert.ToInt32(PositionRect.Right);
            intPosition.IBottom = System.Convert.ToInt32(PositionRect.Bottom);
            return;
        }
    }
}
