/*
 * Displays one leaderboard row (place, driver name, laps down, pitting status) and exposes the
 * shown text through read-only properties. SetInformation styles the row first, with white regular
 * fonts for the focused car and light grey light fonts for the rest, then fills in the text.
 * ClearInformation turns the row into greyed placeholders.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderRowController : MonoBehaviour
{
    [SerializeField]
    private Text m_place;
    [SerializeField]
    private DORNEMEXVerifiedAccountText m_name;
    [SerializeField]
    private Text m_lap;
    [SerializeField]
    private Text m_pitting;

    public string place
    {
        get { return m_place.text; }
    }

    public string driverName
    {
        get { return m_name.GetText(); }
    }

    public string lap
    {
        get { return m_lap.text; }
    }

    public string pitting
    {
        get { return m_pitting.text; }
    }

    /// <summary>
    /// A car in its pit stall reads "Pitted" even when it also intends to pit; otherwise
    /// intends_to_pit gives "Pitting", and anything else gives "---".
    /// </summary>
    private static string make_pitting_status_text(bool intends_to_pit, PhysType.YellowFlagCarActionSummary yf_action)
    {
        if (yf_action == PhysType.YellowFlagCarActionSummary.PitStall)
        {
            return "Pitted";
        }
        if (intends_to_pit == true)
        {
            return "Pitting";
        }
        else
        {
            return "---";
        }
    }

    public void SetInformation(int place, string driverName, int laps_down, bool intends_to_pit, PhysType.YellowFlagCarActionSummary yf_action, bool is_focus, bool is_verified)
    {
        if (!is_focus)
        {
            m_place.color = DORNEMEXFontProvider.Instance.lightGreyColor;
            m_name.color = DORNEMEXFontProvider.Instance.lightGreyColor;
            m_lap.color = DORNEMEXFontProvider.Instance.lightGreyColor;
            m_pitting.color = DORNEMEXFontProvider.Instance.lightGreyColor;
            m_place.font = DORNEMEXFontProvider.Instance.mononumberLightSmallFont;
            m_name.SetFont(DORNEMEXFontProvider.Instance.lightSmallFont, is_verified);
            m_lap.font = DORNEMEXFontProvider.Instance.lightSmallFont;
            m_pitting.font = DORNEMEXFontProvider.Instance.lightSmallFont;
        }
        else
        {
            m_place.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
            m_name.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
            m_lap.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
            m_pitting.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
            m_place.font = DORNEMEXFontProvider.Instance.mononumberSmallFont;
            m_name.SetFont(DORNEMEXFontProvider.Instance.regularFont, is_verified);
            m_lap.font = DORNEMEXFontProvider.Instance.regularFont;
            m_pitting.font = DORNEMEXFontProvider.Instance.regularFont;
        }

        // Place 3 is shown as "3.".
        m_place.text = place.ToString() + ".";
        m_name.SetText(driverName, is_verified);
        // Laps-down text comes from the summary row's shared formatter, so both kinds of row
        // format it the same way.
        m_lap.text = SummaryRowController.MakeLapsDownString(laps_down);
        m_pitting.text = make_pitting_status_text(intends_to_pit, yf_action);
    }

    /// <summary>
    /// Resets only colors and text; fonts keep whatever SetInformation last set, and the
    /// placeholder name is set as unverified.
    /// </summary>
    public void ClearInformation()
    {
        m_place.color = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_name.color = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_lap.color = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_pitting.color = DORNEMEXFontProvider.Instance.lightGreyColor;
        m_place.text = "--";
        m_name.SetText("----------", false);
        m_lap.text = "--";
        m_pitting.text = "---";
    }
}
