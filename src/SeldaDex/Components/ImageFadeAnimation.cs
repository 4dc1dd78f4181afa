using System;
using UnityEngine;
using UnityEngine.UI;

namespace SeldaDex.Components
{
    /// <summary>
    /// Fades an image's alpha between two values over a duration. It advances by itself in
    /// unscaled time, so it also runs while the game is paused.
    /// </summary>
    public class ImageFadeAnimation
    {
        private readonly Image image;
        private float duration = 1f;
        private float fromAlpha = 1f;
        private float toAlpha = 0f;
        private float elapsed;
        private bool isForward;
        private Action onFinish;
        private Action<float> onUpdate;

        /// <summary>
        /// True from Play until the fade has reached its end.
        /// </summary>
        internal bool IsPlaying { get; private set; }

        /// <summary>
        /// Fades the given image.
        /// </summary>
        public ImageFadeAnimation(Image image)
        {
            this.image = image;
        }

        /// <summary>
        /// Sets the fade length in seconds.
        /// </summary>
        public void SetupDuration(float duration)
        {
            this.duration = duration;
        }

        /// <summary>
        /// Sets the alpha at the start and at the end of a forward fade.
        /// </summary>
        public void SetupAlpha(float from, float to)
        {
            fromAlpha = from;
            toAlpha = to;
        }

        /// <summary>
        /// Starts the fade from its beginning: forward goes from→to, backward to→from. onFinish
        /// runs when it ends; onUpdate, if given, gets the alpha of every step.
        /// </summary>
        public void Play(bool isForward, Action onFinish, Action<float> onUpdate = null)
        {
            this.isForward = isForward;
            this.onFinish = onFinish;
            this.onUpdate = onUpdate;
            elapsed = 0f;
            IsPlaying = true;
            ApplyAlpha(0f);
            FadeRunner.Run(this);
        }

        /// <summary>
        /// Moves the fade on by dt seconds, and finishes it at the end of its duration. A fade whose
        /// image was destroyed with its scene stops without calling back.
        /// </summary>
        internal void Advance(float dt)
        {
            if (image == null)
            {
                IsPlaying = false;
                return;
            }
            elapsed += dt;
            float progress = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            ApplyAlpha(progress);
            if (progress >= 1f)
            {
                IsPlaying = false;
                onFinish?.Invoke();
            }
        }

        private void ApplyAlpha(float progress)
        {
            float alpha = isForward ? Mathf.Lerp(fromAlpha, toAlpha, progress) : Mathf.Lerp(toAlpha, fromAlpha, progress);
            Color color = image.color;
            color.a = alpha;
            image.color = color;
            onUpdate?.Invoke(alpha);
        }
    }
}
