// Stand-in for Easy Save 3 (ES3Types.ES3Type and its bases): the serializer classes that the
// ES3UserType_* classes of the project derive from. A type writes its members through ES3Writer and
// reads them back through ES3Reader (sync and async); the stand-in keeps them as JSON. Not the real
// library.
using System;
using Cysharp.Threading.Tasks;
using ES3Internal;
using UnityEngine;

namespace ES3Types
{
    /// <summary>Writes and reads values of one type.</summary>
    public abstract class ES3Type
    {
        public Type type;
        public int priority;

        protected ES3Type(Type type)
        {
            this.type = type;
            ES3TypeMgr.Add(type, this);
        }

        public abstract void Write(object obj, ES3Writer writer);

        public abstract object Read<T>(ES3Reader reader);

        public virtual async UniTask<object> ReadAsync<T>(ES3Reader reader)
        {
            return Read<T>(reader);
        }

        /// <summary>Reads the stored members into an existing object.</summary>
        public virtual void ReadInto<T>(ES3Reader reader, object obj)
        {
            throw new NotSupportedException("ReadInto is not supported for type " + type);
        }

        public virtual async UniTask ReadIntoAsync<T>(ES3Reader reader, object obj)
        {
            ReadInto<T>(reader, obj);
        }

        /// <summary>True when the stand-in writes this type as one JSON value (no members).</summary>
        internal virtual bool IsValue => false;
    }

    /// <summary>A plain class or struct written member by member.</summary>
    public abstract class ES3ObjectType : ES3Type
    {
        protected ES3ObjectType(Type type) : base(type)
        {
        }

        protected abstract void WriteObject(object obj, ES3Writer writer);

        protected abstract void ReadObject<T>(ES3Reader reader, object obj);

        protected abstract object ReadObject<T>(ES3Reader reader);

        protected virtual async UniTask ReadObjectAsync<T>(ES3Reader reader, object obj)
        {
            ReadObject<T>(reader, obj);
        }

        protected virtual async UniTask<object> ReadObjectAsync<T>(ES3Reader reader)
        {
            return ReadObject<T>(reader);
        }

        public override void Write(object obj, ES3Writer writer) => WriteObject(obj, writer);

        public override object Read<T>(ES3Reader reader) => ReadObject<T>(reader);

        public override UniTask<object> ReadAsync<T>(ES3Reader reader) => ReadObjectAsync<T>(reader);

        public override void ReadInto<T>(ES3Reader reader, object obj) => ReadObject<T>(reader, obj);

        public override UniTask ReadIntoAsync<T>(ES3Reader reader, object obj) => ReadObjectAsync<T>(reader, obj);
    }

    /// <summary>
    /// An engine object (asset or scene object). It is written with its reference id and, where the
    /// reference mode asks for its value, its members; reading gives the object already known under
    /// that id, or a new one, and fills it from the stored members.
    /// </summary>
    public abstract class ES3UnityObjectType : ES3Type
    {
        protected ES3UnityObjectType(Type type) : base(type)
        {
        }

        protected abstract void WriteUnityObject(object obj, ES3Writer writer);

        protected abstract void ReadUnityObject<T>(ES3Reader reader, object obj);

        protected virtual async UniTask ReadUnityObjectAsync<T>(ES3Reader reader, object obj)
        {
            ReadUnityObject<T>(reader, obj);
        }

        /// <summary>A new object of this type for a reference the loader does not know yet.</summary>
        protected virtual UnityEngine.Object CreateUnityObject(ES3Reader reader, Type objectType)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(objectType))
            {
                return ScriptableObject.CreateInstance(objectType);
            }
            if (!objectType.IsAbstract && objectType.GetConstructor(Type.EmptyTypes) != null)
            {
                return (UnityEngine.Object)Activator.CreateInstance(objectType);
            }
            return null;
        }

        public override void Write(object obj, ES3Writer writer)
        {
            UnityEngine.Object unityObject = (UnityEngine.Object)obj;
            writer.WriteRef(unityObject);
            if (writer.WritesValue)
            {
                WriteUnityObject(obj, writer);
            }
        }

        public override object Read<T>(ES3Reader reader)
        {
            UnityEngine.Object obj = Resolve(reader);
            if (obj != null && reader.HasMembers)
            {
                ReadUnityObject<T>(reader, obj);
            }
            return obj;
        }

        public override async UniTask<object> ReadAsync<T>(ES3Reader reader)
        {
            UnityEngine.Object obj = Resolve(reader);
            if (obj != null && reader.HasMembers)
            {
                await ReadUnityObjectAsync<T>(reader, obj);
            }
            return obj;
        }

        public override void ReadInto<T>(ES3Reader reader, object obj) => ReadUnityObject<T>(reader, obj);

        public override UniTask ReadIntoAsync<T>(ES3Reader reader, object obj) => ReadUnityObjectAsync<T>(reader, obj);

        /// <summary>Whether an unknown reference gets a new object (one that its stored members fill).</summary>
        internal virtual bool CanCreate(ES3Reader reader) => reader.HasMembers;

        internal UnityEngine.Object Resolve(ES3Reader reader)
        {
            UnityEngine.Object obj = reader.ReadRef();
            if (obj == null && CanCreate(reader))
            {
                obj = CreateUnityObject(reader, reader.StoredType ?? type);
                reader.RegisterRef(obj);
            }
            return obj;
        }
    }

    /// <summary>A ScriptableObject written member by member.</summary>
    public abstract class ES3ScriptableObjectType : ES3UnityObjectType
    {
        protected ES3ScriptableObjectType(Type type) : base(type)
        {
        }

        protected abstract void WriteScriptableObject(object obj, ES3Writer writer);

        protected abstract void ReadScriptableObject<T>(ES3Reader reader, object obj);

        protected virtual async UniTask ReadScriptableObjectAsync<T>(ES3Reader reader, object obj)
        {
            ReadScriptableObject<T>(reader, obj);
        }

        protected override void WriteUnityObject(object obj, ES3Writer writer) => WriteScriptableObject(obj, writer);

        protected override void ReadUnityObject<T>(ES3Reader reader, object obj) => ReadScriptableObject<T>(reader, obj);

        protected override UniTask ReadUnityObjectAsync<T>(ES3Reader reader, object obj) => ReadScriptableObjectAsync<T>(reader, obj);
    }

    /// <summary>
    /// A component: written with its reference id and its GameObject's; reading gives the component
    /// known under that id, or adds one to the GameObject being loaded (or known under the stored
    /// GameObject id), and fills it from the stored members.
    /// </summary>
    public abstract class ES3ComponentType : ES3UnityObjectType
    {
        protected ES3ComponentType(Type type) : base(type)
        {
        }

        protected abstract void WriteComponent(object obj, ES3Writer writer);

        protected abstract void ReadComponent<T>(ES3Reader reader, object obj);

        protected virtual async UniTask ReadComponentAsync<T>(ES3Reader reader, object obj)
        {
            ReadComponent<T>(reader, obj);
        }

        protected override void WriteUnityObject(object obj, ES3Writer writer) => WriteComponent(obj, writer);

        protected override void ReadUnityObject<T>(ES3Reader reader, object obj) => ReadComponent<T>(reader, obj);

        protected override UniTask ReadUnityObjectAsync<T>(ES3Reader reader, object obj) => ReadComponentAsync<T>(reader, obj);

        protected override UnityEngine.Object CreateUnityObject(ES3Reader reader, Type objectType)
        {
            GameObject gameObject = reader.OwnerGameObject();
            if (gameObject == null)
            {
                return null;
            }
            if (objectType == typeof(Transform) || objectType == typeof(RectTransform))
            {
                return gameObject.transform;
            }
            return gameObject.AddComponent(objectType);
        }

        /// <summary>A reference to a component not loaded yet is made on its GameObject, to be filled when that loads.</summary>
        internal override bool CanCreate(ES3Reader reader) => reader.HasMembers || reader.HasOwnerRef;
    }
}
