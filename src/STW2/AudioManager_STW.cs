/*
 * Plays the game's sounds through two audio sources: a wheel source that is started and stopped on
 * demand, and an effects source that plays one-shot clips chosen by a GameUtil.Music value.
 * Callers pass a Music value to PlayMusic for effects. The wheel source is driven only through
 * StartWheelSpin, StopWheelSpin and Mute.
 */
using UnityEngine;
using STW2;
namespace STW2
{
    public class AudioManager_STW : MonoBehaviour
    {
        /// <summary>
        /// Kept apart from effectsAudioSource so the spin sound can be stopped on its own without
        /// cutting off effects that are playing.
        /// </summary>
        public AudioSource wheelSpinSound;

        [Space]
        public AudioClip wheel1Clip;

        public AudioClip afterSpinClip;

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

        /// <summary>
        /// Reassigns the clip on every call before playing, so the wheel source restarts wheel1Clip
        /// from its beginning each time.
        /// </summary>
        public void StartWheelSpin() {
            wheelSpinSound.clip = wheel1Clip;
            wheelSpinSound.Play();
        }

        public void StopWheelSpin() {
            wheelSpinSound.Stop();
        }

        /// <summary>
        /// Maps each Music value to its clip and plays it as a one-shot on the effects source, so
        /// overlapping effects don't cut each other off; a value without a case plays nothing.
        /// </summary>
        public void PlayMusic(GameUtil.Music music)
        {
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
                    effectsAudioSource.PlayOneShot(wheel1Clip);
                    break;

                case GameUtil.Music.FINAL_CHANCE:
                    effectsAudioSource.PlayOneShot(lastChanceClip);
                    break;

                case GameUtil.Music.WIN:
                    effectsAudioSource.PlayOneShot(winClip);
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
                case GameUtil.Music.AFTER_SPIN:
                    effectsAudioSource.PlayOneShot(afterSpinClip);
                    break;
            }
        }

        public void Mute(bool mute)
        {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            // Any spin sound in progress is stopped whenever this is called, whichever value is
            // passed.
            wheelSpinSound.Stop();
        }
    }
}
