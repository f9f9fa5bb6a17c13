/*
 * Base for tests run inside a level scene made of blank prefabs registered in Resources under the
 * Mexicana level's paths. RegisterPrefabs sets up the rocket, level camera, static platforms,
 * tokens and rocket letters; Load registers them when none exist, adds a ground piece and loads a
 * scene built by Level.Build. Spawner instead builds only a spawner with a bare player, and Drive
 * moves that player along so the spawner lays out pieces. The static helpers find the rocket, the
 * player state and the pieces under PrefabParent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Animation;
using Base;
using Character;
using Enums;
using Game.Managers;
using Game.Scoring;
using Levels.Background;
using Levels.Characters;
using Levels.Collectables;
using Levels.Helpers;
using Levels.PrefabSpawning;
using Levels.Procedural;
using Motion.Player_Motion;
using State;
using UnityEngine;
using UnityEngine.UI;
using static Base.StringLiterals;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>Tests in a level scene as the game holds it, on blank placeholder prefabs in Resources (after stubs/Host).</summary>
    public abstract class LevelTest : EngineTest
    {
        /// <summary>
        /// Every resource path below starts with Folder, so all prefabs belong to the Mexicana
        /// level.
        /// </summary>
        protected const string Name = nameof(GameLevelType.Mexicana), Folder = "Levels/" + Name + "/";

        /// <summary>
        /// The scene's objects that tests reach after a Load; the fields are set when the scene's
        /// build callback runs.
        /// </summary>
        protected sealed class Level
        {
            public Scoring.Scoring Hud;
            public InGameUXManager Ux;
            public GameOverActions GameOver;

            internal void Build(Action<CharacterLoading> character)
            {
                // A plain main camera that the level camera is expected to replace.
                Obj("Main Camera", tag: "MainCamera").AddComponent<Camera>();
                Obj("CharacterBase", tag: CharacterBaseStr);
                var loader = Obj("CharacterLoader").AddComponent<CharacterLoading>();
                // The rocket is expected at this spawn location.
                loader.SpawnLocation = new Vector3(0, 2, 0);
                // The test's character setup runs after the spawn location is set, so it can
                // change the loader's speed overrides.
                character?.Invoke(loader);
                var configuration = Obj("LevelConfiguration", tag: LevelConfiguration);
                var spawning = configuration.AddComponent<LevelSpawning>();
                spawning.GameLevel = GameLevelType.Mexicana;
                spawning.CollectibleSpawningEnabled = true;
                // Jumps between prefabs are off, so ground is laid without gaps.
                spawning.DisableJumpsBetweenPrefabs = true;
                configuration.AddComponent<BackgroundImageController>();
                Obj("Background", tag: BackgroundTagStr);
                Obj("PrefabParent", tag: PrefabParentStr);

                Hud = Obj("HUD").AddComponent<Scoring.Scoring>();
                Hud.CollectedItemPrefab = IconPrefab();
                // Six letter holders, one per RocketLetterCollectableEnum value, each with a
                // Missing child and a Collected child that the HUD switches.
                Hud.RocketCollectableLetters = Enumerable.Range(0, 6).Select(i => new RocketLetterCollectableHolder
                    { RocketLetter = (RocketLetterCollectableEnum)i, Prefabs = new[] { Obj("Missing", Hud.gameObject), Obj("Collected", Hud.gameObject) } }).ToArray();
                // Fill runs after the explicit fields are set, so it only adds the object fields
                // still left empty.
                Fill(Hud);
                Ux = Fill(Obj("UX").AddComponent<InGameUXManager>());
                GameOver = Ux.GameOverPanel.AddComponent<GameOverActions>();
                GameOver.GameOverPanel = Ux.GameOverPanel;
                GameOver.CollectableIconPrefab = IconPrefab();
                Fill(GameOver);
                // These panels start hidden so that tests can check when they open.
                foreach (var panel in new[] { Ux.SettingsPanel, Ux.RankMenuPanel, Ux.GameOverPanel }) panel.SetActive(false);
                // InGameUIManager is looked up by name in the game assembly and its UXPanels field
                // set by reflection; the HUD is its only panel.
                var ui = Obj("UI").AddComponent(typeof(InGameUXManager).Assembly.GetType("Game.Managers.InGameUIManager"));
                ui.GetType().GetField("UXPanels").SetValue(ui, new[] { Hud.gameObject });
            }
        }

        protected static GameObject Rocket => GameObject.FindGameObjectWithTag(PlayerTagStr);
        protected static PlayerState State => GlobalControl.Instance.CurrentPlayerState;
        protected static BoomBotRunningStateEnum Motion => Rocket.GetComponent<MotionState>().GetMotionState;
        /// <summary>
        /// All direct children of PrefabParent, in child order.
        /// </summary>
        private static IEnumerable<Transform> Pieces => GameObject.FindWithTag(PrefabParentStr).transform.Cast<Transform>();

        /// <summary>The pieces spawned under PrefabParent, in spawn order.</summary>
        protected static string[] Spawned => Pieces.Select(t => t.name.Replace("(Clone)", "")).ToArray();

        /// <summary>
        /// Positions of every clone of the named prefab under PrefabParent.
        /// </summary>
        protected static Vector3[] Placed(string name) => Pieces.Where(t => t.name == name + "(Clone)").Select(t => t.position).ToArray();

        /// <summary>
        /// Vectors count as equal within a distance of 0.001.
        /// </summary>
        protected static void Near(Vector3 expected, Vector3 actual) => Xunit.Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");

        protected static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged")
        {
            var go = new GameObject(name) { tag = tag };
            // The child keeps its local placement, since world position is not kept.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        private static GameObject Look(GameObject go, Vector3 size)
        {
            var look = go.AddComponent<MeshRenderer>();
            look.size = size;
            // A material without a shader is enough for tests that compare materials by reference.
            look.sharedMaterial = new Material((Shader)null);
            return go;
        }

        /// <summary>
        /// A prefab whose renderer and box collider share one size, width by height by 4; the
        /// default is a 20-wide, 1-high solid ground piece, and trigger blocks serve as pickups and
        /// the portal.
        /// </summary>
        protected static GameObject Block(string name, string tag = "Ground", float width = 20, float height = 1, bool trigger = false)
        {
            var size = new Vector3(width, height, 4);
            var go = Look(EngineHost.Prefab(name), size);
            go.tag = tag;
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return go;
        }

        /// <summary>The rocket (returned), the level camera, the static platforms, tokens and rocket letters.</summary>
        protected static GameObject RegisterPrefabs()
        {
            // The rocket prefab goes to the path the game loads the player from.
            var rocket = EngineHost.AddResource(ResourceLocationHelper.GetPlayerResourceLocation(), EngineHost.Prefab("RocketGO"));
            rocket.tag = PlayerTagStr;
            rocket.transform.rotation = Quaternion.Euler(0, 90, 0);
            rocket.AddComponent<MotionState>();
            rocket.AddComponent<Rigidbody>();
            rocket.AddComponent<BoxCollider>();
            // The clips are Run, Jump and Jump2, the names that the run tests look for.
            rocket.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
                { animationClips = new[] { "Run", "Jump", "Jump2" }.Select(n => new AnimationClip(n)).ToArray() };
            rocket.AddComponent<CharactersAnimation>();
            rocket.AddComponent<PlayerMove>().JumpVelocity = 8;
            rocket.AddComponent<PlayerCol>();
            var spine = rocket.AddComponent<RocketSpine>();
            spine.SpineHead = Obj("SpineHead", rocket);
            spine.SpineMiddle = Obj("SpineMiddle", rocket);
            var parts = rocket.AddComponent<RocketDefaultParts>();
            // Each part is a child of the rocket with its own renderer, so material and visibility
            // checks reach it.
            GameObject[] Part(params string[] names) => names.Select(n => Look(Obj(n, rocket), Vector3.one)).ToArray();
            parts.HeadParts = Part("Head");
            parts.BodyParts = Part("Body");
            parts.ArmParts = Part("LeftArm", "RightArm");
            parts.LegParts = Part("Legs");

            var camera = EngineHost.AddResource(Folder + "Camera/LevelCamera", EngineHost.Prefab("LevelCamera"));
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            // The portal is a 2×6 trigger; the end platform and portal keep their own tags, while
            // the start and restart platforms are ground.
            foreach (var (name, tag) in new[] { ("StartPlatform", "Ground"), ("RestartPlatform", "Ground"), ("EndPlatform", "EndPlatform"), ("Portal", "Portal") })
            {
                var platform = EngineHost.AddResource(Folder + "Platforms/StaticPlatforms/" + name, tag == "Portal" ? Block(name, tag, 2, 6, true) : Block(name, tag));
                if (tag == "Portal") platform.AddComponent<PortalPoints>();
                if (tag != "Ground") continue;
                platform.AddComponent<RunningLinePrefabConfiguration>();
                // Ground platforms get a spawn point at local (-7, 1.5), which is where a rocket
                // is placed when reborn on a restart platform.
                Obj(SpawnPosition, platform, SpawnPosition).transform.localPosition = new Vector3(-7, 1.5f, 0);
            }
            var tokens = EngineHost.AddResource(Folder + "Collectables/Tokens", EngineHost.Prefab("Tokens")).AddComponent<LevelCollectable>();
            // Tokens are small triggers spawned every 10 units, at most three per level, each
            // giving 10 points and 5 XP.
            tokens.CollectablePrefabs = new[] { Block("Token", CollectableTag, 0.5f, 0.5f, true) };
            tokens.CollectableType = CollectableTypeEnum.Token;
            tokens.MaxSpawnPerLevel = 3;
            tokens.SpawnInterval = 10;
            tokens.ScorePerCollection = 10;
            tokens.XPPerCollection = 5;
            for (var i = 0; i < 6; i++)
            {
                // Each letter resource is named by the character at its index in "ROCKET" and
                // holds the enum value of that same index.
                var letter = EngineHost.AddResource(RocketLetterCollectableResourceStr + "/" + "ROCKET"[i],
                    Block("Letter", CollectableTag, 1, 1, true)).AddComponent<LevelCollectableLite>();
                letter.CollectableType = CollectableTypeEnum.RocketLetter;
                letter.RocketLetter = (RocketLetterCollectableEnum)i;
            }
            return rocket;
        }

        protected static void AddGround(params GameObject[] pieces)
        {
            // Each piece is registered under its own name in the level's dynamic platform folder.
            foreach (var piece in pieces) EngineHost.AddResource(Folder + "Platforms/DynamicPlatforms/" + piece.name, piece);
        }

        /// <summary>Loads the level, registering its prefabs unless they are; Loading is an empty scene.</summary>
        protected static Level Load(Action<CharacterLoading> character = null)
        {
            // Prefabs are registered only when no player resource is found, so edits a test made
            // after its own RegisterPrefabs call survive.
            if (Resources.Load<GameObject>(ResourceLocationHelper.GetPlayerResourceLocation()) == null) RegisterPrefabs();
            AddGround(Block("Ground"));
            var scene = new Level();
            // The loading scene builds nothing, so leaving a level just makes it the active scene.
            EngineHost.RegisterScene(LoadingScene, () => { });
            EngineHost.RegisterScene(Name, () => scene.Build(character));
            EngineHost.LoadScene(Name);
            return scene;
        }

        /// <summary>A spawner alone with a stand-in player that <see cref="Drive"/> moves.</summary>
        protected static void Spawner<T>(Action<T> setup, params GameObject[] ground) where T : LevelSpawning
        {
            // Unlike Load, this always registers the prefabs again.
            RegisterPrefabs();
            AddGround(ground);
            EngineHost.Build(() =>
            {
                Obj("Player", tag: PlayerTagStr);
                Obj("PrefabParent", tag: PrefabParentStr);
                var spawner = Obj("LevelConfiguration", tag: LevelConfiguration).AddComponent<T>();
                spawner.GameLevel = GameLevelType.Mexicana;
                spawner.DisableJumpsBetweenPrefabs = true;
                // The setup runs after the defaults so it can override them.
                setup?.Invoke(spawner);
            });
        }

        /// <summary>Moves the player to x in 10 m steps a second apart; the names of all pieces spawned on the way, in order.</summary>
        protected static string[] Drive(float x)
        {
            var seen = new List<Transform>();
            // Steps run from the player's current x up to x, the last clamped by Math.Min:
            // starting at 0, a target of 25 visits 0, 10, 20 and 25. A start already at or past x
            // gives one pass.
            for (var at = Rocket.transform.position.x; ; at = Math.Min(at + 10, x))
            {
                Rocket.transform.position = new Vector3(at, 0, 0);
                // 51 frames per step give the spawner time to lay pieces for the new position.
                EngineHost.Frames(51);
                // Except compares transforms by reference, so each piece is kept once, in the
                // order it was first seen.
                seen.AddRange(Pieces.Except(seen));
                if (at < x) continue;
                // Any exception the engine host caught during the drive fails the test before the
                // names are returned.
                Xunit.Assert.Empty(EngineHost.Exceptions);
                return seen.Select(t => t.gameObject.name.Replace("(Clone)", "")).ToArray();
            }
        }

        /// <summary>Wires each unset object field to a child of its name, as the scene would.</summary>
        private static T Fill<T>(T component) where T : Component
        {
            // Only public fields declared on T, holding UnityEngine objects and still null, are
            // filled.
            foreach (var field in typeof(T).GetFields().Where(f => typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(component) == null))
            {
                var child = Obj(field.Name, component.gameObject);
                // A GameObject field receives the child itself; any other field receives a new
                // component of its field type added to that child.
                field.SetValue(component, field.FieldType == typeof(GameObject) ? child : child.AddComponent(field.FieldType));
            }
            return component;
        }

        private static GameObject IconPrefab()
        {
            var icon = EngineHost.Prefab("Icon");
            // Its holder is given an image, which the HUD and game over tests read the icon sprite
            // from.
            icon.AddComponent<LevelSummaryCollectableHolder>().CollactableImage = Obj("Image", icon).AddComponent<Image>();
            return icon;
        }
    }
}
