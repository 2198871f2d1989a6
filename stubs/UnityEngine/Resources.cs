// Stand-in for the Unity engine (not rebuilt): Resources.Load over the files shipped in
// src/Resources/ (copied beside the build as Resources/).
//
// Prefab data (*.prefab) is plain JSON, one object:
//   { "name": "Popup", "tag": "Untagged", "layer": "Default", "active": true,
//     "position": [x, y, z], "rotation": [x, y, z] (Euler degrees), "scale": [x, y, z],
//     "components": { "TypeName": { "fieldOrProperty": value, ... }, ... },
//     "children": [ { ...the same... } ] }
// Every key but "name" may be left out (defaults: Untagged, Default, active, zero, zero, one).
// A value is converted to the member's type: numbers, booleans, strings, enum names, arrays for
// vectors, colours, arrays and lists. A member that holds an object or component names it by its
// path inside the prefab ("" is the root, "Main/Label" a descendant); "Path#TypeName" names a
// component of that type. A Sprite or AudioClip member takes the asset's name; a Material member
// its Resources path.
// Other files: *.mat gives a blank Material; any other file gives a TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static Dictionary<string, Type> componentTypes;

        public static Object Load(string path)
        {
            Object asset;
            if (loaded.TryGetValue(path, out asset)) return asset;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            if (file.EndsWith(".prefab"))
            {
                Scene.loadingAsset = true;
                try
                {
                    asset = LoadPrefab(File.ReadAllText(file));
                }
                finally
                {
                    Scene.loadingAsset = false;
                }
            }
            else if (file.EndsWith(".mat")) asset = new Material();
            else asset = new TextAsset { text = File.ReadAllText(file) };
            asset.name = Path.GetFileName(path);
            return loaded[path] = asset;
        }

        public static Object Load(string path, Type type)
        {
            Object asset = Load(path);
            // Unity's typed Load picks the asset of that type among those at the path; here only
            // the first file matched by name is loaded, and a type mismatch gives null even when
            // another file of that name would fit.
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        class Reference
        {
            public object target;
            public MemberInfo member;
            public Type type;
            public JsonElement value;
        }

        static GameObject LoadPrefab(string json)
        {
            var references = new List<Reference>();
            GameObject root = Build(JsonDocument.Parse(json).RootElement, references);
            foreach (Reference r in references)
            {
                object value = Convert(r.value, r.type, root);
                if (r.member is FieldInfo) ((FieldInfo)r.member).SetValue(r.target, value);
                else ((PropertyInfo)r.member).SetValue(r.target, value);
            }
            return root;
        }

        static GameObject Build(JsonElement e, List<Reference> references)
        {
            var go = new GameObject(e.GetProperty("name").GetString());
            JsonElement v;
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            if (e.TryGetProperty("layer", out v)) go.layer = LayerMask.NameToLayer(v.GetString());
            if (e.TryGetProperty("active", out v)) go.SetActiveQuietly(v.GetBoolean());
            if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out v))
            {
                var euler = (Vector3)Convert(v, typeof(Vector3), null);
                go.transform.localRotation = Quaternion.Euler(euler.x, euler.y, euler.z);
            }
            if (e.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("components", out v))
            {
                foreach (JsonProperty c in v.EnumerateObject())
                {
                    Type type = ComponentType(c.Name);
                    Component component = go.GetComponent(type) ?? go.AddComponent(type);
                    foreach (JsonProperty m in c.Value.EnumerateObject())
                        references.Add(Member(component, m.Name, m.Value));
                }
            }
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement child in v.EnumerateArray())
                    Build(child, references).transform.AttachQuietly(go.transform);
            return go;
        }

        static Reference Member(object target, string name, JsonElement value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo field = t.GetField(name, flags);
                if (field != null) return new Reference { target = target, member = field, type = field.FieldType, value = value };
                PropertyInfo property = t.GetProperty(name, flags);
                if (property != null) return new Reference { target = target, member = property, type = property.PropertyType, value = value };
            }
            throw new ArgumentException("No member " + name + " on " + target.GetType().Name);
        }

        static Type ComponentType(string name)
        {
            if (componentTypes == null)
            {
                componentTypes = new Dictionary<string, Type>();
                foreach (Type t in typeof(Component).Assembly.GetTypes())
                    if (typeof(Component).IsAssignableFrom(t)) componentTypes[t.Name] = t;
            }
            return componentTypes[name];
        }

        static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (type == typeof(int)) return v.GetInt32();
            if (type == typeof(float)) return v.GetSingle();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type == typeof(string)) return v.GetString();
            if (type.IsEnum) return Enum.Parse(type, v.GetString());
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Color32))
            {
                float[] f = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
                if (type == typeof(Color)) return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
                return new Color32((byte)f[0], (byte)f[1], (byte)f[2], (byte)(f.Length > 3 ? f[3] : 255));
            }
            if (type.IsArray)
            {
                JsonElement[] items = v.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType(), root), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], root));
                return list;
            }
            if (type == typeof(Sprite)) return new Sprite { name = v.GetString() };
            // Every AudioClip member gets a clip one minute long: 44100 * 60 samples at 44100 Hz
            // gives length 60, whatever the sound really lasts, where a Unity clip carries its own
            // length.
            if (type == typeof(AudioClip)) return AudioClip.Create(v.GetString(), 44100 * 60, 1, 44100, false);
            if (type == typeof(Material)) return Load(v.GetString()) as Material;
            string[] path = v.GetString().Split('#');
            Transform found = path[0] == "" ? root.transform : root.transform.FindChild(path[0]);
            if (type == typeof(GameObject)) return found.gameObject;
            return found.gameObject.GetComponent(path.Length > 1 ? ComponentType(path[1]) : type);
        }
    }

    /// <summary>Layer names from the project's settings list, one a line, in layer order.</summary>
    public struct LayerMask
    {
        static string[] names;

        public static int NameToLayer(string layerName)
        {
            if (names == null) names = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt"));
            return Array.IndexOf(names, layerName);
        }
    }
}
