/*
 * The player's saved audio settings. Setting a value saves it and, when it changed, raises its
 * change event.
 */
using System;
using UnityEngine;

namespace Fenrivel.Setting
{
    public class MTBAudioSettingContainer
    {
        /// <summary>
        /// These are the PlayerPrefs keys. If they are renamed, values saved under the old keys are
        /// no longer read.
        /// </summary>
        private const string MUSIC_VOLUME_KEY = "MusicVolume";
        private const string MUTE_MUSIC_KEY = "MuteMusic";

        public event Action<float> me_onMusicVolumeChange;
        public event Action<bool> me_onMuteMusicChange;

        public float m_musicVolume
        {
            // When nothing has been stored yet, this reads as full volume, 1.
            get { return PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1f); }
            set
            {
                // The new value is compared with the saved one, so setting the same value neither
                // writes nor raises the event.
                if (value == m_musicVolume)
                    return;
                PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, value);
                // Listeners run after the value is saved, so reading the property inside a
                // listener already gives the new value.
                if (me_onMusicVolumeChange != null)
                    me_onMusicVolumeChange(value);
            }
        }

        public bool m_muteMusic
        {
            // Stored as an int, 1 for muted and 0 otherwise. When nothing has been stored, this
            // reads as unmuted.
            get { return PlayerPrefs.GetInt(MUTE_MUSIC_KEY, 0) == 1; }
            set
            {
                if (value == m_muteMusic)
                    return;
                PlayerPrefs.SetInt(MUTE_MUSIC_KEY, value ? 1 : 0);
                if (me_onMuteMusicChange != null)
                    me_onMuteMusicChange(value);
            }
        }
    }
}
