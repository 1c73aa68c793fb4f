/*
 * Plays roulette sound effects. PlayMusic maps each GameUtil.Music value to one clip played with
 * PlayOneShot on effectsAudioSource, so clips overlap rather than cut each other off. Values
 * without a case play nothing. Number announcements come from numberClips by index.
 */
using UnityEngine;

namespace RT4
{
    public class AudioManager_RT4 : MonoBehaviour
    {
        public AudioSource wheelSpinSound;

        [Space]
        public AudioClip betClip;
        public AudioClip undoClip;
        public AudioClip chipClip;
        [Space]
        public AudioSource effectsAudioSource;
        public AudioClip wheelR;

        public AudioClip[] numberClips;

        public AudioClip red;
        public AudioClip black;
        public AudioClip green;

        public AudioClip winClipR;
        public AudioClip noWinClipR;
        public AudioClip noMoreBetClip;
        public AudioClip placeYourBet;
        public AudioClip lastChanceClip;


        /// <summary>
        /// The wheel sound is a one-shot on effectsAudioSource, while StopWheelSpin stops
        /// wheelSpinSound, which is a different source.
        /// </summary>
        public void StartWheelSpin()
        {
            PlayMusic(GameUtil.Music.WHEEL_SPIN);
        }

        public void StopWheelSpin()
        {
            wheelSpinSound.Stop();
        }

        public void PlayMusic(GameUtil.Music music)
        {
            switch (music)
            {
                case GameUtil.Music.WHEEL_SPIN:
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
                case GameUtil.Music.BET:
                    effectsAudioSource.PlayOneShot(betClip);
                    break;
                case GameUtil.Music.UNDO:
                    effectsAudioSource.PlayOneShot(undoClip);
                    break;
                case GameUtil.Music.CHIPS:
                    effectsAudioSource.PlayOneShot(chipClip);
                    break;
                case GameUtil.Music.NO_MORE_BET:
                    effectsAudioSource.PlayOneShot(noMoreBetClip);
                    break;
                case GameUtil.Music.PLACE_BETS:
                    effectsAudioSource.PlayOneShot(placeYourBet);
                    break;
                case GameUtil.Music.FINAL_CHANCE:
                    effectsAudioSource.PlayOneShot(lastChanceClip);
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
        /// wheelSpinSound is stopped on every call, whatever value is passed.
        /// </summary>
        public void Mute(bool mute)
        {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            wheelSpinSound.Stop();
        }
    }
}
