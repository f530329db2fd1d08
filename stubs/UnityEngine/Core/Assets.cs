// Stand-in for the engine's Resources, TextAsset and JsonUtility. An asset is a data file under
// Resources/ next to the program: "<path>.json" holds the JSON of the object's serialized fields
// ("$type" names the class where the requested type does not; a field that refers to another asset
// holds {"$ref": "<path>"}, or {"$ref": "#<id>"} for an object of the same file given "$id"; an inline
// object of a ScriptableObject type is created in place), and
// any other file at that path is a TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load keeps each loaded object under its path and requested type, and loads it
    /// again once that object is no longer alive. AssetJson does the reading for both Load and
    /// JsonUtility, so both follow the same field rules and "$ref" handling. Unlike Unity, nothing
    /// is loaded in the background and nothing is ever unloaded.
    /// </summary>
    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = text ?? "";
        }

        public string text { get { return content; } }
        /// <summary>
        /// Encodes the text as UTF-8 on each read, unlike Unity, which returns the file's raw
        /// bytes; a binary file is already altered when LoadFile decodes it as text.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }

        public override string ToString()
        {
            return content;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>The folder that holds the data files: Resources/ next to the program.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache()
        {
            cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object cached;
            if (cache.TryGetValue(key, out cached) && Object.IsAlive(cached))
            {
                return cached;
            }
            Object loaded = AssetJson.LoadFile(path, systemTypeInstance);
            if (loaded != null)
            {
                cache[key] = loaded;
            }
            return loaded;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // Loads synchronously and completes before returning, unlike Unity, which loads in the
            // background and finishes on a later frame.
            ResourceRequest request = new ResourceRequest { loaded = Load(path, type) };
            request.Complete();
            return request;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir))
            {
                return new Object[0];
            }
            return Directory.GetFiles(dir).Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'), type)).Where(o => o != null).Distinct().ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            List<Object> all = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    all.Add(go);
                }
                all.AddRange(go.components.Where(c => type.IsInstanceOfType(c) && Object.IsAlive(c)));
            }
            // Only scene objects and live ScriptableObjects are gathered, so a loaded asset such
            // as a TextAsset is not found, unlike Unity, which lists every loaded object.
            all.AddRange(ScriptableObject.live.Where(s => type.IsInstanceOfType(s) && Object.IsAlive(s)));
            return all.Distinct().ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
        }

        /// <summary>
        /// Empty here: the asset stays cached and alive, unlike Unity, which unloads it from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Completes at once without freeing anything, as the cache keeps every loaded asset,
            // unlike Unity, which unloads assets that nothing references.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            return AssetJson.FieldsOf(obj, AssetJson.Writer()).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object target = SerializedData.create(type);
            FromJsonOverwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            AssetJson.Populate(JObject.Parse(json), objectToOverwrite);
        }
    }

    /// <summary>The engine serializer's rules on top of Json.NET.</summary>
    internal static class AssetJson
    {
        private class FieldResolver : DefaultContractResolver
        {
            private readonly JsonConverter objectConverter;

            public FieldResolver(JsonConverter objectConverter)
            {
                this.objectConverter = objectConverter;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedData.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                p.PropertyName = member.Name;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (!objectType.IsAbstract && !objectType.IsInterface)
                {
                    // As the engine's serializer, a nested object read from JSON gets an instance for each null [Serializable] field.
                    c.DefaultCreator = () =>
                    {
                        object created = SerializedData.create(objectType);
                        SerializedData.FillNullFields(created);
                        return created;
                    };
                    c.DefaultCreatorNonPublic = false;
                    c.OverrideCreator = null;
                }
                return c;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                if (typeof(Object).IsAssignableFrom(objectType))
                {
                    JsonObjectContract o = CreateObjectContract(objectType);
                    o.Converter = objectConverter;
                    return o;
                }
                // The engine writes a [Serializable] class of the game's own as its fields, even when it is a collection.
                if (objectType.IsClass && !objectType.IsArray && typeof(System.Collections.IEnumerable).IsAssignableFrom(objectType)
                    && objectType.IsDefined(typeof(SerializableAttribute), false) && !(objectType.Namespace ?? "").StartsWith("System"))
                {
                    return CreateObjectContract(objectType);
                }
                return base.CreateContract(objectType);
            }
        }

        private class ObjectReader : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type != JTokenType.Object)
                {
                    return null;
                }
                JObject o = (JObject)token;
                JToken r;
                if (o.TryGetValue("$ref", out r))
                {
                    string path = (string)r;
                    Object local;
                    if (path.StartsWith("#"))
                    {
                        return localObjects.TryGetValue(path.Substring(1), out local) ? local : null;
                    }
                    return Resources.Load(path, objectType);
                }
                if (o.TryGetValue("instanceID", out r) && o.Count == 1)
                {
                    return null;
                }
                return Create(o, objectType, null);
            }
        }

        private class ObjectWriter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override bool CanRead { get { return false; } }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) { throw new NotSupportedException(); }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(Object.IsAlive((Object)value) ? ((Object)value).GetInstanceID() : 0);
                writer.WriteEndObject();
            }
        }

        private class TypeBinder : ISerializationBinder
        {
            public Type BindToType(string assemblyName, string typeName) { return SerializedData.FindType(typeName); }
            public void BindToName(Type serializedType, out string assemblyName, out string typeName) { assemblyName = null; typeName = serializedType.FullName; }
        }

        private static JsonSerializer reader, writer, typedWriter;

        /// <summary>Objects of the file being read that carry an "$id", for {"$ref": "#id"} within that file.</summary>
        private static readonly Dictionary<string, Object> localObjects = new Dictionary<string, Object>();

        internal static JsonSerializer Reader()
        {
            if (reader == null)
            {
                reader = JsonSerializer.Create(new JsonSerializerSettings
                {
                    ContractResolver = new FieldResolver(new ObjectReader()),
                    ObjectCreationHandling = ObjectCreationHandling.Replace,
                    TypeNameHandling = TypeNameHandling.Auto,
                    MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead,
                    SerializationBinder = new TypeBinder(),
                    MissingMemberHandling = MissingMemberHandling.Ignore,
                    NullValueHandling = NullValueHandling.Include,
                });
            }
            return reader;
        }

        internal static JsonSerializer Writer()
        {
            if (writer == null)
            {
                writer = JsonSerializer.Create(new JsonSerializerSettings
                {
                    ContractResolver = new FieldResolver(new ObjectWriter()),
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                });
            }
            return writer;
        }

        /// <summary>For a [SerializeReference] field: each value is written with its own class ("$type"), which the reader restores.</summary>
        private static JsonSerializer TypedWriter()
        {
            if (typedWriter == null)
            {
                typedWriter = JsonSerializer.Create(new JsonSerializerSettings
                {
                    ContractResolver = new FieldResolver(new ObjectWriter()),
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    TypeNameHandling = TypeNameHandling.Objects,
                    SerializationBinder = new TypeBinder(),
                });
            }
            return typedWriter;
        }

        internal static JObject FieldsOf(object obj, JsonSerializer serializer)
        {
            JObject o = new JObject();
            foreach (FieldInfo f in SerializedData.SerializedFields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                o[f.Name] = v == null ? JValue.CreateNull() : JToken.FromObject(v, f.IsDefined(typeof(SerializeReference), false) ? TypedWriter() : serializer);
            }
            return o;
        }

        internal static void Populate(JObject o, object target)
        {
            using (JsonReader r = o.CreateReader())
            {
                Reader().Populate(r, target);
            }
        }

        internal static Object Create(JObject o, Type requested, string assetName)
        {
            JToken typeName;
            Type type = requested;
            if (o.TryGetValue("$type", out typeName))
            {
                type = SerializedData.FindType((string)typeName) ?? requested;
            }
            if (type.IsAbstract || type == typeof(Object))
            {
                throw new InvalidOperationException("Asset " + assetName + " needs a \"$type\" for " + type.Name);
            }
            JToken nameToken, idToken;
            string name = o.TryGetValue("name", out nameToken) ? (string)nameToken : assetName;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.Construct(type);
                so.name = name ?? "";
                if (o.TryGetValue("$id", out idToken))
                {
                    localObjects[(string)idToken] = so;
                }
                Populate(o, so);
                SerializedData.FillNullFields(so);
                ScriptableObject.Awaken(so);
                return so;
            }
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                throw new NotSupportedException("Inline " + type.Name + " in asset data is not supported by the stand-in");
            }
            Object plain = (Object)SerializedData.create(type);
            plain.name = name ?? "";
            if (o.TryGetValue("$id", out idToken))
            {
                localObjects[(string)idToken] = plain;
            }
            Populate(o, plain);
            return plain;
        }

        internal static Object LoadFile(string path, Type type)
        {
            string basePath = Path.Combine(Resources.Root, path);
            string json = basePath + ".json";
            if (type != typeof(TextAsset) && File.Exists(json))
            {
                Dictionary<string, Object> outer = new Dictionary<string, Object>(localObjects);
                localObjects.Clear();
                try
                {
                    return Create(JObject.Parse(File.ReadAllText(json)), type, Path.GetFileName(path));
                }
                finally
                {
                    localObjects.Clear();
                    foreach (KeyValuePair<string, Object> p in outer)
                    {
                        localObjects[p.Key] = p.Value;
                    }
                }
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string dir = Path.GetDirectoryName(basePath);
                if (Directory.Exists(dir))
                {
                    string file = Directory.GetFiles(dir, Path.GetFileName(basePath) + ".*").FirstOrDefault();
                    if (file != null)
                    {
                        TextAsset t = new TextAsset(File.ReadAllText(file));
                        t.name = Path.GetFileName(path);
                        return t;
                    }
                }
            }
            return null;
        }
    }
}
