// Stand-in for Easy Save 3 (ES3Types.ES3CollectionType, ES3ArrayType, ES3ListType,
// ES3DictionaryType): arrays, lists (and other ICollection<T>) and dictionaries, element by element
// through the element's type. Not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using ES3Internal;
using Newtonsoft.Json.Linq;

namespace ES3Types
{
    public abstract class ES3CollectionType : ES3Type
    {
        private ES3Type elementType;
        private readonly Type elementClrType;

        protected ES3CollectionType(Type type, Type elementClrType, ES3Type elementType) : base(type)
        {
            this.elementClrType = elementClrType;
            this.elementType = elementType;
        }

        /// <summary>The elements' type; one given as null (not made yet) is looked up on first use.</summary>
        public ES3Type ElementType => elementType ?? (elementType = ES3TypeMgr.GetOrCreateES3Type(elementClrType, false));

        internal override bool IsValue => true;

        public override void Write(object obj, ES3Writer writer)
        {
            JArray array = new JArray();
            foreach (object item in (IEnumerable)obj)
            {
                array.Add(writer.SerializeMember(item, ES3TypeMgr.ForDeclared(elementClrType, ElementType)));
            }
            writer.WriteToken(array);
        }

        public override object Read<T>(ES3Reader reader)
        {
            if (!(reader.CurrentToken is JArray array))
            {
                return null;
            }
            List<object> items = new List<object>(array.Count);
            foreach (JToken token in array)
            {
                items.Add(reader.ReadToken<object>(ES3TypeMgr.ForDeclared(elementClrType, ElementType), token, elementClrType));
            }
            return Create(items);
        }

        public override async UniTask<object> ReadAsync<T>(ES3Reader reader)
        {
            if (!(reader.CurrentToken is JArray array))
            {
                return null;
            }
            List<object> items = new List<object>(array.Count);
            foreach (JToken token in array)
            {
                items.Add(await reader.ReadTokenAsync<object>(ES3TypeMgr.ForDeclared(elementClrType, ElementType), token, elementClrType));
            }
            return Create(items);
        }

        /// <summary>The collection holding the items read.</summary>
        protected abstract object Create(List<object> items);
    }

    public class ES3ArrayType : ES3CollectionType
    {
        public ES3ArrayType(Type type) : this(type, null)
        {
        }

        public ES3ArrayType(Type type, ES3Type elementType) : base(type, type.GetElementType(), elementType)
        {
        }

        protected override object Create(List<object> items)
        {
            Array array = Array.CreateInstance(type.GetElementType(), items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                array.SetValue(items[i], i);
            }
            return array;
        }
    }

    /// <summary>List&lt;T&gt; and other collections with an Add(T).</summary>
    public class ES3ListType : ES3CollectionType
    {
        public ES3ListType(Type type) : this(type, null)
        {
        }

        public ES3ListType(Type type, ES3Type elementType) : base(type, ES3TypeMgr.ElementTypeOf(type), elementType)
        {
        }

        protected override object Create(List<object> items)
        {
            object collection = Activator.CreateInstance(type);
            if (collection is IList list)
            {
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return collection;
            }
            var add = type.GetMethod("Add", new[] { ES3TypeMgr.ElementTypeOf(type) });
            foreach (object item in items)
            {
                add.Invoke(collection, new[] { item });
            }
            return collection;
        }
    }

    /// <summary>Dictionary&lt;K, V&gt;: an array of key/value pairs.</summary>
    public class ES3DictionaryType : ES3Type
    {
        private readonly Type keyType;
        private readonly Type valueType;

        public ES3DictionaryType(Type type) : base(type)
        {
            Type[] arguments = ES3TypeMgr.DictionaryArguments(type);
            keyType = arguments[0];
            valueType = arguments[1];
        }

        internal override bool IsValue => true;

        public override void Write(object obj, ES3Writer writer)
        {
            JArray array = new JArray();
            foreach (DictionaryEntry entry in (IDictionary)obj)
            {
                array.Add(new JObject
                {
                    ["key"] = writer.SerializeMember(entry.Key, ES3TypeMgr.ForDeclared(keyType, null)),
                    ["value"] = writer.SerializeMember(entry.Value, ES3TypeMgr.ForDeclared(valueType, null)),
                });
            }
            writer.WriteToken(array);
        }

        public override object Read<T>(ES3Reader reader)
        {
            if (!(reader.CurrentToken is JArray array))
            {
                return null;
            }
            IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
            foreach (JToken pair in array)
            {
                object key = reader.ReadToken<object>(ES3TypeMgr.ForDeclared(keyType, null), pair["key"], keyType);
                dictionary[key] = reader.ReadToken<object>(ES3TypeMgr.ForDeclared(valueType, null), pair["value"], valueType);
            }
            return dictionary;
        }

        public override async UniTask<object> ReadAsync<T>(ES3Reader reader)
        {
            if (!(reader.CurrentToken is JArray array))
            {
                return null;
            }
            IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
            foreach (JToken pair in array)
            {
                object key = await reader.ReadTokenAsync<object>(ES3TypeMgr.ForDeclared(keyType, null), pair["key"], keyType);
                dictionary[key] = await reader.ReadTokenAsync<object>(ES3TypeMgr.ForDeclared(valueType, null), pair["value"], valueType);
            }
            return dictionary;
        }
    }
}
