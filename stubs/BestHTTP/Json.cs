// Stand-in for the BestHTTP HTTP library's JSON coder (BestHTTP.JSON.Json); Decode and Encode are
// called. The parsing and writing are done by System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace BestHTTP.JSON
{
    public static class Json
    {
        // Objects: Dictionary<string, object>, arrays: List<object>, numbers: double, strings, bools,
        // null. Text that is not JSON gives null, as the library does.
        public static object Decode(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        // A value as JSON text: a string comes back quoted and escaped.
        public static string Encode(object json)
        {
            return JsonSerializer.Serialize(json);
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value);
                    return dict;
                case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
