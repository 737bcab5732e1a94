/*
 * Each frame shows the place of the car focused in its viewport and the racing car count as "/ N".
 * The viewport index comes through IVisualRequiringViewport and stays 0 until set.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;

public class VSInGamePosition : MonoBehaviour, IVisualRequiringViewport
{

	private Text m_pos;
	private Text m_total;

	private Animator m_animator;

	private DORNEMEX.RaceUI.DORNEMEXLetterbox m_letterbox;

	private int m_viewport_idx;

	void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
	{
		m_viewport_idx = viewport_idx;
	}

	private void notify_letterbox_active(bool is_active)
	{
		if (m_animator == null)
		{
			return;
		}

		if (m_viewport_idx != 0)
		{
			return;
		}
	}

	private void Awake()
	{
		m_pos = VSUtil.FindChildComponent<Text>(gameObject, "Position");
		m_total = VSUtil.FindChildComponent<Text>(gameObject, "PositionTotal");
		m_animator = GetComponent<Animator>();
		// Looks up the yellow flag overlay by its library key and subscribes to its letterbox's
		// ActiveEvent.
		Overlay.IOverlay lb_ol = Overlay.Framework.Global().GetOverlayLibrary()["YellowFlag_Main"];
		m_letterbox = Overlay.OverlayHelper.GetComponentFromOverlay<DORNEMEX.RaceUI.DORNEMEXLetterbox>(lb_ol);
		m_letterbox.ActiveEvent += notify_letterbox_active;
	}

	private void Update()
	{
		DORNEMEXGameMaster gm = DORNEMEXGameMaster.GetGlobal();

		PhysType.LCarStats pcs = gm.GetFocusCarStats(m_viewport_idx);
		m_pos.text = pcs.place.ToString();
		m_total.text = string.Format("/ {0}", CarList.GetGlobal().GetRacingCarCount());
	}

}
