/*
 * Defines one tweet or message as a Unity asset: its text, an optional video name, a priority, and
 * trigger conditions that TweetManager tests against career progress. Each condition is turned off
 * by a sentinel value, so the field initializers matter. Fields set to -1 start disabled, while
 * int fields left at 0 disable only the conditions whose check needs a positive value. At runtime
 * every value is read-only except the persona id, which TweetManager's incident check may
 * overwrite. TweetInfoCSVImportData holds a flat row of some of these values, with flags stored as
 * ints.
 */
using UnityEngine;
using System;
using DORNEMEX;

public class TweetInfoCSVImportData
{
    public int id;
    public int priority;
    public int isTweet;
    public string league;
    public int isHotSeat;
    public int seasonCount;
    public int isSeasonFinished;
    public int seasonStandings;
    public int fansRequired;
    public int careerEarnings;
    public int didWin;
    public int numberOfWins;
    public int numberOfRaces;
    public int winsInARow;
    public int incidentCount;
    public int gainedMomentum;
    public int isInChase;
    public string teamId;
    public string personaId;
    public string message;
    public string videoName;
}

[Serializable]
public class TweetInfo : ScriptableObject, ITweetInfo, ICSVImporter<TweetInfoCSVImportData>
{
    [SerializeField]
    int _id;

    [SerializeField]
    int _priority;

    /// <summary>
    /// -1 means there is no prerequisite; any other value is the id of a tweet that must already be
    /// in the viewed set.
    /// </summary>
    [SerializeField]
    int _prerequisite = -1;

    [SerializeField]
    bool _repeatable;

    [SerializeField]
    bool _isTweet;

    /// <summary>
    /// LeagueType.MAX means the tweet is not tied to a league; any other value also selects the
    /// league used for the season, rival and team queries.
    /// </summary>
    [SerializeField]
    LeagueType _league;

    [SerializeField]
    bool _isHotSeat;

    [SerializeField]
    int _seasonCount;

    [SerializeField]
    bool _isSeasonFinished;

    [SerializeField]
    bool _isPostSeason;

    /// <summary>
    /// Starts at 0, which the &gt;-1 guard treats as set; store -1 to turn the standing check off.
    /// </summary>
    [SerializeField]
    int _seasonStandings;

    [SerializeField]
    int _maxSeasonStanding = -1;

    [SerializeField]
    int _fansRequired;

    [SerializeField]
    int _careerEarnings;

    /// <summary>
    /// -1 ignores the last result, 0 wants a non-win and any other value wants a win; the default 0
    /// is active.
    /// </summary>
    [SerializeField]
    int _didWin;

    /// <summary>
    /// The three top-N flags test disjoint finish ranges, so a tweet with more than one of them set
    /// never triggers.
    /// </summary>
    [SerializeField]
    bool _gotTop5;

    [SerializeField]
    bool _gotTop10;

    [SerializeField]
    bool _gotTop20;

    [SerializeField]
    int _numberOfWins;

    [SerializeField]
    int _numberOfRaces;

    [SerializeField]
    int _winsInARow;

    /// <summary>
    /// Both -1 and 0 disable this, because the check runs only for values above 0.
    /// </summary>
    [SerializeField]
    int _lifetimeWins = -1;

    /// <summary>
    /// The default 0 makes the tweet require no recent incidents; -1 disables the check.
    /// </summary>
    [SerializeField]
    int _incidentCount;

    [SerializeField]
    bool _incidentWithCheck;

    /// <summary>
    /// The rival check runs only when both rival fields are above -1, so their default 0 enables it
    /// with level 0 and a count of 0.
    /// </summary>
    [SerializeField]
    int _rivalLevel;

    [SerializeField]
    int _rivalCount;

    /// <summary>
    /// -1 disables the slump and streak checks; other values are margins in finish positions
    /// against the player's average.
    /// </summary>
    [SerializeField]
    int _slumpFactor = -1;

    [SerializeField]
    int _streakFactor = -1;

    /// <summary>
    /// Limits on race time delta for close finishes; -1 disables them, because the guard needs a
    /// value above -1.0.
    /// </summary>
    [SerializeField]
    float _closeWinFactor = -1.0f;

    [SerializeField]
    float _closeLossFactor = -1.0f;

    [SerializeField]
    bool _gainedMomentum;

    [SerializeField]
    bool _isInChase;

    [SerializeField]
    bool _joinedNewTeam;

    /// <summary>
    /// Used by the incident check, which may replace it at runtime with a random recent incident
    /// persona.
    /// </summary>
    [SerializeField]
    PersonaId _personaId;

    [SerializeField]
    TeamId _teamId;

    /// <summary>
    /// Checked only when above 0, so both -1 and 0 disable it.
    /// </summary>
    [SerializeField]
    int _teamRanking = -1;

    [SerializeField]
    string _message;

    [SerializeField]
    string _videoName;

    public bool ImportFromCSVData(TweetInfoCSVImportData csv)
    {
        return true;
    }

    public int id { get { return _id; } }

    public int priority { get { return _priority; } }

    public int prerequisite { get { return _prerequisite; } }

    public bool isRepeatable { get { return _repeatable; } }

    public bool isTweet { get { return _isTweet; } }

    public LeagueType league { get { return _league; } }

    public bool isHotSeat { get { return _isHotSeat; } }

    public int seasonCount { get { return _seasonCount; } }

    public bool isSeasonFinished { get { return _isSeasonFinished; } }

    public bool isPostSeason { get { return _isPostSeason; } }

    public int seasonStanding { get { return _seasonStandings; } }

    public int maxSeasonStanding { get { return _maxSeasonStanding; } }

    public int fansRequired { get { return _fansRequired; } }

    public int careerEarnings { get { return _careerEarnings; } }

    public int didWin { get { return _didWin; } }

    public bool gotTop5 { get { return _gotTop5; } }

    public bool gotTop10 { get { return _gotTop10; } }

    public bool gotTop20 { get { return _gotTop20; } }

    public int numberOfWins { get { return _numberOfWins; } }

    public int numberOfRaces { get { return _numberOfRaces; } }

    public int winsInARow { get { return _winsInARow; } }

    public int lifetimeWins { get { return _lifetimeWins; } }

    public int incidentCount { get { return _incidentCount; } }

    public bool incidentWithCheck { get { return _incidentWithCheck; } }

    public int rivalLevel { get { return _rivalLevel; } }

    public int rivalCount { get { return _rivalCount; } }

    public int slumpFactor { get { return _slumpFactor; } }

    public int streakFactor { get { return _streakFactor; } }

    public float closeWinFactor { get { return _closeWinFactor; } }

    public float closeLossFactor { get { return _closeLossFactor; } }

    public bool gainedMomentum { get { return _gainedMomentum; } }

    public bool isInChase { get { return _isInChase; } }

    public bool joinedNewTeam { get { return _joinedNewTeam; } }

    public TeamId teamId { get { return _teamId; } }

    public int teamRanking { get { return _teamRanking; } }

    public PersonaId personaId
    {
        get { return _personaId; }
    }

    public string message { get { return _message; } }

    public string videoName { get { return _videoName; } }

    /// <summary>
    /// This is the only mutator, and the change lands on the shared asset object, so later reads of
    /// the same tweet see it.
    /// </summary>
    public void SetPersonaId(PersonaId value)
    {
        _personaId = value;
    }
}
