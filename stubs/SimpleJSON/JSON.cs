// Stand-in for SimpleJSON, on System.Text.Json: a missing key gives an empty node.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonNode node;
        internal JSONNode(JsonNode node) { this.node = node; }

        public JSONNode this[string key]
        {
            get { return new JSONNode(node is JsonObject o && o.TryGetPropertyValue(key, out JsonNode v) ? v : null); }
        }

        public bool AsBool
        {
            get
            {
                if (!(node is JsonValue v)) return false;
                JsonElement e = v.GetValue<JsonElement>();
                return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.String && bool.TryParse(e.GetString(), out bool b) && b);
            }
        }

        public static implicit operator string(JSONNode n)
        {
            if (n?.node == null) return null;
            return n.node is JsonValue v && v.GetValue<JsonElement>().ValueKind == JsonValueKind.String ? v.GetValue<string>() : n.node.ToJsonString();
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) { return new JSONNode(JsonNode.Parse(text)); }
    }
}
