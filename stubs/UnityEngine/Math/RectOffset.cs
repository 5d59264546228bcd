// Stand-in for the Unity engine (UnityEngine): RectOffset, the four edge offsets of a layout's
// padding.
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        private int m_Left;
        private int m_Right;
        private int m_Top;
        private int m_Bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            m_Left = left;
            m_Right = right;
            m_Top = top;
            m_Bottom = bottom;
        }

        public int left
        {
            get => m_Left;
            set => m_Left = value;
        }

        public int right
        {
            get => m_Right;
            set => m_Right = value;
        }

        public int top
        {
            get => m_Top;
            set => m_Top = value;
        }

        public int bottom
        {
            get => m_Bottom;
            set => m_Bottom = value;
        }

        /// <summary>left + right.</summary>
        public int horizontal => m_Left + m_Right;

        /// <summary>top + bottom.</summary>
        public int vertical => m_Top + m_Bottom;

        public override string ToString() => string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", left, right, top, bottom);
    }
}
