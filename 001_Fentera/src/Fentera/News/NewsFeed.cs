/*
 * Turns the news feed's JSON text into an array of entries with FullSerializer's parser. The root
 * must be an object, and its "entries" list is read in order. Each object item becomes an entry
 * whose four fields are read by GetString. Malformed items are dropped rather than failing the
 * whole feed.
 */
using System.Collections.Generic;
using ParadoxNotion.Serialization.FullSerializer;

namespace Fentera.News
{
    /// <summary>
    /// The entries of the news feed, in the order they are shown.
    /// </summary>
    public class NewsFeed
    {
        public NewsFeedEntry[] Entries;

        /// <summary>
        /// Reads a feed from its JSON form:
        /// { "entries": [ { "title": "", "contents": "", "linkButtonText": "", "linkURL": "" } ] }.
        /// Entries without a title are skipped. Throws on text that is not JSON of that form.
        /// </summary>
        public static NewsFeed FromJson(string a_json)
        {
            fsData data;
            fsResult result = fsJsonParser.Parse(a_json, out data);
            if (result.Failed)
            {
                // FormattedMessages carries the parser's own error text into the exception.
                throw new System.FormatException(result.FormattedMessages);
            }
            if (data == null || !data.IsDictionary)
            {
                throw new System.FormatException("The news feed is not a JSON object");
            }

            List<NewsFeedEntry> entries = new List<NewsFeedEntry>();
            fsData entriesData;
            // A missing "entries" key, or one that is not a list, is not an error: the feed then
            // comes back with an empty Entries array.
            if (data.AsDictionary.TryGetValue("entries", out entriesData) && entriesData.IsList)
            {
                foreach (fsData entryData in entriesData.AsList)
                {
                    // Items that are not objects, such as a bare string or number, are skipped
                    // without notice.
                    if (!entryData.IsDictionary)
                    {
                        continue;
                    }

                    Dictionary<string, fsData> fields = entryData.AsDictionary;
                    NewsFeedEntry entry = new NewsFeedEntry()
                    {
                        Title = GetString(fields, "title"),
                        Contents = GetString(fields, "contents"),
                        LinkButtonText = GetString(fields, "linkButtonText"),
                        LinkURL = GetString(fields, "linkURL")
                    };
                    if (!string.IsNullOrEmpty(entry.Title))
                    {
                        entries.Add(entry);
                    }
                }
            }

            return new NewsFeed() { Entries = entries.ToArray() };
        }

        private static string GetString(Dictionary<string, fsData> a_fields, string a_key)
        {
            fsData value;
            // A missing key and a value of another JSON type, e.g. "title": 5, both give
            // string.Empty. Fields are therefore never null, and such a title makes FromJson skip
            // the entry.
            if (a_fields.TryGetValue(a_key, out value) && value.IsString)
            {
                return value.AsString;
            }
            return string.Empty;
        }
    }
}
