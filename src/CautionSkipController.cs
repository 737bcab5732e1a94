using UnityEngine;

//Controller for the CautionSkip state that allows the user to skip caution and
//advances the cars to the next race state
public class CautionSkipController : ACautionController, IVisualRequiringViewport {
    [SerializeField]
    private GameObject m_pit_and_skip;
    [SerializeField]
    private GameObject m_skip;
    [SerializeField]
    private GameObject m_waiting;
    [SerializeField]
    private CanvasGroup m_skip_canvas;

    private bool m_player_will_pit;
    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) {
        m_viewport_idx = viewport_idx;
    }

    /// <summary>
    /// Picks the prompt from whether the viewport's default player will pit; the waiting view
    /// starts hidden.
    /// </summary>
    void OnEnable() {
        m_waiting.SetActive(false);

        int player_idx = Overlay.OverlayHelper.GetDefaultPlayerForViewport(m_viewport_idx);

        m_player_will_pit = PhysDLL.YF_PlayerCarWillPit(player_idx);
        m_pit_and_skip.SetActive(m_player_will_pit);
        m_skip.SetActive(!m_player_will_pit);
    }
}
