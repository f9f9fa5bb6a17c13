using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Base;
using Enums;
using Game.Bonus;
using Shop.Accessories.Base;
using Shop.Accessories.Bundle;
using Shop.Accessories.UnlockMechanism;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

namespace Game.Tests
{
    /// <summary>Daily bonus days and daily prize boxes (jobs 22-23).</summary>
    public class DailyBonusTests : EngineTest
    {
        /// <summary>
        /// The active flag is set at creation, so panels that start hidden in the scene start
        /// hidden here too.
        /// </summary>
        private static GameObject Go(string name, bool active = true)
        {
            var go = new GameObject(name);
            go.SetActive(active);
            return go;
        }

        /// <summary>A standalone accessory prefab; a day makes it that day's daily bonus.</summary>
        private static Sprite AddAccessory(string name, int day = 0)
        {
            // The icon sprite is returned so that a test can use Assert.Same to tell that a box
            // showed this accessory's icon.
            var go = EngineHost.AddResource("Accessories/Unlockable/Loading/Individuals/" + name, new GameObject());
            var accessory = go.AddComponent<Accessory>();
            accessory._name = name;
            accessory.IconSprite = new Sprite();
            // Day 0 gives an ordinary locked accessory with no unlock config, which the
            // later-boxes test expects a box to give.
            if (day == 0) return accessory.IconSprite;
            // The config repeats the accessory's name and icon, and DailyBonusUnlock ties it to
            // its day.
            var config = go.AddComponent<AccessoryUnlockConfig>();
            config.AccessoryName = name;
            config.IconSprite = accessory.IconSprite;
            go.AddComponent<DailyBonusUnlock>().Day = day;
            return accessory.IconSprite;
        }

        /// <summary>
        /// Writes yesterday at midnight in the invariant culture, the format the last test reads
        /// back, so that the next start falls on a new calendar day.
        /// </summary>
        private static void LastPlayedYesterday() =>
            PlayerPrefs.SetString("PlayDate", Convert.ToString(DateTime.Now.Date.AddDays(-1), CultureInfo.InvariantCulture));

        /// <summary>
        /// Fields are set inside Create's setup, before Awake runs. DayXButtons index 0 is day 1,
        /// and each button gets its unlock, claimed and tick images plus a text.
        /// </summary>
        private static DailyBonusManager Days() => Create<DailyBonusManager>(m =>
        {
            m.DailyBonusPanel = Go("Panel");
            m.DailyBonusNotificationPanel = Go("Notification");
            m.DailyNotificationText = new GameObject("Count").AddComponent<Text>();
            m.DayXButtons = Enumerable.Range(1, 7).Select(i =>
            {
                var b = new GameObject("Day" + i).AddComponent<DailyBonusButton>();
                (b.UnlockImage, b.ClaimedImage, b.TickImage) = (Go("Unlock"), Go("Claimed"), Go("Tick"));
                b.DayText = new GameObject("Text").AddComponent<Text>();
                return b.gameObject;
            }).ToArray();
        });

        /// <summary>
        /// Packs a day's three image flags and its text colour into one tuple, so that one
        /// Assert.Equal checks the whole look. The day is 1-based.
        /// </summary>
        private static (bool unlock, bool claimed, bool tick, Color text) Look(DailyBonusManager m, int day)
        {
            var b = m.DayXButtons[day - 1].GetComponent<DailyBonusButton>();
            return (b.UnlockImage.activeSelf, b.ClaimedImage.activeSelf, b.TickImage.activeSelf, b.DayText.color);
        }

        private static Button Box(PrizeBox box) => box.GetComponent<Button>();
        private static Button Advert(DailyBonusV2Manager m) => m.WatchAdvertButton.GetComponent<Button>();

        /// <summary>
        /// Most panels start hidden. The three box buttons call BoxClicked with 1, 2 and 3, so
        /// BoxClicked is 1-based while PrizeBoxList is 0-based.
        /// </summary>
        private static DailyBonusV2Manager Boxes() => Create<DailyBonusV2Manager>(m =>
        {
            m.DailyBonusPanel = Go("Panel");
            m.DailyBonusNotificationPanel = Go("Notification", false);
            m.WatchAdvertButton = Go("WatchAdvert", false);
            m.WatchAdvertButton.AddComponent<Button>().onClick.AddListener(m.WatchAdvertClicked);
            m.SkippedPanel = Go("Skipped", false);
            m.FailurePanel = Go("Failure", false);
            m.WelcomeSpeechBubble = Go("Welcome");
            m.ComeBackTomorrowBubble = Go("ComeBack", false);
            // With a single entry in each list, a token prize is always 100 and a fusion-cell
            // prize always 2, and the balance checks rely on these amounts.
            m.Cat2PrizeList = new List<PrizeMeta> { new PrizeMeta { Quantity = 100, PrizeType = PrizeTypeEnum.Tokens, Image = new Sprite() } };
            m.Cat3PrizeList = new List<PrizeMeta> { new PrizeMeta { Quantity = 2, PrizeType = PrizeTypeEnum.FusionCells, Image = new Sprite() } };
            m.PrizeBoxList = Enumerable.Range(1, 3).Select(i =>
            {
                var box = new GameObject("Box" + i).AddComponent<PrizeBox>();
                box.ChestImage = new GameObject("Chest").AddComponent<Image>();
                box.PrizeImage = Go("Prize", false).AddComponent<Image>();
                box.AnimatedCircles = Go("Circles");
                box.gameObject.AddComponent<Button>().onClick.AddListener(() => m.BoxClicked(i));
                return box;
            }).ToList();
            m.BoxOpeningSound = new GameObject("Sound").AddComponent<AudioSource>();
            // A clip is given so that opening a box can start the sound the first box test checks
            // with isPlaying.
            m.BoxOpeningSound.clip = new AudioClip("Open", 1);
        });

        /// <summary>Seeds the game's random numbers so that its next draw of three gives the first.</summary>
        private static void NextDrawOfThreeIsTheFirst()
        {
            // Tries seeds 0 to 99 until Random.Range(0, 3) gives 0, then reseeds, because the
            // search itself used up that draw. First throws if no seed fits. This holds only if
            // the game's next random call is that same draw of three.
            var seed = Enumerable.Range(0, 100).First(s => { Random.InitState(s); return Random.Range(0, 3) == 0; });
            Random.InitState(seed);
        }

        [Fact]
        public void EachNewDayUnlocksTheNextDayAndClaimingUnlocksTheWaitingDaysAccessories()
        {
            GlobalControl control = null;
            DailyBonusManager days = null;
            // Each call is a new start of the game: it resets the host, adds Cap for day 1 and
            // Scarf for day 2 again before StartGame, builds the days panel and steps one frame.
            void Launch()
            {
                EngineHost.Reset();
                AddAccessory("Cap", 1);
                AddAccessory("Scarf", 2);
                control = StartGame();
                days = Days();
                Frames(1);
            }
            Launch();

            // On the first run day 1 is unlocked and the count reads 1. Day 1 shows only its
            // unlock image, with pink text, and day 2 shows nothing, with white text.
            Assert.Equal(DailyBonusEnum.Unlocked, control.GetDailyBonus()[1]);
            Assert.Equal("1", days.DailyNotificationText.text);
            Assert.True(days.DailyBonusNotificationPanel.activeSelf);
            Assert.Equal((true, false, false, new Color(1, 0, 0.7411765f, 1)), Look(days, 1));
            Assert.Equal((false, false, false, Color.white), Look(days, 2));

            // Faking a visit yesterday makes the second run a new day, so day 2 unlocks as well
            // and the count reaches 2.
            LastPlayedYesterday();
            Launch();
            Assert.Equal("2", days.DailyNotificationText.text);

            // Claiming takes both waiting days at once. The accessories unlock in day order, days
            // 1 and 2 become Claimed and day 3 stays Locked. Day 2 then shows its claimed and tick
            // images with orange text.
            days.ClaimPrizes();
            Assert.Equal(new[] { "Cap", "Scarf" }, control.UnlockedStandaloneAccessories);
            Assert.Equal(new[] { DailyBonusEnum.Claimed, DailyBonusEnum.Claimed, DailyBonusEnum.Locked },
                new[] { 1, 2, 3 }.Select(d => control.GetDailyBonus()[d]));
            Assert.Equal((false, true, true, new Color(0.9686275f, 0.6470588f, 0.1568628f, 1)), Look(days, 2));
            Assert.False(days.DailyBonusNotificationPanel.activeSelf);

            // No earlier date is written before this third run, so nothing further unlocks and no
            // notification shows.
            Launch();
            Assert.Equal(DailyBonusEnum.Locked, control.GetDailyBonus()[3]);
            Assert.False(days.DailyBonusNotificationPanel.activeSelf);
        }

        [Fact]
        public void NothingShowsWhenEveryDayIsClaimedOrEveryAccessoryIsUnlocked()
        {
            var control = StartGame();
            var status = control.GetDailyBonus();
            // Every day is marked Claimed through the dictionary GetDailyBonus returns, before the
            // days manager is built, so with yesterday's date still nothing shows.
            foreach (var day in status.Keys.ToList()) status[day] = DailyBonusEnum.Claimed;
            LastPlayedYesterday();
            var days = Days();
            Frames(1);
            Assert.Equal(7, status.Count);
            Assert.False(days.DailyBonusNotificationPanel.activeSelf);

            // In the second half every day is Locked but every accessory is unlocked, and PlayDate
            // is empty. Day 1 must stay Locked and PlayDate must stay empty.
            foreach (var day in status.Keys.ToList()) status[day] = DailyBonusEnum.Locked;
            control.UnlockAllAccessories();
            PlayerPrefs.SetString("PlayDate", "");
            days = Days();
            // Only its notification panel is set. Frames fails on any exception, so start-up must
            // stop before it uses the unset fields.
            var boxes = Create<DailyBonusV2Manager>(m => m.DailyBonusNotificationPanel = Go("Notification"));
            Frames(1);
            Assert.False(days.DailyBonusNotificationPanel.activeSelf || boxes.DailyBonusNotificationPanel.activeSelf);
            Assert.Equal(DailyBonusEnum.Locked, status[1]);
            Assert.Equal("", PlayerPrefs.GetString("PlayDate"));
        }

        [Fact]
        public void TheFirstBoxGivesADailyAccessoryAndAWatchedAdvertAllowsAnotherPick()
        {
            // Cap is a day-1 accessory. FirstTimeDailyBonus starts false and reads true after the
            // first box opens.
            var cap = AddAccessory("Cap", 1);
            var control = StartGame();
            var m = Boxes();
            Frames(1);
            Assert.True(m.DailyBonusNotificationPanel.activeSelf);

            // Box 2 is clicked first, then box 1. The assertions show that only box 2 opens: it
            // shows Cap's icon, no tokens or fusion cells are given, and box 1's chest stays
            // shown.
            EngineHost.Click(Box(m.PrizeBoxList[1]));
            EngineHost.Click(Box(m.PrizeBoxList[0]));

            Assert.True(m.BoxOpeningSound.isPlaying);
            Assert.True(control.FirstTimeDailyBonus);
            Assert.Equal(new[] { "Cap" }, control.UnlockedStandaloneAccessories);
            Assert.Equal(0, control.TokenBalance + control.FusionCellBalance);
            Assert.Same(cap, m.PrizeBoxList[1].PrizeImage.sprite);
            Assert.Equal(new[] { true, false, false, false, false, true, true }, new[] { m.PrizeBoxList[0].ChestImage.gameObject,
                m.PrizeBoxList[1].ChestImage.gameObject, m.PrizeBoxList[0].AnimatedCircles, m.PrizeBoxList[2].AnimatedCircles,
                m.WelcomeSpeechBubble, m.ComeBackTomorrowBubble, m.WatchAdvertButton }.Select(g => g.activeSelf));

            // The stub advert finishes. That hides the advert button, the opened box and the
            // come-back bubble, and brings back the circles and the welcome bubble for one more
            // pick.
            EngineHost.Click(Advert(m));
            Assert.False(m.WatchAdvertButton.activeSelf || m.PrizeBoxList[1].gameObject.activeSelf || m.ComeBackTomorrowBubble.activeSelf);
            Assert.True(m.PrizeBoxList[0].AnimatedCircles.activeSelf && m.WelcomeSpeechBubble.activeSelf);

            // The second pick gives the token prize or the fusion-cell prize. Whichever it is, the
            // other balance stays zero, the box shows that prize's image, and the advert is not
            // offered again.
            EngineHost.Click(Box(m.PrizeBoxList[0]));
            var tokens = control.TokenBalance == 100;
            Assert.Equal(tokens ? (100, 0) : (0, 2), (control.TokenBalance, control.FusionCellBalance));
            Assert.Same((tokens ? m.Cat2PrizeList : m.Cat3PrizeList)[0].Image, m.PrizeBoxList[0].PrizeImage.sprite);
            Assert.False(m.WatchAdvertButton.activeSelf);
        }

        [Fact]
        public void LaterBoxesGiveALockedAccessoryWhileOneRemainsThenFusionCells()
        {
            var scarf = AddAccessory("Scarf");
            var control = StartGame();
            // Scarf has no day, and setting FirstTimeDailyBonus makes these picks later ones. The
            // two managers share one GlobalControl.
            control.FirstTimeDailyBonus = true;
            var first = Boxes();
            var next = Boxes();
            Frames(1);

            // Seeding makes each click take the first of three outcomes. The first time that gives
            // Scarf, the only locked accessory. Once none is left, the same outcome gives 2 fusion
            // cells and no tokens.
            NextDrawOfThreeIsTheFirst();
            EngineHost.Click(Box(first.PrizeBoxList[0]));
            Assert.Equal(new[] { "Scarf" }, control.UnlockedStandaloneAccessories);
            Assert.Same(scarf, first.PrizeBoxList[0].PrizeImage.sprite);

            NextDrawOfThreeIsTheFirst();
            EngineHost.Click(Box(next.PrizeBoxList[0]));
            Assert.Equal((0, 2), (control.TokenBalance, control.FusionCellBalance));
        }

        [Fact]
        public void FailedAndSkippedAdvertsShowTheirPanelsAndKeepTheBoxesShut()
        {
            // With adverts unsupported the stub never initialises, so Show answers Failed and the
            // failure panel appears after a box is opened.
            Advertisement.isSupported = false;
            StartGame();
            var m = Boxes();
            Frames(1);
            EngineHost.Click(Box(m.PrizeBoxList[0]));

            EngineHost.Click(Advert(m));
            Assert.True(m.FailurePanel.activeSelf);

            // Another manager is built and a frame is stepped with support back on. Clicking m's
            // advert with the player skipping then answers Skipped, so the skipped panel replaces
            // the failure panel.
            Advertisement.isSupported = true;
            Boxes();
            Frames(1);
            Advertisement.PlayerSkips = true;
            EngineHost.Click(Advert(m));
            Assert.Equal((false, true), (m.FailurePanel.activeSelf, m.SkippedPanel.activeSelf));

            // After a skipped advert the boxes stay shut: clicking box 2 leaves its chest shown
            // and the advert still offered.
            EngineHost.Click(Box(m.PrizeBoxList[1]));
            Assert.True(m.WatchAdvertButton.activeSelf && m.PrizeBoxList[1].ChestImage.gameObject.activeSelf);
        }

        [Fact]
        public void TheBoxesNotificationShowsOnANewCalendarDayOnly()
        {
            StartGame();
            // Each visit writes the date and builds its own manager, so every case is judged by a
            // fresh start-up.
            DailyBonusV2Manager Visit(string playDate)
            {
                PlayerPrefs.SetString("PlayDate", playDate);
                var m = Boxes();
                Frames(1);
                return m;
            }
            // The three visits use now with the time of day, yesterday at midnight, and text that
            // does not parse as a date. Only yesterday shows the notification, and afterwards
            // PlayDate holds today's date.
            var today = Visit(Convert.ToString(DateTime.Now, CultureInfo.InvariantCulture));
            var newDay = Visit(Convert.ToString(DateTime.Now.Date.AddDays(-1), CultureInfo.InvariantCulture));
            var unreadable = Visit("not a date");

            Assert.Equal((false, true, false), (today.DailyBonusNotificationPanel.activeSelf,
                newDay.DailyBonusNotificationPanel.activeSelf, unreadable.DailyBonusNotificationPanel.activeSelf));
            Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(PlayerPrefs.GetString("PlayDate"), CultureInfo.InvariantCulture).Date);
        }
    }
}
