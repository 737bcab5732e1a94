using System.Linq;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.NG;
using Steamworks;
using WebAPI.Responses;
using Xunit;

namespace Game.Tests.ONLINE
{
	public class LobbyTests
	{
		static NetGameUserConfigParams user_params()
		{
			return new NetGameUserConfigParams { jingle = "", base64_encoded_custom_paintjob = "" };
		}

		static NetGameConnection connect(NetBridge b)
		{
			var c = new NetGameConnection(b, user_params());
			Online.StepUntil(() => c.HasEssentialGameData());
			return c;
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
				Assert.Equal(1, lobby.curPlayers);
				Assert.Equal(NetGameSessionState.LOBBY, lobby.status);

				Online.Run(bob.JoinGameSession(lobby.id, false));
				Assert.True(bob.IsInGameSession());
				NetGameConnection bob_conn = connect(bob);
				var users = ((INetGameConnection)bob_conn).GetUsers();
				Assert.Equal(new[] { "Alice", "Bob" }, users.Select(u => u.name).OrderBy(n => n));
				Assert.True(users.Single(u => u.name == "Alice").isMasterUser);
				Assert.True(users.Single(u => u.name == "Bob").isLocalUser);
				Assert.Equal(2, ((INetGameConnection)bob_conn).GetInfo().curPlayers);

				alice_conn.Destroy();
				bob_conn.Destroy();
				alice.Dispose();
				bob.Dispose();
			}
		}

		[Fact]
		public void ReplyWithFewerFieldsThanKeys_IsReadAsInvalid()
		{
			var gs = new GameSessionInfo { id = "g", srv = new SessionKeepaliveData(), fields = new[] { "12" } };
			NetGameSessionInfo game = NGUtil.GameSessionInfo2NetGameSessionInfo(gs, new[] { "num_laps", "enable_ai" });
			Assert.False(game.valid);
			Assert.Equal(12, game.numLaps);
			var us = new UserSessionInfo { user = new SessionUserListEntry { user = "u" }, fields = new[] { "Alice" } };
			NetGameUserInfo user = NGUtil.UserSessionInfo2NetGameUserInfo(us, "u", new[] { "s.name", "s.sort_val" });
			Assert.False(user.valid);
			Assert.Equal("Alice", user.name);
		}
	}
}
