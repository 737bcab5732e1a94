/*
 * Holds the state of career mode and serves it to the game through the members it overrides from
 * BaseGameState. The constructor builds every component fresh, and a saved career is restored
 * afterwards by NotifyLoad, which hands each part of a CareerStateSaveable to the matching
 * component. Season progress, standings, career progress, participant anger and upgrades all come
 * from one CareerProgress object, so they share its state. The persona list, and with it the
 * selected drivers, is chosen on each call from the league that LeagueManager reports as current.
 */
using System.Collections.Generic;
using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
    public class CareerState : BaseGameState, IGameStateSaveable
    {
        /// <summary>
        /// NotifyLoad later feeds saved data into these same objects rather than replacing them.
        /// </summary>
        public CareerState()
        {
            m_policy = make_career_policy();
            m_career_game_data_provider = new CareerGameDataProvider();
            m_speed_rating_retriever = new CareerSpeedRatingRetriever();
            m_garage_warehouse = new GarageSetupWarehouse("Custom Career");
            m_track_settings = new TrackSettings();
            m_stage_result_handler = new SimpleStageResultHandler();
            m_career_progress = new CareerProgress();
        }

        public IGameState gameState { get { return this; } }

        /// <summary>
        /// This is the starting policy for career races. Its pqrSetting is overwritten from the
        /// player's settings on every GetGameStatePolicy call.
        /// </summary>
        private GameStatePolicy make_career_policy()
        {
            return new GameStatePolicy() {
                shouldAdjustSpeedRatingBasedOnUpgrades = true,
                shouldAdjustInitialPowerBasedOnUpgrades = true,
                canRecordFirstTrackRating = false,
                shouldApplyRaceLengthTrackRatingDeduction = true,
                shouldPlayRaceIntro = true,
                shouldSpotterConsiderFifthPlaceBadFinish = false,
                shouldSaveRaceResults = true,
                shouldUseDefaultLoadingScreen = false,
                shouldAllowStageQualifying = true,
                pqrSetting = Settings.PQRSetting.RACE_ONLY
            };
        }
        /// <summary>
        /// Season progress and both view models come from whichever season CareerProgress holds as
        /// current at call time, so a result fetched before a season change may no longer be
        /// current.
        /// </summary>
        public override ISeasonProgress GetSeasonProgress()
        {
            return m_career_progress.GetCurrentSeasonProgress();
        }
        public override ISeasonProgressViewModel GetSeasonProgressViewModel()
        {
            return m_career_progress.GetCurrentSeasonProgressViewModel();
        }
        public override ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel()
        {
            return m_career_progress.GetCurrentSeasonProgressPlayerViewModel();
        }
        /// <summary>
        /// The same CareerProgress instance is returned here and by GetCareerProgress and
        /// GetParticipantAngerCoordinator, so standings, career data and anger share one state.
        /// </summary>
        public override IStandingsResultsHandler GetStandingsResultsHandler()
        {
            return m_career_progress;
        }
        public override ICareerProgress GetCareerProgress()
        {
            return m_career_progress;
        }
        public override IParticipantAngerCoordinator GetParticipantAngerCoordinator()
        {
            return m_career_progress;
        }
        public override IUpgradeCollection GetUpgrades()
        {
            return m_career_progress.GetUpgrades();
        }
        public override ISpeedRatingRetriever GetSpeedRatingRetriever()
        {
            return m_speed_rating_retriever;
        }
        public override GarageSetupWarehouse GetGarageSetupWarehouse()
        {
            return m_garage_warehouse;
        }
        public override IGameDataProvider GetGameDataProvider()
        {
            return m_career_game_data_provider;
        }
        public override TrackSettings.Data GetTrackSettingsData()
        {
            return m_track_settings.Get();
        }

        /// <summary>
        /// Returns the persona list for the current league, which also serves as the selected
        /// drivers. For a league other than cup, xfinity or truck, this is null.
        /// </summary>
        public override ISelectedDrivers GetSelectedDrivers()
        {
        return m_career_game_data_provider.GetCareerPersonaList();
        }

        public override IStageResultHandler GetStageResultHandler()
        {
            return m_stage_result_handler;
        }

        /// <summary>
        /// Writes the player's career practice/qualify setting into the single shared policy object
        /// before returning it. Every holder of the policy therefore sees the latest setting, and
        /// the RACE_ONLY value from make_career_policy never reaches a caller.
        /// </summary>
        public override GameStatePolicy GetGameStatePolicy()
        {
            m_policy.pqrSetting = GSProxy.playerState.GetSettingsData().careerPracticeQualify;
            return m_policy;
        }
        public override List<CarEntry> MakeCarList()
        {
            return GetSeasonProgress().MakeParticipantList();
        }
        public override string GetAnalyticsName()
        {
            return "career";
        }

        /// <summary>
        /// Bundles the opaque save objects of progress, garage setups and track settings with the
        /// team explanation flag. NotifyLoad expects exactly this shape back.
        /// </summary>
        public object GetSaveData()
        {
            return new CareerStateSaveable()
            {
                careerProgress = m_career_progress.GetSaveData(),
                garageSetup = m_garage_warehouse.GetSaveData(),
                trackSettings = m_track_settings.GetSaveData(),
                hasShownTeamExplanation = m_shown_team_explanation
            };
        }
        public bool NotifyLoad(object data)
        {
            if (data == null)
            {
                return false;
            }
            CareerStateSaveable css = null;
            if (data is CareerStateSaveable)
            {
                css = (CareerStateSaveable)data;
            }
            else
            {
                return false;
            }

            // Loads progress, garage setups and track settings in that order and stops at the
            // first part that reports failure. Parts loaded before the failure keep their new
            // data, and the team explanation flag is restored only once all three succeed.
            IGameStateSaveable saveable = m_career_progress;
            if (!saveable.NotifyLoad(css.careerProgress))
            {
                return false;
            }
            if (!m_garage_warehouse.NotifyLoad(css.garageSetup))
            {
                return false;
            }
            if (!m_track_settings.NotifyLoad(css.trackSettings))
            {
                return false;
            }
            m_shown_team_explanation = css.hasShownTeamExplanation;
            return true;
        }

        /// <summary>
        /// Keeps one persona list per league and, on each call, picks among them by the league that
        /// is current at that moment.
        /// </summary>
        public class CareerGameDataProvider : BaseGameDataProvider
        {
            public CareerGameDataProvider()
            {
                m_cup_persona_list = new CareerPersonaList(LeagueType.CUP);
                m_xfinity_persona_list = new CareerPersonaList(LeagueType.XFINITY);
                m_truck_persona_list = new CareerPersonaList(LeagueType.TRUCK);
            }

            /// <summary>
            /// Any league type other than the three handled maps to null, so personaList and
            /// GetCareerPersonaList return null for it.
            /// </summary>
            CareerPersonaList get_persona_list()
            {
                switch (LeagueManager.Instance.GetCurrentLeagueInfo().leagueType)
                {
                    case LeagueType.CUP:
                        return m_cup_persona_list;
                    case LeagueType.XFINITY:
                        return m_xfinity_persona_list;
                    case LeagueType.TRUCK:
                        return m_truck_persona_list;
                    default:
                        return null;
                }
            }

            /// <summary>
            /// Replaces only the stored list of the given league, and an unhandled league leaves
            /// all three lists unchanged. The new list is used from the next lookup made while that
            /// league is current.
            /// </summary>
            public void SetNewPersonaList(CareerPersonaList pl, LeagueType league)
            {
                switch
                (league)
                {
                    case LeagueType.CUP:
                        m_cup_persona_list = pl;
                        break;
                    case LeagueType.XFINITY:
                        m_xfinity_persona_list = pl;
                        break;
                    case LeagueType.TRUCK:
                        m_truck_persona_list = pl;
                        break;
                    default:
                        break;
                }
            }

            public CareerPersonaList GetCareerPersonaList()
            {
                return get_persona_list();
            }

            public override IPersonaList personaList
            {
                get { return get_persona_list(); }
            }

            public override ISeasonList championshipSeasonList
            {
                get { return null; }
            }

            CareerPersonaList m_cup_persona_list;
            CareerPersonaList m_xfinity_persona_list;
            CareerPersonaList m_truck_persona_list;
        }

        /// <summary>
        /// The three component fields hold whatever each component's GetSaveData returned, and they
        /// are passed back unchanged on load.
        /// </summary>
        private class CareerStateSaveable
        {
            public object careerProgress;
            public object garageSetup;
            public object trackSettings;
            public bool hasShownTeamExplanation = false;
        }

        CareerProgress m_career_progress;
        CareerGameDataProvider m_career_game_data_provider;
        CareerSpeedRatingRetriever m_speed_rating_retriever;
        GarageSetupWarehouse m_garage_warehouse;
        TrackSettings m_track_settings;
        ISelectedDrivers m_player_drivers;
        bool m_shown_team_explanation = false;
        GameStatePolicy m_policy;
        SimpleStageResultHandler m_stage_result_handler;
    }
}
