/*
 * Plays the game's sounds and swaps a button's sprite while it animates. AudioManager_SC keeps the
 * wheel sound on its own AudioSource so it can be stopped, while every other effect goes as a
 * one-shot on a second source and may overlap. BtnSpriteChange_SC shows GameSC's normal sprite,
 * enables its Animator on request and restores the sprite five seconds later.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SC1
{
    public class AudioManager_SC : MonoBehaviour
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
        /// Each listed effect plays once on effectsAudioSource; a Music value not listed plays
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
        /// The flag is inverted: Mute(true) unmutes both sources and Mute(false) mutes them; the
        /// wheel sound is stopped either way.
        /// </summary>
        public void Mute(bool mute)
        {
            effectsAudioSource.mute = !mute;
            wheelSpinSound.mute = !mute;
            wheelSpinSound.Stop();
        }
    }

    public class BtnSpriteChange_SC : MonoBehaviour
    {
        public Sprite currentSprite;

        public bool glowPink;

        private GameSC gameS => GetComponentInParent<GameSC>();

        /// <summary>
        /// Records GameSC's normal sprite as the sprite to restore and shows it fully opaque white,
        /// with the Animator off.
        /// </summary>
        private void Start()
        {
            GetComponent<Animator>().enabled = false;
            currentSprite = gameS.normalSprite;
            GetComponent<Image>().sprite = currentSprite;
            GetComponent<Image>().color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
        }

        public void SpriteChange()
        {
            GetComponent<Animator>().enabled = false;
            GetComponent<Image>().sprite = currentSprite;
            GetComponent<Image>().color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
        }

        /// <summary>
        /// Enables the Animator, and after 5 seconds SpriteChange turns it off and restores the
        /// sprite; each call schedules its own restore.
        /// </summary>
        public void PlayAnimation()
        {
            GetComponent<Animator>().enabled = true;
            Invoke("SpriteChange", 5f);
        }
    }
}
