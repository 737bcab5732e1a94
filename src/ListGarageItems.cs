/*
 * Garage setting built from a fixed list of true values and a matching list of display strings,
 * both set in the inspector. Lookups go from an index to either value, or from a true value to the
 * nearest index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListGarageItemsCSVImportData
{
	public float trueVals;
	public string displayVals;
}

[System.Serializable]
public class ListGarageItems : ScriptableObject, IGarageItem, ICSVImporter<ListGarageItemsCSVImportData> {
	[SerializeField]
	private List<float> _trueVals = new List<float>();

	[SerializeField]
	private List<string> _displayVals = new List<string>();

	public bool ImportFromCSVData(ListGarageItemsCSVImportData csv) {
		return true;
	}

	/// <summary>
	/// Scans linearly for the index whose true value is closest to value. On a tie the earlier
	/// index is kept, and an empty list gives -1. For example, with values 1, 2, 3 and input 2.5,
	/// index 1 wins because index 2 is equally far but not closer.
	/// </summary>
	private int get_nearest(float value) {
		float minDist = 0;
		int nearestInd = -1;

		for (int x = 0; x < _trueVals.Count; ++x) {
			float dist = Mathf.Abs(value - _trueVals[x]);
			if (nearestInd < 0 || dist < minDist) {
				minDist = dist;
				nearestInd = x;
			}
		}

		return nearestInd;
	}

	void OnEnable(){
	}
	
	public int Count() {
		return _trueVals.Count;
	}
	
	/// <summary>
	/// Indexes _displayVals on its own. Count reports the length of _trueVals, so the two lists
	/// must be the same length for every index below Count to be valid.
	/// </summary>
	public string GetDisplayValue(int idx) {
		return _displayVals[idx];
	}
	
	public float GetTrueValue(int idx) {
		return _trueVals[idx];
	}

	public int FindIdxFromTrueValue(float v){
		return get_nearest(v);
	}
}
