// A small working replacement for Easy Save 3 (outside code that cannot be had here): each key is
// kept as JSON, through Newtonsoft.Json, in the named file relative to the working directory.
using System.IO;
using Newtonsoft.Json.Linq;

public static class ES3
{
    public static void Save<T>(string key, T value, string filePath)
    {
        JObject file = Read(filePath);
        file[key] = JToken.FromObject(value);
        File.WriteAllText(filePath, file.ToString());
    }

    public static bool KeyExists(string key, string filePath) => Read(filePath).ContainsKey(key);

    public static T Load<T>(string key, string filePath) => Read(filePath)[key].ToObject<T>();

    private static JObject Read(string filePath) => File.Exists(filePath) ? JObject.Parse(File.ReadAllText(filePath)) : new JObject();
}
