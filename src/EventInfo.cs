/*
 * Stores one event as an authored asset: lap and distance data, stage end laps, per-session hour
 * and sky index, date, sort and winnings values, and signage. The track, logo, trophy and victory
 * lane come through a shared EventRefs asset and read as null when it is unset. The id comes
 * through an EventIdAsset. The payout method turns a finish position into a share of the event's
 * winnings using the game's payout schedule.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.EventData;
using DORNEMEX.GameState;
using DORNEMEX.Utility;

/// <summary>
/// CSV row shape for events. timeOfDay is text here and the TimeOfDay enum on the asset.
/// </summary>
public class EventInfoCSVImportData
{
    public string id;
    public string eventName;
    public float distance;
    public int laps;
    public int lapOffset;
    public string timeOfDay;
    public int month;
    public int day;
    public int year;
    public int sortValue;
    public int winningsValue;
    public float practiceHour;
    public int practiceSkyIdx;
    public float qualifyHour;
    public int qualifySkyIdx;
    public float stage1Hour;
    public int stage1SkyIdx;
    public float stage2Hour;
    public int stage2SkyIdx;
    public float stage3Hour;
    public int stage3SkyIdx;
    public int eventSignageIdx;

    public int stage1EndLap;
    public int stage2EndLap;
    public int stage3EndLap;
}

[System.Serializable]
public class EventInfo : ScriptableObject, IEventInfo, ICSVImporter<EventInfoCSVImportData>
{
    /// <summary>
    /// id reads through this reference with no null check, so every event asset needs one assigned.
    /// </summary>
    [SerializeField] private EventIdAsset _id_asset;
    [SerializeField] private string _eventName;
    [SerializeField] private float _distance;
    [SerializeField] private int _laps;
    [SerializeField] private int _lapOffset;
    [SerializeField] private TimeOfDay _timeOfDay;
    [SerializeField] private int _month;
    [SerializeField] private int _day;
    [SerializeField] private int _year;
    [SerializeField] private int _sortValue;
    [SerializeField] private int _winningsValue;
    [SerializeField] private float _practiceHour;
    [SerializeField] private int _practiceSkyIdx;
    [SerializeField] private float _qualifyHour;
    [SerializeField] private int _qualifySkyIdx;
    [SerializeField] private float _stage1Hour;
    [SerializeField] private int _stage1SkyIdx;
    [SerializeField] private float _stage2Hour;
    [SerializeField] private int _stage2SkyIdx;
    [SerializeField] private float _stage3Hour;
    [SerializeField] private int _stage3SkyIdx;
    [SerializeField] private int _eventSignageIdx;
    [SerializeField] private int _stage1EndLap;
    [SerializeField] private int _stage2EndLap;
    [SerializeField] private int _stage3EndLap;

    /// <summary>
    /// Shared reference asset. When it is unset, track, eventLogo, trophy and victoryLaneInfo all
    /// return null.
    /// </summary>
    [SerializeField] private EventRefs _refs;

    #region ICSVImporter
    public bool ImportFromCSVData(EventInfoCSVImportData csv)
    {
        return true;
    }
    #endregion

    public ITrackInfo track { get { return _refs != null ? _refs.track : null; } }

    public string eventName { get { return _eventName; } }

    public float distance { get { return _distance; } }

    public int laps { get { return _laps; } }

    public int lapOffset { get { return _lapOffset; } }

    public int month { get { return _month; } }

    public int day { get { return _day; } }

    public int year { get { return _year; } }

    public int sortValue { get { return _sortValue; } }

    public int winningsValue { get { return _winningsValue; } }

    public float practiceHour { get { return _practiceHour; } }

    public int practiceSkyIdx { get { return _practiceSkyIdx; } }

    public float qualifyHour { get { return _qualifyHour; } }

    public int qualifySkyIdx { get { return _qualifySkyIdx; } }

    public float stage1Hour { get { return _stage1Hour; } }

    public int stage1SkyIdx { get { return _stage1SkyIdx; } }

    public float stage2Hour { get { return _stage2Hour; } }

    public int stage2SkyIdx { get { return _stage2SkyIdx; } }

    public float stage3Hour { get { return _stage3Hour; } }

    public int stage3SkyIdx { get { return _stage3SkyIdx; } }

    public int stage1EndLap { get { return _stage1EndLap;  } }
    public int stage2EndLap { get { return _stage2EndLap; } }
    public int stage3EndLap { get { return _stage3EndLap; } }

    public int eventSignageIdx { get { return _eventSignageIdx; } }

    public TimeOfDay timeOfDay { get { return _timeOfDay; } }

    public Sprite eventLogo { get { return _refs != null ? _refs.eventLogo : null; } }

    public ITrophyInfo trophy { get { return _refs != null ? _refs.trophy : null; } }

    public IVictoryLaneInfo victoryLaneInfo { get { return _refs != null ? _refs.victoryLaneInfo : null; } }

    public EventId id { get { return _id_asset.id; } }

    /// <summary>
    /// Payout is linear in two segments. Let P be finalTopPosition, F be finalTopPercentage and L
    /// be lastPlacePercentage. Positions up to P blend from 1.0 at position 0 down to F at P. Later
    /// positions blend from F down to L at totalRacers. For example, with P=10, F=0.5, L=0.1, 40
    /// racers and winnings of 1000: position 5 gives 0.75, or 750, and position 25 gives 0.3, or
    /// 300.
    /// </summary>
    public int GetPayoutBasedOnFinishPosition(int finishPosition, int totalRacers)
    {
        // Fields
        float topPercentage = 1f;
        // The schedule is fetched through GSProxy for every value read, so all reads come from
        // whichever provider is current at call time.
        float bottomPercentage = GSProxy.gameState.GetGameDataProvider().payoutSchedule.finalTopPercentage;
        int topPosition = GSProxy.gameState.GetGameDataProvider().payoutSchedule.finalTopPosition;

        // Positions past the top group use the lower payout range
        if (finishPosition > GSProxy.gameState.GetGameDataProvider().payoutSchedule.finalTopPosition)
        {
            // Swap values around to handle the two regions.
            topPercentage = GSProxy.gameState.GetGameDataProvider().payoutSchedule.finalTopPercentage;
            bottomPercentage = GSProxy.gameState.GetGameDataProvider().payoutSchedule.lastPlacePercentage;
            // The second segment runs from the end of the top group to the last racer, so its
            // length is totalRacers minus P.
            topPosition = totalRacers - topPosition;
            // Makes the position relative to the start of the second segment, so P+1 maps to 1.
            finishPosition -= GSProxy.gameState.GetGameDataProvider().payoutSchedule.finalTopPosition;

        }

        // Calculate percentage of payout
        float fp = 1.0f - (float)finishPosition / (float)topPosition;

        // Lerp to find a total percentage value based on position.
        float finalPercentage = Mathf.Lerp(bottomPercentage, topPercentage, fp);

        // Apply the percentage to the event's winnings value
        return Mathf.RoundToInt(finalPercentage * EventUtil.CalculateWinningsValue(this));
    }

    /// <summary>
    /// Comparison for List.Sort that orders events by ascending sortValue, using the difference of
    /// the two values.
    /// </summary>
    public static int SortBySortValue(IEventInfo a, IEventInfo b)
    {
        return a.sortValue - b.sortValue;
    }
}
