/*
 * Holds one driver relationship tile, read through the generic getters of AMachListDataElement: a
 * name, a head shot, a car-number sprite and an anger level. The second constructor also forwards
 * enabled, selectable and visible to the base.
 */
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class RelationshipTileDataElement : AMachListDataElement
		{
			private Sprite m_car_num;
			private Sprite m_head_shot;
			private string m_driver_name;
			private int m_anger_level;

			public RelationshipTileDataElement(string driver_name, 
				Sprite head_shot, 
				Sprite car_num,
				int anger_level)
			{
				m_head_shot = head_shot;
				m_car_num = car_num;
				m_driver_name = driver_name;
				m_anger_level = anger_level;
			}

			public RelationshipTileDataElement(string driver_name, 
				Sprite head_shot, 
				Sprite car_num, 
				int anger_level,
				bool is_enabled, 
				bool is_selectable, 
				bool is_visible) : 
				base(is_enabled, is_selectable, is_visible)
			{
				m_head_shot = head_shot;
				m_car_num = car_num;
				m_driver_name = driver_name;
				m_anger_level = anger_level;
			}

			/// <summary>
			/// Joins the name and the anger level, e.g. "Driver" with level 2 gives "Driver2", so
			/// any change in anger level changes the id.
			/// </summary>
			public override string GetId()
			{
				return m_driver_name + m_anger_level.ToString();
			}

			public override string GetTitle()
			{
				return m_driver_name;
			}

			public override Sprite GetImage()
			{
				return m_head_shot;
			}

			public override Sprite GetImage2()
			{
				return m_car_num;
			}

			/// <summary>
			/// Returns the anger level exactly as given; no range is enforced here.
			/// </summary>
			public override int GetInt()
			{
				return m_anger_level;
			}
		}
}
