using System.Reflection;
using DORNEMEX.Types;

namespace Game.Tests.CORE
{
	/// <summary>
	/// Sets a plain singleton's live instance aside for a test and puts it back after.
	/// </summary>
	static class Slot<T> where T : class
	{
		static readonly FieldInfo s_field = typeof(BaseSingleton<T>).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic);

		internal static T Take()
		{
			var prev = (T)s_field.GetValue(null);
			s_field.SetValue(null, null);
			return prev;
		}

		internal static void Put(T prev)
		{
			s_field.SetValue(null, prev);
		}
	}
}
