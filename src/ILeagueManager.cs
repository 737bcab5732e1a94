/*
 * Keeps a current league and returns league info and data providers either for it or for a given
 * LeagueType, with switching done through a stepped IEnumerator. The cross-league lookups find
 * events, personas and event sets by id without the caller naming a league.
 */
using System.Collections;
using DORNEMEX;

public interface ILeagueManager
{
	ILeagueInfo GetCurrentLeagueInfo();
	ILeagueInfo GetLeagueInfo(LeagueType league);
	ILeagueDataProvider GetCurrentLeagueDataProvider();
	ILeagueDataProvider GetLeagueDataProvider(LeagueType league);
	bool CurrentLeagueMatches(LeagueType league);
	IEnumerator SetCurrentLeague(LeagueType league);
	IEventInfo GetEventInfoFromAnyLeagueByEventId(EventId event_id);
	IPersona GetPersonaFromAnyLeagueByPersonaId(PersonaId persona_id);
	IEventSet GetEventSetFromAnyLeague(EventSetId id);
}
