/*
 * Event asset type carrying a LocalMaterialData together with a HashSet of (int, string) pairs,
 * created from the Scriptable Events asset menu.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data.MaterialEditor;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<LocalMaterialData.../Event<LocalMaterialData,HashSet<(int,string>")]
    public class ScripatbleLocalMaterialDataHashSetOfIntStringEvent : 
        ScriptableEvent<LocalMaterialData,HashSet<(int, string)>>
    {

    }
}
