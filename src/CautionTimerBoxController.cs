using UnityEngine;
using UnityEngine.UI;

public class CautionTimerBoxController : ACautionController {
    [SerializeField]
    private Text m_timer;

    void Update() {
        //Grabbing friendly timer value and setting it to a string for display
        m_timer.text = VSUtil.FormatTimeLimit(DORNEMEXGameMaster.GetGlobal().GetYellowFlagAutoSkipTimeRemaining());
    }
}
