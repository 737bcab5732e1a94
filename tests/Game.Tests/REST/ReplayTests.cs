using System.Collections.Generic;
using DORNEMEX.TrackSupport;
using Game.Tests.DATA;
using UnityEngine;
using Xunit;

namespace Game.Tests.REST
{
	public class ReplayTests
	{
		/// <summary>
		/// A race's replay: a rigid body in the track scene, moved while the race runs, is recorded on
		/// the race's physics ticks (the provider ends each tick with the library, which returns it).
		/// Played back in the background, the library's replay moves on a tick at a time and the body
		/// goes back over its path; at the replay's end it starts again from the beginning.
		/// </summary>
		[Fact]
		public void ARaceIsRecordedAndItsReplayPlaysBackAlongThePath()
		{
			GameObject debris = null;
			try
			{
				using (var race = new PHYS.RaceScene(1, 1, c => debris = new GameObject("debris", typeof(Rigidbody), typeof(DORNEMEXRigidBodyReplayHelper))))
				{
					for (int frame = 1; frame <= 120; ++frame)
					{
						debris.transform.position = new Vector3(frame, 0f, 2f * frame);
						EngineLoop.Step();
					}
					Vector3 last = debris.transform.position;

					DORNEMEXReplayController rc = DORNEMEXReplayController.GetGlobal();
					rc.StartReplayPlaybackMode(DORNEMEXPauseController.GetGlobal());
					rc.SetReplayMode(DORNEMEXReplayController.ReplayMode.Background);
					// From the first frame with a physics tick (one frame in six has none).
					EngineLoop.Step(2);
					var path = new List<Vector3>();
					for (int frame = 0; frame < 150; ++frame)
					{
						EngineLoop.Step();
						path.Add(debris.transform.position);
					}
					// From where the recording of this race mode began, forward over the path to
					// where it ended (the body is recorded every six ticks, a tick to about every
					// frame), then from the beginning again.
					int again = 1;
					while (again < path.Count && path[again].x >= path[again - 1].x) ++again;
					Assert.InRange(again, 60, path.Count - 1);
					Assert.InRange(path[again - 1].x, last.x - 8f, last.x);
					Assert.True(path[again].x < path[10].x);
					Assert.All(path, p => Assert.Equal(2f * p.x, p.z, 3));
					Assert.True(race.Errors.Count == 0, string.Join("\n", race.Errors));
				}
			}
			finally
			{
				Object.Destroy(debris);
				EngineLoop.Step();
			}
		}

		/// <summary>
		/// The replay controller's playback rules: a tick on a packet takes its position, one between
		/// two packets is interpolated, one past the last packet holds the last.
		/// </summary>
		[Fact]
		public void RigidbodyIsRecordedAndPlayedBack()
		{
			CORE.BootTests.Boot();
			var gm = new DORNEMEXGameMaster();
			var pc = new DORNEMEXPauseController();
			var rc = new DORNEMEXReplayController();
			var debris = new GameObject("debris", typeof(Rigidbody), typeof(DORNEMEXRigidBodyReplayHelper));
			try
			{
				// The race's late start (the relayer's own start sequence needs the race prefabs):
				// the helper joins the replay controller then.
				DORNEMEXRaceMessageRelayer relayer = DORNEMEXRaceMessageRelayer.Instance;
				relayer.enabled = false;
				relayer.Call("broadcast_message", DORNEMEXRaceMessageRelayer.RaceMessage.LATE_START);

				// Recorded every 6 ticks while the body is awake: ticks 0, 6, ... 60.
				for (int tick = 0; tick <= 60; tick++)
				{
					debris.transform.position = new Vector3(tick, 0f, 2f * tick);
					rc.NotifyFixedUpdate(pc, tick);
				}
				debris.transform.position = new Vector3(-1f, -1f, -1f);

				bool? status = null;
				rc.StatusListener += p => status = p;
				rc.StartReplayPlaybackMode(pc);
				rc.SetReplayMode(DORNEMEXReplayController.ReplayMode.Background);
				Assert.True(rc.IsPlaybackMode());
				Assert.True(status);
				Assert.False(pc.IsPaused());

				rc.NotifyFixedUpdate(pc, 12);
				Assert.Equal(new Vector3(12f, 0f, 24f), debris.transform.position);
				// Between two packets the position is interpolated.
				rc.NotifyFixedUpdate(pc, 15);
				Assert.Equal(new Vector3(15f, 0f, 30f), debris.transform.position);
				// Past the last packet it stays at the last one.
				rc.NotifyFixedUpdate(pc, 90);
				Assert.Equal(new Vector3(60f, 0f, 120f), debris.transform.position);
			}
			finally
			{
				rc.Destroy();
				pc.Destroy();
				Object.Destroy(debris);
				if (DORNEMEXRaceMessageRelayer.IsInstantiated)
					Object.Destroy(DORNEMEXRaceMessageRelayer.Instance.gameObject);
				EngineLoop.Step();
				Reflect.SetStatic(typeof(DORNEMEXGameMaster), "g_global", null);
			}
		}
	}
}
