// Stand-in for the Facebook SDK's MiniJSON (Facebook.MiniJSON): JSON text to and from dictionaries
// (Dictionary<string, object>), lists (List<object>), strings, numbers (long or double), bools and null,
// handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Quotes and non-ASCII text are written as they are, not as \u escapes.
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>
        /// Null when the text is not valid JSON.
        /// </summary>
        public static object Deserialize(string json)
        {
            try
            {
                using (var document = JsonDocument.Parse(json))
                {
                    return ToObject(document.RootElement);
                }
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, Options);
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return element.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out long integer) ? (object)integer : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
