/// <summary>
/// Returns value files by name and track info tables by name.
/// </summary>
internal interface IValueFileProvider
{
	IValueFile Try(string name);
	IValueTable TryTrackInfoTable(string name);
}
