// Stand-in for Unity's UnityEngine.JsonUtility.ToJson: the fields Unity would serialize, written as JSON.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            if (obj == null)
            {
                return "";
            }
            var stream = new MemoryStream();
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var writer = new Utf8JsonWriter(stream, options))
            {
                WriteObject(writer, obj, 0);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            w.WriteStartObject();
            foreach (FieldInfo f in SerializedData.SerializedFields(obj.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, object v, Type type, int depth)
        {
            switch (v)
            {
                case Object o:
                    w.WriteStartObject();
                    w.WriteNumber("instanceID", Object.IsNull(o) ? 0 : o.GetInstanceID());
                    w.WriteEndObject();
                    return;
                case bool b:
                    w.WriteBooleanValue(b);
                    return;
                case string s:
                    w.WriteStringValue(s);
                    return;
                case float f when float.IsFinite(f):
                    w.WriteNumberValue(f);
                    return;
                case double d when double.IsFinite(d):
                    w.WriteNumberValue(d);
                    return;
                case float _:
                case double _:
                    w.WriteRawValue(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture), true);
                    return;
                case Enum e:
                    w.WriteNumberValue(Convert.ToInt64(e));
                    return;
                case char c:
                    w.WriteNumberValue(c);
                    return;
                case ulong u:
                    w.WriteNumberValue(u);
                    return;
                case IConvertible n when type.IsPrimitive:
                    w.WriteNumberValue(n.ToInt64(null));
                    return;
                case IList list:
                    w.WriteStartArray();
                    Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    foreach (object item in list)
                    {
                        WriteValue(w, item, element, depth);
                    }
                    w.WriteEndArray();
                    return;
            }
            if (v == null)
            {
                if (type == typeof(string))
                {
                    w.WriteStringValue("");
                }
                else if (type.IsArray || SerializedData.IsList(type))
                {
                    w.WriteStartArray();
                    w.WriteEndArray();
                }
                else
                {
                    // A null field of a custom class type is written as an empty object here;
                    // Unity's serializer writes a default instance with all of its serialized
                    // fields instead.
                    w.WriteStartObject();
                    if (typeof(Object).IsAssignableFrom(type))
                    {
                        w.WriteNumber("instanceID", 0);
                    }
                    w.WriteEndObject();
                }
                return;
            }
            if (depth > 10)
            {
                w.WriteStartObject();
                w.WriteEndObject();
                return;
            }
            WriteObject(w, v, depth);
        }
    }
}
