// Stand-in for the 3D text component the marker code takes from Microsoft.MixedReality.Toolkit.Debug:
// GenerateText makes one child object per character of Text (each with a MeshRenderer, no mesh).
using System.Collections.Generic;
using UnityEngine;

namespace Microsoft.MixedReality.Toolkit.Debug
{
    public class Text3D : MonoBehaviour
    {
        public string Text = "";

        public List<GameObject> AllLetters { get; } = new List<GameObject>();

        public void GenerateText()
        {
            foreach (GameObject letter in AllLetters)
            {
                if (letter != null)
                {
                    Destroy(letter);
                }
            }
            AllLetters.Clear();
            foreach (char c in Text ?? "")
            {
                GameObject letter = new GameObject(c.ToString());
                letter.transform.SetParent(transform, false);
                letter.AddComponent<MeshRenderer>();
                AllLetters.Add(letter);
            }
        }
    }
}
