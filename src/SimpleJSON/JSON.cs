/*
 * Container nodes for a JSON tree. JSONArray keeps an ordered list of child nodes and JSONClass
 * keeps a string-keyed dictionary. Both override the JSONNode indexers, Add, Remove, Children,
 * text output and binary Serialize. Reading a missing key, or an array index out of range, returns
 * a JSONLazyCreator bound to the container. JSON.Parse only forwards to JSONNode.Parse.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace SimpleJSON
{
	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public JSONArray()
		{
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				// Out-of-range reads return a new lazy creator instead of throwing.
				if (aIndex<0 || aIndex >= m_List.Count)
					return new JSONLazyCreator(this);
				return m_List[aIndex];
			}
			set
			{
				// Any out-of-range index, negative ones included, appends instead, so arr[-1] = v
				// adds v at the end.
				if (aIndex<0 || aIndex >= m_List.Count)
					m_List.Add(value);
				else
					m_List[aIndex] = value;
			}
		}

		/// <summary>
		/// Arrays ignore keys: reading any key gives a lazy creator, and writing appends the value.
		/// </summary>
		public override JSONNode this[string aKey]
		{
			get
			{
				return new JSONLazyCreator(this);
			}
			set
			{
				m_List.Add(value);
			}
		}

		public override int Count
		{
			get
			{
				return m_List.Count;
			}
		}

		/// <summary>
		/// The key is ignored, and the item is appended.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			m_List.Add(aItem);
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count)
				return null;
			JSONNode tmp = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return tmp;
		}
		/// <summary>
		/// Returns aNode whether or not it was in the list.
		/// </summary>
		public override JSONNode Remove(JSONNode aNode)
		{
			m_List.Remove(aNode);
			return aNode;
		}
		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach(JSONNode N in m_List)
					yield return N;
			}
		}
		public IEnumerator GetEnumerator()
		{
			foreach(JSONNode N in m_List)
				yield return N;
		}
		public override string ToString()
		{
			string tmp = "[ ";
			foreach (JSONNode N in m_List)
			{
				// "[ " is two characters long, so the separator is written only before the second
				// and later elements.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += N.ToString();

			}
			tmp +=  " ]";
			return tmp;
		}
		public override string ToString(string aPrefix)
		{
			string tmp = "[ ";
			foreach (JSONNode N in m_List)
			{
				// The newline and prefix added for each element push the length past 3 after the
				// first one, so the first element again gets no comma.
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix+ "   ";
				tmp += N.ToString(aPrefix+ "   ");

			}
			tmp +=  "\n" + aPrefix + "]";
			return tmp;
		}

		public override string ToJSON(int prefix)
		{
			// Indentation is two spaces per level past prefix, so prefix 0 gives 2 spaces for the
			// elements and for the closing bracket.
			string s = new string(' ', (prefix + 1) * 2);
			string tmp = "[ ";
			foreach (JSONNode N in m_List)
			{
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + s;
				tmp += N.ToJSON(prefix + 1);
				
			}
			tmp +=  "\n" + s + "]";
			return tmp;
		}

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			// Binary layout: a tag byte, the int count, then each element written by its own
			// Serialize.
			aWriter.Write((byte)JSONBinaryTag.Array);
			aWriter.Write(m_List.Count);
			for(int i = 0; i < m_List.Count; i++)
			{
				m_List[i].Serialize(aWriter);
			}
		}

	}

	public class JSONClass : JSONNode, IEnumerable
	{
		private Dictionary<string,JSONNode> m_Dict = new Dictionary<string, JSONNode>();
		
		public JSONClass()
		{
		}
		
		public override JSONNode this[string aKey]
		{
			get
			{
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}

		/// <summary>
		/// Positional access uses ElementAt over the dictionary's enumeration order, walking the
		/// entries on every call. Out-of-range reads give null rather than a lazy creator, and
		/// out-of-range writes are ignored.
		/// </summary>
		public override JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.ElementAt(aIndex).Value;
			}
			set
			{
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}
		
		public override int Count
		{
			get
			{
				return m_Dict.Count;
			}
		}
		
		public override void Add(string aKey, JSONNode aItem)
		{
			// A null or empty key gets a fresh Guid string, so each such Add creates a new entry
			// instead of overwriting one.
			if (!string.IsNullOrEmpty(aKey))
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add(aKey, aItem);
			}
			else
				m_Dict.Add(Guid.NewGuid().ToString(), aItem);
		}
		
		public override JSONNode Remove(string aKey)
		{
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode tmp = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return tmp;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			var item = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(item.Key);
			return item.Value;
		}
		public override JSONNode Remove(JSONNode aNode)
		{
			try
			{
				// First throws when no value matches, and the catch turns that into a null return.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			}
			catch
			{
				return null;
			}

		}
		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach(KeyValuePair<string,JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}
		
		public IEnumerator GetEnumerator()
		{
			foreach(KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}
		public override string ToString()
		{
			string tmp = "{";
			foreach(KeyValuePair<string, JSONNode> N in m_Dict)
			{
				if (tmp.Length > 2)
					tmp += ", ";
				// Keys pass through Escape. The opening "{" is one character, so no comma goes
				// before the first entry.
				tmp += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString();
			}
			tmp +=  "}";
			return tmp;
		}
		
		public override string ToString(string aPrefix)
		{
			string tmp = "{ ";
			foreach(KeyValuePair<string, JSONNode> N in m_Dict)
			{
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix+ "   ";
				tmp += "\"" + JSONNode.Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
			}
			tmp += "\n" + aPrefix + "}";
			return tmp;
		}
		
		public override string ToJSON(int prefix)
		{
			// Same indentation rule as arrays: two spaces per level past prefix.
			string s = new string(' ', (prefix + 1) * 2);
			string tmp = "{ ";
			foreach(KeyValuePair<string, JSONNode> N in m_Dict)
			{
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + s;
				tmp += string.Format("\"{0}\": {1}", JSONNode.Escape(N.Key), N.Value.ToJSON(prefix + 1));
			}
			tmp += "\n" + s + "}";
			return tmp;
		}

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(m_Dict.Count);
			// Each entry is written as its key string followed by the value's own Serialize
			// output, after the tag byte and count.
			foreach(string K in m_Dict.Keys)
			{
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return JSONNode.Parse(aJSON);
		}
	}

}
