namespace DustinHorne.Json.Examples
{
	/// <summary>
	/// Two example object kinds, BaseClass and SubClass, numbered 0 and 1.
	/// </summary>
	public enum JNObjectType : int
	{
		BaseClass = 0,
		SubClass = 1,
	}
}
