/*
 * Tests screen-level UI pieces: a fader that is cut short when the game returns to a screen, a
 * darkener pushed again during its fade-out, a vertical list whose first rows are hidden, a
 * horizontal menu whose stored selection matches nothing, and a two-line button's styling. Row and
 * Card are minimal element implementations, so selection and labels can be seen directly. The list
 * and menu tests share selection storage through a UIScreenHistory whose current screen is set to
 * this test class. Private fields are filled through the Set helper, and the engine loop is
 * stepped a number of frames so fades and start-up logic run.
 */
using System;
using DORNEMEX.UI;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using Game.Tests.DATA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.UI
{
	/// <summary>
	/// xUnit does not run tests of the same collection in parallel, so these tests do not overlap
	/// in UI state.
	/// </summary>
	[Collection("UI")]
	public class ElementTests
	{
		/// <summary>
		/// A row's selection ID is its GameObject name, which is why the history ends up storing
		/// "C".
		/// </summary>
		class Row : MonoBehaviour, IListElement
		{
			public bool selected;
			public Transform GetTransform() { return transform; }
			public bool IsSelected() { return selected; }
			public bool IsSelectable() { return true; }
			public string GetSelectionID() { return name; }
			public void OnDeselect() { selected = false; }
			public void OnSelect() { selected = true; }
		}

		/// <summary>
		/// Card keeps label1 from its button data, so the test can tell which data the selected
		/// element received.
		/// </summary>
		class Card : AIntButtonElement, IHorizontalElement
		{
			public string label;
			void IHorizontalElement.OnSelect() { }
			void IHorizontalElement.OnDeselect() { }
			public void Show(bool show) { }
			public void TurnOnHighlight() { }
			public void TurnOnNormalState() { }
			public void SetLabels(MUI_HorizontalMenuController.HorizontalMenuButtonData button_data) { label = button_data.label1; }
		}

		[Fact]
		public void AFaderFadingInIsClearedAtOnceWhenTheGameReturnsToAScreen()
		{
			Game.Tests.CORE.BootTests.Boot();
			var go = new GameObject("fader", typeof(Image), typeof(MUI_ScreenFader));
			try
			{
				var image = go.GetComponent<Image>();
				go.GetComponent<MUI_ScreenFader>().PushFader("load");
				// Ten frames leave the fade-in part way through when the returning-to-screen event
				// is raised.
				EngineLoop.Step(10);
				((Action)Reflect.GetStatic(typeof(ApplicationState), "e_returing_to_screen"))();
				// Ninety frames later the fader must be fully clear and its image switched off,
				// which shows the fade-in was not resumed.
				EngineLoop.Step(90);
				Assert.Equal(0f, image.color.a);
				Assert.False(image.enabled);
			}
			finally
			{
				((Action)Reflect.GetStatic(typeof(ApplicationState), "e_screen_returned_to"))();
				UnityEngine.Object.Destroy(go);
				EngineLoop.Step();
			}
		}

		[Fact]
		public void ADarkenerPushedWhileTheLastOneFadesOutStaysUp()
		{
			var go = new GameObject("darkener", typeof(Image));
			try
			{
				// With the object inactive, the darkener's Awake waits until activation, so
				// m_image is set before the component first runs.
				go.SetActive(false);
				var image = go.GetComponent<Image>();
				// This alpha of 0.5 is the darkened level that the darkener is expected to keep at
				// the end.
				image.color = new Color(0f, 0f, 0f, 0.5f);
				var darkener = go.AddComponent<MUI_ScreenDarkener>().Set("m_image", image);
				go.SetActive(true);
				darkener.PushDarkener("popup");
				EngineLoop.Step(90);
				darkener.PopDarkener("popup");
				// Ten frames into the fade-out a new darkener is pushed; after ninety more frames
				// the image must be enabled and back at 0.5 alpha.
				EngineLoop.Step(10);
				darkener.PushDarkener("next");
				EngineLoop.Step(90);
				Assert.True(image.enabled);
				Assert.Equal(0.5f, image.color.a);
			}
			finally
			{
				UnityEngine.Object.Destroy(go);
				EngineLoop.Step();
			}
		}

		[Fact]
		public void AListWhoseFirstRowsAreHiddenSelectsTheFirstShownRow()
		{
			var history = new UIScreenHistory();
			var go = new GameObject("list", typeof(RectTransform));
			try
			{
				// Setting the current screen gives the list somewhere to store its selection,
				// which is read back at the end.
				history.SelectionStorageSetCurrentScreen(typeof(ElementTests));
				GameObject part(string n, params Type[] t) { var p = new GameObject(n, t); p.transform.SetParent(go.transform); return p; }
				Row[] rows = Array.ConvertAll(new[] { "A", "B", "C", "D" }, n => part(n).AddComponent<Row>());
				go.AddComponent<MUI_VerticalListController>().Set("m_slide_elements_rect", part("slide", typeof(RectTransform)))
					.Set("attachPointForCards", part("cards", typeof(RectTransform))).Set("m_button_attach_rect", part("attach").AddComponent<LayoutElement>())
					.Set("m_top_arrow_button", part("top")).Set("m_can_scroll_up_image", part("up")).Set("m_can_scroll_down_image", part("down"));
				// One frame lets the controller start up, and it selects the first row on its own.
				EngineLoop.Step();
				Assert.True(rows[0].selected);

				// The first two rows are filtered out of the list.
				var list = go.GetComponent<MUI_VerticalListController>();
				rows[0].gameObject.SetActive(false);
				rows[1].gameObject.SetActive(false);
				// The hidden rows are only dropped once the active list is rebuilt; the selection
				// is then cleared and recomputed, and it falls to C as the first row still shown.
				list.UpdateActiveElementList();
				list.ClearSelection();
				list.UpdateForCurrentSelection();
				Assert.True(rows[2].selected);
				Assert.False(rows[3].selected);
				Assert.Equal("C", history.SelectionStorageGetSelected());
			}
			finally
			{
				UnityEngine.Object.Destroy(go);
				EngineLoop.Step();
				history.Destroy();
			}
		}

		[Fact]
		public void AStoredSelectionThatMatchesNoNewButtonSelectsTheFirstButton()
		{
			var history = new UIScreenHistory();
			var go = new GameObject("menu", typeof(RectTransform));
			var prefab = new GameObject("card", typeof(RectTransform));
			try
			{
				history.SelectionStorageSetCurrentScreen(typeof(ElementTests));
				GameObject part(GameObject parent, string n, params Type[] t) { var p = new GameObject(n, t); p.transform.SetParent(parent.transform); return p; }
				var strips = part(go, "strips", typeof(RectTransform), typeof(CanvasGroup));
				// Each strip holds an AttachPoint with a horizontal layout group, under
				// HighlightButtons and RegularButtons, and the horizontal controller is added over
				// them.
				part(part(strips, "HighlightButtons"), "AttachPoint", typeof(RectTransform), typeof(HorizontalLayoutGroup));
				part(part(strips, "RegularButtons"), "AttachPoint", typeof(RectTransform), typeof(HorizontalLayoutGroup));
				strips.AddComponent<MUI_HorizontalController>();
				prefab.AddComponent<Card>();
				// With m_infinite turned off, the menu does not wrap.
				var menu = go.AddComponent<MUI_HorizontalMenuController>().Set("m_infinite", false);
				MUI_HorizontalMenuController.HorizontalMenuButtonData card(string n, int v) { return new MUI_HorizontalMenuController.HorizontalMenuButtonData() { label1 = n, return_value = v }; }
				menu.ButtonToDuplicate(prefab, v => { });
				menu.SetButtons(new[] { card("A", 10), card("B", 11), card("C", 12), card("D", 13) });
				// D, at index 3, is selected before the buttons are replaced.
				menu.SetSelection(3);

				// The stored selection names a button the new list does not hold.
				history.SelectionStorageSetSelected("99");
				menu.SetButtons(new[] { card("E", 20), card("F", 21) });
				// With no stored match, index 0 is selected, so the return value is 20 and the
				// label is E.
				Assert.Equal(0, menu.GetSelectedIdx());
				Assert.Equal(20, menu.GetSelectedElementReturnValue());
				Assert.Equal("E", ((Card)menu.GetSelectedElement()).label);
			}
			finally
			{
				UnityEngine.Object.Destroy(go);
				UnityEngine.Object.Destroy(prefab);
				EngineLoop.Step();
				history.Destroy();
			}
		}

		[Fact]
		public void ATwoLineButtonShowsTheSelectedLookWhenSelectedAndTheDisabledLookWhenDisabled()
		{
			var style = new GameObject("style");
			var go = new GameObject("button");
			try
			{
				// The supplier provides the selected and disabled text colours and scales that the
				// button is checked against.
				style.AddComponent<MachStyleSupplier>().Set("m_temp_primary_text_color_selected", Color.yellow).Set("m_temp_primary_text_color_disabled", Color.grey)
					.Set("m_temp_primary_text_scale", Vector3.one).Set("m_temp_primary_selected_text_scale", 1.2f * Vector3.one)
					.Set("m_temp_primary_disabled_text_scale", 0.8f * Vector3.one);
				Text label(string n) { var t = new GameObject(n).AddComponent<Text>(); t.transform.SetParent(go.transform); return t; }
				Text line1 = label("line1");
				var button = go.AddComponent<MachHorizontalMenuTwoLineButton>().Set("m_label_1_text", line1).Set("m_label_2_text", label("line2"));
				((IMachListable<IMachMenuButtonDisplayable>)button).SetData(new MachTwoLineMenuDataElement("CUP", "SERIES"));
				button.OnSelected();
				Assert.Equal(Color.yellow, line1.color);
				Assert.Equal(1.2f * Vector3.one, line1.transform.localScale);

				((IMachListable<IMachMenuButtonDisplayable>)button).SetData(new MachTwoLineMenuDataElement("CUP", "SERIES", false, false, true));
				Assert.Equal(Color.grey, line1.color);
				Assert.Equal(0.8f * Vector3.one, line1.transform.localScale);
			}
			finally
			{
				UnityEngine.Object.Destroy(go);
				UnityEngine.Object.Destroy(style);
				EngineLoop.Step();
			}
		}
	}
}
