/*
 * Prepares the assigned VideoPlayer and checks once per second until it is ready, then shows its
 * texture on the RawImage and starts playback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Game.LevelSpecific.MainMenu
{
    public class StreamVideo : MonoBehaviour
    {
        public RawImage rawImage;
        public VideoPlayer videoPlayer;
        public AudioSource audioSource;

        private void Start()
        {
            StartCoroutine(PlayVideo());
        }

        IEnumerator PlayVideo()
        {
            videoPlayer.Prepare();

            WaitForSeconds waitTime = new WaitForSeconds(1);
            // The texture is read only after preparation finishes, and playback may start up to a
            // second after the video is ready.
            while (!videoPlayer.isPrepared)
            {
                yield return waitTime;
            }

            //Assign the Texture from Video to RawImage to be displayed
            rawImage.texture = videoPlayer.texture;

            videoPlayer.Play();
        }
    }
}
