/*
 * Builds race rosters by taking the season's full participant list from MakeParticipantList and
 * keeping the entries a filter delegate accepts. The without-players variant drops every entry
 * carrying the player's own participant id. The with-players variant keeps everyone. The
 * persona-replacing variant returns null.
 */
using System.Collections.Generic;
using DORNEMEX.GameState;

namespace DORNEMEX
{
  namespace Game
  {
    public class SimpleRosterGenerator : IRosterGenerator
    {
      delegate bool f_Filter(ParticipantId participant, List<ParticipantId> target_participants);

      /// <summary>
      /// Keeps entries in the order MakeParticipantList returns them. filter_personas is passed to
      /// the filter unchanged, so it may be null when the filter never reads it.
      /// </summary>
      List<CarEntry> create_default_roster(ISeasonProgress season_progress, f_Filter filter, List<ParticipantId> filter_personas)
      {
        List<CarEntry> compsWithPlayers = season_progress.MakeParticipantList();
        List<CarEntry> roster_competitors = new List<CarEntry>();

        for (int i = 0; i < compsWithPlayers.Count; i++)
        {
          if (filter(compsWithPlayers[i].passport.participant_id, filter_personas) == true)
          {
            roster_competitors.Add(compsWithPlayers[i]);
          }
        }

        return roster_competitors;
      }

      bool filter_include_all_personas(ParticipantId participant, List<ParticipantId> target_participants)
      {
        return true;
      }

      /// <summary>
      /// Compares the raw m_val of each id. Every entry matching any target is rejected, so
      /// duplicate entries for the player are all removed. An empty target list keeps everyone.
      /// </summary>
      bool filter_exclude_personas(ParticipantId participant, List<ParticipantId> target_participants)
      {
        for (int i = 0; i < target_participants.Count; i++)
        {
          if (participant.m_val == target_participants[i].m_val)
          {
            return (false);
          }
        }

        return (true);
      }

      List<CarEntry> IRosterGenerator.CreateRosterWithoutPlayers(ISeasonProgress season_progress)
      {
        List<ParticipantId> persona_to_not_include = new List<ParticipantId>() { season_progress.GetPlayerParticipantId() };
        return create_default_roster(season_progress, filter_exclude_personas, persona_to_not_include);
      }

      List<CarEntry> IRosterGenerator.CreateRosterWithPlayers(ISeasonProgress season_progress)
      {
        // Passing null is fine here because filter_include_all_personas never reads its list.
        return create_default_roster(season_progress, filter_include_all_personas, null);
      }

      List<CarEntry> IRosterGenerator.CreateRosterWithPlayersReplacingPersonas( ISeasonProgress season_progress, List<PersonaProxy> proxies)
      {
        return null;
      }
    } // class SimpleRosterGenerator
  } // namespace Game
} // namespace DORNEMEX
