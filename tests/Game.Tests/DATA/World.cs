/*
 * Builds game data for tests inside the process, using reflection and engine steps. Reflect sets
 * and reads fields by name up a type's base chain, makes ids and assets from name–value pairs,
 * enables resource lists and runs coroutines to their end. World boots the engine, puts a fresh
 * MemCardSystem and CareerCharacterState in place, and builds one LeagueDataStore per league. It
 * then activates a LeagueManager, GameDataManager and GSProxy in that order and resets the save
 * data. If startup fails, the constructor throws with the logged errors. Only one World is alive
 * at a time, and Dispose destroys its objects and restores what it replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.Utility.MemCard;
using Game.Tests.CORE;
using UnityEngine;

namespace Game.Tests.DATA
{
	/// <summary>
	/// Reflection access to the serialized fields that the engine fills from assets.
	/// </summary>
	static class Reflect
	{
		/// <summary>
		/// Covers fields and methods of any visibility, instance or static. The lookups below add
		/// DeclaredOnly for each type they check.
		/// </summary>
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Walks from t up through its base types, so private fields declared on a base class are
		/// found too. Throws MissingFieldException when no type in the chain declares the name.
		/// </summary>
		static FieldInfo field(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, ALL | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new MissingFieldException(name);
		}

		/// <summary>
		/// Returns the object so that calls can be chained, as World does when filling stores.
		/// </summary>
		public static T Set<T>(this T o, string name, object v)
		{
			field(o.GetType(), name).SetValue(o, v);
			return o;
		}

		public static object Get(this object o, string name) { return field(o.GetType(), name).GetValue(o); }

		/// <summary>
		/// Static fields are set and read with a null target.
		/// </summary>
		public static void SetStatic(Type t, string name, object v) { field(t, name).SetValue(null, v); }

		public static object GetStatic(Type t, string name) { return field(t, name).GetValue(null); }

		/// <summary>
		/// Invokes the first method of that name found going up the base chain. If one type
		/// declares the name more than once, GetMethod throws an ambiguity error.
		/// </summary>
		public static object Call(this object o, string name, params object[] args)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, ALL | BindingFlags.DeclaredOnly);
				if (m != null) return m.Invoke(o, args);
			}
			throw new MissingMethodException(name);
		}

		/// <summary>
		/// An id holding the given value, as deserialization leaves it.
		/// </summary>
		public static T Id<T>(string v) where T : new() { return new T().Set("m_val", v); }

		/// <summary>
		/// fields alternates name and value: each even index is a field name and the next item its
		/// value. Example: Asset&lt;SeasonBracket&gt;("_numRaces", 2) sets _numRaces to 2 on a new
		/// SeasonBracket.
		/// </summary>
		public static T Asset<T>(params object[] fields) where T : new()
		{
			T o = new T();
			for (int i = 0; i < fields.Length; i += 2) o.Set((string)fields[i], fields[i + 1]);
			return o;
		}

		/// <summary>
		/// A resource list holding the items, enabled as the engine does after loading it.
		/// </summary>
		public static TList List<TList, TBase>(IEnumerable<TBase> items) where TList : new()
		{
			// The items are copied into a new List in m_list before OnEnable runs.
			TList l = Asset<TList>("m_list", new List<TBase>(items));
			l.Call("OnEnable");
			return l;
		}

		/// <summary>
		/// Drives a coroutine and the ones it yields to the end, stepping the engine for anything else
		/// it waits on.
		/// </summary>
		public static void Run(IEnumerator e)
		{
			// A stack of iterators: an IEnumerator that is yielded is pushed and run, and the
			// outer one resumes once it ends.
			var stack = new Stack<IEnumerator>();
			stack.Push(e);
			for (int guard = 0; stack.Count > 0; ++guard)
			{
				// The guard counts every step, so a coroutine still running after 100000 steps
				// ends in a TimeoutException.
				if (guard > 100000) throw new TimeoutException("coroutine did not end");
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); continue; }
				// For an AsyncOperation, the engine steps up to 100 times while it is not done.
				// Any other non-null value gets one step. A null yield resumes at once with no
				// step.
				if (top.Current is IEnumerator inner) stack.Push(inner);
				else if (top.Current is AsyncOperation op) { for (int i = 0; i < 100 && !op.isDone; ++i) EngineLoop.Step(); }
				else if (top.Current != null) EngineLoop.Step();
			}
		}
	}

	/// <summary>
	/// Game data for the three leagues built through the data lists' own code, held by a
	/// LeagueManager, GameDataManager and GSProxy as the game joins them. Each league has six
	/// drivers, one track, three events one week apart (the last one a two-car chase), two teams of
	/// each rank 3 to 5, hot seats and incentive offers. Dispose puts the process back as it was.
	/// </summary>
	sealed class World : IDisposable
	{
		/// <summary>
		/// Cars are numbered 10 + persona index, so 10 to 15. Of the three events, the first two
		/// are regular races and the last is the chase.
		/// </summary>
		public const int PERSONAS = 6;
		public const int EVENTS = 3;

		/// <summary>
		/// Every GameObject the world creates, all destroyed by Dispose.
		/// </summary>
		readonly List<GameObject> objects = new List<GameObject>();
		public readonly Dictionary<LeagueType, SeasonInfo> seasons = new Dictionary<LeagueType, SeasonInfo>();
		public readonly Dictionary<LeagueType, List<Persona>> personas = new Dictionary<LeagueType, List<Persona>>();
		public readonly Dictionary<LeagueType, List<TeamInfo>> teams = new Dictionary<LeagueType, List<TeamInfo>>();
		public readonly Dictionary<LeagueType, List<EventInfo>> events = new Dictionary<LeagueType, List<EventInfo>>();
		public PayoutSchedule payout;

		public GSProxy proxy;
		LeagueManager m_leagues;

		/// <summary>
		/// One career definition shared by every league; make_store sets each league's regulation
		/// season on it.
		/// </summary>
		readonly CareerSeasonDefinition m_career_definition = new CareerSeasonDefinition();
		/// <summary>
		/// The one goal used by every incentive in every league.
		/// </summary>
		GoalInfo m_finish_goal;

		// The process-wide state a world sets aside, put back by Dispose.
		static World s_alive;
		/// <summary>
		/// m_swapped becomes true only once build has taken the slots aside, so Dispose puts them
		/// back only then.
		/// </summary>
		MemCardSystem m_memcard;
		CareerCharacterState m_character;
		AppManager.AppRunModeType m_run_mode;
		bool m_swapped;

		/// <summary>
		/// The challenge unlocks go to GameDataManager.
		/// </summary>
		public World(params ChallengeUnlockInfo[] challenge_unlocks)
		{
			// A world a failed fixture never disposed is taken down first.
			s_alive?.Dispose();
			s_alive = this;
			BootTests.Boot();
			var errors = new List<string>();
			// The threaded log event catches messages from any thread. Only errors and exceptions
			// are kept, and they count as a failed start.
			Application.LogCallback on_log = (msg, trace, type) =>
			{
				if (type == LogType.Exception || type == LogType.Error) errors.Add(msg + "\n" + trace);
			};
			Application.logMessageReceivedThreaded += on_log;
			try { build(challenge_unlocks); }
			finally { Application.logMessageReceivedThreaded -= on_log; }
			// If the singleton GSProxy or LeagueManager is not this world's own, the start counts
			// as failed and the names of the live instances are reported.
			if (!ReferenceEquals(GSProxy.Instance, proxy) || !ReferenceEquals(LeagueManager.Instance, m_leagues))
				errors.Add("another GSProxy or LeagueManager is alive: " + (GSProxy.Instance as Component)?.name + ", " + (LeagueManager.Instance as Component)?.name);
			if (errors.Count > 0 || !GSProxy.IsInited())
			{
				// Dispose runs before the throw, because the caller never receives this world to
				// dispose of.
				Dispose();
				throw new InvalidOperationException("the game did not start: " + string.Join("\n", errors));
			}
		}

		/// <summary>
		/// Puts a fresh save system in place for this world's savables, then builds the leagues.
		/// </summary>
		void build(ChallengeUnlockInfo[] challenge_unlocks)
		{
			// The current run mode is read from AppManager's static field before TRACK_PROJECT is
			// set, so that Dispose can restore it.
			m_run_mode = (AppManager.AppRunModeType)Reflect.GetStatic(typeof(AppManager), "s_run_mode");
			AppManager.SetAppRunMode(AppManager.AppRunModeType.TRACK_PROJECT);
			// The current instances are taken out of their slots and given back by Put in Dispose.
			// The new ones constructed next replace them for this world.
			m_memcard = Slot<MemCardSystem>.Take();
			m_character = Slot<CareerCharacterState>.Take();
			m_swapped = true;
			new MemCardSystem();
			new CareerCharacterState();
			// The persona asset warehouse is created only if none exists, and it is kept so that
			// Dispose destroys it.
			if (!TrackPersonaAssetWarehouse.isInstantiated)
				keep(new GameObject("DATA persona stand-ins", typeof(TrackPersonaAssetWarehouse)));

			m_finish_goal = Reflect.Asset<GoalInfo>("_id", Reflect.Id<GoalId>("TOP10"), "_type", GoalType.GT_FINISH_POS, "_position", 9);
			payout = Reflect.Asset<PayoutSchedule>("m_final_top_position", 5, "m_final_top_percentage", 0.5f, "m_last_place_percentage", 0.1f);

			var infos = new List<LeagueInfo>();
			var stores = new LeagueDataStore[(int)LeagueType.MAX];
			// Leagues are walked from CUP up to MAX, and stores are indexed by (int)league.
			for (LeagueType l = LeagueType.CUP; l < LeagueType.MAX; ++l)
			{
				infos.Add(Reflect.Asset<LeagueInfo>("m_fullName", l.ToString(), "m_shortName", l.ToString(), "m_acronym", l.ToString(), "m_dataStoreScene", "DATA_" + l, "m_leagueType", l));
				// make_store fills personas, events, teams and seasons before any manager exists;
				// GSProxy below reads the cup persona and event from them.
				stores[(int)l] = make_store(l);
			}

			// Each manager is added to an inactive GameObject, so its fields are set before
			// activation runs its startup.
			GameObject lm_go = inactive("DATA leagues");
			lm_go.AddComponent<LeagueManager>().Set("m_leagues", infos);
			lm_go.SetActive(true);
			// Steps the engine up to 100 times until LeagueManager reports it is inited, and only
			// then sets the data stores and makes the cup store current.
			for (int i = 0; i < 100 && !((IInitable)LeagueManager.Instance).IsInited(); ++i) EngineLoop.Step();
			m_leagues = lm_go.GetComponent<LeagueManager>();
			m_leagues.Set("m_data_stores", stores);
			m_leagues.Set("m_cur_data_store", stores[(int)LeagueType.CUP]);

			GameObject gd_go = inactive("DATA game data");
			var numbers = new List<CareerCarNumberInfo>();
			// Career car numbers 0 to 9, each id holding its own number.
			for (int i = 0; i < 10; ++i)
				numbers.Add(Reflect.Asset<CareerCarNumberInfo>("_id", new CareerCarNumberId().Set("m_val", i), "_carNumber", i));
			gd_go.AddComponent<GameDataManager>()
				.Set("m_career_car_number_list", Reflect.List<CareerCarNumberResourceList, CareerCarNumberInfo>(numbers))
				.Set("m_challenge_unlock_list", Reflect.List<ChallengeUnlockResourceList, ChallengeUnlockInfo>(challenge_unlocks))
				.Set("m_tweet_list", Reflect.List<TweetResourceList, TweetInfo>(new TweetInfo[0]));
			gd_go.SetActive(true);

			GameObject gs_go = inactive("DATA game state");
			proxy = gs_go.AddComponent<GSProxy>();
			// GSProxy's defaults are the cup's first persona and first event.
			proxy.Set("defaultPersona", personas[LeagueType.CUP][0]).Set("defaultEvent", events[LeagueType.CUP][0]);
			proxy.Set("m_license", Reflect.Asset<License>("m_licenseSpeedScoreRequirements", new[] { 0, 90, 95 }));
			gs_go.SetActive(true);
			// One engine step after GSProxy is activated, before the save data is reset.
			EngineLoop.Step();
			// A profile with no save: every savable starts from its reset state.
			MemCardSystem.ResetSaveData();
		}

		GameObject inactive(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return keep(go);
		}

		GameObject keep(GameObject go)
		{
			objects.Add(go);
			return go;
		}

		/// <summary>
		/// Builds ids and names. Example: key(LeagueType.CUP, "P", 2) gives "CUP_P2".
		/// </summary>
		static string key(LeagueType l, string what, int i) { return l + "_" + what + i; }

		/// <summary>
		/// The date of an event: weeks from Monday 20 February 2017, truck on Friday, Xfinity on
		/// Saturday, cup on Sunday.
		/// </summary>
		public static SeasonEvent.Date DateOf(LeagueType l, int event_idx)
		{
			// The offset is 4 days for TRUCK, 5 for XFINITY and 6 for any other league, plus 7
			// days per event. Example: cup event 1 is 6 + 7 = 13 days after the start.
			DateTime d = new DateTime(2017, 2, 20).AddDays(7 * event_idx + (l == LeagueType.TRUCK ? 4 : l == LeagueType.XFINITY ? 5 : 6));
			return new SeasonEvent.Date(d.Year, d.Month, d.Day);
		}

		LeagueDataStore make_store(LeagueType l)
		{
			var ps = new List<Persona>();
			for (int i = 0; i < PERSONAS; ++i)
			{
				// Persona i has car number 10 + i. Its AI skill has 60 + i in the first four
				// values and i + 1 in the last.
				ps.Add(Reflect.Asset<Persona>(
					"_id_asset", Reflect.Asset<PersonaIdAsset>("m_id", Reflect.Id<PersonaId>(key(l, "P", i))),
					"_full_name", key(l, "Driver ", i), "_first_name", "Driver", "_last_name", key(l, "", i),
					"_car_number", 10 + i, "_car_number_string", (10 + i).ToString(),
					"_ai_skill", new AISkill(60 + i, 60 + i, 60 + i, 60 + i, i + 1)));
			}
			personas[l] = ps;

			// Each league has a single track, named by its own key, with the shared speed rating
			// table.
			TrackInfo track = Reflect.Asset<TrackInfo>("_id_asset", Reflect.Asset<TrackIdAsset>("m_id", Reflect.Id<TrackId>(key(l, "T", 0))),
				"_trackName", key(l, "Track ", 0), "_trackType", DORNEMEX.TrackData.TrackType.NORMAL, "_trackLength", 1.5f,
				"_dayAssets", new DORNEMEX.TrackData.TrackAssetInfo { assetBundle = key(l, "t", 0) + ".sab", sceneName = key(l, "T", 0) },
				"_speedRatingTable", make_speed_ratings());
			var evs = new List<EventInfo>();
			var season_events = new List<SeasonEvent>();
			for (int i = 0; i < EVENTS; ++i)
			{
				SeasonEvent.Date date = DateOf(l, i);
				// Every event has 100 laps, takes its date from DateOf and points at the league's
				// one track.
				EventInfo e = Reflect.Asset<EventInfo>("_id_asset", Reflect.Asset<EventIdAsset>("m_id", Reflect.Id<EventId>(key(l, "E", i))),
					"_eventName", key(l, "Event ", i), "_laps", 100, "_winningsValue", 100000, "_year", date.year, "_month", date.month, "_day", date.day,
					"_refs", Reflect.Asset<DORNEMEX.EventData.EventRefs>("_track", track));
				evs.Add(e);
				// Events 0 and 1 belong to regular bracket 0, and the last event to chase bracket
				// 1.
				season_events.Add(Reflect.Asset<SeasonEvent>("_date", date, "_seasonBracketIdx", i < EVENTS - 1 ? 0 : 1, "_eventInfo", e));
			}
			events[l] = evs;

			// The regular bracket lets PERSONAS + 1 (7) drivers through, more than the six who
			// race. Its needs thresholds are 2, 4 and 7, and the chase takes 2 drivers restarted
			// at 5000.
			var brackets = new List<SeasonBracket>
			{
				Reflect.Asset<SeasonBracket>("_bracketName", "REGULAR", "_displayName", "Regular Season ", "_numRaces", EVENTS - 1, "_numChaseDrivers", PERSONAS + 1,
					"_upperNeedsPointsThreshold", 2, "_upperNeedsWinsThreshold", 4, "_lowerNeedsWinsThreshold", PERSONAS + 1,
					"_advancementRules", SeasonBracket.AdvancementRules.WINS_THEN_POINTS),
				Reflect.Asset<SeasonBracket>("_bracketName", "CHAMPIONSHIP", "_displayName", "Championship", "_numRaces", 1, "_numChaseDrivers", 2,
					"_isChase", true, "_basePoints", 5000, "_advancementRules", SeasonBracket.AdvancementRules.POINTS),
			};
			SeasonInfo season = Reflect.Asset<SeasonInfo>("_id", Reflect.Id<SeasonId>(key(l, "S", 0)), "_seasonName", key(l, "Season ", 0),
				"_hasChase", true, "_leagueType", l, "_seasonBracketList", brackets, "_seasonEventList", season_events);
			seasons[l] = season;
			// The regulation field for each league is chosen by name on the shared career
			// definition.
			m_career_definition.Set(l == LeagueType.CUP ? "m_cup_regulation" : l == LeagueType.XFINITY ? "m_xfinity_regulation" : "m_truck_regulation", season);

			var ts = new List<TeamInfo>();
			var hot_seats = new List<HotSeatInfo>();
			// For rank index i = rank − 3, team t takes personas (2i + 2t) and (2i + 2t + 1) mod
			// 6. Example: rank 5 team B (i 2, t 1) gets personas 0 and 1. Teams unlock at finish
			// positions 40, 10 and 3 and pay 1000 × rank per race.
			for (int rank = 3; rank <= 5; ++rank)
			{
				int i = rank - 3;
				for (int t = 0; t < 2; ++t)
					ts.Add(Reflect.Asset<TeamInfo>("_id_asset", Reflect.Asset<TeamIdAsset>("m_id", Reflect.Id<TeamId>(key(l, "Team" + "AB"[t], rank))),
						"_teamName", key(l, "Team " + "AB"[t], rank), "_league", l, "_ranking", rank, "_incentiveRating", rank,
						"_unlockFinishPos", rank == 3 ? 40 : rank == 4 ? 10 : 3, "_salaryPerRace", 1000 * rank,
						"_refs", Reflect.Asset<DORNEMEX.TeamData.TeamRefs>("_members", new List<Persona> { ps[(2 * i + 2 * t) % PERSONAS], ps[(2 * i + 2 * t + 1) % PERSONAS] })));
				// One hot seat per rank, needing finish position 39 and paying 5000 × rank.
				hot_seats.Add(Reflect.Asset<HotSeatInfo>("_id_asset", Reflect.Asset<HotSeatIdAsset>("m_id", Reflect.Id<HotSeatId>(key(l, "HS", rank))),
					"_finish_pos_required", 39, "_payout", 5000 * rank, "_ranking", rank));
			}
			teams[l] = ts;

			var offers = new List<IncentiveOfferInfo>();
			var incentives = new List<IncentiveInfo>();
			// For each race count from 1 to 3 and each of three offer classes there is one offer
			// with easy, medium and hard incentives. That makes 9 offers and 27 incentives per
			// league, all using the one finish goal.
			for (int races = 1; races <= EVENTS; ++races)
			{
				foreach (IncentiveOfferClass c in new[] { IncentiveOfferClass.IOC_RANK_A, IncentiveOfferClass.IOC_RANK_B, IncentiveOfferClass.IOC_RANK_C })
				{
					string id = key(l, "O" + c + "_", races);
					var diffs = new IncentiveInfo[3];
					for (int d = 0; d < 3; ++d)
					{
						diffs[d] = Reflect.Asset<IncentiveInfo>("_id", Reflect.Id<IncentiveId>(id + "_D" + d), "_races", races,
							"_goals", new List<IncentiveGoal> { new IncentiveGoal { goal = m_finish_goal, races = 1 } });
						incentives.Add(diffs[d]);
					}
					offers.Add(Reflect.Asset<IncentiveOfferInfo>("_id", Reflect.Id<IncentiveOfferId>(id), "_easy_incentive", diffs[0], "_medium_incentive", diffs[1],
						"_hard_incentive", diffs[2], "_league", l, "_offer_class", c));
				}
			}

			// A single upgrade, the momentum upgrade, with no prerequisite and default deltas.
			var upgrades = new List<UpgradeInfo>
			{
				Reflect.Asset<UpgradeInfo>("_id_asset", Reflect.Asset<UpgradeIdAsset>("m_id", UpgradeId.MOMENTUM_UPGRADE_ID), "_type", DORNEMEX.UpgradeData.UpgradeType.UPGRADE,
					"_prerequisite", UpgradeId.NullUpgradeId, "_upgradeDeltas", new DORNEMEX.UpgradeData.CarUpgradeDeltas()),
			};

			GameObject go = inactive("DATA store " + l);
			LeagueDataStore store = go.AddComponent<LeagueDataStore>();
			// The same persona list serves as both the regular and the career list, and the event
			// list also serves as the hot seat schedule.
			PersonaResourceList persona_list = Reflect.List<PersonaResourceList, Persona>(ps);
			EventResourceList event_list = Reflect.List<EventResourceList, EventInfo>(evs);
			store.Set("m_persona_res_list", persona_list)
				.Set("m_career_persona_res_list", persona_list)
				.Set("m_fake_career_persona_res_list", new PersonaResourceList[0])
				.Set("m_track_res_list", Reflect.List<TrackResourceList, TrackInfo>(new[] { track }))
				.Set("m_event_res_list", event_list)
				.Set("m_season_res_list", Reflect.List<SeasonResourceList, SeasonInfo>(new[] { season }))
				.Set("m_default_season_slot_res_list", Reflect.List<SeasonResourceList, SeasonInfo>(new[] { season }))
				.Set("m_career_season_definition", m_career_definition)
				.Set("m_team_res_list", Reflect.List<TeamResourceList, TeamInfo>(ts))
				.Set("m_hot_seat_res_list", Reflect.List<HotSeatResourceList, HotSeatInfo>(hot_seats))
				.Set("m_incentive_offer_res_list", Reflect.List<IncentiveOfferResourceList, IncentiveOfferInfo>(offers))
				.Set("m_incentive_payout_schedule", make_incentive_payout_schedule())
				.Set("m_incentive_res_list", Reflect.List<IncentiveResourceList, IncentiveInfo>(incentives))
				.Set("m_hot_seat_schedule_res_list", event_list)
				.Set("m_upgrade_res_list", Reflect.List<UpgradeResourceList, UpgradeInfo>(upgrades))
				.Set("m_payout_schedule", payout)
				.Set("m_multiplayer_event_sets", new EventSet[0]);
			// The store is activated only after all its fields are set.
			go.SetActive(true);
			return store;
		}

		/// <summary>
		/// A track's speed rating table: in every league the lap times of ratings 0 to 20 go from 30
		/// seconds down to 10.
		/// </summary>
		static DORNEMEX.TrackData.SpeedRatingTable make_speed_ratings()
		{
			var t = ScriptableObject.CreateInstance<DORNEMEX.TrackData.SpeedRatingTable>();
			t.leagueSpeedRatings = new DORNEMEX.TrackData.SpeedRatingTable.LeagueSpeedRatings[(int)LeagueType.MAX];
			// One entry per LeagueType index up to MAX, each with the same 21 times.
			for (int l = 0; l < t.leagueSpeedRatings.Length; ++l)
			{
				var times = new float[21];
				for (int i = 0; i < times.Length; ++i) times[i] = 30f - i;
				t.leagueSpeedRatings[l] = new DORNEMEX.TrackData.SpeedRatingTable.LeagueSpeedRatings { speedRatingTimes = times };
			}
			return t;
		}

		/// <summary>
		/// Base payouts 1000, 2000 and 3000 a race for easy, medium and hard in every class, times 1
		/// at every standings position.
		/// </summary>
		static IncentivePayoutSchedule make_incentive_payout_schedule()
		{
			Type t = typeof(IncentivePayoutSchedule);
			// The nested row, column and multiplier types are non-public, so they are looked up by
			// name and filled through reflection.
			Type column_t = t.GetNestedType("IncentivePayoutColumn", BindingFlags.NonPublic);
			Type row_t = t.GetNestedType("IncentivePayoutRow", BindingFlags.NonPublic);
			Type mult_t = t.GetNestedType("RankMultiplier", BindingFlags.NonPublic);
			var columns = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(column_t));
			foreach (IncentiveOfferClass c in new[] { IncentiveOfferClass.IOC_RANK_A, IncentiveOfferClass.IOC_RANK_B, IncentiveOfferClass.IOC_RANK_C })
			{
				var rows = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(row_t));
				IncentiveDifficulty[] diffs = { IncentiveDifficulty.ID_EASY, IncentiveDifficulty.ID_MEDIUM, IncentiveDifficulty.ID_HARD };
				for (int d = 0; d < diffs.Length; ++d)
				{
					object row = Activator.CreateInstance(row_t);
					row_t.GetField("difficulty").SetValue(row, diffs[d]);
					row_t.GetField("basePayout").SetValue(row, 1000f * (d + 1));
					rows.Add(row);
				}
				object column = Activator.CreateInstance(column_t);
				column_t.GetField("offerClass").SetValue(column, c);
				column_t.GetField("rows").SetValue(column, rows);
				columns.Add(column);
			}
			// A single multiplier of 1 covering positions 0 to 100.
			Array mults = Array.CreateInstance(mult_t, 1);
			object mult = Activator.CreateInstance(mult_t);
			mult_t.GetField("multiplier").SetValue(mult, 1f);
			mult_t.GetField("posStart").SetValue(mult, 0);
			mult_t.GetField("posEnd").SetValue(mult, 100);
			mults.SetValue(mult, 0);
			IncentivePayoutSchedule s = Reflect.Asset<IncentivePayoutSchedule>("m_base_payout_table", columns, "m_rank_multipliers", mults);
			// OnEnable runs here as it does for the resource lists.
			s.Call("OnEnable");
			return s;
		}

		public void Dispose()
		{
			// s_alive is cleared only while it still points at this world.
			if (s_alive == this) s_alive = null;
			foreach (GameObject go in objects) UnityEngine.Object.DestroyImmediate(go);
			// If build failed before the swap, only the objects are destroyed.
			if (!m_swapped) return;
			Slot<CareerCharacterState>.Put(m_character);
			Slot<MemCardSystem>.Put(m_memcard);
			// The run mode saved in build is restored last, after both slots are put back.
			AppManager.SetAppRunMode(m_run_mode);
		}
	}
}
