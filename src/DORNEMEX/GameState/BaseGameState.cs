/*
 * Supplies the shared base for game states: the constructor fills in a default policy, a game data
 * provider, an upgrade collection and a speed rating retriever, and every other feature getter
 * returns null or does nothing. A derived class must give its analytics name and build its car
 * list. It can override any virtual getter to supply the features its mode has, or swap the policy
 * through SetGameStatePolicy. Callers of the getters therefore have to handle null for features
 * the active state leaves unset. Garage setups are the exception: they are read from the player
 * state through GSProxy rather than held here.
 */
using System.Collections.Generic;
using static DORNEMEX.GameState.Settings;

namespace DORNEMEX.GameState
{
    /// <summary>
    /// All it does is create defaults of objects.
    /// </summary>
    public abstract class BaseGameState : IGameState
    {
        /// <summary>
        /// Field initializers below, including the explicit nulls, run before this body, so the
        /// objects created here are the values that stay.
        /// </summary>
        public BaseGameState()
        {
            m_policy = make_default_policy();
            m_game_data_provider = new BaseGameDataProvider();
            m_upgrade_collection = new UpgradeCollection();
            m_basic_speed_rating_retriever = new BasicSpeedRatingRetriever();
        }

        public abstract string GetAnalyticsName();
        public abstract List<CarEntry> MakeCarList();

        /// <summary>
        /// Static and protected so a derived class can take the defaults, change a few flags and
        /// pass the result to SetGameStatePolicy; each call builds a new policy.
        /// </summary>
        protected static GameStatePolicy make_default_policy()
        {
            return new GameStatePolicy
                {
                    shouldAdjustSpeedRatingBasedOnUpgrades = false,
                    shouldAdjustInitialPowerBasedOnUpgrades = false,
                    canRecordFirstTrackRating = true,
                    shouldApplyRaceLengthTrackRatingDeduction = true,
                    shouldPlayRaceIntro = false,
                    shouldSpotterConsiderFifthPlaceBadFinish = false,
                    shouldSaveRaceResults = true,
                    shouldUseDefaultLoadingScreen = false,
                    shouldAllowStageQualifying = true,
                    pqrSetting = PQRSetting.RACE_ONLY
                };
        }

        protected void SetGameStatePolicy(GameStatePolicy p)
        {
            m_policy = p;
        }

        virtual public GameStatePolicy GetGameStatePolicy()
        {
            return m_policy;
        }

        virtual public ISelectedEventMemory GetSelectedEventMemory()        
        {
            return null;
        }

        virtual public IScenarioManager GetScenarioManager()
        {
            return null;
        }

        virtual public ISeasonProgress GetSeasonProgress()
        {
            return null;
        }

        virtual public ISeasonProgressViewModel GetSeasonProgressViewModel()
        {
            return null;
        }
        virtual public ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel()
        {
            return null;
        }
        virtual public IStandingsResultsHandler GetStandingsResultsHandler()
        {
            return null;
        }

        virtual public ICareerProgress GetCareerProgress()
        {
            return null;
        }

        virtual public IHistoricSeasons GetHistoricSeasons()
        {
            return null;
        }

        virtual public IParticipantAngerCoordinator GetParticipantAngerCoordinator()
        {
            return null;
        }

        virtual public ISponsorManager GetSponsors()
        {
            return null;
        }

        virtual public IFansTracker GetFans()
        {
            return null;
        }

        virtual public IUpgradeCollection GetUpgrades()
        {
            return m_upgrade_collection;
        }

        virtual public IGameDataProvider GetGameDataProvider()
        {
            return m_game_data_provider;
        }

        virtual public ISpeedRatingRetriever GetSpeedRatingRetriever()
        {
            return m_basic_speed_rating_retriever;
        }

        /// <summary>
        /// Not stored on the state: each call reads the warehouse from the player state held by
        /// GSProxy, so every state that keeps this getter sees the same warehouse.
        /// </summary>
        virtual public GarageSetupWarehouse GetGarageSetupWarehouse()
        {
            return GSProxy.playerState.GetGarageSetupWarehouse();
        }

        virtual public IStageResultHandler GetStageResultHandler()
        {
            return null;
        }

        virtual public TrackSettings.Data GetTrackSettingsData()
        {
            return null;
        }

        virtual public ISettingsOverrider GetSettingsOverrider()
        {
            return null;
        }

        virtual public ISelectedDrivers GetSelectedDrivers()
        {
            return null;
        }

        virtual public INetGameModel GetNetGameModel()
        {
            return null;
        }

        virtual public IChampionship GetChampionship()
        {
            return null;
        }

        virtual public IQuickRace GetQuickRace()
        {
            return null;
        }

        virtual public IRollingSeasonTracker GetRollingSeasonTracker()
        {
            return null;
        }

        virtual public void OnLeagueChanged() 
        {  }

        /// <summary>
        /// Set only in the constructor and by SetGameStatePolicy; GetGameStatePolicy hands it back
        /// as stored.
        /// </summary>
        private GameStatePolicy                 m_policy;
        private BaseGameDataProvider            m_game_data_provider            = null;
        private BasicSpeedRatingRetriever       m_basic_speed_rating_retriever  = null;
        private IUpgradeCollection              m_upgrade_collection            = null;
    }
}
