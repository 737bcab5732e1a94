/*
 * Builds trophy objects through a single TrophyLoader owned by the singleton. LoadTrophies runs
 * the loader's loading coroutine for an event and season, and GetTrophy wraps a loaded trophy in a
 * new root object, optionally animated.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.Types;
using DORNEMEX.Debug;

namespace DORNEMEX.TrophyManager
{
    /// <summary>
    /// Manages icons and different styles of trophies
    /// This includes the trophy atlas for season.
    /// </summary>
    public class TrophyManager : Singleton<TrophyManager>
    {
        private TrophyLoader m_loader = null;
        private const string LOAD_TROPHIES_COROUTINE = "TrophyLoader.LoadTrophies";

        public TrophyManager()
        {
            m_loader = new TrophyLoader();
        }

        public static GameObject GetTrophy(TrophyType trophy_type, bool is_animated)
        {
            // The caller owns the returned root; the trophy is its child, and the Animator with
            // the loader's controller is added only when is_animated is true.
            var root = new GameObject("Trophy");
            var trophy = Instance.m_loader.GetTrophy(trophy_type);
            trophy.transform.SetParent(root.transform);

            if (is_animated)
            {
                var animator = trophy.AddComponent<Animator>();
                animator.runtimeAnimatorController = Instance.m_loader.GetAnimatorController();
            }

            return root;
        }

        public static IEnumerator LoadTrophies(IEventInfo event_info, ISeasonInfo season_info)
        {
            yield return DORNEMEX.Utility.Coroutines.DORNEMEXCoroutine.StartCoroutine(Instance.m_loader.LoadTrophies(event_info, season_info));
        }
    }
}
