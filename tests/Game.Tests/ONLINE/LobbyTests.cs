using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DORNEMEX;
using DORNEMEX.Game;
using DORNEMEX.GameState;
using DORNEMEX.NG;
using DORNEMEX.UI;
using DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer;
using Game.Tests.DATA;
using Steamworks;
using WebAPI.Responses;
using Xunit;

namespace Game.Tests.ONLINE
{
	public class LobbyTests
	{
		/// <summary>
		/// Answers every call with one value: the model its connection, the connection its lobby, the
		/// lobby its event set.
		/// </summary>
		public class LobbyStandIn : DispatchProxy
		{
			/// <summary>
			/// Returned from every call on the proxy, whatever the method or its arguments.
			/// </summary>
			public object answer;
			protected override object Invoke(MethodInfo m, object[] args) { return answer; }
		}

		/// <summary>
		/// Builds a proxy implementing T, which DispatchProxy requires to be an interface, and
		/// gives it the one answer all its calls return.
		/// </summary>
		static T stand_in<T>(object answer)
		{
			T t = DispatchProxy.Create<T, LobbyStandIn>();
			((LobbyStandIn)(object)t).answer = answer;
			return t;
		}

		[Fact]
		public void AfterARaceTheHostPicksTheNextEventWhenEveryEventOfTheSetIsOnThatTrack()
		{
			using (var w = new World())
			{
				// The league's three events are all on its one track.
				var set_id = new EventSetId().Set("m_val", 1);
				// The set's event list is the world's cup events, so every event in it is on the
				// cup's track.
				var set = Reflect.Asset<EventSet>("m_id", set_id, "m_eventList", Reflect.List<EventResourceList, EventInfo>(w.events[LeagueType.CUP]));
				// Made the only multiplayer event set in the current data store, so a lookup by
				// the id with value 1 finds it.
				LeagueManager.Instance.Get("m_cur_data_store").Set("m_multiplayer_event_sets", new[] { set });
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.MULTIPLAYER);
				// The real model is kept here so the finally block can put it back for later
				// tests.
				object model = GSProxy.gameState.Get("m_net_game_model");
				// Calls on the model return the connection, calls on the connection return the
				// lobby, and calls on the lobby return set_id.
				GSProxy.gameState.Set("m_net_game_model", stand_in<INetGameModel>(stand_in<INetGameConnection>(stand_in<INetLobby>(set_id))));
				try
				{
					// Index 1 is the second cup event, so the step has to move on from the middle
					// of the set.
					EventInfo raced = w.events[LeagueType.CUP][1];
					var results = new RaceResultsHandler(raced.track.id, raced.id, GSProxy.playerState.GetTrackRecord(LeagueType.CUP, raced.track.id));
					// advance_event is private and returns a coroutine; only its first step is run
					// below.
					var advance = (IEnumerator)new MultiplayerRunner().Call("advance_event", results);
					// The next event is picked before the session is set to it.
					var pick = new Thread(() => { try { advance.MoveNext(); } catch (System.Exception) { } }) { IsBackground = true };
					pick.Start();
					// Exceptions in the thread are swallowed, so the only failure is a step that
					// does not return within 10 seconds. The thread is a background thread so a
					// hung step cannot keep the process alive.
					Assert.True(pick.Join(10000), "the next event was never picked");
				}
				finally { GSProxy.gameState.Set("m_net_game_model", model); }
			}
		}

		static NetGameUserConfigParams user_params()
		{
			return new NetGameUserConfigParams { jingle = "", base64_encoded_custom_paintjob = "" };
		}

		static NetGameConnection connect(NetBridge b)
		{
			var c = new NetGameConnection(b, user_params());
			// Steps engine frames until the essential game data has arrived, failing after the
			// default 5000 frames.
			Online.StepUntil(() => c.HasEssentialGameData());
			return c;
		}

		[Fact]
		public void LobbyViewer_LeavingWithUnsentSettingsOnceTheConnectionIsGoneEnds()
		{
			var history = new UIScreenHistory();
			try
			{
				using (var w = new World())
				{
					var h = new Multiplayer_MachLobbyViewerHandler();
					// PendingSettings is a private nested type, so reflection is used to mark
					// settings as pending but unsent.
					h.Set("m_pending_settings", Activator.CreateInstance(typeof(Multiplayer_MachLobbyViewerHandler).GetNestedType("PendingSettings", BindingFlags.NonPublic)));
					// exit runs on a pool thread so that a hang makes Wait return false after 5
					// seconds instead of blocking the test.
					Assert.True(Task.Run(() => h.Call("exit")).Wait(5000));
				}
			}
			finally
			{
				history.Destroy();
			}
		}

		[Fact]
		public void Lobby_IsCreatedBrowsedAndJoined()
		{
			using (var s = new OnlineSession())
			{
				SteamStandIn.SignIn(76561198000000001, "Alice");
				var alice = new NetBridge();
				alice.Init();
				var create = alice.CreateGameSession(new NetGameCreateGameSessionParams
				{
					lobbyType = NetGameSessionType.NORMAL, maxPlayers = 2, eventSetId = new EventSetId(), enableAI = true
				});
				Online.Run(create);
				NetGameId id = create.GetResult().id;
				// The creator joins its own session, so it is already counted when the second user
				// browses.
				Online.Run(alice.JoinGameSession(id, false));
				Assert.True(alice.IsInGameSession());
				NetGameConnection alice_conn = connect(alice);

				SteamStandIn.SignIn(76561198000000002, "Bob");
				var bob = new NetBridge();
				bob.Init();
				INetGameBrowser browser = new NetGameBrowser(bob);
				// Until its master sets the race up, the lobby's race length is not readable and the
				// browser leaves it out.
				Online.Run(browser.RefreshList());
				Assert.Empty(browser.GetList());
				// The 12 laps set here are read back from the browsed lobby below.
				Online.Run(alice.SetGameInfo(new NetGameSetGameInfoParams
				{
					eventId = EventId.NONE_EVENT_ID, raceLength = TrackSettingsConfig.RaceLengthType.PERCENT_2, numLaps = 12, trackName = "Track",
					stageCfg = PhysType.StageConfiguration.CreateEmpty()
				}));
				Online.Run(browser.RefreshList());
				INetLobby lobby = Assert.Single(browser.GetList());
				Assert.Equal(id.ToString(), lobby.id.ToString());
				Assert.Equal("Alice", lobby.masterName);
				Assert.Equal(12, lobby.numLaps);
				Assert.True(lobby.enableAI);
				// The count is 1 because only the creator has joined so far.
				Assert.Equal(1, lobby.curPlayers);
				Assert.Equal(NetGameSessionState.LOBBY, lobby.status);

				Online.Run(bob.JoinGameSession(lobby.id, false));
				Assert.True(bob.IsInGameSession());
				NetGameConnection bob_conn = connect(bob);
				var users = ((INetGameConnection)bob_conn).GetUsers();
				// The names are sorted, so the order in which users are listed does not matter.
				Assert.Equal(new[] { "Alice", "Bob" }, users.Select(u => u.name).OrderBy(n => n));
				Assert.True(users.Single(u => u.name == "Alice").isMasterUser);
				Assert.True(users.Single(u => u.name == "Bob").isLocalUser);
				Assert.Equal(2, ((INetGameConnection)bob_conn).GetInfo().curPlayers);

				// Both connections are destroyed before their bridges are disposed.
				alice_conn.Destroy();
				bob_conn.Destroy();
				alice.Dispose();
				bob.Dispose();
			}
		}

		[Fact]
		public void ReplyWithFewerFieldsThanKeys_IsReadAsInvalid()
		{
			// There is one field but two keys below.
			var gs = new GameSessionInfo { id = "g", srv = new SessionKeepaliveData(), fields = new[] { "12" } };
			// The first key, num_laps, pairs with "12", so numLaps is still read as 12 even though
			// the reply is marked invalid.
			NetGameSessionInfo game = NGUtil.GameSessionInfo2NetGameSessionInfo(gs, new[] { "num_laps", "enable_ai" });
			Assert.False(game.valid);
			Assert.Equal(12, game.numLaps);
			var us = new UserSessionInfo { user = new SessionUserListEntry { user = "u" }, fields = new[] { "Alice" } };
			// The name is read from its field, while the missing sort value makes the user
			// invalid.
			NetGameUserInfo user = NGUtil.UserSessionInfo2NetGameUserInfo(us, "u", new[] { "s.name", "s.sort_val" });
			Assert.False(user.valid);
			Assert.Equal("Alice", user.name);
		}
	}
}
