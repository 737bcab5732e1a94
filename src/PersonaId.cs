/*
 * String-backed persona identifier with fixed ids for player slots, an invalid marker and a static
 * table of numbered custom ids. The static helpers classify an id against these values.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PersonaId : BaseIdType<string, PersonaId>    
{
	public static readonly PersonaId CUSTOM_PLAYER_ID         = new PersonaId("CUSTOM_PLAYER_PERSONA");
    public static readonly PersonaId MULTIPLAYER_CUSTOM_PLAYER_ID = new PersonaId("MULTIPLAYER_CUSTOM_PLAYER_PERSONA");
    public static readonly PersonaId CAREER_PERSONA_ID        = new PersonaId("CAREER_PERSONA");
    public static readonly PersonaId INVALID_PERSONA_ID       = new PersonaId("INVALID");
    
    static public readonly List<PersonaId> CustomPersonaIds = new List<PersonaId>( MAX_NUMBER_OF_CUSTOM_PERSONAS);

    const int MAX_NUMBER_OF_CUSTOM_PERSONAS = 40;

    static PersonaId()
    {
        // Fills the list up to its capacity of 40, giving ids "PERSONA_ID_000" through
        // "PERSONA_ID_039"; for example, i = 7 gives "PERSONA_ID_007".
        for( int i = 0; i < CustomPersonaIds.Capacity; ++i )
        {
            CustomPersonaIds.Add( new PersonaId( string.Format( "PERSONA_ID_{0:000}", i ) ) );
        }
    }

    private PersonaId( string val ) : base( val )
    {}

    public PersonaId()
    {}

    /// <summary>
    /// Null and the INVALID id are both treated as invalid.
    /// </summary>
    public static bool IsValid( PersonaId p )
    {
        return( ( p != null ) && ( p != INVALID_PERSONA_ID ) );
    }

    /// <summary>
    /// Both custom player ids and the 40 numbered ids count as custom. CAREER_PERSONA_ID does not;
    /// IsPlayerPersonaId adds it on top of this check.
    /// </summary>
    public static bool IsCustomPersonaId( PersonaId p )
    {
        if( p == MULTIPLAYER_CUSTOM_PLAYER_ID )
        {
            return true;
        }
        else if( p == CUSTOM_PLAYER_ID )
        {
            return true;
        }
        else
        {
            for( int i = 0; i < CustomPersonaIds.Count; ++i )
            {
                if( CustomPersonaIds[i] == p )
                {
                    return true;
                }
            }
        }

        return false;
    }

    public static bool IsPlayerPersonaId( PersonaId p )
    {
        if( p == CAREER_PERSONA_ID )
        {
            return true;
        }

        return IsCustomPersonaId( p );
    }
}

public class PersonaIdAsset : BaseIdAsset<string, PersonaId>
{
}
