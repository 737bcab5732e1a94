using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests.OVERLAY
{
	/// <summary>
	/// The in-game overlay canvas a track scene holds (the "InGameOverlays" prefab): OverlayCanvas,
	/// under it Collections with one VisualCollection per visual package the overlays look up, and
	/// the visuals themselves (inactive until the overlays show them). Packages hold no visual unless
	/// a test gives them some.
	/// </summary>
	sealed class OverlayCanvas
	{
		static readonly string[] NAMES =
		{
			"321Go", "CarStatusPanel", "ChaseStandings", "ChaseStandings_Continue", "CoursePenaltyWarning", "CurrentLapPanel",
			"DamageIndicators", "Garage", "GarageOptions", "GarageSetupConfirm", "LandingMenu", "LapInfoPanel", "LeaderboardPanel",
			"LeaveTrackConfirm", "LoseProgressConfirmWindow", "MultiplayerLandingMenu", "MultiplayerPauseMenu", "PittingOptions",
			"Pitting_AtPitStall", "Pitting_SpeedWarning", "Pitting_WrongLaneWarning", "PracticeLapPanel", "PracticePauseMenu",
			"PracticePostRace_InRaceday", "Practice_InGameOverlays", "Practice_InGameOverlaysPerPlayer", "QualifyLapPanel",
			"QualifyPauseMenu", "QualifyPostRace_Stage2", "QualifyPostRace_Stage2_Session", "QualifyStandingsPanel_Session",
			"QualifyTimePanel_Session", "Qualify_InGameOverlays", "Qualify_InGameOverlaysPerPlayer", "RaceIntro", "RaceLapPanel",
			"RacePauseMenu", "RacePostRace_CareerPayout", "RacePostRace_CareerPayout_Continue", "RacePostRace_ChallengeFail",
			"RacePostRace_ChallengeSuccess", "RacePostRace_EventEnd", "RacePostRace_FanCount", "RacePostRace_FanCount_Continue",
			"RacePostRace_FinishEvent", "RacePostRace_FinishEvent_RaceResults", "RacePostRace_MultiplayerOfficial",
			"RacePostRace_MultiplayerPostRace", "RacePostRace_MultiplayerUnofficial", "RacePostRace_RaceResults",
			"RacePostRace_RaceResults_Details", "RacePostRace_RaceResults_Details_Transition", "RacePostRace_RaceResults_SpeedRating",
			"RacePostRace_RaceResults_SpeedRating_Continue", "RacePostRace_RaceResults_SpeedRating_Countup",
			"RacePostRace_RaceResults_SpeedRating_Finished", "RacePostRace_Trophy", "RacePostRace_TrophyTransitionOff",
			"RacePostRace_TrophyTransitionOn", "Race_InGameOverlays", "Race_InGameOverlaysPerPlayer", "RacedayPracticeMenu",
			"RacedayQualifyMenu", "RacedayRaceMenu", "Replay", "SeasonStandings", "SeasonStandings_Continue",
			"SubScreenPostQualify_Result", "SubScreenPostQualify_Waiting", "SubScreenPostRace", "SubScreenPostRaceTimeKiller",
			"SubScreenPostStage", "SubScreenPostStageFinalResults", "SubScreenPostStageLiveResults", "TireWearPanel",
			"YellowFlag_BeforeSkip", "YellowFlag_RacePauseMenu", "YellowFlag_SharedSummary", "YellowFlag_SubEntry",
			"YellowFlag_SubPitOptions", "YellowFlag_SubSkipConfirmed", "YellowFlag_SubSkipPrompt", "YellowFlag_SubSummary", "fade",
		};

		static readonly FieldInfo ELEM = typeof(VisualCollection).GetField("m_elem", BindingFlags.Instance | BindingFlags.NonPublic);

		public readonly GameObject Root;
		readonly Transform m_visuals;
		readonly Dictionary<string, VisualCollection> m_packages = new Dictionary<string, VisualCollection>();

		public OverlayCanvas()
		{
			Root = new GameObject("OverlayCanvas");
			var collections = new GameObject("Collections").transform;
			collections.SetParent(Root.transform);
			m_visuals = new GameObject("Visuals").transform;
			m_visuals.SetParent(Root.transform);
			foreach (string name in NAMES)
			{
				var go = new GameObject(name, typeof(VisualCollection));
				go.transform.SetParent(collections);
				m_packages[name] = go.GetComponent<VisualCollection>();
				ELEM.SetValue(m_packages[name], new VisualComponent[0]);
			}
			// What the overlays need from the scene to run at all: the fader, the race-day setup
			// chooser, the countdown, the course penalty display and (set up for split screen) the
			// pit options.
			Package("fade", Visual("Fader", typeof(CanvasGroup), typeof(VSFade)));
			foreach (string mode in new[] { "Practice", "Qualify", "Race" })
			{
				GameObject menu = Visual("Raceday" + mode, typeof(VSGarageSetupChooser));
				Child(menu, "Root");
				Child(menu, "SetupNameText0", typeof(Text));
				Child(Child(menu, "Setup1"), "SetupNameText1", typeof(Text));
				Package("Raceday" + mode + "Menu", menu);
			}
			Package("321Go", Visual("Countdown", typeof(Animator), typeof(VS321Go)));
			GameObject penalty = Visual("CoursePenalty", typeof(Animator), typeof(VSCoursePenalty));
			Child(penalty, "Root");
			Package("CoursePenaltyWarning", penalty);
			Package("PittingOptions", Visual("PitOptions", typeof(CautionPittingOptionsController)));
			Package("YellowFlag_SubPitOptions", Visual("CautionPitOptions", typeof(CautionPittingOptionsController)));
		}

		/// <summary>
		/// Adds visuals to a package.
		/// </summary>
		public void Package(string name, params GameObject[] visuals)
		{
			var elem = new List<VisualComponent>((VisualComponent[])ELEM.GetValue(m_packages[name]));
			foreach (GameObject v in visuals) elem.Add(v.GetComponent<VisualComponent>());
			ELEM.SetValue(m_packages[name], elem.ToArray());
		}

		/// <summary>
		/// An inactive visual under the canvas with these components, and a plain VisualComponent
		/// when none of them is a visual.
		/// </summary>
		public GameObject Visual(string name, params Type[] components)
		{
			var go = new GameObject(name, typeof(RectTransform));
			go.SetActive(false);
			go.transform.SetParent(m_visuals);
			var rt = (RectTransform)go.transform;
			rt.anchorMin = Vector2.zero;
			rt.anchorMax = Vector2.one;
			foreach (Type t in components) go.AddComponent(t);
			if (go.GetComponent<VisualComponent>() == null) go.AddComponent<VisualComponent>();
			return go;
		}

		public static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.SetParent(parent.transform);
			return go;
		}
	}
}
