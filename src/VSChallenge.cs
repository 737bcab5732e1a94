/*
 * Picks the body and primary-action text of the challenge result screen from whether the current
 * scenario's check passed, then, when the app runs as the game project, refines it from the
 * current scenario. DidPassChallenge reads the scenario from the options hub and reports failure
 * when there is none. OnEnable calls it each time the object is enabled, sets the success or fail
 * strings, then swaps in the video variant of the success body, shows the icon only for sponsored
 * packs and takes the header from the scenario's friendly name.
 */
using DORNEMEX;
using DORNEMEX.Globals;
using DORNEMEX.GameState;
using UnityEngine;
using UnityEngine.UI;

public class VSChallenge : MonoBehaviour
{
    [SerializeField]
    private Image m_challenge_icon;
    [SerializeField]
    private Text m_header_text;
    [SerializeField]
    private Text m_body_text; //String that changes depending on perform or not
    [SerializeField]
    private Text m_primary_action_text; //String that changes depending on perform or not

    [SerializeField]
    private string m_challenge_success_str;
    [SerializeField]
    private string m_challenge_success_with_video_str;
    [SerializeField]
    private string m_challenge_fail_str;

    [SerializeField]
    private string m_primary_action_success_str;
    [SerializeField]
    private string m_primary_action_success_with_video_str;
    [SerializeField]
    private string m_primary_action_fail_str;

    /// <summary>
    /// Returns false when the options hub has no scenario, otherwise whatever the scenario's own
    /// check reports; it is static and needs no instance.
    /// </summary>
    public static bool DidPassChallenge()
    {
        bool did_succeed = false;

        //Check if the challenge was completed
        DORNEMEXScenario scenario = DORNEMEXOptionsHub.GetGlobal().GetScenario();
        if ( scenario != null )
        {
            did_succeed = scenario.CheckResult();
            
        }

        return did_succeed;
    }

    private static Sprite get_sprite( ScenarioDisplayInfo.SpriteType s )
    {
        return null;
    }

	private void OnEnable ()
    {
        // The result is read once per enable, so the texts match the scenario state at the moment
        // the screen is shown.
        bool success = DidPassChallenge();

        //Figure out what text to use
        if ( success ) 
        {
            m_body_text.text = m_challenge_success_str;
            m_primary_action_text.text = m_primary_action_success_str;
        }
        else 
        {
            m_body_text.text = m_challenge_fail_str;
            m_primary_action_text.text = m_primary_action_fail_str;
        }

        //Show/hide the icon and setup title text
        if ( AppManager.AppRunModeIsGameProject() )
        {
        	// This scenario comes from the game state's scenario manager, not from the options hub
        	// that DidPassChallenge reads.
        	IScenarioManager scenario_mgr = GSProxy.gameState.GetScenarioManager();
        	DORNEMEXScenario scenario = scenario_mgr.GetCurrentScenario();
        	
            if ( scenario != null )
            {
            	//Override body text is success and the scenario has an associated video
            	if ( success && !string.IsNullOrEmpty( scenario.m_display.rewardVideoName.Trim() ) ) {
            		m_body_text.text = m_challenge_success_with_video_str;
            	}
            	
                // The icon object is active only when the current pack is sponsored.
                m_challenge_icon.gameObject.SetActive( scenario_mgr.GetCurrentPack().isSponsored );  
                m_challenge_icon.sprite = get_sprite( scenario.m_display.titlebarIconType  );
                m_header_text.text = scenario.m_display.friendlyName;
            }
        }
	}
}
