// Stands in for the Unity engine: RectTransform, Canvas, CanvasGroup, CanvasRenderer, Font, text enums (plain holders).

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchoredPosition
		{
			get => (Vector2)localPosition - ParentOffset();
			set { Vector2 p = value + ParentOffset(); localPosition = new Vector3(p.x, p.y, localPosition.z); }
		}
		// Where the anchor reference point sits in the parent's local space.
		Vector2 ParentOffset()
		{
			if (!(parent is RectTransform p)) return Vector2.zero;
			Rect pr = p.rect;
			Vector2 anchorRef = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
			return new Vector2(pr.x + pr.width * anchorRef.x, pr.y + pr.height * anchorRef.y);
		}
		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta;
				if (parent is RectTransform p) { Rect pr = p.rect; size += Vector2.Scale(anchorMax - anchorMin, pr.size); }
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}

	public sealed class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
	}

	public sealed class CanvasRenderer : Component
	{
		Color m_color = Color.white;
		public float GetAlpha() => m_color.a;
		public void SetAlpha(float alpha) { m_color.a = alpha; }
	}

	public sealed class Font : Object
	{
		public Font() { name = ""; }
		public int fontSize { get; set; } = 16;
		/// <summary>
		/// Fixed at four fifths of fontSize with integer division, so 16 gives 12, where Unity
		/// reads the font's own metric.
		/// </summary>
		public int ascent => fontSize * 4 / 5;
	}

	public enum TextAnchor { MiddleLeft = 3, MiddleRight = 5 }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Overflow = 1 }
}
