/*
 * Empty screen templates. ProtoScreen does nothing on start and waits one frame per command, while
 * ProtoStandardScreen ends commands at once and ignores buttons.
 */
using UnityEngine;
using System.Collections;

namespace DORNEMEX.UI.Screens.ScreenName
{
    public class ProtoScreen : AScreen
    {
        protected override void ScreenStart()
        { // use SS_Start() instead
        }

        protected override IEnumerator HandleCommand(ScreenCommand command)
        {
            yield return null;
        }
    }

    public class ProtoStandardScreen : StandardScreen
    {
        protected override void SS_Start() { }
        protected override IEnumerator SS_HandleCommand(ScreenCommand command)
        {
            yield break;
        }
        protected override void SS_HandleButton(string id) { }
    }
}
