namespace DORNEMEX.Platform.PC
{
	/// <summary>
	/// Values of an on/off option as the settings store it (an int); any other value means on.
	/// </summary>
	public enum OptionsEnum
	{
		Off = 0,
	}
}
