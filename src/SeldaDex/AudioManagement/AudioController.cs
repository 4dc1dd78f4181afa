using UnityEngine;

namespace SeldaDex.AudioManagement
{
    /// <summary>
    /// Handle on one clip started by AudioManager.Play.
    /// </summary>
    public class AudioController
    {
        private readonly AudioSource source;
        private readonly AudioClip clip;

        /// <summary>
        /// Wraps the source that plays clip.
        /// </summary>
        public AudioController(AudioSource source, AudioClip clip)
        {
            this.source = source;
            this.clip = clip;
        }

        /// <summary>
        /// Stops the clip, unless its source has moved on to another clip since.
        /// </summary>
        public void Stop()
        {
            if (source.clip == clip)
            {
                source.Stop();
            }
        }
    }
}
