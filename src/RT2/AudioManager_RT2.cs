/*
 * Plays game sound effects. PlayMusic maps each Music value to one clip and plays it as a one-shot
 * on effectsAudioSource, so clips can overlap. PlayNumberSounds plays a number's clip by index.
 * wheelSpinSound is a separate source that this class only stops and mutes. Music values without a
 * case play nothing.
 */
using UnityEngine;

namespace RT2
{
    public class AudioManager_RT2 : MonoBehaviour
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
        public AudioClip red, black, green;
        public AudioClip winClipR, noWinClipR, noMoreBetClip, placeYourBet, lastChanceClip;

        /// <summary>
        /// Plays wheelR as a one-shot on the effects source rather than starting wheelSpinSound.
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
                case GameUtil.Music.FINAL_CHANCE:
                    effectsAudioSource.PlayOneShot(lastChanceClip);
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
        /// index must lie within numberClips, since the array is indexed directly.
        /// </summary>
        public void PlayNumberSounds(int index)
        {
            effectsAudioSource.PlayOneShot(numberClips[index]);
        }

        /// <summary>
        /// The spin source is stopped on every call, whichever value is passed.
        /// </summary>
        public void Mute(bool mute)
        {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            wheelSpinSound.Stop();
        }
    }
}
