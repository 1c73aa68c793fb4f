/*
 * Plays the game's sounds through two AudioSources. wheelSpinSound carries the wheel clip, which
 * is started and stopped explicitly. effectsAudioSource fires one-shot clips, picked either by a
 * GameUtil.Music value in PlayMusic or by index in PlayNumberSounds. Mute acts on both sources at
 * once.
 */
using UnityEngine;

namespace EuropeanRoulette2
{
    public class AudioManager_RT : MonoBehaviour
    {
        #region fields
        /// <summary>
        /// Separate source for the wheel clip, so it can be stopped without cutting off one-shot
        /// effects playing on effectsAudioSource.
        /// </summary>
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
        public AudioClip[] numberClips;
        public AudioClip red;
        public AudioClip black;
        public AudioClip green;
        public AudioClip winClipR;
        public AudioClip noWinClipR;
        #endregion
        #region methods
        /// <summary>
        /// Assigns wheelR before every Play, so this source always plays the wheel clip and
        /// restarts it from the beginning if it was already playing.
        /// </summary>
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
            // Each value maps to exactly one clip; a value with no case here plays nothing.
            // WHEEL_SPIN plays wheelR as a one-shot that StopWheelSpin cannot stop, and WIN and
            // NO_WIN use winClipR and noWinClipR.
            switch (music)
            {
                case GameUtil.Music.BUTTON:
                    effectsAudioSource.PlayOneShot(buttonClip);
                    break;
                case GameUtil.Music.CHIPS:
                    effectsAudioSource.PlayOneShot(chipClip);
                    break;
                case GameUtil.Music.UNDO:
                    effectsAudioSource.PlayOneShot(undoClip);
                    break;
                case GameUtil.Music.WHEEL_SPIN:
                    effectsAudioSource.PlayOneShot(wheelR);
                    break;
                case GameUtil.Music.FINAL_CHANCE:
                    effectsAudioSource.PlayOneShot(lastChanceClip);
                    break;
                case GameUtil.Music.WIN:
                    effectsAudioSource.PlayOneShot(winClipR);
                    break;
                case GameUtil.Music.NO_WIN:
                    effectsAudioSource.PlayOneShot(noWinClipR);
                    break;
                case GameUtil.Music.COIN_ANIMATION:
                    effectsAudioSource.PlayOneShot(coinClip);
                    break;
                case GameUtil.Music.NO_MORE_BET:
                    effectsAudioSource.PlayOneShot(noMoreBetClip);
                    break;
                case GameUtil.Music.PLACE_BETS:
                    effectsAudioSource.PlayOneShot(placeYourBet);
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
            }
        }

        /// <summary>
        /// index must lie within numberClips, otherwise the array access throws.
        /// </summary>
        public void PlayNumberSounds(int index)
        {
            effectsAudioSource.PlayOneShot(numberClips[index]);
        }

        /// <summary>
        /// Each source's mute flag is set to the negation of the argument, so Mute(true) unmutes
        /// and Mute(false) mutes. The spin sound is stopped either way and is not restarted here.
        /// </summary>
        public void Mute(bool mute)
        {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            wheelSpinSound.Stop();
        }
        #endregion
    }
}
