using DORNEMEX.TrackSupport;
using Game.Tests.DATA;
using UnityEngine;
using Xunit;

namespace Game.Tests.REST
{
	public class ReplayTests
	{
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
				R.SetStatic(typeof(DORNEMEXGameMaster), "g_global", null);
			}
		}
	}
}
