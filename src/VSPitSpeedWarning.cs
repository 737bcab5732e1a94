/*
 * Shows the pit speed from the pit info provider as a whole number of mph, updated every frame.
 */
using System;
using DORNEMEX;
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class VSPitSpeedWarning : MonoBehaviour
{
    Text m_speed_text;

    void Awake()
    {
        m_speed_text = VSUtil.FindChildComponent<Text>(gameObject, "PitSpeed");
    }

    void Update()
    {
        CPitInfoProvider pip = DORNEMEXProviderManager.GetGlobal().GetPitInfoProvider();
        // Divides by the factor and rounds to the nearest integer; for example, a value of 20
        // gives 45.
        int mph = Mathf.RoundToInt(pip.GetPitSpeed() / 0.44444445f);

        m_speed_text.text = String.Format("{0}mph", mph);
    }
}
