/// <summary>
/// Value file that returns tables by name or by index.
/// </summary>
internal interface IValueFile
{
	IValueTable Try(string name);
	IValueTable TryByIndex(int idx);
}
