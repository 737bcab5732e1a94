using System.Reflection;
using DORNEMEX;
using DORNEMEX.Globals;
using DORNEMEX.Utility.FileIO;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.Types;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;
using Xunit;

namespace Game.Tests.CORE
{
	[Collection("CORE")]
	public class BootTests
	{
		/// <summary>
		/// Starts the game as the engine does (AppPreBegin, AppBegin) unless AppManager already
		/// exists, and steps frames until it is inited or 600 frames pass. A boot left half done
		/// by an earlier test (a singleton it makes already made, so init_game stopped) is torn
		/// down and started again.
		/// </summary>
		internal static void Boot()
		{
			if (!BaseSingleton<AppManager>.isInstantiated)
				begin();
			step_until_inited();
			if (AppManager.IsInited())
				return;

			// Components first, while AppManager is still there to answer MessageRelay's OnDestroy.
			foreach (MonoBehaviour m in new MonoBehaviour[] { MessageRelay.Instance, ErrorHandler.Instance, DORNEMEXCoroutineMaster.Instance, AssetBundleManager.Instance })
				if (m != null) Object.Destroy(m.gameObject);
			Object.Destroy(AppManager.GetAppManagerGameObject());
			EngineLoop.Step();
			TimeConfigurator.Instance?.Destroy();
			FileManager.Instance?.Destroy();
			MemCardSystem.Instance?.Destroy();
			ApplicationState.Instance?.Destroy();
			BaseSingleton<LoadingIndicator>.Instance?.Destroy();
			InputSys.Instance?.Destroy();
			PlatformProxy.Instance?.Destroy();
			PersonaAssetWarehouse.Instance?.Destroy();
			DORNEMEX.GameState.CareerCharacterState.Instance?.Destroy();
			MoviePlayer.Instance?.Destroy();
			AppManager.Instance.Destroy();
			begin();
			step_until_inited();
		}

		static void begin()
		{
			foreach (string name in new[] { "AppPreBegin", "AppBegin" })
				typeof(AppManager).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		}

		static void step_until_inited()
		{
			for (int frames = 0; frames < 600 && !AppManager.IsInited(); frames++)
				EngineLoop.Step();
		}

		[Fact]
		public void BootsToInitedWithTheSystemObjectsUnderItsRoot()
		{
			Boot();
			Assert.True(AppManager.IsInited());

			Transform root = AppManager.GetAppManagerGameObject().transform;
			Assert.Same(root, AppManager.Instance.GetManager<MessageRelay>().transform.parent);
			Assert.Same(root, AppManager.Instance.GetManager<ErrorHandler>().transform.parent);
			Assert.Same(root, AppManager.Instance.GetManager<DORNEMEXCoroutineMaster>().transform.parent);
			Assert.Same(root, AppManager.Instance.GetManager<AssetBundleManager>().transform.parent);
		}
	}
}
