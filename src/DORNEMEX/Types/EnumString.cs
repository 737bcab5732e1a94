using System;

namespace DORNEMEX.Types
{
	/// <summary>
	/// An enum value read back from its name; an unknown name throws.
	/// </summary>
	public class EnumString<T> where T : struct
	{
		public T enumVal { get; private set; }

		public EnumString(string name)
		{
			enumVal = (T)Enum.Parse(typeof(T), name);
		}
	}
}
