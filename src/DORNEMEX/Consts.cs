namespace DORNEMEX
{
	/// <summary>
	/// Compile-time cap of two players; const values are inlined where used.
	/// </summary>
	public static class Consts
	{
		public const int MAX_PLAYERS = 2;
	}
}
