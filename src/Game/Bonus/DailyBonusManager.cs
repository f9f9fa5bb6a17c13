/*
 * Runs a seven-day login reward. On scene start it compares today's date with the last stored play
 * date. When a new calendar day has begun, it unlocks the next day in GlobalControl's bonus map,
 * then shows a badge with the count of unclaimed days. The bonus map, keyed by days 1 to 7, and
 * the saved player data live in GlobalControl; this class reads and writes them and updates the
 * seven day buttons, whose order in DayXButtons must match days 1 to 7.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Base;
using Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Bonus
{
    public class DailyBonusManager : MonoBehaviour
    {
        public GameObject DailyBonusPanel;
        public GameObject DailyBonusNotificationPanel;
        public Text DailyNotificationText;
        public GameObject[] DayXButtons;
        private bool _firstTimer = false;
        void Start()
        {
            DailyBonusDayCheck();
        }

        /// <summary>
        /// Grants the player a new daily bonus if a new day has begun since their last login
        /// </summary>
        private void DailyBonusDayCheck()
        {
            // Once every accessory is unlocked, the whole bonus flow is skipped, including the
            // date check, so no gift is granted.
            if (GlobalControl.Instance.GetAllAccessoriesUnlocked())
            {
                DailyBonusNotificationPanel.SetActive(false);
                return;
            }
            string playedDate = PlayerPrefs.GetString("PlayDate");

            // An empty stored date means no earlier visit: the current time is stored and the
            // first-timer flag forces a gift below.
            if (String.IsNullOrEmpty(playedDate))
            {
                _firstTimer = true;
                playedDate = Convert.ToString(DateTime.Now, CultureInfo.InvariantCulture);
                PlayerPrefs.SetString("PlayDate", playedDate);
            }

            // Both dates are cut to midnight, so the gap counts calendar days: a visit stored at
            // 23:50 and a check at 00:10 the next day give Days = 1.
            DateTime oldDate = Convert.ToDateTime(playedDate, CultureInfo.InvariantCulture).Date;
            DateTime newDate = DateTime.Now.Date;


            TimeSpan difference = newDate.Subtract(oldDate);

            // In the editor the gift is granted on every start, whatever the dates.
            if (difference.Days >= 1 || _firstTimer || Application.isEditor)
            {
                // Only the date part is stored here, while the first-visit write above stores the
                // full time; both are parsed back with the invariant culture.
                var playDate = Convert.ToString(newDate, CultureInfo.InvariantCulture);
                PlayerPrefs.SetString("PlayDate", playDate);
                GiveGift();
            }

            var dailyBonusRequirements = GlobalControl.Instance.GetDailyBonus();

            int hasAvailablePrizes = dailyBonusRequirements.Count(x => x.Value == DailyBonusEnum.Unlocked);

            if (hasAvailablePrizes > 0)
            {
                // Buttons are set from keys 1 to 7, so the map must hold all seven days, and this
                // refresh only happens when at least one day is unlocked.
                for (int i = 0; i < 7; i++)
                {
                    DayXButtons[i].GetComponent<DailyBonusButton>().SetupButton(dailyBonusRequirements[i+1]);
                }
                DailyNotificationText.text = hasAvailablePrizes.ToString();
                DailyBonusNotificationPanel.SetActive(true);
            }
            else
            {
                DailyBonusNotificationPanel.SetActive(false);
            }
        }

        public void ClaimPrizes()
        {

            var claimedDays = new List<int>();
            var dailyBonusRequirements = GlobalControl.Instance.GetDailyBonus();

            // Each unlocked day is recorded in GlobalControl and its button (index day minus one)
            // is shown as claimed. The map itself is changed in the next loop, so it is not
            // altered while still being enumerated.
            foreach (var day in GlobalControl.Instance.GetDailyBonus().Where((x => x.Value == DailyBonusEnum.Unlocked)))
            {
                GlobalControl.Instance.UnlockDailyBonus(day.Key);
                claimedDays.Add(day.Key);
                DayXButtons[day.Key - 1].GetComponent<DailyBonusButton>().SetupButton(DailyBonusEnum.Claimed);
            }

            foreach (var claimedDay in claimedDays)
            {
                dailyBonusRequirements[claimedDay] = DailyBonusEnum.Claimed;
            }

            // The claimed state is saved before the badge is recounted, and with nothing left
            // unlocked the badge hides.
            GlobalControl.Instance.SavePlayerData();

            int hasAvailablePrizes = GlobalControl.Instance.GetDailyBonus().Count(x => x.Value == DailyBonusEnum.Unlocked);

            if (hasAvailablePrizes > 0)
            {
                DailyNotificationText.text = hasAvailablePrizes.ToString();
                DailyBonusNotificationPanel.SetActive(true);
            }
            else
            {
                DailyBonusNotificationPanel.SetActive(false);
            }

        }


        public void DailyNotificationButtonClicked()
        {
            DailyBonusPanel.SetActive(true);
        }

        public void CloseDailyBonus()
        {
            DailyBonusPanel.SetActive(false);
        }
        private void GiveGift()
        {
            var dailyBonusRequirements = GlobalControl.Instance.GetDailyBonus();

            // The next day to unlock is one past the number of days already unlocked or claimed:
            // with days 1 to 3 claimed, age is 4 and day 4 becomes Unlocked. Once all seven are
            // taken, age is 8 and nothing changes, though the data is still saved.
            var age = dailyBonusRequirements.Values.Count(x => x == DailyBonusEnum.Unlocked || x == DailyBonusEnum.Claimed);

            age++;

            if (age <= 7)
            {
                dailyBonusRequirements[age] = DailyBonusEnum.Unlocked;
            }

            GlobalControl.Instance.SavePlayerData();

        }



    }
}
