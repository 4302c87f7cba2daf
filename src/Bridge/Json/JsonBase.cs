/*
 * Gives each derived type a static GetObject that deserialises JSON with System.Text.Json default
 * options.
 */
using System.Text.Json;

namespace lorrevia.com.Bridge.Json
{
    public class JsonBase<T>
    {
        public static T GetObject(string inJson)
        {
            return JsonSerializer.Deserialize<T>(inJson);
        }
    }
}
