/// @file UIInit.cs
/// @ingroup UIWorld

using System.Collections;
using UnityEngine;

using DORNEMEX.GameState;
using DORNEMEX.Globals;
using DORNEMEX.NG;

namespace DORNEMEX.UI
{
	public class	UIInit: MonoBehaviour
	{
		private bool m_is_inited = false;

        [SerializeField]
        LoadingIndicatorDefinition[]	m_loadingIndicators;


		/// <summary>
		/// Polls once per frame, first until AppManager reports inited and then until GSProxy does,
		/// with no timeout.
		/// </summary>
		private IEnumerator Start()
		{
			while ( false == AppManager.IsInited() )
			{
				yield return null;
			}

			while ( false == GSProxy.IsInited() )
			{
				yield return null;
			}

            // Registers every serialized loading indicator definition, then installs the BLACK
            // level loading indicator as the current one.
            new LoadingIndicatorFactory();
            for ( int i = 0; i < m_loadingIndicators.Length; i++ )
            {
                LoadingIndicatorFactory.AddLoadingIndicator( m_loadingIndicators[i] );
            }
			LoadingIndicator.SetLoadingIndicator( LoadingIndicatorFactory.CreateLoadingIndicator<LevelLoadingIndicator>( LoadingIndicatorFactory.IndicatorType.BLACK ) );

			new ScreenFactory();
			new UISuspender();

			new Utility.AssetBundles.AssetBundleObjectImporter();
			new NewsfeedManager( new WebAPI.BrowseServiceAPI( NGUtil.GetBaseURL(), null ) );
			new UISceneManager();
			new UIScreenHistory();
			new ChallengeUnlockManager();
			new TweetManager();
			new TrackLoadingScreenProvider();
			new SpotterManager();
			new SpotterAudioProvider();

			new DORNEMEX.UI.MachUI.MachUIWindowManager();

			new CarAppearanceManager();

			new ScenarioWarehouse();
			new DLCUnlockManager();

			// Waits for CarAppearanceManager's setup to finish, so m_is_inited turns true only
			// after every step above has run.
			yield return Types.BaseSingleton<CarAppearanceManager>.Instance.SetupManager();

			m_is_inited = true;
		}


		/// <summary>
		/// False while Start is still waiting or running; callers can poll it each frame.
		/// </summary>
		public bool IsInited()
		{
			return m_is_inited;
		}

	}
}
