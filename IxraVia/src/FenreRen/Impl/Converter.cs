/*
 * Turns objects into JSON text and back again through reflection on public instance fields.
 * Serialize writes recursively and picks a form by the value's runtime type. Deserialize first
 * parses the whole text into a tree of Dictionary<string, object>, List<object>, string, double,
 * bool and null, rejects anything after the value, and then ToType walks that tree against the
 * target type, creating objects and containers as it goes. Numbers are always parsed as double and
 * only converted to a field's type at that second stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using FenreRen.Impl.Helpers;

namespace FenreRen.Impl
{
    /// <summary>
    /// A small JSON converter of public fields: objects by their fields' names, strings, numbers,
    /// booleans and null, and when read, JSON arrays as lists and arrays. Keys with no field are
    /// skipped.
    /// </summary>
    public static class Converter
    {
        public static string Serialize(object value)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        public static T Deserialize<T>(string json)
        {
            int pos = 0;
            object tree = Parse(json, ref pos);
            // Trailing whitespace is allowed, but anything else is not: for "{}x", pos stops at 2
            // while the length is 3, so a FormatException is thrown.
            SkipWhite(json, ref pos);
            if (pos != json.Length)
                throw new FormatException("text after the JSON value at " + pos);
            // The cast to T works because ToType builds an instance of typeof(T) or returns null.
            return (T)ToType(tree, typeof(T));
        }

        private static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string)
            {
                WriteString(sb, (string)value);
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is IFormattable)
            {
                // Numbers use the invariant culture, so 1.5 is written as 1.5 even where the
                // current culture uses a decimal comma.
                sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
            }
            else
            {
                sb.Append('{');
                // The separator starts empty and becomes a comma after the first field, so no
                // comma comes before the first member or after the last.
                string separator = "";
                // Only public instance fields are written, never properties, and each field value
                // is written through the same Write call, so nested objects recurse.
                foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    sb.Append(separator);
                    WriteString(sb, field.Name);
                    sb.Append(':');
                    Write(sb, field.GetValue(value));
                    separator = ",";
                }
                sb.Append('}');
            }
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < ' ')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            sb.Append('"');
        }

        private static object ToType(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;

            if (type == typeof(string) || type == typeof(object))
                return value is string || type == typeof(object) ? value : Convert.ToString(value, CultureInfo.InvariantCulture);

            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));

            List<object> items = value as List<object>;
            if (items != null)
            {
                // ListHelper picks the element type and the container. Every element is converted
                // to that type before it is added.
                Type itemType = ListHelper.GetListItemType(type);
                bool isReadOnly;
                IList container = ListHelper.CreateContainer(type, itemType, out isReadOnly);
                foreach (object item in items)
                    container.Add(ToType(item, itemType));
                if (type.IsArray)
                    return ListHelper.ToArray((List<object>)container, itemType);
                if (isReadOnly)
                    return Activator.CreateInstance(type, container);
                return container;
            }

            // Whatever is not a list or a scalar here must be a parsed object.
            Dictionary<string, object> members = (Dictionary<string, object>)value;
            // The target is created without arguments, so it has to be a struct or have a public
            // parameterless constructor.
            object result = Activator.CreateInstance(type);
            foreach (KeyValuePair<string, object> member in members)
            {
                // Keys are matched case-sensitively against public instance fields; a key with no
                // such field is skipped, and a field with no key keeps its initial value.
                FieldInfo field = type.GetField(member.Key, BindingFlags.Instance | BindingFlags.Public);
                if (field != null)
                    field.SetValue(result, ToType(member.Value, field.FieldType));
            }
            return result;
        }

        private static object Parse(string s, ref int pos)
        {
            SkipWhite(s, ref pos);
            if (pos >= s.Length)
                throw new FormatException("unexpected end of JSON");

            char c = s[pos];
            if (c == '{')
            {
                Dictionary<string, object> members = new Dictionary<string, object>();
                pos++;
                SkipWhite(s, ref pos);
                if (s[pos] == '}')
                {
                    pos++;
                    return members;
                }
                while (true)
                {
                    SkipWhite(s, ref pos);
                    string key = ParseString(s, ref pos);
                    SkipWhite(s, ref pos);
                    Expect(s, ref pos, ':');
                    // A key that appears twice overwrites the earlier value, so the last one wins.
                    members[key] = Parse(s, ref pos);
                    SkipWhite(s, ref pos);
                    if (s[pos] == '}')
                    {
                        pos++;
                        return members;
                    }
                    Expect(s, ref pos, ',');
                }
            }
            if (c == '[')
            {
                List<object> items = new List<object>();
                pos++;
                SkipWhite(s, ref pos);
                if (s[pos] == ']')
                {
                    pos++;
                    return items;
                }
                while (true)
                {
                    items.Add(Parse(s, ref pos));
                    SkipWhite(s, ref pos);
                    if (s[pos] == ']')
                    {
                        pos++;
                        return items;
                    }
                    Expect(s, ref pos, ',');
                }
            }
            if (c == '"')
                return ParseString(s, ref pos);
            // An ordinal comparison of the four characters at pos, so only lowercase true, false
            // and null are accepted.
            if (string.CompareOrdinal(s, pos, "true", 0, 4) == 0)
            {
                pos += 4;
                return true;
            }
            if (string.CompareOrdinal(s, pos, "false", 0, 5) == 0)
            {
                pos += 5;
                return false;
            }
            if (string.CompareOrdinal(s, pos, "null", 0, 4) == 0)
            {
                pos += 4;
                return null;
            }

            int start = pos;
            // Takes the longest run of number characters and hands it to double.Parse; for
            // example, -1.5e3 gives -1500.
            while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) != -1)
                pos++;
            // No number characters at pos means the value cannot start here, so the error names
            // the character found.
            if (start == pos)
                throw new FormatException("unexpected '" + c + "' at " + pos);
            return double.Parse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static string ParseString(string s, ref int pos)
        {
            Expect(s, ref pos, '"');
            StringBuilder sb = new StringBuilder();
            while (s[pos] != '"')
            {
                char c = s[pos++];
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                // The character after a backslash chooses the escape; for \", \\ and \/ the
                // default case keeps that character itself.
                c = s[pos++];
                switch (c)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber));
                        pos += 4;
                        break;
                    default: sb.Append(c); break;
                }
            }
            // Steps past the closing quote so the caller continues after the string.
            pos++;
            return sb.ToString();
        }

        private static void Expect(string s, ref int pos, char c)
        {
            if (pos >= s.Length || s[pos] != c)
                throw new FormatException("expected '" + c + "' at " + pos);
            // Moves past the expected character, so the caller is at the next token.
            pos++;
        }

        private static void SkipWhite(string s, ref int pos)
        {
            // Stops at the end of the text as well as at the first non-space character.
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                pos++;
        }
    }
}
