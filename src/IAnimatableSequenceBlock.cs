/*
 * Animation step with its own Init and an Animate enumerator to step, but no completion query, so
 * progress is known only from stepping it.
 */
using System.Collections;

public interface IAnimatableSequenceBlock
{
	void Init();
	IEnumerator Animate();
	void SkipToEnd();
}
