/*
 * A selectable UI object linked to an IMUI_SelectionTracker that receives select and deselect
 * calls with Unity BaseEventData.
 */
using UnityEngine.EventSystems;

namespace DORNEMEX.UI
{
    public interface IMUI_Selectable
    {
        void SetSelectionTracker(IMUI_SelectionTracker tracker);
        bool IsDisabled();

        void OnSelect(BaseEventData d);
        void OnDeselect(BaseEventData d);
    }
}
