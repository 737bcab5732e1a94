/// <summary>
/// Generic contract for loading state from CSV data of type T, reporting success as a bool.
/// </summary>
public interface ICSVImporter<T>
{
	bool ImportFromCSVData(T csv);
}
