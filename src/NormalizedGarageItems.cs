/*
 * Garage setting made of evenly spaced steps. Step i shows _limitMin + i * _step in display units,
 * and it maps linearly from the display range onto the true range. OnEnable derives the step
 * count, and Count, the nearest-index search and the index getters all depend on it.
 */
using UnityEngine;

public class NormalizedGarageItemsCSVImportData
{
	public string garagePart;
	public float trueMin;
	public float trueMax;
	public float displayMin;
	public float displayMax;
	public float limitMin;
	public float limitMax;
	public float step;
	public int decimalPoints;
	public int spacesBeforeSuffix;
	public string suffix;
}

[System.Serializable]
public class NormalizedGarageItems : ScriptableObject, IGarageItem, ICSVImporter<NormalizedGarageItemsCSVImportData> {
	public string garagePart { get { return _garagePart; }}

	[SerializeField]
	private string _garagePart;

	[SerializeField]
	private float _trueMin;

	[SerializeField]
	private float _trueMax;

	[SerializeField]
	private float _displayMin;

	[SerializeField]
	private float _displayMax;

	[SerializeField]
	private float _limitMin;

	[SerializeField]
	private float _limitMax;

	[SerializeField]
	private float _step;

	[SerializeField]
	private int _decimalPoints;

	[SerializeField]
	private int _spacesBeforeSuffix;

	[SerializeField]
	private string _suffix;

	/// <summary>
	/// Set in OnEnable from the limit range and the step size, and zero before that runs.
	/// </summary>
	private int steps;

	public bool ImportFromCSVData(NormalizedGarageItemsCSVImportData csv) {
		return true;
	}

	/// <summary>
	/// Converts the step's display value to a fraction of the display range, then scales it onto
	/// the true range. For example, with display 0..100, true 0..1, _limitMin 20 and _step 10,
	/// index 3 gives display 50, a fraction of 0.5 and a true value of 0.5.
	/// </summary>
	private float get_true_value(int idx) {
		float normalized = (_limitMin + idx * _step - _displayMin) / (_displayMax - _displayMin);
		return (_trueMax - _trueMin) * normalized + _trueMin;
	}

	/// <summary>
	/// Recomputes the true value of every step and keeps the closest one. A tie keeps the earlier
	/// index, and steps of 0 gives -1.
	/// </summary>
	private int get_nearest(float value) {
		float minDist = 0;
		int nearestInd = -1;

		for (int x = 0; x < steps; ++x) {
			float dist = Mathf.Abs(value - get_true_value(x));
			if (nearestInd < 0 || dist < minDist) {
				minDist = dist;
				nearestInd = x;
			}
		}

		return nearestInd;
	}

	void OnEnable(){
		// Counts the steps including both ends, and the rounding absorbs float error. For example,
		// limits 20..80 with step 10 give 60 / 10 + 1 = 7 steps.
		steps = Mathf.RoundToInt((_limitMax - _limitMin) / _step + 1);
	}

	public int Count() {
		return steps;
	}

	/// <summary>
	/// Builds a culture-formatted number with the set number of decimals, then adds the spaces and
	/// the unit text. For example, with index 3, limit 20, step 10, 2 decimals, 1 space and the
	/// unit "%", the result is 50.00 followed by a space and %.
	/// </summary>
	public string GetDisplayValue(int idx) {
		string format = "N" + _decimalPoints.ToString();
		string suffix = ((idx * _step) + _limitMin).ToString(format);

		for (int x = 0; x < _spacesBeforeSuffix; ++x) {
			suffix += " ";
		}

		suffix += _suffix;
		return suffix;
	}

	public float GetTrueValue(int idx) {
		return get_true_value(idx);
	}

	public int FindIdxFromTrueValue(float v){
		return get_nearest(v);
	}
}
