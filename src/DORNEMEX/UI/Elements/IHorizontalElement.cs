/*
 * A horizontal menu element with select, highlight and visibility calls, and labels set from
 * MUI_HorizontalMenuController.HorizontalMenuButtonData.
 */
using DORNEMEX.UI.ElementControllers;

namespace DORNEMEX.UI.Elements
{
    public interface IHorizontalElement : IElement
    {
        void OnSelect();
        void OnDeselect();
        void Show( bool show );
        void TurnOnHighlight();
        void TurnOnNormalState();
        void SetLabels( MUI_HorizontalMenuController.HorizontalMenuButtonData button_data );
    }
}
