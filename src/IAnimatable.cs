/*
 * Contract for an animation a caller steps through the IEnumerator from Animate, polls with
 * IsDone, or jumps to its final state with SkipToEnd.
 */
using System.Collections;

public interface IAnimatable
{
	IEnumerator Animate();
	bool IsDone();
	void SkipToEnd();
}
