// Stands in for the Unity engine: UnityEngine.UI graphics (Graphic, Text, Image, RawImage, RectMask2D) as plain holders.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
		public RectTransform rectTransform => transform as RectTransform;
		public virtual void SetLayoutDirty() { }
		public virtual void SetNativeSize() { }
	}

	public class Text : Graphic
	{
		string m_text = "";
		public virtual string text { get => m_text; set => m_text = value ?? ""; }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		// No font engine here: text is measured as fixed-width glyphs of 0.5 em.
		public virtual float preferredWidth { get { float w = 0f; foreach (string line in m_text.Split('\n')) w = Math.Max(w, line.Length * fontSize * 0.5f); return w; } }
		/// <summary>
		/// Wrapping and the rect's width are not applied here, so "a\nb" at size 14 gives 2 * 14 *
		/// 1 = 28 whatever the width.
		/// </summary>
		public virtual float preferredHeight => m_text.Split('\n').Length * fontSize * lineSpacing;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get => m_fill; set => m_fill = Mathf.Clamp01(value); }
		float m_fill = 1f;
		public override void SetNativeSize()
		{
			if (sprite != null && rectTransform != null) { RectTransform rt = rectTransform; rt.anchorMax = rt.anchorMin; rt.sizeDelta = sprite.rect.size; }
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
		public override void SetNativeSize()
		{
			if (texture != null && rectTransform != null) { RectTransform rt = rectTransform; rt.anchorMax = rt.anchorMin; rt.sizeDelta = new Vector2(texture.width, texture.height); }
		}
	}

	public class RectMask2D : UIBehaviour { }
}
