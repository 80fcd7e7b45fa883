// Replacement for SimpleJSON (the JSON script the game carries): JSON.Parse gives a node; node["key"] gives the
// member (null when it is missing); Value and the cast to string give its text. Parsing hands on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement _element;

        internal JSONNode(JsonElement element) { _element = element; }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement member;
                if (_element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(key, out member)) return new JSONNode(member);
                return null;
            }
        }

        public string Value
        {
            get { return _element.ValueKind == JsonValueKind.String ? _element.GetString() : _element.GetRawText(); }
        }

        public static implicit operator string(JSONNode node) { return node == null ? null : node.Value; }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (var document = JsonDocument.Parse(text))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }
}
