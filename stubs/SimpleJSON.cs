// Replacement for the SimpleJSON library (not served by NuGet): the members the scripts call,
// handing on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        JsonElement element;
        internal JSONNode(JsonElement element) { this.element = element; }
        public JSONNode this[string key] { get { return new JSONNode(element.GetProperty(key)); } }
        public JSONNode this[int index] { get { return new JSONNode(element[index]); } }
        public int Count { get { return element.GetArrayLength(); } }
        public static implicit operator string(JSONNode node) { return node.element.ValueKind == JsonValueKind.String ? node.element.GetString() : node.element.GetRawText(); }
    }

    public static class JSON
    {
        public static JSONNode Parse(string text) { return new JSONNode(JsonElement.Parse(text)); }
    }
}
