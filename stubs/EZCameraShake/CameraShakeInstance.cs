// Stand-in for the EZ Camera Shake plug-in's CameraShakeInstance (not the real library): a sustained shake that
// fades in and out over time and returns a smoothly wandering offset scaled by magnitude and fade.
using System;
using UnityEngine;

namespace EZCameraShake
{
    public enum CameraShakeState
    {
        FadingIn,
        FadingOut,
        Sustained,
        Inactive
    }

    public class CameraShakeInstance
    {
        public float Magnitude;
        public float Roughness;

        private float fade;
        private float fadeInDuration;
        private float fadeOutDuration;
        private bool sustain;
        private float tick;
        private readonly float seed;

        /// <summary>
        /// Starts sustained at full strength.
        /// </summary>
        public CameraShakeInstance(float magnitude, float roughness)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            sustain = true;
            fade = 1f;
            seed = UnityEngine.Random.Range(0f, 100f);
        }

        public CameraShakeState CurrentState
        {
            get
            {
                if (sustain)
                {
                    return fade < 1f ? CameraShakeState.FadingIn : CameraShakeState.Sustained;
                }

                return fade > 0f ? CameraShakeState.FadingOut : CameraShakeState.Inactive;
            }
        }

        public void StartFadeIn(float fadeInTime)
        {
            sustain = true;
            fadeInDuration = fadeInTime;
            if (fadeInTime <= 0f)
            {
                fade = 1f;
            }
        }

        public void StartFadeOut(float fadeOutTime)
        {
            sustain = false;
            fadeOutDuration = fadeOutTime;
            if (fadeOutTime <= 0f)
            {
                fade = 0f;
            }
        }

        /// <summary>
        /// Advances the shake by one frame (Time.deltaTime) and returns its offset.
        /// </summary>
        public Vector3 UpdateShake()
        {
            float deltaTime = Time.deltaTime;
            if (sustain && fade < 1f)
            {
                fade = fadeInDuration > 0f ? Math.Min(1f, fade + deltaTime / fadeInDuration) : 1f;
            }
            else if (!sustain && fade > 0f)
            {
                fade = fadeOutDuration > 0f ? Math.Max(0f, fade - deltaTime / fadeOutDuration) : 0f;
            }

            tick += deltaTime * Roughness * fade;
            float strength = Magnitude * fade;
            return new Vector3(Noise(tick, seed) * strength, Noise(tick, seed + 31f) * strength, Noise(tick, seed + 67f) * strength);
        }

        /// <summary>
        /// A smooth value in [-1, 1]: two sine waves of unrelated frequencies.
        /// </summary>
        private static float Noise(float t, float offset)
        {
            return (float)(0.6 * Math.Sin(t * 7.3 + offset) + 0.4 * Math.Sin(t * 13.1 + offset * 1.7));
        }
    }
}
