// Stand-in for Easy Save 3 (ES3Reader): what an ES3Type reads its members through, over the JSON
// that ES3Writer made. Properties walks the members of the value being read (each Read then reads
// that member's value); ReadProperty reads the next member in the order written. Engine objects
// resolve through the reference ids; a GameObject or component the load does not know yet is made
// (GameObjects from the settings' pool when one was made). Not the real library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cysharp.Threading.Tasks;
using ES3Internal;
using ES3Types;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES3Reader : IDisposable
{
    public ES3Settings settings;

    private readonly JObject file;
    private readonly Stack<Frame> frames = new Stack<Frame>();
    private JToken current;
    private GameObject owner;

    private sealed class Frame
    {
        public JToken Token;
        public int Next;
    }

    internal ES3Reader(ES3Settings settings, JObject file)
    {
        this.settings = settings ?? new ES3Settings();
        this.file = file ?? new JObject();
    }

    /// <summary>A reader over the file at the path (under the persistent data path unless absolute); null when there is no such file.</summary>
    public static ES3Reader Create(string filePath) => Create(new ES3Settings(filePath));

    public static ES3Reader Create(string filePath, ES3Settings settings) => Create(new ES3Settings(filePath, settings));

    public static ES3Reader Create(ES3Settings settings)
    {
        JObject file = ES3.ReadFile(settings);
        return file == null ? null : new ES3Reader(settings, file);
    }

    #region What the ES3Types and callers call

    /// <summary>The value saved under the key, or defaultValue when the file holds no such key.</summary>
    public T Read<T>(string key, T defaultValue)
    {
        return file[key] is JObject entry ? ReadEntry<T>(entry) : defaultValue;
    }

    /// <summary>The member names of the value being read; each step points the reader at that member's value.</summary>
    public IEnumerable<string> Properties
    {
        get
        {
            Frame frame = frames.Peek();
            if (!(frame.Token is JObject members))
            {
                yield break;
            }
            foreach (JProperty property in members.Properties().ToList())
            {
                if (IsMeta(property.Name))
                {
                    continue;
                }
                current = property.Value;
                yield return property.Name;
            }
            current = frame.Token;
        }
    }

    public T Read<T>() => Read<T>(ES3TypeMgr.ForDeclared(typeof(T), null));

    public T Read<T>(ES3Type type) => ReadToken<T>(type, current, typeof(T));

    public UniTask<T> ReadAsync<T>() => ReadAsync<T>(ES3TypeMgr.ForDeclared(typeof(T), null));

    public UniTask<T> ReadAsync<T>(ES3Type type) => ReadTokenAsync<T>(type, current, typeof(T));

    /// <summary>Reads the next member of the value being read, in the order they were written.</summary>
    public T ReadProperty<T>(ES3Type type)
    {
        NextProperty();
        return Read<T>(type);
    }

    public UniTask<T> ReadPropertyAsync<T>(ES3Type type)
    {
        NextProperty();
        return ReadAsync<T>(type);
    }

    /// <summary>Passes over the member the reader points at (nothing to do: each member is a JSON value of its own).</summary>
    public void Skip()
    {
    }

    /// <summary>Sets a private field of the object by its name; gives back the object (a struct's box).</summary>
    public object SetPrivateField(string name, object value, object objectContainingField)
    {
        for (Type t = objectContainingField.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(objectContainingField, value);
                return objectContainingField;
            }
        }
        throw new MissingFieldException(objectContainingField.GetType().FullName, name);
    }

    public void Dispose()
    {
    }

    #endregion

    #region Tokens

    internal static string NameOf(Type type) => type.FullName + "," + type.Assembly.GetName().Name;

    private static bool IsMeta(string name) => name == "__type" || name == "_ES3Ref" || name == "goID";

    /// <summary>The value the innermost type reads.</summary>
    internal JToken CurrentToken => frames.Count > 0 && ReferenceEquals(current, null) ? frames.Peek().Token : current;

    /// <summary>Whether the value being read holds members of its own (not a reference alone).</summary>
    internal bool HasMembers => frames.Peek().Token is JObject members && members.Properties().Any(p => !IsMeta(p.Name));

    internal bool HasOwnerRef => frames.Peek().Token is JObject members && members["goID"] != null;

    internal bool HasMember(string name) => frames.Peek().Token is JObject members && members[name] != null;

    /// <summary>A member of the value being read, by name.</summary>
    internal T Member<T>(string name)
    {
        JToken token = (frames.Peek().Token as JObject)?[name];
        return token == null || token.Type == JTokenType.Null ? default : token.ToObject<T>();
    }

    /// <summary>The class the stored value names, else null.</summary>
    internal Type StoredType => frames.Peek().Token is JObject members ? TypeOf((string)members["__type"]) : null;

    internal static Type TypeOf(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        Type type = Type.GetType(name);
        if (type != null)
        {
            return type;
        }
        string fullName = name.Split(',')[0];
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            type = assembly.GetType(fullName);
            if (type != null)
            {
                return type;
            }
        }
        return null;
    }

    private void NextProperty()
    {
        Frame frame = frames.Peek();
        List<JProperty> members = frame.Token is JObject obj ? obj.Properties().Where(p => !IsMeta(p.Name)).ToList() : new List<JProperty>();
        current = frame.Next < members.Count ? members[frame.Next++].Value : null;
    }

    /// <summary>Reads a value with the type given, else the class it names, else the one declared.</summary>
    internal T ReadToken<T>(ES3Type type, JToken token, Type declared)
    {
        if (token == null || token.Type == JTokenType.Null)
        {
            return default;
        }
        type = TypeFor(type, token, declared);
        if (type == null)
        {
            return Cast<T>(token.ToObject(declared == typeof(object) || declared == null ? typeof(object) : declared));
        }
        JToken saved = current;
        frames.Push(new Frame { Token = token });
        current = null;
        try
        {
            return Cast<T>(type.Read<T>(this));
        }
        finally
        {
            frames.Pop();
            current = saved;
        }
    }

    internal async UniTask<T> ReadTokenAsync<T>(ES3Type type, JToken token, Type declared)
    {
        if (token == null || token.Type == JTokenType.Null)
        {
            return default;
        }
        type = TypeFor(type, token, declared);
        if (type == null)
        {
            return Cast<T>(token.ToObject(declared == typeof(object) || declared == null ? typeof(object) : declared));
        }
        JToken saved = current;
        frames.Push(new Frame { Token = token });
        current = null;
        try
        {
            return Cast<T>(await type.ReadAsync<T>(this));
        }
        finally
        {
            frames.Pop();
            current = saved;
        }
    }

    private static ES3Type TypeFor(ES3Type type, JToken token, Type declared)
    {
        Type stored = token is JObject members ? TypeOf((string)members["__type"]) : null;
        if (stored != null && (type == null || stored != type.type && (type.type == null || type.type.IsAssignableFrom(stored))))
        {
            return ES3TypeMgr.GetOrCreateES3Type(stored, false) ?? type;
        }
        return type ?? ES3TypeMgr.ForDeclared(declared, null);
    }

    private static T Cast<T>(object value)
    {
        if (value == null)
        {
            return default;
        }
        if (value is T typed)
        {
            return typed;
        }
        return (T)Convert.ChangeType(value, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
    }

    #endregion

    #region Entries

    internal T ReadEntry<T>(JObject entry)
    {
        Type stored = TypeOf((string)entry["__type"]);
        Type asked = stored != null && typeof(T).IsAssignableFrom(stored) ? stored : typeof(T);
        return ReadToken<T>(ES3TypeMgr.GetOrCreateES3Type(asked), entry["value"], asked);
    }

    internal UniTask<T> ReadEntryAsync<T>(JObject entry)
    {
        Type stored = TypeOf((string)entry["__type"]);
        Type asked = stored != null && typeof(T).IsAssignableFrom(stored) ? stored : typeof(T);
        return ReadTokenAsync<T>(ES3TypeMgr.GetOrCreateES3Type(asked), entry["value"], asked);
    }

    #endregion

    #region Engine objects

    /// <summary>The engine object known under the stored reference id, else null.</summary>
    internal UnityEngine.Object ReadRef()
    {
        JToken id = (frames.Peek().Token as JObject)?["_ES3Ref"];
        return id == null ? null : ES3ReferenceMgrBase.Find((long)id);
    }

    /// <summary>Registers a new object under the stored reference id.</summary>
    internal void RegisterRef(UnityEngine.Object obj)
    {
        JToken id = (frames.Peek().Token as JObject)?["_ES3Ref"];
        if (obj != null && id != null)
        {
            ES3ReferenceMgrBase.Register(obj, (long)id);
        }
    }

    /// <summary>The GameObject a component being read belongs to: the one its goID names (made if unknown), else the one being loaded.</summary>
    internal GameObject OwnerGameObject()
    {
        JToken goId = (frames.Peek().Token as JObject)?["goID"];
        if (goId == null)
        {
            return owner;
        }
        GameObject gameObject = ES3ReferenceMgrBase.Find((long)goId) as GameObject;
        if (gameObject == null)
        {
            gameObject = NewGameObject();
            ES3ReferenceMgrBase.Register(gameObject, (long)goId);
        }
        return gameObject;
    }

    /// <summary>A GameObject for the load: the next of the settings' pool, else a new one.</summary>
    internal GameObject NewGameObject()
    {
        if (settings.pool != null && settings.poolIndex < settings.pool.Count)
        {
            return settings.pool[settings.poolIndex++];
        }
        return new GameObject();
    }

    /// <summary>Reads a component of a GameObject being loaded by value.</summary>
    internal object ReadOwned<T>(GameObject gameObject, JToken token)
    {
        GameObject saved = owner;
        owner = gameObject;
        try
        {
            return ReadToken<object>(null, token, typeof(Component));
        }
        finally
        {
            owner = saved;
        }
    }

    internal async UniTask<object> ReadOwnedAsync<T>(GameObject gameObject, JToken token)
    {
        GameObject saved = owner;
        owner = gameObject;
        try
        {
            return await ReadTokenAsync<object>(null, token, typeof(Component));
        }
        finally
        {
            owner = saved;
        }
    }

    /// <summary>
    /// A GameObject is loaded: its active state is set now, or kept for SetGameObjectsActiveState
    /// when it comes from a pool. True when a LoadAsync should hand a frame back.
    /// </summary>
    internal bool Loaded(GameObject gameObject, bool active)
    {
        if (settings.pooled != null && settings.pooled.Contains(gameObject))
        {
            settings.activeStates[gameObject] = active;
        }
        else if (gameObject.activeSelf != active)
        {
            gameObject.SetActive(active);
        }
        settings.loadedGameObjects++;
        return settings.objectsPerFrame > 0 && settings.loadedGameObjects % settings.objectsPerFrame == 0;
    }

    #endregion
}
