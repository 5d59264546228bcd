/*
 * ScriptableObject asset, created from the editor menu, assigning a page to a PageGroup.
 */
using UnityEngine;

namespace SELVEVIK.Data
{
    [CreateAssetMenu(menuName = "Scriptable Data/Pages/Page")]
    public class Page : ScriptableObject
    {
        public PageGroup Group;
    }
}
