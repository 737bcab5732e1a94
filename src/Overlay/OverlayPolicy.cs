/*
 * Turns race modes into overlay and visual names by joining a mode name with fixed prefixes and
 * suffixes, and decides which of the practice, qualify and race modes are enabled. The next-mode
 * functions walk practice to qualify to race, skipping disabled modes. Multiplayer, splitscreen,
 * challenge flow and options come from OverlayHelper and the options hub.
 */
using PhysType;

namespace Overlay
{
class OverlayPolicy
{
    public static string GetModeName(RaceMode rm)
    {
        switch (rm)
        {
            // Any unlisted mode is named "Practice".
            default:
            case RaceMode.RM_PRACTICE:
                return "Practice";
            case RaceMode.RM_QUALIFY:
                return "Qualify";
            case RaceMode.RM_RACE:
                return "Race";
        }
    }

    public static string GetInGameOverlayNameTopLevelEntry(PhysType.RaceMode rm)
    {
        return "InGameEntry" + GetModeName(rm);
    }

    public static string GetInGameOverlayNamePerPlayer(PhysType.RaceMode rm)
    {
        return "PerPlayer_InGame" + GetModeName(rm);
    }

    public static bool IsMoviePlaybackEnabled()
    {
        return DORNEMEX.Globals.AppManager.AppRunModeIsGameProject();
    }

    public static string GetEventStartOverlay(PhysType.RaceMode rm, bool wants_race_intro)
    {
        // The race intro needs the race mode, a request for it and movie playback; all other cases
        // get "321Go".
        if (rm == PhysType.RaceMode.RM_RACE && wants_race_intro && IsMoviePlaybackEnabled())
            return "RaceIntro";
        return "321Go";
    }

    public static string GetRaceDayMenuOverlay(RaceMode rm)
    {
        return "Raceday" + GetModeName(rm) + "Menu";
    }

    public static string GetEventQuitOverlay(PhysType.RaceMode rm)
    {
        // Practice quits to its raceday post-race screen, "PracticePostRace_InRaceday"; qualify
        // and race quit to their raceday menus, such as "RacedayQualifyMenu".
        if (rm == PhysType.RaceMode.RM_PRACTICE)
        {
            return GetModeName(rm) + "PostRace_InRaceday";
        }
        return GetRaceDayMenuOverlay(rm);
    }

    public static string GetEventEndOverlay(PhysType.RaceMode rm)
    {
        // Multiplayer takes precedence over splitscreen; otherwise the name is mode-based, such as
        // "QualifyPostRace".
        if (OverlayHelper.IsMultiplayer())
        {
            return "MultiplayerPostRace";
        }

        if (OverlayHelper.IsSplitscreen() && rm == PhysType.RaceMode.RM_RACE)
        {
            return "Splitscreen_RacePostRace";
        }

        return GetModeName(rm) + "PostRace";
    }

    public static string GetYFEscMenuName()
    {
        return "YellowFlag_RacePauseMenu";
    }

    public static string GetEscMenuName(PhysType.RaceMode rm)
    {
        if (OverlayHelper.IsMultiplayer())
        {
            // Returns null in multiplayer, so callers must handle a missing pause menu.
            return null;
        }

        return GetModeName(rm) + "PauseMenu";
    }

    public static string GetLapPanelVisualName(PhysType.RaceMode rm)
    {
        return GetModeName(rm) + "LapPanel";
    }

    public static string GetLapPanelControllerName(PhysType.RaceMode rm)
    {
        return GetModeName(rm) + "LapPanelController";
    }

    public static string GetStaticInGameOverlaysNameTopLevel(PhysType.RaceMode rm)
    {
        return GetModeName(rm) + "_InGameOverlays";
    }

    public static string GetStaticInGameOverlaysNamePerPlayer(PhysType.RaceMode rm)
    {
        return GetModeName(rm) + "_InGameOverlaysPerPlayer";
    }

    public static string GetInfoPanelName(PhysType.RaceMode rm)
    {
        return GetModeName(rm) + "InfoPanel";
    }

    public static string GetSentinelSubscreenPostRaceIsCompleteName(PhysType.RaceMode rm)
    {
        return GetModeName(rm) + "ReadyForPostRace";
    }

    public static string GetSentinelSubscreenPostStageIsCompleteName()
    {
        return "SubIsReadyForPostStage";
    }

    /// <summary>
    /// In multiplayer or challenge flow only the race is enabled. Otherwise practice follows its
    /// option, qualify is on unless its type is QT_DISABLED, and race is always on.
    /// </summary>
    private static bool is_mode_enabled(PhysType.RaceMode rm)
    {
        if (OverlayHelper.IsMultiplayer())
        {
            return (PhysType.RaceMode.RM_RACE == rm);
        }

        if (OverlayHelper.ShouldUseChallengeFlow())
        {
            return (PhysType.RaceMode.RM_RACE == rm);
        }

        DORNEMEXOptionsHub options = DORNEMEXOptionsHub.GetGlobal();

        switch (rm)
        {
            default:
            case PhysType.RaceMode.RM_RACE:
                return true;
            case PhysType.RaceMode.RM_PRACTICE:
                return options.IsPracticeEnabled();
            case PhysType.RaceMode.RM_QUALIFY:
                return (options.GetQualifyType() != PhysType.QualifyType.QT_DISABLED);
        }
    }

    static PhysType.RaceMode get_next_race_mode(PhysType.RaceMode rm)
    {
        switch (rm)
        {
            case PhysType.RaceMode.RM_PRACTICE:
                return PhysType.RaceMode.RM_QUALIFY;
            case PhysType.RaceMode.RM_QUALIFY:
                return PhysType.RaceMode.RM_RACE;
            // Race has no next mode here; reaching it asserts and wraps to practice.
            default:
                DORNEMEXDebug.Assert(false);
                return PhysType.RaceMode.RM_PRACTICE;
        }
    }

    /// <summary>
    /// Always advances at least once, then skips disabled modes. Because race is always enabled, a
    /// walk from practice or qualify stops at race at the latest.
    /// </summary>
    static PhysType.RaceMode get_next_enabled_race_mode(PhysType.RaceMode rm)
    {
        do
        {
            rm = get_next_race_mode(rm);
        }
        while (!is_mode_enabled(rm));
        return rm;
    }

    public static RaceMode GetRaceDayStartMode()
    {
        RaceMode rm = RaceMode.RM_PRACTICE;
        // For example, with practice off and qualify disabled, practice is skipped, qualify is
        // skipped, and race is returned.
        return is_mode_enabled(rm) ? rm : get_next_enabled_race_mode(rm);
    }

    public static PhysType.RaceMode GetNextEnabledRaceMode(PhysType.RaceMode rm)
    {
        return get_next_enabled_race_mode(rm);
    }

    public static bool ShouldQuicklyEndRaceOnBackButton()
    {
        return false;
    }

    public static bool ShouldQuicklyGoToSeasonStandingsOnDownButton()
    {
        return false;
    }

    public static bool ShouldQuicklyGoToCareerPayoutOnLeftButton()
    {
        return false;
    }

    public static bool ShouldGoToDebugReplayOnBackButton()
    {
        return false;
    }

    public static bool ShouldAllowSpeedRatingForcing()
    {
        return true;
    }

}
}
