/*
 * Plays the roulette sounds through two AudioSources: wheelSpinSound carries the wheel clip, which
 * StartWheelSpin and StopWheelSpin start and stop, while effectsAudioSource fires one-shot clips.
 * PlayMusic picks those clips from a GameUtil.Music value, and PlayNumberSounds picks them by
 * index. Callers only name an event; the mapping from event to clip lives entirely in the switch
 * here. An editor-only step in OnDrawGizmos copies the inspector references onto a
 * EuropeanRoulette2.AudioManager_RT on the same GameObject.
 */
using UnityEngine;

namespace AmericanRoulette
{
	public class AudioManager_RT : MonoBehaviour {
		public AudioSource wheelSpinSound;
		[Space]
		public AudioClip chipClip;
		public AudioClip lastChanceClip;
		public AudioClip winClip;
		public AudioClip undoClip;
		public AudioClip buttonClip;
		public AudioClip coinClip;
		public AudioClip noMoreBetClip;
		public AudioClip placeYourBet;

		[Space]
		public AudioSource effectsAudioSource;
		public AudioClip wheelR;
		/// <summary>
		/// PlayNumberSounds indexes this directly, so it needs an entry for every index a caller
		/// passes; an index outside the array throws IndexOutOfRangeException.
		/// </summary>
		public AudioClip[] numberClips;

		public AudioClip red;
		public AudioClip black;
		public AudioClip green;
		public AudioClip winClipR;
		public AudioClip noWinClipR;




		public bool copy;
		 public void StartWheelSpin()
        {
			// The clip is assigned before Play, so the spin source always plays wheelR, whatever
			// clip it held in the inspector.
			wheelSpinSound.clip=wheelR;
			wheelSpinSound.Play();
        }
		public void StopWheelSpin()
        {
			wheelSpinSound.Stop();
        }
		public void PlayMusic(GameUtil.Music music)
		{
			// A Music value with no case here plays nothing.
			switch (music) {
			case GameUtil.Music.BUTTON:
				effectsAudioSource.PlayOneShot (buttonClip);
				break;
			case GameUtil.Music.CHIPS:
				effectsAudioSource.PlayOneShot (chipClip);
				break;
			case GameUtil.Music.UNDO:
				effectsAudioSource.PlayOneShot (undoClip);
				break;
			case GameUtil.Music.WHEEL_SPIN:
				effectsAudioSource.PlayOneShot (wheelR);
				break;
			case GameUtil.Music.FINAL_CHANCE:
				effectsAudioSource.PlayOneShot (lastChanceClip);
				break;
			case GameUtil.Music.WIN:
				effectsAudioSource.PlayOneShot (winClipR);
				break;
			case GameUtil.Music.NO_WIN:
				effectsAudioSource.PlayOneShot (noWinClipR);
				break;
			case GameUtil.Music.COIN_ANIMATION:
				effectsAudioSource.PlayOneShot (coinClip);
				break;
			case GameUtil.Music.NO_MORE_BET:
				effectsAudioSource.PlayOneShot (noMoreBetClip);
				break;
			case GameUtil.Music.PLACE_BETS:
				effectsAudioSource.PlayOneShot (placeYourBet);
				break;
			case GameUtil.Music.RED:
				effectsAudioSource.PlayOneShot (red);
				break;
			case GameUtil.Music.BLACK:
				effectsAudioSource.PlayOneShot (black);
				break;
			case GameUtil.Music.GREEN:
				effectsAudioSource.PlayOneShot (green);
				break;
			}
		}

		public void PlayNumberSounds(int index)
		{
			effectsAudioSource.PlayOneShot (numberClips[index]);
		}

		public void Mute(bool mute) 
		{
			effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            // Stop runs whatever the flag is, so a spin in progress is cut off on every call.
            wheelSpinSound.Stop();
		}

		void OnDrawGizmos()
		{
			// When copy is ticked in the inspector, the next gizmo draw adds the EuropeanRoulette2
			// component and hands it the same references. The numberClips array is shared, not
			// duplicated. copy is then cleared, so only one component is added.
			if(copy)
			{
				EuropeanRoulette2.AudioManager_RT newSkin = gameObject.AddComponent<EuropeanRoulette2.AudioManager_RT> ();
				newSkin.wheelSpinSound = wheelSpinSound;
				newSkin.chipClip = chipClip;
				newSkin.lastChanceClip = lastChanceClip;
				newSkin.winClip = winClip;
				newSkin.undoClip = undoClip;
				newSkin.buttonClip = buttonClip;
				newSkin.coinClip = coinClip;
				newSkin.noMoreBetClip = noMoreBetClip;
				newSkin.placeYourBet = placeYourBet;
				newSkin.effectsAudioSource = effectsAudioSource;
				newSkin.wheelR = wheelR;					

				newSkin.numberClips = numberClips;
				newSkin.red = red;
				newSkin.black = black;
				newSkin.green = green;

				newSkin.winClipR = winClipR;
				newSkin.noWinClipR = noWinClipR;
				copy = false;
			}		
		}


	}
}
