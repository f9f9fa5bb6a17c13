// The start: stands in for the Unity player with the game's first scenes. It registers blank
// placeholder prefabs in Resources and a builder for each scene (scenes are not files here: each
// builder creates the objects its scene holds, with the game's components and inspector fields),
// loads the main menu, taps to start, presses Play and runs the level frame by frame until the
// portal ends the zone or the time runs out, printing what the screens show.
using System;
using System.IO;
using System.Linq;
using Base;
using Character;
using Enums;
using Game.Managers;
using Game.Scoring;
using Levels.Background;
using Levels.Characters;
using Levels.Collectables;
using Levels.Helpers.Loading;
using Levels.PrefabSpawning;
using Levels.Procedural;
using Motion.Player_Motion;
using State;
using UnityEngine;
using UnityEngine.UI;
using Animation;
using Game.CameraHelper;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// The Unity player has no such limit: the level run stops after 3000 frames, which at the
        /// host's fixed 0.02-second step is 60 seconds of game time.
        /// </summary>
        private const int MaxLevelFrames = 60 * 50;

        private static Button _playButton;
        private static Button _advertButton;
        private static Text _tokens, _fusionCells, _rank, _zone, _score, _levelTokens;

        public static int Main()
        {
            var saves = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".standin-player", "host");
            Environment.SetEnvironmentVariable(Application.DataFolderVariable, saves);
            // Unlike the Unity player, which seeds Random differently on each start, the seed here
            // is fixed, so every run spawns and moves the same way.
            UnityEngine.Random.InitState(7);
            RegisterPrefabs();
            EngineHost.RegisterScene(StringLiterals.MainMenuSceneName, BuildMenu);
            foreach (var name in Enum.GetNames(typeof(GameLevelType)).Where(n => n != nameof(GameLevelType.MenuScreen)))
                EngineHost.RegisterScene(name, BuildLevel);
            EngineHost.RegisterScene(StringLiterals.LoadingScene, BuildLoading);

            Console.WriteLine($"Saves in {saves}");
            EngineHost.LoadScene(StringLiterals.MainMenuSceneName);
            EngineHost.Frames(2);
            Console.WriteLine($"Main menu: tokens {_tokens.text}, fusion cells {_fusionCells.text}, rank {_rank.text}");
            // No one touches a screen: holding mouse button 0 for exactly one frame stands for a
            // tap.
            EngineHost.SetMouseButton(0, true);
            EngineHost.Frame();
            EngineHost.SetMouseButton(0, false);
            PrintOpenPanels();

            Console.WriteLine("Play");
            EngineHost.Click(_playButton);
            while (EngineHost.ActiveScene == StringLiterals.MainMenuSceneName || EngineHost.ActiveScene == StringLiterals.LoadingScene)
                EngineHost.Frame();
            var level = EngineHost.ActiveScene;
            Console.WriteLine($"Level {level} loaded");
            RunLevel();

            var data = GlobalControl.Instance.GetPlayerData();
            Console.WriteLine($"Totals: tokens {GlobalControl.Instance.TokenBalance}, fusion cells {GlobalControl.Instance.FusionCellBalance}, " +
                              $"score {data.TotalScore}, distance {data.TotalDistanceRun:0}m, zones {data.TotalZones}, jumps {data.TotalJumps}, " +
                              $"XP {data.PlayerXP.TotalXP} (rank {data.PlayerXP.CurrentLevel})");
            return 0;
        }

        private static void RunLevel()
        {
            var level = EngineHost.ActiveScene;
            var state = GlobalControl.Instance.CurrentPlayerState;
            var lastMotion = BoomBotRunningStateEnum.Initialise;
            var rocketState = GameObject.FindGameObjectWithTag(StringLiterals.PlayerTagStr).GetComponent<MotionState>();
            for (var frame = 1; frame <= MaxLevelFrames; frame++)
            {
                // No player presses keys: the jump button is held for the first 10 of every 90
                // frames, which is one press every 1.8 seconds at the host's step.
                EngineHost.SetButton(StringLiterals.JumpStr, frame % 90 < 10);
                EngineHost.Frame();
                if (EngineHost.ActiveScene != level)
                {
                    Console.WriteLine($"Zone ended: the {EngineHost.ActiveScene} scene loads the next level");
                    return;
                }
                var motion = rocketState.GetMotionState;
                if (frame % 50 == 0 || motion != lastMotion)
                    Console.WriteLine($"{Time.timeSinceLevelLoad,5:0.0}s zone {_zone.text} score {_score.text} tokens {_levelTokens.text} " +
                                      $"distance {state.LevelDistanceRun:0}m motion {motion}");
                if (motion == BoomBotRunningStateEnum.Dead && motion != lastMotion)
                {
                    EngineHost.Frame();
                    Console.WriteLine("Game over panel: watching the advert for a second life");
                    EngineHost.Click(_advertButton);
                }
                lastMotion = motion;
            }
            Console.WriteLine("Time is up");
        }

        private static void PrintOpenPanels()
        {
            var open = new[] { "WaitingScreen", "MainMenu", "LimitedBonusOffer", "Store", "Settings" }
                .Where(n => GameObject.Find(n) != null);
            Console.WriteLine("Open panels: " + string.Join(", ", open));
        }

        // ---------- scenes ----------

        private static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
        {
            var go = new GameObject(name) { tag = tag };
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (!active) go.SetActive(false);
            return go;
        }

        private static Text TextOn(GameObject parent, string name) => Obj(name, parent).AddComponent<Text>();

        private static Button ButtonOn(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
        {
            var button = Obj(name, parent).AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        private static void MainCamera(Vector3 position)
        {
            var camera = Obj("Main Camera", tag: "MainCamera").AddComponent<Camera>();
            camera.transform.position = position;
        }

        private static CPC_CameraPath CameraPath(string name, Vector3 to)
        {
            var path = Obj(name).AddComponent<CPC_CameraPath>();
            Obj("Point", path.gameObject).transform.position = to;
            return path;
        }

        /// <summary>
        /// The menu is built in code rather than read from a scene file, and every panel except the
        /// waiting screen starts inactive.
        /// </summary>
        private static void BuildMenu()
        {
            Obj("GlobalControl").AddComponent<GlobalControl>();
            MainCamera(new Vector3(0, 1, -10));
            var canvas = Obj("Canvas");
            var menu = Obj("MainMenuManager").AddComponent<MainMenuManagerV3>();
            menu.WaitingScreenPanel = Obj("WaitingScreen", canvas);
            menu.TapToStartText = Obj("TapToStart", menu.WaitingScreenPanel);
            menu.MainMenuPanel = Obj("MainMenu", canvas, active: false);
            menu.RankProgressionBar = Obj("RankBar", menu.MainMenuPanel);
            menu.RankProgressionBar.AddComponent<RectTransform>();
            menu.SettingsPanel = Obj("Settings", canvas, active: false);
            menu.StatsPanel = Obj("Stats", canvas, active: false);
            menu.CommunityPanel = Obj("Community", canvas, active: false);
            menu.CharacterPanel = Obj("Character", canvas, active: false);
            menu.UnlockablesPanel = Obj("Unlockables", canvas, active: false);
            menu.StorePanel = Obj("Store", canvas, active: false);
            menu.RankPanel = Obj("Rank", canvas, active: false);
            menu.LimitedBonusOfferPanel = Obj("LimitedBonusOffer", canvas, active: false);
            menu.LevelSelectPanel = Obj("LevelSelect", canvas, active: false);
            menu.LevelSelectParent = Obj("LevelSelectGrid", menu.LevelSelectPanel);
            menu.LevelSelectButtonPrefab = EngineHost.Prefab("LevelButton");
            menu.LevelSelectButton = Obj("LevelSelectButton", menu.MainMenuPanel);
            menu.OpenOutfits = CameraPath("OpenOutfitsPath", new Vector3(5, 1, -5));
            menu.CloseOutfits = CameraPath("CloseOutfitsPath", new Vector3(0, 1, -10));
            menu.OpenUnlockPanel = CameraPath("OpenUnlockPath", new Vector3(-5, 1, -5));
            menu.CloseUnlockPanel = CameraPath("CloseUnlockPath", new Vector3(0, 1, -10));
            menu.MoveToOutfitFromUnlock = CameraPath("UnlockToOutfitPath", new Vector3(5, 1, -5));
            menu.TokenBalancetext = _tokens = TextOn(menu.MainMenuPanel, "Tokens");
            menu.FusionCellText = _fusionCells = TextOn(menu.MainMenuPanel, "FusionCells");
            menu.RankNumberText = _rank = TextOn(menu.MainMenuPanel, "RankNumber");
            _playButton = ButtonOn(menu.MainMenuPanel, "Play", menu.PlayerButtonClicked);
        }

        private static void BuildLoading()
        {
            var loader = Obj("LevelLoader").AddComponent<LevelLoader>();
            loader.LoadingBar = Obj("LoadingBar", loader.gameObject).AddComponent<Image>();
        }

        private static void BuildLevel()
        {
            var level = (GameLevelType)Enum.Parse(typeof(GameLevelType), EngineHost.ActiveScene);
            MainCamera(new Vector3(0, 2, -10));
            Obj("CharacterBase", tag: StringLiterals.CharacterBaseStr);
            Obj("CharacterLoader").AddComponent<CharacterLoading>().SpawnLocation = new Vector3(0, 2, 0);
            var configuration = Obj("LevelConfiguration", tag: StringLiterals.LevelConfiguration);
            var spawning = configuration.AddComponent<LevelSpawning>();
            spawning.GameLevel = level;
            spawning.CollectibleSpawningEnabled = true;
            spawning.DisableJumpsBetweenPrefabs = true;
            configuration.AddComponent<BackgroundImageController>();
            Obj("Background", tag: StringLiterals.BackgroundTagStr);
            Obj("PrefabParent", tag: StringLiterals.PrefabParentStr);

            var hud = Obj("HUD");
            var scoring = hud.AddComponent<Scoring>();
            scoring.TokenTextGo = _levelTokens = TextOn(hud, "Tokens");
            scoring.ScoreTextGo = _score = TextOn(hud, "Score");
            scoring.MultiplierTextGo = TextOn(hud, "Multiplier");
            scoring.ZoneTextGO = _zone = TextOn(hud, "Zone");
            scoring.DistanceForeground = Obj("DistanceBar", hud).AddComponent<Image>();
            scoring.CollectedItemParent = Obj("CollectedItems", hud);
            scoring.CollectedItemPrefab = IconPrefab("CollectedItemIcon");
            scoring.RocketCollectableLetters = "ROCKET".Select((letter, i) => new RocketLetterCollectableHolder
            {
                RocketLetter = (RocketLetterCollectableEnum)i,
                Prefabs = new[] { Obj(letter + "Missing", hud), Obj(letter + "Collected", hud) }
            }).ToArray();

            var ux = Obj("UX").AddComponent<InGameUXManager>();
            ux.PausePanel = Obj("Pause", ux.gameObject);
            ux.SettingsPanel = Obj("Settings", ux.gameObject, active: false);
            ux.RankMenuPanel = Obj("RankMenu", ux.gameObject, active: false);
            ux.GameOverPanel = Obj("GameOver", ux.gameObject, active: false);
            var gameOver = ux.GameOverPanel.AddComponent<GameOverActions>();
            gameOver.FailureWindow = Obj("Failure", ux.GameOverPanel, active: false);
            gameOver.SkippedWindow = Obj("Skipped", ux.GameOverPanel, active: false);
            gameOver.GameOverPanel = ux.GameOverPanel;
            gameOver.SummaryPanel = Obj("Summary", ux.gameObject, active: false);
            gameOver.ReplayPanel = Obj("Replay", ux.GameOverPanel);
            gameOver.RankUpPanel = Obj("RankUp", ux.gameObject, active: false);
            gameOver.SecondLifeAdvertPanel = Obj("SecondLifeAdvert", gameOver.ReplayPanel);
            gameOver.SecondLifeNoAdvertsPanel = Obj("SecondLifeNoAdverts", gameOver.ReplayPanel, active: false);
            _advertButton = ButtonOn(gameOver.SecondLifeAdvertPanel, "WatchAdvert", gameOver.WatchAdvertToCarryOn);
            gameOver.ExtraLifeAdvertButtonEnabled = Obj("AdvertEnabled", gameOver.SecondLifeAdvertPanel).AddComponent<Image>();
            gameOver.ExtraLifeAdvertButtonDisabled = Obj("AdvertDisabled", gameOver.SecondLifeAdvertPanel).AddComponent<Image>();
            gameOver.ExtraLifeConsumableButton = ButtonOn(gameOver.ReplayPanel, "UseFusionCell", gameOver.UseSecondLifeConsumable);
            gameOver.ExtraLifeConsumableButtonEnabled = Obj("CellEnabled", gameOver.ReplayPanel).AddComponent<Image>();
            gameOver.ExtraLifeConsumableButtonDisabled = Obj("CellDisabled", gameOver.ReplayPanel).AddComponent<Image>();
            gameOver.ExtraLifeConsumableTextEnabled = TextOn(gameOver.ReplayPanel, "CellTextEnabled");
            gameOver.ExtraLifeConsumableTextDisabled = TextOn(gameOver.ReplayPanel, "CellTextDisabled");
            gameOver.AtRiskCollectablesPanel = Obj("AtRisk", ux.GameOverPanel);
            gameOver.CollectableIconPrefab = IconPrefab("AtRiskIcon");
            gameOver.CollectableIconEmptyPrefab = EngineHost.Prefab("NoIcon");
        }

        private static GameObject IconPrefab(string name)
        {
            var icon = EngineHost.Prefab(name);
            icon.AddComponent<LevelSummaryCollectableHolder>().CollactableImage = Obj("Image", icon).AddComponent<Image>();
            return icon;
        }

        // ---------- blank placeholder prefabs ----------

        private static GameObject Block(string name, string tag, Vector3 size, bool trigger = false)
        {
            var go = EngineHost.Prefab(name);
            go.tag = tag;
            go.AddComponent<MeshRenderer>().size = size;
            var collider = go.AddComponent<BoxCollider>();
            collider.size = size;
            collider.isTrigger = trigger;
            return go;
        }

        private static void RegisterPrefabs()
        {
            EngineHost.AddResource(Levels.Helpers.ResourceLocationHelper.GetPlayerResourceLocation(), Rocket());

            var camera = EngineHost.Prefab("LevelCamera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var follow = camera.AddComponent<SmoothFollowing>();
            follow.Distance = 10;
            follow.Height = 2;
            follow.TransitionDuration = 0.5f;

            var platformSize = new Vector3(20, 1, 4);
            var start = Block("StartPlatform", StringLiterals.GroundStr, platformSize);
            start.AddComponent<RunningLinePrefabConfiguration>();
            var restart = Block("RestartPlatform", StringLiterals.GroundStr, platformSize);
            foreach (var platform in new[] { start, restart })
            {
                var spawn = new GameObject(StringLiterals.SpawnPosition) { tag = StringLiterals.SpawnPosition };
                spawn.transform.SetParent(platform.transform, false);
                spawn.transform.localPosition = new Vector3(-7, 1.5f, 0);
            }
            var end = Block("EndPlatform", StringLiterals.EndPlatformStr, platformSize);
            var portal = Block("Portal", StringLiterals.PortalPlatformStr, new Vector3(2, 6, 4), true);
            portal.AddComponent<PortalPoints>();

            var ground = Block("Ground", StringLiterals.GroundStr, platformSize);
            var obstacle = Block("GroundWithBlock", StringLiterals.GroundStr, platformSize);
            var block = Block("Block", StringLiterals.BlockStr, new Vector3(1, 4, 1));
            block.transform.SetParent(obstacle.transform, false);
            block.transform.localPosition = new Vector3(4, 2.5f, 0);

            var token = Block("Token", StringLiterals.CollectableTag, new Vector3(0.5f, 0.5f, 0.5f), true);
            var tokens = EngineHost.Prefab("Tokens");
            var collectable = tokens.AddComponent<LevelCollectable>();
            collectable.CollectablePrefabs = new[] { token };
            collectable.CollectableType = CollectableTypeEnum.Token;
            collectable.MaxSpawnPerLevel = 12;
            collectable.SpawnInterval = 6;
            collectable.ScorePerCollection = 10;
            collectable.XPPerCollection = 5;

            foreach (GameLevelType level in Enum.GetValues(typeof(GameLevelType)))
            {
                var folder = "Levels/" + level;
                EngineHost.AddResource(folder + "/Camera/LevelCamera", camera);
                foreach (var platform in new[] { start, restart, end, portal })
                    EngineHost.AddResource(folder + "/Platforms/StaticPlatforms/" + platform.name, platform);
                EngineHost.AddResource(folder + "/Platforms/DynamicPlatforms/Ground", ground);
                EngineHost.AddResource(folder + "/Platforms/DynamicPlatforms/GroundWithBlock", obstacle);
                EngineHost.AddResource(folder + "/Collectables/Tokens", tokens);
            }
            for (var i = 0; i < 6; i++)
            {
                var letter = Block("Letter", StringLiterals.CollectableTag, Vector3.one, true);
                var lite = letter.AddComponent<LevelCollectableLite>();
                lite.CollectableType = CollectableTypeEnum.RocketLetter;
                lite.RocketLetter = (RocketLetterCollectableEnum)i;
                EngineHost.AddResource(StringLiterals.RocketLetterCollectableResourceStr + "/" + lite.RocketLetter, letter);
            }
        }

        private static GameObject Rocket()
        {
            var rocket = EngineHost.Prefab("RocketGO");
            rocket.tag = StringLiterals.PlayerTagStr;
            rocket.transform.rotation = Quaternion.Euler(0, 90, 0);
            rocket.AddComponent<MotionState>();
            rocket.AddComponent<Rigidbody>();
            rocket.AddComponent<BoxCollider>();
            var animator = rocket.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController
            {
                animationClips = new[] { "Run", "Idle", "Jump", "Jump2" }.Select(n => new AnimationClip(n)).ToArray()
            };
            rocket.AddComponent<CharactersAnimation>();
            var move = rocket.AddComponent<PlayerMove>();
            move.JumpVelocity = 8;
            rocket.AddComponent<PlayerCol>();
            var spine = rocket.AddComponent<RocketSpine>();
            GameObject Part(string name)
            {
                var part = new GameObject(name);
                part.transform.SetParent(rocket.transform, false);
                return part;
            }
            spine.SpineHead = Part("SpineHead");
            spine.SpineMiddle = Part("SpineMiddle");
            var parts = rocket.AddComponent<RocketDefaultParts>();
            parts.HeadParts = new[] { Part("Head") };
            parts.BodyParts = new[] { Part("Body") };
            parts.ArmParts = new[] { Part("LeftArm"), Part("RightArm") };
            parts.LegParts = new[] { Part("Legs") };
            return rocket;
        }
    }
}
