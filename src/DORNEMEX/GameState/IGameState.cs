/*
 * Declares the central game state as a set of getters, one for each subsystem. These cover season
 * progress and its view models, career, scenarios, sponsors, fans, upgrades, networking, track
 * settings, championship, quick race and rolling season. Besides the getters, it builds a car
 * list, handles a league change and gives a name for analytics.
 */
using System.Collections.Generic;
using ProtoBuf;
using DORNEMEX;
using DORNEMEX.Debug;
using WebAPI.Responses;

namespace DORNEMEX.GameState
{
    public interface IGameState
    {
        GameStatePolicy GetGameStatePolicy();
        ISelectedDrivers GetSelectedDrivers();
        ISelectedEventMemory GetSelectedEventMemory();
        IScenarioManager GetScenarioManager();
        ISeasonProgress GetSeasonProgress();
        IStandingsResultsHandler GetStandingsResultsHandler();
        ISeasonProgressViewModel GetSeasonProgressViewModel();
        ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel();
        ICareerProgress GetCareerProgress();
        IParticipantAngerCoordinator GetParticipantAngerCoordinator();
        IHistoricSeasons GetHistoricSeasons();
        ISponsorManager GetSponsors();
        IFansTracker GetFans();
        IUpgradeCollection GetUpgrades();
        ISpeedRatingRetriever GetSpeedRatingRetriever();
        GarageSetupWarehouse GetGarageSetupWarehouse();
        IStageResultHandler GetStageResultHandler();
        INetGameModel GetNetGameModel();
        IGameDataProvider GetGameDataProvider();
        /// <summary>
        /// Returns the Data type nested in TrackSettings.
        /// </summary>
        TrackSettings.Data GetTrackSettingsData();
        ISettingsOverrider GetSettingsOverrider();
        IChampionship GetChampionship();
        IQuickRace GetQuickRace();
        IRollingSeasonTracker GetRollingSeasonTracker();
        /// <summary>
        /// Returns a List of CarEntry, the same type the roster generator and the net game model
        /// produce.
        /// </summary>
        List<CarEntry> MakeCarList();

        /// <summary>
        /// A notification with no arguments; the new league is not passed in.
        /// </summary>
        void OnLeagueChanged();

        string GetAnalyticsName();
    } // End IGameState
} // End namespace DORNEMEX
