/*
 * Fills one row of a summary table with place, driver name, laps-down text, a yellow-flag car
 * action and position change. Static helpers format each value. SetInformation gives the focus
 * driver white text with regular fonts and other drivers light grey text with light small fonts.
 * ClearInformation switches to the light fonts and shows dash placeholders. The properties read
 * back the displayed text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;

public class SummaryRowController : MonoBehaviour {
    [SerializeField] private Text m_place = null;
    [SerializeField] private DORNEMEXVerifiedAccountText m_name = null;
    [SerializeField] private Text m_lap = null;
    [SerializeField] private Text m_pitting = null;
    [SerializeField] private Text m_position_change = null;

    public string place { get { return m_place.text; } }
    public string driverName { get { return m_name.GetText(); } }
    public string lap { get { return m_lap.text; } }
    public string pitting { get { return m_pitting.text; }}

    /// <summary>
    /// Returns "Lead Lap" for 0, otherwise the negated count: 2 becomes "-2".
    /// </summary>
    public static string MakeLapsDownString(int laps_down) {
	    if (laps_down == 0) {
		    return "Lead Lap";
	    }
	    return (-laps_down).ToString();
    }

    /// <summary>
    /// Enum values not listed here produce an empty string.
    /// </summary>
    private static string make_action_text(PhysType.YellowFlagCarActionSummary a) {
    switch(a) {
    case PhysType.YellowFlagCarActionSummary.Pitted:
        return "Pitted";
    case PhysType.YellowFlagCarActionSummary.DidNotPit:
        return "---";
    case PhysType.YellowFlagCarActionSummary.FreePass:
        return "Free Pass";
    case PhysType.YellowFlagCarActionSummary.WaveAround:
        return "Wave Around";
    default:
        return String.Empty;
    }
}

/// <summary>
/// Negates the change and formats it with an explicit sign. An input of -3 shows "+3", and an input
/// of 2 shows "-2".
/// </summary>
private static string make_poschange_text(int pos_change) {
	if (pos_change == 0) {
		return "-";
	}
	//change direction of the change, so passes have a positive effect visually
	pos_change = -pos_change;
	return pos_change.ToString("+#;-#");
}
    public void SetInformation(int place, string driverName, int laps_down, PhysType.YellowFlagCarActionSummary yf_action, int positionChange, bool is_focus, bool is_verified) {

	if(!is_focus) {
		//Make row colors light grey and
		//reduce the font size of every segment of the row
		m_place.color = DORNEMEXFontProvider.Instance.lightGreyColor;
		m_name.color = DORNEMEXFontProvider.Instance.lightGreyColor;
		m_lap.color = DORNEMEXFontProvider.Instance.lightGreyColor;
		m_pitting.color = DORNEMEXFontProvider.Instance.lightGreyColor;
		m_position_change.color = DORNEMEXFontProvider.Instance.lightGreyColor;

		m_place.font = DORNEMEXFontProvider.Instance.mononumberLightSmallFont;
		m_name.SetFont(DORNEMEXFontProvider.Instance.lightSmallFont, is_verified, true);
		m_lap.font = DORNEMEXFontProvider.Instance.lightSmallFont;
		m_pitting.font = DORNEMEXFontProvider.Instance.lightSmallFont;
		m_position_change.font = DORNEMEXFontProvider.Instance.mononumberLightSmallFont;
	} else {
		//Make row colors white and use the regular fonts
		m_place.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
		m_name.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
		m_lap.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
		m_pitting.color = DORNEMEXFontProvider.Instance.regularWhiteColor;
		m_position_change.color = DORNEMEXFontProvider.Instance.regularWhiteColor;

		m_place.font = DORNEMEXFontProvider.Instance.mononumberSmallFont;
		m_name.SetFont(DORNEMEXFontProvider.Instance.regularFont, is_verified, true);
		m_lap.font = DORNEMEXFontProvider.Instance.regularFont;
		m_pitting.font = DORNEMEXFontProvider.Instance.regularFont;
		m_position_change.font = DORNEMEXFontProvider.Instance.mononumberSmallFont;
	}

        // A place of 5 shows "5.".
        m_place.text = place.ToString() + ".";
	m_name.SetText(driverName, is_verified, true);
	m_lap.text = MakeLapsDownString(laps_down);
	m_pitting.text = make_action_text(yf_action);
	m_position_change.text = make_poschange_text(positionChange);
    }
    /// <summary>
    /// Colors are left unchanged, so a cleared row keeps the colors from its last SetInformation
    /// call.
    /// </summary>
    public void ClearInformation() {
	m_place.font = DORNEMEXFontProvider.Instance.mononumberLightSmallFont;
	m_name.SetFont(DORNEMEXFontProvider.Instance.lightSmallFont, false, true);
	m_lap.font = DORNEMEXFontProvider.Instance.lightSmallFont;
	m_pitting.font = DORNEMEXFontProvider.Instance.lightSmallFont;
	m_position_change.font = DORNEMEXFontProvider.Instance.mononumberLightSmallFont;

	m_place.text = "--";
	m_name.SetText("----------", false, true);
	m_lap.text = "--";
	m_pitting.text = "---";
	m_position_change.text = "---";
    }

}
