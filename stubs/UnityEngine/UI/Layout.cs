// Stands in for the Unity engine: UnityEngine.UI layout components (values kept, no layout pass).
namespace UnityEngine.UI
{
	public class LayoutElement : EventSystems.UIBehaviour
	{
		public bool ignoreLayout { get; set; }
		public float minHeight { get; set; } = -1f;
	}

	public class HorizontalLayoutGroup : EventSystems.UIBehaviour
	{
		public float spacing { get; set; }
	}

	public class CanvasScaler : EventSystems.UIBehaviour
	{
		public ScaleMode uiScaleMode { get; set; }
		public ScreenMatchMode screenMatchMode { get; set; }
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public float scaleFactor { get; set; } = 1f;
		public enum ScaleMode { ScaleWithScreenSize = 1 }
		public enum ScreenMatchMode { Expand = 1 }
	}
}
