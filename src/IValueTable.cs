using CalmeNo;

/// <summary>
/// A named table of typed values read by key.
/// </summary>
internal interface IValueTable
{
	string GetName();
	
	bool HasValue(string key);

	// Accessors knowing the type of their arguments for now.
	float GetReal(string key);
	int GetInt(string key);
	bool GetBool(string key);
	Point3D GetPoint3D(string key);
	string GetString(string key);

	/// <summary>
	/// Reads a scaled value for the given t.
	/// </summary>
	float GetScale(string key, float t);
}
