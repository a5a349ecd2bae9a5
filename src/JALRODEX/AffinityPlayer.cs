/*
 * Drives a hero model on the affinity screen. SetPlayerInfo stores the hero and equips its weapon,
 * then touch handlers play animations and voice lines looked up by the hero's definition index.
 * The particle starts with emission off and is switched through ActionThdamParticle. SetPlayerInfo
 * must run before any voice method, since those read _playerInfo.
 */
using UnityEngine;

using JALRODEX;

namespace JALRODEX
{
public class AffinityPlayer : MonoBehaviour 
{
	public PlayerInfo _playerInfo;

	public SimpleAnimator _animator;

	public ParticleSystem _thdamParticle;

	public WeaponSlot _weaponSlot;

    private string _affinityBreastAnimation = "affinity_breast";
    private string _affinityIdleAnimation   = "affinity_idle";
    private string _affinityHeadAnimation   = "affinity_head";




	void Awake()
	{
		useGUILayout = false;
	}

	// Use this for initialization
	void Start () 
	{
		_thdamParticle.enableEmission = false;
	}

    public void PlayHeadAnimation()
    {
    }

	public void SetPlayerInfo(PlayerInfo _info)
	{
		_playerInfo = _info;

		// 무기 장착!!
		_weaponSlot.Equip(_playerInfo.GetItem(ItemType.Weapon));
	}

	public void ActionThdamParticle(bool _value)
	{
		_thdamParticle.enableEmission = _value;
	}

    public void PlayAffinityIdle()
    {
        _animator.PlayNoCrossFade(_affinityIdleAnimation);
    }
    public void PlayAffinityHead()
    {
        _animator.Play(_affinityHeadAnimation);
    }

    public void PlayerBodyTouched()
    {
        _animator.Play(_affinityBreastAnimation);
        AffinityPlayerSoundPlay(PlayerSoundType.AffinityNegation);
    }

    /// <summary>
    /// Reads both name and delay from Tables with variant 0, and plays no voice when no name comes
    /// back.
    /// </summary>
    public void AffinityPlayerSoundPlay(PlayerSoundType type)
    {
        // 사운드 처리
        string soundName = Tables.Instance.GetSoundName(type, _playerInfo.Definition.Index, 0);
        float soundDelay = Tables.Instance.GetSoundDelay(type, _playerInfo.Definition.Index, 0);
        if(soundName != string.Empty)
        {
            SoundManager.Instance.PlayVoiceSound(soundName, soundDelay);
        }
    }
}
}
