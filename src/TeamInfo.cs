using System;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.TeamData;
using UnityEngine;

/// <summary>
/// Flat row shape for CSV import. League and logo are plain strings here rather than the enum and
/// Sprite used by TeamInfo.
/// </summary>
public class TeamInfoCSVImportData
{
    public string id;
    public string teamName;
    public string description;
    public string league;
    public int    ranking;
    public int    incentiveRating;
    public int    unlockFinishPos;
    public int    salarayPerRace;
    public string logo;
}

/// <summary>
/// Team data asset. Its own fields hold the name, description, league, ranking, incentive rating,
/// unlock finishing position, per-race salary and logo. The upgrade id, personas and hot-seat flag
/// are read through an optional TeamRefs asset. Getters that go through the refs check for null, so
/// a team without refs reports null upgrade id, null members and no hot-seat use. ImportFromCSVData
/// returns true without reading its argument, so every value comes from the serialized fields.
/// </summary>
[Serializable]
public class TeamInfo : ScriptableObject, ITeamInfo, ICSVImporter<TeamInfoCSVImportData>
{
    //Variables
    //---------
    [SerializeField] TeamIdAsset          _id_asset;

    //Team Data
    [SerializeField] string               _teamName;
    [SerializeField] string               _description;

    [SerializeField] LeagueType           _league;
    [SerializeField] int                  _ranking;
    [SerializeField] int                  _incentiveRating;

    [SerializeField] int                  _unlockFinishPos;
    [SerializeField] int                  _salaryPerRace;

    [SerializeField] Sprite               _logo;
    /// <summary>
    /// Optional; the upgradeId, members and useForHotSeat getters below each handle it being
    /// unassigned.
    /// </summary>
    [SerializeField] TeamRefs             _refs;

    //Methods
    //Lifetime
    public TeamInfo() { }

    public bool ImportFromCSVData(TeamInfoCSVImportData csv)
    {
        return true;
    }

    //Getters
    public string     teamName        { get { return _teamName;       } }
    public string     description     { get { return _description;    } }

    public LeagueType league          { get { return _league;         } }
    public int        ranking         { get { return _ranking;        } }
    public int        incentiveRating { get { return _incentiveRating;} }

    public int        unlockFinishPos { get { return _unlockFinishPos;} }
    public int        salaryPerRace   { get { return _salaryPerRace;  } }

    public Sprite     logo            { get { return _logo;           } }

    /// <summary>
    /// Yields null when either the refs asset or its upgrade id asset is unassigned.
    /// </summary>
    public UpgradeId  upgradeId       { get { return _refs != null && _refs.upgradeId != null    ? _refs.upgradeId.id    : null; } }

    public List<Persona> members      { get { return _refs != null                                ? _refs.members         : null; } }

    /// <summary>
    /// Without refs this reports false, so such a team is excluded from hot seat.
    /// </summary>
    public bool useForHotSeat         { get { return _refs != null                                ? !_refs.dontUseForHotSeat : false; } }

    /// <summary>
    /// Unlike the refs getters, this has no null check, so _id_asset must be assigned.
    /// </summary>
    public TeamId      id             { get { return _id_asset.id; } }
}
