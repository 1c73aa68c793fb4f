using UnityEngine;

namespace ABC1
{
    /// <summary>
    /// Plays the looping dealing sound on one source and short effects on another; shaped like
    /// FC1's AudioManager_FC, with the info and wheel-stop clips the Andar Bahar games ask for.
    /// ABC_C uses it too.
    /// </summary>
    public class AudioManager_AB : MonoBehaviour
    {
        public AudioSource wheelSpinSound;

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
        public AudioClip infoClip;
        public AudioClip wheelStopClip;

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
        /// Effects use PlayOneShot so several can overlap; Music values with no case here play
        /// nothing.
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
                case GameUtil.Music.INFO:
                    effectsAudioSource.PlayOneShot(infoClip);
                    break;
                case GameUtil.Music.WHEEL_STOP:
                    effectsAudioSource.PlayOneShot(wheelStopClip);
                    break;
            }
        }

        /// <summary>
        /// As in AudioManager_FC the flag is inverted: true unmutes both sources, false mutes them;
        /// the dealing sound stops either way.
        /// </summary>
        public void Mute(bool mute)
        {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            wheelSpinSound.Stop();
        }
    }
}
