// Stand-in for Easy Save 3 (ES3Types.ES3Type_GameObject): a GameObject is written with its reference
// id and, by value, its name, tag, layer, active state, every component (each through its own type)
// and its children; reading gives the GameObject known under that id, or a new one (from the
// settings' pool when one was made), and fills it. A load that goes through LoadAsync hands a frame
// back after each settings.objectsPerFrame GameObjects. Not the real library.
using System;
using Cysharp.Threading.Tasks;
using ES3Internal;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ES3Types
{
    public class ES3Type_GameObject : ES3UnityObjectType
    {
        public ES3Type_GameObject() : base(typeof(GameObject)) { }

        public static ES3Type Instance => ES3TypeMgr.BuiltIn<ES3Type_GameObject>();

        /// <summary>An unknown reference gets a new GameObject, filled when its stored value is read.</summary>
        internal override bool CanCreate(ES3Reader reader) => true;

        protected override UnityEngine.Object CreateUnityObject(ES3Reader reader, Type objectType) => reader.NewGameObject();

        protected override void WriteUnityObject(object obj, ES3Writer writer)
        {
            GameObject gameObject = (GameObject)obj;
            writer.WriteProperty("name", gameObject.name, ES3Type_string.Instance);
            writer.WriteProperty("tag", gameObject.tag, ES3Type_string.Instance);
            writer.WriteProperty("layer", gameObject.layer, ES3Type_int.Instance);
            writer.WriteProperty("active", gameObject.activeSelf, ES3Type_bool.Instance);
            JArray components = new JArray();
            foreach (Component component in gameObject.GetComponents<Component>())
            {
                components.Add(writer.SerializeOwned(component));
            }
            writer.WriteMemberToken("components", components);
            if (writer.settings.saveChildren)
            {
                JArray children = new JArray();
                foreach (Transform child in gameObject.transform)
                {
                    children.Add(writer.SerializeOwned(child.gameObject));
                }
                writer.WriteMemberToken("children", children);
            }
        }

        protected override void ReadUnityObject<T>(ES3Reader reader, object obj)
        {
            GameObject gameObject = (GameObject)obj;
            bool active = gameObject.activeSelf;
            foreach (string propertyName in reader.Properties)
            {
                switch (propertyName)
                {
                    case "name":
                        gameObject.name = reader.Read<string>(ES3Type_string.Instance);
                        break;
                    case "tag":
                        gameObject.tag = reader.Read<string>(ES3Type_string.Instance);
                        break;
                    case "layer":
                        gameObject.layer = reader.Read<int>(ES3Type_int.Instance);
                        break;
                    case "active":
                        active = reader.Read<bool>(ES3Type_bool.Instance);
                        break;
                    case "components":
                        foreach (JToken token in (JArray)reader.CurrentToken)
                        {
                            reader.ReadOwned<T>(gameObject, token);
                        }
                        break;
                    case "children":
                        foreach (JToken token in (JArray)reader.CurrentToken)
                        {
                            GameObject child = reader.ReadToken<GameObject>(this, token, typeof(GameObject));
                            child?.transform.SetParent(gameObject.transform, false);
                        }
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Loaded(gameObject, active);
        }

        protected override async UniTask ReadUnityObjectAsync<T>(ES3Reader reader, object obj)
        {
            GameObject gameObject = (GameObject)obj;
            bool active = gameObject.activeSelf;
            foreach (string propertyName in reader.Properties)
            {
                switch (propertyName)
                {
                    case "name":
                        gameObject.name = reader.Read<string>(ES3Type_string.Instance);
                        break;
                    case "tag":
                        gameObject.tag = reader.Read<string>(ES3Type_string.Instance);
                        break;
                    case "layer":
                        gameObject.layer = reader.Read<int>(ES3Type_int.Instance);
                        break;
                    case "active":
                        active = reader.Read<bool>(ES3Type_bool.Instance);
                        break;
                    case "components":
                        foreach (JToken token in (JArray)reader.CurrentToken)
                        {
                            await reader.ReadOwnedAsync<T>(gameObject, token);
                        }
                        break;
                    case "children":
                        foreach (JToken token in (JArray)reader.CurrentToken)
                        {
                            GameObject child = await reader.ReadTokenAsync<GameObject>(this, token, typeof(GameObject));
                            child?.transform.SetParent(gameObject.transform, false);
                        }
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            if (reader.Loaded(gameObject, active))
            {
                await UniTask.Yield();
            }
        }
    }
}
