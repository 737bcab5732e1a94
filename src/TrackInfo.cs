using System;
using UnityEngine;

using DORNEMEX;
using DORNEMEX.TrackData;

/// <summary>
/// Flat row shape for CSV import. It carries texture names as strings and the day and night bundle
/// and scene names as four separate fields, which TrackInfo groups into two TrackAssetInfo objects.
/// </summary>
public class TrackInfoCSVImportData
{
    public string    id;
    public string    trackName;
    public string    fullName;
    public float     trackLength;
    public float     freepassLapTime;
    public string    location;
    public string    trackType;

    public string    logoTexture;
    public string    mapTexture;
    public string    pictureTexture;
    public string    USMap;
    public int       requiredLicense;
    public bool      mirrorPitBoxes;

    public string[]  carSetup;

    public string    dayAssetBundle;
    public string    daySceneName;
    public string    nightAssetBundle;
    public string    nightSceneName;
}

/// <summary>
/// Track data asset. It holds day and night scene locations, descriptive fields, sprites, a car
/// setup and a speed rating table. Almost every member is an explicit ITrackInfo implementation, so
/// a TrackInfo reference must be cast to the interface to reach them. The speed rating table
/// supplies both the per-league rating times and all the day and night fog settings.
/// ImportFromCSVData returns true without reading its argument. The static SortByName compares
/// tracks by name with '*' removed.
/// </summary>
[Serializable]
public class TrackInfo : ScriptableObject, ITrackInfo, ICSVImporter<TrackInfoCSVImportData>
{
    //Variables
    //---------

    //Tracks scenes
    [SerializeField] TrackAssetInfo     _dayAssets;
    [SerializeField] TrackAssetInfo     _nightAssets;

    /// <summary>
    /// Holds the TrackId returned by the interface id property, which reads it without a null
    /// check.
    /// </summary>
    [SerializeField] TrackIdAsset       _id_asset;
    //Track info
    [SerializeField] string             _trackName;
    [SerializeField] string             _fullName;
    [SerializeField] float              _trackLength;
    [SerializeField] float              _freepassLapTime;

    [SerializeField] string             _location;
    [SerializeField] TrackType          _trackType;
    [SerializeField] int                _requiredLicense;
    [SerializeField] bool               _mirrorPitBoxes;

    /// <summary>
    /// Exposed only through ITrackInfo.carSetup.
    /// </summary>
    [SerializeField] CarSetup           _carSetup;

    //Textures/Sprites
    [SerializeField] Sprite             _logoTextureSprite;
    [SerializeField] Sprite             _mapTextureSprite;
    [SerializeField] Sprite             _pictureTextureSprite;
    [SerializeField] Sprite             _USMapSprite;

    /// <summary>
    /// Must be assigned: GetSpeedRatingTimes and every fog getter dereference it directly.
    /// </summary>
    [SerializeField] SpeedRatingTable   _speedRatingTable;

    //Methods
    //Lifetime
    public TrackInfo() { }

    public bool ImportFromCSVData(TrackInfoCSVImportData csv)
    {
        return true;
    }

    //Getters
    TrackAssetInfo  ITrackInfo.dayAssets            { get { return _dayAssets;         } }
    TrackAssetInfo  ITrackInfo.nightAssets          { get { return _nightAssets;       } }
    TrackType       ITrackInfo.trackType            { get { return _trackType;         } }
    string          ITrackInfo.trackName            { get { return _trackName;         } }
    string          ITrackInfo.fullName             { get { return _fullName;          } }
    string          ITrackInfo.location             { get { return _location;          } }
    float           ITrackInfo.trackLength          { get { return _trackLength;       } }
    float           ITrackInfo.freepassLapTime      { get { return _freepassLapTime;   } }
    Sprite          ITrackInfo.logoTexture          { get { return _logoTextureSprite; } }
    Sprite          ITrackInfo.mapTexture           { get { return _mapTextureSprite;  } }
    Sprite          ITrackInfo.pictureTexture       { get { return _pictureTextureSprite; } }
    Sprite          ITrackInfo.USMap                { get { return _USMapSprite; } }
    int             ITrackInfo.requiredLicense      { get { return _requiredLicense; } }
    bool            ITrackInfo.mirrorPitBoxes       { get { return _mirrorPitBoxes; } }
    CarSetup        ITrackInfo.carSetup             { get { return _carSetup; } }

    /// <summary>
    /// A league value beyond the table falls back to entry 0. For example, with 2 entries and
    /// league value 2, 2 &lt;= 2 holds and entry 0 is returned. The table needs at least one entry.
    /// </summary>
    float[]         ITrackInfo.GetSpeedRatingTimes(LeagueType league)
    {
        if(_speedRatingTable.leagueSpeedRatings.Length <= (int)league)
        {
            return _speedRatingTable.leagueSpeedRatings[0].speedRatingTimes;
        }
        
        return _speedRatingTable.leagueSpeedRatings[(int)league].speedRatingTimes;
    }

    /// <summary>
    /// Fog amount, density, start distance and colour are all read from the speed rating table
    /// rather than from this asset's own fields.
    /// </summary>
    int             ITrackInfo.dayFogAmount         { get { return _speedRatingTable.m_day_fog_amt;   } }
    int             ITrackInfo.nightFogAmount       { get { return _speedRatingTable.m_night_fog_amt; } }

    float             ITrackInfo.dayFogDensity      { get { return _speedRatingTable.m_day_fog_density;       } }
    float           ITrackInfo.nightFogDensity      { get { return _speedRatingTable.m_night_fog_density;     } }

    float      ITrackInfo.dayFogStartDistance       { get { return _speedRatingTable.m_day_fog_start_distance;    } }
    float    ITrackInfo.nightFogStartDistance       { get { return _speedRatingTable.m_night_fog_start_distance;  } }

    Color           ITrackInfo.dayFogColor          { get { return _speedRatingTable.m_day_fog_color;         } }
    Color         ITrackInfo.nightFogColor          { get { return _speedRatingTable.m_night_fog_color;       } }

    /// <summary>
    /// Implemented explicitly for IIdResourceType, so the id is reached through that interface or
    /// ITrackInfo, not through TrackInfo itself.
    /// </summary>
    TrackId         IIdResourceType<TrackId>.id     { get { return _id_asset.id; } }

    //Methods
    //Statics
    public static int SortByName(ITrackInfo a, ITrackInfo b)
    {
        //HACK:  Problem is that DB uses '*' for real tracks, and there is a track named LVMS*#1

        string a_fn = a.trackName.Replace("*", string.Empty);
        string b_fn = b.trackName.Replace("*", string.Empty);

        // Culture-sensitive compare after removing every '*'. For example, "Dover*" and "Dover"
        // compare equal and return 0. A null trackName would throw at Replace.
        return string.Compare(a_fn, b_fn);
    }
}
