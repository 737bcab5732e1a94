/*
 * Loads a scene additively from an asset bundle when the component starts. The bundle is loaded
 * first unless it is kept resident and already loaded. After the scene load, listeners are
 * notified and the bundle is unloaded unless kept resident. Until the whole sequence finishes,
 * MessagesAreAllowed returns false, which holds back race messages through the restrictor
 * interface.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections;
using DORNEMEX.TrackSupport;
using DORNEMEX.Types;
using DORNEMEX.Globals;

namespace DORNEMEX.Utility.AssetBundles
{
	public class AssetBundleAdditiveSceneLoader : MonoBehaviour, DORNEMEX.TrackSupport.IMGIRaceMessageRelayRestrictor
	{
		public string sceneBundle;
		public string sceneName;

		[System.Serializable]
		public class ABSL_Event : UnityEvent<string,string> { }

		public ABSL_Event onFinishedLoading;
		public ABSL_Event onImmediatelyAfterLoadScene;
		[SerializeField] private bool m_keepResident;
		private bool m_is_loaded;

		private bool is_sane()
		{
			return m_is_loaded;
		}

		/// <summary>
		/// Unity runs an IEnumerator Start as a coroutine, so each yield spreads the load over
		/// frames.
		/// </summary>
		private IEnumerator Start()
		{
			LoadingIndicator.PushLoad( "Bundle Loader" );

			// This is registered before any loading, so messages stay blocked until m_is_loaded is
			// set below.
			DORNEMEXRaceMessageRelayer.TryAddRestrictor( this );

			float t0 = Time.realtimeSinceStartup;

			bool need_to_load = true;

			// The load is skipped only when both conditions hold; a non-resident bundle is always
			// reloaded.
			if( m_keepResident && AssetBundleManager.IsBundleLoaded( sceneBundle ) )
			{
				need_to_load = false;
			}

			if( need_to_load )
			{
				yield return AssetBundleManager.LoadBundleAsync( sceneBundle );
			}

			yield return SceneManager.LoadSceneAsync( sceneName, LoadSceneMode.Additive );

			onImmediatelyAfterLoadScene.Invoke( sceneBundle, sceneName );

			{
				float t1 = Time.realtimeSinceStartup;
				float total = t1 - t0;

				if( AssetBundleManager.IsVerboseToScreen() )
					LoadingIndicator.SetLoadingText( sceneBundle + "/" + sceneName + " - Loaded in " + total );
			}

			// Waits one frame after the scene load before the bundle may be unloaded.
			yield return null;

			if( !m_keepResident )
			{
				AssetBundleManager.UnloadBundle( sceneBundle );
			}

			m_is_loaded = true;

			if( BaseSingleton<AssetBundleObjectImporter>.isInstantiated )
			{
				BaseSingleton<AssetBundleObjectImporter>.Instance.FindExportedObjs();
			}

			// Uses the same key as the PushLoad at the top, so the two calls pair up.
			LoadingIndicator.PopLoad( "Bundle Loader" );

			onFinishedLoading.Invoke( sceneBundle, sceneName );
		}

		public bool MessagesAreAllowed()
		{
			return is_sane();
		}
	}
}
