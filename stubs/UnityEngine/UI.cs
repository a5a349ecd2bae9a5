// Part of the stand-in for the Unity engine: the uGUI components, holding values; their events invoke listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		private void OnEnable()
		{
			current = this;
		}

		private void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}

		/// <summary>
		/// Always false in this stub, since nothing is raycast. Unity reports whether the pointer
		/// is over a UI object.
		/// </summary>
		public bool IsPointerOverGameObject(int pointerId = -1)
		{
			return false;
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		private Color _color = Color.white;

		public virtual Color color { get { return _color; } set { _color = value; } }
		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		/// <summary>
		/// The colour stays as it is here. Unity fades the graphic's rendered colour to the target
		/// over the duration.
		/// </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		private float _fillAmount = 1f;

		public Sprite sprite { get; set; }
		public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }

		public void SetNativeSize()
		{
			if (sprite != null)
			{
				rectTransform.sizeDelta = sprite.rect.size;
			}
		}
	}

	public class Text : MaskableGraphic
	{
		private string _text = "";

		public string text { get { return _text; } set { _text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMaxSize { get; set; } = 40;

		// Nothing is laid out: an estimate from the text, half a font size a character, wrapped at the rect's width.
		public float preferredHeight
		{
			get
			{
				float width = rectTransform.rect.width;
				int lines = 0;
				foreach (string line in _text.Split('\n'))
				{
					lines += width > 0f ? Math.Max(1, (int)Math.Ceiling(line.Length * fontSize * 0.5f / width)) : 1;
				}
				return lines * fontSize;
			}
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Outline : Shadow
	{
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class InputField : Selectable
	{
		private string _text = "";

		public string text { get { return _text; } set { _text = value ?? ""; } }
	}

	public class Selectable : UIBehaviour
	{
		private bool _interactable = true;

		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation
		}

		protected enum SelectionState
		{
			Normal,
			Highlighted,
			Pressed,
			Disabled
		}

		public Transition transition { get; set; } = Transition.ColorTint;
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f };
		public SpriteState spriteState { get; set; }
		public Graphic targetGraphic { get; set; }

		public Image image
		{
			get { return targetGraphic as Image; }
			set { targetGraphic = value; }
		}

		public bool interactable
		{
			get { return _interactable; }
			set
			{
				if (_interactable != value)
				{
					_interactable = value;
					DoStateTransition(value ? SelectionState.Normal : SelectionState.Disabled, false);
				}
			}
		}

		/// <summary>
		/// Does nothing here, so no tint or sprite swap follows a state change. Unity applies the
		/// transition set on the Selectable.
		/// </summary>
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		/// <summary>
		/// Setting it notifies nobody in this stub. Unity's Toggle raises onValueChanged when the
		/// value changes.
		/// </summary>
		public bool isOn { get; set; }
	}

	public class Slider : Selectable
	{
		private float _value;

		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;

		public float value
		{
			get { return _value; }
			set { _value = Mathf.Clamp(value, minValue, maxValue); }
		}
	}

	public class ScrollRect : UIBehaviour
	{
		private Vector2 _normalizedPosition;

		public RectTransform content { get; set; }

		/// <summary>
		/// The value is only stored here. Unity also moves the content to match it.
		/// </summary>
		public Vector2 normalizedPosition
		{
			get { return _normalizedPosition; }
			set { _normalizedPosition = value; }
		}

		public float horizontalNormalizedPosition
		{
			get { return _normalizedPosition.x; }
			set { normalizedPosition = new Vector2(value, _normalizedPosition.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return _normalizedPosition.y; }
			set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
		}

		// Nothing scrolls on its own here, so there is no movement to stop.
		public void StopMovement()
		{
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public class LayoutElement : UIBehaviour
	{
		public float preferredWidth { get; set; } = -1f;
		public float preferredHeight { get; set; } = -1f;
	}

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}
}
