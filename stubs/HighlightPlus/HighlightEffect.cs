// Stand-in for Highlight Plus (HighlightPlus): the highlight effect component and its profile. Nothing
// is drawn: the effect holds its settings (outline, inner glow, overlay) and whether it is on.
using UnityEngine;

namespace HighlightPlus
{
    public enum Visibility
    {
        Normal,
        AlwaysOnTop,
        OnlyWhenOccluded,
    }

    public enum QualityLevel
    {
        Fastest,
        High,
        Highest,
    }

    public enum NormalsOption
    {
        Smooth,
        PreserveOriginal,
        Reorient,
    }

    /// <summary>Settings kept as an asset, loaded into an effect with ProfileLoad.</summary>
    public class HighlightProfile : ScriptableObject
    {
        public float overlay;
        public Color overlayColor = Color.yellow;
        public float outline = 1f;
        public Color outlineColor = Color.black;
        public float outlineWidth = 0.45f;
        public QualityLevel outlineQuality = QualityLevel.High;
        public Visibility outlineVisibility;
        public float innerGlowWidth;
        public Color innerGlowColor = Color.white;
        public Visibility innerGlowVisibility;
    }

    public class HighlightEffect : MonoBehaviour
    {
        /// <summary>Whether the object shows highlighted.</summary>
        public bool highlighted;
        public bool ignoreObjectVisibility;
        public NormalsOption normalsOption;

        public float overlay;
        public Color overlayColor = Color.yellow;

        public float outline = 1f;
        public Color outlineColor = Color.black;
        public float outlineWidth = 0.45f;
        public QualityLevel outlineQuality = QualityLevel.High;
        public int outlineDownsampling = 2;
        public Visibility outlineVisibility;
        public bool outlineIndependent;

        public float innerGlowWidth;
        public Color innerGlowColor = Color.white;
        public Visibility innerGlowVisibility;

        /// <summary>Takes the profile's settings.</summary>
        public void ProfileLoad(HighlightProfile profile)
        {
            overlay = profile.overlay;
            overlayColor = profile.overlayColor;
            outline = profile.outline;
            outlineColor = profile.outlineColor;
            outlineWidth = profile.outlineWidth;
            outlineQuality = profile.outlineQuality;
            outlineVisibility = profile.outlineVisibility;
            innerGlowWidth = profile.innerGlowWidth;
            innerGlowColor = profile.innerGlowColor;
            innerGlowVisibility = profile.innerGlowVisibility;
        }

        /// <summary>Takes up changed settings (nothing to rebuild here).</summary>
        public void Refresh()
        {
        }
    }
}
