/*
 * Holds the state of one championship season for a chosen base persona and car appearance. init
 * builds the data provider, draws a randomized field of personas filled up to the league's car
 * limit, and creates the SeasonProgress that supplies season progress, standings and the car list.
 * A state is either initialized directly or created with ConstructionIntent.ForImminentLoading and
 * then filled by NotifyLoad, which reruns init from the saved ids before loading the season data.
 * View models exist only between ConnectViewModels and DisconnectViewModels.
 */
using System.Collections.Generic;
using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
    public class ChampionshipState : BaseGameState, IGameStateSaveable
    {
        public enum ConstructionIntent
        {
            ForImminentLoading
        }
        public ChampionshipState(SeasonId id, PersonaId base_persona_id, CarAppearanceId appearance_id)
        {
            init(id, base_persona_id, appearance_id);
        }
        /// <summary>
        /// Leaves every field except the speed rating retriever unset, so the getters return null
        /// until NotifyLoad has run init.
        /// </summary>
        public ChampionshipState(ConstructionIntent ci)
        {
        }

        public override IGameDataProvider GetGameDataProvider()
        {
            return m_game_data_provider;
        }
        public override ISeasonProgress GetSeasonProgress()
        {
            return m_season_progress;
        }
        /// <summary>
        /// Null unless ConnectViewModels has been called without a later DisconnectViewModels; the
        /// same holds for the player view model.
        /// </summary>
        public override ISeasonProgressViewModel GetSeasonProgressViewModel()
        {
            return m_season_progress_view_model;
        }
        public override ISeasonProgressPlayerViewModel GetSeasonProgressPlayerViewModel()
        {
            return m_season_progress_player_view_model;
        }
        public override IStandingsResultsHandler GetStandingsResultsHandler()
        {
            return m_season_progress;
        }
        public override ISpeedRatingRetriever GetSpeedRatingRetriever()
        {
            return m_speed_rating_retriever;
        }
        public override IStageResultHandler GetStageResultHandler()
        {
            return m_stage_result_handler;
        }
        /// <summary>
        /// Writes the player's championship practice/qualify setting into the shared policy object
        /// on every call, replacing whatever make_default_policy set for it.
        /// </summary>
        public override GameStatePolicy GetGameStatePolicy()
        {
            m_policy.pqrSetting = GSProxy.playerState.GetSettingsData().championshipPracticeQualify;
            return m_policy;
        }
        public override List<CarEntry> MakeCarList()
        {
            return m_season_progress.MakeParticipantList();
        }
        public override string GetAnalyticsName()
        {
            return "championship";
        }

        public IGameState gameState
        {
            get { return this; }
        }

        void init(SeasonId id, PersonaId base_persona_id, CarAppearanceId appearance_id)
        {
            m_policy = make_default_policy();
            m_season_id = id;
            m_base_persona_id = base_persona_id;
            m_appearance_id = appearance_id;
            m_stage_result_handler = new SimpleStageResultHandler();

            // The season is looked up in the provider's championship season list, and its league
            // type decides the car limit for the randomized field.
            m_game_data_provider = new ChampionshipGameDataProvider(base_persona_id);
            var season_info = m_game_data_provider.championshipSeasonList.GetById(id);
            var personalist = create_randomized_persona_list(m_game_data_provider.personaList, season_info.leagueType);
            // The player in SeasonProgress is ChampionshipPersonaList.GetPlayerPersonaId(0), not
            // the base persona id passed in.
            m_season_progress = new SeasonProgress(season_info, personalist, ChampionshipPersonaList.GetPlayerPersonaId(0), appearance_id);
        }
        /// <summary>
        /// Keeps every player persona in its original order, then appends non-player personas in
        /// the order CarListUtility randomizes them until the list reaches the league's maximum.
        /// For example, with a limit of 40, two player personas and 50 others, the result is the
        /// two players followed by 38 random others. If the players alone reach the limit, no
        /// others are added, but no player is dropped.
        /// </summary>
        IPersonaList create_randomized_persona_list(IPersonaList init_persona_list, LeagueType league_type)
        {
            List<IPersona> final_list = new List<IPersona>();
            List<PersonaId> player_ids = new List<PersonaId>();

            for (int i = 0; i < init_persona_list.Count; i++)
            {
                if (PersonaId.IsPlayerPersonaId(init_persona_list[i].id))
                {
                    final_list.Add(init_persona_list[i]);
                    player_ids.Add(init_persona_list[i].id);
                }
            }

            List<PersonaId> random_ids = CarListUtility.GetRandomizedPersonaListExcluding(init_persona_list, player_ids);

            int max_cars = DORNEMEXOptionsHub.GetMaxRacingCars(league_type);

            for (int i = 0; i < random_ids.Count && final_list.Count < max_cars; i++)
            {
                final_list.Add(init_persona_list.GetById(random_ids[i]));
            }

            return new SimplePersonaList(final_list);
        }
        /// <summary>
        /// BeginCaching returns the view models through out parameters into the fields that the
        /// view model getters read. Call DisconnectViewModels to clear them.
        /// </summary>
        public void ConnectViewModels()
        {
            ISeasonProgress season_progress = m_season_progress;
            season_progress.BeginCaching(out m_season_progress_view_model, out m_season_progress_player_view_model);
        }
        /// <summary>
        /// The fields are cleared before EndCaching, so the getters return null from this point on.
        /// </summary>
        public void DisconnectViewModels()
        {
            m_season_progress_view_model = null;
            m_season_progress_player_view_model = null;
            ISeasonProgress season_progress = m_season_progress;
            season_progress.EndCaching();
        }

        /// <summary>
        /// Updates the season progress and the stored id together, so the appearance written by
        /// GetSaveData matches the one in use.
        /// </summary>
        public void SetCarAppearanceId(CarAppearanceId id)
        {
            m_season_progress.SetPlayerCarAppearanceId(id);
            m_appearance_id = id;
        }
        public CarAppearanceId GetCarAppearanceId()
        {
            return m_appearance_id;
        }
        public PersonaId GetBasePersonaId()
        {
            return m_base_persona_id;
        }

        public object GetSaveData()
        {
            return new ChampionshipStateSaveable()
            {
                seasonprogress_data = m_season_progress.GetSaveData(),
                season_id = m_season_id,
                base_persona_id = m_base_persona_id,
                appearance_id = m_appearance_id
            };
        }
        /// <summary>
        /// init runs again with the saved ids, which builds a new provider and a newly randomized
        /// persona list before the season progress data is applied. A null or wrongly typed
        /// argument returns false without changing anything.
        /// </summary>
        public bool NotifyLoad(object data)
        {
            ChampionshipStateSaveable css = data as ChampionshipStateSaveable;
            if (css == null)
            {
                return false;
            }
            init(css.season_id, css.base_persona_id, css.appearance_id);
            return m_season_progress.NotifyLoad(css.seasonprogress_data);
        }

        /// <summary>
        /// Provides only a persona list built from the base player id. All other lists and the
        /// career season definition are null in championship mode.
        /// </summary>
        public class ChampionshipGameDataProvider : BaseGameDataProvider
        {
            public ChampionshipGameDataProvider(PersonaId base_player_id)
            {
                m_persona_list = new ChampionshipPersonaList(base_player_id);
            }

            public override IPersonaList personaList
            {
                get { return m_persona_list; }
            }
            public override ITeamList teamList
            {
                get { return null; }
            }
            public override IEventList hotSeatSchedule
            {
                get { return null; }
            }
            public override IHotSeatList hotSeatList
            {
                get { return null; }
            }
            public override IIncentiveOfferList incentiveOfferList
            {
                get { return null; }
            }
            public override IIncentivePayoutSchedule incentivePayoutSchedule
            {
                get { return null; }
            }
            public override IIncentiveList incentiveList
            {
                get { return null; }
            }
            public override CareerSeasonDefinition careerSeasonDefinition
            {
                get { return null; }
            }

            ChampionshipPersonaList m_persona_list;
        }

        private class ChampionshipStateSaveable
        {
            public object seasonprogress_data;
            public SeasonId season_id;
            public PersonaId base_persona_id;
            public CarAppearanceId appearance_id;
        }

        private ChampionshipGameDataProvider m_game_data_provider;
        private SeasonProgress m_season_progress;
        private PersonaId m_base_persona_id;
        SeasonId m_season_id;
        CarAppearanceId m_appearance_id;
        SeasonProgressViewModel m_season_progress_view_model;
        SeasonProgressPlayerViewModel m_season_progress_player_view_model;
        BasicSpeedRatingRetriever m_speed_rating_retriever = new BasicSpeedRatingRetriever();
        GameStatePolicy m_policy;
        SimpleStageResultHandler m_stage_result_handler;
    }
}
