using System;

namespace SeldaDex.Utils
{
    /// <summary>
    /// Random numbers within given bounds.
    /// </summary>
    public static class NumberUtils
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// A float between min and max.
        /// </summary>
        public static float RandomFloat(float max, float min)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>
        /// An integer from 0 to max, max included.
        /// </summary>
        public static int RandomInteger(int max)
        {
            return RandomInteger(max, 0);
        }

        /// <summary>
        /// An integer from min to max, both included.
        /// </summary>
        public static int RandomInteger(int max, int min)
        {
            return random.Next(min, max + 1);
        }
    }
}
