/*
 * Drives a car model shown in UI screens. It shows, hides or destroys its own object and spins
 * each tire to a random roll. It swaps body textures and rim materials through a MaterialManager
 * that is created on first use and whose materials are destroyed along with the object.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.CarManager;
using DORNEMEX.Utility;

public class CarInstanceUI : MonoBehaviour {
	private MaterialManager<MeshRenderer> m_mat_manager;

	// Has to be public because the glass cockpit ui has a custom script for car positioning
	public GameObject[] m_tires = new GameObject[4];

	public void SetVisibility(bool vis) {
		gameObject.SetActive(vis);
	}

	public void DestroyMe() {
		Destroy(gameObject);
	}

	public void RotateTiresRandomly() {
		for (int i = 0; i < m_tires.Length; ++i) {
			// Every slot must hold a tire, because a null entry throws here. Random.value lies in
			// [0,1], so each tire turns 0 to 360 degrees about its local x axis.
			m_tires[i].transform.Rotate(new Vector3(Random.value * 360f, 0f, 0f));
		}
	}

	public void SetPaintjob(ICarAppearance appearance) {
		SetPaintjob(appearance.paintjob, appearance.matmap, CarManager.GetRimPaintjob(appearance));
	}

	/// <summary>
	/// The paint goes into the Body material's main texture and the matte map into its _MatMap
	/// slot; rim materials change only when a rim is passed.
	/// </summary>
	public void SetPaintjob(Texture body, Texture matte, Material rim = null) {
		if (m_mat_manager == null) {
			m_mat_manager = new MaterialManager<MeshRenderer>(gameObject);
		}

		m_mat_manager.SwapTexture("Body", body);
		m_mat_manager.SwapTexture("Body", matte, "_MatMap");
		if (rim != null) {
			m_mat_manager.SwapMaterial("Rim_", rim);
		}
	}

	private void OnDestroy() {
		// The manager exists only after a SetPaintjob call, so an object that was never painted
		// has no materials to destroy.
		if (m_mat_manager != null) {
			m_mat_manager.DestroyMaterials();
		}
	}
}
