namespace DORNEMEX
{
	/// <summary>
	/// Light states OFF, GREEN and YELLOW, with OFF as zero default.
	/// </summary>
	public enum AnimLightState : int
	{
		OFF = 0,
		GREEN = 1,
		YELLOW = 2,
	}
}
