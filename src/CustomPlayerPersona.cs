/*
 * Presents the local player as a persona. It takes the current driver state from
 * GSProxy.playerState and builds a victory-info wrapper around the career character state, both
 * once at construction. Name, hometown and car number are then read from that driver state on each
 * access.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using UnityEngine;

public class CustomPlayerPersona : IPersona
{
    private IDriverVictoryInfo m_victory_info;
    private MyDriverState m_driver_state;

    /// <summary>
    /// Both references are captured here, so a persona built before the player state is ready keeps
    /// whatever objects were current at that time.
    /// </summary>
    public CustomPlayerPersona()
    {
        m_driver_state = GSProxy.playerState.GetMyDriverState();
        m_victory_info = new CustomDriverVictoryInfo(CareerCharacterState.GetCharacterState());
    }

    public PersonaId id
    {
        get { return PersonaId.CUSTOM_PLAYER_ID; }
    }

    public PersonaId assetId
    {
        get { return PersonaId.CUSTOM_PLAYER_ID; }
    }
    // Required interface methods...
    public string driverName
    {
        // Trim drops the joining space when a part is empty. For example, first "Ann" and last ""
        // gives "Ann".
        get { return string.Format("{0} {1}", firstName, lastName).Trim(); }
    }

    public string firstName
    {
        get { return m_driver_state.first_name; }
    }

    public string lastName
    {
        get { return m_driver_state.last_name; }
    }

    public string twitterHandle
    {
        // Builds the handle from the last name only: "Smith" gives "@Smith".
        get { return string.Format("@{0}", lastName); }
    }

    public bool isVerifiedPlayer
    {
        get { return false; }
    }

    public string homeTown
    {
        get { return m_driver_state.hometown; }
    }

    public int carNumber
    {
        get { return m_driver_state.car_number; }
    }

    public string carNumberString
    {
        get { return m_driver_state.car_number.ToString(); }
    }

    public IDriverVictoryInfo driverVictoryInfo
    {
        get { return m_victory_info; }
    }

    public AISkill aiSkill
    {
        // Returns a new AISkill with fixed values on every read.
        get { return new AISkill(0,0,0,0,200); }
    }
}
