using System.Linq;
using Character;
using Enums;
using Levels.Collectables;
using Levels.PrefabSpawning;
using Levels.Procedural;
using Levels.Procedural.LevelSpecific;
using Motion.Player_Motion;
using Shop.Accessories.Base;
using UnityEngine;
using Xunit;
using static Base.StringLiterals;

namespace Game.Tests
{
    /// <summary>Jobs 5 and 6: the rocket is loaded and dressed, and the level is spawned around it.</summary>
    public class LevelStartTests : LevelTest
    {
        [Fact]
        public void TheRocketIsLoadedUnderItsBaseDressedForTheLevelAndFilmedByTheLevelCamera()
        {
            var control = StartGame();
            // The hat is registered under the loading path for individual accessories and equipped
            // before the level loads.
            var hat = EngineHost.AddResource("Accessories/Unlockable/Loading/Individuals/Hat", Block("Hat", width: 1)).AddComponent<Accessory>();
            hat._name = "Hat";
            control.EquipAccessory(hat, true);
            // AllAccessories is reset so that it sees the hat just added to Resources.
            AllAccessories.Instance.Reset();
            const string folder = Folder + "Characters/Rocket/";
            EngineHost.AddResource(folder + "Particles/Sparks", EngineHost.Prefab("Sparks"));
            EngineHost.AddResource(folder + "Addons/Cape", EngineHost.Prefab("Cape"));
            // Sparks, Cape and Gold are level-specific add-ons from the level's character folder;
            // Gold has no shader and is compared by reference only.
            var gold = EngineHost.AddResource(folder + "Materials/Gold", new Material((Shader)null));
            Load(c =>
            {
                c.OveridePlayerSpeed = true;
                c.PlayerSpeedOverride = 20;
                c.PlayerJumpVelocityOverride = 3;
            });

            var rocket = Rocket;
            // The rocket stands at the CharacterLoader's spawn location, under CharacterBase.
            Assert.Equal(new Vector3(0, 2, 0), rocket.transform.position);
            Assert.Equal(CharacterBaseStr, rocket.transform.parent.name);
            // The speed takes the override of 20, while the jump velocity stays at the prefab's 8.
            Assert.Equal((20, 8f), (rocket.GetComponent<PlayerMove>().PlayerSpeed, rocket.GetComponent<PlayerMove>().JumpVelocity));
            Assert.Equal("Hat(Clone)", rocket.GetComponent<RocketSpine>().SpineHead.transform.GetChild(0).name);
            var parts = rocket.GetComponent<RocketDefaultParts>();
            // With the hat on, the head part is hidden while the body part stays visible.
            Assert.Equal((false, true), (parts.HeadParts[0].activeSelf, parts.BodyParts[0].activeSelf));
            Assert.Equal(new[] { "Sparks(Clone)", "Cape(Clone)" }, rocket.transform.Cast<Transform>().Select(t => t.name).Where(n => n.EndsWith("(Clone)")));
            // Inactive renderers are included, and every one of them must use the gold material.
            Assert.All(rocket.GetComponentsInChildren<MeshRenderer>(true), r => Assert.Same(gold, r.sharedMaterial));
            Assert.Equal(("LevelCamera(Clone)", CharacterBaseStr), (Camera.main.name, Camera.main.transform.parent.name));
            Frames(1);
            // After one frame the scene's own Main Camera is gone, leaving the level camera.
            Assert.Null(GameObject.Find("Main Camera"));
        }

        [Fact]
        public void BaseAccessoriesAreAddedSaveThoseExcludedForTheLevel()
        {
            StartGame();
            // Each base accessory gets an outfit slot and a level it is kept out of; the level
            // below is Mexicana.
            foreach (var (name, type, except) in new[] { ("Visor", OutfitTypeEnum.Head, GameLevelType.Art), ("Boots", OutfitTypeEnum.Shoes, GameLevelType.Mexicana),
                         ("Belt", OutfitTypeEnum.Body, GameLevelType.All), ("Helmet", OutfitTypeEnum.Head, GameLevelType.Art) })
            {
                var accessory = EngineHost.AddResource("Accessories/BaseAssets/" + name, EngineHost.Prefab(name)).AddComponent<Accessory>();
                accessory.OutfitTypeLocation = type;
                accessory._gameLevelExceptions = new[] { except };
            }
            var setup = Create<PlayerAssetSetup>(s =>
            {
                s.PlayerBase = Obj("Rocket");
                s.GameLevel = GameLevelType.Mexicana;
            });
            Frames(1);
            // Boots are excluded by Mexicana and Belt by All; of the two head pieces only Helmet
            // is expected on the base.
            Assert.Equal(new[] { "Helmet(Clone)" }, setup.PlayerBase.transform.Cast<Transform>().Select(t => t.name));
        }

        [Fact]
        public void ALevelLeftAtTheDefaultDistanceRunsToItsPortal()
        {
            StartGame();
            RegisterPrefabs();
            // Gems have a spawn chance of 0, so none appear.
            var gems = EngineHost.AddResource(Folder + "Collectables/Gems", EngineHost.Prefab("Gems")).AddComponent<LevelCollectable>();
            gems.CollectablePrefabs = new[] { Block("Gem", CollectableTag, 1, 1, true) };
            gems.MaxSpawnPerLevel = 5;
            gems.PercentageChanceOfSpawning = 0;
            var unlocks = EngineHost.AddResource(Folder + "Collectables/Unlocks", EngineHost.Prefab("Unlocks")).AddComponent<LevelCollectable>();
            unlocks.CollectablePrefabs = new[] { Block("Spotlight", CollectableTag, 1, 1, true) };
            unlocks.CollectableType = CollectableTypeEnum.LevelUnlockable;
            unlocks.MaxSpawnPerLevel = 1;
            Load();
            Frames(1);

            // At the start come the start platform, three ground pieces and the three tokens.
            Assert.Equal(new[] { "StartPlatform", "Ground", "Ground", "Ground", "Token", "Token", "Token" }, Spawned);
            // Tokens start at x 30 and follow every 10 units, the SpawnInterval set in
            // RegisterPrefabs, until the MaxSpawnPerLevel of 3.
            Assert.Equal(new[] { new Vector3(30, 1.7f, 0), new Vector3(40, 1.7f, 0), new Vector3(50, 1.7f, 0) }, Placed("Token"));
            Assert.InRange(Rocket.transform.position.x, 3, 3.3f);

            Frames(250);
            // Spawned reads what is under PrefabParent at that moment, so earlier pieces no longer
            // show; the level closes with its end platform and portal.
            Assert.Equal(new[] { "Ground", "Ground", "Ground", "Ground", "EndPlatform", "Portal" }, Spawned);
            Assert.Equal(Base.StaticNumbers.MaxLevelDistance + 10, Placed("EndPlatform")[0].x);
        }

        [Fact]
        public void GroundComesFromTheDistanceBandWithoutRepeatingTheLastTwo()
        {
            StartGame();
            // A fixed seed makes the ground picks repeatable.
            Random.InitState(3);
            var pieces = Enumerable.Range(0, 12).Select(i => Block((i < 6 ? "Near" : "Far") + i)).ToArray();
            foreach (var piece in pieces)
            {
                var band = piece.AddComponent<TerrainPosition>();
                band.CanBeUsedAnywhere = false;
                // Pieces named Near may only be used from 0 to 100 m and pieces named Far only
                // from 100 to 200 m.
                band.m_0To100m = !(band.m_100To200m = piece.name.StartsWith("Far"));
            }
            Spawner<LevelSpawning>(s => s.LevelDistance = 200, pieces);

            var ground = Drive(140);
            // Driving to 140 with a level distance of 200 gives the start platform, ten ground
            // pieces, then the end platform and portal.
            Assert.Equal(new[] { "EndPlatform", "Portal" }, ground.Skip(10));
            Assert.All(ground.Skip(1).Take(4), n => Assert.StartsWith("Near", n));
            Assert.All(ground.Skip(5).Take(5), n => Assert.StartsWith("Far", n));
            // From the fourth piece to the tenth, no piece matches either of the two before it.
            for (var i = 3; i < 10; i++) Assert.DoesNotContain(ground[i], ground.Skip(i - 2).Take(2));
        }

        [Fact]
        public void ARocketLetterNotYetCollectedComesAfterItsDelay()
        {
            // Five collected leaves only T to come; with all six collected the test checks the
            // holder is cleared.
            foreach (var collected in new[] { 5, 6 })
            {
                // Each round resets the host so that the letters and level of the round before do
                // not carry over.
                EngineHost.Reset();
                var control = StartGame();
                var letters = SingleRocketLetterHolder.CreateHolder();
                foreach (var letter in letters.Take(collected)) letter.Collected = true;
                control.RocketLetterCollectables = letters;
                Spawner<LevelSpawning>(null, Block("Ground"));
                // No letter appears before its delay.
                Frames(995);
                Assert.Empty(Placed("T"));

                Frames(1600);
                // Exactly one collectable is expected in the scene.
                var spawned = GameObject.FindGameObjectsWithTag(CollectableTag).Single();
                Assert.Equal(new Vector3(28, 1.7f, 0), spawned.transform.position);
                if (collected == 5) Assert.Equal(RocketLetterCollectableEnum.T, spawned.GetComponent<LevelCollectableLite>().RocketLetter);
                else Assert.DoesNotContain(control.RocketLetterCollectables, l => l.Collected);
            }
        }

        [Fact]
        public void LevelVariantsSpawnTheirOwnPieces()
        {
            StartGame();
            // Each piece takes the colour of its index: Pink 0, Blue 1, Yellow 2.
            var colours = new[] { "Pink", "Blue", "Yellow" }.Select((name, i) =>
            {
                var piece = Block(name);
                piece.AddComponent<NeonPlatformType>().NeonColour = (NeonColourEnum)i;
                return piece;
            }).ToArray();
            Spawner<NeonLevelSpawning>(s => s.StartingColour = NeonColourEnum.Blue, colours);
            // The neon spawner begins with the starting colour and then steps through the colours
            // in order: Blue, Yellow, Pink, then Blue again.
            Assert.Equal(new[] { "StartPlatform", "Blue", "Yellow", "Pink", "Blue" }, Drive(20));

            EngineHost.Reset();
            StartGame();
            Random.InitState(1);
            Spawner<TheJourneyLevelSpawning>(s =>
            {
                s.LevelDistance = 300;
                s.WaterFallStartDistance = 40;
                s.NumberOfInBetweenPrefabs = 2;
                s.WaterFallStartGO = Block("FallStart");
                s.WaterfallInbetweenPrefabs = new[] { Block("FallA"), Block("FallB") };
                s.WaterFallEndGO = Block("FallEnd");
            }, Block("Ground"));
            // The waterfall starts at 40 m with two in-between pieces; their order is not fixed,
            // so they are sorted before comparing.
            var journey = Drive(60);
            Assert.Equal(new[] { "StartPlatform", "Ground", "FallStart" }, journey.Take(3));
            Assert.Equal(new[] { "FallA", "FallB" }, journey.Skip(3).Take(2).OrderBy(n => n));
            Assert.Equal(new[] { "FallEnd", "Ground" }, journey.Skip(5));

            EngineHost.Reset();
            StartGame();
            Spawner<TheEscapeLevelSpawning>(s =>
            {
                s.LevelDistance = 300;
                s.DistanceToMiddlePrefab = 40;
                s.MiddlePrefab = Block("Middle");
            }, Block("Ground"));
            // The escape level puts its middle prefab in place of the ground piece at 40 m.
            Assert.Equal(new[] { "StartPlatform", "Ground", "Middle", "Ground", "Ground", "Ground", "Ground" }, Drive(60));
        }

        [Fact]
        public void ALevelWithoutAPrefabParentRestartsTheRocket()
        {
            StartGame();
            var level = Load(c => { c.OveridePlayerSpeed = true; c.PlayerSpeedOverride = 0; });
            // Untagging PrefabParent leaves the level without one when the rocket is restarted.
            GameObject.FindWithTag(PrefabParentStr).tag = "Untagged";
            // With a speed override of 0 the rocket has died by now.
            Frames(155);
            level.Ux.Reload();
            Assert.Equal(BoomBotRunningStateEnum.Running, Motion);
        }

        [Fact]
        public void TheSpawnHeightComesFromTheGroundBlockNearestTheSpawnPoint()
        {
            // No StartGame is needed here: the helper only reads the blocks of the group passed to
            // it.
            var group = new GameObject("Group");
            foreach (var (x, y) in new[] { (0f, 5f), (20f, 1f) })
            {
                var block = Obj("Block", group, GroundStr);
                block.transform.position = new Vector3(x, y, 0);
                block.AddComponent<MeshRenderer>().size = Vector3.one;
            }
            // At x 30 the block at x 20, height 1, is nearest, so it sets the result of 2.5 rather
            // than the block at height 5.
            Assert.Equal(2.5f, Levels.Helpers.SpawningHelper.GetSpawnHeightAtPosition(group, 30));
        }
    }
}
