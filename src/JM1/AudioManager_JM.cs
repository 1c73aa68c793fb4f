using UnityEngine;

namespace JM1
{
    /// <summary>
    /// As FC1's AudioManager_FC: the rolling dice loop on one source, short effects on another,
    /// and the bonus spinner's loop on a third, which BonusSpinnerJM starts and GameJM stops.
    /// </summary>
    public class AudioManager_JM : MonoBehaviour
    {
        public AudioSource wheelSpinSound;
        public AudioSource bonusSpinner;

        [Space]
        public AudioClip wheel1Clip;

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

        public void StartWheelSpin()
        {
            wheelSpinSound.clip = wheel1Clip;
            wheelSpinSound.Play();
        }

        public void StopWheelSpin()
        {
            wheelSpinSound.Stop();
        }

        /// <summary>
        /// Effects use PlayOneShot so several can overlap.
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
            }
        }

        /// <summary>
        /// The flag is inverted as in AudioManager_FC: true unmutes the sources and false mutes
        /// them. Either way the dice loop stops.
        /// </summary>
        public void Mute(bool mute)
        {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            bonusSpinner.mute = !mute;
            wheelSpinSound.Stop();
        }
    }
}
