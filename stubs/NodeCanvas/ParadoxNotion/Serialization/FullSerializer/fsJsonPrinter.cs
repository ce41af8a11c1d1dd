// Stand-in for FullSerializer's fsJsonPrinter: fsData is written as JSON text by System.Text.Json's Utf8JsonWriter.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public static class fsJsonPrinter
    {
        public static string PrettyJson(fsData a_data)
        {
            return Print(a_data, true);
        }

        public static string CompressedJson(fsData a_data)
        {
            return Print(a_data, false);
        }

        private static string Print(fsData a_data, bool a_indented)
        {
            using (var stream = new MemoryStream())
            {
                var options = new JsonWriterOptions { Indented = a_indented, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    Write(writer, a_data);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter a_writer, fsData a_data)
        {
            switch (a_data == null ? fsDataType.Null : a_data.Type)
            {
                case fsDataType.Null: a_writer.WriteNullValue(); break;
                case fsDataType.Boolean: a_writer.WriteBooleanValue(a_data.AsBool); break;
                case fsDataType.Int64: a_writer.WriteNumberValue(a_data.AsInt64); break;
                case fsDataType.String: a_writer.WriteStringValue(a_data.AsString); break;
                case fsDataType.Double:
                    {
                        double d = a_data.AsDouble;
                        if (double.IsNaN(d) || double.IsInfinity(d))
                        {
                            // NaN and infinities are written as quoted JSON strings, so they parse
                            // back as strings. FullSerializer writes them unquoted and reads them
                            // back as doubles.
                            a_writer.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
                            break;
                        }
                        string text = d.ToString("R", CultureInfo.InvariantCulture);
                        if (text.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) { text += ".0"; }
                        a_writer.WriteRawValue(text, true);
                        break;
                    }
                case fsDataType.Object:
                    a_writer.WriteStartObject();
                    foreach (var pair in a_data.AsDictionary)
                    {
                        a_writer.WritePropertyName(pair.Key);
                        Write(a_writer, pair.Value);
                    }
                    a_writer.WriteEndObject();
                    break;
                default:
                    a_writer.WriteStartArray();
                    foreach (var item in a_data.AsList)
                    {
                        Write(a_writer, item);
                    }
                    a_writer.WriteEndArray();
                    break;
            }
        }
    }
}
