/*
 * Fills a caution confirmation dialog for the chosen Mode. SetMode picks the matching pair of
 * inspector-set title and message strings, writes them into the DORNEMEXCautionConfirmView on the
 * same object, and sets the back button. The presenter keeps no runtime state, so each call sets
 * the dialog's text and button from the mode alone.
 */
using UnityEngine;

public class DORNEMEXCautionConfirmPresenter : MonoBehaviour
{
    /// <summary>
    /// Each value maps to one case in SetMode; QualifySimResults and QualifyDNFResults share a
    /// title and differ only in their message.
    /// </summary>
    public enum Mode {
        PracticeRestart,
        QualifySimResults,
        QualifyDNFResults,
        QualifyAbandon,
        RaceRestart,
        RaceAbandon,
        LeaveTrack,
        RestartEvent,
        OvertimeLineFinish,
        AbandonMultiplayerRace
    };



    [SerializeField] private GameObject m_view_object;

    /// <summary>
    /// The title and message strings are set in the inspector and shown as given; SetMode never
    /// formats or checks them.
    /// </summary>
    [SerializeField] string m_practice_restart_title_str;
    [SerializeField] string m_practice_restart_msg_str;

    [SerializeField] string m_qualify_sim_results_title_str;
    [SerializeField] string m_qualify_sim_results_msg_str;
    /// <summary>
    /// Message used only by Mode.QualifyDNFResults, which pairs it with
    /// m_qualify_sim_results_title_str.
    /// </summary>
    [SerializeField] string m_qualify_sim_results_dnf_msg_str;

    [SerializeField] string m_qualify_abandon_title_str;
    [SerializeField] string m_qualify_abandon_msg_str;

    [SerializeField] string m_race_restart_title_str;
    [SerializeField] string m_race_restart_msg_str;

    [SerializeField] string m_race_abandon_title_str;
    [SerializeField] string m_race_abandon_msg_str;

    [SerializeField] string m_leave_track_title_str;
    [SerializeField] string m_leave_track_msg_str;

    [SerializeField] string m_event_restart_title_str;
    [SerializeField] string m_event_restart_msg_str;

    [SerializeField]
    string m_race_overtime_line_finish_title_str;
    [SerializeField]
    string m_race_overtime_line_finish_msg_str;

    [SerializeField]
    string m_abandon_multiplayer_race_title;
    [SerializeField]
    string m_abandon_multiplayer_race_str;

    /// <summary>
    /// Needs a DORNEMEXCautionConfirmView on the same object. An unknown mode asserts and leaves
    /// the view unchanged.
    /// </summary>
    public void SetMode(Mode m)
    {
        // The view is looked up on every call rather than cached. Every case except the default
        // sets the title, the message and the back button together, so no text or button state
        // from an earlier mode carries over.
        DORNEMEXCautionConfirmView view = GetComponent<DORNEMEXCautionConfirmView>();

        switch (m)
        {
            case Mode.PracticeRestart:
                {
                    view.SetTitle(m_practice_restart_title_str);
                    view.SetMsg(m_practice_restart_msg_str);
                    view.EnableBackButton();
                }
                break;
            case Mode.QualifySimResults:
                {
                    view.SetTitle(m_qualify_sim_results_title_str);
                    view.SetMsg(m_qualify_sim_results_msg_str);
                    view.EnableBackButton();
                }
                break;
            // Reuses the sim results title and swaps in the DNF message.
            case Mode.QualifyDNFResults:
                {
                    view.SetTitle(m_qualify_sim_results_title_str);
                    view.SetMsg(m_qualify_sim_results_dnf_msg_str);
                    view.EnableBackButton();
                }
                break;
            case Mode.QualifyAbandon:
                {
                    view.SetTitle(m_qualify_abandon_title_str);
                    view.SetMsg(m_qualify_abandon_msg_str);
                    view.EnableBackButton();
                }
                break;
            case Mode.RaceRestart:
                {
                    view.SetTitle(m_race_restart_title_str);
                    view.SetMsg(m_race_restart_msg_str);
                    view.EnableBackButton();
                }
                break;
            case Mode.RaceAbandon:
                {
                    view.SetTitle(m_race_abandon_title_str);
                    view.SetMsg(m_race_abandon_msg_str);
                    view.EnableBackButton();
                }
                break;
            case Mode.LeaveTrack:
                {
                    view.SetTitle(m_leave_track_title_str);
                    view.SetMsg(m_leave_track_msg_str);
                    view.EnableBackButton();
                }
                break;
            case Mode.RestartEvent:
                {
                    view.SetTitle(m_event_restart_title_str);
                    view.SetMsg(m_event_restart_msg_str);
                    view.EnableBackButton();
                }
                break;
            // The only mode that hides the back button; because every other case calls
            // EnableBackButton, the next SetMode with another mode brings it back.
            case Mode.OvertimeLineFinish:
                {
                    view.SetTitle(m_race_overtime_line_finish_title_str);
                    view.SetMsg(m_race_overtime_line_finish_msg_str);
                    view.DisableBackButton();
                }
                break;
            case Mode.AbandonMultiplayerRace:
                {
                    view.SetTitle( m_abandon_multiplayer_race_title );
                    view.SetMsg( m_abandon_multiplayer_race_str );
                    view.EnableBackButton();
                }
                break;
            default:
                {
                    DORNEMEXDebug.Assert( false );
                }
                break;
        }
    }
}
