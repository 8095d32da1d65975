// Stand-in for the maker's AlbeLix library (not served by any registry): JSON (de)serialisation of
// settings and storage files, through Newtonsoft.Json.
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace AlbeLix.Helpers
{
    public static class SerializationHelper
    {
        public static string JsonSerializeToString<T>(T data) => JsonConvert.SerializeObject(data, Formatting.Indented);

        public static T JsonDeserializeFromString<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        public static void JsonSerializeToFile<T>(T data, string path) => File.WriteAllText(path, JsonSerializeToString(data), Encoding.UTF8);

        public static T JsonDeserializeFromFile<T>(string path) => JsonDeserializeFromString<T>(File.ReadAllText(path, Encoding.UTF8));
    }
}
