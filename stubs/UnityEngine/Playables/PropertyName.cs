// Stand-in for the engine's PropertyName (real: a name compared by value; in data it is written as a plain string).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the name itself, with null taken as empty, and compares and hashes by that string,
    /// unlike Unity, which holds an integer id made from the name.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(PropertyName.Converter))]
    public struct PropertyName : IEquatable<PropertyName>
    {
        [SerializeField] private string m_Name;

        public PropertyName(string name)
        {
            m_Name = name ?? "";
        }

        public PropertyName(PropertyName other)
        {
            m_Name = other.m_Name;
        }

        private string value { get { return m_Name ?? ""; } }

        public static bool IsNullOrEmpty(PropertyName prop)
        {
            return prop.value.Length == 0;
        }

        public static implicit operator PropertyName(string name)
        {
            return new PropertyName(name);
        }

        public static bool operator ==(PropertyName lhs, PropertyName rhs)
        {
            return lhs.value == rhs.value;
        }

        public static bool operator !=(PropertyName lhs, PropertyName rhs)
        {
            return lhs.value != rhs.value;
        }

        public bool Equals(PropertyName other)
        {
            return this == other;
        }

        public override bool Equals(object other)
        {
            return other is PropertyName && this == (PropertyName)other;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value;
        }

        /// <summary>Reads a PropertyName from a string (or from {"m_Name": ...}) and writes it as a string.</summary>
        private class Converter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(PropertyName);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // The object form is read through its m_Name field, and a missing field gives an
                // empty name.
                if (reader.TokenType == JsonToken.StartObject)
                {
                    Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Load(reader);
                    return new PropertyName((string)o["m_Name"]);
                }
                return new PropertyName(reader.TokenType == JsonToken.Null ? "" : Convert.ToString(reader.Value));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((PropertyName)value).ToString());
            }
        }
    }
}
