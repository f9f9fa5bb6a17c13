/*
 * On Awake, shows a random one of the assigned sprites in the background Image; an empty sprite
 * array makes the index out of range.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Levels.Helpers.Loading
{
    public class BackgroundLoadingImageRandomiser : MonoBehaviour
    {
        public Sprite[] BackGroundImages;
        public Image BackGroundGO;

        private void Awake()
        {
            BackGroundGO.sprite = BackGroundImages[Random.Range(0, BackGroundImages.Length)];
        }
    }
}
