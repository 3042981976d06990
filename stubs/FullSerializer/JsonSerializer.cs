// Stand-in for the game's FullSerializer JSON helper (not the real library): hands on to Newtonsoft.Json, writing
// the type of a list element or field that holds a subclass (e.g. List<BaseGameplayEvent>) so it reads back.
using Newtonsoft.Json;

namespace FullSerializer
{
    public static class JsonSerializer
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
        };

        public static string Serialize(object value, bool prettyJson)
        {
            return JsonConvert.SerializeObject(value, prettyJson ? Formatting.Indented : Formatting.None, settings);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
