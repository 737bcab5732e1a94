/// <summary>
/// Forwards every call to a wrapped IGameState that SetState can swap at any time, so code holding
/// this object reaches whichever mode state was set last without fetching a new reference. Most
/// members are explicit interface implementations and can be called only through an IGameState
/// reference. GetChampionship and GetTrackSettingsData are public and virtual, so they can also be
/// called on the delegator itself and overridden by a subclass. No member checks the wrapped state
/// for null, so a null passed to the constructor or SetState surfaces as a NullReferenceException
/// on the next forwarded call.
/// </summary>
public class GameStateDelegator : DORNEMEX.GameState.IGameState
{
    public GameStateDelegator(DORNEMEX.GameState.IGameState gs)
    {
        m_impl = gs;
    }
    /// <summary>
    /// Takes effect for the next forwarded call. Objects already returned by the previous state are
    /// not replaced.
    /// </summary>
    public void SetState(DORNEMEX.GameState.IGameState gs)
    {
        m_impl = gs;
    }
    /// <summary>
    /// Returns whatever policy object the current state gives, so the career and championship
    /// practice/qualify refresh still happens on each call.
    /// </summary>
    DORNEMEX.GameState.GameStatePolicy DORNEMEX.GameState.IGameState.GetGameStatePolicy()
    {
        return m_impl.GetGameStatePolicy();
    }
    DORNEMEX.GameState.ISelectedDrivers DORNEMEX.GameState.IGameState.GetSelectedDrivers()
    {
        return m_impl.GetSelectedDrivers();
    }
    DORNEMEX.GameState.ISelectedEventMemory DORNEMEX.GameState.IGameState.GetSelectedEventMemory()
    {
        return m_impl.GetSelectedEventMemory();
    }
    DORNEMEX.GameState.ISeasonProgress DORNEMEX.GameState.IGameState.GetSeasonProgress()
    {
        return m_impl.GetSeasonProgress();
    }
    DORNEMEX.GameState.ISeasonProgressViewModel DORNEMEX.GameState.IGameState.GetSeasonProgressViewModel()
    {
        return m_impl.GetSeasonProgressViewModel();
    }
    DORNEMEX.GameState.ISeasonProgressPlayerViewModel DORNEMEX.GameState.IGameState.GetSeasonProgressPlayerViewModel()
    {
        return m_impl.GetSeasonProgressPlayerViewModel();
    }
    DORNEMEX.GameState.IStandingsResultsHandler DORNEMEX.GameState.IGameState.GetStandingsResultsHandler()
    {
        return m_impl.GetStandingsResultsHandler();
    }
    DORNEMEX.GameState.ICareerProgress DORNEMEX.GameState.IGameState.GetCareerProgress()
    {
        return m_impl.GetCareerProgress();
    }
    IHistoricSeasons DORNEMEX.GameState.IGameState.GetHistoricSeasons()
    {
        return m_impl.GetHistoricSeasons();
    }
    DORNEMEX.GameState.IParticipantAngerCoordinator DORNEMEX.GameState.IGameState.GetParticipantAngerCoordinator()
    {
        return m_impl.GetParticipantAngerCoordinator();
    }
    ISponsorManager DORNEMEX.GameState.IGameState.GetSponsors()
    {
        return m_impl.GetSponsors();
    }
    DORNEMEX.GameState.IFansTracker DORNEMEX.GameState.IGameState.GetFans()
    {
        return m_impl.GetFans();
    }
    DORNEMEX.GameState.IUpgradeCollection DORNEMEX.GameState.IGameState.GetUpgrades()
    {
        return m_impl.GetUpgrades();
    }
    DORNEMEX.GameState.ISpeedRatingRetriever DORNEMEX.GameState.IGameState.GetSpeedRatingRetriever()
    {
        return m_impl.GetSpeedRatingRetriever();
    }
    GarageSetupWarehouse DORNEMEX.GameState.IGameState.GetGarageSetupWarehouse()
    {
        return m_impl.GetGarageSetupWarehouse();
    }
    DORNEMEX.GameState.INetGameModel DORNEMEX.GameState.IGameState.GetNetGameModel()
    {
        return m_impl.GetNetGameModel();
    }
    DORNEMEX.IGameDataProvider DORNEMEX.GameState.IGameState.GetGameDataProvider()
    {
        return m_impl.GetGameDataProvider();
    }
    DORNEMEX.GameState.ISettingsOverrider DORNEMEX.GameState.IGameState.GetSettingsOverrider()
    {
        return m_impl.GetSettingsOverrider();
    }
    /// <summary>
    /// The car list is built by whichever state is current at the moment of the call.
    /// </summary>
    System.Collections.Generic.List<CarEntry> DORNEMEX.GameState.IGameState.MakeCarList()
    {
        return m_impl.MakeCarList();
    }
    string DORNEMEX.GameState.IGameState.GetAnalyticsName()
    {
        return m_impl.GetAnalyticsName();
    }
    /// <summary>
    /// The league change notice reaches only the state set at that moment. A state set later by
    /// SetState does not receive it.
    /// </summary>
    void DORNEMEX.GameState.IGameState.OnLeagueChanged()
    {
        m_impl.OnLeagueChanged();
    }
    IQuickRace DORNEMEX.GameState.IGameState.GetQuickRace()
    {
        return m_impl.GetQuickRace();
    }
    IStageResultHandler DORNEMEX.GameState.IGameState.GetStageResultHandler()
    {
        return m_impl.GetStageResultHandler();
    }
    DORNEMEX.IRollingSeasonTracker DORNEMEX.GameState.IGameState.GetRollingSeasonTracker()
    {
        return m_impl.GetRollingSeasonTracker();
    }
    virtual public IChampionship GetChampionship()
    {
        return m_impl.GetChampionship();
    }
    virtual public DORNEMEX.GameState.TrackSettings.Data GetTrackSettingsData()
    {
        return m_impl.GetTrackSettingsData();
    }
    /// <summary>
    /// This is the only field, and every member reads it at call time rather than caching results.
    /// </summary>
    DORNEMEX.GameState.IGameState m_impl;

    IScenarioManager DORNEMEX.GameState.IGameState.GetScenarioManager()
    {
        return m_impl.GetScenarioManager();
    }
}
