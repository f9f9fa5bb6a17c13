/*
 * Runs the game-over flow inside a simulated engine host. Each test starts a game, sets balances,
 * XP or level unlockables on the player state, builds a level scene with Level(), kills the rocket
 * with Die(), then clicks the wired buttons or calls the panel's handlers and asserts on panel
 * visibility, texts and balances. Level() follows StartGame() and any Unlock() calls: it registers
 * platform resources before EngineHost.Build and lets three frames pass. The fields _over, _rocket
 * and the three buttons are assigned inside Level() and used by the later steps of the same test.
 */
using System.Linq;
using Base;
using Enums;
using Game.Managers;
using Game.Rank;
using Game.Scoring;
using Levels.Background;
using Levels.Helpers;
using Levels.Procedural;
using Motion.Player_Motion;
using Shop.Accessories.Bundle;
using State;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UX;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 12, 13 and 18: game over, second life, level summary and rank.</summary>
    public class GameOverTests : EngineTest
    {
        /// <summary>
        /// The game-over component built by Level(). Tests read its panels and call its handlers,
        /// such as HandleAdvertResult, directly.
        /// </summary>
        private GameOverActions _over;
        private MotionState _rocket;
        /// <summary>
        /// Buttons whose onClick runs WatchAdvertToCarryOn, UseSecondLifeConsumable and
        /// ViewSummaryClicked. EngineHost.Click on them goes through the same listeners a tap
        /// would.
        /// </summary>
        private Button _advert, _cell, _summary;

        /// <summary>
        /// Adds component T to a new named child of parent and returns the component, so one
        /// expression can create it and assign it to a field.
        /// </summary>
        private static T On<T>(GameObject parent, string name) where T : Component =>
            Child(parent, name).AddComponent<T>();

        /// <summary>
        /// Panels made with this start inactive, so asserting activeSelf later shows whether the
        /// game-over code opened them.
        /// </summary>
        private static GameObject Hidden(GameObject parent, string name)
        {
            var go = Child(parent, name);
            go.SetActive(false);
            return go;
        }

        private static Button Click(GameObject parent, UnityEngine.Events.UnityAction action)
        {
            var button = On<Button>(parent, "Button");
            button.onClick.AddListener(action);
            return button;
        }

        /// <summary>
        /// Builds an icon prefab holding component T plus an Image child, and lets wire store that
        /// Image in the holder's field. It is used for both collectable icons and rank-unlock
        /// icons.
        /// </summary>
        private static GameObject Icon<T>(System.Action<T, Image> wire) where T : Component
        {
            var icon = EngineHost.Prefab("Icon");
            wire(icon.AddComponent<T>(), On<Image>(icon, "Image"));
            return icon;
        }

        /// <summary>
        /// Registers an accessory resource under the unlockable standalone accessories location.
        /// The accessory gets this name, a RankUnlock only when rank is above 0, and an icon sprite
        /// with the same name, so assertions can identify icons by sprite name.
        /// </summary>
        private static AccessoryUnlockConfig Unlock(string name, int rank = 0)
        {
            var go = EngineHost.AddResource(ResourceLocationHelper.GetUnlockableStandaloneAccessoriesResourceLocation() + "/" + name, new GameObject());
            go.AddComponent<Shop.Accessories.Base.Accessory>()._name = name;
            if (rank > 0) go.AddComponent<Shop.Accessories.UnlockMechanism.RankUnlock>().RankToUnlock = rank;
            var config = go.AddComponent<AccessoryUnlockConfig>();
            config.AccessoryName = name;
            config.IconSprite = new Sprite { name = name };
            return config;
        }

        /// <summary>A level scene as the game holds it: the rocket on its start platform, the level
        /// configuration, and the in-run UX whose game-over panel is wired as in stubs/Host.</summary>
        private void Level()
        {
            // StartPlatform, RestartPlatform and Portal are registered under the Art level type's
            // directory. Each gets a 20 x 1 x 4 size, and only StartPlatform gets the Spawn child
            // at (-7, 1.5, 0).
            var dir = ResourceLocationHelper.GetStaticPlatformsResourceDirectory(GameLevelType.Art) + "/";
            foreach (var name in new[] { "StartPlatform", "RestartPlatform", "Portal" })
            {
                var platform = EngineHost.AddResource(dir + name, new GameObject());
                // The chained assignment gives the collider and the renderer the same size.
                platform.AddComponent<MeshRenderer>().size = platform.AddComponent<BoxCollider>().size = new Vector3(20, 1, 4);
                if (name == "StartPlatform")
                    Child(platform, "Spawn", StringLiterals.SpawnPosition).transform.localPosition = new Vector3(-7, 1.5f, 0);
            }
            EngineHost.Build(() =>
            {
                new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
                var rocket = new GameObject("Rocket") { tag = StringLiterals.PlayerTagStr };
                _rocket = rocket.AddComponent<MotionState>();
                rocket.AddComponent<Rigidbody>();
                rocket.AddComponent<BoxCollider>();
                rocket.AddComponent<PlayerMove>();
                var config = new GameObject("LevelConfiguration") { tag = StringLiterals.LevelConfiguration };
                var spawning = config.AddComponent<LevelSpawning>();
                spawning.LevelDistance = 1;
                spawning.RocketLetterSpawningEnabled = false;
                config.AddComponent<BackgroundImageController>();
                new GameObject("PrefabParent") { tag = StringLiterals.PrefabParentStr };

                var ux = new GameObject("UX").AddComponent<InGameUXManager>();
                ux.PausePanel = Child(ux.gameObject, "Pause");
                // The game-over panel starts hidden, and the first test asserts that a death opens
                // it.
                var panel = ux.GameOverPanel = Hidden(ux.gameObject, "GameOver");
                var g = _over = panel.AddComponent<GameOverActions>();
                g.GameOverPanel = panel;
                g.FailureWindow = Hidden(panel, "Failure");
                g.SkippedWindow = Hidden(panel, "Skipped");
                g.ReplayPanel = Child(panel, "Replay");
                // The advert and no-advert panels both sit under ReplayPanel. The no-advert one
                // starts hidden; with ads disabled the second test expects the two to swap.
                g.SecondLifeAdvertPanel = Child(g.ReplayPanel, "Advert");
                g.SecondLifeNoAdvertsPanel = Hidden(g.ReplayPanel, "NoAdverts");
                _advert = Click(g.SecondLifeAdvertPanel, g.WatchAdvertToCarryOn);
                g.ExtraLifeAdvertButtonEnabled = On<Image>(g.SecondLifeAdvertPanel, "On");
                g.ExtraLifeAdvertButtonDisabled = On<Image>(g.SecondLifeAdvertPanel, "Off");
                g.ExtraLifeConsumableButton = _cell = Click(g.ReplayPanel, g.UseSecondLifeConsumable);
                g.ExtraLifeConsumableButtonEnabled = On<Image>(g.ReplayPanel, "On");
                g.ExtraLifeConsumableButtonDisabled = On<Image>(g.ReplayPanel, "Off");
                g.ExtraLifeConsumableTextEnabled = On<Text>(g.ReplayPanel, "OnText");
                g.ExtraLifeConsumableTextDisabled = On<Text>(g.ReplayPanel, "OffText");
                g.AtRiskCollectablesPanel = Child(panel, "AtRisk");
                // This collectable icon prefab is also handed to the summary calculator below.
                // Empty at-risk slots use the NoIcon prefab, whose clone name the first test
                // checks.
                g.CollectableIconPrefab = Icon<LevelSummaryCollectableHolder>((h, i) => h.CollactableImage = i);
                g.CollectableIconEmptyPrefab = EngineHost.Prefab("NoIcon");
                _summary = Click(panel, g.ViewSummaryClicked);

                // The summary and rank-up panels hang off the UX root, not the game-over panel, so
                // hiding the game-over panel does not hide them with it.
                g.SummaryPanel = Hidden(ux.gameObject, "Summary");
                var sum = g.SummaryPanel.AddComponent<LevelSummaryCalculator>();
                sum.TokensValueTextBox = On<Text>(g.SummaryPanel, "Tokens");
                sum.DistanceValueTextBox = On<Text>(g.SummaryPanel, "Distance");
                sum.ScoreValueTextBox = On<Text>(g.SummaryPanel, "Score");
                sum.XPValueTextBox = On<Text>(g.SummaryPanel, "XP");
                sum.ZoneValueTextBox = On<Text>(g.SummaryPanel, "Zone");
                sum.JumpValueTextBox = On<Text>(g.SummaryPanel, "Jumps");
                sum.CollectablesParent = Child(g.SummaryPanel, "Unlocks");
                sum.CollectableIconPrefab = g.CollectableIconPrefab;

                g.RankUpPanel = Hidden(ux.gameObject, "RankUp");
                var rank = g.RankUpPanel.AddComponent<RankUnlockedManager>();
                rank.RankNumberText = On<Text>(g.RankUpPanel, "Rank");
                rank.UnlockedItemsParentPanel = Child(g.RankUpPanel, "Items");
                rank.RankUnlockPrefab = Icon<RankUnlockImage>((h, i) => h.RankUnlockImageObj = i);
                // The cell and token rows live under the items panel. Their texts supply the "3x"
                // and "50x" parts of the rank-panel strings asserted later.
                rank.FusionCellGO = Child(rank.UnlockedItemsParentPanel, "Cells");
                rank.FusionCellText = rank.FusionCellGO.AddComponent<Text>();
                rank.TokenGO = Child(rank.UnlockedItemsParentPanel, "Tokens");
                rank.TokenText = rank.TokenGO.AddComponent<Text>();
            });
            Frames(3);
        }

        /// <summary>The rocket dies as a deadly collision leaves it; the UX opens the game-over panel.</summary>
        private void Die()
        {
            // Sets the Dead motion state directly instead of colliding. The two frames let the UX
            // react.
            _rocket.UpdateMotionState(BoomBotRunningStateEnum.Dead);
            Frames(2);
        }

        /// <summary>
        /// Joins every Text under panel in hierarchy order, so one comparison checks all fields. In
        /// the summary the order is tokens, distance, score, XP, zone, jumps; in the rank panel it
        /// is rank, cells, tokens.
        /// </summary>
        private static string Texts(GameObject panel) =>
            string.Join(" ", panel.GetComponentsInChildren<Text>().Select(t => t.text));

        [Fact]
        public void ADeathOffersASecondLifeAndTheAdvertRestartsTheRun()
        {
            var control = StartGame();
            // Two fusion cells make the consumable button interactable and appear in its label as
            // "(2)".
            control.FusionCellBalance = 2;
            Level();
            Die();

            Assert.True(_over.GameOverPanel.activeSelf);
            Assert.True(_over.SecondLifeAdvertPanel.activeSelf);
            Assert.False(_over.SecondLifeNoAdvertsPanel.activeSelf);
            Assert.True(_cell.interactable);
            Assert.Equal("CONTINUE\r\n (2)", _over.ExtraLifeConsumableTextEnabled.text);
            // With no level unlockables, the at-risk panel holds the empty-slot prefab.
            Assert.Equal("NoIcon(Clone)", _over.AtRiskCollectablesPanel.transform.GetChild(0).name);

            // The rewarded video is ready, so clicking the advert button is expected to finish it
            // and restart the run.
            Assert.True(Advertisement.IsReady("rewardedVideo"));
            EngineHost.Click(_advert);
            Frames(2);
            Assert.Equal(BoomBotRunningStateEnum.Running, _rocket.GetMotionState);
            Assert.True(_rocket.gameObject.activeSelf);
            Assert.False(_over.GameOverPanel.activeSelf);
            // After the advert the rocket is running and active again, and the run is flagged as
            // being on its second life.
            Assert.True(control.CurrentPlayerState.OnSecondLife);

            // A second death while OnSecondLife is set skips the game-over panel and goes straight
            // to the summary.
            Die();
            Assert.False(_over.GameOverPanel.activeSelf);
            Assert.True(_over.SummaryPanel.activeSelf);
        }

        [Fact]
        public void WithoutAdvertsAndCellsThePanelSaysSoAndShowsTheUnlocksAtRisk()
        {
            var cap = Unlock("Cap");
            var boots = Unlock("Boots");
            var control = StartGame();
            // DisableAds swaps the advert panel for the no-adverts panel. With the default balance
            // of zero cells, the consumable button is disabled and its disabled label reads "(0)".
            control.DisableAds = true;
            var state = control.CurrentPlayerState;
            state.AddLevelUnlockable(cap);
            state.AddLevelUnlockable(boots);
            Level();
            Die();

            Assert.False(_over.SecondLifeAdvertPanel.activeSelf);
            Assert.True(_over.SecondLifeNoAdvertsPanel.activeSelf);
            Assert.False(_cell.interactable);
            Assert.True(_over.ExtraLifeConsumableButtonDisabled.gameObject.activeSelf);
            Assert.Equal("CONTINUE\r\n (0)", _over.ExtraLifeConsumableTextDisabled.text);
            var icons = _over.AtRiskCollectablesPanel.GetComponentsInChildren<Image>();
            // Icons appear in the order the unlockables were added and are told apart by the
            // sprite names that Unlock() gave them.
            Assert.Equal(new[] { "Cap", "Boots" }, icons.Select(i => i.sprite.name));
        }

        [Fact]
        public void ASecondLifeComesFromACellOrAMissingAdvertButNotFromASkippedOrFailedOne()
        {
            var control = StartGame();
            control.FusionCellBalance = 1;
            var state = control.CurrentPlayerState;
            Level();
            // One frame after the death is enough for the advert click to restart the run here.
            _rocket.UpdateMotionState(BoomBotRunningStateEnum.Dead);
            Frames(1);
            EngineHost.Click(_advert);
            Frames(1);
            Assert.Equal(BoomBotRunningStateEnum.Running, _rocket.GetMotionState);
            Assert.True(state.OnSecondLife);

            // Clearing OnSecondLife by hand lets the next death show the game-over panel again
            // instead of the summary.
            state.OnSecondLife = false;
            Die();
            // Skipped and Failed results each open their own window and do not grant a second
            // life.
            _over.HandleAdvertResult(ShowResult.Skipped);
            Assert.True(_over.SkippedWindow.activeSelf);
            _over.HandleAdvertResult(ShowResult.Failed);
            Assert.True(_over.FailureWindow.activeSelf);
            Assert.False(state.OnSecondLife);

            // Using the cell spends it, taking the balance from 1 to 0, and restarts the run.
            EngineHost.Click(_cell);
            Frames(1);
            Assert.Equal(0, control.FusionCellBalance);
            Assert.Equal(BoomBotRunningStateEnum.Running, _rocket.GetMotionState);
            Assert.True(state.OnSecondLife);

            state.OnSecondLife = false;
            Die();
            // With adverts unsupported, the advert button still restarts the run.
            Advertisement.isSupported = false;
            EngineHost.Click(_advert);
            Frames(1);
            Assert.Equal(BoomBotRunningStateEnum.Running, _rocket.GetMotionState);
        }

        [Fact]
        public void TheSummaryCountsUpToTheSessionTotalsWithAnIconPerUnlock()
        {
            var cap = Unlock("Cap");
            var control = StartGame();
            var state = control.CurrentPlayerState;
            state.AddLevelUnlockable(cap);
            // Session totals before the level are 40 tokens, score 1234, distance 321.4, one jump
            // and 100 XP. The finished level shows as zone 2 in the summary.
            state.LevelEnd(true);
            for (var i = 0; i < 40; i++) state.TokensCollected();
            state.ChangeScore(1234);
            state.UpdateDistanceRun(321.4);
            state.StartJump(0);
            state.PlayerXP.AddXP(100);
            Level();
            Die();
            // 300 frames after the death, timeScale is 0. The count-up below still advances while
            // it stays 0.
            Frames(300);
            Assert.Equal(0, Time.timeScale);

            EngineHost.Click(_summary);
            var summary = _over.SummaryPanel;
            // Replace normalises the decimal separator, so the expectation holds under cultures
            // that format 0.0 with a comma.
            Assert.Equal("0 0m 0 0 0.0 0", Texts(summary).Replace(",", "."));
            Frames(50);
            // After 50 frames each value is about a third of its total (40 to 13, 321.4 to 107,
            // 1234 to 411, 100 to 33, 2 to 0.7, 1 to 0). After 110 more frames the exact totals
            // show.
            Assert.Equal("13 107m 411 33 0.7 0", Texts(summary).Replace(",", "."));
            Frames(110);
            Assert.Equal("40 321m 1234 100 2 1", Texts(summary));
            Assert.Equal("Cap", summary.GetComponent<LevelSummaryCalculator>().CollectablesParent.GetComponentInChildren<Image>().sprite.name);
        }

        [Fact]
        public void EachRankGainedIsShownAndGrantedOnceBeforeTheSummary()
        {
            Unlock("Crown", 1);
            Unlock("Cape", 2);
            Unlock("Wings", 2);
            var control = StartGame();
            var xp = control.CurrentPlayerState.PlayerXP;
            // 250 XP reaches rank 1 and the next 332 reach rank 2. These are the same bounds the
            // last test sees as 250xp and 582xp.
            xp.AddXP(250);
            xp.AddXP(332);
            Level();
            Die();
            var items = _over.RankUpPanel.GetComponent<RankUnlockedManager>().UnlockedItemsParentPanel;

            // Each summary click shows the next pending rank and grants its rewards then. Rank 1
            // gives 3 cells, 50 tokens and Crown; rank 2 gives 1 cell, 25 tokens, Cape and Wings,
            // taking the balances from (0, 0) to (3, 50) to (4, 75).
            EngineHost.Click(_summary);
            Frames(1);
            Assert.True(_over.RankUpPanel.activeSelf);
            Assert.Equal("1 3x 50x", Texts(_over.RankUpPanel));
            Assert.Equal((3, 50), (control.FusionCellBalance, control.TokenBalance));
            Assert.Contains("Crown", control.UnlockedStandaloneAccessories);

            EngineHost.Click(_summary);
            Frames(1);
            Assert.Equal("2 1x 25x", Texts(_over.RankUpPanel));
            Assert.Equal((4, 75), (control.FusionCellBalance, control.TokenBalance));
            Assert.Equal(new[] { "Cape", "Wings" }, items.GetComponentsInChildren<RankUnlockImage>().Select(r => r.RankUnlockImageObj.sprite.name));

            // With no rank left, the click opens the summary. The unchanged (4, 75) shows that no
            // reward was paid twice.
            EngineHost.Click(_summary);
            Assert.False(_over.RankUpPanel.activeSelf);
            Assert.True(_over.SummaryPanel.activeSelf);
            Assert.Equal((4, 75), (control.FusionCellBalance, control.TokenBalance));
        }

        [Fact]
        public void TheRankPanelPreviewsTheNextRankEachTimeItOpensWithoutGrantingIt()
        {
            Unlock("Crown", 1);
            var control = StartGame();
            var xp = control.CurrentPlayerState.PlayerXP;
            // 125 XP is half of the 250 needed for rank 1, which gives the slider value 0.5.
            xp.AddXP(125);
            var rank = Create<Managers.MainMenu.RankManager>(r =>
            {
                var panel = r.gameObject;
                panel.SetActive(false);
                r.CurrentRankText = On<Text>(panel, "Current");
                r.RankStartXPText = On<Text>(panel, "Start");
                r.NextRankText = On<Text>(panel, "Next");
                r.RankEndXPText = On<Text>(panel, "End");
                r.FusionCellText = (r.FusionCellGO = Child(panel, "Cells")).AddComponent<Text>();
                r.TokenText = (r.TokenGO = Child(panel, "Tokens")).AddComponent<Text>();
                r.UnlockPanel = Child(panel, "Unlocks");
                r.RankUnlockPrefab = Icon<RankUnlockImage>((h, i) => h.RankUnlockImageObj = i);
                r.RankXPSlider = On<Slider>(panel, "Progress");
            });

            rank.gameObject.SetActive(true); // MainMenuManagerV3.RankButtonClicked
            // Opening the panel fills in the current rank 0 from 0xp, the next rank 1 at 250xp,
            // the 3x and 50x rewards and the Crown icon. Balances and unlocked accessories are
            // left untouched.
            Assert.Equal("0 0xp 1 250xp 3x 50x", Texts(rank.gameObject));
            Assert.Equal(0.5f, rank.RankXPSlider.value);
            Assert.Equal("Crown", rank.UnlockPanel.GetComponentInChildren<Image>().sprite.name);
            Assert.Equal((0, 0), (control.FusionCellBalance, control.TokenBalance));
            Assert.Empty(control.UnlockedStandaloneAccessories);

            rank.gameObject.SetActive(false);
            // Reopening must not add a second Crown icon, and Single fails if it does.
            rank.gameObject.SetActive(true);
            Frames(1);
            Assert.Equal("Crown", rank.UnlockPanel.GetComponentsInChildren<Image>().Single().sprite.name);

            rank.gameObject.SetActive(false);
            // Adding 250 brings the total to 375, and CurrentLevel 20 sets the range to 250xp
            // through 582xp. The slider is then (375 - 250) / (582 - 250) = 125 / 332.
            xp.AddXP(250);
            xp.CurrentLevel = 20;
            rank.gameObject.SetActive(true);
            Assert.Equal("20 250xp 21 582xp 3x 50x", Texts(rank.gameObject));
            Assert.Equal(125f / 332, rank.RankXPSlider.value, 5);
            Assert.True(rank.FusionCellGO.activeSelf);
        }
    }
}
