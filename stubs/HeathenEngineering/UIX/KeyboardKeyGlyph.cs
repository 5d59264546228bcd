// Stand-in for Heathen's UIX keyboard (HeathenEngineering.UIX.KeyboardKeyGlyph): what a key shows and
// types, unshifted and shifted. It only holds its values.
using System;
using UnityEngine.UI;

namespace HeathenEngineering.UIX
{
    [Serializable]
    public class KeyboardKeyGlyph
    {
        /// <summary>The text the key types without shift, and with it.</summary>
        public string normalString;
        public string shiftedString;

        /// <summary>The key's face without shift, and with it; one of the two is shown.</summary>
        public Graphic normal;
        public Graphic shifted;
    }
}
