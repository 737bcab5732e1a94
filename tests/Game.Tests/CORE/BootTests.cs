using System.Reflection;
using DORNEMEX.Globals;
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
		/// exists, and steps frames until it is inited or 600 frames pass.
		/// </summary>
		internal static void Boot()
		{
			if (!BaseSingleton<AppManager>.isInstantiated)
			{
				foreach (string name in new[] { "AppPreBegin", "AppBegin" })
					typeof(AppManager).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			}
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
