/*
 * Lets players cycle between garage setups with the shoulder buttons when the GarageSetupManager
 * has more than one available; otherwise Root is hidden and input is ignored. Each change updates
 * that player's name label and passes the new setup straight to CarDataProvider, so physics uses
 * it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Overlay;
using DORNEMEX;

public class VSGarageSetupChooser : MonoBehaviour
{

    private bool m_can_choose;
    private Text[] m_setup_name_text;

    private void change_setup(int player_idx, int delta)
    {
        GarageSetupManager garage_setup_manager = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        garage_setup_manager.ChangeSelectedSetup(player_idx, delta);

        GarageSetupManager.EditorInfo current_info = garage_setup_manager.GetCurrentSetupInfo(player_idx);
        m_setup_name_text[player_idx].text = current_info.name;
        CarDataProvider.GetGlobal().SetPlayerSetup(player_idx, current_info.setup);
    }

    public void ButtonPress(OverlayMessage k)
    {
        if (!m_can_choose)
            return;

        switch (k.msg)
        {
            case Message.LeftShoulder:
            case Message.RightShoulder:
                // The left shoulder steps back one setup and the right steps forward one; the
                // message's player index picks the label, so only players 0 and 1 have one.
                change_setup(k.player_idx, (k.msg == Message.LeftShoulder) ? -1 : 1);
                OverlayHelper.PlaySound(UISound.AltAction);
                break;
        }
    }

    void Awake()
    {
        GarageSetupManager garage_setup_manager = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();

        m_can_choose = garage_setup_manager.AreMultipleSetupsAvailable();

        GameObject chooser_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
        chooser_root.SetActive(m_can_choose);

        // Exactly two labels, one per possible player; with fewer than two players, the Setup1
        // object is hidden below.
        m_setup_name_text = new Text[2];
        m_setup_name_text[0] = VSUtil.FindChildComponent<Text>(gameObject, "SetupNameText0");
        m_setup_name_text[1] = VSUtil.FindChildComponent<Text>(gameObject, "SetupNameText1");

        int num_players = DORNEMEXGameMaster.GetGlobal().GetPlayerCount();

        for (int i = 0; i < m_setup_name_text.Length; i++)
        {
            if (i < num_players)
            {
                m_setup_name_text[i].text = garage_setup_manager.GetCurrentSetupInfo(i).name;
            }
        }

        if (num_players < 2)
        {
            VSUtil.FindChildComponent<Transform>(gameObject, "Setup1").gameObject.SetActive(false);
        }
    }
}
