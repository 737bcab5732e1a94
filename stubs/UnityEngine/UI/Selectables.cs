// Stands in for the Unity engine: UnityEngine.UI selectables (Selectable, Button, InputField) and UnityEngine.EventSystems.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		public Mode mode { get; set; }
		[Flags] public enum Mode { None = 0, Automatic = 3 }
	}

	public class Selectable : UIBehaviour
	{
		public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
	}

	/// <summary>
	/// Has no onClick event here, so nothing can listen for presses.
	/// </summary>
	public class Button : Selectable { }

	public class InputField : Selectable
	{
		string m_text = "";
		public string text { get => m_text; set => m_text = value ?? ""; }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class BaseEventData { }
}
