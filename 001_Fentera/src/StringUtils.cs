/*
 * Filters a value by search terms. The value passes only if it contains every plain term and none
 * of the terms prefixed with '-'.
 */
using System.Linq;

public static class StringUtils
{
    public static bool Search(string[] a_searchStrings, string a_value)
    {
        if (a_searchStrings != null && a_searchStrings.Length > 0)
        {
            // Only the value is lowercased, not the terms, so a term that has capitals never
            // matches. A null or empty term list accepts any value.
            string value = a_value.ToLower();
            foreach (string term in a_searchStrings)
            {
                string validatedTerm = term;
                bool exclusive = term.First() == '-';

                if (exclusive)
                {
                    validatedTerm = term.Substring(1);
                }

                var contains = string.IsNullOrEmpty(validatedTerm) ? false : value.Contains(validatedTerm);

                // A missing plain term or a present excluded term rejects the value. For example,
                // "sword" and "-rusty" accept "Old Sword" but reject "Rusty Sword".
                if (contains == exclusive)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
