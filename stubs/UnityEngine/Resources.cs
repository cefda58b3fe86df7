// Stand-in for the engine's Resources: assets read from <app folder>/Resources. A ScriptableObject is
// path.json (serialized fields, asset references as resource path strings), a Sprite/Texture2D a PNG (size
// from its header, 100 pixels per unit), an AudioClip a sound file (WAV length from its header), a TextAsset
// any file. Loaded assets are cached, so one path gives one instance.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    // Finished at once (nothing is ever unloaded).
    public class AsyncOperation : YieldInstruction { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg" };
        static readonly string[] soundExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(Root, path.Trim('/'));
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem).OrderBy(f => f, StringComparer.Ordinal).ToList();
            if (files.Count == 0)
                files = Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var f in files)
            {
                var o = LoadFile(f, type);
                if (o != null) return o;
            }
            return null;
        }

        // The folder's own files (not subfolders), in name order.
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path.Trim('/'));
            if (!Directory.Exists(dir)) { var one = Load(path, type); return one == null ? new Object[0] : new[] { one }; }
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => LoadFile(f, type)).Where(o => o != null).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool image = imageExt.Contains(ext), sound = soundExt.Contains(ext);
            Type kind;
            // The requested type and the file extension decide what a file becomes; a file that is
            // not an image, .json or .txt loads as an AudioClip for an AudioClip request whatever
            // it holds, whereas Unity returns null unless the asset was imported as audio.
            if (typeof(ScriptableObject).IsAssignableFrom(type)) kind = ext == ".json" && !type.IsAbstract ? type : null;
            else if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture)) kind = image ? (type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D)) : null;
            else if (type == typeof(AudioClip)) kind = sound || !image && ext != ".json" && ext != ".txt" ? typeof(AudioClip) : null;
            else if (type == typeof(TextAsset)) kind = typeof(TextAsset);
            else if (type == typeof(Object)) kind = image ? typeof(Texture2D) : sound ? typeof(AudioClip) : typeof(TextAsset);
            else kind = null;
            if (kind == null) return null;

            string key = file + "|" + kind.FullName;
            if (cache.TryGetValue(key, out var cached) && cached) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            byte[] data;
            try { data = File.ReadAllBytes(file); } catch (IOException) { return null; }
            Object result;
            if (kind == typeof(TextAsset)) result = new TextAsset(data);
            else if (kind == typeof(AudioClip)) result = new AudioClip { length = AudioClip.WavLength(data) };
            else if (kind == typeof(Texture2D) || kind == typeof(Sprite))
            {
                var size = Png.Size(data) ?? (0, 0);
                var tex = new Texture2D(size.w, size.h) { name = name };
                result = kind == typeof(Texture2D) ? tex : Sprite.Create(tex, new Rect(0, 0, size.w, size.h), new Vector2(0.5f, 0.5f), 100f);
            }
            else
            {
                var so = (ScriptableObject)Serialization.New(kind);
                so.name = name;
                cache[key] = so;
                try { Json.Fill(so, Json.Parse(data)); }
                catch (Exception e) { cache.Remove(key); Debug.LogError("Resources: cannot read " + file + ": " + e.Message); return null; }
                return so;
            }
            result.name = name;
            return cache[key] = result;
        }
    }

    // Reads JSON into objects the way the engine's serializer fills serialized fields.
    internal static class Json
    {
        public static JToken Parse(byte[] data)
        {
            using var reader = new JsonTextReader(new StringReader(System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'))) { DateParseHandling = DateParseHandling.None };
            return JToken.ReadFrom(reader);
        }

        public static void Fill(object target, JToken json)
        {
            if (json is JObject obj)
                foreach (var f in Serialization.Fields(target.GetType()))
                    if (obj.TryGetValue(f.Name, out var token)) f.SetValue(target, Read(token, f.FieldType, f.GetValue(target)));
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        static object Read(JToken token, Type type, object current)
        {
            if (token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                return token.Type == JTokenType.String ? Resources.Load((string)token, type) : null;
            if (type.IsEnum)
                return token.Type == JTokenType.String ? Enum.Parse(type, (string)token, true) : Enum.ToObject(type, token.ToObject<long>());
            if (type == typeof(DateTime))
                return DateTime.Parse((string)token, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal)) return token.ToObject(type);
            if (type.IsArray)
            {
                var items = (token as JArray)?.ToArray() ?? new JToken[0];
                var arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Read(items[i], type.GetElementType(), null), i);
                return arr;
            }
            var elem = Serialization.ListElement(type);
            if (elem != null)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (token as JArray) ?? new JArray()) list.Add(Read(item, elem, null));
                return list;
            }
            var value = Serialization.New(type);
            Fill(value, token);
            return value;
        }
    }
}
