// Stand-in for the Unity engine, which is not rebuilt here: assets, Resources and asset bundles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The one asset table that the host fills (stand-in only, not a Unity API). Keys are Resources
    /// paths, asset bundle asset names or scene names (for a scene the asset is an Action that builds
    /// its root objects when it is loaded).
    /// </summary>
    public static class AssetTable
    {
        private static readonly Dictionary<string, object> assets = new Dictionary<string, object>();

        /// <summary>
        /// Registers an asset under a key. A GameObject becomes a prefab asset: it leaves the scene,
        /// receives no messages and is made active as a prefab is (build it inactive so that its
        /// components are not woken).
        /// </summary>
        public static void Put(string key, object asset)
        {
            if (asset is GameObject prefab)
            {
                foreach (GameObject g in prefab.Subtree())
                {
                    g.isAsset = true;
                    g.sceneData = null;
                }
                prefab.activeFlag = true;
            }
            assets[key] = asset;
        }

        /// <summary>The asset under the key, or null.</summary>
        internal static object Get(string key) => key != null && assets.TryGetValue(key, out object a) ? a : null;

        /// <summary>The asset under the key as T; art (Sprite, AudioClip, Texture) with no entry loads as a blank placeholder.</summary>
        internal static T Load<T>(string key) where T : Object => (T)Load(key, typeof(T));

        /// <summary>The asset under the key if it is of the type; art with no entry loads as a blank placeholder.</summary>
        internal static Object Load(string key, Type type)
        {
            object asset = Get(key);
            if (type.IsInstanceOfType(asset))
            {
                return (Object)asset;
            }
            if (asset == null && (type == typeof(Sprite) || type == typeof(AudioClip) || typeof(Texture).IsAssignableFrom(type)))
            {
                Object placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = key.Substring(key.LastIndexOf('/') + 1);
                return placeholder;
            }
            return null;
        }

        /// <summary>Every asset of the type whose key lies under the folder path.</summary>
        internal static Object[] LoadAll(string path, Type type)
        {
            List<Object> found = new List<Object>();
            foreach (KeyValuePair<string, object> pair in assets)
            {
                if (pair.Key.StartsWith(path + "/") && type.IsInstanceOfType(pair.Value))
                {
                    found.Add((Object)pair.Value);
                }
            }
            return found.ToArray();
        }

        internal static void Clear() => assets.Clear();
    }

    /// <summary>Loads assets by Resources path from the asset table.</summary>
    public static class Resources
    {
        /// <summary>The asset at the path, or null (art with no entry loads as a blank placeholder).</summary>
        public static T Load<T>(string path) where T : Object => AssetTable.Load<T>(path);

        /// <summary>Every asset of the type registered under the folder path (MoonSharp reads its scripts this way).</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance) => AssetTable.LoadAll(path, systemTypeInstance);
    }

    /// <summary>An asset bundle; its assets are read from the asset table by name.</summary>
    public class AssetBundle : Object
    {
        /// <summary>Opens the bundle at the path (the file itself is not read).</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            return new AssetBundle { name = System.IO.Path.GetFileName(path) };
        }

        /// <summary>The named asset, or null (art with no entry loads as a blank placeholder).</summary>
        public T LoadAsset<T>(string name) where T : Object => AssetTable.Load<T>(name);
    }

    /// <summary>A text file asset.</summary>
    public class TextAsset : Object
    {
        /// <summary>Creates a text asset.</summary>
        public TextAsset(string text)
        {
            this.text = text;
        }

        /// <summary>The file's text.</summary>
        public string text { get; }
    }

    /// <summary>A 2D image (blank here: art is not shipped).</summary>
    public class Texture : Object
    {
    }

    /// <summary>A sprite (blank here: art is not shipped).</summary>
    public class Sprite : Object
    {
    }

    /// <summary>An audio clip (blank here: audio is not shipped).</summary>
    public class AudioClip : Object
    {
    }

    /// <summary>Plays an audio clip; only the playing state is kept.</summary>
    public class AudioSource : Behaviour
    {
        /// <summary>Clip to play.</summary>
        public AudioClip clip { get; set; }

        /// <summary>Whether the clip repeats.</summary>
        public bool loop { get; set; }

        /// <summary>Volume in [0, 1].</summary>
        public float volume { get; set; } = 1f;

        private bool playing;
        private int playFrame;

        /// <summary>Playing since Play: until Stop when looping; a clip that does not loop (silent, no length here) only in the frame of Play.</summary>
        public bool isPlaying => playing && (loop || Time.frameCount == playFrame);

        /// <summary>Starts playing the clip from its start.</summary>
        public void Play()
        {
            playing = true;
            playFrame = Time.frameCount;
        }

        /// <summary>Stops playing.</summary>
        public void Stop()
        {
            playing = false;
        }
    }
}
