/*
 * Stand-in for SimpleJSON (the small JSON reader): JSON.Parse gives a node read by key or index,
 * with Count, Value, AsInt and AsDouble; a missing key reads as empty. Newtonsoft.Json parses.
 */
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JToken token;
        internal JSONNode(JToken token) { this.token = token; }

        public JSONNode this[string key] => new JSONNode((token as JObject)?[key]);
        public JSONNode this[int index] => new JSONNode(token is JArray a && index >= 0 && index < a.Count ? a[index] : null);
        public int Count => token is JContainer c ? c.Count : 0;

        // A string as it is, a number, true, false or null as written; "" for an object, array or missing key.
        public string Value => token is JValue v ? (v.Type == JTokenType.String ? (string)v : v.ToString(Formatting.None)) : "";
        public double AsDouble => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        public int AsInt => (int)AsDouble;
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)) { DateParseHandling = DateParseHandling.None })
                return new JSONNode(JToken.ReadFrom(reader));
        }
    }
}
