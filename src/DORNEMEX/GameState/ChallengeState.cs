/*
 * Wraps challenge mode so that the saveable outer class and the IGameState it exposes share one
 * ScenarioManager. A load through NotifyLoad therefore feeds the same manager that the game state
 * reads scenarios, drivers and participants from. The inner ChallengeGameState fixes its policy at
 * construction and returns the scenario manager both as scenario manager and as selected drivers.
 */
using System.Collections.Generic;

namespace DORNEMEX.GameState
{
    public class ChallengeState : IGameStateSaveable
    {
        /// <summary>
        /// The manager must exist before the game state, which keeps a reference to it and builds
        /// its data provider from the manager's persona list.
        /// </summary>
        public ChallengeState()
        {
            m_scenario_manager = new ScenarioManager();
            m_game_state = new ChallengeGameState(m_scenario_manager);
        }

        public IGameState gameState { get { return m_game_state; } }

        public object GetSaveData()
        {
            return new ChallengeStateSaveable()
            {
                scenarioManagerData = m_scenario_manager.GetSaveData()
            };
        }
        /// <summary>
        /// The as cast turns both null and a wrong type into null, so either case returns false.
        /// Otherwise the result is the scenario manager's own load result.
        /// </summary>
        public bool NotifyLoad(object data)
        {
            ChallengeStateSaveable cs = data as ChallengeStateSaveable;
            if (cs == null)
            {
                return false;
            }

            if (!m_scenario_manager.NotifyLoad(cs.scenarioManagerData))
            {
                return false;
            }

            return true;
        }

        [System.Serializable]
        private class ChallengeStateSaveable
        {
            public object scenarioManagerData;

        }

        private class ChallengeGameState : BaseGameState
        {
            public ChallengeGameState(ScenarioManager sm)
            {
                // The policy is handed to the base class once. This class does not override
                // GetGameStatePolicy, unlike the career and championship states.
                SetGameStatePolicy(make_challenge_policy());
                m_scenario_mgr = sm;
                // The persona list is taken from the manager only once, at construction.
                m_gamedata_provider = new BaseGameDataProviderWithCustomPersonaList(sm.GetPersonaList());
            }

            GameStatePolicy make_challenge_policy()
            {
                return new GameStatePolicy()
                {
                    shouldAdjustSpeedRatingBasedOnUpgrades = false,
                    shouldAdjustInitialPowerBasedOnUpgrades = false,
                    canRecordFirstTrackRating = true,
                    shouldApplyRaceLengthTrackRatingDeduction = true,
                    shouldPlayRaceIntro = false,
                    shouldSpotterConsiderFifthPlaceBadFinish = false,
                    shouldSaveRaceResults = false,
                    shouldUseDefaultLoadingScreen = true,
                    pqrSetting = Settings.PQRSetting.RACE_ONLY
                };
            }
            public override IScenarioManager GetScenarioManager()
            {
                return m_scenario_mgr;
            }
            public override IGameDataProvider GetGameDataProvider()
            {
                return m_gamedata_provider;
            }
            public override ISelectedDrivers GetSelectedDrivers()
            {
                return m_scenario_mgr;
            }
            public override List<CarEntry> MakeCarList()
            {
                return m_scenario_mgr.MakeParticipantList();
            }
            public override string GetAnalyticsName()
            {
                return "challenge";
            }

            ScenarioManager m_scenario_mgr;
            IGameDataProvider m_gamedata_provider;
        }

        ScenarioManager m_scenario_manager;
        ChallengeGameState m_game_state;
    }
}
