/*
 * On Off it hides the warning at once; on On it activates the object, waits one frame, then fires
 * the ShowDialog animator trigger.
 */
using System.Collections;
using Overlay;
using UnityEngine;

public class VSPitEntryWarningHelper : VisualComponent
{
    public override IEnumerator StartTransition(Vis v, TransitionType tt)
    {
        if(v == Vis.Off) {
            gameObject.SetActive(false);
            yield break;
        }

        gameObject.SetActive(true);
        yield return null; //make sure all events are processed.

        Animator anim = GetComponent<Animator>();
        anim.SetTrigger("ShowDialog");
    }
}
