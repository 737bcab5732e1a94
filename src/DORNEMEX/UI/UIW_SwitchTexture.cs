using UnityEngine;
using System.Diagnostics;  // for conditional calls

using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.UI.Screens;

namespace DORNEMEX.UI {
/// <summary>
/// Singleton that marks when the stadium screen data has loaded. isReady becomes true only on the
/// load listener's completion event.
/// </summary>
public class UIW_SwitchTexture : MonoSingleton<UIW_SwitchTexture> {
	
	public bool isReady {get; private set;}
	
	public LoadingListener loadListener;
	
	private Material jumboTronR;
	public Texture newJumboTronImageR;
	private Material jumboTronL;
	public Texture newJumboTronImageL;
	
	/// <summary>
	/// Unsubscribing here pairs with OnEnable, so a disabled instance gets no completion callbacks
	/// and the handler is never subscribed twice.
	/// </summary>
	void OnDisable() 
	{ 
		if(loadListener != null)
		{
			loadListener.e_onLoadingComplete -= this.find_textures;
		}
	}
	
	void OnEnable()
	{
		// loadListener must be assigned before enabling, because this line has no null check.
		loadListener.e_onLoadingComplete += this.find_textures;
	}
	
	void Start () {
		// On the bootup load, the textures should quickly all come available. But when
		// this script is put back into activity the textures won't be loaded until quite
		// a bit later. Find the textures exactly when the loadListener says to.
	}
	
	void Update () {
	}

	// Goes out and finds the material for the selected object name and material.
	private Material get_material_from_game_object(string object_name, string material_name )
	{
		GameObject target_obj = GameObject.Find( object_name );
		
		if( !target_obj )
		{
			return null;
		}
		
		MeshRenderer meshRenderer = target_obj.GetComponent<MeshRenderer>();
		if (meshRenderer)
		{
			for( int i = 0 ; i < meshRenderer.materials.Length ; i++)
			{
				if( material_name == meshRenderer.materials[i].name )
				{
					return meshRenderer.materials[i];
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Both materials are cleared here, so the setters below skip switching until they are set
	/// again.
	/// </summary>
	private void find_textures( )
	{
		// lets prevent anything weird from happening
		jumboTronR = null;
		jumboTronL = null;
		
		// Data has loaded
		isReady = true;
	}
	
	private void SwitchTexture(Material material, Texture newTexture)
	{
	}
	
	///////////////////////////////////////////////////
	// TRACK JUMBOTRON
	///////////////////////////////////////////////////
	public static Texture GetTrackJumbotronTexture()
	{
		return UIW_SwitchTexture.Instance.newJumboTronImageR;
	}
	
	/// <summary>
	/// Because of Conditional, calls to this method are compiled out unless ENABLE_JUMBOTRONS is
	/// defined.
	/// </summary>
	[Conditional("ENABLE_JUMBOTRONS")]
	public static void SetTrackJumbotronTexture( Texture new_tex )
	{
		if( UIW_SwitchTexture.Instance.jumboTronR != null ) // has to be loaded and on screen
		{
			UIW_SwitchTexture.Instance.SwitchTexture( UIW_SwitchTexture.Instance.jumboTronR, new_tex );
		}
	}
	
	///////////////////////////////////////////////////
	// DRIVER JUMBOTRON
	///////////////////////////////////////////////////
	public static Texture GetDriverJumbotronTexture()
	{
		return UIW_SwitchTexture.Instance.newJumboTronImageL;
	}
	
	[Conditional("ENABLE_JUMBOTRONS")]
	public static void SetDriverJumbotronTexture( Texture new_tex )
	{
		if ( UIW_SwitchTexture.Instance.jumboTronL != null ) // has to be loaded and on screen
		{
			UIW_SwitchTexture.Instance.SwitchTexture( UIW_SwitchTexture.Instance.jumboTronL, new_tex );
		}
	}
}


}//namespace DORNEMEX.UI
