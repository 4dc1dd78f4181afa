using System.IO;
using UnityEngine;

namespace SeldaDex.StreamAssetsManagement
{
    /// <summary>
    /// Reads files shipped under the streaming assets folder, by paths relative to it.
    /// </summary>
    public static class BetterStreamingAssets
    {
        private static string root;

        /// <summary>
        /// Fixes the streaming assets root; call it before any read.
        /// </summary>
        public static void Initialize()
        {
            root = Application.streamingAssetsPath;
        }

        /// <summary>
        /// The whole text of the file at path, relative to the streaming assets root.
        /// </summary>
        public static string ReadAllText(string path)
        {
            return File.ReadAllText(Path.Combine(root, path));
        }
    }
}
