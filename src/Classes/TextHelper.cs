/*
 * Finds a key in text and returns what lies between the next opening marker and the closing marker
 * after it, as a string or as an int with a fallback. FindKey does the whole-key matching for
 * every lookup, and the private ExtractString does the cutting. The line-list readers take the
 * first line that begins with the key and pass it to ExtractString. The int readers parse that
 * string and fall back to the caller's default.
 */
using System;
using System.Collections.Generic;

namespace App
{
    /// <summary>
    /// Reads the key=value lines of the level files, the saved game, the state file and the history entries.
    /// A key matches whole: h1 does not read h10=..., ck1_1 not ck1_10. What is absent gives "" or the default.
    /// </summary>
    public static class TextHelper
    {
        /// <summary>
        /// StringSplitOptions.None keeps empty entries, so "a;;b" split on ";" gives three items
        /// and an empty text gives one empty item.
        /// </summary>
        public static List<string> SplitString(string text, string separator)
        {
            return new List<string>(text.Split(new string[] { separator }, StringSplitOptions.None));
        }

        public static string Escape(string text)
        {
            // Percent-encodes everything outside the unreserved characters, so "a=b;c" becomes
            // "a%3Db%3Bc" and holds no '=' or ';' of its own.
            return Uri.EscapeDataString(text);
        }

        public static string GetTagValue(string line, string tag, string open, string close)
        {
            return ExtractString(line, tag, open, close);
        }

        public static string ExtractString(string data, string tag, string open, string close)
        {
            return ExtractString(data, tag, open, close, 0);
        }

        public static int ExtractInt(string data, string tag, string open, string close, int defaultValue, int startIndex)
        {
            return ExtractNumber(data, tag, open, close, defaultValue, startIndex);
        }

        public static int ExtractNumber(string data, string tag, string open, string close, int defaultValue, int startIndex)
        {
            int value;
            // int.TryParse allows white space around the digits and a leading sign, so " 7" gives
            // 7, while "7.5" or "" gives defaultValue.
            return int.TryParse(ExtractString(data, tag, open, close, startIndex), out value) ? value : defaultValue;
        }

        public static string ExtractKey(List<string> lines, string key, string open, string close, bool trim)
        {
            return GetStringValue(lines, key, open, close, trim);
        }

        public static string GetStringValue(List<string> lines, string key, string open, string close, bool trim)
        {
            foreach (string line in lines)
            {
                // A line counts only when its first whole-key match is at position 0; "x=1 h1=2"
                // is passed over when looking for h1, even though it holds the key.
                if (line != null && FindKey(line, key, 0) == 0)
                {
                    string value = ExtractString(line, key, open, close);
                    return trim ? value.Trim() : value;
                }
            }
            return "";
        }

        public static int GetIntValue(List<string> lines, string key, string open, string close, int defaultValue, bool trim)
        {
            int value;
            return int.TryParse(GetStringValue(lines, key, open, close, trim), out value) ? value : defaultValue;
        }

        private static string ExtractString(string data, string tag, string open, string close, int startIndex)
        {
            // A null text is treated like a text without the key.
            int at = data == null ? -1 : FindKey(data, tag, startIndex);
            if (at < 0)
            {
                return "";
            }
            // The opening marker is searched for from just after the key, so it need not touch it:
            // key "h1", open "=" and close ";" read "h1 =5;" as "5".
            int start = data.IndexOf(open, at + tag.Length, StringComparison.Ordinal);
            if (start < 0)
            {
                return "";
            }
            start += open.Length;
            int end = data.IndexOf(close, start, StringComparison.Ordinal);
            // Without a closing marker the rest of the text is the value, so "h1=5" with close ";"
            // still gives "5".
            return end < 0 ? data.Substring(start) : data.Substring(start, end - start);
        }

        private static int FindKey(string data, string key, int startIndex)
        {
            int at = data.IndexOf(key, startIndex, StringComparison.Ordinal);
            while (at >= 0)
            {
                int after = at + key.Length;
                // Worked case: in "h10=3;h1=4" the hit for h1 at 0 is followed by '0' and
                // rejected, the search goes on one character later and accepts the hit at 6, so
                // the value read is "4".
                if ((at == 0 || !IsKeyChar(data[at - 1])) && (after == data.Length || !IsKeyChar(data[after])))
                {
                    return at;
                }
                at = data.IndexOf(key, at + 1, StringComparison.Ordinal);
            }
            return -1;
        }

        private static bool IsKeyChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }
    }
}
