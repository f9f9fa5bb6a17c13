/*
 * Sets the look of one day's button in the daily-bonus row from its status. The status decides
 * which of the three marker images show and the colour of the day label. Each status gets a fixed
 * combination, so calling this again simply overwrites the previous look.
 */
using Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Bonus
{
    public class DailyBonusButton : MonoBehaviour
    {
        public GameObject UnlockImage;
        public GameObject ClaimedImage;
        public GameObject TickImage;
        public Text DayText;

        /// <summary>
        /// A status outside the three handled cases matches no branch and leaves the images and
        /// text colour as they were.
        /// </summary>
        public void SetupButton(DailyBonusEnum status)
        {
            switch (status)
            {
                case DailyBonusEnum.Locked:
                    UnlockImage.SetActive(false);
                    ClaimedImage.SetActive(false);
                    TickImage.SetActive(false);
                    DayText.color = Color.white;
                    break;
                // Unlocked shows only the unlock image, while Claimed shows the claimed and tick
                // images together.
                case DailyBonusEnum.Unlocked:
                    UnlockImage.SetActive(true);
                    ClaimedImage.SetActive(false);
                    TickImage.SetActive(false);
                    DayText.color = new Color(1, 0, 0.7411765f, 1);
                    break;
                case DailyBonusEnum.Claimed:
                    UnlockImage.SetActive(false);
                    ClaimedImage.SetActive(true);
                    TickImage.SetActive(true);
                    DayText.color = new Color(0.9686275f, 0.6470588f, 0.1568628f, 1);
                    break;
            }
        }
    }
}
