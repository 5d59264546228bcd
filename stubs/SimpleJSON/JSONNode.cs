// Stand-in for SimpleJSON's node (SimpleJSON.JSONNode): the parsed JSON value the scripts read by key
// and as a number. It reads the text with Json.NET. Not the real library.
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        private readonly JToken m_Token;

        private JSONNode(JToken token)
        {
            m_Token = token;
        }

        public static JSONNode Parse(string aJSON) => new JSONNode(JToken.Parse(aJSON));

        /// <summary>The member of an object by name; a node that holds nothing when there is none.</summary>
        public JSONNode this[string aKey] => new JSONNode(m_Token is JObject obj ? obj[aKey] : null);

        /// <summary>The value as a whole number; 0 when it is none or not a number.</summary>
        public int AsInt
        {
            get
            {
                if (m_Token == null)
                {
                    return 0;
                }
                if (m_Token.Type == JTokenType.Integer || m_Token.Type == JTokenType.Float)
                {
                    return (int)m_Token.Value<double>();
                }
                return int.TryParse(m_Token.ToString(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int value) ? value : 0;
            }
        }
    }
}
