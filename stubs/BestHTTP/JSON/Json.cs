// Stand-in for BestHTTP's JSON helper, over Json.NET: Encode writes a value as JSON text; Decode reads
// JSON text into plain values (Dictionary<string, object> for objects, List<object> for arrays,
// string, double, bool or null).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BestHTTP.JSON
{
    public static class Json
    {
        public static string Encode(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>The value the text holds; null when the text is not JSON.</summary>
        public static object Decode(string json)
        {
            try
            {
                return ToPlain(JToken.Parse(json));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        private static object ToPlain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(property => property.Name, property => ToPlain(property.Value));
                case JTokenType.Array:
                    return token.Select(ToPlain).ToList();
                case JTokenType.Integer:
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.ToString();
            }
        }
    }
}
