using System.Text.Json;

namespace TorroVia.Core.Helpers
{
    public static class JsonElementExtensions
    {
        /// <summary>
        /// The element at a dotted path of property names, or null when a part is missing.
        /// </summary>
        public static JsonElement? SelectToken(this JsonElement element, string path)
        {
            foreach (var name in path.Split('.'))
            {
                if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(name, out element))
                {
                    return null;
                }
            }

            return element;
        }
    }
}
