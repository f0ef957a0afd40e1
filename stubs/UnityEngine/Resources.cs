// Stand-in for the Unity engine: assets read from JSON files in the Resources folder beside the
// assemblies, and the copying of objects that Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>
    /// Loads "path.json": a prefab (a template outside every scene), another asset, or a sheet (a
    /// JSON array) whose elements LoadAll returns. Loads are cached by path.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, object> cache = new Dictionary<string, object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            object loaded = LoadPath(path);
            var sheet = loaded as Object[];
            return sheet != null ? sheet.FirstOrDefault() : (Object)loaded;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            object loaded = LoadPath(path);
            // A path names one JSON file, which gives its sheet's elements or its single asset. In
            // Unity a folder path gives every asset in that folder.
            Object[] all = loaded as Object[] ?? (loaded == null ? new Object[0] : new[] { (Object)loaded });
            return all.OfType<T>().ToArray();
        }

        /// <summary>
        /// Done at the end of this frame.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest();
            request.asset = Load<T>(path);
            EngineLoop.pendingOperations.Add(request);
            return request;
        }

        static object LoadPath(string path)
        {
            object loaded;
            if (cache.TryGetValue(path, out loaded))
            {
                return loaded;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            bool wasLoading = EngineLoop.loadingAsset;
            EngineLoop.loadingAsset = true;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    JsonElement root = document.RootElement;
                    string name = Path.GetFileName(path);
                    if (root.ValueKind == JsonValueKind.Array)
                    {
                        var sheet = new List<Object>();
                        foreach (JsonElement element in root.EnumerateArray())
                        {
                            sheet.Add(ReadAsset(element, name + "_" + sheet.Count, null));
                        }
                        loaded = sheet.ToArray();
                    }
                    else if (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _))
                    {
                        loaded = ReadPrefab(root);
                    }
                    else
                    {
                        loaded = ReadAsset(root, name, path);
                    }
                }
            }
            finally
            {
                EngineLoop.loadingAsset = wasLoading;
            }
            cache[path] = loaded;
            return loaded;
        }

        static Object ReadAsset(JsonElement element, string name, string path)
        {
            var asset = (Object)Activator.CreateInstance(FindType(element.GetProperty("type").GetString()), true);
            asset.name = name;
            if (path != null)
            {
                cache[path] = asset;
            }
            Fill(asset, element, null);
            Cloning.FillSerializedDefaults(asset);
            return asset;
        }

        static GameObject ReadPrefab(JsonElement element)
        {
            var pending = new List<KeyValuePair<Component, JsonElement>>();
            GameObject root = Build(element, pending);
            foreach (KeyValuePair<Component, JsonElement> pair in pending)
            {
                Fill(pair.Key, pair.Value, root);
            }
            return root;
        }

        static GameObject Build(JsonElement element, List<KeyValuePair<Component, JsonElement>> pending)
        {
            var go = new GameObject(element.GetProperty("name").GetString());
            JsonElement value;
            if (element.TryGetProperty("tag", out value))
            {
                go.tag = value.GetString();
            }
            if (element.TryGetProperty("active", out value))
            {
                go.activeSelfFlag = value.GetBoolean();
            }
            if (element.TryGetProperty("position", out value))
            {
                go.transform.localPosition = (Vector3)Convert(value, typeof(Vector3), null);
            }
            if (element.TryGetProperty("scale", out value))
            {
                go.transform.localScale = (Vector3)Convert(value, typeof(Vector3), null);
            }
            if (element.TryGetProperty("components", out value))
            {
                foreach (JsonElement component in value.EnumerateArray())
                {
                    Component added = go.AddComponent(FindType(component.GetProperty("type").GetString()));
                    pending.Add(new KeyValuePair<Component, JsonElement>(added, component));
                }
            }
            if (element.TryGetProperty("children", out value))
            {
                foreach (JsonElement child in value.EnumerateArray())
                {
                    Build(child, pending).transform.Attach(go.transform);
                }
            }
            return go;
        }

        static void Fill(object target, JsonElement element, GameObject root)
        {
            foreach (JsonProperty property in element.EnumerateObject())
            {
                if (property.Name == "type")
                {
                    continue;
                }
                Type memberType = Cloning.MemberType(target.GetType(), property.Name);
                EngineLoop.SetField(target, property.Name, Convert(property.Value, memberType, root));
            }
        }

        /// <summary>
        /// A JSON value as the field's type: numbers, strings, bools, vectors and colours as arrays,
        /// lists, string maps, an asset by its path, or {"ref": "Child/Grandchild"} in the prefab.
        /// </summary>
        static object Convert(JsonElement value, Type type, GameObject root)
        {
            if (value.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return value.GetString();
            }
            if (type == typeof(bool))
            {
                return value.GetBoolean();
            }
            if (type.IsEnum)
            {
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt32());
            }
            if (type.IsPrimitive)
            {
                return System.Convert.ChangeType(value.GetDouble(), type);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
            {
                float[] n = value.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                if (type == typeof(Color))
                {
                    return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
                }
                Vector3 v = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
                return type == typeof(Vector2) ? (object)(Vector2)v : v;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value.ValueKind == JsonValueKind.String)
                {
                    return Load(value.GetString());
                }
                if (value.TryGetProperty("type", out _))
                {
                    return ReadAsset(value, type.Name, null);
                }
                string path = value.GetProperty("ref").GetString();
                Transform target = path == "" ? root.transform : root.transform.Find(path);
                return type == typeof(GameObject) ? (object)target.gameObject : target.GetComponent(type);
            }
            if (type == typeof(Dictionary<string, string>))
            {
                return value.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.GetString());
            }
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var items = value.EnumerateArray().Select(x => Convert(x, element, root)).ToList();
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(items[i], i);
                }
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            items.ForEach(x => list.Add(x));
            return list;
        }

        static Type FindType(string name)
        {
            Type type;
            if (!types.TryGetValue(name, out type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.GetTypes())
                    .First(t => t.Name == name && typeof(Object).IsAssignableFrom(t));
                types[name] = type;
            }
            return type;
        }
    }

    /// <summary>
    /// What Instantiate copies: the serialized fields (public or [SerializeField]) of the scripts
    /// and the state of the engine's components; references into the copied tree point at the
    /// copies.
    /// </summary>
    internal static class Cloning
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CloneObject(source, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            return copy;
        }

        static GameObject CloneObject(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            foreach (Component component in source.components)
            {
                Component added = component is Transform ? copy.transform : (Component)Activator.CreateInstance(component.GetType(), true);
                if (!(component is Transform))
                {
                    added.gameObject = copy;
                    copy.components.Add(added);
                }
                map[component] = added;
                pairs.Add(new KeyValuePair<Component, Component>(component, added));
            }
            foreach (Transform child in source.transform.children)
            {
                CloneObject(child.gameObject, map, pairs).transform.Attach(copy.transform);
            }
            return copy;
        }

        internal static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Fields))
                {
                    if (IsCopied(field))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                    }
                }
            }
        }

        static bool IsCopied(FieldInfo field)
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return field.DeclaringType.Assembly == typeof(Object).Assembly || field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            object mapped;
            if (value is Object && map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is UnityEventBase)
            {
                // Each event field gets a new, empty event, so no listener of the source reaches
                // the copy. Unity's Instantiate copies the listeners set in the inspector, though
                // not those added with AddListener.
                return Activator.CreateInstance(value.GetType(), true);
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // Any other reference, such as a serializable class or a dictionary, is shared by the
            // source and the copy. Unity's Instantiate gives the copy its own instance of a
            // serializable class and does not serialize dictionaries at all.
            return value;
        }

        /// <summary>
        /// As the engine's serializer does, a script's serialized events and lists are never null.
        /// </summary>
        internal static void FillSerializedDefaults(object target)
        {
            for (Type type = target.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(Fields))
                {
                    Type fieldType = field.FieldType;
                    bool serializable = fieldType.IsArray || (!fieldType.IsAbstract && (typeof(UnityEventBase).IsAssignableFrom(fieldType) || typeof(IList).IsAssignableFrom(fieldType)));
                    if (IsCopied(field) && serializable && field.GetValue(target) == null)
                    {
                        field.SetValue(target, fieldType.IsArray ? Array.CreateInstance(fieldType.GetElementType(), 0) : Activator.CreateInstance(fieldType));
                    }
                }
            }
        }

        internal static Type MemberType(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Fields);
                if (field != null)
                {
                    return field.FieldType;
                }
                PropertyInfo property = type.GetProperty(name, Fields);
                if (property != null)
                {
                    return property.PropertyType;
                }
            }
            throw new MissingFieldException(type + "." + name);
        }
    }
}
