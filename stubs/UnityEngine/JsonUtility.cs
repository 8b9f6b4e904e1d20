// Stand-in for UnityEngine.JsonUtility: Unity's serializer rules (public or [SerializeField] instance
// fields, [Serializable] nested types, List<T> and arrays, enums as numbers, no properties, engine
// object references left out) over reflection; the JSON text is read by the MiniJSON stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            StringBuilder json = new StringBuilder();
            WriteObject(json, obj, 0);
            return json.ToString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        // Fields missing from the text keep the values the type's constructor gives them.
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            Dictionary<string, object> values = Facebook.MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
            if (values == null)
            {
                throw new ArgumentException("JSON parse error: Invalid value.");
            }
            // Any type is built through Create here, MonoBehaviour and ScriptableObject included.
            // Unity's FromJson throws an ArgumentException for those types and expects
            // FromJsonOverwrite instead.
            return Fill(Create(type), values);
        }

        // Base class fields first, in declaration order; the engine's own classes are not walked.
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !(t.IsClass && t.Namespace == "UnityEngine"); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                        && IsSupported(field.FieldType, true))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool IsSupported(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            }
            if (ElementType(type) != null)
            {
                return allowCollection && IsSupported(ElementType(type), false);
            }
            if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract)
            {
                return false;
            }
            // Vector2, Vector3, Quaternion, Color and the other engine structs are written field by field.
            return type.IsValueType && type.Namespace == "UnityEngine"
                || type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        private static object Create(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            bool hasConstructor = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            return hasConstructor ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static void WriteObject(StringBuilder json, object obj, int depth)
        {
            json.Append('{');
            bool first = true;
            foreach (FieldInfo field in depth > MaxDepth ? new FieldInfo[0] : Fields(obj.GetType()))
            {
                if (!first)
                {
                    json.Append(',');
                }
                first = false;
                WriteString(json, field.Name);
                json.Append(':');
                WriteValue(json, field.GetValue(obj), field.FieldType, depth);
            }
            json.Append('}');
        }

        // Null strings, lists and nested objects are written empty, as Unity does.
        private static void WriteValue(StringBuilder json, object value, Type type, int depth)
        {
            Type elementType = ElementType(type);
            if (type == typeof(string))
            {
                WriteString(json, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                json.Append((bool)value ? "true" : "false");
            }
            else if (type == typeof(float))
            {
                json.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double))
            {
                json.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type.IsEnum || type == typeof(char))
            {
                json.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (type.IsPrimitive)
            {
                json.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (elementType != null)
            {
                json.Append('[');
                int count = 0;
                foreach (object item in (IEnumerable)value ?? new object[0])
                {
                    if (count++ > 0)
                    {
                        json.Append(',');
                    }
                    WriteValue(json, item, elementType, depth);
                }
                json.Append(']');
            }
            else
            {
                WriteObject(json, value ?? Create(type), depth + 1);
            }
        }

        private static void WriteString(StringBuilder json, string text)
        {
            json.Append(JsonSerializer.Serialize(text, Facebook.MiniJSON.Json.Options));
        }

        private static object Fill(object target, Dictionary<string, object> values)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                if (values.TryGetValue(field.Name, out object value))
                {
                    field.SetValue(target, ToType(value, field.FieldType, field.GetValue(target)));
                }
            }
            return target;
        }

        // A JSON null, or a value of the wrong kind, leaves the current value.
        private static object ToType(object value, Type type, object current)
        {
            Type elementType = ElementType(type);
            if (value == null || value is string != (type == typeof(string)) || value is bool != (type == typeof(bool)))
            {
                return current;
            }
            if (type == typeof(string) || type == typeof(bool))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (type.IsPrimitive)
            {
                return value is IList || value is IDictionary ? current : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            if (elementType != null)
            {
                if (!(value is List<object> items))
                {
                    return current;
                }
                IList result = type.IsArray ? (IList)Array.CreateInstance(elementType, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = ToType(items[i], elementType, elementType.IsValueType ? Activator.CreateInstance(elementType) : null);
                    if (type.IsArray)
                    {
                        result[i] = item;
                    }
                    else
                    {
                        result.Add(item);
                    }
                }
                return result;
            }
            return value is Dictionary<string, object> fields ? Fill(current ?? Create(type), fields) : current;
        }
    }
}
