/*
 * Shows its Root child only while at least one player's current garage setup is adjustable,
 * checking every frame; the static checks work without an instance.
 */
using UnityEngine;

public class VSGarageButton : MonoBehaviour
{

    private GameObject m_root;

    private static GarageSetupManager get_gsm()
    {
        return DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
    }

    private static bool is_player_setup_adjustable(GarageSetupManager gsm, int player_idx)
    {
        return gsm.GetCurrentSetupInfo(player_idx).adjustable;
    }

    public static bool IsGarageButtonActive()
    {
        bool is_adjustable = false;

        int num_players = DORNEMEXGameMaster.GetGlobal().GetPlayerCount();
        GarageSetupManager gsm = get_gsm();

        // Stops at the first adjustable player; with zero players the result is false.
        for (int i = 0; i < num_players; i++)
        {
            if (is_player_setup_adjustable(gsm, i))
            {
                is_adjustable = true;
                break;
            }
        }

        return is_adjustable;
    }

    public static bool IsGarageButtonActiveForPlayer(int player_idx)
    {
        return is_player_setup_adjustable(get_gsm(), player_idx);
    }

    private void update_state()
    {
        bool show_garage_button = IsGarageButtonActive();

        // SetActive is called only when the wanted state differs from the current one.
        if (show_garage_button == m_root.activeSelf)
            return;
        
        m_root.SetActive(show_garage_button);
    }

    private void Awake()
    {
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;

        update_state();
    }

    private void Update()
    {
        update_state();        
    }
}
