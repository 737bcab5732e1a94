using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.Utility
{
	/// <summary>
	/// Utility classes for launching coroutines that run in parallel until all finish.
	///
	/// Example:
	/// 
	/// IEnumerator my_func()
	/// {
	/// 	yield return ParallelCoroutine.StartCoroutine(new List<IEnumerator> { crt1(), crt2() }); // run in parallel, wait until both are done
	/// }
	/// </summary>
	public class ParallelCoroutine
    {
        public ParallelCoroutine() { }

        /// <summary>
        /// An empty list finishes on the first step. Every sub-coroutine starts at once, and this
        /// waits until all have set their flag.
        /// </summary>
        public static IEnumerator StartCoroutine(List<IEnumerator> coroutines)
        {
            List<bool> finished_list = new List<bool>(coroutines.Count);
            for (int i=0; i < coroutines.Count; ++i)
            {
                finished_list.Add(false);
                // Each sub-coroutine gets its own index, so it flips only its own flag in the
                // shared list.
                DORNEMEXCoroutine.StartCoroutine(start_sub_corotine(coroutines[i], i, finished_list));
            }

            while (!all_finished(finished_list)) yield return null;
        }

        //
        // private members
        //
        private static bool all_finished(List<bool> finished_list)
        {
            for (int i=0; i < finished_list.Count; ++i)
            {
                if (!finished_list[i])
                    return false;
            }
            return true;
        }

        private static IEnumerator start_sub_corotine(IEnumerator crt, int idx, List<bool> finished_list)
        {
            yield return crt;
            // Runs only once crt completes; if it is stopped or throws, the flag stays false and
            // the wait never ends.
            finished_list[idx] = true;
        }
    }
}
