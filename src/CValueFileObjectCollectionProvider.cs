/*
 * Holds object collections by name and standalone track-info objects by name, both matched
 * case-insensitively. Lookups return null when nothing is registered under the name.
 */
using System.Collections.Generic;
using System;
using NHostData;
internal class CValueFileObjectCollectionProvider : IValueFileObjectCollectionProvider
{
	Dictionary<string, IValueFileObjectCollection> m_coll;
	Dictionary<string, object> m_trackinfo_objects;

	public CValueFileObjectCollectionProvider()
	{
		m_coll = new Dictionary<string, IValueFileObjectCollection>(System.StringComparer.OrdinalIgnoreCase);
		m_trackinfo_objects = new Dictionary<string, object>(System.StringComparer.OrdinalIgnoreCase);
	}

	IValueFileObjectCollection IValueFileObjectCollectionProvider.GetObjectCollection(string name)
	{
		IValueFileObjectCollection c;
		m_coll.TryGetValue(name, out c);
		return c;
	}

	object IValueFileObjectCollectionProvider.GetTrackInfoObject(string name)
	{
		object o;
		m_trackinfo_objects.TryGetValue(name, out o);
		return o;
	}

	/// <summary>
	/// Uses Dictionary.Add, so adding a second collection whose name differs only in case throws
	/// ArgumentException.
	/// </summary>
	public void AddCollection(IValueFileObjectCollection c)
	{
		m_coll.Add(c.GetName(), c);
	}

	public void AddTrackInfoObject(string name, object o)
	{
		m_trackinfo_objects.Add(name, o);
	}
}
