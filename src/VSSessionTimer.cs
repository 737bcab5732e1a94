/*
 * Shows the remaining session time for time-limited practice or qualifying contests. Awake caches
 * the game master and the child texts. OnEnable hides the whole Root when the contest has no time
 * limit and otherwise sets the title once, and Update rewrites the remaining time every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSSessionTimer : MonoBehaviour
{
    private DORNEMEXGameMaster m_gm;
    private Text m_time_remaining;
    private Text m_title;
    private GameObject m_root;

    void Awake()
    {
        m_gm = DORNEMEXGameMaster.GetGlobal();
        m_time_remaining = VSUtil.FindChildComponent<Text>(gameObject, "TimeRemainingText");
        m_title = VSUtil.FindChildComponent<Text>(gameObject, "TitleText");
        m_root = VSUtil.FindChildComponent<Transform>(gameObject, "Root").gameObject;
    }

    void update_title_text()
    {
        PhysType.RaceMode rm = PhysDLL.GetRaceMode();
        if (rm == PhysType.RaceMode.RM_PRACTICE)
        {
            m_title.text = "PRACTICE TIME";
        }
        else if (rm == PhysType.RaceMode.RM_QUALIFY)
        {
            PhysType.QualifyStatus qs;
            PhysDLL.QMGetQualifyStatus(out qs);
            // current_round is zero-based, so round 0 shows SESSION 1 TIME.
            int one_based_session_num = qs.current_round + 1;
            m_title.text = string.Format("SESSION {0} TIME", one_based_session_num);
        }
        else
        {
            // Any other race mode leaves the title text as it was.
            DORNEMEXDebug.Assert(false);
        }
    }

    void OnEnable()
    {
        bool should_show = m_gm.IsContestTimeLimited();
        m_root.SetActive(should_show);
        if (should_show)
            update_title_text();
    }

    void Update()
    {
        // This still runs while Root is hidden, since only the Root child is deactivated.
        m_time_remaining.text = VSUtil.FormatTimeLimit(m_gm.GetTimeRemaining());
    }
}
