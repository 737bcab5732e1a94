namespace DORNEMEX.Platform.PC
{
	/// <summary>
	/// One PC device's state: buttons by index (a keyboard uses scan codes, so up to 256) and axes
	/// normalized to 0..1. A class, so a state stored in a list is filled in place.
	/// </summary>
	public class NormalizedPCControllerState
	{
		public const int MAX_BUTTONS = 256;
		public const int MAX_AXES = 8;

		public bool[] buttons = new bool[MAX_BUTTONS];
		public float[] axes = new float[MAX_AXES];

		public void Clear()
		{
			System.Array.Clear( buttons, 0, buttons.Length );
			System.Array.Clear( axes, 0, axes.Length );
		}
	}
}
