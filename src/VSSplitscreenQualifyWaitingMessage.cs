/*
 * Tells one split-screen viewport that it is waiting on the other player's qualifying run, naming
 * that player's driver.
 */
using UnityEngine;
using UnityEngine.UI;
using Overlay;
using DORNEMEX.Types;

public class VSSplitscreenQualifyWaitingMessage : MonoBehaviour, IVisualRequiringViewport
{
    [SerializeField] private Text m_message;            // set up in prefab

    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int idx)
    {
        m_viewport_idx = idx;
    }

    void OnEnable()
    {
        // The other viewport is 1 for viewport 0 and 0 for any other index; its default player
        // then leads to the car and the driver name shown.
        int focus_idx = m_viewport_idx == 0 ? 1 : 0;    // kinda hacky - assumes 2 players
        int focus_player_idx = OverlayHelper.GetDefaultPlayerForViewport(focus_idx);
        int focus_car_idx = DORNEMEXGameMaster.GetGlobal().GetPlayerCar(focus_player_idx);
        string driver_name = CarList.GetGlobal()[focus_car_idx].driver_name;

        m_message.text = string.Format("Waiting for {0} to finish qualifying.", driver_name);
    }
}
