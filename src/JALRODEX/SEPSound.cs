/*
 * Plays the definition's sound on a player's first idle audio slot; characters that are not
 * players get no sound. Volume is the SE volume from SoundManager times SelectPlayerVolume for the
 * selected player, or times PartyPlayerVolume for any other player, and mute follows the SE mute
 * setting. If all slots are busy, nothing plays.
 */
using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Sound Skill Event Processor
	public class SEPSound : SEPFoundation
	{
		SEDSound _definition;

		public SEPSound(SEDSound definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDSound Definition {
			get { return _definition; }
		}

		public override void PrepareDoing(SkillUser user)
		{
			if (!user.IsPlayer()) {
				return;
			}

			Player player = user as Player;
			if (player.SoundData != null) {
				// SoundData must have at least maxSoundAmount entries.
				for (int i = 0; i < player.maxSoundAmount; ++i) {
					bool isPlaying = player.SoundData [i].audio.isPlaying;
					if (!isPlaying) {
						// The clip is loaded again for each idle slot tried, so a failed load is
						// retried on the next idle slot.
						player.SoundData [i].audio.clip = AssetBundleLoader.Instance.LoadSound (Definition.Name);
						if (player.SoundData [i].audio.clip != null) {
							float volume = 0f;
							// Example: an SE volume of 0.8 and a SelectPlayerVolume of 0.5 give
							// 0.4.
							if (BattleManager.Instance != null && BattleManager.Instance.GetSelectedPlayer() == user) {
								volume = SoundManager.Instance.GetSoundVolume (SoundType.SE) * Definition.SelectPlayerVolume;
							} else {
								volume = SoundManager.Instance.GetSoundVolume (SoundType.SE) * Definition.PartyPlayerVolume;
							}
							player.SoundData [i].audio.volume = volume;
							player.SoundData [i].audio.mute = SoundManager.Instance.IsMutedSound (SoundType.SE);
							player.SoundData [i].audio.Play ();
							// Stops after the first slot that plays, so one call plays the sound
							// at most once.
							break;
						} else {
							// If loading fails, that slot's clip is left null and the loop moves
							// on to the next idle slot.
							Debug.Log ("Not Found Sound File : " + Definition.Name);
						}
					}
				}
			}
		}
	}
}
