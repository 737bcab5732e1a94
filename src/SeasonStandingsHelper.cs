/*
 * Converts the season standing state's display rows into DriverStandingsInfo arrays for the
 * standings screens. It takes chase-sorted rows when the player is in the chase and points-sorted
 * rows otherwise, and always resizes them to 40 entries. MakeChaseStandings then trims that to the
 * current bracket size. Each row becomes an entry with a 1-based position, and chase mode adds
 * plus-minus points and bracket wins. The class also exposes the player's 0-based position, the
 * elimination count and the chase cutoff index.
 */
using UnityEngine;

using DORNEMEX.GameState;
using Overlay;


public class SeasonStandingsHelper
{
    public class DriverStandingsInfo
    {
        public int position;

        public int number;

        public Sprite numTexture;

        public string driver;

        public int wins;

        public int plusMinusPoints;

        public int championshipPoints;

        public int playoffPoints;
    }

    /// <summary>
    /// Season lists are resized to exactly this many entries. Extra rows are dropped, and missing
    /// ones become default values of the row type.
    /// </summary>
    private const int MAX_DRIVERS_IN_SEASON = 40;

    /// <summary>
    /// position is a 0-based index, stored as 1-based. In the chase, wins come from the current
    /// bracket and plus-minus is copied; otherwise wins are season totals and plusMinusPoints stays
    /// 0.
    /// </summary>
    private static SeasonStandingsHelper.DriverStandingsInfo get_driver_standing(int position, SPParticipantStandingsDisplayRow standings_info)
    {
        SeasonStandingsHelper.DriverStandingsInfo driver_info = new SeasonStandingsHelper.DriverStandingsInfo();

        driver_info.position = position + 1;

        ISeasonStandingState ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        driver_info.driver = standings_info.driverName;
        driver_info.number = standings_info.driverNumber;
        driver_info.numTexture = standings_info.driverNumberImg;
        driver_info.wins = ss_state.IsPlayerInChase() ? standings_info.winsInCurrentBracket : standings_info.winTotal;
        driver_info.championshipPoints = standings_info.championshipPoints;
        driver_info.playoffPoints = standings_info.unappliedPlayoffPoints;

        if (ss_state.IsPlayerInChase())
        {
            driver_info.plusMinusPoints = standings_info.plusMinus;
            driver_info.wins = standings_info.winsInCurrentBracket;
        }

        return driver_info;
    }

    private static SeasonStandingsHelper.DriverStandingsInfo[] get_standings(SPParticipantStandingsDisplayRow[] standings_infos)
    {
        SeasonStandingsHelper.DriverStandingsInfo[] standings = new SeasonStandingsHelper.DriverStandingsInfo[standings_infos.Length];

        for (int i = 0; i < standings_infos.Length; i++)
        {
            standings[i] = get_driver_standing(i, standings_infos[i]);
        }

        return standings;
    }


    /// <summary>
    /// The cutoff is the bracket size minus 1 minus the elimination count. With 16 drivers and 4
    /// eliminations it is 11, the 12th row. Outside the chase it returns −1.
    /// </summary>
    private static int get_chase_cutoff_index()
    {
        ISeasonStandingState ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        if (ss_state.IsPlayerInChase() )
        {
            return ss_state.SeasonGetCurrentBracketTotalDrivers() - 1 - ss_state.GetEliminationCount();
        }

        return -1;
    }

    /// <summary>
    /// Returns the championship points of the row at the cutoff index, or −1 when there is no
    /// cutoff. The array must reach that index.
    /// </summary>
    private static int get_chase_cuttoff_thresh(ISPParticipantStandingsInfo[] standings_infos)
    {
        int chase_cutoff_index = get_chase_cutoff_index();

        return (chase_cutoff_index >= 0) ? standings_infos[chase_cutoff_index].championshipPoints : -1;
    }

    private static SPParticipantStandingsDisplayRow[] get_participant_standings_info()
    {
        ISeasonStandingState ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        SPParticipantStandingsDisplayRow[] standings_infos = ss_state.IsPlayerInChase() ? ss_state.GetChaseSortedStandings() : ss_state.GetPointsSortedStandings();

        // Resize keeps the leading rows in order, so the sort from the state is preserved.
        System.Array.Resize(ref standings_infos, MAX_DRIVERS_IN_SEASON);

        return standings_infos;
    }

    public static SeasonStandingsHelper.DriverStandingsInfo[] MakeSeasonStandings()
    {
        SPParticipantStandingsDisplayRow[] standings_infos = get_participant_standings_info();
        
        return get_standings(standings_infos);
    }

    public static SeasonStandingsHelper.DriverStandingsInfo[] MakeChaseStandings()
    {
        ISeasonStandingState ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        SPParticipantStandingsDisplayRow[] chase_standings_infos = get_participant_standings_info();

        // Trims the 40-entry list to the bracket size, so 16 bracket drivers leave rows 0 to 15.
        System.Array.Resize(ref chase_standings_infos, ss_state.SeasonGetCurrentBracketTotalDrivers());

        return get_standings(chase_standings_infos);
    }

    public static SeasonStandingsHelper.DriverStandingsInfo MakePlayerRecentSeasonStanding()
    {
        ISeasonStandingState ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        SPParticipantStandingsDisplayRow player_standings_info = ss_state.GetPlayerPreraceStanding();

        // The player's prerace pointsPos is used as the index, so the returned position is
        // pointsPos plus 1.
        SeasonStandingsHelper.DriverStandingsInfo driver_info = get_driver_standing(player_standings_info.pointsPos, player_standings_info);
   
        return  driver_info;
    }

    public static int GetPlayerPos()
    {
        ISeasonStandingState ss_state = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        // Returns the bracket position in the chase and the points position otherwise. Both are
        // 0-based, and the race summary adds 1 before display.
        return ss_state.IsPlayerInChase() ? ss_state.GetPlayerBracketPos() : ss_state.GetPlayerPointsPos();
    }

    public static int GetNumDriversToEliminate()
    {
        return DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState().GetEliminationCount();
    }

    public static int GetChaseCutoffIdx()
    {
        return get_chase_cutoff_index();
    }
}
