using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Points this object's camera at a render texture on Awake and releases that texture when the
/// object is destroyed.
/// </summary>
public class AzureTargetRender : MonoBehaviour {

	public RenderTexture targetRender;

	// Use this for initialization
	void Awake () {
		SetTargetTexture();	

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetTargetTexture(){

		this.GetComponent<Camera> ().targetTexture = targetRender;;
	}

	void OnDestroy()

	{
		// The texture may be unassigned, so release only when one is set.
		if (targetRender != null) {
			targetRender.Release ();
		}
	}
}
