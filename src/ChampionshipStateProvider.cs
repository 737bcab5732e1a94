using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

public class ChampionshipStateProvider : GameStateDelegator, IGameStateSaveable, IChampionship
{
    public class PreSelectionState: BaseGameState
    {
        private DriverSelectionInitializedFromSaveData m_pd;

        public PreSelectionState()
        {
            m_pd = new DriverSelectionInitializedFromSaveData();
        }

        public override ISelectedDrivers GetSelectedDrivers()
        {
            return m_pd;
        }

        public override System.Collections.Generic.List<CarEntry> MakeCarList()
        {
            return null;
        }

        public override string GetAnalyticsName()
        {
            return "pre-championship";
        }

        public override void OnLeagueChanged()
        {
            m_pd.OnLeagueChanged();
        }
    }

    [System.Serializable]
    private class ChampionshipStateProviderSaveable
    {
        public object trackSettings;
        public System.Collections.Generic.List<ChampionshipSeasonNode> championshipSeasons = new System.Collections.Generic.List<ChampionshipSeasonNode>();
    }

    private struct ChampionshipSeasonSlot
    {
        public SeasonId seasonId;
        public ChampionshipState championshipState;
        public ChampionshipPeekStats peekableStats;
    }

    [System.Serializable]
    public struct ChampionshipHeaderStats
    {
        public int currentEvent;
        public int eventCount;
        public int currentPlace;
        public bool isSeasonFinished;
    }

    [System.Serializable]
    public struct ChampionshipSeasonNode
    {
        public int seasonSlotIdx;
        public SeasonId seasonId;
        public PersonaId personaId;
        public ChampionshipHeaderStats peekableStats;
        public object saveData;
    }

    private ChampionshipSeasonSlot[] m_championships;
    private int m_current_season_slot_idx;
    ChampionshipStateProviderSaveable m_save;
    private TrackSettings m_track_settings = new TrackSettings();

    public ChampionshipStateProvider() : base(new PreSelectionState())
    {
        m_championships = new ChampionshipSeasonSlot[get_default_season_slot_list().Count];
        for (int i = 0; i < m_championships.Length; ++i)
        {
            reset_slot_to_default(i);
        }
        m_save = new ChampionshipStateProviderSaveable();

        init_peekable_data();
    }

    private bool save_contains_data_for_championship(int season_slot_idx)
    {
        if (m_save != null)
        {
            return index_of_season_in_data(season_slot_idx) >= 0;
        }
        return false;
    }

    private int index_of_season_in_data(int season_slot_idx)
    {
        if (m_save.championshipSeasons != null)
        {
            for (int i = 0; i < m_save.championshipSeasons.Count; ++i)
            {
                if (m_save.championshipSeasons[i].seasonSlotIdx == season_slot_idx)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    private System.Collections.IEnumerator shared_championship_prep(
        int season_slot_idx,
        SeasonId season_id
    ) {
        validate_season_slot(season_slot_idx);
        ISeasonInfo season_info = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(season_id);
        yield return UIUtility.UI_SetCurrentLeague(season_info.leagueType);
    }

    private System.Collections.IEnumerator begin_championship(
        int season_slot_idx,
        SeasonId season_id,
        PersonaId base_persona_id,
        CarAppearanceId appearance_id
    ) {
        yield return shared_championship_prep(season_slot_idx, season_id);

        m_championships[season_slot_idx].seasonId = season_id;
        m_championships[season_slot_idx].championshipState = new ChampionshipState(season_id, base_persona_id, appearance_id);
    }

    private System.Collections.IEnumerator prepare_championship_for_load(
        int season_slot_idx,
        SeasonId season_id
    ) {
        yield return shared_championship_prep(season_slot_idx, season_id);

        m_championships[season_slot_idx].seasonId = season_id;
        m_championships[season_slot_idx].championshipState = new ChampionshipState(ChampionshipState.ConstructionIntent.ForImminentLoading);
    }

    private ChampionshipState get_championship_state(
        int season_slot_idx
    ) {
        validate_season_slot(season_slot_idx);
        return m_championships[season_slot_idx].championshipState;
    }

    private System.Collections.Generic.List<ISeasonInfo> get_default_season_slot_list()
    {
        IGameState this_state = this;
        return this_state.GetGameDataProvider().championshipDefaultSeasonSlotList;
    }

    private void reset_slot_to_default(int season_slot_idx)
    {
        System.Collections.Generic.List<ISeasonInfo> default_list = get_default_season_slot_list();
        ISeasonInfo season_in_slot = default_list[season_slot_idx];
        m_championships[season_slot_idx] = default(ChampionshipSeasonSlot);
        m_championships[season_slot_idx].seasonId = season_in_slot.id;
        m_championships[season_slot_idx].championshipState = null;
        m_championships[season_slot_idx].peekableStats = new ChampionshipPeekStats() {
            seasonInfo = season_in_slot
        };
    }

    private void update_header()
    {
        DORNEMEX.GameState.ISeasonProgress season_progress = m_championships[m_current_season_slot_idx].championshipState.GetSeasonProgress();
        DORNEMEX.GameState.ISeasonProgressPlayerViewModel player_view_model = m_championships[m_current_season_slot_idx].championshipState.GetSeasonProgressPlayerViewModel();
        ISeasonInfo season_info = season_progress.GetSeasonInfo();

        m_championships[m_current_season_slot_idx].peekableStats.currentEvent = SeasonProgressUtil.GetNumRacesCompleted(season_progress);
        m_championships[m_current_season_slot_idx].peekableStats.currentPlace = SeasonProgressUtil.FindBracketAppropriatePlayerPosition(season_progress, player_view_model);
        m_championships[m_current_season_slot_idx].peekableStats.eventCount = season_info.seasonEventList.Count;
        m_championships[m_current_season_slot_idx].peekableStats.isSeasonFinished = season_progress.IsSeasonFinished();
        m_championships[m_current_season_slot_idx].peekableStats.seasonInfo = season_info;
    }

    private void init_peekable_data()
    {
        for (int i = 0; i < m_save.championshipSeasons.Count; ++i)
        {
            ChampionshipSeasonNode node = m_save.championshipSeasons[i];
            m_championships[node.seasonSlotIdx].peekableStats.currentEvent = node.peekableStats.currentEvent;
            m_championships[node.seasonSlotIdx].peekableStats.currentPlace = node.peekableStats.currentPlace;
            m_championships[node.seasonSlotIdx].peekableStats.eventCount = node.peekableStats.eventCount;
            m_championships[node.seasonSlotIdx].peekableStats.isSeasonFinished = node.peekableStats.isSeasonFinished;
            m_championships[node.seasonSlotIdx].peekableStats.seasonInfo = SeasonProgressUtil.GetSeasonInfoBeforeSeasonProgressCreation(node.seasonId);
        }
    }

    private void validate_season_slot(int season_slot_idx)
    {
#if CHAMPIONSHIP_SEASON_SLOT_VALIDATION_ON
        System.Collections.Generic.List<ISeasonInfo> season_slot_list = get_default_season_slot_list();
        System.Diagnostics.Debug.Assert(season_slot_idx >= 0 && season_slot_idx < season_slot_list.Count);
#endif
    }

    public System.Collections.IEnumerator BeginChampionship(
        int season_slot_idx,
        SeasonId season_id,
        PersonaId base_persona_id,
        CarAppearanceId appearance_id
        ) {
        yield return begin_championship(season_slot_idx, season_id, base_persona_id, appearance_id);
    }

    public ChampionshipPeekStats PeekAtChampionshipStats(int season_slot_idx)
    {
        validate_season_slot(season_slot_idx);
        return m_championships[season_slot_idx].peekableStats;
    }

    public ChampionshipState GetChampionshipState(int season_slot_idx)
    {
        validate_season_slot(season_slot_idx);
        return m_championships[season_slot_idx].championshipState;
    }

    public ChampionshipState GetCurrentChampionshipState()
    {
        if (m_current_season_slot_idx == -1)
        {
            return null;
        }
        return m_championships[m_current_season_slot_idx].championshipState;
    }

    public void DeleteChampionship(int season_slot_idx)
    {
        if (GetCurrentChampionshipState() != null)
        {
            GetCurrentChampionshipState().DisconnectViewModels();
        }

        int index_in_save_data = index_of_season_in_data(season_slot_idx);
        bool is_in_save_data = index_in_save_data >= 0;
        validate_season_slot(season_slot_idx);
        bool is_in_memory = (m_championships[season_slot_idx].championshipState != null);
        if (is_in_save_data)
        {
            m_save.championshipSeasons.RemoveAt(index_in_save_data);
            reset_slot_to_default(season_slot_idx);
        }
        if (is_in_memory)
        {
            if (m_current_season_slot_idx == season_slot_idx)
            {
                SetState(new PreSelectionState());
            }
            reset_slot_to_default(season_slot_idx);
        }
        m_current_season_slot_idx = -1;
        init_peekable_data();
    }

    public System.Collections.IEnumerator SetCurrentChampionship(int season_slot_idx)
    {
        validate_season_slot(season_slot_idx);

        m_current_season_slot_idx = season_slot_idx;
        SetState(m_championships[season_slot_idx].championshipState.gameState);
        ISeasonInfo si = m_championships[season_slot_idx].championshipState.gameState.GetSeasonProgress().GetSeasonInfo();
        yield return UIUtility.UI_SetCurrentLeague(si.leagueType);
        GetCurrentChampionshipState().ConnectViewModels();

        update_header();
    }

    public bool SaveContainsDataForChampionship(int season_slot_idx)
    {
        return save_contains_data_for_championship(season_slot_idx);
    }

    public bool ChampionshipNeedsActivation(int season_slot_idx)
    {
        if (save_contains_data_for_championship(season_slot_idx))
        {
            validate_season_slot(season_slot_idx);
            ChampionshipSeasonSlot c_slot = m_championships[season_slot_idx];
            return c_slot.championshipState == null;
        }
        return false;
    }

    public System.Collections.IEnumerator ActivateChampionship(int season_slot_idx)
    {
        for (int i = 0; i < m_save.championshipSeasons.Count; ++i)
        {
            var c_season = m_save.championshipSeasons[i];
            if (season_slot_idx == m_save.championshipSeasons[i].seasonSlotIdx)
            {
                yield return prepare_championship_for_load(c_season.seasonSlotIdx, c_season.seasonId);
                if (!get_championship_state(c_season.seasonSlotIdx).NotifyLoad(c_season.saveData))
                {
                    yield return false;
                    yield break;
                }
                yield return true;
                yield break;
            }
        }
        yield return false;
    }

    public void ClearCurrentChampionship()
    {
        if (GetCurrentChampionshipState() != null)
        {
            GetCurrentChampionshipState().DisconnectViewModels();
        }
        m_current_season_slot_idx = -1;
        SetState(new PreSelectionState());
        init_peekable_data();
    }

    void IChampionship.UpdateHeader()
    {
        update_header();
    }

    void IChampionship.NotifyEnteringChampionshipMode()
    {
        SetState(new PreSelectionState());
    }

    public override TrackSettings.Data GetTrackSettingsData() { return m_track_settings.Get(); }

    public override IChampionship GetChampionship()
    {
        return this;
    }

    public object GetSaveData()
    {
        for (int i = 0; i < m_championships.Length; ++i)
        {
            ChampionshipSeasonSlot c_slot = m_championships[i];
            ChampionshipState cs = c_slot.championshipState;
            if (cs != null)
            {
                DORNEMEX.GameState.ISeasonProgress season_progress = cs.GetSeasonProgress();
                var node = new ChampionshipSeasonNode(){
                    seasonId = c_slot.seasonId,
                    seasonSlotIdx = i,
                    personaId = season_progress.GetParticipantSeasonInfo(season_progress.GetPlayerParticipantId()).personaId,
                    saveData = cs.GetSaveData(),
                    peekableStats = new ChampionshipHeaderStats() {
                        isSeasonFinished = c_slot.peekableStats.isSeasonFinished,
                        eventCount = c_slot.peekableStats.eventCount,
                        currentEvent = c_slot.peekableStats.currentEvent,
                        currentPlace = c_slot.peekableStats.currentPlace
                    }
                };
                int index_in_save_list = index_of_season_in_data(i);
                bool exists_in_save_list = index_in_save_list >= 0;
                if (exists_in_save_list)
                {
                    m_save.championshipSeasons[index_in_save_list] = node;
                }
                else
                {
                    m_save.championshipSeasons.Add(node);
                }
            }
        }
        m_save.trackSettings = m_track_settings.GetSaveData();
        return m_save;
    }

    public bool NotifyLoad(object data)
    {
        if (data == null)
        {
            return false;
        }

        if (data is ChampionshipStateProviderSaveable)
        {
            m_save = (ChampionshipStateProviderSaveable)data;
            init_peekable_data();
        }
        else
        {
            return false;
        }

        if (!m_track_settings.NotifyLoad(m_save.trackSettings))
        {
            return false;
        }


        return true;
    }
}
