/*
 * Builds a bare engine with one empty scene and a PopupControl, then opens the two-button popup by
 * its name and fills in its texts. It checks that the text is shown, that the popup hangs under
 * POPUP_ROUTE and that OK runs the callback.
 */
using System.Linq;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class CoreTests
	{
		[Fact]
		public void PopupOpenedByNameShowsItsTextAndRunsTheCallbackOnOK()
		{
			TestEngine.Setup();
			Run.Scenes.Register(string.Empty);
			Run.Scenes.Add<PopupControl>(new GameObject("PopupControl"));
			bool yes = false;

			PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, () => yes = true);
			CommonPopup.Instance.SetTextToType("Shop", "Buy it?", "Yes", "No");

			Assert.Contains("Buy it?", CommonPopup.Instance.GetComponentsInChildren<Text>(true).Select(t => t.text));
			Assert.Equal(PopupControl.Instance.POPUP_ROUTE.transform, CommonPopup.Instance.transform.parent);
			CommonPopup.Instance.OKBtnClicked();
			Assert.True(yes);
		}


	}
}
