using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.NG;
using Game.Tests.ONLINE;
using Steamworks;
using Xunit;

namespace Game.Tests.OVERLAY
{
	[Collection("OVERLAY")]
	public class MultiplayerStartTests
	{
		/// <summary>
		/// The player joins Bob's lobby through the multiplayer game state; at the race day the
		/// landing menu waits for the start time, which comes in Bob's race packets through the title
		/// server, then starts the race. Both players share this process's physics library, so Bob's
		/// packets carry the start the player's connection asked for.
		/// </summary>
		[Fact]
		public void AMultiplayerRaceStartComesThroughThePackets()
		{
			using (new OnlineSession())
			using (RaceDay race = new RaceDay(1, 1, c => { }))
			{
				SteamStandIn.SignIn(76561198000000002, "Bob");
				var bob = new NetBridge();
				bob.Init();
				var create = bob.CreateGameSession(new NetGameCreateGameSessionParams { lobbyType = NetGameSessionType.NORMAL, maxPlayers = 2, eventSetId = new EventSetId() });
				Online.Run(create);
				Online.Run(bob.JoinGameSession(create.GetResult().id, false));
				MessageRelay.Instance.e_OnUpdate += bob.Update;
				MessageRelay.Instance.e_OnFixedUpdate += bob.FixedUpdate;

				SteamStandIn.SignIn(76561198000000001, "Alice");
				UnityEngine.GameObject jingles = AppPrefabs.JinglePlayer();
				GSProxy.SetCurrentGameMode(GSProxy.GameMode.MULTIPLAYER);
				INetGameModel model = GSProxy.gameState.GetNetGameModel();
				model.Init();
				try
				{
					Online.Run(model.JoinLobby(create.GetResult().id, false));
					INetGameConnection nc = model.Connection();
					Assert.NotNull(nc);

					race.StartOverlays();
					Online.StepUntil(() => RaceOverlayTests.top(race).GetName() == "InGameTopLevelRM_RACE", 20000);
					Assert.Equal(0u, nc.GetMillisecondsUntilRaceStart());
					Assert.Equal(PhysType.RaceMode.RM_RACE, PhysDLL.GetRaceMode());
					Assert.False(DORNEMEXPauseController.GetGlobal().IsPaused());
				}
				finally
				{
					MessageRelay.Instance.e_OnUpdate -= bob.Update;
					MessageRelay.Instance.e_OnFixedUpdate -= bob.FixedUpdate;
					model.Dispose();
					bob.Dispose();
					UnityEngine.Object.Destroy(jingles);
				}
			}
		}
	}
}
