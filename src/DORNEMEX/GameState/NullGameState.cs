/*
 * Fallback game state that makes no car list, returning null, and keeps only a one-player driver
 * selection that it refreshes when the league changes.
 */
using System.Collections.Generic;

namespace DORNEMEX.GameState
{
	public class NullGameState : BaseGameState
	{
		QuickRacePersonaList m_persona_list;

		public NullGameState()
			: base()
		{
			m_persona_list = new QuickRacePersonaList(1);
		}

		override public List<CarEntry> MakeCarList()
		{
			return null;
		}
		
		override public string GetAnalyticsName()
		{
			return "null-game-state";
		}

		override public void OnLeagueChanged()
		{
		    m_persona_list.OnLeagueChanged();
		}

	    override public ISelectedDrivers GetSelectedDrivers()
	    {
	        return m_persona_list;
	    }
    }	
}
