/*
 * Plays roulette sounds through two sources. wheelSpinSound carries the wheel sound, getting the
 * wheelR clip on each StartWheelSpin. effectsAudioSource plays one-shot effects picked by a
 * GameUtil.Music value or by result number. PlayMusic plays nothing for a Music value not listed
 * in its switch. One-shots on the effects source can overlap each other and the wheel sound.
 */
using UnityEngine;

namespace RT3
{
	public class AudioManager_RT3 : MonoBehaviour {
        public AudioSource wheelSpinSound;
        [Space]
        public AudioClip buttonClip;
        public AudioClip undoClip;
        public AudioClip chipClip;
        [Space]

        public AudioSource effectsAudioSource;
        public AudioClip wheelR;
        /// <summary>
        /// PlayNumberSounds uses the result number as a direct index, so clip n must voice number
        /// n. An index outside the array throws.
        /// </summary>
        public AudioClip[] numberClips;

        public AudioClip red, black, green, even, odd;

        public AudioClip winClipR, noWinClipR, playPlease, sec30left, noMoreBet2;

        public void StartWheelSpin()
        {
            wheelSpinSound.clip = wheelR;
            wheelSpinSound.Play();
        }

        public void StopWheelSpin()
        {
            wheelSpinSound.Stop();
        }

        public void PlayMusic(GameUtil.Music music)
        {
            switch (music)
            {
                case GameUtil.Music.BUTTON:
                    effectsAudioSource.PlayOneShot(buttonClip);
                    break;
                case GameUtil.Music.UNDO:
                    effectsAudioSource.PlayOneShot(undoClip);
                    break;
                case GameUtil.Music.CHIPS:
                    effectsAudioSource.PlayOneShot(chipClip);
                    break;
                case GameUtil.Music.WHEEL_SPIN:
                    // This plays the wheel clip as a one-shot on the effects source, separately
                    // from the wheelSpinSound source.
                    effectsAudioSource.PlayOneShot(wheelR);
                    break;
                case GameUtil.Music.WIN:
                    effectsAudioSource.PlayOneShot(winClipR);
                    break;
                case GameUtil.Music.NO_WIN:
                    effectsAudioSource.PlayOneShot(noWinClipR);
                    break;
                case GameUtil.Music.RED:
                    effectsAudioSource.PlayOneShot(red);
                    break;
                case GameUtil.Music.BLACK:
                    effectsAudioSource.PlayOneShot(black);
                    break;
                case GameUtil.Music.GREEN:
                    effectsAudioSource.PlayOneShot(green);
                    break;
                case GameUtil.Music.ODD:
                    effectsAudioSource.PlayOneShot(odd);
                    break;
                case GameUtil.Music.EVEN:
                    effectsAudioSource.PlayOneShot(even);
                    break;
                case GameUtil.Music.SEC30:
                    effectsAudioSource.PlayOneShot(sec30left);
                    break;
                case GameUtil.Music.PLAY_PLEASE:
                    effectsAudioSource.PlayOneShot(playPlease);
                    break;
                case GameUtil.Music.NO_MORE_BET_2:
                    effectsAudioSource.PlayOneShot(noMoreBet2);
                    break;
            }

        }

        public void PlayNumberSounds(int index)
        {
            effectsAudioSource.PlayOneShot(numberClips[index]);
        }

        public void Mute(bool mute)
        {
            // The argument is inverted: Mute(true) turns sound on and Mute(false) mutes. Either
            // way the wheel sound stops, and it needs another StartWheelSpin to play again.
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            wheelSpinSound.Stop();
        }
    }
}
