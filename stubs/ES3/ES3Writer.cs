// Stand-in for Easy Save 3 (ES3Writer): what an ES3Type writes its members through. Each value
// becomes a JSON value: a number, string or array, or an object of the type's members (with
// "__type" when the value's class is not the one declared, "_ES3Ref"/"goID" for an engine object).
// Engine objects: a GameObject or component that is a member is written as its reference; one saved
// itself, or a component or child of a GameObject saved by value, with its members; any other engine
// object (asset) with its members unless the settings' reference mode (top level) or member
// reference mode (members) is ByRef. Not the real library.
using System;
using System.Collections.Generic;
using System.Reflection;
using ES3Internal;
using ES3Types;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ES3Writer : IDisposable
{
    private const int MaxDepth = 64;

    public ES3Settings settings;

    private readonly Stack<Frame> frames = new Stack<Frame>();

    private sealed class Frame
    {
        public JObject Members = new JObject();
        public JToken Value;
        public bool WritesValue = true;
    }

    private enum Place
    {
        TopLevel,
        Member,
        Owned,
    }

    internal ES3Writer(ES3Settings settings)
    {
        this.settings = settings ?? new ES3Settings();
    }

    /// <summary>Whether the engine object being written is written with its members (else its reference alone).</summary>
    internal bool WritesValue => frames.Peek().WritesValue;

    #region What the ES3Types call

    public void WriteProperty(string name, object value, ES3Type type)
    {
        WriteMemberToken(name, SerializeMember(value, type));
    }

    public void WriteProperty<T>(string name, T value)
    {
        WriteMemberToken(name, SerializeMember(value, ES3TypeMgr.ForDeclared(typeof(T), null)));
    }

    public void WritePropertyByRef(string name, UnityEngine.Object value)
    {
        WriteMemberToken(name, RefToken(value));
    }

    /// <summary>Writes a private field of the object by its name.</summary>
    public void WritePrivateField(string name, object objectContainingField)
    {
        FieldInfo field = FindField(objectContainingField.GetType(), name);
        WriteProperty(name, field.GetValue(objectContainingField), ES3TypeMgr.ForDeclared(field.FieldType, null));
    }

    public void WritePrivateFieldByRef(string name, object objectContainingField)
    {
        FieldInfo field = FindField(objectContainingField.GetType(), name);
        WritePropertyByRef(name, (UnityEngine.Object)field.GetValue(objectContainingField));
    }

    public void Dispose()
    {
    }

    #endregion

    #region Tokens

    internal void WriteMemberToken(string name, JToken token)
    {
        frames.Peek().Members[name] = token;
    }

    /// <summary>A type that is one JSON value (number, string, array) gives it here.</summary>
    internal void WriteToken(JToken token)
    {
        frames.Peek().Value = token;
    }

    /// <summary>The engine object's reference id (and its GameObject's, for a component).</summary>
    internal void WriteRef(UnityEngine.Object obj)
    {
        JObject members = frames.Peek().Members;
        members["_ES3Ref"] = ES3ReferenceMgrBase.IdOf(obj);
        if (obj is Component component)
        {
            members["goID"] = ES3ReferenceMgrBase.IdOf(component.gameObject);
        }
    }

    internal JToken SerializeTopLevel(object value, ES3Type type) => Serialize(value, type, Place.TopLevel, false);

    internal JToken SerializeMember(object value, ES3Type type) => Serialize(value, type, Place.Member, false);

    /// <summary>A component or child of a GameObject saved by value: with its members and its class.</summary>
    internal JToken SerializeOwned(UnityEngine.Object value) => Serialize(value, null, Place.Owned, true);

    private static JToken RefToken(UnityEngine.Object value)
    {
        if (value == null)
        {
            return JValue.CreateNull();
        }
        JObject token = new JObject { ["_ES3Ref"] = ES3ReferenceMgrBase.IdOf(value) };
        if (value is Component component)
        {
            token["goID"] = ES3ReferenceMgrBase.IdOf(component.gameObject);
        }
        return token;
    }

    private JToken Serialize(object value, ES3Type type, Place place, bool namesClass)
    {
        if (value == null || value is UnityEngine.Object engineObject && engineObject == null || frames.Count >= MaxDepth)
        {
            return JValue.CreateNull();
        }
        Type valueType = value.GetType();
        if (type == null || !type.IsValue && type.type != valueType && type.type.IsAssignableFrom(valueType))
        {
            // A value of another class than the one declared is written by its own class's type, and names it.
            ES3Type own = ES3TypeMgr.GetOrCreateES3Type(valueType, false);
            if (own != null && own != type)
            {
                namesClass |= !own.IsValue;
                type = own;
            }
        }
        if (type == null)
        {
            return JValue.CreateNull();
        }

        Frame frame = new Frame { WritesValue = WritesValueOf(value, place) };
        frames.Push(frame);
        try
        {
            type.Write(value, this);
        }
        finally
        {
            frames.Pop();
        }
        if (frame.Value != null)
        {
            return frame.Value;
        }
        if (namesClass)
        {
            frame.Members.AddFirst(new JProperty("__type", ES3Reader.NameOf(valueType)));
        }
        return frame.Members;
    }

    private bool WritesValueOf(object value, Place place)
    {
        if (!(value is UnityEngine.Object))
        {
            return true;
        }
        switch (place)
        {
            case Place.Owned:
                return true;
            case Place.TopLevel:
                return settings.referenceMode != ES3.ReferenceMode.ByRef;
            default:
                return !(value is GameObject || value is Component) && settings.memberReferenceMode != ES3.ReferenceMode.ByRef;
        }
    }

    private static FieldInfo FindField(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field;
            }
        }
        throw new MissingFieldException(type.FullName, name);
    }

    #endregion
}
