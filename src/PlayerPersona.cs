/*
 * Persona for a human player that wraps another persona. Its own id and its name come from here,
 * while hometown, social handle, car number, victory info, AI skill and asset id are forwarded to
 * the base persona. The name is the configured handle, or the player name looked up by the stored
 * player index when no handle is set.
 */
using DORNEMEX;

public class PlayerPersona : IPersona
{
    public struct PlayerPersonaConfig
    {
        public IPersona base_persona;
        public string handle;       
        public bool is_verified_player;
        public int player_idx;
    }
	
    private PersonaId m_id;
    private PlayerPersonaConfig m_cfg;
	
	public PersonaId id
	{
		get{ return m_id;}
	}
	
	/// <summary>
	/// driverName and lastName both return the resolved handle, and firstName is always empty.
	/// </summary>
	public string driverName	
	{
		get{ return safe_get_handle(); }
	}
	
	
	public string firstName
	{
		get{ return string.Empty; }
	}
	public string lastName
	{
		get{ return safe_get_handle(); }
	}
	public string homeTown
	{
		get{ return m_cfg.base_persona.homeTown; }
	}
	
	public string twitterHandle
	{
		get{  return m_cfg.base_persona.twitterHandle; }
	}
	
	public int carNumber
	{
		get{ return m_cfg.base_persona.carNumber; }
	}
	
	public string carNumberString
	{
		get{ return m_cfg.base_persona.carNumberString; }
	}

    public IDriverVictoryInfo driverVictoryInfo
    {
        get { return m_cfg.base_persona.driverVictoryInfo; }
    }
	
    public AISkill aiSkill
    {
        get { return m_cfg.base_persona.aiSkill; }
    }
	/// <summary>
	/// Returns the base persona's id, so asset lookups such as headshots use the wrapped persona's
	/// assets rather than this persona's id.
	/// </summary>
	public PersonaId assetId
	{
		get{ return m_cfg.base_persona.id; }
	}
    
    public bool isVerifiedPlayer
    {
        get{ return m_cfg.is_verified_player; }
    }
	public PlayerPersona( PersonaId id, int player_idx, IPersona base_persona )
	{
        init( id, make_player_config( player_idx, base_persona ) );
	}

    public PlayerPersona( PersonaId id, PlayerPersonaConfig config )
    {
        init( id, config );
    }

    /// <summary>
    /// Builds a config with no handle and an unverified flag, so the name always resolves through
    /// the player index.
    /// </summary>
    private static PlayerPersonaConfig make_player_config( int player_idx, IPersona base_persona )
    {
        PlayerPersonaConfig ret = new PlayerPersonaConfig();
        ret.base_persona = base_persona;
        ret.handle = null;
        ret.player_idx = player_idx;
        ret.is_verified_player = false;
        return ret;
    } 

    /// <summary>
    /// A null handle falls back to a player-name lookup by index on every call; an empty-string
    /// handle is returned as is.
    /// </summary>
    private string safe_get_handle()
    {
        if( m_cfg.handle != null )
        {
            return m_cfg.handle; 
        }

        return DORNEMEX.GameState.GSProxy.GetPlayerName( m_cfg.player_idx );
    }
   
    private void init( PersonaId id, PlayerPersonaConfig cfg )
    {
        m_id = id;
        m_cfg = cfg;
    }
}
