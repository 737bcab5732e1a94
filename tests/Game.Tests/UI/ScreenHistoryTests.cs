/*
 * Tests the per-screen selection memory of UIScreenHistory, which is keyed by screen type. The
 * tests enter, select on and leave screens in order, then check which selection is remembered. The
 * empty classes serve only as distinct Type keys. The second test reads m_selection_storage
 * directly to count the stored screens.
 */
using DORNEMEX.UI;
using Xunit;

namespace Game.Tests.UI
{
	[Collection("UI")]
	public class ScreenHistoryTests
	{
		class MainMenu { }
		class Career { }
		class Popup { }

		[Fact]
		public void RootScreensKeepTheirChoiceAndNestedScreensStartEmpty()
		{
			var history = new UIScreenHistory();
			try
			{
				history.SelectionStorageSetCurrentScreen(typeof(MainMenu));
				history.SelectionStorageSetSelected("CAREER");
				history.SelectionStorageSetCurrentScreen(typeof(Popup));
				// Popup was entered while MainMenu was still current, so it starts with no
				// selection. Leaving it brings back MainMenu's CAREER.
				Assert.Null(history.SelectionStorageGetSelected());
				history.SelectionStorageSetSelected("OK");
				history.SelectionStorageLeaveCurrentScreen();
				Assert.Equal("CAREER", history.SelectionStorageGetSelected());
				history.SelectionStorageLeaveCurrentScreen();

				// Coming back to the root screen restores its choice.
				history.SelectionStorageSetCurrentScreen(typeof(MainMenu));
				Assert.Equal("CAREER", history.SelectionStorageGetSelected());

				// While input is ignored, a selection is not recorded.
				history.SelectionStorageIgnoreInput(true);
				history.SelectionStorageSetSelected("OPTIONS");
				Assert.Equal("CAREER", history.SelectionStorageGetSelected());
			}
			finally
			{
				history.Destroy();
			}
		}

		[Fact]
		public void ChangingARootChoiceForgetsTheScreensReachedFromIt()
		{
			var history = new UIScreenHistory();
			try
			{
				history.SelectionStorageSetCurrentScreen(typeof(MainMenu));
				history.SelectionStorageSetSelected("CAREER");
				history.SelectionStorageLeaveCurrentScreen();
				history.SelectionStorageSetCurrentScreen(typeof(Career));
				history.SelectionStorageSetSelected("EVENTS");
				history.SelectionStorageLeaveCurrentScreen();

				// Same choice again: the later screen keeps its history.
				history.SelectionStorageSetCurrentScreen(typeof(MainMenu));
				history.SelectionStorageLeaveCurrentScreen();
				// MainMenu was re-entered without a new selection, so it keeps CAREER and the
				// Career entry stays: two entries.
				Assert.Equal(2, history.m_selection_storage.Count);

				// A different choice drops what came after the main menu.
				history.SelectionStorageSetCurrentScreen(typeof(MainMenu));
				history.SelectionStorageSetSelected("OPTIONS");
				history.SelectionStorageLeaveCurrentScreen();
				// OPTIONS differs from the stored CAREER, so only MainMenu's entry is left, and
				// re-entering Career finds null.
				Assert.Single(history.m_selection_storage);
				history.SelectionStorageSetCurrentScreen(typeof(Career));
				Assert.Null(history.SelectionStorageGetSelected());
			}
			finally
			{
				history.Destroy();
			}
		}
	}
}
