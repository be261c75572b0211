// Stand-in for the MiniJSON helper the game's Parser calls: Json.Serialize / Json.Deserialize on top of System.Text.Json.
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        private static readonly JsonWriterOptions WriterOptions = new JsonWriterOptions
        {
            Indented = false,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static string Serialize(object obj)
        {
            var buffer = new ArrayBufferWriter<byte>();
            using (var writer = new Utf8JsonWriter(buffer, WriterOptions))
            {
                WriteValue(writer, obj);
            }
            return Encoding.UTF8.GetString(buffer.WrittenSpan);
        }

        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return ReadValue(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static void WriteValue(Utf8JsonWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.WriteNullValue(); break;
                case bool b: writer.WriteBooleanValue(b); break;
                case string s: writer.WriteStringValue(s); break;
                case char c: writer.WriteStringValue(c.ToString()); break;
                case float f: WriteFloating(writer, f, f.ToString("R", CultureInfo.InvariantCulture)); break;
                case double d: WriteFloating(writer, d, d.ToString("R", CultureInfo.InvariantCulture)); break;
                case decimal m: writer.WriteNumberValue(m); break;
                case sbyte n: writer.WriteNumberValue(n); break;
                case byte n: writer.WriteNumberValue(n); break;
                case short n: writer.WriteNumberValue(n); break;
                case ushort n: writer.WriteNumberValue(n); break;
                case int n: writer.WriteNumberValue(n); break;
                case uint n: writer.WriteNumberValue(n); break;
                case long n: writer.WriteNumberValue(n); break;
                case ulong n: writer.WriteNumberValue(n); break;
                case IDictionary dict:
                    writer.WriteStartObject();
                    foreach (DictionaryEntry entry in dict)
                    {
                        writer.WritePropertyName(entry.Key.ToString());
                        WriteValue(writer, entry.Value);
                    }
                    writer.WriteEndObject();
                    break;
                case IEnumerable list:
                    writer.WriteStartArray();
                    foreach (object item in list) WriteValue(writer, item);
                    writer.WriteEndArray();
                    break;
                default: writer.WriteStringValue(value.ToString()); break;
            }
        }

        private static void WriteFloating(Utf8JsonWriter writer, double value, string text)
        {
            // NaN and infinities are written as 0.0, and a whole value such as 3 as 3.0, so
            // ReadValue returns floats as doubles; MiniJSON instead writes the ToString("R") text
            // unchanged, NaN and 3 included.
            if (double.IsNaN(value) || double.IsInfinity(value)) text = "0.0";
            else if (text.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) text += ".0";
            writer.WriteRawValue(text, skipInputValidation: true);
        }

        private static object ReadValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty prop in element.EnumerateObject()) dict[prop.Name] = ReadValue(prop.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray()) list.Add(ReadValue(item));
                    return list;
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number:
                    string raw = element.GetRawText();
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out long l)) return l;
                    return element.GetDouble();
                default: return null;
            }
        }
    }
}
