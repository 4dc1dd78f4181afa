using UnityEngine;

namespace SeldaDex.Utils
{
    /// <summary>
    /// Logging through the engine log.
    /// </summary>
    public static class LogUtils
    {
        /// <summary>
        /// Logs an error.
        /// </summary>
        public static void LogError(string msg)
        {
            Debug.LogError(msg);
        }

        /// <summary>
        /// Logs a plain notice.
        /// </summary>
        public static void LogNotice(string msg)
        {
            Debug.Log(msg);
        }
    }
}
