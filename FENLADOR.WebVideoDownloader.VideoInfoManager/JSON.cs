using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FENLADOR.WebVideoDownloader.VideoInfoManager
{
    /// <summary>
    /// JSON class. Contains JSON utilities.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Unescapes Unicode chars and decodes JSON escaped symbols. 
        /// </summary>
        /// <param name="escapedString">JSON string.</param>
        /// <returns>String with unescaped symbols</returns>
        public static string JSONUnescape(string escapedString)
        {
            // Unicode escapes are decoded first; a decoded backslash can then be read as part of a
            // simple escape in the next step.
            escapedString = UnescapeUnicodeChars(escapedString);
            escapedString = ReplaceEscapeChars(escapedString);
            return escapedString;
        }

        /// <summary>
        /// Extracts value for specified key.
        /// </summary>
        /// <param name="jsonString">The JSON string.</param>
        /// <param name="key">The key.</param>
        /// <param name="unescape">if set to <c>true</c> try to unsecape extracted string.</param>
        /// <returns></returns>
        public static string ExtractJSONValue(this string jsonString, string key, bool unescape)
        {
            StringBuilder sb = new StringBuilder();
            // Only matches a key written with no whitespace around the colon and a string value,
            // e.g. "title":"abc".
            key = "\"" + key + "\":\"";

            int start = jsonString.IndexOf(key);
            if (start < 0)
            { throw new KeyNotFoundException(string.Format("Key {0} not found.", key)); }
            start += key.Length;
            // Stops at the first unescaped quote; an escape is copied with the char after it, so
            // \" stays in the value. No closing quote runs past the end and throws.
            while (!jsonString[start].Equals('\"'))
            {
                if (jsonString[start].Equals('\\'))
                { sb.Append(jsonString[start++]); }
                sb.Append(jsonString[start++]);
            }

            if (unescape)
            { sb = new StringBuilder(JSONUnescape(sb.ToString())); }

            return sb.ToString();
        }

        /// <summary>
        /// Replace JSON escape chars with their values.
        /// </summary>
        /// <param name="jsonString">The JSON string.</param>
        /// <returns></returns>
        private static string ReplaceEscapeChars(string jsonString)
        {
            // The combined pair is replaced before the single escapes so one line break is
            // produced, not two.
            jsonString = jsonString.Replace("\\r\\n", Environment.NewLine);
            jsonString = jsonString.Replace("\\r", Environment.NewLine);
            jsonString = jsonString.Replace("\\n", Environment.NewLine);
            // Tabs become a single space rather than a tab character.
            jsonString = jsonString.Replace("\\t", " ");
            jsonString = jsonString.Replace("\\\"", "\"");
            jsonString = jsonString.Replace("\\'", "'");
            // Replacing double backslashes before \/ means an escaped backslash followed by / can
            // be turned into a plain slash.
            jsonString = jsonString.Replace("\\\\", "\\");
            jsonString = jsonString.Replace("\\/", "/");
            return jsonString;
        }

        /// <summary>
        /// Unescape unicode chars.
        /// </summary>
        /// <param name="jsonString">The JSON string.</param>
        /// <returns>String with unescaped unicode chars</returns>
        private static string UnescapeUnicodeChars(string jsonString)
        {
            int i = 0;
            // Stops one short of the end so jsonString[i + 1] is always in range.
            while (i < jsonString.Length - 1)
            {
                if ((jsonString[i] == '\\') && (jsonString[i + 1] == 'u'))
                {
                    string s = string.Empty;
                
                    try
                    {
                        s += Convert.ToString(Convert.ToChar(int.Parse(jsonString.Substring(i + 2, 4), System.Globalization.NumberStyles.HexNumber)));
                    }
                    catch
                    {
                        i++;
                        continue;
                    }
    
                    // The decoded char is inserted before the six-char escape, which is then
                    // removed, so the string shrinks by five.
                    jsonString = jsonString.Insert(i, s);
                    jsonString = jsonString.Remove(i + s.Length, 6);
                }
                i++;
            }

            return jsonString;
        }
    }
}
