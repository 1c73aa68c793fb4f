/*
 * Plays game audio through two sources. wheelSpinSound carries the wheel clip, started and stopped
 * on demand, and effectsAudioSource plays one-shot clips chosen from a GameUtil.Music value or a
 * number index. Mute switches both sources together and stops the wheel sound.
 */
using UnityEngine;
namespace RT5
{
    public class AudioManager_RT5 : MonoBehaviour
    {
        /// <summary>
        /// Dedicated to the wheel clip so it can be stopped on its own without cutting off effects.
        /// </summary>
        public AudioSource wheelSpinSound;
        [Space]
        public AudioClip buttonClip;
        public AudioClip undoClip;
        public AudioClip chipClip;

        [Space]
        public AudioSource effectsAudioSource;

        public AudioClip wheelR;
        public AudioClip[] numberClips;
        public AudioClip red;
        public AudioClip black;
        public AudioClip green;
        public AudioClip even;
        public AudioClip odd;

        public AudioClip winClipR;
        public AudioClip noWinClipR;
        public AudioClip playPlease;
        public AudioClip sec30left;
        public AudioClip noMoreBet2;

        public void StartWheelSpin()
        {
            wheelSpinSound.clip = wheelR;

            wheelSpinSound.Play();
        }

        public void StopWheelSpin()
        {
            wheelSpinSound.Stop();
        }

        /// <summary>
        /// Uses PlayOneShot, so effects can overlap each other; Music values with no case here play
        /// nothing.
        /// </summary>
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
                    // Plays the wheel clip as a one-shot on the effects source, independent of the
                    // wheelSpinSound started by StartWheelSpin.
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
        /// <summary>
        /// index must lie within numberClips.
        /// </summary>
        public void PlayNumberSounds(int index)
        {
            effectsAudioSource.PlayOneShot(numberClips[index]);
        }
        /// <summary>
        /// The argument is inverted: passing true unmutes both sources and passing false mutes
        /// them. The wheel sound is stopped either way.
        /// </summary>
        public void Mute(bool mute)
        {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            wheelSpinSound.Stop();
        }
    }
}
