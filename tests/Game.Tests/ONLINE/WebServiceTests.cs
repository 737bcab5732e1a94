using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.NG;
using DORNEMEX.UI.Screens.Multiplayer_Home;
using DORNEMEX.Utility.Coroutines;
using Steamworks;
using WebAPI;
using WebAPI.Responses;
using WebServerStandIn;
using Game.Tests.DATA;
using Xunit;

namespace Game.Tests.ONLINE
{
	public class WebServiceTests
	{
		/// <summary>
		/// Removes the newsfeed's disk cache so that each test fetches from the server.
		/// </summary>
		static void clear_newsfeed_cache()
		{
			string dir = PlatformProxy.platformFeatures.GetTemporaryStorage().GetSubdir("newsfeed");
			File.Delete(Path.Combine(dir, "cache.dat"));
		}

		[Fact]
		public void Newsfeed_IsFetchedThroughTheBrowseService_AndOnlyChangedPostsAreFetchedAgain()
		{
			using (var s = new OnlineSession())
			{
				// Destroys any existing newsfeed singleton so that the one made below is the one
				// under test.
				if (NewsfeedManager.isInstantiated) NewsfeedManager.Instance.Destroy();
				clear_newsfeed_cache();
				s.server.AddNews(7, 1, 2, "Second", "b");
				s.server.AddNews(3, 1, 1, "First", "a");
				// With the store off, IsStoreEnabled is false while the PS4 store check below
				// stays true.
				s.server.StoreEnabled = false;
				var nm = new NewsfeedManager(new BrowseServiceAPI(NGUtil.GetBaseURL(), null));
				try
				{
					// The newsfeed manager starts updating on its own, so the test only waits for
					// it to stop.
					Online.StepUntil(() => !nm.IsUpdating());
					Assert.Equal(new[] { "First", "Second" }, nm.Items().Select(i => i.Title));
					Assert.False(NewsfeedManager.IsStoreEnabled());
					Assert.True(NewsfeedManager.IsPS4StoreEnabled());

					// Post 7's new version is fetched and moves to the top; post 3 keeps its version,
					// so the cached copy stays even though the server's text changed.
					s.server.AddNews(7, 2, 0, "Updated", "c");
					s.server.AddNews(3, 1, 1, "First again", "a");
					nm.StartUpdateProcess();
					Online.StepUntil(() => !nm.IsUpdating());
					Assert.Equal(new[] { "Updated", "First" }, nm.Items().Select(i => i.Title));
				}
				finally
				{
					nm.Destroy();
					clear_newsfeed_cache();
				}
			}
		}

		[Fact]
		public void Newsfeed_ReachesTheServerAgain_OnceItIsBackAfterAnOutage()
		{
			using (var s = new OnlineSession())
			{
				if (NewsfeedManager.isInstantiated) NewsfeedManager.Instance.Destroy();
				clear_newsfeed_cache();
				// The server is stopped before the manager is made, so the first load cannot
				// connect.
				s.server.Dispose();
				var nm = new NewsfeedManager(new BrowseServiceAPI(NGUtil.GetBaseURL(), null));
				GameWebServer back = null;
				try
				{
					// Every attempt of the first load is refused.
					Online.StepUntil(() => !nm.IsUpdating(), 20000);
					Assert.Empty(nm.Items());

					// The new server takes the old port, so the base URL the manager already holds
					// still reaches it.
					back = new GameWebServer(new System.Uri(s.server.BaseUrl).Port);
					back.AddNews(5, 1, 0, "Back", "a");
					nm.StartUpdateProcess();
					Online.StepUntil(() => !nm.IsUpdating());
					Assert.Equal(new[] { "Back" }, nm.Items().Select(i => i.Title));
				}
				finally
				{
					back?.Dispose();
					nm.Destroy();
					clear_newsfeed_cache();
				}
			}
		}

		[Fact]
		public void Login_ThenALeaderboardPostIsFoundBySearch()
		{
			using (var s = new OnlineSession())
			{
				string lap = LeaderboardHelper.GetBestLapTimeName(null, LeagueType.MAX, LeaderboardHelper.SimulationMode.Sim, null);
				SteamStandIn.SignIn(76561198000000001, "Alice");
				var alice = new NetBridge();
				alice.Init();
				// Signs in through the bridge; a local user id other than "invalid" shows that the
				// sign-in worked.
				Online.Run(alice.TestAuthentication());
				Assert.NotEqual("invalid", alice.LocalUserID());
				// 30.25 is exactly representable as a float, so the value can be compared for
				// exact equality below.
				Online.Run(alice.SubmitLeaderboardPosts(new[] { LeaderboardPost.Create(lap, 30.25f) }));
				alice.Dispose();

				// The search as the multiplayer home screen makes it, through the net game model.
				INetGameModel m = new NetGameModel();
				m.Init();
				try
				{
					// ProductiveCoroutine wraps the query so that its response can be read once it
					// has run.
					var pc = new ProductiveCoroutine<LeaderboardQueryResponse>(m.LeaderboardQuery(lap, LeaderboardHelper.Kind.AllTime, 0, 10));
					Online.Run(pc);
					LeaderboardEntry e = Assert.Single(pc.Value().entries);
					Assert.Equal("Alice", e.display_name);
					Assert.Equal(30.25f, e.val);
					// The platform user id is the Steam id the poster signed in with, as a string.
					Assert.Equal("76561198000000001", e.platform_user_id);
				}
				finally
				{
					m.Dispose();
				}
			}
		}

		[Fact]
		public void LeaderboardPages_StepOverATrackNoSeriesRacesOn()
		{
			using (var w = new World())
			{
				// The cup's track, one no series races on, and the Xfinity series' track: 3 + 0 + 3
				// fastest-lap pages, then 3 races and 3 wins pages.
				var empty = Reflect.Asset<TrackInfo>("_id_asset", Reflect.Asset<TrackIdAsset>("m_id", Reflect.Id<TrackId>("CUP_T1")), "_trackName", "CUP_Track 1");
				var tracks = new[] { (TrackInfo)w.events[LeagueType.CUP][0].track, empty, (TrackInfo)w.events[LeagueType.XFINITY][0].track };
				((LeagueDataStore[])LeagueManager.Instance.Get("m_data_stores"))[(int)LeagueType.CUP].Set("m_track_list", new TrackList(Reflect.List<TrackResourceList, TrackInfo>(tracks)));

				var p = new LeaderboardSearchParams();
				p.SetSearch(LeaderboardSearchParams.LeaderboardType.FASTESTLAP, LeaderboardHelper.Kind.Daily, LeagueType.CUP, w.events[LeagueType.CUP][0].track.id);
				// The 12 pages are the 6 fastest-lap pages plus the 3 races pages and the 3 wins
				// pages.
				Assert.Equal(12, p.GetOptionsCount());
				// Pages 1 to 3 are cup pages, 4 to 6 are Xfinity pages, and 7 to 12 are reported
				// under LeagueType.MAX.
				for (int page = 1; page <= 12; ++page, p.IncrementSearch())
				{
					Assert.Equal(page <= 3 ? LeagueType.CUP : page <= 6 ? LeagueType.XFINITY : LeagueType.MAX, p.GetSeries());
					Assert.Equal(page, p.GetCurrentPageCount());
				}
				// After the twelfth increment the search wraps around to page 1.
				Assert.Equal(1, p.GetCurrentPageCount());
				for (int page = 12; page >= 1; --page)
				{
					// The first decrement wraps from page 1 back to page 12, and no page ever
					// lands on the track no series races on.
					p.DecrementSearch();
					Assert.Equal(page, p.GetCurrentPageCount());
					Assert.NotEqual("CUP_T1", p.GetTrackId()?.ToString());
				}
			}
		}

		[Fact]
		public void Login_WithoutSteamUser_FailsAndSendsThePlayerBack()
		{
			using (var s = new OnlineSession())
			{
				// The connection screen's sign-in check, through the net game model.
				INetGameModel m = new NetGameModel();
				m.Init();
				Online.Run(m.TestAuthentication());
				Assert.True(m.HasError());
				Assert.True(m.PeekError().UserShouldGetBouncedToMainMenu());
				m.Dispose();
			}
		}

		[Fact]
		public void ServerDown_IsRetriedForFifteenSeconds_ThenFailsAtOnceUntilTheErrorIsShown()
		{
			// A port nobody listens on: every attempt is refused.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			CORE.BootTests.Boot();
			UnityEngine.PlayerPrefs.SetString("NetBaseURL", "http://127.0.0.1:" + port + "/");
			INetGameModel m = new NetGameModel();
			m.Init();
			try
			{
				// 16 attempts, about one second of game time apart.
				float t0 = UnityEngine.Time.time;
				var stats = new ProductiveCoroutine<StatsResponse>(m.GetStats());
				Online.Run(stats, 20000);
				Assert.False(stats.HasValue());
				// 16 attempts about one second apart take between 15 and 16.5 seconds.
				Assert.InRange(UnityEngine.Time.time - t0, 15f, 16.5f);
				// The first failure keeps the player in multiplayer; only the failed state below
				// sends them back.
				Assert.False(m.PeekError().UserShouldGetBouncedToMainMenu());
				m.ConsumeError();

				// Failed state: the next call fails on its first step, without connecting, and
				// multiplayer is no longer allowed.
				var next = m.GetStats();
				// MoveNext returns false because the call ends on its first step.
				Assert.False(next.MoveNext());
				Assert.True(m.PeekError().UserShouldGetBouncedToMainMenu());

				// Once the error has been shown the model connects again.
				m.ConsumeError();
				m.NotifyErrorDialogHasBeenShown();
				// MoveNext returns true because the call runs past its first step again.
				Assert.True(m.GetStats().MoveNext());
			}
			finally
			{
				m.Dispose();
				UnityEngine.PlayerPrefs.DeleteKey("NetBaseURL");
			}
		}
	}
}
