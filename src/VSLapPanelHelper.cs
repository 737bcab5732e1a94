/*
 * Lap update panel: a static laps-to-go helper plus a transition that shows the panel and fires
 * its ShowLapUpdate animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Overlay;
using DORNEMEX;
using DORNEMEX.Types;

public class VSLapPanelHelper : VisualComponent
{
	public static int GetLapsToGo(DORNEMEXGameMaster gm, PhysType.LCarStats cs)
	{
		VSCurrentLapPanel.CurrentLapInfo info = VSCurrentLapPanel.CalculateCurrentLapInfo(gm, cs.cur_lap);
		int totalLaps = info.num_laps;
		// Counts the current lap as still to go, e.g. lap 10 of 10 gives 1.
		int lapsToGo = totalLaps - info.cur_lap + 1;
		return lapsToGo;
	}

	public void SignalPresent()
	{
		OverlayHelper.PlaySound(UISound.Present);
	}

	public void SignalUnpresent()
	{
		OverlayHelper.PlaySound(UISound.Unpresent);
	}

    public override IEnumerator StartTransition(Vis v, TransitionType tt)
    {
        if (v == Vis.Off)
        {
            this.gameObject.SetActive(false);
            yield break;
        }

        this.gameObject.SetActive(true);

        // Waits one frame after activation before setting the trigger on the animator.
        yield return null;

        Animator animator = this.GetComponent<Animator>();
        animator.SetTrigger("ShowLapUpdate");
    }

    private void NotifyLapUpdateComplete()
    {
        this.gameObject.SetActive(false);
    }
}
