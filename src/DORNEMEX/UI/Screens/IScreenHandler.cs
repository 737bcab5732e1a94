/*
 * HandlerAction names ten handler actions, from accept to negative. IScreenHandler runs as an
 * IEnumerator and also collects popup handlers, which DoPopupsInList then runs as steps.
 */
using System.Collections;

namespace DORNEMEX.UI.Screens
{
    public enum HandlerAction
    {
        HA_ACCEPT,
        HA_BACK,
        HA_OPTION,
        HA_CONFIRM,
        HA_PRESENT,
        HA_UNPRESENT,
        HA_EXIT,
        HA_ERROR,
        HA_SELECT,
        HA_NEGATIVE,
    }

    public interface IScreenHandler
    {
        IEnumerator Run();
        void AddPopupToList( IScreenHandler handler );
        IEnumerator DoPopupsInList();
    }
}
