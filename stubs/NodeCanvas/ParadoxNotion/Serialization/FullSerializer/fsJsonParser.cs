// Stand-in for FullSerializer's fsJsonParser: JSON text is parsed by System.Text.Json into fsData.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public static class fsJsonParser
    {
        /// <summary>
        /// JsonDocument's default depth limit of 64 applies, so more deeply nested input fails
        /// here. Bare NaN, Infinity and -Infinity tokens are also rejected as invalid JSON.
        /// FullSerializer's own recursive parser has no such depth limit and reads those tokens as
        /// doubles.
        /// </summary>
        private static readonly JsonDocumentOptions s_options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        public static fsResult Parse(string a_input, out fsData a_data)
        {
            if (string.IsNullOrEmpty(a_input))
            {
                a_data = default(fsData);
                return fsResult.Fail("No input");
            }

            try
            {
                using (var document = JsonDocument.Parse(a_input, s_options))
                {
                    a_data = Convert(document.RootElement);
                }
                return fsResult.Success;
            }
            catch (JsonException e)
            {
                a_data = null;
                return fsResult.Fail(e.Message);
            }
        }

        public static fsData Parse(string a_input)
        {
            fsData data;
            Parse(a_input, out data).AssertSuccess();
            return data;
        }

        private static fsData Convert(JsonElement a_element)
        {
            switch (a_element.ValueKind)
            {
                case JsonValueKind.Object:
                    {
                        var data = fsData.CreateDictionary();
                        var dict = data.AsDictionary;
                        foreach (var property in a_element.EnumerateObject())
                        {
                            dict[property.Name] = Convert(property.Value);
                        }
                        return data;
                    }
                case JsonValueKind.Array:
                    {
                        var data = fsData.CreateList(a_element.GetArrayLength());
                        var list = data.AsList;
                        foreach (var item in a_element.EnumerateArray())
                        {
                            list.Add(Convert(item));
                        }
                        return data;
                    }
                case JsonValueKind.String: return new fsData(a_element.GetString());
                case JsonValueKind.True: return new fsData(true);
                case JsonValueKind.False: return new fsData(false);
                case JsonValueKind.Number:
                    {
                        string raw = a_element.GetRawText();
                        long i;
                        if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && a_element.TryGetInt64(out i))
                        {
                            return new fsData(i);
                        }
                        return new fsData(a_element.GetDouble());
                    }
                default: return new fsData();
            }
        }
    }
}
