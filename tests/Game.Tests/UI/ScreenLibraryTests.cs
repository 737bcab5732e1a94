using System;
using System.Linq;
using System.Reflection;
using DORNEMEX.UI.MachUI;
using Xunit;

namespace Game.Tests.UI
{
	[Collection("UI")]
	public class ScreenLibraryTests
	{
		[Fact]
		public void EveryScreenAHandlerCanAskForHasItsOwnScene()
		{
			var library = new MachUIScreenLibrary();
			MethodInfo path_for = typeof(MachUIScreenLibrary).GetMethod("get_path_for_screen", BindingFlags.NonPublic | BindingFlags.Instance);
			Type[] screens = typeof(AMachScreen).Assembly.GetTypes()
				.Where(t => typeof(AMachScreen).IsAssignableFrom(t) && !t.IsAbstract).ToArray();

			Assert.Contains(screens, t => t.Name == "Common_MachTitle");
			Assert.Contains(screens, t => t.Name == "Multiplayer_MachCreateLobby");
			foreach (Type screen in screens)
			{
				string path = (string)path_for.Invoke(library, new object[] { screen.ToString() });
				Assert.True(path != "TestScreen", screen + " falls back to the test scene");
			}
			Assert.Equal("TestScreen", path_for.Invoke(library, new object[] { "DORNEMEX.UI.Screens.Nowhere" }));
		}
	}
}
