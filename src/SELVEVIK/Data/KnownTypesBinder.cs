using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SELVEVIK.Data
{
    /// <summary>
    /// Binds the "$type" names of type-named JSON only to the program's own types and the engine's,
    /// and to the primitives, system values and generic collections that hold them. Any other name
    /// is refused, so the data cannot make the reader build a class of its choosing.
    /// </summary>
    public class KnownTypesBinder : DefaultSerializationBinder
    {
        public static readonly KnownTypesBinder Instance = new KnownTypesBinder();

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = base.BindToType(assemblyName, typeName);
            if (!IsKnown(type))
            {
                throw new JsonSerializationException($"Type '{typeName}' is not one this data may name.");
            }

            return type;
        }

        private static bool IsKnown(Type type)
        {
            if (type.IsArray)
            {
                return IsKnown(type.GetElementType());
            }

            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                return IsKnown(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(IsKnown);
            }

            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object)
                   || (type.IsValueType && type.Namespace == "System")
                   || type.Namespace == "System.Collections.Generic"
                   || type.Assembly == typeof(KnownTypesBinder).Assembly
                   || type.Assembly == typeof(UnityEngine.Object).Assembly;
        }
    }
}
