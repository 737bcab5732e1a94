/// <summary>
/// Reflection source: none by default, or a cubemap at 1.
/// </summary>
public enum TOD_ReflectionType : int
{
	None = 0,
	Cubemap = 1,
}
