/*
 * Plays level music from the clips under Resources/Music/LevelMusic. The first loaded clip starts
 * in Start. Whenever playback stops, Update picks another clip at random, so the same clip can
 * repeat immediately.
 */
using UnityEngine;

namespace Music
{
    public class MusicPlayer : MonoBehaviour
    {
        private Object[] _myMusic;
        private AudioSource _audioSource;

        private void Awake()
        {
            // Awake reads the first element directly, so at least one clip must exist at this
            // path.
            _myMusic = Resources.LoadAll("Music/LevelMusic", typeof(AudioClip));
            _audioSource = gameObject.GetComponent<AudioSource>();
            _audioSource.clip = _myMusic[0] as AudioClip;
        }

        // Start is called before the first frame update
        void Start()
        {
            _audioSource.Play();
        }

        // Update is called once per frame
        void Update()
        {
            if (!_audioSource.isPlaying)
            {
                PlayRandomMusic();
            }
        }

        void PlayRandomMusic()
        {
            // Integer Random.Range excludes its upper bound, so with 5 clips the index runs from 0
            // to 4.
            _audioSource.clip = _myMusic[Random.Range(0, _myMusic.Length)] as AudioClip;
            _audioSource.Play();
        }
    }
}
