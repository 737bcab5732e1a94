/*
 * Adapts a CharacterState into the driver victory info shape used for the player's custom driver.
 * Appearance indices and gender are read from the stored state on every access, so later edits to
 * that state show through. The skin, eyebrow and hair flags are fixed on, and facial hair depends
 * on gender. The star-driver fields are fixed off or zero, the id is null and scale is
 * Vector3.one.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.CharacterManager;

public class CustomDriverVictoryInfo : IDriverVictoryInfo
{
    private CharacterState m_character_state;

    public CustomDriverVictoryInfo(CharacterState s)
    {
        m_character_state = s;
    }

    /// <summary>
    /// Returns null because this info is built from live character state rather than from an
    /// authored asset with an id.
    /// </summary>
    public DriverVictoryId id
    {
        get { return null; }
    }

    public Gender gender
    {
        // Casts the state's raw gender value straight to the Gender enum, so the two numberings
        // must match.
        get { return (Gender)m_character_state.Gender; }
    }

    public bool useSkin
    {
        get { return true; }
    }

    public int skinMatIdx
    {
        get { return m_character_state.SkinMatIdx; }
    }

    public int eyeMatIdx
    {
        get { return m_character_state.EyeMatIdx; }
    }

    public bool useEyebrow
    {
        get { return true; }
    }

    public int eyebrowStyleIdx
    {
        get { return m_character_state.EyebrowStyleIdx; }
    }

    public int eyebrowColorIdx
    {
        get { return m_character_state.EyebrowColorIdx; }
    }

    public bool useFacialHair
    {
        // Facial hair is shown only when the stored gender value is 0. Any other value hides it
        // whatever FacialHairStyleIdx holds.
        get { return m_character_state.Gender == 0; }
    }

    public int facialHairStyleIdx
    {
        get { return m_character_state.FacialHairStyleIdx; }
    }

    public int facialHairColorIdx
    {
        get { return m_character_state.FacialHairColorIdx; }
    }

    public bool useHair
    {
        get { return true; }
    }

    public int hairStyleIdx
    {
        get { return m_character_state.HairStyleIdx; }
    }

    public int hairColorIdx
    {
        get { return m_character_state.HairColorIdx; }
    }

    public bool useDriver
    {
        // With useDriver false, starDriverAssetName stays null and the driver skin, head and
        // blendshape values stay zero.
        get { return false; }
    }

    public string starDriverAssetName
    {
        get { return null; }
    }

    public int driverSkinIdx
    {
        get { return 0; }
    }

    public int driverHeadIdx
    {
        get { return 0; }
    }

    public int blendshapeBodyIdx
    {
        get { return 0; }
    }

    public float blendshapeBodyVal
    {
        get { return 0; }
    }
    
    public Vector3 scale
    {
        get { return Vector3.one; }
    }

    public CharacterState characterState
    {
        get { return m_character_state; }
    }
}
