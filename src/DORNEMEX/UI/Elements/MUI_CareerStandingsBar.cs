/*
 * A single row of a career standings list that shows position, name, wins and points in four
 * instantiated text children, along with a divider line and a background bar. The row's text and
 * its selected flag are kept in fields. Each change to them (setPositionData, SetSelected,
 * SetUnselected), and Element_Start, reruns update_children, which rewrites every child from those
 * fields. Selection swaps both the shared font size and the background sprite, while the
 * selectable flag comes from the serialized m_is_selectable.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;

using DORNEMEX.Utility;


namespace DORNEMEX.UI.Elements
{
	[ExecuteInEditMode]
	public class MUI_CareerStandingsBar : AValuelessElement, IListElement
	{
		//=== Variables =================================================
		//-- Private Data Members ---------------
		[SerializeField]
		private Sprite dividerLine;
		[SerializeField]
		private MUI_PrefabInstantiator dividerLineInst;

		[SerializeField]
		private MUI_PrefabInstantiator positionTextInst;
		[SerializeField]
		private MUI_PrefabInstantiator nameTextInst;
		[SerializeField]
		private MUI_PrefabInstantiator winsTextInst;
		[SerializeField]
		private MUI_PrefabInstantiator pointsTextInst;

		[SerializeField]
		private Image backgroundBar;

		[SerializeField]
		private int unhighlightedFontSize;
		[SerializeField]
		private int highlightedFontSize;

		[SerializeField]
		private Sprite highlightSprite;
		[SerializeField]
		private Sprite regularSprite;

		/// <summary>
		/// Read by update_children and false at first, so a new row uses unhighlightedFontSize and
		/// regularSprite until SetSelected is called.
		/// </summary>
		private bool isSelected;

		[SerializeField]
		private bool m_is_selectable = true;

		/// <summary>
		/// These default labels are what Element_Start draws until setPositionData replaces them.
		/// </summary>
		private string position_str = "Pos";
		private string name_str = "Name";
		private string wins_str = "Wins";
		private string points_str = "Points";

		//=== Methods ===================================================

		//-- Public Setup Methods ---------------
		public void setPositionData(string newPos, string newName, string newWins, string newPoints)
		{
			position_str = newPos;
			name_str = newName;
			wins_str = newWins;
			points_str = newPoints;
			
			// Redrawing here means values set after Start appear at once, with no need to wait for
			// another event.
			update_children();
		}

		//====== implementations ===============================

		//-- Lifetime Events -------------------
		protected override void Element_Start()
		{
			update_children();
		}

		private void Update()
		{
		}

		//-- IElement
		public void OnSelect()
		{
		}
		public void OnDeselect()
		{
		}
		/// <summary>
		/// Returns null, so this row supplies no selection ID.
		/// </summary>
		public string GetSelectionID()
		{
			return null;
		}

		//--------------------------------------

		//-- Private Local Methods --------------
		
		
		
		private void set_rect_size(MUI_PrefabInstantiator instance, float x, float y)
		{
			// Each step of the lookup (the instantiator, its instantiated object, then its
			// RectTransform) is checked. A missing child or a prefab not yet instantiated is
			// skipped without error.
			if (instance != null)
			{
				GameObject goInstance = instance.GetInstObj();
				if (goInstance != null)
				{
					RectTransform rttelem = goInstance.GetComponent<RectTransform>();

					if(rttelem != null)
					{
						Vector2 newScale = new Vector2(x, y);
						rttelem.sizeDelta = newScale;
					}
				}
			}
			else
			{
			}

		}
		
		/// <summary>
		/// Does nothing when either the instantiator or the sprite is null, so an unassigned sprite
		/// leaves the child's current image in place.
		/// </summary>
		private void set_image_element(MUI_PrefabInstantiator instance, Sprite image)
		{
			if(instance != null && image != null)
			{
				GameObject goInstance = instance.GetInstObj();
				if(goInstance != null)
				{
					Image imgelem = goInstance.GetComponent<Image>();

					if(imgelem != null)
					{
						imgelem.sprite = image;
					}
				}
			}
			else
			{
			}
		}
		
		private void set_text_element(MUI_PrefabInstantiator instance, string text, int size, TextAnchor alignment)
		{
			if (instance != null)
			{
				GameObject goInstance = instance.GetInstObj();
				if (goInstance != null)
				{
					Text txtelem = goInstance.GetComponent<Text>();

					if(txtelem != null)
					{
						txtelem.text = text;
						txtelem.alignment = alignment;
						txtelem.fontSize = size;
						// Both overflow modes are forced so that long text is neither wrapped nor
						// clipped by the text rect.
						txtelem.horizontalOverflow = UnityEngine.HorizontalWrapMode.Overflow;
						txtelem.verticalOverflow = UnityEngine.VerticalWrapMode.Overflow;
					}
				}
			}
			else
			{
			}
		}
		
		/// <summary>
		/// Rewrites every child from the current fields. The divider is sized to 950 by 2 and given
		/// dividerLine, and the four texts share one font size picked by isSelected (a selected row
		/// uses highlightedFontSize for all four). backgroundBar is assigned directly, without the
		/// null checks the helpers make.
		/// </summary>
		private void update_children()
		{
			//====divider====
			set_rect_size(dividerLineInst, 950, 2);
			set_image_element(dividerLineInst, dividerLine);

			//====text====
			var fontSize = isSelected ? highlightedFontSize : unhighlightedFontSize;
			set_text_element(positionTextInst, position_str, fontSize, TextAnchor.MiddleLeft);
			set_text_element(nameTextInst, name_str, fontSize, TextAnchor.MiddleLeft);
			set_text_element(winsTextInst, wins_str, fontSize, TextAnchor.MiddleLeft);
			// Only the points column is aligned right, and the other three columns are aligned
			// left.
			set_text_element(pointsTextInst, points_str, fontSize, TextAnchor.MiddleRight);
			
			//====highlight
			backgroundBar.sprite = isSelected ? highlightSprite : regularSprite;
		}
		//-- IListElement
		public void SetSelected()
		{
			isSelected = true;

			update_children();
		}

		public void SetUnselected()
		{
			isSelected = false;

			update_children();
		}

		public bool IsSelected()
		{
			return isSelected;
		}

		/// <summary>
		/// An explicit interface implementation, so it can only be reached through an IListElement
		/// reference; the serialized flag defaults to true.
		/// </summary>
		bool IListElement.IsSelectable()
		{
			return m_is_selectable;
		}

	}
}
