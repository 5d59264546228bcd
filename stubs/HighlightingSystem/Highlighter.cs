// Stand-in for Highlighting System (HighlightingSystem): the highlighter component. Nothing is drawn:
// it holds its mode (constant colour, hover, tween through a gradient), its settings and its
// renderer filter.
using System.Collections.Generic;
using UnityEngine;

namespace HighlightingSystem
{
    /// <summary>Says whether a renderer is highlighted, and adds the submesh indices to highlight (-1: all).</summary>
    public delegate bool RendererFilter(Renderer renderer, List<int> submeshIndices);

    public class Highlighter : MonoBehaviour
    {
        public bool overlay;
        public bool forceRender;

        /// <summary>Highlighted in constantColor while on.</summary>
        public bool constant;
        public Color constantColor = Color.yellow;

        /// <summary>While on, the colour goes through tweenGradient over tweenDuration seconds, again and again.</summary>
        public bool tween;
        public float tweenDuration = 1f;
        public Gradient tweenGradient;

        public RendererFilter rendererFilter;

        /// <summary>Set by Hover for the frame it is called in.</summary>
        public bool hovered;
        public Color hoverColor;
        private int m_HoverFrame = -1;

        public void ConstantOnImmediate(Color color)
        {
            constantColor = color;
            constant = true;
        }

        public void ConstantOffImmediate() => constant = false;

        /// <summary>Highlights for this frame (call it each frame the pointer is over the object).</summary>
        public void Hover(Color color)
        {
            hoverColor = color;
            hovered = true;
            m_HoverFrame = Time.frameCount;
        }

        private void LateUpdate()
        {
            if (hovered && Time.frameCount != m_HoverFrame)
            {
                hovered = false;
            }
        }
    }
}
