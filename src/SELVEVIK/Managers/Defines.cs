/*
 * Holds shared node, node text and item selection colours set in the inspector, reached through
 * the static Self.
 */
using UnityEngine;

namespace SELVEVIK.Managers
{
    public class Defines : MonoBehaviour
    {
        public static Defines Self;
        public Color NodeHighlightColor;
        public Color NodeNormalColor;
        
        public Color NodeTextHighlightColor;
        public Color NodeTextNormalColor;
        

        public Color ItemSelectColor;
        public Color ItemDeSelectColor;
        
        private void Start()
        {
            // Self stays null until this Start runs.
            Self = this;
        }

        private void Update()
        {
        }
    }
}
