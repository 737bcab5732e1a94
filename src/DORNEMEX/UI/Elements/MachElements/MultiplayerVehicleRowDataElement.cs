/*
 * Carries a driver name, a car-number sprite and a league logo for a multiplayer vehicle row,
 * readable through the generic title and image getters of AMachListDataElement. Both constructors
 * share init, and one of them also forwards enabled, selectable and visible to the base.
 */
using UnityEngine;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class MultiplayerVehicleRowDataElement : AMachListDataElement
		{
			private string m_driver_name;
			private Sprite m_driver_car_num;
			private Sprite m_league_logo;

			public MultiplayerVehicleRowDataElement(string driver_name, 
				Sprite car_num,
				Sprite league_logo)
			{
				init(driver_name,
					car_num,
					league_logo);
			}

			public MultiplayerVehicleRowDataElement(string driver_name,
				Sprite car_num,
				Sprite league_logo, 
				bool is_enabled, 
				bool is_selectable, 
				bool is_visible) : 
				base(is_enabled, is_selectable, is_visible)
			{
				init(driver_name,
					 car_num,
					 league_logo);
			}

			private void init(string driver_name,
							  Sprite car_num,
							  Sprite league_logo)
			{
				m_driver_name = driver_name;
				m_driver_car_num = car_num;
				m_league_logo = league_logo;
			}

			/// <summary>
			/// The driver name doubles as the id, so it must not be null when GetId is called; two
			/// rows with the same name get the same id.
			/// </summary>
			public override string GetId()
			{
				return m_driver_name.ToString();
			}

			public override string GetTitle()
			{
				return m_driver_name;
			}

			public override Sprite GetImage()
			{
				return m_league_logo;
			}

			/// <summary>
			/// GetImage2 returns the car number, while GetImage returns the league logo.
			/// </summary>
			public override Sprite GetImage2()
			{
				return m_driver_car_num;
			}


		}
}
