// Stand-in for Easy Save 2: values kept per file and tag ("UserInfo.txt?tag=coin") under
// Application.persistentDataPath, one JSON object per file, written on every Save and read on first use.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES2
{
    static readonly Dictionary<string, JObject> files = new Dictionary<string, JObject>();
    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
        DateParseHandling = DateParseHandling.None
    });

    static ES2()
    {
        EngineHost.OnReset += files.Clear;
    }

    public static void Save<T>(T value, string identifier)
    {
        string path, tag;
        Parse(identifier, out path, out tag);
        var data = Read(path);
        data[tag] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // This stub writes indented JSON rather than Easy Save 2's own file format, so files saved
        // by the real plugin can't be read here. It also caches each file after the first Read, so
        // changes made to the file outside this class are not seen.
        File.WriteAllText(path, data.ToString(Formatting.Indented));
    }

    public static T Load<T>(string identifier)
    {
        return Token(identifier).ToObject<T>(serializer);
    }

    public static List<T> LoadList<T>(string identifier)
    {
        return Token(identifier).ToObject<List<T>>(serializer);
    }

    public static bool Exists(string identifier)
    {
        string path, tag;
        Parse(identifier, out path, out tag);
        return tag == null ? File.Exists(path) : Read(path).ContainsKey(tag);
    }

    static JToken Token(string identifier)
    {
        string path, tag;
        Parse(identifier, out path, out tag);
        JToken token;
        if (tag == null || !Read(path).TryGetValue(tag, out token))
            throw new IOException("ES2: no data for '" + identifier + "'");
        return token;
    }

    static void Parse(string identifier, out string path, out string tag)
    {
        tag = null;
        int q = identifier.IndexOf('?');
        string file = q < 0 ? identifier : identifier.Substring(0, q);
        if (q >= 0)
            foreach (var part in identifier.Substring(q + 1).Split('&'))
                if (part.StartsWith("tag=")) tag = Uri.UnescapeDataString(part.Substring(4));
        path = Path.IsPathRooted(file) ? file : Path.Combine(Application.persistentDataPath, file);
    }

    static JObject Read(string path)
    {
        JObject data;
        if (files.TryGetValue(path, out data)) return data;
        data = new JObject();
        if (File.Exists(path))
            using (var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None })
                data = JObject.Load(reader);
        files[path] = data;
        return data;
    }
}
