/*
 * Tests drive the game's menu and loading scenes through the scripted engine host. Each test
 * registers scene builders by name, loads the menu scene, steps frames, and then checks panel
 * visibility, the active scene and state on the GlobalControl singleton. MenuSceneTest holds the
 * shared builders. RegisterMenu puts a GlobalControl in place before the test's own objects, and
 * RegisterLoadingAndLevels builds the loading scene's loader, bar and background plus an empty
 * scene per level name. The static LoadingBar and LoadingBackground are overwritten whenever the
 * loading scene is built, so they are read only after it loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Base;
using Enums;
using Game.Managers;
using Levels.Helpers.Loading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Menu and Loading scenes as the game's scenes hold them; each level is an empty scene.</summary>
    public abstract class MenuSceneTest : EngineTest
    {
        /// <summary>
        /// These scene names are used for registration and compared against EngineHost.ActiveScene;
        /// Menu is also filtered out of LevelScenes.
        /// </summary>
        protected const string Menu = "MenuScreen", Loading = "Loading";

        // The active normal levels, in the order GameLevels lists them.
        protected static readonly string[] NormalLevels =
            "Art BlingBling CandyLand Cereal Japan LakeLavamore Mexicana Space Safari TheMine".Split(' ');

        /// <summary>
        /// This is a deferred LINQ query, so every foreach or Concat re-reads the enum names in
        /// declaration order and never holds a cached list.
        /// </summary>
        protected static readonly IEnumerable<string> LevelScenes = Enum.GetNames(typeof(GameLevelType)).Where(n => n != Menu);
        /// <summary>
        /// Both fields are assigned inside the loading scene's builder, so they refer to the
        /// objects of the most recent load of that scene and are null before the first one.
        /// </summary>
        protected static Image LoadingBar;
        protected static BackgroundLoadingImageRandomiser LoadingBackground;

        /// <summary>
        /// With a parent the object is made through the base Child helper, otherwise as a root, and
        /// either way it gets the tag; the active flag is set last, so panels created inactive stay
        /// hidden until the code under test shows them.
        /// </summary>
        protected static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
        {
            var go = parent == null ? new GameObject(name) { tag = tag } : Child(parent, name, tag);
            go.SetActive(active);
            return go;
        }

        /// <summary>A camera path on the object, with one point to fly the main camera to.</summary>
        protected static CPC_CameraPath Path(GameObject go, Vector3 to)
        {
            Child(go, "Point").transform.position = to;
            return go.AddComponent<CPC_CameraPath>();
        }

        /// <summary>
        /// GlobalControl is created before the caller's build runs, so the objects that build adds
        /// join a scene that already holds it.
        /// </summary>
        protected static void RegisterMenu(Action build) => EngineHost.RegisterScene(Menu, () =>
        {
            Obj("GlobalControl").AddComponent<GlobalControl>();
            build();
        });

        protected static void RegisterLoadingAndLevels()
        {
            // The loader's bar and a background randomiser with a pool of three empty sprites; the
            // loading test checks that the chosen sprite comes from this pool.
            EngineHost.RegisterScene(Loading, () =>
            {
                var loader = Obj("LevelLoader").AddComponent<LevelLoader>();
                LoadingBar = loader.LoadingBar = Obj("Bar", loader.gameObject).AddComponent<Image>();
                LoadingBackground = loader.gameObject.AddComponent<BackgroundLoadingImageRandomiser>();
                LoadingBackground.BackGroundGO = Obj("Background", loader.gameObject).AddComponent<Image>();
                LoadingBackground.BackGroundImages = new[] { new Sprite(), new Sprite(), new Sprite() };
            });
            // Each level scene holds only one object named Level, so reaching one shows the scene
            // switch and nothing more.
            foreach (var level in LevelScenes)
                EngineHost.RegisterScene(level, () => Obj("Level"));
        }

        /// <summary>
        /// Steps at least one frame and at most 20, stopping as soon as the active scene is neither
        /// Menu nor Loading. If the level becomes active after the third frame, the check runs with
        /// i = 3 and the loop ends. If no level ever loads, the cap ends the loop and the caller's
        /// assertion fails.
        /// </summary>
        protected static void FramesUntilLevel()
        {
            var i = 0;
            do Frames(1);
            while (++i < 20 && (EngineHost.ActiveScene == Menu || EngineHost.ActiveScene == Loading));
        }

        /// <summary>
        /// Holds the left button for one frame and releases it on the next, so the code under test
        /// sees both the press and the release; two frames pass in total.
        /// </summary>
        protected static void ClickAt(float x, float y)
        {
            EngineHost.SetMousePosition(new Vector3(x, y, 0));
            EngineHost.SetMouseButton(0, true);
            Frames(1);
            EngineHost.SetMouseButton(0, false);
            Frames(1);
        }
    }

    public class MainMenuTests : MenuSceneTest
    {
        /// <summary>
        /// Builds the V3 menu by reflection: every public GameObject field ending in Panel gets an
        /// inactive root object, every camera-path field gets a path object, and every Text field
        /// gets a label. The menu reference is set inside the builder, so it stays null until
        /// EngineHost.LoadScene runs that builder.
        /// </summary>
        private static MainMenuManagerV3 LoadMenu()
        {
            MainMenuManagerV3 menu = null;
            RegisterMenu(() =>
            {
                menu = Obj("Menu").AddComponent<MainMenuManagerV3>();
                var fields = typeof(MainMenuManagerV3).GetFields();
                foreach (var f in fields.Where(f => f.Name.EndsWith("Panel") && f.FieldType == typeof(GameObject)))
                    f.SetValue(menu, Obj(f.Name, active: false));
                foreach (var f in fields.Where(f => f.FieldType == typeof(CPC_CameraPath)))
                    f.SetValue(menu, Obj(f.Name).AddComponent<CPC_CameraPath>());
                foreach (var f in fields.Where(f => f.FieldType == typeof(Text)))
                    f.SetValue(menu, Obj(f.Name, menu.MainMenuPanel).AddComponent<Text>());
                // Every panel starts inactive; the waiting screen is then switched on as the
                // screen shown at launch.
                menu.WaitingScreenPanel.SetActive(true);
                menu.TapToStartText = Obj("TapToStart", menu.WaitingScreenPanel);
                menu.RankProgressionBar = Obj("RankBar", menu.MainMenuPanel);
                // The test reads anchorMax from this RectTransform to check the rank bar's fill.
                menu.RankProgressionBar.AddComponent<RectTransform>();
                // Active when Start runs: the label is looked up among active children only.
                menu.LevelSelectParent = Obj("Grid");
                menu.LevelSelectButton = Obj("LevelSelectButton", menu.MainMenuPanel);
                // The prefab's Label child carries the Text that the editor level-button test
                // reads back.
                menu.LevelSelectButtonPrefab = EngineHost.Prefab("LevelButton");
                Child(menu.LevelSelectButtonPrefab, "Label").AddComponent<Text>();
            });
            RegisterLoadingAndLevels();
            EngineHost.LoadScene(Menu);
            return menu;
        }

        /// <summary>
        /// No level has been played here, so the waiting screen is still shown after ten frames.
        /// One touch then opens the menu and the offer, and the play button goes through Loading to
        /// a normal level.
        /// </summary>
        [Fact]
        public void FirstLaunchWaitsForATapThenShowsTheMenuAndOfferAndPlayLoadsALevel()
        {
            var menu = LoadMenu();
            Frames(10);
            Assert.True(menu.WaitingScreenPanel.activeSelf);
            Assert.False(menu.MainMenuPanel.activeSelf);

            EngineHost.TouchSupported = true;
            EngineHost.SetTouch(1);
            Frames(1);
            Assert.False(menu.WaitingScreenPanel.activeSelf);
            Assert.True(menu.MainMenuPanel.activeSelf);
            Assert.True(menu.LimitedBonusOfferPanel.activeSelf);
            Assert.True(GlobalControl.Instance.UserSeenLimitedTimeOffer);

            menu.PlayerButtonClicked();
            Frames(1);
            Assert.Equal(Loading, EngineHost.ActiveScene);
            FramesUntilLevel();
            Assert.Contains(EngineHost.ActiveScene, NormalLevels);
            Assert.True(GlobalControl.Instance.PlayedALevel);
        }

        /// <summary>
        /// The first launch skips the wait because StartGame's control is marked as played. After
        /// Reset the wait comes back and is dismissed with F, while the offer seen in the first
        /// launch stays closed.
        /// </summary>
        [Fact]
        public void AfterALevelTheWaitIsSkippedAndASeenOfferStaysClosedOnLaterLaunches()
        {
            StartGame().PlayedALevel = true;
            var menu = LoadMenu();
            Frames(1);
            Assert.False(menu.WaitingScreenPanel.activeSelf);
            Assert.True(menu.MainMenuPanel.activeSelf);
            Assert.True(menu.LimitedBonusOfferPanel.activeSelf);

            // Reset brings back the waiting screen, yet the offer stays closed: the test expects
            // the seen-offer state to outlive the reset while the played flag does not.
            EngineHost.Reset();
            menu = LoadMenu();
            Frames(1);
            Assert.True(menu.WaitingScreenPanel.activeSelf);
            EngineHost.SetKey(KeyCode.F, true);
            Frames(1);
            Assert.True(menu.MainMenuPanel.activeSelf);
            Assert.False(menu.LimitedBonusOfferPanel.activeSelf);
        }

        [Fact]
        public void ReadoutsShowGlobalControlAndFollowItsBalanceEventsWhileTheLabelsLive()
        {
            var control = StartGame();
            control.CurrentPlayerState.PlayerXP.AddXP(250 + 166);
            control.TokenBalance = 1234;
            control.FusionCellBalance = 3;
            var menu = LoadMenu();
            Frames(1);
            // N0 adds group separators for the current culture, so the expected text is built the
            // same way rather than written out.
            Assert.Equal(1234.ToString("N0"), menu.TokenBalancetext.text);
            Assert.Equal("3", menu.FusionCellText.text);
            Assert.Equal("1", menu.RankNumberText.text);
            Assert.True(new Vector2(0.5f, 1) == menu.RankProgressionBar.GetComponent<RectTransform>().anchorMax);

            // No frame is stepped between setting a balance and reading the label, so the labels
            // are expected to follow change events instead of refreshing each frame.
            control.TokenBalance = 2500;
            control.FusionCellBalance = 4;
            Assert.Equal(2500.ToString("N0"), menu.TokenBalancetext.text);
            Assert.Equal("4", menu.FusionCellText.text);

            // The labels are kept before the scene changes; afterwards new balances must no longer
            // reach them, so the menu is expected to drop its subscriptions when its labels go.
            var (tokens, cells) = (menu.TokenBalancetext, menu.FusionCellText);
            EngineHost.LoadScene("Art");
            control.TokenBalance = 1;
            control.FusionCellBalance = 1;
            Assert.Equal(2500.ToString("N0"), tokens.text);
            Assert.Equal("4", cells.text);
        }

        [Fact]
        public void PanelsOpenAndCloseAndCameraPathPanelsWaitForArrival()
        {
            StartGame().PlayedALevel = true;
            var m = LoadMenu();
            Frames(1);
            // These panels open and close at once on their handlers, with no frame stepped in
            // between.
            foreach (var (open, close, panel) in new (Action, Action, GameObject)[]
                     {
                         (m.StoreButtonClicked, m.StoreButtonClosedClicked, m.StorePanel),
                         (m.StatsButtonClicked, m.StatsButtonClosedClicked, m.StatsPanel),
                         (m.CommunityButtonClicked, m.CloseCommunityButtonClicked, m.CommunityPanel),
                         (m.SettingsButtonClicked, m.SettingsCloseButtonClicked, m.SettingsPanel),
                         (m.RankButtonClicked, m.RankCloseButtonClicked, m.RankPanel),
                         (m.LevelSelectOpenClicked, m.LevelSelectCloseClicked, m.LevelSelectPanel),
                         (m.LimitedOfferOpenClick, m.LimitedOfferClosedClick, m.LimitedBonusOfferPanel)
                     })
            {
                open();
                Assert.True(panel.activeSelf);
                close();
                Assert.False(panel.activeSelf);
            }

            // Panels reached along a camera path hide the old panel at the click, keep the new one
            // hidden for at least 100 frames and show it within 210, so the swap waits for the
            // flight to end.
            void Along(Action click, GameObject from, GameObject to)
            {
                click();
                Assert.False(from.activeSelf);
                Frames(100);
                Assert.False(to.activeSelf);
                Frames(110);
                Assert.True(to.activeSelf);
            }
            Along(m.CharacterButtonClicked, m.MainMenuPanel, m.CharacterPanel);
            Along(m.CloseCharacterButtonClicked, m.CharacterPanel, m.MainMenuPanel);
            Along(m.UnlockablesButtonClicked, m.MainMenuPanel, m.UnlockablesPanel);
            Along(m.CharacterOutfitsFromUnlockPanelClicked, m.UnlockablesPanel, m.CharacterPanel);
            Along(m.CloseCharacterButtonClicked, m.CharacterPanel, m.MainMenuPanel);
            Along(m.UnlockablesButtonClicked, m.MainMenuPanel, m.UnlockablesPanel);
            Along(m.CloseUnlockablesButtonClicked, m.UnlockablesPanel, m.MainMenuPanel);
        }

        [Fact]
        public void LevelButtonsAreBuiltOnlyInTheEditorAndLoadTheSceneTheyShow()
        {
            EngineHost.IsEditor = true;
            var menu = LoadMenu();
            Frames(1);
            var labels = menu.LevelSelectParent.GetComponentsInChildren<Text>();
            // In the editor, the grid gets one button per name in this order: Menu, Loading, then
            // every other level name in enum order.
            Assert.Equal(new[] { Menu, Loading }.Concat(LevelScenes), labels.Select(t => t.text));
            Assert.True(menu.LevelSelectButton.activeSelf);
            // LoadLevel is given the label itself and loads the scene that its text names.
            menu.LoadLevel(labels.First(t => t.text == "Japan"));
            Frames(1);
            Assert.Equal("Japan", EngineHost.ActiveScene);

            // Outside the editor, after Reset, no buttons are built and the level-select button is
            // hidden.
            EngineHost.Reset();
            menu = LoadMenu();
            Frames(1);
            Assert.Equal(0, menu.LevelSelectParent.transform.childCount);
            Assert.False(menu.LevelSelectButton.activeSelf);
        }
    }

    public class PortalMenuTests : MenuSceneTest
    {
        // The main camera looks along +z; the screen's centre is on the Portal, its right edge on a rock.
        private static readonly Vector3 Zoomed = new Vector3(0, 1, -8), AtRocket = new Vector3(10, 1, -8);

        /// <summary>
        /// The main camera starts at z -10 with a path of its own, and the menu's path flies it to
        /// Zoomed. The rocket and the back path each get a point to fly to, and targets get 2-unit
        /// box colliders so that screen clicks can hit them.
        /// </summary>
        private static MainMenuManagerV2 LoadMenu()
        {
            MainMenuManagerV2 menu = null;
            RegisterMenu(() =>
            {
                var camera = Obj("Main Camera", tag: "MainCamera");
                camera.AddComponent<Camera>();
                camera.AddComponent<CPC_CameraPath>();
                camera.transform.position = new Vector3(0, 1, -10);
                menu = Obj("Menu").AddComponent<MainMenuManagerV2>();
                Path(menu.gameObject, Zoomed);
                menu.TapToStartText = Obj("TapToStart").AddComponent<Text>();
                menu.LogoGO = Obj("Logo");
                menu.HomePanel = Obj("Home");
                menu.OutfitsPanel = Obj("Outfits");
                menu.BackButton = Obj("Back", active: false).AddComponent<Button>();
                menu.MainMenuPanel = Obj("MainMenu", active: false);
                menu.SettingsPanel = Obj("Settings", active: false);
                menu.RewardsPanel = Obj("Rewards", active: false);
                menu.CustomisableRocket = Path(Obj("Rocket"), AtRocket).gameObject;
                menu.BackOutfitPathGO = Path(Obj("BackPath"), Zoomed).gameObject;
                // The Portal sits at x 0 under the screen centre (960, 540) and the Rock at x 7.5,
                // each with a path point 2 units in front of it.
                foreach (var (name, x) in new[] { ("Portal", 0f), ("Rock", 7.5f) })
                {
                    var target = Obj(name);
                    target.transform.position = new Vector3(x, 1, 0);
                    target.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
                    Path(target, new Vector3(x, 1, -2));
                }
            });
            RegisterLoadingAndLevels();
            EngineHost.LoadScene(Menu);
            return menu;
        }

        /// <summary>
        /// Before the first click both the home and outfits panels are hidden. A click at (0, 0)
        /// hides the tap text and the logo at once, and 100 frames later the camera is exactly at
        /// Zoomed with home shown. Each portal test starts from this state.
        /// </summary>
        private static MainMenuManagerV2 AtHome()
        {
            var menu = LoadMenu();
            Frames(5);
            Assert.False(menu.HomePanel.activeSelf);
            Assert.False(menu.OutfitsPanel.activeSelf);
            ClickAt(0, 0);
            Assert.False(menu.TapToStartText.gameObject.activeSelf);
            Assert.False(menu.LogoGO.activeSelf);
            Assert.False(menu.HomePanel.activeSelf);
            Frames(100);
            Assert.True(menu.HomePanel.activeSelf);
            Assert.True(Zoomed == Camera.main.transform.position);
            return menu;
        }

        [Fact]
        public void TapZoomsToHomeAndAClickOnThePortalFliesThereAndLoadsALevel()
        {
            var menu = AtHome();
            menu.MainMenuClicked();
            Assert.True(menu.BackButton.gameObject.activeSelf);
            Assert.True(menu.MainMenuPanel.activeSelf);
            Assert.False(menu.HomePanel.activeSelf);

            // A click at the screen centre hits the Portal, which hides the menu panel at once.
            // The scene stays Menu for 90 frames while the camera flies, and then a level loads.
            ClickAt(960, 540);
            Assert.False(menu.MainMenuPanel.activeSelf);
            Frames(90);
            Assert.Equal(Menu, EngineHost.ActiveScene);
            FramesUntilLevel();
            Assert.Contains(EngineHost.ActiveScene, NormalLevels);
        }

        [Fact]
        public void BackClosesTheFirstOpenPanelInItsOrderAndClicksOffThePortalDoNothing()
        {
            var menu = AtHome();
            menu.MainMenuClicked();
            // Neither point hits the Portal, so 150 frames later the main menu is still open and
            // the scene has not changed.
            ClickAt(1800, 540);
            ClickAt(100, 100);
            Frames(150);
            Assert.True(menu.MainMenuPanel.activeSelf);
            Assert.Equal(Menu, EngineHost.ActiveScene);

            menu.SettingsClicked();
            Assert.False(menu.MainMenuPanel.activeSelf);
            Assert.True(menu.SettingsPanel.activeSelf);
            menu.BackButtonClicked();
            Assert.False(menu.SettingsPanel.activeSelf);
            Assert.True(menu.MainMenuPanel.activeSelf);
            // A miss while the main menu is open leaves home hidden even after 110 frames.
            ClickAt(100, 100);
            Frames(110);
            Assert.False(menu.HomePanel.activeSelf);

            menu.RewardsClicked();
            Assert.False(menu.MainMenuPanel.activeSelf);
            // 151 frames is long enough for the flight to the rocket, after which the camera sits
            // exactly at AtRocket.
            Frames(151);
            Assert.True(menu.RewardsPanel.activeSelf);
            Assert.True(AtRocket == Camera.main.transform.position);
            menu.BackButtonClicked();
            Assert.True(menu.MainMenuPanel.activeSelf);
            Frames(151);
            Assert.True(Zoomed == Camera.main.transform.position);

            // Back closes panels one at a time: outfits closes first, then the main menu, which
            // hides the back button and shows home again.
            menu.OutfitsClicked();
            Frames(151);
            Assert.True(menu.OutfitsPanel.activeSelf);
            Assert.False(menu.RewardsPanel.activeSelf);
            menu.BackButtonClicked();
            Assert.False(menu.OutfitsPanel.activeSelf);
            menu.BackButtonClicked();
            Assert.False(menu.MainMenuPanel.activeSelf);
            Assert.False(menu.BackButton.gameObject.activeSelf);
            Assert.True(menu.HomePanel.activeSelf);
        }
    }

    public class LevelLoadingTests : MenuSceneTest
    {
        [Fact]
        public void LoadingSceneLoadsThePrimedSceneFillingItsBarAndMarksOnlyALevelAsPlayed()
        {
            // Priming the menu sends the loading scene back to Menu without setting PlayedALevel;
            // priming Japan loads it and sets the flag.
            var control = StartGame();
            EngineHost.RegisterScene(Menu, () => Obj("Menu"));
            RegisterLoadingAndLevels();

            control.PrimeNextLevelToLoad(Menu);
            EngineHost.LoadScene(Loading);
            FramesUntilLevel();
            Assert.Equal(Menu, EngineHost.ActiveScene);
            Assert.False(control.PlayedALevel);

            control.PrimeNextLevelToLoad("Japan");
            EngineHost.LoadScene(Loading);
            Assert.Contains(LoadingBackground.BackGroundGO.sprite, LoadingBackground.BackGroundImages);
            var fills = new List<float>();
            // The bar is sampled once per frame for as long as Loading stays active, including the
            // frame before the loader starts.
            for (; EngineHost.ActiveScene == Loading; Frames(1)) fills.Add(LoadingBar.fillAmount);
            Assert.Equal("Japan", EngineHost.ActiveScene);
            Assert.True(control.PlayedALevel);
            // Before Start, then at progress 0 and 0.3 of the 0.9 that means loaded.
            Assert.Equal(new[] { 1f, 0f, 0.333f }, fills.Select(f => (float)Math.Round(f, 3)));
        }

        /// <summary>
        /// The loading screen and tutorial panel start inactive, and the bar sits under the loading
        /// screen.
        /// </summary>
        private static MainMenuLevelLoader LoadMenu()
        {
            MainMenuLevelLoader loader = null;
            RegisterMenu(() =>
            {
                loader = Obj("LevelLoader").AddComponent<MainMenuLevelLoader>();
                loader.LoadingScreen = Obj("LoadingScreen", active: false);
                loader.LoadingBar = Obj("Bar", loader.LoadingScreen).AddComponent<Image>();
                loader.TutorialPanel = Obj("Tutorial", active: false);
            });
            RegisterLoadingAndLevels();
            EngineHost.LoadScene(Menu);
            return loader;
        }

        /// <summary>
        /// Six frames after the menu loads, the bar is full and PlayedALevel reads true. Across
        /// three launches the test expects a tutorial prompt that is played, then one that is
        /// declined, and then no prompt at all, with PlayGame going straight to a level.
        /// </summary>
        [Fact]
        public void MenuPreloadsTheNextLevelAndAsksAboutTheTutorialUntilItWasPlayed()
        {
            var loader = LoadMenu();
            Frames(6);
            Assert.Equal(Menu, EngineHost.ActiveScene);
            Assert.Equal(1f, loader.LoadingBar.fillAmount);
            Assert.True(GlobalControl.Instance.PlayedALevel);
            loader.PlayGame();
            Frames(2);
            Assert.True(loader.TutorialPanel.activeSelf);
            Assert.Equal(Menu, EngineHost.ActiveScene);
            loader.PlayTutorial();
            Assert.True(loader.LoadingScreen.activeSelf);
            Frames(2);
            Assert.Equal("Tutorial", EngineHost.ActiveScene);
            // The analytics calls are checked through the lines the host writes to its log.
            Assert.Contains("Analytics Tutorial {TutorialOption=True}", EngineHost.Log);

            EngineHost.Reset();
            loader = LoadMenu();
            Frames(6);
            loader.PlayGame();
            Assert.True(loader.TutorialPanel.activeSelf);
            loader.DoNotPlayTutorial();
            Assert.Contains("Analytics Tutorial {TutorialOption=False}", EngineHost.Log);
            Assert.True(loader.LoadingScreen.activeSelf);
            Frames(1);
            Assert.Contains(EngineHost.ActiveScene, NormalLevels);

            EngineHost.Reset();
            loader = LoadMenu();
            Frames(6);
            loader.PlayGame();
            Frames(1);
            Assert.False(loader.TutorialPanel.activeSelf);
            Assert.Contains(EngineHost.ActiveScene, NormalLevels);
        }

        [Fact]
        public void OrderCyclesActiveNormalAndOwnedDlcLevelsShuffledNeverRepeatingTheLastOne()
        {
            var control = StartGame();
            RegisterLoadingAndLevels();
            // Primes the next level and loads the name that GetNextLevel returns, so each call
            // advances the order by one step.
            string Next()
            {
                control.PrimeNextLevelToLoad();
                EngineHost.LoadScene(control.GetNextLevel());
                return EngineHost.ActiveScene;
            }

            // Ten calls play each normal level exactly once, in some order other than the listed
            // one.
            var played = NormalLevels.Select(_ => Next()).ToList();
            Assert.Equal(NormalLevels.OrderBy(n => n), played.OrderBy(n => n));
            Assert.NotEqual(NormalLevels, played);

            control.AddDLCPack(DLCPackEnum.DLC1);
            control.AddDLCPack(DLCPackEnum.DLC2);
            control.AddDLCPack(DLCPackEnum.DLC3);
            // Six more calls play the DLC1 and DLC2 levels; the expected six include no DLC3 name
            // even though that pack is added. Ordinal sorting keeps the expected list in a fixed
            // order.
            var dlc = Enumerable.Range(0, 6).Select(_ => Next()).ToList();
            Assert.Equal(new[] { "DLC1_2180", "DLC1_MadScience", "DLC1_Neon", "DLC2_TheEscape", "DLC2_TheJourney", "DLC2_TheTomb" },
                dlc.OrderBy(n => n, StringComparer.Ordinal));

            var all = played.Concat(dlc).ToList();
            // Take stops the lazy Select after all.Count - 1 calls, so each pass loads 15 of the
            // 16 levels. None of them may be the level that was active before the pass.
            for (var pass = 0; pass < 3; pass++)
            {
                var last = EngineHost.ActiveScene;
                var next = all.Select(_ => Next()).Take(all.Count - 1).ToList();
                Assert.Equal(all.Where(n => n != last).OrderBy(n => n), next.OrderBy(n => n));
            }

            control.LoadBonusLevel();
            FramesUntilLevel();
            Assert.Equal("Bonus", EngineHost.ActiveScene);
            // The order is at its end: leaving the bonus level reshuffles it.
            Assert.Contains(Next(), all);
        }
    }
}
