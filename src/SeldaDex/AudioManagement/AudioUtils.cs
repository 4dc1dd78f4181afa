using System;

namespace SeldaDex.AudioManagement
{
    /// <summary>
    /// Conversions between linear volume (0..1) and decibels.
    /// </summary>
    public static class AudioUtils
    {
        /// <summary>
        /// The quietest level in decibels; it stands for silence.
        /// </summary>
        public const float MIN_DECIBEL = -80f;

        /// <summary>
        /// Linear volume to decibels: 1 gives 0 dB, 0.5 about -6 dB, 0 gives MIN_DECIBEL.
        /// </summary>
        public static float LinearToDecibel(float linear)
        {
            return MathF.Max(20f * MathF.Log10(linear), MIN_DECIBEL);
        }

        /// <summary>
        /// Decibels to linear volume; MIN_DECIBEL and below give 0.
        /// </summary>
        public static float DecibelToLinear(float decibel)
        {
            return decibel > MIN_DECIBEL ? MathF.Pow(10f, decibel / 20f) : 0f;
        }
    }
}
