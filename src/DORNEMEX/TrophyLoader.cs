/*
 * Loads the event trophy prefab, the season trophy prefab when there is season info, and a shared
 * animator controller from one bundle, then hands out scaled copies. LoadTrophies has to finish
 * before GetTrophy or GetAnimatorController are used. It keeps the prefab references and each
 * trophy's info, then releases the bundle. GetTrophy instantiates a new copy of the requested
 * prefab on each call and gives it a uniform scale based on the size in the stored trophy info.
 */
using UnityEngine;
using System.Collections;

using DORNEMEX;
using DORNEMEX.Utility.AssetBundles;

namespace DORNEMEX
{
  namespace TrophyManager
  {
    public class TrophyLoader
    {
      private const string LOADER_NAME = "TrophyLoader";
      private const string BUNDLE_NAME = "victory_sequence_trophies.rab";
      private const string TROPHY_ANIMATOR_CONTROLLER = "TrophyRotate_anim";
      /// <summary>
      /// Each trophy size maps to one of these factors. At 1.0, every size currently renders at
      /// unit scale.
      /// </summary>
      private const float  X_SMALL_TROPHY_SCALE = 1.0f;
      private const float  SMALL_TROPHY_SCALE   = 1.0f;
      private const float  MEDIUM_TROPHY_SCALE  = 1.0f;
      private const float  LARGE_TROPHY_SCALE   = 1.0f;

      GameObject               m_event_trophy;
      GameObject               m_season_trophy;
      RuntimeAnimatorController m_trophy_animator_controller;

      ITrophyInfo m_event_trophy_info;
      ITrophyInfo m_season_trophy_info;

      public TrophyLoader()
      {
      }

      private GameObject get_scaled_trophy(GameObject trophy, DORNEMEX.TrophyData.TrophySize trophy_size)
      {
          // Sizes not listed in the switch keep this factor of 1.0.
          float scale_factor = 1.0f;
          switch(trophy_size)
          {
              case DORNEMEX.TrophyData.TrophySize.TS_X_SMALL:
                  scale_factor = X_SMALL_TROPHY_SCALE;
                  break;
              case DORNEMEX.TrophyData.TrophySize.TS_SMALL:
                  scale_factor = SMALL_TROPHY_SCALE;
                  break;
              case DORNEMEX.TrophyData.TrophySize.TS_MEDIUM:
                  scale_factor = MEDIUM_TROPHY_SCALE;
                  break;
              case DORNEMEX.TrophyData.TrophySize.TS_LARGE:
                  scale_factor = LARGE_TROPHY_SCALE;
                  break;
              default:
                  //intentionally left blank
                  break;
          }

          // Replaces the prefab's own local scale with the same factor on all three axes. For
          // example, a factor of 1.0 gives (1, 1, 1).
          trophy.transform.localScale = new Vector3(scale_factor, scale_factor, scale_factor);

          return trophy;
      }

      public GameObject GetTrophy(TrophyType trophy_type)
      {
          switch (trophy_type)
          {
              case TrophyType.TT_EVENT_TROPHY:
                  return get_scaled_trophy(GameObject.Instantiate(m_event_trophy), m_event_trophy_info.size);
              case TrophyType.TT_SEASON_TROPHY:
                  // m_season_trophy is only set when LoadTrophies received non-null season info.
                  return get_scaled_trophy(GameObject.Instantiate(m_season_trophy), m_season_trophy_info.size);
              case TrophyType.TT_INVALID:
                  return null;
          }

          // Any value not handled above also gives null.
          return null;
      }

      public RuntimeAnimatorController GetAnimatorController()
      {
        return m_trophy_animator_controller;
      }

      public IEnumerator LoadTrophies(IEventInfo evt_info,
                                      ISeasonInfo season_info)
      {
        DORNEMEX.Globals.LoadingIndicator.PushLoad(LOADER_NAME);

        yield return Utility.AssetBundles.AssetBundleManager.LoadBundleAsync(BUNDLE_NAME);
     
        // The asset name comes from the event's trophy info, so that info must name a GameObject
        // in this bundle.
        AssetBundleRequest ab_req = Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<GameObject>(BUNDLE_NAME, evt_info.trophy.trophyName);
        yield return ab_req;

        m_event_trophy      = (GameObject)ab_req.asset;
        m_event_trophy_info = evt_info.trophy;

        // With no season info, the season fields keep whatever they held before.
        if (season_info != null)
        {
          ab_req = Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<GameObject>(BUNDLE_NAME, season_info.trophy.trophyName);
          yield return ab_req;

          m_season_trophy      = (GameObject)ab_req.asset;
          m_season_trophy_info = season_info.trophy;
        }

        // Loaded after the trophies so that all three requests run against the still-loaded
        // bundle.
        ab_req = Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<RuntimeAnimatorController>(BUNDLE_NAME, TROPHY_ANIMATOR_CONTROLLER);
        yield return ab_req;

        m_trophy_animator_controller = (RuntimeAnimatorController)ab_req.asset;

        System.Boolean result = Utility.AssetBundles.AssetBundleManager.UnloadBundle(BUNDLE_NAME);

        // Paired with the PushLoad at the start, once the bundle has been released.
        DORNEMEX.Globals.LoadingIndicator.PopLoad(LOADER_NAME);
      }

    } // class TrophyLoader
  } // namespace TrophyManager
} // namespace DORNEMEX
