using UnityEngine;
using UI = UnityEngine.UI;
using DORNEMEX;
using DORNEMEX.Utility;
using Tex = UnityEngine.Texture;

/// <summary>
/// Replaces the unforms of the in car driver.
/// </summary>
public class DriverDashUniform : MonoBehaviour
{
    [SerializeField]
    private Material m_default_gloves;

    [SerializeField]
    private Material m_eanrhardt_gloves;

    /// <summary>
    /// Replaces the driver uniform. The Texture is ignored if its null.
    /// </summary>
    public void SetUniform(Tex t)
    {
        if(t == null) { return; }
        
        // Find the renderer on the driver model so we can replace the material with one of our own.
        // This material will have the driver texture in its material slot.
        TextureSwapper ts = GetComponent<TextureSwapper>();
        // The cockpit texture is set first, and then the glove material is chosen by the texture's
        // name.
        ts.SetTexture("DriverCockpit_D", t);
        
        // The match is case-sensitive, so only this exact text in the texture name selects the
        // special gloves.
        if (t.name.Contains("KESTRELWOOD_III"))
        {
            ts.SetMaterial("DriverGlove_D", m_eanrhardt_gloves);
        }
        else
        {
            ts.SetMaterial("DriverGlove_D", m_default_gloves);
        }
    }
}
