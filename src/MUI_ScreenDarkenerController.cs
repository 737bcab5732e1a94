/*
 * Keeps one "Popup" entry on the shared screen darkener for as long as this element exists. It
 * pushes the entry in Element_Start and pops it once, either early through ScreenDarkener_EarlyPop
 * or on destroy. Darkener entries are matched by name, so without the alreadyPopped guard a second
 * pop would remove another popup's "Popup" entry.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Attach;
using DORNEMEX.Types;

public class MUI_ScreenDarkenerController : AValuelessElement
{
    MUI_ScreenDarkener m_darkener;

    bool alreadyPopped = false;

    protected override void Element_Awake()
    {
        // The darkener is found through the UI_Attach attach point; if it has no
        // MUI_ScreenDarkener component, m_darkener stays null and every later call is skipped.
        m_darkener = BaseMonoSingleton<UI_Attach, UI_Attach>.Instance.GetScreenDarkenerAttachPoint().GetComponent<MUI_ScreenDarkener>();
    }

    protected override void Element_Start()
    {
        if (m_darkener)
        {
            m_darkener.PushDarkener("Popup");
            // Resets the guard so the one pop still owed is allowed.
            alreadyPopped = false;
        }
    }

    public void ScreenDarkener_EarlyPop()
    {
        if (m_darkener && !alreadyPopped)
        {
            m_darkener.PopDarkener("Popup");
            alreadyPopped = true;
        }
    }

    void OnDestroy()
    {
        // Skipped if the entry was already popped early.
        if(m_darkener && !alreadyPopped)
        {
            m_darkener.PopDarkener("Popup");
            alreadyPopped = true;
        }
    }
}
