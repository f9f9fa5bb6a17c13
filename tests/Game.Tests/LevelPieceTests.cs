/*
 * Moves rigid bodies along x through level pieces placed with Piece<T>() and lets frames pass,
 * then checks what each piece switched, spawned, loaded or moved. The helpers build the camera
 * with its VHS effect, a 2D character on the ground, lamps, and an animator with two rock clips
 * for the pieces to act on. The first test runs one player past every piece. The second sends a
 * crate and a player at different heights, and the rest each check one piece alone.
 */
using System;
using System.Linq;
using Base;
using Game.Helpers;
using Game.LevelSpecific.MainMenu;
using Game.LevelSpecific.TheEscape;
using Game.LevelSpecific.Tutorial;
using Levels.Helpers.Motion;
using Motion.Game_Motion;
using Motion.PlatformMotion;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityStandardAssets._2D;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 28: triggers and level pieces, answering the player's run and the engine's messages.</summary>
    public class LevelPieceTests : EngineTest
    {
        /// <summary>A body that runs along x at the given speed.</summary>
        private static Rigidbody Runner(string tag, float speed, float y = 0) => Create<Rigidbody>(body =>
        {
            body.tag = tag;
            body.transform.position = new Vector3(0, y, 0);
            body.gameObject.AddComponent<BoxCollider>();
            // With gravity off the body stays at its height, so it meets only the pieces at its
            // own y.
            body.useGravity = false;
            body.velocity = new Vector3(speed, 0, 0);
        }, tag);

        private static VHS_Effect MainCamera(GameObject parent = null)
        {
            // Without a parent the camera stands alone. With one it rides on the parent, as on the
            // player in the first test.
            var cam = parent == null ? new GameObject("Main Camera") { tag = "MainCamera" } : Child(parent, "Main Camera", "MainCamera");
            cam.AddComponent<Camera>();
            return cam.AddComponent<VHS_Effect>();
        }

        /// <summary>A 2D platformer character standing on the ground, far below the run.</summary>
        private static PlatformerCharacter2D Platformer() => Create<PlatformerCharacter2D>(c =>
        {
            c.transform.position = new Vector3(0, -50, 0);
            c.gameObject.AddComponent<BoxCollider>();
            c.gameObject.AddComponent<Rigidbody>();
            c.gameObject.AddComponent<Platformer2DUserControl>();
            // The ground's top face at y -50.5 meets the bottom of the character's collider, which
            // is centred at -50.
            var ground = new GameObject("Ground").AddComponent<BoxCollider>();
            ground.transform.position = new Vector3(0, -51, 0);
            ground.size = new Vector3(100, 1, 1);
        });

        /// <summary>A piece at x with a collider (a trigger unless solid) and the component T.</summary>
        private static T Piece<T>(float x, Action<T> setup = null, bool solid = false) where T : Component => Create<T>(c =>
        {
            c.transform.position = new Vector3(x, 0, 0);
            // The collider is a trigger unless solid; both tests make the rocking piece solid.
            c.gameObject.AddComponent<BoxCollider>().isTrigger = !solid;
            setup?.Invoke(c);
        });

        private static Light Lamp(bool on)
        {
            var light = new GameObject("Lamp").AddComponent<Light>();
            light.enabled = on;
            return light;
        }

        private static Animator Rocking(GameObject go)
        {
            var animator = go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip("RockLeft"), new AnimationClip("RockRight") } };
            return animator;
        }

        /// <summary>
        /// True when layer 0 is playing either of the two rock clips.
        /// </summary>
        private static bool Rocked(Animator a) => new[] { "RockLeft", "RockRight" }.Any(a.GetCurrentAnimatorStateInfo(0).IsName);

        [Fact]
        public void ThePlayerRunsThroughTheLevelPieces()
        {
            var control = StartGame();
            // The loading scene is registered empty so that TutorialEnd can switch to it.
            // ActiveScene is checked afterwards.
            EngineHost.RegisterScene(StringLiterals.LoadingScene, () => { });
            var spinner = Create<RotateObject>(r => r.enabled = false);
            var bridge = new GameObject("Bridge");
            var lamp = Lamp(false);
            var sun = Lamp(true);
            // Its Light starts enabled. It is asserted off after 45 frames, past the 0.5 delay and
            // inside the first 10-second phase.
            var flicker = Create<FlickeringLight>(f => { f.gameObject.AddComponent<Light>(); f.Delay = 0.5f; f.OnFor = f.OffFor = 10; });
            var scenary = EngineHost.Prefab("Scenary");
            scenary.SetActive(false);
            Animator rocking = null;
            Piece<ScriptActivationTrigger>(5, t => { t.ActivateScriptOnTrigger = true; t.ScriptToChangeActivation = spinner; });
            Piece<AppearingPrefabTrigger>(8, t => t.AssetsToAppear = new[] { bridge });
            Piece<LightSwitch>(11, t => t.LightToSwitchOn = lamp);
            // Moving at speed 25, the player passes the pieces at x 5, 8, 11, 14 and 17 and enters
            // the shake zone from 20 by the 45-frame checks. It reaches the sun distance of 30
            // only by the next checks.
            Piece<RockingCollisionAnimationRocker>(14, r => rocking = Rocking(r.gameObject), solid: true);
            Piece<AddScenary>(17, a => a.Scenary = scenary);
            Create<GroundShake>(g => { g.ActivateAt = 20; g.DeactivateAt = 30; });
            Create<TurnOnTheSun>(t => { t.TheSun = sun; t.DistanceToActivate = 30; t.SunLightIntensity = 1.5f; });
            // The destroyer at x 2 still exists after 10 frames and is gone after 45. It is
            // compared with null because a destroyed Unity object equals null.
            var background = Piece<BackgroundObjectDestroyer>(2, b => b.gameObject.AddComponent<MeshRenderer>());
            var player = Runner("Player", 25);
            EngineHost.Build(() => MainCamera(player.gameObject));
            Create<TutorialDeath>(t => t.Player = player.gameObject);
            Piece<TutorialEnd>(150);
            // The token carries two colliders, and after 10 frames only one is left.
            var token = new GameObject("Token") { tag = StringLiterals.CollectableTag };
            token.AddComponent<BoxCollider>();
            token.AddComponent<BoxCollider>();
            Create<ComponentStripper>();
            var video = Create<StreamVideo>(v => { v.rawImage = v.gameObject.AddComponent<RawImage>(); v.videoPlayer = v.gameObject.AddComponent<VideoPlayer>(); });
            var grid = Create<VectorGrid>(g => g.tag = StringLiterals.VectorgridStr);
            var gridForce = Create<VectorForceGridLoader>(l => l.gameObject.AddComponent<VectorGridForce>()).GetComponent<VectorGridForce>();
            var hose = Create<ParticleCollision>(p => p.gameObject.AddComponent<ParticleSystem>()).GetComponent<ParticleSystem>();
            var fires = new[] { 1, 2 }.Select(_ => Create<ExtinguishableFire>(f =>
            {
                f.transform.position = new Vector3(0, 50, 0);
                f.gameObject.AddComponent<BoxCollider>();
                f.fireParticles = Child(f.gameObject, "Flames");
            })).ToArray();
            var character = Platformer();
            // A horizontal axis of 1 drives the platformer to an x velocity of 10.
            EngineHost.SetAxis("Horizontal", 1);
            var camera = Camera.main;

            Frames(10);
            Assert.Single(token.GetComponents<BoxCollider>());
            Assert.Same(grid, gridForce.m_VectorGrid);
            Assert.Equal(10, character.GetComponent<Rigidbody>().velocity.x);
            // A particle hit on the first fire's collider puts out only that fire and hides its
            // flames.
            EngineHost.ParticleCollision(hose, fires[0].GetComponent<Collider>());
            Assert.Equal((false, false), (fires[0].m_isFireAlive, fires[0].fireParticles.activeSelf));
            Assert.Equal((true, true), (fires[1].m_isFireAlive, fires[1].fireParticles.activeSelf));
            Assert.False(bridge.activeSelf);
            Assert.True(background != null);
            Frames(35);
            Assert.True(spinner.enabled);
            Assert.True(bridge.activeSelf);
            Assert.True(lamp.enabled);
            Assert.True(Rocked(rocking));
            var copy = GameObject.Find("Scenary(Clone)");
            Assert.True(copy.activeSelf);
            Assert.InRange(copy.transform.position.x, 166, 168);
            Assert.Equal(Color.blue, camera.backgroundColor);
            Assert.True(background == null);
            Assert.True(camera.GetComponent<VHS_Effect>().enabled);
            Assert.False(flicker.GetComponent<Light>().enabled);
            Assert.Null(video.rawImage.texture);
            Frames(30);
            Assert.False(camera.GetComponent<VHS_Effect>().enabled);
            Assert.Equal(1.5f, sun.intensity);
            Assert.Same(video.videoPlayer.texture, video.rawImage.texture);
            Assert.True(video.videoPlayer.isPlaying);

            // Dropping the player to y -3 makes TutorialDeath move it to a checkpoint at y 0.7.
            // Its x lies between 137.27 and 143 because the body keeps moving after the reset.
            player.transform.position = new Vector3(player.transform.position.x, -3, 0);
            Frames(11);
            Assert.InRange(player.transform.position.x, 137.27f, 143);
            Assert.Equal(0.7f, player.transform.position.y);
            // 30 more frames carry the player past TutorialEnd at x 150, which loads the loading
            // scene and marks the tutorial as played.
            Frames(30);
            Assert.Equal(StringLiterals.LoadingScene, EngineHost.ActiveScene);
            Assert.True(control.PlayedTutorial);
        }

        [Fact]
        public void TriggersAnswerThePlayerAloneAndTheSwitchTogglesTheLight()
        {
            StartGame();
            EngineHost.RegisterScene(StringLiterals.LoadingScene, () => { });
            MainCamera();
            var spinner = Create<RotateObject>();
            var bridge = new GameObject("Bridge");
            var lamp = Lamp(false);
            Animator rocking = null;
            Piece<ScriptActivationTrigger>(5, t => t.ScriptToChangeActivation = spinner);
            Piece<AppearingPrefabTrigger>(8, t => t.AssetsToAppear = new[] { bridge });
            Piece<RockingCollisionAnimationRocker>(11, r => rocking = Rocking(r.gameObject), solid: true);
            Piece<AddScenary>(14, a => a.Scenary = EngineHost.Prefab("Scenary"));
            Piece<TutorialEnd>(17);
            foreach (var x in new[] { 5f, 8f })
                Piece<LightSwitch>(x, t => { t.transform.position = new Vector3(x, 10, 0); t.LightToSwitchOn = lamp; });
            // The crate at y 0 crosses every piece from x 5 to 17. The player at y 10 crosses only
            // the two light switches.
            Runner("Crate", 25);
            Runner("Player", 25, 10);

            Frames(20);
            Assert.True(spinner.enabled);
            Assert.False(Rocked(rocking));
            Assert.Null(GameObject.Find("Scenary(Clone)"));
            Assert.Equal("", EngineHost.ActiveScene);
            Assert.False(GlobalControl.Instance.PlayedTutorial);
            Assert.True(bridge.activeSelf); // any body shows the hidden assets, as the code says
            // The two switches toggle the lamp on and then off again.
            Assert.False(lamp.enabled);
        }

        [Fact]
        public void GroundShakeGrowsBetweenItsPointsAndTheSunRisesOnce()
        {
            var shaker = MainCamera();
            var sun = Lamp(true);
            Create<GroundShake>(g => { g.ActivateAt = 20; g.DeactivateAt = 30; g.MinimumShakeValue = 0.01f; g.MaximumShakeValue = 0.05f; });
            Create<TurnOnTheSun>(t => { t.TheSun = sun; t.DistanceToActivate = 25; t.SunLightIntensity = 1.5f; });
            Frames(1);
            var player = Runner("Player", 0).transform;

            // At 19.9 the shake is off. At 22.5, a quarter of the way from 20 to 30, the intensity
            // is 0.01 + 0.25 × 0.04 = 0.02. At 30 the shake stops and keeps 0.02, and the sun, due
            // at 25, is at 1.5.
            foreach (var (x, shaking, intensity, sunlight) in new[] { (19.9f, false, 0f, 1f), (22.5f, true, 0.02f, 1f), (30f, false, 0.02f, 1.5f) })
            {
                player.position = new Vector3(x, 0, 0);
                Frames(1);
                Assert.Equal(shaking, shaker.enabled);
                Assert.Equal(intensity, shaker._textureIntensity, 5);
                Assert.Equal(sunlight, sun.intensity);
            }
            // Lowering the intensity to 0.3 by hand sticks, so the sun is raised only once.
            sun.intensity = 0.3f;
            Frames(1);
            Assert.Equal(0.3f, sun.intensity);
        }

        [Fact]
        public void AFallenTutorialPlayerReturnsToTheCheckpointBehindIt()
        {
            var player = new GameObject("Player");
            Create<TutorialDeath>(t => t.Player = player);
            // Falls at x 190 and x 186 return the player to the nearest checkpoint behind it,
            // 186.72 or 137.27, at y 0.7. A fall to y -2 at x 150 is left in place.
            foreach (var (fall, back) in new[] { (new Vector3(190, -3, 0), new Vector3(186.72f, 0.7f, 0)), (new Vector3(186, -2.5f, 0), new Vector3(137.27f, 0.7f, 0)), (new Vector3(150, -2, 0), new Vector3(150, -2, 0)) })
            {
                player.transform.position = fall;
                // The player is deactivated first. A reset reactivates it, so activeSelf shows
                // whether one happened.
                player.SetActive(false);
                Frames(11);
                Assert.True(back == player.transform.position, $"{fall} -> {player.transform.position}");
                Assert.Equal(back != fall, player.activeSelf);
            }
        }

        [Fact]
        public void AFlickeringLightWaitsItsDelayThenKeepsEachStateItsTime()
        {
            var light = Create<FlickeringLight>(f => { f.gameObject.AddComponent<Light>(); f.Delay = 0.5f; f.OnFor = 0.3f; f.OffFor = 0.1f; }).GetComponent<Light>();
            var changes = new System.Collections.Generic.List<float>();
            for (var i = 0; i < 60; i++)
            {
                var was = light.enabled;
                Frames(1);
                if (light.enabled != was) changes.Add(Time.time);
            }
            // Each wait ends on the first frame at or past its time.
            Assert.Equal(4, changes.Count);
            var waits = new[] { changes[0], changes[1] - changes[0], changes[2] - changes[1], changes[3] - changes[2] };
            // After the delay the light goes off for 0.1 (OffFor), on for 0.3 (OnFor), then off
            // for 0.1. The first wait, measured from time 0, comes out near 0.52 rather than
            // exactly 0.5.
            Assert.All(waits.Zip(new[] { 0.52f, 0.1f, 0.3f, 0.1f }), w => Assert.InRange(w.First, w.Second - 0.001f, w.Second + 0.021f));
        }

        [Fact]
        public void ThePlatformerControlHandsOnCrouchAndALatchedJump()
        {
            var body = Platformer().GetComponent<Rigidbody>();
            // At timeScale 0.5, with crouch held and the axis at -1, the x velocity is asserted at
            // -3.6.
            Time.timeScale = 0.5f;
            EngineHost.SetAxis("Horizontal", -1);
            EngineHost.SetKey(KeyCode.LeftControl, true);
            Frames(3);
            // Jump is held for one frame and released. The vertical velocity is still 0 a frame
            // after the release and reaches 7 to 8 on the next, so the press is kept until the
            // character uses it.
            EngineHost.SetButton("Jump", true);
            Frames(1);
            EngineHost.SetButton("Jump", false);
            Frames(1);
            Assert.Equal(0, body.velocity.y);
            Frames(1);
            Assert.Equal(-3.6f, body.velocity.x, 4);
            Assert.InRange(body.velocity.y, 7, 8);
        }
    }
}
