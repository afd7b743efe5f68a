// Stand-in for the Unity engine: Resources reads the Resources folder copied next to the build.
// A sprite is a PNG file, named by its file and sized at 100 pixels a unit; a prefab is a JSON file
// of objects, each with its name, the full type names of its components and its children.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Null where the path holds nothing of that type, as in Unity.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(root, path) + Extension<T>();
            return File.Exists(file) ? (T)Read(file) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(root, path);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*" + Extension<T>()).Select(f => (T)Read(f)).ToArray() : new T[0];
        }

        static string Extension<T>() => typeof(T) == typeof(Sprite) ? ".png" : ".json";

        static Object Read(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (file.EndsWith(".png"))
            {
                byte[] png = File.ReadAllBytes(file);
                return new Sprite(name, new Vector2(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))) * 0.01f);
            }
            // A prefab is an asset, not an object of the scene: only its copies join the scene.
            int sceneCount = Engine.objects.Count;
            var prefab = Build(JsonDocument.Parse(File.ReadAllText(file)).RootElement, name, null);
            Engine.objects.RemoveRange(sceneCount, Engine.objects.Count - sceneCount);
            return prefab;
        }

        static GameObject Build(JsonElement e, string name, Transform parent)
        {
            var o = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : name);
            o.transform.Attach(parent);
            if (e.TryGetProperty("components", out var components))
                foreach (var c in components.EnumerateArray())
                    o.AddComponent(typeof(Object).Assembly.GetType(c.GetString(), true));
            if (e.TryGetProperty("children", out var children))
                foreach (var c in children.EnumerateArray())
                    Build(c, "GameObject", o.transform);
            return o;
        }
    }
}
