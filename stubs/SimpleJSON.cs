// Replacement for the SimpleJSON library: parses a JSON text and reads its values, handing on to System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonNode node;

        internal JSONNode(JsonNode node) { this.node = node; }

        public JSONNode this[string aKey]
        {
            get { return new JSONNode(node is JsonObject o && o.TryGetPropertyValue(aKey, out var v) ? v : null); }
        }

        // The number, or the number that a string holds; 0 when there is none.
        public int AsInt
        {
            get
            {
                if (!(node is JsonValue v)) return 0;
                if (v.GetValueKind() == JsonValueKind.Number) return (int)v.GetValue<double>();
                return v.GetValueKind() == JsonValueKind.String && int.TryParse(v.GetValue<string>(), out var i) ? i : 0;
            }
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) { return new JSONNode(JsonNode.Parse(aJSON)); }
    }
}
