/*
 * Holds fonts and text colors assigned in the inspector on a persistent singleton and hands them
 * out through read-only properties, so every caller shares the same loaded assets without loading
 * them again.
 */
using UnityEngine;

/// <summary>
/// Stores a font so that we don't reload the resource.
/// </summary>
public class DORNEMEXFontProvider : DORNEMEX.Types.MonoPersistentSingleton<DORNEMEXFontProvider>
{
	/// <summary>
	/// Each font field is set in the inspector and has one matching getter below, and an unassigned
	/// field makes its getter return null.
	/// </summary>
	[SerializeField]
	private Font m_light;
	[SerializeField]
	private Font m_light_small;
	[SerializeField]
	private Font m_mononumber;
	[SerializeField]
	private Font m_mononumber_large;
	[SerializeField]
	private Font m_mononumber_small;
	[SerializeField]
	private Font m_mononumber_light;
	[SerializeField]
	private Font m_mononumber_light_small;
	[SerializeField]
	private Font m_regular;
	[SerializeField]
	private Font m_regular_large;
	[SerializeField]
	private Font m_regular_small;
	
	/// <summary>
	/// Colors are structs, so each color getter hands back a copy, and changing that copy leaves
	/// the stored color unchanged.
	/// </summary>
	[SerializeField]
	private Color regular_white;
	[SerializeField]
	private Color light_grey;
	[SerializeField]
	private Color regular_black;
	
	
	public Font lightFont
	{
		get
		{
			return m_light;
		}
	}
	public Font lightSmallFont
	{
		get
		{
			return m_light_small;
		}
	}
	public Font mononumberFont
	{
		get
		{
			return m_mononumber;
		}
	}
	public Font mononumberLargeFont
	{
		get
		{
			return m_mononumber_large;
		}
	}
	public Font mononumberSmallFont
	{
		get
		{
			return m_mononumber_small;
		}
	}
	public Font mononumberLightFont
	{
		get
		{
			return m_mononumber_light;
		}
	}
	public Font mononumberLightSmallFont
	{
		get
		{
			return m_mononumber_light_small;
		}
	}
	public Font regularFont
	{
		get
		{
			return m_regular;
		}
	}
	public Font regularLargeFont
	{
		get
		{
			return m_regular_large;
		}
	}
	public Font regularSmallFont
	{
		get
		{
			return m_regular_small;
		}
	}
	public Color regularWhiteColor
	{
		get
		{
			return regular_white;
		}
	}
	public Color lightGreyColor
	{
		get
		{
			return light_grey;
		}
	}
	public Color regularBlackColor
	{
		get
		{
			return regular_black;
		}
	}
}
