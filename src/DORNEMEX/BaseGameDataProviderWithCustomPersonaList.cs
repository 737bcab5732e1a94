/*
 * Serves a persona list fixed at construction, while every other list still follows the current
 * league through the base class.
 */
using UnityEngine;

using DORNEMEX.GameState;
using DORNEMEX.Types;

namespace DORNEMEX
{
		public class BaseGameDataProviderWithCustomPersonaList : BaseGameDataProvider
		{
			private IPersonaList m_persona_list;
			
			public BaseGameDataProviderWithCustomPersonaList( IPersonaList pl )
			{
				m_persona_list = pl;
			}
			
			public override IPersonaList personaList { get { return m_persona_list; } }

		}
}
