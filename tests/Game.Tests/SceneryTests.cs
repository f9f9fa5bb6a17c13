/*
 * Covers scenery that reacts to the player. This is the death marker placed from the saved
 * last-death distance, background rows and divider patterns spawned ahead and dropped behind, the
 * background kept at the player's x, and the camera easing after its target. Each test starts the
 * game and builds tagged players and cameras with EngineHost.Build, or a level through Load. It
 * then advances frames and reads positions and the spawner's children, found by their (Clone)
 * names.
 */
using System.Linq;
using Enums;
using Game.CameraHelper;
using Levels.Background;
using Levels.Markers;
using Motion.Player_Motion;
using State;
using UnityEngine;
using Xunit;
using static Base.StringLiterals;

namespace Game.Tests
{
    /// <summary>Jobs 15, 16 and 17: the death marker, the backgrounds and the following camera.</summary>
    public class SceneryTests : LevelTest
    {
        private static GameObject Player() => Obj("Player", tag: PlayerTagStr);

        /// <summary>
        /// The component is added to the registered prefab, so every clone made from it carries
        /// one.
        /// </summary>
        private static GameObject Prefab<T>(string name) where T : Component
        {
            var prefab = EngineHost.Prefab(name);
            prefab.AddComponent<T>();
            return prefab;
        }

        [Fact]
        public void TheDeathMarkerStandsAtTheLastDeathAndStandsDownOncePassed()
        {
            // The last death is at 60. The marker is expected once LevelDistanceRun reaches 20 to
            // 21, at height 1, and parented under the object named by CharacterBaseStr.
            StartGame().GetPlayerData().DistanceOfLastDeath = 60;
            var marker = EngineHost.Prefab("Marker");
            foreach (var part in new[] { "Cross", "Flag" }) Prefab<MeshCollider>(part).AddComponent<Rigidbody>().transform.SetParent(marker.transform);
            Load(c => Obj("DeathMarker").AddComponent<DeathMarker>().DeathMarkerGO = marker);
            // The wait stops at a distance of 21 whether or not the clone appeared, so a missing
            // marker fails the range check instead of looping.
            GameObject placed;
            while ((placed = GameObject.Find("Marker(Clone)")) == null && State.LevelDistanceRun < 21) Frames(1);
            Assert.InRange(State.LevelDistanceRun, 20, 21);
            Near(new Vector3(60 + 3.4f, 1, 0), placed.transform.position); // the run started at x 3.4
            Assert.Equal(CharacterBaseStr, placed.transform.parent.name);
            var parts = placed.GetComponentsInChildren<Rigidbody>();
            // While the marker is still 5 or more ahead of the rocket, every part keeps gravity
            // and its collider. One frame after the gap drops under 5, both are off.
            for (var far = true; far; far = placed.transform.position.x - Rocket.transform.position.x >= 5)
            {
                Assert.All(parts, p => Assert.True(p.useGravity && p.GetComponent<MeshCollider>().enabled));
                Frames(1);
            }
            Frames(1);
            Assert.All(parts, p => Assert.False(p.useGravity || p.GetComponent<MeshCollider>().enabled));
        }

        [Fact]
        public void BackgroundRowsFillAheadOfThePlayerAndDropWhatIsFarBehind()
        {
            StartGame();
            // Equal minimum and maximum gaps make the spacing fixed. Each row spawns from x 0 up
            // to its preload distance ahead of the player.
            BackgroundSpawningRowConfiguration Row(BackgroundAssetTypeEnum type, float gap, float preload, float z, string asset) => new BackgroundSpawningRowConfiguration
            {
                SpawnLineType = type, MinMaxBetweenSpawns = new Vector2(gap, gap), SpawnPreloadDistance = preload,
                StartingSpawnLineOffset = new Vector3(0, 5, z), AssetsToSpawn = new[] { Prefab<BackgroundPrefabConfiguration>(asset) }
            };
            EngineHost.Build(() => Player());
            var spawner = Create<BackgroundSpawning>(s => s.BackgroundSpawningRowConfiguration = new[]
                { Row(BackgroundAssetTypeEnum.Background, 10, 50, 20, "Hill"), Row(BackgroundAssetTypeEnum.Foreground, 5, 20, -5, "Bush") });
            float[] Xs(string name) => spawner.transform.Cast<Transform>().Where(t => t.name == name + "(Clone)").Select(t => t.position.x).ToArray();
            Frames(1);
            // Hills come every 10 up to, but not at, 50, and bushes every 5 up to, but not at, 20.
            Assert.Equal(new[] { 0f, 10, 20, 30, 40 }, Xs("Hill"));
            Assert.Equal(new[] { 0f, 5, 10, 15 }, Xs("Bush"));

            GameObject.FindWithTag(PlayerTagStr).transform.position = new Vector3(200, 0, 0);
            Frames(13);
            // With the player at 200, hills fill up to 240, under 250, and are kept back to 110.
            // Bushes fill up to 215, under 220, and are kept only back to 195.
            Assert.Equal(Enumerable.Range(11, 14).Select(i => i * 10f), Xs("Hill"));
            Assert.Equal(Enumerable.Range(39, 5).Select(i => i * 5f), Xs("Bush"));
        }

        [Fact]
        public void DividersAndPatternsAreLaidInTurnAndClearedWhenBehindAndOutOfView()
        {
            StartGame();
            GameObject player = null, camera = null;
            EngineHost.Build(() =>
            {
                player = Player();
                camera = Obj("Main Camera", tag: "MainCamera");
                camera.AddComponent<Camera>();
            });
            var spawner = Create<BackgroundRepeatingPatternSpawner>(s =>
            {
                s.DividerGO = Prefab<MeshRenderer>("Divider");
                s.RepeatingPattern = new[] { Prefab<MeshRenderer>("A"), Prefab<MeshRenderer>("B") };
                s.DistanceBetweenDividers = 10;
                s.DistanceToPreSpawn = 30;
            });
            string[] Laid() => spawner.transform.Cast<Transform>().Select(t => t.gameObject.name.Replace("(Clone)", "") + t.position.x).ToArray();
            Frames(1);
            // Dividers come every 10 from 0, and A and B take turns at the midpoints, up to 35 for
            // a prespawn of 30. Every piece keeps identity rotation.
            Assert.Equal(new[] { "Divider0", "A5", "Divider10", "B15", "Divider20", "A25", "Divider30", "B35" }, Laid());
            Assert.All(spawner.transform.Cast<Transform>(), t => Assert.Equal(Quaternion.identity, t.rotation));

            player.transform.position = camera.transform.position = new Vector3(100, 0, 0);
            // With player and camera at 100, pieces that are behind and out of view are gone from
            // B95 back. The pattern keeps its turn, so 95 is still a B, and new pieces reach 135.
            Frames(251);
            Assert.Equal(new[] { "B95", "Divider100", "A105", "Divider110", "B115", "Divider120", "A125", "Divider130", "B135" }, Laid());
        }

        [Fact]
        public void BackgroundsKeepToThePlayersXAndFollowTheLivingRocketAfterARespawn()
        {
            StartGame();
            GameObject rocket = null, background = null;
            EngineHost.Build(() =>
            {
                Obj("Main Camera", tag: "MainCamera").AddComponent<Camera>();
                foreach (var x in new[] { 40, 60, 80 })
                {
                    var player = Player();
                    player.transform.position = new Vector3(x, 2, 0);
                    // There are three tagged players; only the one at 60 is running, and it alone
                    // has PlayerMove.
                    player.AddComponent<MotionState>().InitialState = x == 60 ? BoomBotRunningStateEnum.Running : BoomBotRunningStateEnum.Dead;
                    if (x == 60) (rocket = player).AddComponent<PlayerMove>();
                }
                background = Obj("Background", tag: BackgroundTagStr);
                background.transform.position = new Vector3(0, 7, 30);
                Obj("LevelConfiguration", tag: LevelConfiguration).AddComponent<BackgroundImageController>();
            });
            Frames(1);
            // The background keeps its y of 7 and z of 30 and takes x 40 from the first player
            // built, a dead one. After BBRocketRebirth it takes x 60 from the living rocket.
            Assert.Equal(new Vector3(40, 7, 30), background.transform.position);

            rocket.GetComponent<PlayerMove>().BBRocketRebirth();
            Frames(1);
            Assert.Equal(new Vector3(60, 7, 30), background.transform.position);
        }

        [Fact]
        public void TheCameraEasesTowardATargetThatLeavesTheFramingBand()
        {
            StartGame();
            GameObject target = null;
            var follow = Create<SmoothFollowing>(f =>
            {
                f.gameObject.AddComponent<Camera>();
                f.Distance = 10;
                f.xOffset = 4;
                f.TransitionDuration = 0.5f;
                f.transform.position = new Vector3(0, 1, -10);
                target = Player();
                target.transform.position = new Vector3(10, 0, 0);
            }).transform;
            Frames(1);
            // The goal x is the target's 10 plus xOffset 4. The move is linear in time, so one
            // 0.02 s frame of a 0.5 s transition covers 0.02 / 0.5 of the 14.
            Near(new Vector3(14 * 0.02f / 0.5f, 1, -10), follow.position);
            // One transition at a time: it runs its course to halfway before the next begins.
            Frames(12);
            // 13 frames are 0.26 s, which is 0.52 of the transition.
            Near(new Vector3(14 * 0.52f, 1, -10), follow.position);

            Frames(88);
            // After 88 more frames x is within 0.98 of the goal of 14, and y and z have never
            // changed.
            Assert.InRange(follow.position.x, 13.02f, 14);
            Assert.Equal((1f, -10f), (follow.position.y, follow.position.z));
            var settled = follow.position;
            // An inactive target is not followed, even after it moves.
            target.SetActive(false);
            target.transform.position = new Vector3(50, 0, 0);
            Frames(20);
            Assert.Equal(settled, follow.position);
        }
    }
}
