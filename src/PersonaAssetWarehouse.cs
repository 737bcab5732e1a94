/*
 * Serves persona headshot, team logo and car number sprites to the UI. In game-project run mode,
 * Setup reads a master map from an asset bundle and groups its per-persona entries by league.
 * LoadAssetsForLeague then loads each persona's bundle and caches its three sprites by id, and the
 * getters read that cache. Setup must finish before LoadAssetsForLeague, and a league must be
 * loaded before its personas are looked up; UnloadAssets empties the cache. In other run modes,
 * Setup instantiates a Resources prefab instead, and the persona getters ask
 * TrackPersonaAssetWarehouse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI;
using DORNEMEX.Utility.AssetBundles;

/// <summary>
/// One serialized record per persona, naming its league, the bundle it lives in and the names of
/// its three sprite assets inside that bundle.
/// </summary>
[Serializable]
public class PersonaAssetWarehouseInfo
{
    [SerializeField]
    private PersonaId m_id;
    public PersonaId id{ get{ return m_id; } }

    [SerializeField]
    private LeagueType m_league;
    public LeagueType league{ get{ return m_league; } }

    [SerializeField]
    private string m_bundle_name;
    public string bundleName{ get{ return m_bundle_name; } }

    [SerializeField]
    private string m_headshot_name;
    public string headshotName{ get{ return m_headshot_name; } }

    [SerializeField]
    private string m_team_logo_name;
    public string teamLogoName{ get{ return m_team_logo_name; } }

    [SerializeField]
    private string m_car_number_name;
    public string carNumberName { get { return m_car_number_name; } }
}

/// <summary>
/// All public entry points are static and work through the singleton Instance.
/// </summary>
public class PersonaAssetWarehouse : Singleton<PersonaAssetWarehouse>
{
    /// <summary>
    /// Holds the three sprites loaded for one persona; they are set only by the constructor.
    /// </summary>
    private class PersonaAssetContainer
    {
        Sprite m_headshot;
    	Sprite m_team_logo;
    	Sprite m_car_number;
    	
        public PersonaAssetContainer( Sprite _headshot, Sprite _team_logo, Sprite _car_number )
        {
            m_headshot = _headshot;
            m_team_logo = _team_logo;
            m_car_number = _car_number;
        }

        public Sprite headshot
        {
        	get{ return m_headshot; }
        }

        public Sprite team_logo
        {
        	get{ return m_team_logo; }
        }

        public Sprite car_number
        {
            get{ return m_car_number; }
        }
    }

    const string MASTER_MAP_ASSET = "MasterPersonaAssetMap.asset";
    const string PERSONA_BUNDLE_FOLDER = "PersonaAssets/";
    /// <summary>
    /// Bundle path already includes the persona folder; MASTER_MAP_ASSET is the asset name looked
    /// up inside it.
    /// </summary>
    const string MASTER_MAP_BUNDLE = "PersonaAssets/MasterPersonaAssetMap.rab";

    /// <summary>
    /// Sprite sets keyed by persona id, filled by LoadAssetsForLeague and emptied by UnloadAssets.
    /// Most getters index it directly, so an id that is not loaded throws KeyNotFoundException.
    /// </summary>
    Dictionary<PersonaId, PersonaAssetContainer> m_loaded_assets = new Dictionary<PersonaId, PersonaAssetContainer>();
    /// <summary>
    /// League to persona entries, built by Setup in the master map's order.
    /// </summary>
    Dictionary<LeagueType, List<PersonaAssetWarehouseInfo>> m_warehouse = new Dictionary<LeagueType, List<PersonaAssetWarehouseInfo>>();

    /// <summary>
    /// Yields null instead of throwing when the loaded asset is missing or is not of type T.
    /// </summary>
    private T get_abr_value<T>( AssetBundleRequest abr )
    where T : class
    {
        return abr.asset as T;
    }

    /// <summary>
    /// Loads the named prefab from Resources asynchronously and parents an instance under the app
    /// manager object. A missing prefab is logged and the coroutine ends without instantiating
    /// anything.
    /// </summary>
    System.Collections.IEnumerator instantiate_track_prefab()
    {
        string name = "TrackPersonaAssetWarehouse";
        ResourceRequest req = Resources.LoadAsync( name );

        yield return req;

        UnityEngine.Object prefab = req.asset;

        if( prefab == null )
        {
            DORNEMEX.Debug.Log.LogReportFormat( "AppManager: {0} is null", name );
            yield break;
        }

        GameObject inst = UnityEngine.GameObject.Instantiate( prefab ) as GameObject;
        inst.transform.SetParent( DORNEMEX.Globals.AppManager.GetAppManagerGameObject().transform );
    }

    public static System.Collections.IEnumerator Setup()
    {
        if( DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() == false )
        {
            // WHAT: if we are in a PC based application, instantiate the track prefab that holds all of the images
            yield return Instance.instantiate_track_prefab();
            yield break;
        }

        // The bundle has to finish loading before an asset request can be made from it.
        yield return AssetBundleManager.LoadBundleAsync( MASTER_MAP_BUNDLE );

        AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<MasterPersonaAssetMap>( MASTER_MAP_BUNDLE, MASTER_MAP_ASSET );
        yield return abr;

        var map = abr.asset as MasterPersonaAssetMap;

        // Groups entries by league, creating each league's list the first time that league
        // appears.
        for( int i = 0; i < map.map.Count; ++i )
        {
            if( Instance.m_warehouse.ContainsKey( map.map[i].league ) == false )
            {
                Instance.m_warehouse.Add( map.map[i].league, new List<PersonaAssetWarehouseInfo>() );
            }

            Instance.m_warehouse[map.map[i].league].Add( map.map[i] );
        }

        // The bundle is dropped once its entries are indexed, then unreferenced assets are
        // released.
        AssetBundleManager.UnloadBundle( MASTER_MAP_BUNDLE );
        yield return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// For each persona in the league, loads its bundle, requests the three sprites one after
    /// another, caches them under the persona id and unloads the bundle before moving on. A league
    /// missing from m_warehouse throws KeyNotFoundException. An id already cached makes
    /// Dictionary.Add throw, so UnloadAssets must run before the same league is loaded again.
    /// </summary>
    public static System.Collections.IEnumerator LoadAssetsForLeague( LeagueType league )
    {
        // Outside game-project mode the images come from the track prefab, so nothing is loaded
        // here.
        if( DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() == false )
        {
            yield break;
        }

        for( int i = 0; i < Instance.m_warehouse[league].Count; ++i )
        {

            string bundle_name = PERSONA_BUNDLE_FOLDER + Instance.m_warehouse[league][i].bundleName;

            yield return AssetBundleManager.LoadBundleAsync( bundle_name );
            
            AssetBundleRequest abr = AssetBundleManager.GetAssetFromBundleAsync<Sprite>( bundle_name, Instance.m_warehouse[league][i].headshotName );
            yield return abr;
            Sprite headshot = Instance.get_abr_value<Sprite>( abr );
            
            abr = AssetBundleManager.GetAssetFromBundleAsync<Sprite>( bundle_name, Instance.m_warehouse[league][i].teamLogoName );
            yield return abr;
            Sprite team_logo = Instance.get_abr_value<Sprite>( abr );

            abr = AssetBundleManager.GetAssetFromBundleAsync<Sprite>( bundle_name, Instance.m_warehouse[league][i].carNumberName );
            yield return abr;
            Sprite car_number = Instance.get_abr_value<Sprite>( abr );

            Instance.m_loaded_assets.Add( Instance.m_warehouse[league][i].id, new PersonaAssetContainer( headshot, team_logo, car_number ) );
            AssetBundleManager.UnloadBundle( bundle_name );
        }
        yield return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Dropping every cached reference lets UnloadUnusedAssets free the sprites. Getters for
    /// ordinary ids throw until a league is loaded again.
    /// </summary>
    public static System.Collections.IEnumerator UnloadAssets()
    {
        Instance.m_loaded_assets.Clear();
        yield return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Looks the persona up by assetId, not id; for a PlayerPersona that is the base persona's id.
    /// Custom and career player ids use the career character snapshot, or the gender-based default
    /// custom headshot when there is no snapshot.
    /// </summary>
    public static Sprite GetHeadshot( IPersona persona )
    {
        PersonaId id = persona.assetId;

        if( DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() == false )
        {
            return TrackPersonaAssetWarehouse.GetPersonaHeadshot();
        }

        if( id == PersonaId.CUSTOM_PLAYER_ID || id == PersonaId.CAREER_PERSONA_ID )
        {
            var snapshot = CareerCharacterState.GetCharacterSnapshot();
            if( snapshot == null)
            {
                snapshot = CareerCharacterState.GetCharacterState().IsFemale() ? UIAssetWarehouse.GetFemaleCustomHeadshot() : UIAssetWarehouse.GetMaleCustomHeadshot();
            }
            return snapshot;
        }

        return Instance.m_loaded_assets[id].headshot;
    }

    /// <summary>
    /// The career persona has no team logo and gets null, the custom player gets the UI custom
    /// logo, and every other id must be cached.
    /// </summary>
    public static Sprite GetTeamLogo( IPersona persona )
    {
        PersonaId id = persona.assetId;

        if( DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() == false )
        {
            return TrackPersonaAssetWarehouse.GetPersonaTeamLogo();
        }

        if( id == PersonaId.CAREER_PERSONA_ID )
        {
            return null;
        }
        else if( id == PersonaId.CUSTOM_PLAYER_ID )
        {
            return UIAssetWarehouse.GetCustomTeamLogo();
        }

        return Instance.m_loaded_assets[id].team_logo;
    }

    /// <summary>
    /// Finds the player's paint kit for the current league and returns the small texture of the
    /// career car number that kit selects.
    /// </summary>
    private static Sprite get_custom_car_number_image()
    {
        LeagueType league_type = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
        DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder.PaintKitDefinition kit = GSProxy.playerState.GetPaintKitDefinition( league_type );
        return GSProxy.gameState.GetGameDataProvider().careerCarNumberList.GetById( kit.car_number ).numSmallTexture;
    }

    /// <summary>
    /// Career and custom player ids both use the player's paint kit number; all other ids go
    /// through GetCarNumberImageByPersonaId.
    /// </summary>
    public static Sprite GetCarNumberImage( IPersona persona )
    {
        PersonaId id = persona.assetId;
        
        if( DORNEMEX.Globals.AppManager.AppRunModeIsGameProject() == false )
        {
            return TrackPersonaAssetWarehouse.GetPersonaCarNumber();
        }

        if( id == PersonaId.CAREER_PERSONA_ID || id == PersonaId.CUSTOM_PLAYER_ID )
        {
            return get_custom_car_number_image();
        }

        return GetCarNumberImageByPersonaId( id );
    }

    /// <summary>
    /// Takes a raw id. The custom player uses the paint kit, the multiplayer custom player gets a
    /// generic icon, and any other id, CAREER_PERSONA_ID included, must be in the cache.
    /// </summary>
    public static Sprite GetCarNumberImageByPersonaId( PersonaId id )
    {
        if( id == PersonaId.CUSTOM_PLAYER_ID )
        {
            return get_custom_car_number_image();
        }

        if( id == PersonaId.MULTIPLAYER_CUSTOM_PLAYER_ID )
        {
            return UIAssetWarehouse.GetGenericCarNumberIcon();
        }

        return Instance.m_loaded_assets[id].car_number;
    }

    /// <summary>
    /// Has no special ids and no run-mode check, so the id must already be cached by
    /// LoadAssetsForLeague.
    /// </summary>
    public static Sprite GetHeadshotImageByPersonaId( PersonaId id )
    {
        return Instance.m_loaded_assets[id].headshot;
    }

    /// <summary>
    /// Unlike the other getters, returns null rather than throwing when there is no favorite or its
    /// sprites are not loaded.
    /// </summary>
    public static Sprite GetFavoritePersonaCarNumberImage()
    {
        PersonaId favorite_id = GSProxy.playerState.GetFavoritePersonaId();

        if( favorite_id == null )
        {
            return null;
        }

        if( Instance.m_loaded_assets.ContainsKey( favorite_id ) == false )
        {
            return null;
        }

        return Instance.m_loaded_assets[favorite_id].car_number;
    }
}
