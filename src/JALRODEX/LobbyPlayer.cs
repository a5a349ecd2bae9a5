/*
 * Builds and animates a character shown in the lobby. Create looks up the player and costume rows
 * and loads the prefab named "Lobby_" plus the costume path. It instantiates that prefab and
 * equips either the item weapon or a costume weapon. Update switches between two extra idle clips
 * every 7 to 15 seconds, and CallChangeAniamtion does the same on demand, then plays the matching
 * voice line.
 */
namespace JALRODEX
{
	using UnityEngine;

	public class LobbyPlayer : MonoBehaviour
	{
		[SerializeField]
		private Transform _transform;
		[SerializeField]
		private SimpleAnimator _animator;
		[SerializeField]
		private Transform _cameraRotationPivot;
		[SerializeField]
		private Transform _cameraPositionPivot;
		[SerializeField]
		public WeaponSlot _weaponSlot;

		private float _accruedTime;
		private float _destTime;
		private int _currentAnimIndex;
		private int _preAnimIndex;
		private int _prePalyingVoiceSound;

		private int _playerIndex;

		/// <summary>
		/// Cycled in order, with the index going back to 0 after the last entry.
		/// </summary>
		private static readonly string[] Animations = { "idle_extra1", "idle_extra2" };

		public Transform Transform
		{
			get
			{
				return _transform;
			}
		}

		private void Awake()
		{
			useGUILayout = false;
			if (_transform == null)
			{
				_transform = GetComponent<Transform>();
				if (_transform == null)
				{
					AppHelper.Quit("Failed: _transform = GetComponent<Transform>()");
					return;
				}
			}
		}

		private void Start()
		{
			// With bInit true, only the timer is started and no clip is played.
			ChangeAniamtion( true );
		}
		private void Update()
		{
			_accruedTime += Time.deltaTime;

			if (_accruedTime >= _destTime)
			{
				ChangeAniamtion( false );
			}
		}

		private void ChangeAniamtion(bool bInit)
		{
			// Every call draws a new wait of 7 to 15 seconds and restarts the timer, even when no
			// clip ends up changing.
			_destTime = Random.Range(7f, 15f );
			_accruedTime = 0f;

			if (bInit == false)
			{
				bool play = false;

				// Advances only after the current extra clip has finished. For example, index 1
				// wraps to 0 and plays "idle_extra1"; otherwise _preAnimIndex becomes -1.
				if( _animator.IsPlaying(Animations[_currentAnimIndex]) == false )
				{
					play = true;
				}

				if (play)
				{
					_preAnimIndex = _currentAnimIndex;
					_currentAnimIndex++;
					_currentAnimIndex = _currentAnimIndex >= Animations.Length ? 0 : _currentAnimIndex;
					_animator.Play( Animations[_currentAnimIndex]);
				}
				else 
				{
					_preAnimIndex = -1;
				}
			}                       
		}

		public void EquipWeapon(Item weapon)
		{
			// A null weapon or a failed equip ends the app through AppHelper.Quit.
			if (weapon == null || false== _weaponSlot.Equip(weapon) )
			{
				AppHelper.Quit("Failed: _weaponSlot.Equip(" + (weapon == null ? "Null weapon": weapon.Name) + ")");
				return;
			}
		}
		public void EquipCostumeWeapon(int index)
		{
			if (false == _weaponSlot.EquipCostume(index))
			{
				return;
			}
		}

		public void SetCameraPivots()
		{
		}

		public static LobbyPlayer Create(PlayerInfo self)
		{
			int i = self.Definition.Index;
			TRPlayer player = Tables.Instance.GetPlayer(i);

			if (null == player)
			{
				return null;
			}

			TRCostume costume = Tables.Instance.GetCostume(self.MountCostumeIndex);

			// Only the costume path selects the prefab; the player row's Path is used just as the
			// instance name.
			GameObject prefab = AssetBundleLoader.Instance.LoadUnit("Lobby_" + costume.Path);

			if( prefab == null )
				return null;

			GameObject go = Object.Instantiate(prefab) as GameObject;
			if( null == go )
			{
				return null;
			}

			go.name = player.Path;
			LobbyPlayer lobbyPlayer = go.GetComponent<LobbyPlayer>();
			if( null == lobbyPlayer )
				return null;
           
			// An index whose remainder mod 100 is 1, such as 1, 101 or 201, equips the item
			// weapon; any other index equips that costume weapon.
			if (self.MountCostumeWeaponIndex % 100 == 1)
				lobbyPlayer.EquipWeapon(self.GetItem(ItemType.Weapon));
			else
				lobbyPlayer.EquipCostumeWeapon(self.MountCostumeWeaponIndex);

			return lobbyPlayer;
		}

		public void SetPlayerIndex(int index)
		{
			_playerIndex = index;
		}

		public void CallChangeAniamtion()
		{
			ChangeAniamtion(false);
			CallPlayrLobbyPlayerSound();
		}

		public void CallPlayrLobbyPlayerSound()
		{
			// A value of -1 means the last ChangeAniamtion played nothing, so no voice is played.
			if(_preAnimIndex == -1)
				return;

			string anim = Tables.Instance.GetSoundName(PlayerSoundType.LobbyIdle, _playerIndex, _currentAnimIndex);
			float delay = Tables.Instance.GetSoundDelay(PlayerSoundType.LobbyIdle, _playerIndex, _currentAnimIndex);

			// An empty name from the table means the clip has no voice.
			if (anim != string.Empty)
			{
				SoundManager.Instance.StopVoiceSound();
				SoundManager.Instance.PlayVoiceSound(anim, delay);
			}
		}
	}
}
