/*
 * Shows two players' rolling season cards side by side and animates the change in leader.
 * mach_init hides the accept button, numbers the displays from 1 and sums each player's old and
 * new points from the tracker. mach_transition_on then plays the old leader animation with show
 * false and animates both displays in parallel. It next shows the new leader and finally reveals
 * the accept button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate {
public class SplitScreen_RollingSeasonUpdate : DORNEMEX.UI.MachUI.AMachScreen {
    [SerializeField]
    private RollingSeasonPointsDisplay[] m_season_displays;

    [SerializeField]
    private DORNEMEX.UI.Elements.MUI_ButtonPrompt m_accept_button;

    private const int PLAYER_MAX = 2;
    private const int P1 = 0;
    private const int P2 = 1;

    private const bool ALLOWS_SKIPPING = true;

    private const float PRE_ANIMATION_DELAY = 1.0f;
    private const float PRE_LEADER_AWARD_DELAY = 0.25f;

    private struct PointTotals {
        public int Old;
        public int New;
    }
    /// <summary>
    /// Starts at zero from this initialiser and is only ever added to, so the sums hold for one
    /// init_rolling_seasons call per instance.
    /// </summary>
    private PointTotals[] m_totals = new PointTotals[PLAYER_MAX];

    /// <summary>
    /// A null event yields a blank element so the card still takes its slot; otherwise the card
    /// shows the track's logo, points and place, with the points also set as payload.
    /// </summary>
    private RollingSeasonDataElement make_rolling_card_element(RollingSeasonEvent event_data) {
        if(event_data == null) {
            return new RollingSeasonDataElement();
        }
        Sprite logo_sprite = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().trackList.GetById(event_data.TrackId).logoTexture;
        var element = new RollingSeasonDataElement(logo_sprite, event_data.Points, event_data.Place);
        element.SetPayload(event_data.Points);
        return element;
    }

    /// <summary>
    /// The oldest event counts only toward Old, middle events toward both, and the newest only
    /// toward New. For example, with points 10, 20, 30: Old = 10 + 20 = 30 and New = 20 + 30 = 50.
    /// A one-event list takes the event_index == 0 branch, so its points count toward Old only.
    /// </summary>
    private void init_rolling_seasons() {
        IRollingSeasonTracker tracker = DORNEMEX.GameState.GSProxy.gameState.GetRollingSeasonTracker();
        List<RollingSeasonDataElement>[] elements = new List<RollingSeasonDataElement>[PLAYER_MAX];
        for(int i=0; i<elements.Length; i++) {
            elements[i] = new List<RollingSeasonDataElement>();
        }
        for(int player_index=0; player_index<PLAYER_MAX; player_index++) {
            // Players 0 and 1 use the first two QUICKRACE_PLAYER_ID entries, and their displays
            // are indexed by P1 and P2 directly.
            ParticipantId player_id = ParticipantId.QUICKRACE_PLAYER_ID[player_index];
            IList<RollingSeasonEvent> event_list = tracker.GetList(player_id);
            for(int event_index=0; event_index<event_list.Count; event_index++) {
                var event_data = event_list[event_index];
                elements[player_index].Add(make_rolling_card_element(event_data));
                // The null check comes after the card is added, so a missing event keeps its
                // position but adds no points.
                if(event_data == null) {
                    continue;
                }
                if(event_index == 0) {
                    // oldest one is always old
                    m_totals[player_index].Old += event_data.Points;
                } else if(event_index < event_list.Count-1) {
                    // all but oldest and just-happened are both
                    m_totals[player_index].Old += event_data.Points;
                    m_totals[player_index].New += event_data.Points;
                } else {
                    // the newest one is only new
                    m_totals[player_index].New += event_data.Points;
                }
            }
        }
        // A display is flagged only when its player's Old total is strictly higher; on a tie both
        // get false.
        m_season_displays[P1].Initialize(
            elements[P1], (m_totals[P1].Old > m_totals[P2].Old));
        m_season_displays[P2].Initialize(
            elements[P2], (m_totals[P1].Old < m_totals[P2].Old));
    }

    protected override void mach_init() {
        m_accept_button.SetHidden(true);
        for(int i=0; i<m_season_displays.Length; i++) {
            m_season_displays[i].Set_Player_Number(i+1);
        }
        init_rolling_seasons();
    }

    protected override IEnumerator mach_transition_on() {
        yield return new WaitForSeconds(PRE_ANIMATION_DELAY);

        int p1_old_total = m_totals[P1].Old;
        int p2_old_total = m_totals[P2].Old;
        // With equal old totals no animation plays here; with 30 against 40, P2 is animated with
        // show false.
        if(p1_old_total != p2_old_total) {
            yield return animate_leader((p1_old_total > p2_old_total) ? P1 : P2, false);
        }

        // A tie in New totals picks P2 as top.
        int top = (m_totals[P1].New > m_totals[P2].New) ? P1 : P2;

        var anim_list = new List<IEnumerator>();
        for(int i=0; i<PLAYER_MAX; i++) {
            anim_list.Add(
                m_season_displays[i].Animate_Update((i == top))
            );
        }
        // Both display updates are handed to ParallelCoroutine together, and this waits on the
        // result.
        yield return ParallelCoroutine.StartCoroutine(anim_list);

        yield return new WaitForSeconds(PRE_LEADER_AWARD_DELAY);

        int p1_new_total = m_totals[P1].New;
        int p2_new_total = m_totals[P2].New;
        // The new leader is shown, with a sound, only when the new totals differ; equal totals go
        // straight to the accept button.
        if(p1_new_total != p2_new_total) {
            UISoundPlayer.Play(UISound.PresentBig);
            yield return animate_leader((p1_new_total > p2_new_total) ? P1 : P2, true);
        }

        m_accept_button.SetHidden(false);
    }

    private IEnumerator animate_leader(int p, bool show) {
        yield return m_anim_system.PlayTransition(
            m_season_displays[p].Animate_Show_Leader(show), true
        );
    }

}
} // end namespace DORNEMEX.UI.Screens.SplitScreen_RollingSeasonUpdate
