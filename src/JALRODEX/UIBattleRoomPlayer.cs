/*
 * Shows one team-battle room slot from a PlayerInfo, or an empty waiting slot when it is null, and
 * swaps the ready or wait sprite when readiness changes. The slot with ThisUserNum 1 never has its
 * ready sprite changed by either method.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
public class UIBattleRoomPlayer : MonoBehaviour
{
	public GameObject	OnlineObj;
	public Image		CharIcon;
	public Text			CharLv;

	public Text			AttackPowerTitle;
	public Text			AttackPowerValue;

	public Text			CharName;

	public Image		ReadyImage;

	public int ThisUserNum;

	public void Show(PlayerInfo self)
	{
		// Font 0 from ControlTower is reapplied to the level and name texts on every Show, also
		// for an empty slot.
		SetFont();
		if (self == null)
		{
			OnlineObj.SetActive(false);

			// An empty slot always shows the wait sprite, never the ready one.
			if(ThisUserNum != 1)
				ReadyImage.sprite = AssetBundleLoader.Instance.LoadSprite("teambattle_room_wait_text");
		}
		else
		{
			OnlineObj.SetActive(true);

			if(ThisUserNum != 1)
			{		
				if(self.IsReady)
					ReadyImage.sprite = AssetBundleLoader.Instance.LoadSprite("teambattle_room_ready_text");
				else
					ReadyImage.sprite = AssetBundleLoader.Instance.LoadSprite("teambattle_room_wait_text");
			}

			CharIcon.sprite = AssetBundleLoader.Instance.LoadSprite("charimage_teambattle_img_" + self.Definition.Path);

			CharLv.text = "Lv. " + self.NetworkInfo.Level;

			AttackPowerTitle.text = Tables.Instance.GetString(610);
			AttackPowerValue.text = self.NetworkInfo.AttackPower.ToString();

			CharName.text = self.NetworkInfo.Nickname;
		}
	}

	private void SetFont()
	{
		var font = ControlTower.Instance.GetFont(0);
		CharLv.font   = font;
		CharName.font = font;
	}

	public void SetReady(bool isReady)
	{
		if(isReady)
		{
			if(ThisUserNum != 1)
				ReadyImage.sprite = AssetBundleLoader.Instance.LoadSprite("teambattle_room_ready_text");
		}
		else
		{
			if(ThisUserNum != 1)
				ReadyImage.sprite = AssetBundleLoader.Instance.LoadSprite("teambattle_room_wait_text");
		}
	}
}
}
