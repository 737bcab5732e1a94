/*
 * Fills a profile bar once, in Start, with the player's name, favorite car number image, speed
 * points, license badge, and trophy and sprint cup counts. SetSpeedPoints can replace the speed
 * points later and StartPulsingSpeedPoints fires the PulseSpeedPoints animator trigger. The speed
 * text reference is set only in Start, so Start must run before SetSpeedPoints.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class VSProfileInfoBar : MonoBehaviour
{
    Text m_speed_text;

    static bool is_valid_persona(PersonaId id)
    {
        return !(GSProxy.gameState.GetGameDataProvider().personaList.GetById(id) == null);
    }

    static Sprite get_player_license_sprite()
    {
        // When the license has changed, the sprite one index below the current license is shown.
        if(GSProxy.license.ThereWasAChange()) {
            return GSProxy.license.GetSprite(GSProxy.playerState.GetPlayerLicense() - 1);
        }
        else {
            return GSProxy.license.GetSprite(GSProxy.playerState.GetPlayerLicense());
        }
    }

    void set_x_count(int n, string subgroup_name, string subtext_name)
    {
        GameObject g = VSUtil.FindChildComponent<Transform>(gameObject, subgroup_name).gameObject;

        // A count of zero or less hides the whole group instead of showing 0.
        if (n > 0) {
            g.SetActive(true);
            VSUtil.FindChildComponent<Text>(g, subtext_name).text = n.ToString();
        }
        else {
            g.SetActive(false);
        }
    }

    void set_speed_points(long p)
    {
        // N0 adds group separators and drops decimals, e.g. 12345 shows as 12,345 in an English
        // culture.
        m_speed_text.text = string.Format("{0:N0}",p); 
    }

    void set_static_player_items()
    {
        var name = VSUtil.FindChildComponent<Text>(gameObject, "ProfileName");
        name.text = GSProxy.GetPlayerName(0);
        name.fontSize = PlayerNameScaler.CalcFontSize(name.fontSize, name.rectTransform.rect.width);

        Sprite driver_number_sprite = PersonaAssetWarehouse.GetFavoritePersonaCarNumberImage();
        // The DriverNumber image keeps its existing sprite when no favorite car number image is
        // found.
        if(driver_number_sprite != null) {
            VSUtil.FindChildComponent<Image>(gameObject, "DriverNumber").sprite = driver_number_sprite;
        }

        m_speed_text = VSUtil.FindChildComponent<Text>(gameObject, "SpeedPointText");
        set_speed_points(GSProxy.playerState.GetPlayerSpeedPoints());

        VSUtil.FindChildComponent<Image>(gameObject, "License").sprite = get_player_license_sprite();

        set_x_count(GSProxy.playerState.GetTrophyCount(), "TrophyGroup", "TrophyCnt");
        set_x_count(GSProxy.playerState.GetSprintCupCount(), "SprintCupGroup", "SprintCupCnt");
    }

    void Start()
    {
        set_static_player_items(); 
    }

    public void SetSpeedPoints(long p) { set_speed_points(p); }

    public void StartPulsingSpeedPoints()
    {
        GetComponent<Animator>().SetTrigger("PulseSpeedPoints");
    }

    void NotifyDisplaySpeedPointsContinuePrompt() { }
}
