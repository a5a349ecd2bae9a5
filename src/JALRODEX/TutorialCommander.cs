using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// Draws a tutorial step on the screen: boxes of text, arrows, images, the blocking cover with its
	/// holes (TutorialRender), the next text, the skip button, the select effect and the nickname popup,
	/// each an object under one root that DestroyChildren clears, with the cover.
	/// </summary>
	public class TutorialCommander
	{
		private static TutorialCommander _instance;

		private GameObject _root;
		private List<GameObject> _children = new List<GameObject>();
		private GameObject _nickNamePopup;
		private TutorialRender _cover;

		public static TutorialCommander Instance
		{
			get
			{
				if (_instance == null || _instance._root == null)
				{
					_instance = new TutorialCommander();
				}
				return _instance;
			}
		}

		public TutorialCommander()
		{
			_root = new GameObject("TutorialCommander");
			_instance = this;
		}

		public void SetResolution()
		{
			_root.transform.localScale = Vector3.one;
		}

		public void CreateDesc(Vector2[] min, Vector2[] max, int[] textIds, TextAnchor anchor)
		{
			for (int i = 0; i < textIds.Length && i < min.Length && i < max.Length; i++)
			{
				Text text = Create<Text>("Desc", (min[i] + max[i]) * 0.5f);
				text.text = Tables.Instance.GetString(textIds[i]);
				text.alignment = anchor;
			}
		}

		public void CreateArrow(Vector2[] start, Vector2[] end)
		{
			for (int i = 0; i < start.Length && i < end.Length; i++)
			{
				Image arrow = Create<Image>("Arrow", end[i]);
				Vector2 dir = end[i] - start[i];
				arrow.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
			}
		}

		public void CreateImage(Vector2[] min, Vector2[] max, string[] spriteNames)
		{
			for (int i = 0; i < spriteNames.Length && i < min.Length && i < max.Length; i++)
			{
				Create<Image>("Image", (min[i] + max[i]) * 0.5f).sprite = AssetBundleLoader.Instance.LoadSprite(spriteNames[i]);
			}
		}

		// The dark cover (TutorialRender) with the step's holes cut in it; its button takes the step's tap, and with
		// bBlockAll unset the touches through the holes reach the screen below.
		public void CreateHoleBlock(int[] holeTypes, Vector2[] min, Vector2[] max, bool bBlockAll)
		{
			TutorialRender.Instance.RenderCorver(holeTypes, min, max);
			_cover = TutorialRender.Instance;
			_cover.button.interactable = bBlockAll;
		}

		public void CreateNextText(Vector2 position)
		{
			Create<Text>("NextText", position).text = Tables.Instance.GetString(1000);
		}

		// A skip value of 0 means the step cannot be skipped.
		public void CreateSkipButton(int skip)
		{
			if (skip != 0 && TutorialManager.Instance != null)
			{
				Create<Button>("SkipButton", Vector2.zero).onClick.AddListener(TutorialManager.Instance.OnClickSkipButton);
			}
		}

		public Button CreateSelectEffect(Vector2 position)
		{
			return Create<Button>("SelectEffect", position);
		}

		public void CreateNickNamePopup()
		{
			if (_nickNamePopup == null)
			{
				_nickNamePopup = PopupControl.Instance.PopupCreation("UINickNameInputPopup");
			}
		}

		public void DestroyNickNamePopup()
		{
			if (_nickNamePopup != null)
			{
				Object.Destroy(_nickNamePopup);
				_nickNamePopup = null;
			}
		}

		public void DestroyChildren()
		{
			for (int i = 0; i < _children.Count; i++)
			{
				if (_children[i] != null)
				{
					Object.Destroy(_children[i]);
				}
			}
			_children.Clear();
			if (_cover != null)
			{
				TutorialRender.Remove();
				_cover = null;
			}
		}

		private T Create<T>(string name, Vector2 position) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(_root.transform);
			go.transform.localPosition = position;
			_children.Add(go);
			return go.AddComponent<T>();
		}
	}
}
