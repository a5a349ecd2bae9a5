/*
 * A Button that tints every Graphic under the parent of targetGraphic, not only targetGraphic. The
 * state picks a color from the ColorBlock, which is multiplied by colorMultiplier and cross-faded
 * onto each graphic. Only the ColorTint transition is supported.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiImageButton : Button {
	private Graphic[] m_graphics;

	protected Graphic[] Graphics {
		get { 
			if(m_graphics == null) {
				// Cached on first access, so graphics added under the parent afterwards are not
				// tinted.
				m_graphics = targetGraphic.transform.parent.GetComponentsInChildren<Graphic>();
			}

			return m_graphics;
		}
	}

	protected override void DoStateTransition(SelectionState state, bool instant){
		Color tintColor;

		switch(state) {
		case SelectionState.Normal:
			tintColor = colors.normalColor;
			break;
			
		case SelectionState.Highlighted:
			tintColor = colors.highlightedColor;
			break;

		case SelectionState.Pressed:
			tintColor = colors.pressedColor;
			break;
			
		case SelectionState.Disabled:
			tintColor = colors.disabledColor;
			break;

		default:
			tintColor = Color.black;
			break;
		}
		
		// While inactive nothing is tinted and no exception is thrown for unsupported transitions.
		if (gameObject.activeInHierarchy) {
			switch(transition) {
			case Transition.ColorTint:
				ColorTween(tintColor * colors.colorMultiplier, instant);
				break;

			default:
				throw new System.NotSupportedException();
			}
		}
	}
	
	private void ColorTween(Color targetColor, bool instant){
		if(targetGraphic == null) {
			return;
		}

		foreach(Graphic graphic in Graphics) {
			// An instant transition uses duration 0. Both flags are true, so the fade ignores
			// timeScale and also changes alpha.
			graphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
		}
	}
}
