// Replacement for the SimpleJSON library (outside code that no registry serves), handed on to
// System.Text.Json.Nodes: only the members the scripts call.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>
        /// Null for text that is not JSON.
        /// </summary>
        public static JSONNode Parse(string text)
        {
            try
            {
                return text == null ? null : new JSONNode(JsonNode.Parse(text));
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A missing key gives a node that equals null, whose lookups, AsArray and Keys are empty.
    /// </summary>
    public sealed class JSONNode
    {
        readonly JsonNode _node;

        internal JSONNode(JsonNode node)
        {
            _node = node;
        }

        public JSONNode this[string key] => new JSONNode((_node as JsonObject)?[key]);

        public IEnumerable<JSONNode> AsArray => (_node as JsonArray ?? new JsonArray()).Select(n => new JSONNode(n));

        public IEnumerable<string> Keys => (_node as JsonObject ?? new JsonObject()).Select(p => p.Key);

        /// <summary>
        /// A string's value, or a number's text.
        /// </summary>
        public string AsString
        {
            get
            {
                if (_node is JsonValue value)
                    return value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
                return string.Empty;
            }
        }

        double Number => double.TryParse(AsString, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

        public int AsInt => (int)Number;

        public long AsLong => long.TryParse(AsString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : (long)Number;

        public float AsFloat => (float)Number;

        public override string ToString() => _node?.ToJsonString() ?? string.Empty;

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null)
                return a is null || a._node == null;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) => !(a == b);

        public override bool Equals(object obj) => this == obj;

        public override int GetHashCode() => base.GetHashCode();
    }
}
