/*
 * Serves a serialized array of visual components as a package named after this object. Cleanup
 * drops null entries, sorts the rest by object name with string.Compare and replaces the array.
 */
using System.Collections.Generic;
using UnityEngine;

using Overlay;

public class VisualCollection : MonoBehaviour, IVisualPackage
{
	[SerializeField] VisualComponent[]	m_elem;

	string IVisualPackage.GetName()
	{
		return name;
	}

	IEnumerable<IVisual>	IVisualPackage.GetVisuals()
	{
		return m_elem;
	}

	public void Cleanup()
	{
		List<VisualComponent>	l = new List<VisualComponent>();

		for (int i = 0; i < m_elem.Length; i++)
		{
			if (m_elem[i] != null)
			{
				l.Add(m_elem[i]);
			}
		}

		l.Sort(delegate (VisualComponent a, VisualComponent b)
		{
			return string.Compare(a.name, b.name);
		});

		m_elem = l.ToArray();
	}
}
