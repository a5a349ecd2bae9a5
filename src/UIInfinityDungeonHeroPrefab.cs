/*
 * One party member card in the infinity dungeon info window. SetHero binds the card to
 * Players.Selfs[partyIndex] and fills its portrait, level, name, class, reinforce and fatigue
 * cost. A click reports the character's definition index to the lobby's dungeon info panel. The
 * index and power getters require SetHero to have run first.
 */
using UnityEngine;
using UnityEngine.UI;


// 무한 던전 정보 창의 선택창 파티원
public class UIInfinityDungeonHeroPrefab : MonoBehaviour 
{
	[SerializeField] private Image _heroImage;
	[SerializeField] private Text _heroLv;
	[SerializeField] private Text _heroName;
	[SerializeField] private Image _heroClass;
	[SerializeField] private Text _heroReinforce;
	[SerializeField] private Text _fatigabilityValue;
	[SerializeField] private Text _fatigabilityText;
	[SerializeField] private GameObject _selectObj;
	
	private JALRODEX.PlayerInfo _playerInfo;

	public int GetPlayerIndex { get { return _playerInfo.Definition.Index; } }
	public int GetPlayerAttackPower { get { return _playerInfo.CalculatePower(false); } }

	public void SetHero(int partyIndex)
	{
		_playerInfo = JALRODEX.Players.Selfs[partyIndex];
		
		_heroImage.sprite = _playerInfo.CardFace;
		_heroLv.text = "<color=#F7FE2E>Lv. </color>" + _playerInfo.Level.ToString();
		_heroName.text = _playerInfo.Definition.Name;
		_heroClass.sprite = _playerInfo.GetClassIcon();
		// Reinforce 0 shows nothing, and 3 shows "+3".
		if(_playerInfo.Reinforce == 0) { _heroReinforce.text = string.Empty; }
		else { _heroReinforce.text = "+" + _playerInfo.Reinforce.ToString(); }
		_fatigabilityText.text = Tables.Instance.GetString(745019);
		_fatigabilityValue.text = _playerInfo.ConsumeFatigability.ToString();
	}

	public void SetSelectHero(bool isSelect)
	{
		_selectObj.SetActive(isSelect);
	}

	// 캐릭터 선택
	public void OnClickThis()
	{
		// Sends the definition index, not the party slot used in SetHero.
		JALRODEX.LobbyManager.Instance.InfinityDungeon.GetInfinityDungeonInfo.OnClickedHero(GetPlayerIndex);
	}
}
