/*
 * Serializes sync messages to JSON with full type names and turns received JSON back into
 * ISyncData, then dispatches it to the object's own OnDataReceived. Reading goes parse, check
 * every "$type" against an allow list, then deserialize with the same settings; any exception
 * along the way becomes a failed Result that is logged with Debug.LogError instead of thrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK.FunctionalPatterns;
using System;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace SELVEVIK.Data
{
    public static class ISyncDataExt
    {
        /// <summary>
        /// TypeNameHandling.All writes a "$type" on objects and wraps collections as an object
        /// holding "$type" and "$values", so ToJson output carries the names that EnsureKnownTypes
        /// checks.
        /// </summary>
        private static readonly JsonSerializerSettings settings = new()
                                                                  {
                                                                      TypeNameHandling = TypeNameHandling.All,
                                                                      SerializationBinder = KnownTypesBinder.Instance
                                                                  };

        /// <summary>
        /// Callers see no exception; a message that fails to parse, pass the type check or
        /// deserialize is only logged.
        /// </summary>
        public static void LoadSyncData(this string json)
        {
            json.GetSyncDataResult().Match(OnDataReceived, Debug.LogError);
        }

        public static string ToJson(this ISyncData data)
        {
            return JsonConvert.SerializeObject(data, settings);
        }

        private static void OnDataReceived(this ISyncData syncData)
        {
            syncData.OnDataReceived();
        }

        private static Result<ISyncData, Exception> GetSyncDataResult(this string json)
        {
            try
            {
                JToken token = JToken.Parse(json);
                // Runs before ToObject, so no type named in the JSON is used for deserialization
                // until every "$type" has passed IsKnownType.
                EnsureKnownTypes(token);
                return ResultExt<Exception>.Success(token.ToObject<ISyncData>(JsonSerializer.Create(settings)));
            }
            catch (Exception ex)
            {
                // Relies on an implicit conversion from Exception to Result; parse, type-check and
                // deserialization errors all end here.
                return ex;
            }
        }

        private static void EnsureKnownTypes(JToken token)
        {
            // A bare value such as a number or string holds no "$type" and passes without a check.
            if (token is not JContainer container)
                return;

            foreach (JObject obj in container.DescendantsAndSelf().OfType<JObject>())
            {
                if (!obj.TryGetValue("$type", out JToken typeToken))
                    continue;

                // A non-string "$type" counts as missing, and a name Type.GetType cannot resolve
                // gives null, which IsKnownType rejects; either way the whole message fails.
                string typeName = typeToken.Type == JTokenType.String ? (string)typeToken : null;
                if (string.IsNullOrEmpty(typeName) || !IsKnownType(Type.GetType(typeName)))
                    throw new JsonSerializationException($"Type is not allowed in sync data: {typeName}");
            }
        }

        /// <summary>
        /// A type is allowed when it is a value type, a string, a sync type or a type under a
        /// SELVEVIK namespace or Frontline.Data (where the room's properties a host sends stand).
        /// Arrays and generics are allowed when their parts are.
        /// </summary>
        private static bool IsKnownType(Type type)
        {
            if (type == null)
                return false;

            // int[] passes because int is a value type; an array of a type outside the allow list
            // does not.
            if (type.IsArray)
                return IsKnownType(type.GetElementType());

            if (type.IsGenericType)
            {
                // Every argument must pass, e.g. List<string> passes while Dictionary<string,
                // Stream> fails on Stream.
                if (type.GetGenericArguments().Any(argument => !IsKnownType(argument)))
                    return false;

                Type definition = type.GetGenericTypeDefinition();
                // Other generic definitions whose arguments pass still go through the checks below
                // on the constructed type.
                if (definition.Namespace == "System.Collections.Generic" || definition == typeof(Nullable<>))
                    return true;
            }

            // Value types pass wholesale, as do types implementing either sync interface from any
            // namespace.
            return type.IsValueType
                   || type == typeof(string)
                   || typeof(ISyncData).IsAssignableFrom(type)
                   || typeof(IPersistentSyncData).IsAssignableFrom(type)
                   || (type.Namespace != null && (type.Namespace.StartsWith("SELVEVIK") || type.Namespace.StartsWith("Frontline.Data")));
        }
    }
}
