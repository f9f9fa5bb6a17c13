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
            var effectsVolume =
                PlayerPrefs.GetFloat("MasterMusicVolume", 1f);
            var musicVolume = PlayerPrefs.GetFloat("SFXMusicVolume", 1f);

            if (MusicVolume != null)
            {
                MusicVolume.onValueChanged.AddListener(SetMusicListenerVolume);
                MusicVolume.value = effectsVolume;
            }

            if (EffectsVolume != null)
            {
                EffectsVolume.onValueChanged.AddListener(SetEffectsListenerVolume);
                EffectsVolume.value = musicVolume;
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
            foreach (var audioSource in EffectsPlayer)
            {
                audioSource.volume = volume;
            }
        }
    }
}
