// Stand-in for Unity's asset serialization (UnityEngine): reads one JSON file of assets, makes each
// asset of its type, fills its serialized fields (other assets and the host's prefabs by name, lists,
// nested serializable classes, blank textures as {"width","height"}), then runs every OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class AssetLoader
    {
        public static Dictionary<string, ScriptableObject> Load(string path, params GameObject[] prefabs)
        {
            var entries = JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateArray().ToList();
            var assets = new Dictionary<string, ScriptableObject>();
            var named = prefabs.ToDictionary(p => p.name, p => (Object)p);
            foreach (var entry in entries)
            {
                var type = Type.GetType(entry.GetProperty("type").GetString() + ", Assembly-CSharp", true);
                var asset = Serializer.Create(type);
                asset.name = entry.GetProperty("name").GetString();
                assets.Add(asset.name, asset);
                named[asset.name] = asset;
            }
            foreach (var entry in entries) Fill(assets[entry.GetProperty("name").GetString()], entry, named);
            foreach (var asset in assets.Values) PlayerLoop.Call(asset, "OnEnable");
            return assets;
        }

        static void Fill(object target, JsonElement values, Dictionary<string, Object> named)
        {
            var fields = Serializer.Fields(target.GetType()).ToList();
            foreach (var property in values.EnumerateObject())
            {
                if (property.Name == "type" || property.Name == "name" && target is Object) continue;
                // A JSON key that names no serialized field makes First throw here, unlike Unity,
                // which drops stored data for fields it no longer finds.
                var field = fields.First(f => f.Name == property.Name);
                field.SetValue(target, Convert(property.Value, field.FieldType, named));
            }
        }

        static object Convert(JsonElement value, Type type, Dictionary<string, Object> named)
        {
            if (type == typeof(string)) return value.GetString();
            if (type == typeof(int)) return value.GetInt32();
            if (type == typeof(float)) return value.GetSingle();
            if (type == typeof(bool)) return value.GetBoolean();
            if (type.IsEnum) return Enum.Parse(type, value.GetString());
            // Textures come back blank at the stored size, unlike Unity, which loads the image's
            // pixels.
            if (type == typeof(Texture2D)) return new Texture2D(value.GetProperty("width").GetInt32(), value.GetProperty("height").GetInt32());
            if (typeof(Object).IsAssignableFrom(type))
                return named.TryGetValue(value.GetString(), out var obj) ? obj : throw new KeyNotFoundException("アセットがありません(" + value.GetString() + ")");
            if (value.ValueKind == JsonValueKind.Array)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in value.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], named));
                return list;
            }
            var nested = Activator.CreateInstance(type);
            Fill(nested, value, named);
            return nested;
        }
    }
}
