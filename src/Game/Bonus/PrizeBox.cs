/*
 * Shows one daily bonus chest. It animates while closed and swaps the chest for a prize sprite
 * when opened. On Reset it hides itself if it was opened, otherwise it restarts its animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Bonus
{
    public class PrizeBox : MonoBehaviour
    {
        public Image ChestImage;
        public Image PrizeImage;
        public GameObject AnimatedCircles;
        /// <summary>
        /// Becomes true once a prize is shown; Reset never clears it.
        /// </summary>
        private bool _wonPrize = false;

        public void StopStartAnimation(bool start)
        {
            AnimatedCircles.SetActive(start);
        }

        public void ShowPrize(Sprite prize)
        {
            _wonPrize = true;
            ChestImage.gameObject.SetActive(false);
            PrizeImage.gameObject.SetActive(true);
            PrizeImage.sprite = prize;
        }

        public void Reset()
        {
            if (_wonPrize)
            {
                gameObject.SetActive(false);
            }
            else
            {
                AnimatedCircles.SetActive(true);
            }

        }
    }
}
