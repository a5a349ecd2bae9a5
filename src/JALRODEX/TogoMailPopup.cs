using UnityEngine;
using UnityEngine.UI;
using System;

namespace JALRODEX
{
	/// <summary>
	/// "Sent to your mailbox" popup: lists the rewards just earned (one UIItem and caption each). OK runs the action
	/// given by SetMethod, or closes the popup when none was given.
	/// </summary>
	public class TogoMailPopup : MonoBehaviour
	{
		private const int RewardItemSize = 90;

		[SerializeField]
		private Text _title;
		[SerializeField]
		private RectTransform _itemsRoot;
		[SerializeField]
		private GameObject _captionPrefab;

		private static TogoMailPopup _instance;
		private Action _okAction;

		public static TogoMailPopup Instance
		{
			get { return _instance; }
		}

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		/// <summary>
		/// A null title keeps the prefab's own.
		/// </summary>
		public void Activate(CommonItem[] items, string title)
		{
			_okAction = null;
			if (title != null)
				_title.text = title;

			for (int i = 0; i < items.Length; i++)
			{
				CommonItem reward = items[i];
				UIItem uiItem;
				if (reward.Type == CommonRewardType.Item)
					uiItem = Items.CreateItem(reward.Value, RewardItemSize, RewardItemSize, _itemsRoot);
				else
					uiItem = Items.CreateItem(0, RewardItemSize, RewardItemSize, _itemsRoot, true, true, Items.GetIconSpriteNameForTogoMail(reward.Type, reward.Value));

				GameObject caption = AppHelper.AddChild(uiItem.gameObject, _captionPrefab);
				caption.GetComponent<Text>().text = GetCaption(reward);
			}

			gameObject.SetActive(true);
		}

		/// <summary>
		/// Item, draw and icon rewards carry their table index in Value; the others carry an amount.
		/// </summary>
		private static string GetCaption(CommonItem reward)
		{
			switch (reward.Type)
			{
				case CommonRewardType.Item:
				case CommonRewardType.Gacha:
				case CommonRewardType.CharacterIcon:
					return Items.GetRewardName(reward.Type, reward.Value);
			}
			return Items.GetRewardName(reward.Type) + " x" + reward.Value;
		}

		public void SetMethod(Action okAction)
		{
			_okAction = okAction;
		}

		public void OnOkButton()
		{
			if (_okAction != null)
				_okAction();
			else
				DestroyPopup();
		}

		public void DestroyPopup()
		{
			Destroy(gameObject);
		}
	}
}
