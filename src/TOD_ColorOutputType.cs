/// <summary>
/// Color output either Raw at 0 or Dithered at 1.
/// </summary>
public enum TOD_ColorOutputType : int
{
	Raw = 0,
	Dithered = 1,
}
