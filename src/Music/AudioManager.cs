/*
 * Connects the music and effects sliders to their audio sources and keeps both volumes in
 * PlayerPrefs, defaulting to 1 when nothing is saved. Each listener is added before the saved
 * value is assigned. That way the assignment fires onValueChanged, which applies the volume to the
 * sources and writes it back.
 */
using Base;
using Shop.Accessories.Managers;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Music
{
    public class AudioManager : MonoBehaviour
    {

        public Slider MusicVolume;
        public Slider EffectsVolume;
        public AudioSource MusicPlayer;
        public AudioSource[] EffectsPlayer;

        private void Start()
        {
            var musicVolume =
                PlayerPrefs.GetFloat("MasterMusicVolume", 1f);
            var effectsVolume = PlayerPrefs.GetFloat("SFXMusicVolume", 1f);

            if (MusicVolume != null)
            {
                MusicVolume.onValueChanged.AddListener(SetMusicListenerVolume);
                // If the saved value equals the slider's current value, Unity raises no change
                // event and the music source keeps its own volume.
                MusicVolume.value = musicVolume;
            }

            if (EffectsVolume != null)
            {
                EffectsVolume.onValueChanged.AddListener(SetEffectsListenerVolume);
                EffectsVolume.value = effectsVolume;
            }
        }

        private void SetMusicListenerVolume(float volume)
        {
            PlayerPrefs.SetFloat("MasterMusicVolume", volume);
            MusicPlayer.volume = volume;
        }

        private void SetEffectsListenerVolume(float volume)
        {
            PlayerPrefs.SetFloat("SFXMusicVolume", volume);
            // Every source in EffectsPlayer receives the same volume.
            foreach (var audioSource in EffectsPlayer)
            {
                audioSource.volume = volume;
            }
        }
    }
}
