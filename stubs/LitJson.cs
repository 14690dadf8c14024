// Replacement for LitJson's JsonMapper: hands on to System.Text.Json, public fields included.
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, s_options);
        }

        public static T ToObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, s_options);
        }
    }
}
