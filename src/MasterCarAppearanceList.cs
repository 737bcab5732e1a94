/*
 * Asset that holds car appearance loader entries and finds them by id with a linear search.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MasterCarAppearanceList : ScriptableObject {

	[SerializeField]
	List<CarAppearanceLoaderInfo> m_appearances;

	/// <summary>
	/// Returns the first match. When no entry matches, FindIndex gives -1 and indexing with it
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	public CarAppearanceLoaderInfo GetById(CarAppearanceId id)
	{
		int idx = 0;
		idx = m_appearances.FindIndex(delegate (CarAppearanceLoaderInfo x) {
			return x.id == id;
		});
		return m_appearances[idx];
	}
}
