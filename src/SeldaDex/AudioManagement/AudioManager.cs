using System.Collections.Generic;
using UnityEngine;

namespace SeldaDex.AudioManagement
{
    /// <summary>
    /// Plays clips by group and name. Each group is one channel: an AudioSource on its own child of
    /// a persistent object, so a new clip in a group replaces the one playing there. The music
    /// group loops; the music volume applies to it and the effect volume to every other group.
    /// </summary>
    public class AudioManager
    {
        /// <summary>
        /// The group that holds background music.
        /// </summary>
        public const string MUSIC_GROUP = "GameBGM";

        private static AudioManager instance;

        /// <summary>
        /// The manager, created on first use (and again if its object was destroyed).
        /// </summary>
        public static AudioManager Instance
        {
            get
            {
                if (instance == null || instance.root == null)
                {
                    instance = new AudioManager();
                }
                return instance;
            }
        }

        private readonly GameObject root;
        private readonly Dictionary<string, AudioSource> channels = new Dictionary<string, AudioSource>();
        private float musicVolume = 1f;
        private float effectVolume = 1f;

        private AudioManager()
        {
            root = new GameObject("AudioManager");
            Object.DontDestroyOnLoad(root);
        }

        /// <summary>
        /// Plays Resources "Audio/group/clip" on the group's channel, placed at pos.
        /// </summary>
        public AudioController Play(string group, string clip, Vector3 pos)
        {
            if (!channels.TryGetValue(group, out AudioSource source))
            {
                GameObject channel = new GameObject(group);
                channel.transform.SetParent(root.transform);
                source = channel.AddComponent<AudioSource>();
                source.loop = group == MUSIC_GROUP;
                channels[group] = source;
                ApplyVolume();
            }
            source.transform.position = pos;
            source.clip = Resources.Load<AudioClip>("Audio/" + group + "/" + clip);
            source.Play();
            return new AudioController(source, source.clip);
        }

        /// <summary>
        /// Sets the music volume in decibels.
        /// </summary>
        public void SetupMusicVolume(float dB)
        {
            musicVolume = AudioUtils.DecibelToLinear(dB);
            ApplyVolume();
        }

        /// <summary>
        /// Sets the effect volume in decibels.
        /// </summary>
        public void SetupEffectVolume(float dB)
        {
            effectVolume = AudioUtils.DecibelToLinear(dB);
            ApplyVolume();
        }

        private void ApplyVolume()
        {
            foreach (KeyValuePair<string, AudioSource> channel in channels)
            {
                channel.Value.volume = channel.Key == MUSIC_GROUP ? musicVolume : effectVolume;
            }
        }
    }
}
