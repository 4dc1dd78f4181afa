using System.Collections.Generic;
using UnityEngine;

namespace SeldaDex.Components
{
    /// <summary>
    /// Hidden persistent behaviour that steps every playing ImageFadeAnimation once a frame in
    /// unscaled time.
    /// </summary>
    internal class FadeRunner : MonoBehaviour
    {
        private static FadeRunner runner;
        private readonly List<ImageFadeAnimation> playing = new List<ImageFadeAnimation>();

        /// <summary>
        /// Adds the animation to the runner, creating the runner on first use.
        /// </summary>
        public static void Run(ImageFadeAnimation animation)
        {
            if (runner == null)
            {
                GameObject host = new GameObject("ImageFadeRunner");
                DontDestroyOnLoad(host);
                runner = host.AddComponent<FadeRunner>();
            }
            if (!runner.playing.Contains(animation))
            {
                runner.playing.Add(animation);
            }
        }

        private void Update()
        {
            // A copy, because a finish callback may start another fade.
            foreach (ImageFadeAnimation animation in playing.ToArray())
            {
                animation.Advance(Time.unscaledDeltaTime);
                if (!animation.IsPlaying)
                {
                    playing.Remove(animation);
                }
            }
        }
    }
}
