using System.Collections.Generic;
using System.Reflection;
using DORNEMEX.Input;
using Overlay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OVERLAY
{
	/// <summary>
	/// The overlays in a race: OverlaySys started on a race day (one player, one AI car), with the
	/// player's pad, a lap and a pit warning given as the physics library gives them.
	/// </summary>
	[Collection("OVERLAY")]
	public class RaceOverlayTests
	{
		GameObject m_raceday, m_lap_panel, m_warning, m_wrong_lane, m_pause, m_lap_info, m_car_status, m_tire;

		RaceDay start_race(int humans = 1)
		{
			var race = new RaceDay(humans, 1, c =>
			{
				m_raceday = c.Visual("RacedayTitle");
				c.Package("RacedayPracticeMenu", m_raceday);
				m_lap_panel = c.Visual("PracticeLapPanel", typeof(Animator), typeof(VSLapPanelHelper), typeof(VSPracticeLapPanel));
				OverlayCanvas.Child(m_lap_panel, "LastLap", typeof(Text));
				OverlayCanvas.Child(m_lap_panel, "BestLap", typeof(Text));
				c.Package("PracticeLapPanel", m_lap_panel);
				m_warning = c.Visual("PitSpeedWarning", typeof(VSPitSpeedWarning));
				OverlayCanvas.Child(m_warning, "PitSpeed", typeof(Text));
				c.Package("Pitting_SpeedWarning", m_warning);
				m_wrong_lane = c.Visual("WrongLane");
				c.Package("Pitting_WrongLaneWarning", m_wrong_lane);
				m_pause = c.Visual("PauseMenu");
				OverlayCanvas.Child(m_pause, "HeaderText", typeof(Text));
				c.Package("PracticePauseMenu", m_pause);
				m_lap_info = c.Visual("LapInfo");
				c.Package("LapInfoPanel", m_lap_info);
				m_car_status = c.Visual("CarStatus");
				c.Package("CarStatusPanel", m_car_status);
				m_tire = c.Visual("TireWear");
				c.Package("TireWearPanel", m_tire);
			});
			race.StartOverlays();
			return race;
		}

		internal static IOverlay top(RaceDay race)
		{
			object runner = typeof(OverlaySys).GetField("m_or", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(race.Sys);
			IOverlay cur = (IOverlay)runner.GetType().GetField("m_cur", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(runner);
			// In multiplayer the set runs under the escape menu's popup.
			return (cur as OverlaySet ?? (OverlaySet)DATA.Reflect.Get(cur, "m_everything_else")).GetChildren()[0];
		}

		static void press(RaceDay race, Pad pad, ControllerDigitalControlType b)
		{
			// Held over two frames, so that an input poll (on the fixed step) sees it.
			pad.Hold(b, true);
			race.Step(2);
			pad.Hold(b, false);
			race.Step(2);
		}

		/// <summary>
		/// The copy of a visual the overlays of viewport 0 show (SplitscreenCloner).
		/// </summary>
		static GameObject shown(GameObject visual)
		{
			return visual.transform.parent.Find(visual.name + "(Clone)").gameObject;
		}

		static string text(GameObject g, string child)
		{
			return g.transform.Find(child).GetComponent<Text>().text;
		}

		/// <summary>
		/// From the begin sequence to the race-day menu, and on Select into the race.
		/// </summary>
		static Pad enter_race(RaceDay race)
		{
			Pad pad = race.Pads[0];
			for (int i = 0; i < 300 && top(race).GetName() != "RacedayPracticeMenu"; ++i) race.Step();
			race.Step(40);
			press(race, pad, ControllerDigitalControlType.UI_ACCEPT);
			for (int i = 0; i < 300 && top(race).GetName() != "InGameTopLevelRM_PRACTICE"; ++i) race.Step();
			race.Step(40);
			return pad;
		}

		[Fact]
		public void RaceDayMenuLapPanelAndPitWarningShowInARace()
		{
			using (RaceDay race = start_race())
			{
				Assert.Equal("begin", top(race).GetName());
				for (int i = 0; i < 300 && top(race).GetName() == "begin"; ++i) race.Step();
				Assert.Equal("RacedayPracticeMenu", top(race).GetName());
				race.Step(40);
				Assert.True(m_raceday.activeSelf);

				enter_race(race);
				Assert.Equal("InGameTopLevelRM_PRACTICE", top(race).GetName());
				Assert.False(m_raceday.activeSelf);
				GameObject lap_panel = shown(m_lap_panel), warning = shown(m_warning);
				Assert.False(lap_panel.activeSelf);
				Assert.False(warning.activeSelf);

				// The player's car completes a lap: the lap panel comes up for four seconds.
				((NHostData.IRecordProvider)race.Manager.GetRecordProvider()).NewLap(0, 1, 31.25f, 1);
				race.Step(3);
				Assert.True(lap_panel.activeSelf);
				Assert.True(lap_panel.GetComponent<Animator>().GetBool("ShowLapUpdate"));
				// The physics car stats hold no timed lap yet.
				Assert.Equal("--:--.---", text(lap_panel, "LastLap"));
				race.Step(250);
				Assert.False(lap_panel.activeSelf);

				// Too fast in the pit lane: the warning shows the lane's speed limit (Atlanta, 45 mph).
				((NHostData.IEventProvider)race.Manager.GetEventProvider()).NotifyViewportEvent(0, NHostData.ViewportEvent.BGVE_PIT_SPEED_WARNING);
				race.Step(3);
				Assert.True(warning.activeSelf);
				Assert.Equal("45mph", text(warning, "PitSpeed"));
				race.Step(200);
				Assert.False(warning.activeSelf);
			}
		}

		/// <summary>
		/// The pause menu OverlayFactory made, opened as the in-game key handler opens it on Start
		/// (its return overlay and focus player set), pauses the race; only the focus player's Start
		/// resumes it, back to the overlay that opened it.
		/// </summary>
		[Fact]
		public void PauseMenuPausesUntilItsPlayerResumesToTheOverlayThatOpenedIt()
		{
			using (RaceDay race = start_race())
			{
				enter_race(race);
				IOverlay menu = Framework.Global().GetOverlayLibrary()["PracticePauseMenu"];
				((IEscMenuOverlay)menu).SetReturnToOverlay("InGameTopLevelRM_PRACTICE");
				((IEscMenuOverlay)menu).SetFocusPlayer(0);
				Assert.Same(menu, menu.Update(OverlayMessage.Activate));
				race.Step(2);
				Assert.True(DORNEMEXPauseController.GetGlobal().IsPaused());
				Assert.Equal("PAUSED", text(m_pause, "HeaderText"));

				Assert.Same(menu, menu.Update(OverlayMessage.MakeControlMessage(Message.Start, 1)));
				IOverlay back = menu.Update(OverlayMessage.MakeControlMessage(Message.Start, 0));
				Assert.Equal("InGameTopLevelRM_PRACTICE", back.GetName());
				race.Step(2);
				Assert.False(DORNEMEXPauseController.GetGlobal().IsPaused());
			}
		}

		[Fact]
		public void LapPanelShowsOnlyForTheViewportsOwnCarAndNotForLapZero()
		{
			using (RaceDay race = start_race())
			{
				enter_race(race);
				GameObject lap_panel = shown(m_lap_panel);
				var record = (NHostData.IRecordProvider)race.Manager.GetRecordProvider();
				record.NewLap(1, 1, 30f, 1);
				record.NewLap(0, 0, 0f, 2);
				race.Step(5);
				Assert.False(lap_panel.activeSelf);
				record.NewLap(0, 1, 31f, 2);
				race.Step(5);
				Assert.True(lap_panel.activeSelf);
			}
		}

		[Fact]
		public void PitWarningIsReplacedByANewOneAndIgnoresOtherViewports()
		{
			using (RaceDay race = start_race())
			{
				enter_race(race);
				GameObject speed = shown(m_warning), lane = shown(m_wrong_lane);
				var events = (NHostData.IEventProvider)race.Manager.GetEventProvider();
				events.NotifyViewportEvent(1, NHostData.ViewportEvent.BGVE_PIT_SPEED_WARNING);
				race.Step(5);
				Assert.False(speed.activeSelf);

				events.NotifyViewportEvent(0, NHostData.ViewportEvent.BGVE_PIT_SPEED_WARNING);
				race.Step(120);
				// Two seconds in, the wrong lane warning takes over and runs its own 2.75 s.
				events.NotifyViewportEvent(0, NHostData.ViewportEvent.BGVE_WRONG_PIT_LANE);
				race.Step(5);
				Assert.False(speed.activeSelf);
				Assert.True(lane.activeSelf);
				race.Step(120);
				Assert.True(lane.activeSelf);
				race.Step(60);
				Assert.False(lane.activeSelf);
			}
		}

		[Fact]
		public void InfoButtonsStepThroughTheirPanelSetsWithAnEmptyGap()
		{
			using (RaceDay race = start_race())
			{
				Pad pad = enter_race(race);
				GameObject lap_info = shown(m_lap_info), car_status = shown(m_car_status), tire = shown(m_tire);
				Assert.False(lap_info.activeSelf);

				// Each press shows its panel after a quarter second with no panel: Race Info brings
				// up the lap info.
				press(race, pad, ControllerDigitalControlType.RACE_INFO);
				Assert.False(lap_info.activeSelf);
				race.Step(20);
				Assert.True(lap_info.activeSelf);

				// Car Info switches to the first panel of the other set.
				press(race, pad, ControllerDigitalControlType.CAR_INFO);
				Assert.False(lap_info.activeSelf);
				Assert.False(car_status.activeSelf);
				race.Step(20);
				Assert.True(car_status.activeSelf);

				// Presses in quick succession keep the panel empty until the last one's gap is over:
				// Car Info twice more steps past the tire panel to the set's empty entry.
				press(race, pad, ControllerDigitalControlType.CAR_INFO);
				press(race, pad, ControllerDigitalControlType.CAR_INFO);
				Assert.False(tire.activeSelf);
				race.Step(20);
				Assert.False(tire.activeSelf);
				Assert.False(car_status.activeSelf);

				// Race Info starts its own set over, at the lap info.
				press(race, pad, ControllerDigitalControlType.RACE_INFO);
				race.Step(20);
				Assert.True(lap_info.activeSelf);
			}
		}

		/// <summary>
		/// Two players: each viewport gets its own copy of the lap panel, in its half of the screen,
		/// and a lap of the second player's car shows only the second viewport's panel.
		/// </summary>
		[Fact]
		public void SplitScreenGivesEachViewportItsOwnPanelInItsHalf()
		{
			using (RaceDay race = start_race(2))
			{
				enter_race(race);
				var copies = new List<GameObject>();
				foreach (Transform t in m_lap_panel.transform.parent)
					if (t.name == "PracticeLapPanel(Clone)") copies.Add(t.gameObject);
				Assert.Equal(2, copies.Count);
				// Each copy is placed right after the original, so the second viewport's comes first.
				var bottom_half = (RectTransform)copies[0].transform;
				var top_half = (RectTransform)copies[1].transform;
				Assert.Equal(new Vector2(0f, 0.5f), top_half.anchorMin);
				Assert.Equal(new Vector2(1f, 1f), top_half.anchorMax);
				Assert.Equal(new Vector2(0f, 0f), bottom_half.anchorMin);
				Assert.Equal(new Vector2(1f, 0.5f), bottom_half.anchorMax);

				((NHostData.IRecordProvider)race.Manager.GetRecordProvider()).NewLap(1, 1, 31f, 2);
				race.Step(5);
				Assert.False(top_half.gameObject.activeSelf);
				Assert.True(bottom_half.gameObject.activeSelf);
			}
		}

		[Fact]
		public void PittingStateFollowsTheDriverStatusFlagsInOrder()
		{
			using (RaceDay race = start_race())
			{
				var cs = new PhysType.LCarStats();
				PhysType.DriverStatus want = PhysType.DriverStatus.DRIVERSTATUS_PIT_DESIRE;
				cs.driver_status = want;
				Assert.Equal(OverlayFactory.PittingState.WantsToPit, OverlayFactory.get_pitting_state(cs, 0));
				cs.driver_status = want | PhysType.DriverStatus.DRIVERSTATUS_PIT_SOON;
				Assert.Equal(OverlayFactory.PittingState.HasTakenPitFork, OverlayFactory.get_pitting_state(cs, 0));
				cs.driver_status = want | PhysType.DriverStatus.DRIVERSTATUS_PIT_SOON | PhysType.DriverStatus.DRIVERSTATUS_IN_LANE;
				Assert.Equal(OverlayFactory.PittingState.DrivingToPitStall, OverlayFactory.get_pitting_state(cs, 0));
				cs.driver_status = want | PhysType.DriverStatus.DRIVERSTATUS_IN_LANE | PhysType.DriverStatus.DRIVERSTATUS_IN_STALL;
				Assert.Equal(OverlayFactory.PittingState.EnteringPitStall, OverlayFactory.get_pitting_state(cs, 0));
				cs.driver_status = PhysType.DriverStatus.DRIVERSTATUS_IN_STALL;
				Assert.Equal(OverlayFactory.PittingState.InPitStall, OverlayFactory.get_pitting_state(cs, 0));
				cs.driver_status = PhysType.DriverStatus.DRIVERSTATUS_IN_LANE;
				Assert.Equal(OverlayFactory.PittingState.Leaving, OverlayFactory.get_pitting_state(cs, 0));
				cs.driver_status = 0;
				Assert.Equal(OverlayFactory.PittingState.None, OverlayFactory.get_pitting_state(cs, 0));

				// A finished car is never pitting.
				((NHostData.IRecordProvider)race.Manager.GetRecordProvider()).RaceOver(0, 0, 0, 60f, 1);
				cs.driver_status = want | PhysType.DriverStatus.DRIVERSTATUS_IN_STALL;
				Assert.Equal(OverlayFactory.PittingState.None, OverlayFactory.get_pitting_state(cs, 0));
			}
		}
	}
}
