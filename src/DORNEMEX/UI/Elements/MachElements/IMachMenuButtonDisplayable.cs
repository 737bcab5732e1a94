/*
 * Data source for a menu button display. It provides an id, title, subheading and labels, two
 * images, a colour, a team, season progress, and numbered generic bool, int and label slots. The
 * enabled, selectable and visible flags each have a setter and a getter.
 */
using DORNEMEX.GameState;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public interface IMachMenuButtonDisplayable
    {
        void SetIsEnabled( bool is_enabled );
        void SetIsSelectable( bool is_selectable );
        void SetIsVisible( bool is_visible );
        string GetId();
        string GetLabel();
        string GetLabel2();
        string GetLabel3();
        string GetLabel4();
        string GetLabel5();
        float GetFloatValue();
        string GetTitle();
        string GetSubHeading();
        Sprite GetImage();
        Sprite GetImage2();
        /// <summary>
        /// The numbered getters carry no fixed meaning here. Each implementation and the display
        /// reading it must agree on what each slot holds.
        /// </summary>
        bool GetBool();
        bool GetBool2();
        bool GetBool3();
        bool GetBool4();
        bool GetBool5();
        bool GetBool6();
        bool GetBool7();
        bool GetBool8();
        bool IsEnabled();
        bool IsSelectable();
        bool IsVisible();
        Color GetColor();
        int GetInt();
        int GetInt2();
        int GetInt3();
        int GetInt4();
        int GetInt5();
        int GetInt6();
        int GetInt7();
        int GetInt8();
        TeamId GetTeamId();
        ISeasonProgress GetSeasonProgress();
        ISeasonProgressViewModel GetSeasonProgressViewModel();
    }
}
