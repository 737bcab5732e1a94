/*
 * Holds the show transition until the net game model has no connection, then runs the base
 * transition to its end; when there is no net game model, nothing happens at all.
 */
using System.Collections;

using UnityEngine;

using Overlay;

using TransitionType = Overlay.TransitionType;

public class VSLostConnection : VisualComponent
{
    bool should_be_visible(DORNEMEX.GameState.INetGameModel ng)
    {
        return ng.Connection() == null;
    }

    public override IEnumerator StartTransition(Vis v, TransitionType tt)
    {
        DORNEMEX.GameState.INetGameModel ng = DORNEMEX.GameState.GSProxy.gameState.GetNetGameModel();

        if(ng == null) yield break;

        // Only turning on waits; turning off goes straight to the base transition.
        if(v == Vis.On) {
            while(!should_be_visible(ng)) yield return null;
        }

        IEnumerator e = base.StartTransition(v, tt);
        while(e.MoveNext()) yield return null;
    }
}
