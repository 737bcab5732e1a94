/*
 * Tracks the current scenario pack and scenario, which scenarios are completed, and the personas,
 * player drivers and car entries built for the next launch. GetCurrentScenario resolves the stored
 * pack id and index through ScenarioWarehouse on every call. PrepareToLaunchScenario switches the
 * league and then builds the roster from the scenario's cars, which GetPersonaList, the
 * ISelectedDrivers members and MakeParticipantList expose until NotifyReturnedFromScenario empties
 * them. Only completed scenarios pass through GetSaveData and NotifyLoad.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Utility;

/// <summary>
/// Handles all logic that doesn't need to stick around between quit/launches.
/// One-time only scenario data should go in this class.
/// </summary>
public class ScenarioManager : IScenarioManager, ISelectedDrivers
{
    #region private members

    private ScenarioPackId m_current_pack_id;
    private int m_current_scenario_idx = -1;
    /// <summary>
    /// Per pack, the scenario indexes completed so far, each listed once; a pack appears only after
    /// its first completion or a load.
    /// </summary>
    private Dictionary<ScenarioPackId, List<int>> m_completed_scenarios = new Dictionary<ScenarioPackId, List<int>>();

    private SimplePersonaList m_persona_list;
    private List<ISelectedDriverInfo> m_player_drivers;

    private List<CarEntry> m_participant_list;

    #endregion
    #region constructor

    /// <summary>
    /// Constructor.
    /// </summary>
    public ScenarioManager()
    {
        m_persona_list = new SimplePersonaList(new List<IPersona>());
        m_participant_list = new List<CarEntry>();
        m_player_drivers = new List<ISelectedDriverInfo>();
    }

    #endregion
    #region static public methods

    /// <summary>
    /// Linear search returning the first persona whose car number matches, or null when none does;
    /// prepare_to_launch_scenario treats that null as a random driver.
    /// </summary>
    static public IPersona get_persona_by_number(IPersonaList pl, int car_number)
    {
        for (int i = 0; i < pl.Count; i++)
        {
            if (pl[i].carNumber == car_number)
            {
                return pl[i];
            }
        }

        return null;
    }

    #endregion
    #region from IScenarioManager interface

    ISelectedDriverInfo ISelectedDrivers.this[int player_idx]
    {
        get
        {
            // The index counts player cars in scenario car order and is valid only after a launch
            // has been prepared.
            return m_player_drivers[player_idx];
        }
    }

    ISelectedDriverInfo ISelectedDrivers.GetForLeague(LeagueType t, int player_idx)
    {
        return m_player_drivers[player_idx];
    }

    void ISelectedDrivers.Set(int player_idx, PersonaId p, CarAppearanceId c)
    {
    }

    /// <summary>
    /// Record the current scenario pack.
    /// </summary>
    public void SetCurrentPack(IScenarioPack pack)
    {
        m_current_pack_id = pack.id;
    }

    private void prepare_to_launch_scenario(DORNEMEXScenario scenario)
    {
        // Everything from a previous launch is cleared first, so preparing twice does not append a
        // second roster.
        m_player_drivers.Clear();
        m_participant_list.Clear();
        m_persona_list.SetList(new List<IPersona>());

        List<DORNEMEXScenarioCar> mscs = scenario.GetScenarioCars();

        IPersonaList pl = GameDataManager.GetLeagueData().personaList;

        // get the list of non-random, named personas
        List<PersonaId> non_random_persona_ids = new List<PersonaId>();
        // First pass: collect personas of named, non-random cars so the random draw cannot pick
        // them; a driver number with no persona is skipped here and treated as random in the
        // second pass.
        for (int i = 0; i < mscs.Count; ++i)
        {
            DORNEMEXScenarioCar msc = mscs[i];
            if (msc.IsRandomDriver())
            {
                continue;
            }

            IPersona p = get_persona_by_number(pl, msc.GetDriverNumber());
            if (p == null)
            {
                continue;
            }
            non_random_persona_ids.Add(p.id);
        }

        // create a randomized set of personas, excluding the non-random, named personas
        List<PersonaId> random_personas = CarListUtility.GetRandomizedPersonaListExcluding(pl, non_random_persona_ids);

        List<IPersona> personas = new List<IPersona>();

        m_persona_list.SetList(personas);

        int player_count = 0;

        int next_random_driver_idx = 0;
        // Second pass, in car order: random cars and unmatched named cars consume random_personas
        // in sequence, so that list must cover all of them; for example, cars [random, matched #9,
        // random] take random_personas[0], the #9 persona, then random_personas[1].
        for (int i = 0; i < mscs.Count; ++i)
        {
            DORNEMEXScenarioCar msc = mscs[i];

            PersonaId pid;

            // if this is a random driver
            if (msc.IsRandomDriver() || get_persona_by_number(pl, msc.GetDriverNumber()) == null)
            {
                pid = random_personas[next_random_driver_idx++];
            }
            else
            {
                pid = get_persona_by_number(pl, msc.GetDriverNumber()).id;
            }

            IPersona p = pl.GetById(pid);

            CarAppearanceId caid = CarListUtility.GetAppearanceIdSafely(pid, scenario.GetEventId());

            if (msc.IsPlayer())
            {
                // Each player car takes the next custom persona id, wrapping the chosen persona,
                // so a scenario can have at most as many player cars as CustomPersonaIds has
                // entries.
                PersonaId player_id = PersonaId.CustomPersonaIds[player_count];
                personas.Add(new PlayerPersona(player_id, player_count, p));

                m_player_drivers.Add(new PreferredDriverInfo(pid, caid));
                m_participant_list.Add(new PlayerCarEntry(player_count, new CarPassport(player_id, ParticipantId.INVALID_ID, caid)));

                ++player_count;
            }
            else
            {
                personas.Add(p);
                m_participant_list.Add(new AICarEntry(new CarPassport(pid, ParticipantId.INVALID_ID, caid)));
            }
        }
    }

    /// <summary>
    /// This prepares the game to launch a scenario. It sets the league, and then it modifies the
    /// personas and participants to work with the scenario.
    /// </summary>
    public System.Collections.IEnumerator PrepareToLaunchScenario()
    {
        // Waits for the league switch to finish before building the roster, which reads personas
        // through GameDataManager.GetLeagueData.
        yield return BaseMonoSingleton<LeagueManager, ILeagueManager>.Instance.SetCurrentLeague(GetCurrentScenario().GetLeague());

        prepare_to_launch_scenario(GetCurrentScenario());
    }

    public void PrepareToLaunchScenarioForTesting(DORNEMEXScenario scenario)
    {
        prepare_to_launch_scenario(scenario);
    }

    /// <summary>
    /// Return the list of personas, which is based on the current scenario.
    /// </summary>
    public IPersonaList GetPersonaList()
    {
        return m_persona_list;
    }

    public void NotifyReturnedFromScenario()
    {
        m_persona_list.SetList(new List<IPersona>());
        m_participant_list.Clear();
        m_player_drivers.Clear();
    }

    /// <summary>
    /// Return the current scenario pack.
    /// </summary>
    public IScenarioPack GetCurrentPack()
    {
        // Linear search by id over the warehouse; stays null when no pack matches the stored id.
        IScenarioPack current_pack = null;
        for (int i = 0; i < ScenarioWarehouse.GetNumScenarioPacks(); ++i)
        {
            // id equals
            IScenarioPack p = ScenarioWarehouse.GetScenarioPack(i);
            if (p.id == m_current_pack_id)
            {
                current_pack = p;
                break;
            }
        }

        return current_pack;
    }

    public void SetCurrentScenario(int scenario_idx)
    {
        m_current_scenario_idx = scenario_idx;
    }

    public DORNEMEXScenario GetCurrentScenario()
    {
        // Pack and scenario are resolved again on each call, so changing the current pack or index
        // changes the result at once.
        return GetCurrentPack().GetScenario(m_current_scenario_idx);
    }

    public void SetCurrentScenarioCompleted()
    {
        ScenarioPackId pack_id = GetCurrentPack().id;

        // Adding only when absent keeps each index at most once, so completing a scenario twice
        // changes nothing.
        if (m_completed_scenarios.ContainsKey(pack_id))
        {
            if (!m_completed_scenarios[pack_id].Contains(m_current_scenario_idx))
            {
                m_completed_scenarios[pack_id].Add(m_current_scenario_idx);
            }
        }
        else
        {
            m_completed_scenarios.Add(pack_id, new List<int>());
            m_completed_scenarios[pack_id].Add(m_current_scenario_idx);
        }
    }

    public bool IsCurrentScenarioComplete()
    {
        return IsScenarioCompleted(GetCurrentPack().id, m_current_scenario_idx);
    }

    public bool IsScenarioCompleted(ScenarioPackId pack_id, int scenario_idx)
    {
        if (m_completed_scenarios.ContainsKey(pack_id)
            && m_completed_scenarios[pack_id].Contains(scenario_idx))
        {
            return true;
        }
        return false;
    }

    #region from ISavable interface

    public object GetSaveData()
    {
        ScenarioManagerSavable smd = new ScenarioManagerSavable();

        // Pack ids and index lists go into parallel lists whose position i belongs together; the
        // index lists are the dictionary's own list objects.
        foreach (ScenarioPackId scenario_pack_id in m_completed_scenarios.Keys)
        {
            smd.packs.Add(scenario_pack_id);
            smd.scenario_idxs.Add(m_completed_scenarios[scenario_pack_id]);
        }

        return smd;
    }

    public bool NotifyLoad(object data)
    {
        // A wrong type or null returns false and leaves completions unchanged.
        ScenarioManagerSavable smd = data as ScenarioManagerSavable;
        if (smd == null)
        {
            return false;
        }

        for (int i = 0; i < smd.packs.Count; ++i)
        {
            // Dictionary.Add throws if a loaded pack id is already present, and both saved lists
            // must have matching counts.
            m_completed_scenarios.Add(smd.packs[i], smd.scenario_idxs[i]);
        }

        return true;
    }

    #endregion
    #region from IParticipantListProvider interface

    /// <summary>
    /// Returns the internal list, so a later NotifyReturnedFromScenario or new launch clears what
    /// the caller holds.
    /// </summary>
    public List<CarEntry> MakeParticipantList()
    {
        // we have to create this here rather than where it's needed. The reason is that
        // advanceable popup persona is created before IParticipantListProvider is, and
        // we have to eagerly produce the participant list to fix that.
        return m_participant_list;
    }

    #endregion

    [Serializable]
    private class ScenarioManagerSavable
    {
        public List<ScenarioPackId> packs = new List<ScenarioPackId>();
        public List<List<int>> scenario_idxs = new List<List<int>>();
    }

    #endregion
}
