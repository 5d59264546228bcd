using Frontline.ScriptableData;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace Teldazo.Data.ImmersiveRoom
{
    /// <summary>
    /// A synchronised object shown in the shared immersive room; SceneObjectData keeps one per
    /// identifier.
    /// </summary>
    public abstract class SceneObject : MonoBehaviour
    {
        private const string isHostInImmersiveRoom = "Is Host In Immersive Room";
        private const string isEditMediaAllowed = "Is Edit Media Allowed";

        /// <summary>
        /// The host may always edit the room's objects; other participants only while the room
        /// allows editing media.
        /// </summary>
        protected bool CanEdit => IsSet(isHostInImmersiveRoom) || IsSet(isEditMediaAllowed);

        protected virtual void OnDestroy()
        {
        }

        private static bool IsSet(string variableName)
        {
            return GlobalScriptableData.GetScriptableVariable<bool>(variableName)
                .Select(variable => variable.Value)
                .Reduce(() => false);
        }
    }

    /// <summary>
    /// Shows one record of type T: each record received is applied through Init.
    /// </summary>
    public abstract class SceneObject<T> : SceneObject
        where T : SceneObjectData<T>
    {
        protected T data;

        /// <summary>
        /// Takes the record and its transform, then lets the object show the rest in OnInit.
        /// </summary>
        public void Init(T data)
        {
            this.data = data;

            transform.localPosition = data.LocalPosition;
            transform.localEulerAngles = data.LocalEulerAngles;
            transform.localScale = data.Scale;

            OnInit(data);
        }

        protected abstract void OnInit(T data);
    }
}
