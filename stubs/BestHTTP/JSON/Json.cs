// Stand-in for BestHTTP's JSON helper, over Json.NET: Encode writes a value as JSON text.
using Newtonsoft.Json;

namespace BestHTTP.JSON
{
    public static class Json
    {
        public static string Encode(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
