// Stand-in for SimpleJSON: Parse, the string indexer and the string cast, handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
                return new JSONNode(doc.RootElement.Clone());
        }
    }

    public class JSONNode
    {
        readonly JsonElement _e;

        internal JSONNode(JsonElement e) { _e = e; }

        // A missing key gives null (its string cast is null too).
        public JSONNode this[string key]
        {
            get
            {
                JsonElement child;
                return _e.ValueKind == JsonValueKind.Object && _e.TryGetProperty(key, out child) ? new JSONNode(child) : null;
            }
        }

        // A string gives its text, null gives null, anything else its JSON text (as SimpleJSON stores numbers and bools).
        public static implicit operator string(JSONNode node)
        {
            if (node is null || node._e.ValueKind == JsonValueKind.Null) return null;
            return node._e.ValueKind == JsonValueKind.String ? node._e.GetString() : node._e.GetRawText();
        }
    }
}
