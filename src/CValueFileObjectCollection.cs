/*
 * Named store of objects reachable both by name and by insertion index, and used as an
 * IValueFileObjectCollection.
 */
using System.Collections.Generic;
using System;
using NHostData;
internal class CValueFileObjectCollection : IValueFileObjectCollection
{
	/// <summary>
	/// Keeps every added pair in insertion order, duplicates included, for GetObjectByIndex.
	/// </summary>
	List<Pair> m_list;
	/// <summary>
	/// Case-insensitive name map that keeps only the first object added under each name.
	/// </summary>
	Dictionary<string, object> m_dict;
	string m_name;
	struct Pair
	{
		public string name;
		public object o;
		public Pair(string _name, object _o)
		{
			name = _name;
			o = _o;
		}
	}

	public CValueFileObjectCollection(string name)
	{
		m_name = name;
		m_list = new List<Pair>();
		m_dict = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
	}

	string IValueFileObjectCollection.GetName()
	{
		return m_name;
	}

	object IValueFileObjectCollection.GetObject(string name)
	{
		object o;
		if (m_dict.TryGetValue(name, out o))
			return o;
		return null;
	}

	object IValueFileObjectCollection.GetObjectByIndex(out string name, int idx)
	{
		// An out-of-range index yields null for both the object and the name.
		if (idx >= 0 && idx < m_list.Count) {
			name = m_list[idx].name;
			return m_list[idx].o;
		}
		name = null;
		return null;
	}

	public void AddObject(string name, object o)
	{
		DORNEMEXDebug.Assert(o != null);
		m_list.Add(new Pair(name, o));
		if (!m_dict.ContainsKey(name))
			m_dict.Add(name, o);
	}
}
