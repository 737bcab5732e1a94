/*
 * Shows the focus car's lap times, place and qualifying status for one viewport, refreshed every
 * frame from the qualify status and the car stats. The status row appears once the car has a best
 * lap of at least 1. The cutoff row appears only in time-limited rounds that have an advancing
 * place count.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSQualifySessionTimesPanel : MonoBehaviour, IVisualRequiringViewport
{
    // setting fields
    Text m_current_time;
    Text m_best_time;
    Text m_cutoff_time;
    Text m_place;
    Text m_status;
    
    GameObject m_status_row;
    GameObject m_cutoff_row;
    GameObject m_stripe_2;

    int m_viewport_idx;
    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx=viewport_idx;
    }
	void Awake()
    {
        m_current_time=VSUtil.FindChildComponent<Text>(gameObject, "CurrentTime");
        m_best_time=VSUtil.FindChildComponent<Text>(gameObject, "BestTime");
        m_cutoff_time=VSUtil.FindChildComponent<Text>(gameObject, "CutoffTime");
        m_place=VSUtil.FindChildComponent<Text>(gameObject, "Place");
        m_status=VSUtil.FindChildComponent<Text>(gameObject, "Status");

        m_status_row=VSUtil.FindChildComponent<Transform>(gameObject, "StatusRow").gameObject;
        m_cutoff_row=VSUtil.FindChildComponent<Transform>(gameObject, "CutoffRow").gameObject;
        m_stripe_2=VSUtil.FindChildComponent<Transform>(gameObject, "Stripe2").gameObject;
    }
    static bool round_requires_cutoff_time(ref PhysType.QualifyStatus qs)
    {
        // Both must hold, so a round with no cutoff place gets no cutoff time row.
        return qs.is_time_limited && qs.place_required_to_advance>0;
    }
    // Update is called once per frame
    void Update ()
    {
        PhysType.QualifyStatus qs;
        PhysDLL.QMGetQualifyStatus(out qs);
        var car=DORNEMEXGameMaster.GetGlobal().GetFocusCarStats(m_viewport_idx);
        m_current_time.text= VSUtil.FormatLapTime(car.last_laptime);
        m_best_time.text=VSUtil.FormatLapTime(car.fastest_lap);
        m_cutoff_time.text= VSUtil.FormatLapTime(qs.time_required_to_advance);
        m_place.text=VSUtil.FormatOrdinal(car.place);
        bool has_status=car.fastest_lap>=1.0f;
        m_status_row.SetActive(has_status);
        m_cutoff_row.SetActive(round_requires_cutoff_time(ref qs));
        // Stripe2 is shown whenever at least one of the status and cutoff rows is shown.
        m_stripe_2.SetActive(has_status || round_requires_cutoff_time(ref qs));
        // No advance status is given without a cutoff time of at least 1, or in the last round,
        // since round_cnt-1 is the final 0-based round.
        if(qs.time_required_to_advance<1.0f || qs.current_round==(qs.round_cnt-1))
            m_status.text="---";
        else
            m_status.text= car.place<=qs.place_required_to_advance ? "Advanced" : "Outside Cutoff";
    }
}
