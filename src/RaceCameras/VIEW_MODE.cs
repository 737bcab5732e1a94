namespace RaceCameras
{
	/// <summary>
	/// How the viewports share the screen. FULL is the single full-screen view under its other name.
	/// </summary>
	public enum VIEW_MODE
	{
		SINGLE,
		SPLIT,
		FULL = SINGLE,
	}
}
