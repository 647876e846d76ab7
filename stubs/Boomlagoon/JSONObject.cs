// Stand-in for Boomlagoon JSON: parsing and string lookup, handed on to System.Text.Json.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        JsonElement root;

        public static JSONObject Parse(string text) => new JSONObject { root = JsonSerializer.Deserialize<JsonElement>(text) };

        public string GetString(string key) => root.TryGetProperty(key, out JsonElement v) ? v.GetString() : null;
    }
}
