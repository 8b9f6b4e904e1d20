/*
 * Gives every node one surface, indexers, Add, Remove, Children and text output, with empty
 * defaults, plus number and bool reads that parse Value. Escape prepares text for quoted output.
 * Parse reads in one pass: a stack tracks open containers, characters collect into a token, a
 * colon turns the token into a key, and a comma or closing bracket adds it as a value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    /// <summary>
    /// Base of every node. A plain node holds nothing: reads give null, empty or zero and writes
    /// are ignored. JSONArray, JSONClass and JSONData override what they hold.
    /// </summary>
    public class JSONNode
    {
        public virtual JSONNode this[int aIndex]
        {
            get
            {
                // The base returns null; JSONLazyCreator returns a node instead.
                return null;
            }
            set
            {
            }
        }

        public virtual JSONNode this[string aKey]
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// The text of a value node; "" for containers.
        /// </summary>
        public virtual string Value
        {
            get
            {
                return "";
            }
        }

        public virtual int Count
        {
            get
            {
                return 0;
            }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        public virtual JSONNode Remove(JSONNode aNode)
        {
            return aNode;
        }

        public virtual IEnumerable<JSONNode> Children
        {
            get
            {
                // Empty, so a loop over a value node's children does nothing.
                yield break;
            }
        }

        public virtual string ToString(string aPrefix)
        {
            return ToString();
        }

        public virtual string ToJSON(int prefix)
        {
            // The prefix is ignored; JSONData overrides this to write numbers and booleans bare.
            return ToString();
        }

        public virtual void Serialize(BinaryWriter aWriter)
        {
        }

        /// <summary>
        /// The value read as a number in the invariant culture; 0 when it is not one.
        /// </summary>
        public int AsInt
        {
            get
            {
                int result;
                // NumberStyles.Integer allows a sign and surrounding spaces but no decimal point:
                // "42" gives 42, "-7" gives -7 and "1.5" gives 0.
                return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
            }
        }

        public float AsFloat
        {
            get
            {
                float result;
                // NumberStyles.Float also takes a decimal point and exponent, so "1.5e2" gives
                // 150, while "1,5" does not parse and gives 0.
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
            }
        }

        public double AsDouble
        {
            get
            {
                double result;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0d;
            }
        }

        /// <summary>
        /// True only for "true" in any letter case.
        /// </summary>
        public bool AsBool
        {
            get
            {
                bool result;
                // bool.TryParse also accepts surrounding spaces; text it rejects, such as "1" or
                // "yes", gives false.
                return bool.TryParse(Value, out result) && result;
            }
        }

        public static string Escape(string aText)
        {
            StringBuilder result = new StringBuilder();
            // Backslash, quote and five control characters get a backslash escape; any other
            // character, other control characters included, is copied unchanged, so a tab becomes
            // backslash and t.
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '\"': result.Append("\\\""); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Reads JSON text into nodes. Every value, quoted or not, becomes a JSONData holding its
        /// text, so 5, "5" and true are all strings read through AsInt or AsBool. Returns the
        /// outermost object or array, or null when the text has none.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            // stack holds the open containers, innermost on top; ctx is where new items go;
            // tokenName is the pending key, and hasToken says whether token holds a value, which
            // covers an empty quoted string too.
            Stack<JSONNode> stack = new Stack<JSONNode>();
            JSONNode ctx = null;
            StringBuilder token = new StringBuilder();
            string tokenName = "";
            bool inQuotes = false;
            bool hasToken = false;
            for (int i = 0; i < aJSON.Length; i++)
            {
                char c = aJSON[i];
                if (inQuotes)
                {
                    // The closing quote only ends the quoted run; the text waits in token until a
                    // comma or bracket adds it.
                    if (c == '\"')
                    {
                        inQuotes = false;
                    }
                    else if (c == '\\' && i + 1 < aJSON.Length)
                    {
                        // An escape consumes the next character as well; any character not handled
                        // below, such as a quote, backslash or slash, is added as itself.
                        i++;
                        char e = aJSON[i];
                        switch (e)
                        {
                            case 'n': token.Append('\n'); break;
                            case 'r': token.Append('\r'); break;
                            case 't': token.Append('\t'); break;
                            case 'b': token.Append('\b'); break;
                            case 'f': token.Append('\f'); break;
                            case 'u':
                                // Reads the next four characters as hex, so 0041 gives A, then
                                // skips them; fewer than four left makes Substring throw.
                                token.Append((char)int.Parse(aJSON.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier));
                                i += 4;
                                break;
                            default: token.Append(e); break;
                        }
                    }
                    else
                    {
                        token.Append(c);
                    }
                    continue;
                }
                switch (c)
                {
                    case '{':
                    case '[':
                        JSONNode node = c == '{' ? (JSONNode)new JSONClass() : new JSONArray();
                        // The new container joins its parent under the pending key, which is empty
                        // inside an array; the outermost one has no parent.
                        if (ctx != null)
                            ctx.Add(tokenName, node);
                        stack.Push(node);
                        ctx = node;
                        tokenName = "";
                        token.Clear();
                        hasToken = false;
                        break;
                    case '}':
                    case ']':
                        if (stack.Count == 0)
                            throw new Exception("JSON Parse: Too many closing brackets");
                        // The last value before a bracket has no comma after it, so it is added
                        // here.
                        if (hasToken)
                            ctx.Add(tokenName, new JSONData(token.ToString()));
                        stack.Pop();
                        // When the outermost container closes the stack empties and ctx keeps
                        // pointing at it, which is what Parse returns.
                        if (stack.Count > 0)
                            ctx = stack.Peek();
                        tokenName = "";
                        token.Clear();
                        hasToken = false;
                        break;
                    case ':':
                        // The text read so far becomes the key of the next value.
                        tokenName = token.ToString();
                        token.Clear();
                        hasToken = false;
                        break;
                    case ',':
                        // Values outside any container are dropped.
                        if (hasToken && ctx != null)
                            ctx.Add(tokenName, new JSONData(token.ToString()));
                        tokenName = "";
                        token.Clear();
                        hasToken = false;
                        break;
                    case '\"':
                        inQuotes = true;
                        hasToken = true;
                        break;
                    case ' ':
                    case '\t':
                    case '\r':
                    case '\n':
                        break;
                    default:
                        token.Append(c);
                        hasToken = true;
                        break;
                }
            }
            if (inQuotes)
                throw new Exception("JSON Parse: Quotation marks seems to be messed up.");
            // With brackets still open, ctx is the innermost open container, not the outermost.
            return ctx;
        }
    }
}
