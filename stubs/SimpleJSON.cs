// Stands in for the SimpleJSON parser, handing the parsing on to System.Text.Json. A node reads a
// child by key or index; Value is its text (a string's contents, a number's or bool's literal,
// "null" for null, "" for an object or array); a missing key or index gives a node whose Value is
// "" and Count 0.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON)) return new JSONNode(default);
            using JsonDocument doc = JsonDocument.Parse(aJSON, options);
            return new JSONNode(doc.RootElement.Clone());
        }
    }

    public class JSONNode
    {
        readonly JsonElement element;   // ValueKind Undefined: a missing node
        internal JSONNode(JsonElement element) { this.element = element; }

        public JSONNode this[string aKey] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out JsonElement child) ? new JSONNode(child) : new JSONNode(default);

        public JSONNode this[int aIndex] =>
            element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < element.GetArrayLength() ? new JSONNode(element[aIndex]) : new JSONNode(default);

        public string Value => element.ValueKind switch
        {
            JsonValueKind.String => element.GetString(),
            JsonValueKind.Number => element.GetRawText(),
            JsonValueKind.True => "true",
            JsonValueKind.False => "false",
            JsonValueKind.Null => "null",
            _ => ""
        };

        public int Count => element.ValueKind switch
        {
            JsonValueKind.Array => element.GetArrayLength(),
            JsonValueKind.Object => CountProperties(),
            _ => 0
        };

        int CountProperties()
        {
            int n = 0;
            foreach (JsonProperty _ in element.EnumerateObject()) n++;
            return n;
        }

        public override string ToString() => element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText();
    }
}
