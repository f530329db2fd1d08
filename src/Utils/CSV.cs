/*
 * Parses CRLF-separated CSV with a header row into one dictionary per data row, keyed by header
 * names. Commas inside double quotes do not split fields.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace ZalveTec.Utils
{
    public static class CSV
    {
        /// <summary>
        /// Matches a comma only when an even number of quotes follows it to the end of the line,
        /// meaning it lies outside any quoted field.
        /// </summary>
        private static string SPLIT_RE = @",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";
        private static string LINE_SPLIT_RE = @"\r\n";

        public static List<Dictionary<string, string>> Read(string text)
        {
            var list = new List<Dictionary<string, string>>();
            var lines = Regex.Split(text, LINE_SPLIT_RE);
            // Text with no CRLF, even a lone header, returns an empty list.
            if (lines.Length <= 1) return list;

            var header = Regex.Split(lines[0], SPLIT_RE);
            // Stops before the last piece only when it is empty, as when the text ends with CRLF.
            var end = lines[lines.Length - 1].Length == 0 ? lines.Length - 1 : lines.Length;
            for (var i = 1; i < end; i++)
            {
                var values = Regex.Split(lines[i], SPLIT_RE);
                var entry = new Dictionary<string, string>();
                // Each row needs at least as many fields as the header or values[j] throws; extra
                // fields are ignored. A repeated header name makes Add throw.
                for (var j = 0; j < header.Length; j++)
                {
                    var value = values[j];
                    if (value.Length > 1)
                    {
                        // Removes the first and last characters, so "\"a\"\"b\"" becomes a""b and
                        // then a"b.
                        if (value[0] == '"')
                            value = value.Substring(1, value.Length - 2);
                        value = value.Replace("\"\"", "\"");
                    }

                    entry.Add(header[j], value);
                }

                list.Add(entry);
            }

            return list;
        }
    }
}
