/*
 * Two plain data holders with matching region fields (left side, center, right side, total
 * length), one using unsigned 64-bit integers and one using single-precision floats. Neither holds
 * logic beyond a constructor that sets every field to zero.
 */
using System.Runtime.CompilerServices;

namespace GfxUIMetro.Media
{
    /// <summary>
    /// Every field is an unsigned 64-bit integer, so no value can be negative.
    /// </summary>
    public class FrameRegionsOutput
    {
        public ulong m_LeftSideBegin;
        public ulong m_LeftSideLength;
        public ulong m_CenterBegin;
        public ulong m_CenterEnd;
        public ulong m_CenterLength;
        public ulong m_RightSideEnd;
        public ulong m_RightSideLength;
        public ulong m_Length;
        public ulong m_c0;
        public ulong m_c1;

        /// <summary>
        /// C# already zeroes fields by default, so these assignments change nothing.
        /// </summary>
        public FrameRegionsOutput()
        {
            m_LeftSideBegin = 0;
            m_LeftSideLength = 0;
            m_CenterBegin = 0;
            m_CenterEnd = 0;
            m_CenterLength = 0;
            m_RightSideEnd = 0;
            m_RightSideLength = 0;
            m_Length = 0;
            m_c0 = 0;
            m_c1 = 0;
        }
    }
    /// <summary>
    /// Every field is a float, so values can be fractional.
    /// </summary>
    public class FrameRegionsInput
    {
        public float m_LeftSideBegin;
        public float m_LeftSideLength;
        public float m_CenterBegin;
        public float m_CenterEnd;
        public float m_CenterLength;
        public float m_RightSideEnd;
        public float m_RightSideLength;
        public float m_Length;
        public float m_d0;

        public FrameRegionsInput()
        {
            m_LeftSideBegin = 0;
            m_LeftSideLength = 0;
            m_CenterBegin = 0;
            m_CenterEnd = 0;
            m_CenterLength = 0;
            m_RightSideEnd = 0;
            m_RightSideLength = 0;
            m_Length = 0;
            m_d0 = 0;
        }
    }
}
