/// <summary>
/// Indexed list of garage values, each with a display string and a float true value, plus a reverse
/// lookup from a value to its index.
/// </summary>
public interface IGarageItem
{
	int Count();
	string GetDisplayValue(int idx);
	float GetTrueValue(int idx);
	int FindIdxFromTrueValue(float v);
}
