/*
 * Renders one shop product card from a TRShop row. SetShopItem resets the card, applies each entry
 * of EventType to its matching BonusImage and BonusValue slot, and then shows the price unless a
 * free draw is ready. Update then recomputes the sale countdown every frame. While a free draw is
 * cooling down, Update also drives its gauge and switches the card to the free state once the
 * cooldown ends. ClickedBuyBtn hands the stored row to UIShop.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace JALRODEX
{
	public class UIShopContent : MonoBehaviour {
		private TRShop trShop;
		public Image Background;
		public Button ParchaseButton;
		public Text Title;
		public Image Icon;
		public Text Desc;
		public Image ResTypeIcon;
		public Text ResValue;
		public GameObject EventObj;
		public Image[] BonusImage;
		public Text[] BonusValue;
		public GameObject LimitGaugeObj;
		public Image LimitGauge;
		public Text LimitTime;
		public GameObject FreeGachaObj;
		public GameObject FreeGachaAbleObj;
		public GameObject FreeGachaDisableObj;
		public GameObject Judgement4StarObj;
		public Text AbleFreeText;
		public Text DisableFreeText;
		public Image FreeLimitGauge;
		public Text FreeLimitTime;
		public Text Judgement4StarText;
		public GameObject SoldoutObj;

		/// <summary>
		/// An EventStartDate equal to this value means the product has no time limit, so
		/// SetShopItem hides the limit gauge.
		/// </summary>
		private DateTime initDate = new DateTime (2000, 1, 1, 0, 0, 0);

		private Color32 blueColor = new Color32(0, 66, 129, 255);
		private Color32 brownColor = new Color32 (88, 58, 0, 255);
		private Color32 blueGreenColor = new Color32 (88, 233, 255, 255);

		/// <summary>
		/// Set true by SetFreeGacha(false) and cleared by SetFreeGacha(true); while true, Update
		/// tracks the cooldown that ends at freeGachaEndTime and lasts freeGachaWaitingTime
		/// seconds.
		/// </summary>
		private bool waitingFreeGacha;
		private DateTime freeGachaEndTime;
		private double freeGachaWaitingTime;

		void Update()
		{
			// Runs only after SetShopItem. The limit gauge and text are refreshed even when
			// LimitGaugeObj is hidden.
			if (trShop != null) 
			{
				//한정시간 갱신
				LimitGauge.fillAmount = GetLimitTimeRatio((float)trShop.EventStartDate.Ticks, (float)trShop.EventEndDate.Ticks);
				LimitTime.text = GetLimitTimeText (trShop.EventEndDate);

				if (waitingFreeGacha) 
				{
					// Both bounds are seconds since DateTime.MinValue, with the start taken as the
					// end minus the cooldown. For example, with a 3600 s cooldown and 900 s left,
					// the ratio is 0.25; once the end passes, the ratio clamps to 0 and the card
					// switches to free.
					var ratio = GetLimitTimeRatio (freeGachaEndTime.Subtract (DateTime.MinValue).TotalSeconds - freeGachaWaitingTime, 
						freeGachaEndTime.Subtract (DateTime.MinValue).TotalSeconds);

					if (ratio == 0) 
					{
						SetFreeGacha (true);
					}
					else 
					{
						SetFreeLimitTime (ratio);
					}
				}
			}
		}

		public void SetShopItem(TRShop trShopTbl)
		{
			trShop = trShopTbl;

			// Equality with initDate means no time limit, so the limit gauge stays hidden.
			if (initDate == trShop.EventStartDate) 
			{
				LimitGaugeObj.SetActive (false);
			} 
			else 
			{
				LimitGauge.fillAmount = GetLimitTimeRatio ((float)trShop.EventStartDate.Ticks, (float)trShop.EventEndDate.Ticks);
				LimitTime.text = GetLimitTimeText (trShop.EventEndDate);
			}

			//배경 이미지
			Background.sprite = AssetBundleLoader.Instance.LoadSprite ("shop_panel_product");

			//구입 버튼 이미지
			ParchaseButton.GetComponent<Image> ().sprite = AssetBundleLoader.Instance.LoadSprite ("common_btn2");

			Title.text = trShop.ItemName;

			Icon.sprite = AssetBundleLoader.Instance.LoadSprite(trShop.ItemPath);

			Desc.text = trShop.ItemDesc;

			// Soldout, free-draw and 4-star markers are reset before the event loop because the
			// loop turns back on only the ones the current row needs.
			SoldoutObj.SetActive (false);
			FreeGachaObj.SetActive (false);
			Judgement4StarObj.SetActive (false);
			waitingFreeGacha = false;

			// Set only when a FreeGacha event is ready now; it suppresses the price display below.
			bool isFreeGacha = false;

			if (trShopTbl.EventFlag == 1)
				EventObj.SetActive (true);
			else
				EventObj.SetActive (false);

			//여러가지 이벤트가 있을수 있는 스트럭쳐임.
			for (int i = 0; i < trShop.EventType.Length; i++) 
			{
				switch ((ShopEventType)trShop.EventType [i]) 
				{
				case ShopEventType.None:
					BonusImage [i].gameObject.SetActive (false);
					break;
				case ShopEventType.Sale:
					BonusImage [i].sprite = AssetBundleLoader.Instance.LoadSprite ("shop_image_event_info1");
					BonusValue [i].text = trShop.EventValue [i] + "% \nSALE";

					// Two outline components are stacked for a heavier border around the bonus
					// text.
					for (int o = 0; o < 2; o++) 
					{
						Outline ol = BonusValue[i].gameObject.AddComponent<Outline>();
						ol.effectColor = brownColor;
					}



					break;
				case ShopEventType.LimitPurchase:
				case ShopEventType.MonthlyPurchase:
					{
						BonusImage [i].gameObject.SetActive (false);

						// Stays 0 when the history has no entry for this product, because
						// TryGetValue writes the default value.
						int cnt = 0;

						//구매한 갯수 체크
						Tables.Instance.GetShopTable ().Dic_ShopHistory.TryGetValue (trShop.Index, out cnt);

						//최대치 구한것보다 많으면 구매 버튼 비활성화
						if (cnt >= int.Parse(trShop.EventValue [i])) 
						{
							ParchaseButton.interactable = false;
							SoldoutObj.SetActive (true);
							Desc.text = Tables.Instance.GetString (26154);
						} 
						else 
						{
							Desc.text = string.Format (trShop.ItemDesc, cnt, trShop.EventValue [i]);
							Desc.color = blueGreenColor;
						}
						break;
					}
				case ShopEventType.Bonus:
					BonusImage [i].sprite = AssetBundleLoader.Instance.LoadSprite ("shop_image_event_info2");

					BonusValue [i].text = trShop.ItemCount.ToString () + " + " + trShop.EventValue [i];

					for (int o = 0; o < 2; o++) 
					{
						Outline ol = BonusValue[i].gameObject.AddComponent<Outline>();
						ol.effectColor = brownColor;
					}

					break;
				case ShopEventType.ChanceUP:
					BonusImage [i].sprite = AssetBundleLoader.Instance.LoadSprite ("shop_image_event_info3");

					//;가 붙어있으면 여러개 출력 해준다면..
					string[] datas = trShop.EventValue [i].Split (';');
					string eventstring = Tables.Instance.GetString (1100);

					for (int o = 0; o < datas.Length; o++) 
					{
						if (o != 0)
							eventstring += ",";

						eventstring += datas [o].Split ('|') [0];
					}

					eventstring += "\n" + Tables.Instance.GetString (238) + " UP";

					BonusValue [i].text = eventstring;

					for (int o = 0; o < 2; o++) 
					{
						Outline ol = BonusValue[i].gameObject.AddComponent<Outline>();
						ol.effectColor = blueColor;
					}

					break;
				case ShopEventType.FreeGacha:
					FreeGachaObj.SetActive (true);
					BonusImage [i].gameObject.SetActive (false);

					//무료뽑기가 유효한지 무료뽑기일 끝나는 시간표에따라 체크한다.
					if (Tables.Instance.GetShopTable ().Dic_ShopFreeGacha [trShop.Index].Ticks <= TimeHelper.Now.Ticks) 
					{
						isFreeGacha = true;
						SetFreeGacha (true);
					} 
					else 
					{
						SetFreeGacha (false);
					}
					break;
				case ShopEventType.Judgement4Star:
					BonusImage [i].gameObject.SetActive (false);
					Judgement4StarObj.SetActive (true);
					Judgement4StarText.text = Tables.Instance.GetString (26174);
					break;
				}
			}

			//무료 판매일때는 가격을 보여주지 않는다.
			if (!isFreeGacha) 
			{
				switch ((ShopGoodsType)trShop.ResType) 
				{
				case ShopGoodsType.Gold:
					ResTypeIcon.sprite =  AssetBundleLoader.Instance.LoadSprite ("shop_icon_gold1");
					break;
				case ShopGoodsType.Crystal:
					ResTypeIcon.sprite =  AssetBundleLoader.Instance.LoadSprite ("shop_diamond");
					break;
				case ShopGoodsType.Honor:
					ResTypeIcon.sprite =  AssetBundleLoader.Instance.LoadSprite ("topmenu_goods_honor");
					break;
				case ShopGoodsType.IAP:
					ResValue.text = trShop.ResValue.ToString ();
					ResTypeIcon.sprite =  AssetBundleLoader.Instance.LoadSprite ("shop_icon_money");
					break;
				}

				// Runs after every currency case, so the IAP case's own assignment ends with the
				// same text.
				ResValue.text = trShop.ResValue.ToString ();
			}

			// With a single event only slot 0 is used, so the second bonus image is hidden.
			if (trShop.EventType.Length == 1) 
			{
				BonusImage [1].gameObject.SetActive (false);
			}

			// For ResType 8, ResValue is matched against the Index of an event popup, and that
			// popup's first PurchasePrice replaces the shown price.
			if (trShop.ResType == 8) 
			{
				ServerPopupEvent[] popupEvents = Sharing.eventPopups;

				if (popupEvents != null) 
				{
					for (int i = 0; i < popupEvents.Length; i++) 
					{
						if (popupEvents [i].Index == trShop.ResValue) 
						{
							ResValue.text = string.Format("{0}", popupEvents [i].PurchasePrice[0]);
							break;
						}
					}
				}
			}

			UIHelper.FitImageImageSizeForSpriteWidth (ResTypeIcon);
			Icon.SetNativeSize ();
		}
		

		/// <summary>
		/// Passes whatever row SetShopItem last stored; before that call it is null.
		/// </summary>
		public void ClickedBuyBtn()
		{
			UIShop.Instance.OnPurchaseButtonClicked(trShop);
		}

		/// <summary>
		/// Computes (end - now) / (end - start), clamped below at 0 but not above. For example,
		/// start 0, end 100 and now 25 give 0.75.
		/// </summary>
		private float GetLimitTimeRatio(float startTick, float endTick)
		{
			//(끝 - 현재) / (끝 - 시작)
			float targetPos = ((endTick - TimeHelper.Now.Ticks) / (endTick - startTick));

			if (targetPos < 0)
				return 0;

			return targetPos;
		}


		/// <summary>
		/// Same formula, but with now expressed as seconds since DateTime.MinValue to match bounds
		/// given in seconds.
		/// </summary>
		private float GetLimitTimeRatio(double startTick, double endTick)
		{
			//(끝 - 현재) / (끝 - 시작)
			float targetPos = ((float)(endTick - TimeHelper.Now.Subtract (DateTime.MinValue).TotalSeconds) / (float)(endTick - startTick));

			if (targetPos < 0)
				return 0;

			return targetPos;
		}

		/// <summary>
		/// Once the end has passed, this also disables purchasing, and Update reapplies that every
		/// frame. Otherwise it shows days, hours and minutes with localized suffixes. For example,
		/// 1 day 3 h 5 min gives "01", end1, "03", end2, "05", end3. D2 sets only a minimum width,
		/// so 100 or more days show three digits.
		/// </summary>
		private string GetLimitTimeText(DateTime endTime)
		{
			string end1 = Tables.Instance.GetString (28007);
			string end2 = Tables.Instance.GetString (28008);
			string end3 = Tables.Instance.GetString (28009);

			if (endTime < TimeHelper.Now) 
			{
				SetDisablePurchase ();
				return "00" + end1 + "00" + end2 + "00" + end3;
			}

			TimeSpan time = endTime - TimeHelper.Now;

			return string.Format ("{0:D2}{1}{2:D2}{3}{4:D2}{5}", 
				time.Days, end1, time.Hours, end2, time.Minutes, end3);
		}

		private void SetDisablePurchase()
		{
			ParchaseButton.interactable = false;
			Desc.text = Tables.Instance.GetString (26154);
		}

		/// <summary>
		/// The true branch hides the currency icon, shows the free label and stops tracking the
		/// cooldown. The false branch restores the price display and starts the cooldown, reading
		/// its length in seconds from EventValue[0] and its end time from the shop table.
		/// </summary>
		private void SetFreeGacha(bool isAble)
		{
			if (isAble) 
			{
				FreeGachaAbleObj.SetActive (true);
				FreeGachaDisableObj.SetActive (false);
				ResTypeIcon.gameObject.SetActive (false);
				// Moves the price label to where the hidden currency icon's space is no longer
				// needed for the free text.
				ResValue.transform.localPosition = new Vector3 (0, 3, 0);
				ResValue.text = Tables.Instance.GetString (26171);
				AbleFreeText.text = Tables.Instance.GetString (26172);

				waitingFreeGacha = false;
			} 
			else 
			{
				FreeGachaAbleObj.SetActive (false);
				FreeGachaDisableObj.SetActive (true);
				ResTypeIcon.gameObject.SetActive (true);

				switch ((ShopGoodsType)trShop.ResType) 
				{
				case ShopGoodsType.Gold:
					ResTypeIcon.sprite =  AssetBundleLoader.Instance.LoadSprite ("shop_icon_gold1");
					break;
				case ShopGoodsType.Crystal:
					ResTypeIcon.sprite =  AssetBundleLoader.Instance.LoadSprite ("shop_diamond");
					break;
				case ShopGoodsType.Honor:
					ResTypeIcon.sprite =  AssetBundleLoader.Instance.LoadSprite ("topmenu_goods_honor");
					break;
				case ShopGoodsType.IAP:
					ResValue.text = trShop.ResValue.ToString ();
					ResTypeIcon.sprite =  AssetBundleLoader.Instance.LoadSprite ("shop_icon_money");
					break;
				}

				ResValue.text = trShop.ResValue.ToString ();

				DisableFreeText.text = Tables.Instance.GetString (26173);
				freeGachaWaitingTime = double.Parse (trShop.EventValue [0]);
				freeGachaEndTime = Tables.Instance.GetShopTable ().Dic_ShopFreeGacha [trShop.Index];
				waitingFreeGacha = true;
			}
		}



		/// <summary>
		/// Called only by Update while the cooldown is running, with the ratio already computed
		/// there.
		/// </summary>
		private void SetFreeLimitTime(float ratio)
		{
			FreeLimitGauge.fillAmount = ratio;
			FreeLimitTime.text = GetFreeGachaLimitTimeText (freeGachaEndTime);
		}

		/// <summary>
		/// Works like GetLimitTimeText but leaves purchasing enabled when the end time has passed.
		/// </summary>
		private string GetFreeGachaLimitTimeText(DateTime endTime)
		{
			string end1 = Tables.Instance.GetString (28007);
			string end2 = Tables.Instance.GetString (28008);
			string end3 = Tables.Instance.GetString (28009);

			if (endTime < TimeHelper.Now) 
			{
				return "00" + end1 + "00" + end2 + "00" + end3;
			}

			TimeSpan time = endTime - TimeHelper.Now;

			return string.Format ("{0:D2}{1}{2:D2}{3}{4:D2}{5}", 
				time.Days, end1, time.Hours, end2, time.Minutes, end3);
		}
	}
}
