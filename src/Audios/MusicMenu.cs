/*
 * Keeps one music player alive for the whole run: the first instance registers in a static field
 * and survives scene loads, and any later copy removes itself. Volume and mute come from the
 * shared audio setting object, first at startup and then through its change events, which are
 * unsubscribed on quit. After each scene load, playback is set again from the current scene name.
 */
using Fenrivel.Factory;
using Fenrivel.Scene;
using UnityEngine;
using Application = UnityEngine.Application;

namespace Fenrivel.Audios
{
    public class MusicMenu : MonoBehaviour
    {
        static MusicMenu _musicMenu;
        AudioSource _audioSource;
        Fenrivel.Setting.MTBAudioSettingContainer _audioSetting;
        void Awake()
        {
            // A later copy is destroyed and disabled before it subscribes to events, so only the
            // first instance's handlers ever run.
            if (_musicMenu != null)
            {
                Destroy(gameObject);
                enabled = false;
                return;
            }
            _musicMenu = this;
            _audioSetting = ApplicationFactory.GetAudioSetting();
            _audioSource = GetComponent<AudioSource>();
            //init source with value from saved setting            
            _audioSource.volume = _audioSetting.m_musicVolume;
            _audioSource.mute = _audioSetting.m_muteMusic;
            _audioSetting.me_onMusicVolumeChange += OnMusicVolumeChange;
            _audioSetting.me_onMuteMusicChange += OnMusicMute;
            UpdateAudioSource();
            DontDestroyOnLoad(gameObject);

        }

        void OnMusicMute(bool mute)
        {
            _audioSource.mute = mute;
        }

        void OnMusicVolumeChange(float musicVolume)
        {
            _audioSource.volume = musicVolume;
        }

        void UpdateAudioSource()
        {
            if (_audioSource)
            {
                 // NewScoreSummary matches neither branch, so the music keeps whatever state it
                 // already had.
                 if (Application.loadedLevelName == SceneCollection.GameScene)
                    _audioSource.Stop();
                else if(Application.loadedLevelName != SceneCollection.NewScoreSummary)
                {
                    // The isPlaying check keeps the track from restarting at the beginning when
                    // moving between menu screens.
                    if (!_audioSource.isPlaying)
                        _audioSource.Play();
                }
            }
        }

        void OnLevelWasLoaded(int index)
        {
            UpdateAudioSource();
        }

        void OnApplicationQuit()
        {
            if(_audioSetting != null)
            {
                _audioSetting.me_onMusicVolumeChange -= OnMusicVolumeChange;
                _audioSetting.me_onMuteMusicChange -= OnMusicMute;
            }
        }
    }
}
