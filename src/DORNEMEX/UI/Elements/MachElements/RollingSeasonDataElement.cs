/*
 * Holds one rolling-season result (track logo, points and finish), read through GetImage, GetInt
 * and GetInt2. The parameterless constructor makes a disabled blank entry.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
	public class RollingSeasonDataElement : AMachListDataElement
		{
			private string m_id;
			private Sprite m_track_logo;
			private int m_points;	
			private int m_finish;			

			/// <summary>
			/// Blank entry: id "BLANK", no logo, 0 points and finish -1, with the base enabled flag
			/// turned off.
			/// </summary>
			public RollingSeasonDataElement()
			{
				m_id = "BLANK";
				m_track_logo = null;
				m_points = 0;
				m_finish = -1;

				m_is_enabled = false;
			}

			public RollingSeasonDataElement(Sprite track_logo,
											int points,
											int finish)
			{
				// The id joins the logo's name and the finish, e.g. a logo named "Oval" with
				// finish 3 gives "Oval3"; track_logo must not be null.
				m_id = track_logo.name + finish.ToString();
				m_track_logo = track_logo;
				m_points = points;
				m_finish = finish;
			}

			public override string GetId()
			{
				return m_id;
			}

			public override Sprite GetImage()
			{
				return m_track_logo;
			}

			public override int GetInt()
			{
				return m_points;
			}

			public override int GetInt2()
			{
				return m_finish;
			}
		}
}
