/*
 * Runs the daily prize-box screen. On Start it compares a stored calendar date with today and,
 * outside the editor, shows the notification only on a new day. A box click then draws a prize
 * category at random, grants the prize through GlobalControl and shows it on the clicked box. The
 * shared _boxNumbers list loses each category once it pays out, so a later round draws only from
 * what remains. A finished rewarded advert, offered after the first open, resets the boxes and
 * clears _boxClicked for one more pick.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Base;
using Enums;
using Shop.Accessories.Bundle;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Random = UnityEngine.Random;

namespace Game.Bonus
{
    public class DailyBonusV2Manager : MonoBehaviour
    {
        public GameObject DailyBonusPanel;
        public GameObject DailyBonusNotificationPanel;

        public GameObject WatchAdvertButton;

        public GameObject SkippedPanel;

        public GameObject FailurePanel;

        public GameObject WelcomeSpeechBubble;

        public GameObject ComeBackTomorrowBubble;

        /// <summary>
        /// Prize categories still available to draw. Entries are removed as categories pay out. The
        /// drawn number does not depend on which box the player clicked.
        /// </summary>
        private readonly List<int> _boxNumbers = new List<int>
        {
            1,
            2,
            3
        };

        /// <summary>
        /// Set when no PlayDate was stored, so the notification shows on the very first launch.
        /// </summary>
        private bool _firstTimer;

        /// <summary>
        /// Counts box opens during this component's lifetime; only the first open reveals the
        /// advert button.
        /// </summary>
        private int _boxesClicked;

        public List<PrizeMeta> Cat2PrizeList;

        public List<PrizeMeta> Cat3PrizeList;

        public List<PrizeBox> PrizeBoxList;

        /// <summary>
        /// Blocks further box clicks until WatchedAdvertSuccess clears it, so each round opens
        /// exactly one box.
        /// </summary>
        private bool _boxClicked;

        public AudioSource BoxOpeningSound;

        private void Start()
        {
            // Advertisements are initialised only on platforms that support them; the second
            // argument turns test mode off.
            if (Advertisement.isSupported)
            {
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
            }

            DailyBonusDayCheck();
        }

        /// <summary>
        /// Decides from the PlayDate preference whether to show the notification, and rewrites the
        /// preference to today's date whenever it does. Example: if the stored date is yesterday,
        /// today minus it gives Days = 1, so the panel shows and today is stored; a second launch
        /// on the same day gives Days = 0 and the panel stays hidden.
        /// </summary>
        private void DailyBonusDayCheck()
        {
            // With every accessory unlocked the bonus is not offered at all, and no date is
            // written.
            if (GlobalControl.Instance.GetAllAccessoriesUnlocked())
            {
                DailyBonusNotificationPanel.SetActive(false);
                return;
            }

            var dailyTime = PlayerPrefs.GetString("PlayDate");
            if (string.IsNullOrEmpty(dailyTime))
            {
                _firstTimer = true;
                // Invariant culture is used for both writing and parsing, so the stored string
                // reads back the same under any device locale.
                dailyTime = Convert.ToString(DateTime.Now, CultureInfo.InvariantCulture);
                PlayerPrefs.SetString("PlayDate", dailyTime);
            }

            DateTime previousTime;
            try
            {
                // .Date drops the time of day, so the comparison counts calendar days rather than
                // 24-hour spans.
                previousTime = Convert.ToDateTime(dailyTime, CultureInfo.InvariantCulture).Date;
            }
            catch (FormatException)
            {
                // An unreadable stored value is replaced with the current time. Today's midnight
                // minus that time is negative, so Days is 0 and the notification stays hidden
                // unless running in the editor.
                previousTime = DateTime.Now;
                PlayerPrefs.SetString("PlayDate", Convert.ToString(previousTime, CultureInfo.InvariantCulture));
            }

            var currentTime = DateTime.Now.Date;
            var difference = currentTime.Subtract(previousTime);
            // In the editor this check always passes, so the panel shows on every Start.
            if (difference.Days >= 1 || _firstTimer || Application.isEditor)
            {
                _firstTimer = false;
                var date = Convert.ToString(currentTime, CultureInfo.InvariantCulture);
                PlayerPrefs.SetString("PlayDate", date);
                DailyBonusNotificationPanel.SetActive(true);
            }
        }

        public void DailyNotificationButtonClicked()
        {
            DailyBonusPanel.SetActive(true);
        }

        public void CloseDailyBonus()
        {
            DailyBonusNotificationPanel.SetActive(false);
            DailyBonusPanel.SetActive(false);
        }

        /// <summary>
        /// Clicks are ignored while this round's box is already open. The prize category comes from
        /// _boxNumbers, not from boxNumber; boxNumber only decides where the prize image is shown.
        /// </summary>
        public void BoxClicked(int boxNumber)
        {
            if (_boxClicked)
            {
                return;
            }
            _boxesClicked++;

            BoxOpeningSound.Play();
            _boxClicked = true;

            // The integer Random.Range excludes its upper bound, so each remaining entry has equal
            // odds. For example, with {1, 3} left, index 0 or 1 picks category 1 or 3.
            var selectedBoxNumber = _boxNumbers[UnityEngine.Random.Range(0, _boxNumbers.Count)];

            var prize = GetPrize(selectedBoxNumber);

            DisplayPrize(boxNumber, prize);

            WelcomeSpeechBubble.SetActive(false);
            ComeBackTomorrowBubble.SetActive(true);

            if (_boxesClicked == 1)
            {
                WatchAdvertButton.SetActive(true);
            }
        }

        /// <summary>
        /// boxNumber is 1-based and is matched against PrizeBoxList positions, so box 2 is index 1.
        /// Every other box stops its idle animation.
        /// </summary>
        private void DisplayPrize(int boxNumber, DailyBonusPrize prize)
        {
            for (var i = 0; i < PrizeBoxList.Count; i++)
            {
                var box = PrizeBoxList[i];
                var selectedBoxNumber = i + 1;
                if (selectedBoxNumber == boxNumber)
                {
                    box.ShowPrize(prize.Image);
                }
                else
                {
                    box.StopStartAnimation(false);
                }
            }
        }

        /// <summary>
        /// Until FirstTimeDailyBonus is true, every draw yields a category 1 accessory whatever the
        /// box number. GetCat1Prize sets the flag, so later draws follow the switch.
        /// </summary>
        private DailyBonusPrize GetPrize(int boxNumber)
        {
            if (!GlobalControl.Instance.FirstTimeDailyBonus)
            {
                return GetCat1Prize();
            }
            switch (boxNumber)
            {
                case 1:
                    return GetCat1Prize();
                case 2:
                    return GetCat2Prize();
                case 3:
                    return GetCat3Prize();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Grants one accessory and removes category 1 from the draw. When everything is unlocked,
        /// or its source pool is empty, it falls back to a category 3 consumable, which also
        /// removes category 3.
        /// </summary>
        private DailyBonusPrize GetCat1Prize()
        {
            _boxNumbers.Remove(1);

            if (GlobalControl.Instance.GetAllAccessoriesUnlocked())
            {
                return GetCat3Prize();
            }

            IAccessoryUnlockConfig accessoryMeta;
            // The grant made while the flag is still false picks from the flattened
            // DailyBonusAccessories lists. Later grants pick a locked standalone accessory and
            // wrap its details in an AccessoryUnlockConfigNonMono, so both paths yield an
            // IAccessoryUnlockConfig.
            if (!GlobalControl.Instance.FirstTimeDailyBonus)
            {
                var accessories = Shop.Accessories.Base.AllAccessories.Instance.DailyBonusAccessories.Values
                    .SelectMany(x => x).ToList();
                if (accessories.Count == 0)
                {
                    return GetCat3Prize();
                }

                accessoryMeta = accessories[Random.Range(0, accessories.Count)];
            }
            else
            {
                var lockedAccessories = Shop.Accessories.Base.AllAccessories.Instance.LockedStandaloneAccessories.Count;
                if (lockedAccessories == 0)
                {
                    return GetCat3Prize();
                }

                var randomAccessory = Shop.Accessories.Base.AllAccessories.Instance.LockedStandaloneAccessories[Random.Range(0, lockedAccessories)];
                accessoryMeta = new AccessoryUnlockConfigNonMono
                {
                    FPartOfBundle = randomAccessory.PartOfBundle,
                    FBundleName = randomAccessory.BundleName,
                    FAccessoryName = randomAccessory.Name,
                    FOutfitType = randomAccessory.OutfitType,
                    FIconSprite = randomAccessory.Icon,

                };
            }

            // Setting the flag here, before the unlock, switches GetPrize to box-number selection
            // for all later draws.
            GlobalControl.Instance.FirstTimeDailyBonus = true;

            GlobalControl.Instance.UnlockAccessories(new List<IAccessoryUnlockConfig>
            {
                accessoryMeta
            });

            return new DailyBonusPrize
            {
                Quantity = 1,
                PrizeType = PrizeTypeEnum.Accessory,
                Image = accessoryMeta.FIconSprite,
            };
        }

        /// <summary>
        /// Removes category 2 from the draw, picks one PrizeMeta uniformly from Cat2PrizeList and
        /// credits it. The Contains check makes repeated calls harmless.
        /// </summary>
        private DailyBonusPrize GetCat2Prize()
        {
            if (_boxNumbers.Contains(2))
            {
                _boxNumbers.Remove(2);
            }
            var prizeMeta = Cat2PrizeList[Random.Range(0, Cat2PrizeList.Count)];

            GiveConsumableGift(prizeMeta);

            return new DailyBonusPrize
            {
                Quantity = prizeMeta.Quantity,
                PrizeType = prizeMeta.PrizeType,
                Image = prizeMeta.Image
            };
        }

        /// <summary>
        /// Works like GetCat2Prize for category 3, and is also reached as the fallback from
        /// GetCat1Prize.
        /// </summary>
        private DailyBonusPrize GetCat3Prize()
        {
            if (_boxNumbers.Contains(3))
            {
                _boxNumbers.Remove(3);
            }
            var prizeMeta = Cat3PrizeList[Random.Range(0, Cat3PrizeList.Count)];

            GiveConsumableGift(prizeMeta);

            return new DailyBonusPrize
            {
                Quantity = prizeMeta.Quantity,
                PrizeType = prizeMeta.PrizeType,
                Image = prizeMeta.Image
            };
        }

        /// <summary>
        /// Only token and fusion-cell prizes change a balance, by adding Quantity; any other
        /// PrizeType credits nothing here.
        /// </summary>
        private void GiveConsumableGift(PrizeMeta prizeMeta)
        {
            switch (prizeMeta.PrizeType)
            {
                case PrizeTypeEnum.Tokens:
                    GlobalControl.Instance.TokenBalance += prizeMeta.Quantity;
                    break;
                case PrizeTypeEnum.FusionCells:
                    GlobalControl.Instance.FusionCellBalance += prizeMeta.Quantity;
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Both result panels are hidden first, so an earlier skip or failure message does not
        /// linger over the new attempt. The callback routes the outcome to HandleShowResult.
        /// </summary>
        public void WatchAdvertClicked()
        {
            CloseSkippedPanel();
            CloseFailurePanel();
            var options = new ShowOptions
            {
                resultCallback = (result) => HandleShowResult(result)
            };

            Advertisement.Show("rewardedVideo", options);
        }

        /// <summary>
        /// Only a finished advert grants another round. A skipped or failed advert shows its panel
        /// and leaves the boxes locked, and any other enum value throws.
        /// </summary>
        private void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    WatchedAdvertSuccess();
                    break;
                case ShowResult.Skipped:
                    SkippedPanel.SetActive(true);
                    break;
                case ShowResult.Failed:
                    FailurePanel.SetActive(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(result), result, null);
            }
        }

        /// <summary>
        /// Hides the advert button. The next open raises _boxesClicked past 1, so BoxClicked does
        /// not show the button again. The method also restores the welcome bubble and reopens the
        /// boxes by clearing _boxClicked.
        /// </summary>
        public void WatchedAdvertSuccess()
        {
            WatchAdvertButton.SetActive(false);
            WelcomeSpeechBubble.SetActive(true);
            ComeBackTomorrowBubble.SetActive(false);

            // Each box resets itself: the opened one disappears and the others resume animating.
            foreach (var prizeBox in PrizeBoxList)
            {
                prizeBox.Reset();
            }

            _boxClicked = false;
        }

        public void CloseFailurePanel()
        {
            FailurePanel.SetActive(false);
        }

        public void CloseSkippedPanel()
        {
            SkippedPanel.SetActive(false);
        }
    }
}
