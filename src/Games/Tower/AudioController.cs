/*
 * Plays the tower game's sound effects and sets ambient volumes, sending most one-shot clips
 * through one shared effects source. Perfect and broken segment sounds use their own sources so
 * each can carry its own pitch. Perfect segments build a streak counter that raises the perfect
 * pitch, and a broken segment resets it. Every frame, Update rewrites the pitch of all seven
 * sources from the time scale.
 */
using UnityEngine;

namespace H.Games.Tower
{
    public class AudioController : Singleton<AudioController>
    {
        /// <summary>
        /// Set when a thunder clip plays and cleared by Unlock, so thunder plays at most once per
        /// lock period.
        /// </summary>
        private bool locked;

        // Sfx
        [SerializeField] private AudioSource sfxAudioSource;
        [SerializeField] private AudioClip buttonClickClip;
        [SerializeField] private float buttonClickDefaultVolume;
        [SerializeField] private AudioClip undoClip;
        [SerializeField] private float undoSoundDefaultVolume;
        [SerializeField] private AudioClip coinDoublerClip;
        [SerializeField] private float coinDoublerDefaultVolume;
        [SerializeField] private AudioClip headstartClip;
        [SerializeField] private float headstartDefaultVolume;
        [SerializeField] private AudioClip lifeInsuranceClip;
        [SerializeField] private float lifeInsuranceDefaultVolume;
        [SerializeField] private AudioClip flagClip;
        [SerializeField] private float flagSoundDefaultVolume;
        [SerializeField] private AudioClip gameOverClip;
        [SerializeField] private float gameOverSoundDefaultVolume;

        [SerializeField] private AudioClip brokenSegmentClip;
        [SerializeField] private float brokenSegmentSoundDefaultVolume;
        [SerializeField] private AudioSource brokenAudioSource;
        /// <summary>
        /// Broken pitch multiplier, redrawn in CalculatePitch and multiplied by the time-scale
        /// factor in Update.
        /// </summary>
        private float brokenAudioSourcePitch = 1f;
        [SerializeField] private AudioClip perfectSegmentClip;
        [SerializeField] private float perfectSegmentSoundDefaultVolume;
        [SerializeField] private AudioClip segmentClip;
        [SerializeField] private float segmentSoundDefaultVolume;
        [SerializeField] private AudioSource perfectAudioSource;
        /// <summary>
        /// Grows with the perfect streak; Update multiplies it into the perfect source's pitch.
        /// </summary>
        private float perfectAudioSourcePitch = 1f;

        [SerializeField] private AudioClip[] thunderAudioClips;
        [SerializeField] private float thunderSoundDefaultVolume;

        // Ambient Clips
        [SerializeField] private AudioSource citySoundAudioSource;
        [SerializeField] private float citySoundDefaultVolume;

        [SerializeField] private AudioSource higherCitySoundAudioSource;
        [SerializeField] private float higherCitySoundDefaultVolume;

        [SerializeField] private AudioSource veryHighSoundAudioSource;
        [SerializeField] private float veryHighSoundDefaultVolume;

        [SerializeField] private AudioSource rainAudioSource;
        [SerializeField] private float rainSoundDefaultVolume;

        /// <summary>
        /// A value of -1 means no streak, so the first perfect segment brings it to 0, which plays
        /// at pitch 1.
        /// </summary>
        int perfectCount = -1;

        public void TryPlayThunderClip()
        {
            if (!locked)
            {
                // Random.Range with int arguments excludes the upper bound, so any clip can be
                // chosen; the array must hold at least one clip.
                sfxAudioSource.PlayOneShot(thunderAudioClips[Random.Range(0, thunderAudioClips.Length)], thunderSoundDefaultVolume);
                locked = true;
                // Invoke counts scaled time, so with a slowed time scale the lock lasts longer
                // than a real second.
                Invoke("Unlock", 1f);
            }
        }

        private void Unlock()
        {
            locked = false;
        }

        // Ambient
        public void SetCitySoundAudio(float value)
        {
            // The value scales the inspector default, e.g. 0.5 with a default of 0.8 gives volume
            // 0.4.
            citySoundAudioSource.volume = value * citySoundDefaultVolume;
        }

        public void SetHigherCitySoundAudio(float value)
        {
            higherCitySoundAudioSource.volume = value * higherCitySoundDefaultVolume;

        }
        public void SetVeryHighSoundAudio(float value)
        {
            veryHighSoundAudioSource.volume = value * veryHighSoundDefaultVolume;

        }
        public void SetRainAudio(float value)
        {
            rainAudioSource.volume = value * rainSoundDefaultVolume;
        }


        public void PlayUndoClip()
        {
            sfxAudioSource.PlayOneShot(undoClip, undoSoundDefaultVolume);
        }

        public void PlayFlagClip()
        {
            sfxAudioSource.PlayOneShot(flagClip, flagSoundDefaultVolume);

        }

        public void PlayGameOverClip()
        {
            sfxAudioSource.PlayOneShot(gameOverClip, gameOverSoundDefaultVolume);

        }


        public void PlayPerfectSegmentClip()
        {
            perfectAudioSource.PlayOneShot(perfectSegmentClip, perfectSegmentSoundDefaultVolume);
            sfxAudioSource.PlayOneShot(segmentClip, segmentSoundDefaultVolume);
            perfectCount++;

            CalculatePitch();
        }

        public void PlayBrokenSegmentClip()
        {
            brokenAudioSource.PlayOneShot(brokenSegmentClip, brokenSegmentSoundDefaultVolume);
            ResetPerfectMode();
            CalculatePitch();

        }

        private void CalculatePitch()
        {
            // With the counter at 1 the pitch becomes 1.05; each further perfect segment adds 0.05
            // up to a counter of 15 (pitch 1.75), after which the pitch stays there until a reset.
            if (perfectCount > 0 && perfectCount < 16)
            {
                perfectAudioSourcePitch += .05f;

            }
            else if (perfectCount <= 0)
            {
                // Reached on the first perfect segment after a reset (counter 0) and after a
                // broken segment (counter -1).
                perfectAudioSourcePitch = 1f;
            }

            // Draws a size from 0 to 0.2 and a random sign, giving a pitch between 0.8 and 1.2,
            // redrawn on every perfect or broken segment.
            brokenAudioSourcePitch = 1f + Random.Range(0f, .2f) * (Random.Range(0f, 1f) > .5f ? 1 : -1);
        }

        public void ResetPerfectMode()
        {
            // Resets only the counter; the perfect pitch returns to 1 at the next CalculatePitch
            // call.
            perfectCount = -1;
        }

        #region Pickups

        public void PlayButtonClick()
        {
            sfxAudioSource.PlayOneShot(buttonClickClip, buttonClickDefaultVolume);

        }

        public void PlayCoinDoublerClip()
        {
            sfxAudioSource.PlayOneShot(coinDoublerClip, coinDoublerDefaultVolume);
        }

        public void playLifeInsuranceClip()
        {
            sfxAudioSource.PlayOneShot(lifeInsuranceClip, lifeInsuranceDefaultVolume);

        }

        public void playHeadstartClip()
        {
            sfxAudioSource.PlayOneShot(headstartClip, headstartDefaultVolume);

        }

        #endregion

        // Used to fix pitch after the time scale changes at Game Speed and Game Over
        private float GetChangedTimeScale()
        {
            // Adds 0.2 and caps the result at 1, e.g. time scale 0.5 gives pitch 0.7, and any
            // scale of 0.8 or more gives 1.
            return Mathf.Min(Time.timeScale + 0.2f, 1f);

        }

        void Update()
        {
            sfxAudioSource.pitch = GetChangedTimeScale();
            perfectAudioSource.pitch = GetChangedTimeScale() * perfectAudioSourcePitch;
            brokenAudioSource.pitch = GetChangedTimeScale() * brokenAudioSourcePitch;

            citySoundAudioSource.pitch = GetChangedTimeScale();
            higherCitySoundAudioSource.pitch = GetChangedTimeScale();
            veryHighSoundAudioSource.pitch = GetChangedTimeScale();
            rainAudioSource.pitch = GetChangedTimeScale();
        }

    }
}
