/*
 * Sets the qualify header on enable. A single round reads QUALIFY SESSION; otherwise the
 * zero-based current round plus one is shown, so round 0 of 2 reads QUALIFY SESSION 1.
 */
using DORNEMEX;
using UnityEngine;
using UnityEngine.UI;

public class VSQualifyRaceDayTitle : MonoBehaviour
{
    Text m_title;

    void Awake()
    {
        m_title = VSUtil.FindChildComponent<Text>(gameObject, "HeaderText");
    }

    void OnEnable()
    {
        PhysType.QualifyStatus qs;
        PhysDLL.QMGetQualifyStatus(out qs);

        if(qs.round_cnt == 1) {
            m_title.text = "QUALIFY SESSION";
        }
        else {
            m_title.text = string.Format("QUALIFY SESSION {0}", qs.current_round + 1);
        }
    }
}
