// Stand-in for the Facebook SDK's MiniJSON (Facebook.MiniJSON): JSON text to and from dictionaries
// (Dictionary<string, object>), lists (List<object>), strings, numbers (long or double), bools and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// Null when the text is not valid JSON.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                int pos = 0;
                object value = ParseValue(json, ref pos);
                SkipSpace(json, ref pos);
                return pos == json.Length ? value : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            var sb = new StringBuilder();
            Write(obj, sb);
            return sb.ToString();
        }

        private static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
            {
                pos++;
            }
        }

        private static object ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            char c = s[pos];
            if (c == '{')
            {
                var dict = new Dictionary<string, object>();
                pos++;
                SkipSpace(s, ref pos);
                if (s[pos] == '}')
                {
                    pos++;
                    return dict;
                }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    string key = ParseString(s, ref pos);
                    SkipSpace(s, ref pos);
                    Expect(s, ref pos, ':');
                    dict[key] = ParseValue(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (s[pos] == '}')
                    {
                        pos++;
                        return dict;
                    }
                    Expect(s, ref pos, ',');
                }
            }
            if (c == '[')
            {
                var list = new List<object>();
                pos++;
                SkipSpace(s, ref pos);
                if (s[pos] == ']')
                {
                    pos++;
                    return list;
                }
                while (true)
                {
                    list.Add(ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (s[pos] == ']')
                    {
                        pos++;
                        return list;
                    }
                    Expect(s, ref pos, ',');
                }
            }
            if (c == '"')
            {
                return ParseString(s, ref pos);
            }
            foreach (var literal in new[] { "true", "false", "null" })
            {
                if (string.CompareOrdinal(s, pos, literal, 0, literal.Length) == 0)
                {
                    pos += literal.Length;
                    return literal == "null" ? null : (object)(literal == "true");
                }
            }
            int start = pos;
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0)
            {
                pos++;
            }
            string number = s.Substring(start, pos - start);
            if (number.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
            {
                return long.Parse(number, CultureInfo.InvariantCulture);
            }
            return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static void Expect(string s, ref int pos, char c)
        {
            if (s[pos] != c)
            {
                throw new FormatException();
            }
            pos++;
        }

        private static string ParseString(string s, ref int pos)
        {
            Expect(s, ref pos, '"');
            var sb = new StringBuilder();
            while (s[pos] != '"')
            {
                char c = s[pos++];
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                c = s[pos++];
                switch (c)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: sb.Append(c); break;
                }
            }
            pos++;
            return sb.ToString();
        }

        private static void Write(object obj, StringBuilder sb)
        {
            if (obj == null)
            {
                sb.Append("null");
            }
            else if (obj is string || obj is char || obj is Enum)
            {
                WriteString(obj.ToString(), sb);
            }
            else if (obj is bool)
            {
                sb.Append((bool)obj ? "true" : "false");
            }
            else if (obj is IDictionary)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in (IDictionary)obj)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    WriteString(entry.Key.ToString(), sb);
                    sb.Append(':');
                    Write(entry.Value, sb);
                }
                sb.Append('}');
            }
            else if (obj is IList)
            {
                sb.Append('[');
                bool first = true;
                foreach (object item in (IList)obj)
                {
                    if (!first)
                    {
                        sb.Append(',');
                    }
                    first = false;
                    Write(item, sb);
                }
                sb.Append(']');
            }
            else if (obj is float || obj is double || obj is decimal)
            {
                sb.Append(Convert.ToDouble(obj).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (obj is IConvertible)
            {
                sb.Append(((IConvertible)obj).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(obj.ToString(), sb);
            }
        }

        private static void WriteString(string s, StringBuilder sb)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
