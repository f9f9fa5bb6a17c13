/*
 * Plays level runs through the engine host and checks the rocket's motion state, physics,
 * animator, the player state and the HUD and UX panels. Most tests start the game, load the
 * Mexicana level built by LevelTest and advance frames; a few build a single component with Create
 * instead. Input is set through EngineHost buttons, keys and touches before the frames meant to
 * react to it. Tests that edit the rocket prefab from RegisterPrefabs do so before Load, which
 * keeps the edits because it only registers prefabs when no player resource exists yet.
 */
using System;
using System.Linq;
using Animation;
using Base;
using Enums;
using Game.Managers;
using Levels.Collectables;
using Levels.Procedural;
using Motion.Player_Motion;
using Shop.Accessories.Bundle;
using State;
using UnityEngine;
using Xunit;
using static Base.StringLiterals;
using static Enums.BoomBotRunningStateEnum;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>Jobs 7 to 11: running, jumping, dying, the jetpack, pickups, the HUD and the in-run screens.</summary>
    public class LevelRunTests : LevelTest
    {
        /// <summary>
        /// True when the rocket's animator, on layer 0, is in a state named after any of the given
        /// clips; IsName is passed as the predicate for Array.Exists.
        /// </summary>
        private static bool Playing(params string[] clips) =>
            Array.Exists(clips, Rocket.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName);

        /// <summary>
        /// Instantiates a pickup or prefab on the run line at the given x; the default height of
        /// 1.5 matches the spawn points on the static platforms.
        /// </summary>
        private static GameObject Place(GameObject prefab, float x, float y = 1.5f) => Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

        [Fact]
        public void TheRocketRunsAndJumpsOnlyAfterLandingAndReleasing()
        {
            // StartGame comes first so that GlobalControl and the player state exist before the
            // level loads.
            StartGame();
            Load();
            Frames(20);
            var rocket = Rocket;
            // After 20 frames the rocket has run to about x 7 without any input.
            Assert.Equal(Running, Motion);
            Assert.InRange(rocket.transform.position.x, 6.9f, 7.1f);

            // The button is held, not tapped: the second half of this test depends on it still
            // being down after landing.
            EngineHost.SetButton(JumpStr, true);
            Frames(1);
            Assert.Equal(Jumping, Motion);
            // The upward speed comes from the JumpVelocity of 8 set on the prefab's PlayerMove.
            Assert.True(rocket.GetComponent<Rigidbody>().velocity.y > 7);
            Assert.True(Playing("Jump", "Jump2"));
            Frames(100);
            // Landing returns the motion state to Running, although the jump button is still held.
            Assert.Equal(Running, Motion);
            Assert.True(Playing("Run"));
            // Still one jump: holding the button through the landing must not start another one.
            Assert.Equal(1, State.LevelJumpNumber);
            Assert.InRange(State.SessionFurtherstJump, 15, 17);

            // Releasing first and letting one frame pass rearms the jump, and only then does the
            // touch start jump number two.
            EngineHost.SetButton(JumpStr, false);
            // Touch input is only read once TouchSupported is set, so it is enabled a frame before
            // the touch.
            EngineHost.TouchSupported = true;
            Frames(1);
            EngineHost.SetTouch(1);
            Frames(1);
            Assert.Equal(Jumping, Motion);
            Assert.Equal(2, State.LevelJumpNumber);
        }

        [Fact]
        public void ARunClipOfAnotherNameStillGivesWayToTheJump()
        {
            StartGame();
            // The first clip, "Run", is renamed before Load; Load sees the registered player and
            // does not rebuild it, so the rename reaches the loaded rocket.
            RegisterPrefabs().GetComponent<Animator>().runtimeAnimatorController.animationClips[0] = new AnimationClip("RunLoop");
            Load();
            Frames(20);
            Assert.True(Playing("RunLoop"));
            EngineHost.SetButton(JumpStr, true);
            Frames(1);
            Assert.True(Playing("Jump", "Jump2"));
        }

        [Fact]
        public void AStuckOrFallenRocketDiesAndARestartRebornsItOnAPlatformAhead()
        {
            StartGame();
            // A speed override of 0 keeps the rocket where it spawned, so it counts as stuck.
            var level = Load(c =>
            {
                c.OveridePlayerSpeed = true;
                c.PlayerSpeedOverride = 0;
            });
            var rocket = Rocket;
            var state = rocket.GetComponent<MotionState>();
            // At 145 frames it is still Running; within the next 10 it must be Dead.
            Frames(145);
            Assert.Equal(Running, state.GetMotionState);
            Frames(10);
            Assert.Equal(Dead, state.GetMotionState);
            Assert.False(rocket.activeSelf);
            // A dead rocket is deactivated and the camera is taken off its base.
            Assert.Null(Camera.main.transform.parent);

            level.Ux.Reload();
            Assert.Equal(Running, state.GetMotionState);
            Assert.True(rocket.activeSelf);
            // Reborn on the spawn point of the RestartPlatform ahead: the platform sits at x 90
            // and its spawn point at local (-7, 1.5), giving (83, 1.5).
            Near(new Vector3(83, 1.5f, 0), rocket.transform.position);
            Near(new Vector3(87, 3.5f, -10), Camera.main.transform.position);
            // The camera goes back under the character base, offset from the rocket by (4, 2,
            // -10).
            Assert.Equal(CharacterBaseStr, Camera.main.transform.parent.name);
            Frames(1);
            // Spawned lists what is under PrefabParent after the restart, in spawn order.
            Assert.Equal(new[] { 90f, -7f }, Placed("RestartPlatform").Select(p => p.x));
            Assert.Equal(new[] { "Ground", "Ground", "Ground", "Token", "Token", "Token", "RestartPlatform", "RestartPlatform", "EndPlatform", "Portal" },
                Spawned);

            // Moving the rocket far below the level is enough to kill it by falling within one
            // frame.
            rocket.transform.position = new Vector3(83, -50, 0);
            Frames(1);
            Assert.Equal(Dead, state.GetMotionState);
        }

        [Fact]
        public void FallsAndLetGoJumpsGetExtraGravity()
        {
            StartGame();
            // Gravity is off on the body, so each frame's change in vertical speed comes from
            // PlayerJumpMechanic alone.
            var body = Create<PlayerJumpMechanic>(j => j.gameObject.AddComponent<Rigidbody>().useGravity = false).GetComponent<Rigidbody>();
            // Each case gives a start speed, whether jump is held and the expected speed after one
            // 0.02 step. Falling at -1 gets four times gravity: -1 - 9.81·4·0.02 ≈ -1.785. Rising
            // at 2 with the button released gets plain gravity: 2 - 0.196 = 1.804. Rising with the
            // button held keeps 2.
            foreach (var (speed, held, after) in new[] { (-1f, false, -1 - 9.81f * 4 * 0.02f), (2f, false, 2 - 9.81f * 0.02f), (2f, true, 2f) })
            {
                body.velocity = new Vector3(0, speed, 0);
                EngineHost.SetButton(JumpStr, held);
                Frames(1);
                Assert.Equal(after, body.velocity.y, 4);
            }
        }

        [Fact]
        public void AnIdleCharacterPlaysIdleAndPicksAnIdleVariant()
        {
            StartGame();
            // Builds only an idle character: MotionState starts in Idle and the animator's Idle
            // state carries an IdleAnimationController.
            var animator = Create<CharactersAnimation>(c =>
            {
                c.gameObject.AddComponent<MotionState>().InitialState = Idle;
                var controller = new RuntimeAnimatorController();
                controller.stateMachineBehaviours["Idle"] = new System.Collections.Generic.List<StateMachineBehaviour> { new IdleAnimationController() };
                c.gameObject.AddComponent<Animator>().runtimeAnimatorController = controller;
            }).GetComponent<Animator>();
            // -1 lies outside the expected 0 to 11 range, so the later check shows that a variant
            // was picked.
            animator.SetInteger("IdleInt", -1);
            Frames(1);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            Assert.InRange(animator.GetInteger("IdleInt"), 0, 11);
        }

        [Fact]
        public void TheJetpackBurnsFuelToBoostWhileAnyIsLeftAndRechargesToTheMaximum()
        {
            StartGame();
            // PlayerJet is added to the prefab before Load so the loaded rocket has it.
            RegisterPrefabs().AddComponent<PlayerJet>();
            Load();
            Frames(10);
            var jet = Rocket.GetComponent<PlayerJet>();
            var body = Rocket.GetComponent<Rigidbody>();

            // Holding F fires the jet: over three frames the fuel drops to 973, upward speed stays
            // at 10, and the rocket counts as jumping.
            EngineHost.SetKey(KeyCode.F, true);
            Frames(3);
            Assert.Equal((973, 10), (jet.JetPackFuel, body.velocity.y));
            Assert.Equal(Jumping, Motion);
            // From 15, one frame burns 9, leaving 6, and the boost still holds the speed at 10.
            jet.JetPackFuel = 15;
            Frames(1);
            Assert.Equal((6, 10), (jet.JetPackFuel, body.velocity.y));
            Frames(1);
            // Once the fuel is down to 1 the boost stops and the rocket starts to slow.
            Assert.Equal(1, jet.JetPackFuel);
            Assert.True(body.velocity.y < 10);

            // After release the fuel refills by 1 a frame, so 1 becomes 3 after two frames.
            EngineHost.SetKey(KeyCode.F, false);
            Frames(2);
            Assert.Equal(3, jet.JetPackFuel);
            // A refill that would pass the maximum stops at MaxJetPackFuel.
            jet.JetPackFuel = 999.5f;
            Frames(1);
            Assert.Equal(PlayerJet.MaxJetPackFuel, jet.JetPackFuel);
        }

        [Fact]
        public void TheRocketPicksUpTokensUnlocksAndLettersAndTheSixthLetterLoadsTheBonusLevel()
        {
            var control = StartGame();
            var letters = SingleRocketLetterHolder.CreateHolder();
            // Four of the six letters are marked collected, so the E and T placed below are the
            // fifth and sixth.
            foreach (var letter in letters.Take(4)) letter.Collected = true;
            control.RocketLetterCollectables = letters;
            var level = Load();
            // The unlockable is a 1×1 trigger carrying an icon sprite, so both the player state
            // and the HUD can be checked for the same sprite.
            var unlock = Block("Spotlight", CollectableTag, 1, 1, true);
            unlock.AddComponent<LevelCollectableLite>().CollectableType = CollectableTypeEnum.LevelUnlockable;
            var icon = unlock.AddComponent<AccessoryUnlockConfig>().IconSprite = new Sprite();
            Place(unlock, 8);
            // "E" and "T" are the fifth and sixth resources that RegisterPrefabs names from
            // "ROCKET"; T is placed at x 70, further along the run.
            Place(Resources.Load<GameObject>(RocketLetterCollectableResourceStr + "/E"), 12);
            Place(Resources.Load<GameObject>(RocketLetterCollectableResourceStr + "/T"), 70);

            Frames(260);
            var state = State;
            // Three tokens give a score of 3 × 10 and token XP of 3 × 5 from the values set in
            // RegisterPrefabs; the XP total also holds two further 50s.
            Assert.Equal((3, 30, 3 * 5 + 50 + 50f), (state.LevelTokenCount, state.LevelScore, state.PlayerXP.TotalXP));
            Assert.Empty(Placed("Token"));
            Assert.Same(icon, state.AccessoryUnlocksForLevel.Single().FIconSprite);
            Assert.Same(icon, level.Hud.CollectedItemParent.GetComponentInChildren<Game.Scoring.LevelSummaryCollectableHolder>().CollactableImage.sprite);
            Assert.True(control.RocketLetterCollectables[4].Collected);
            // The HUD holders for letters 4 and 5 each have a Missing and a Collected child; E
            // shows Collected and T still shows Missing.
            Assert.Equal(new[] { false, true, true, false }, level.Hud.RocketCollectableLetters.Skip(4).SelectMany(l => l.Prefabs).Select(i => i.activeSelf));

            // Collecting the sixth letter ends the level into the loading scene with the bonus
            // level queued next.
            Frames(150);
            Assert.Equal(LoadingScene, EngineHost.ActiveScene);
            Assert.Equal(nameof(GameLevelType.Bonus), control.GetNextLevel());
            // The collected letters outlive a reset and a fresh StartGame.
            EngineHost.Reset();
            Assert.All(StartGame().RocketLetterCollectables, l => Assert.True(l.Collected));
        }

        [Fact]
        public void LeavingGroundAboveWhileFallingStartsAJump()
        {
            StartGame();
            // A lone player with PlayerCol and a box collider, moving down at 1 unit a second with
            // gravity off.
            var state = Create<MotionState>(c =>
            {
                c.gameObject.tag = PlayerTagStr;
                c.gameObject.AddComponent<PlayerCol>();
                c.gameObject.AddComponent<BoxCollider>();
                c.gameObject.AddComponent<Rigidbody>().velocity = Vector3.down;
            });
            state.GetComponent<Rigidbody>().useGravity = false;
            // The ledge lies just under the player, so the first frame puts it on ground and sets
            // Running.
            Place(Block("Ledge"), 0, 0.6f);
            Frames(1);
            Assert.Equal(Running, state.GetMotionState);
            // Sliding on down, the player leaves the ledge while falling, which sets Jumping.
            Frames(25);
            Assert.Equal(Jumping, state.GetMotionState);
        }

        [Fact]
        public void TheHudFollowsTheRunAndThePortalEndsTheZone()
        {
            var control = StartGame();
            var hud = Load().Hud;
            Frames(1);
            // After the first frame the zone shows "Z1" and the multiplier "1x".
            Assert.Equal(("Z1", "1x"), (hud.ZoneTextGO.text, hud.MultiplierTextGo.text));

            Frames(400);
            var state = State;
            // About 80 m after 400 frames; the distance bar is filled by that distance divided by
            // 600.
            Assert.InRange(state.LevelDistanceRun, 79.5, 80.5);
            Assert.Equal(("30", "3"), (hud.ScoreTextGo.text, hud.TokenTextGo.text));
            Assert.Equal((float)state.LevelDistanceRun / 600, hud.DistanceForeground.fillAmount, 3);

            // Running on into the portal ends the zone: the loading scene is active, the session
            // moves to zone 2, and tokens and score are added to the player data.
            Frames(300);
            Assert.Equal(LoadingScene, EngineHost.ActiveScene);
            // XP is the three tokens at 5 each plus 250 more.
            Assert.Equal((2, 1030, 3, 3 * 5 + 250f), (state.SessionZone, control.GetPlayerData().TotalScore, control.TokenBalance, state.PlayerXP.TotalXP));
            Assert.InRange(control.GetPlayerData().TotalDistanceRun, 110, 125);

            var next = Load().Hud;
            Frames(1);
            Assert.Equal("Z2", next.ZoneTextGO.text);
            state.AddLevelUnlockable(new GameObject().AddComponent<AccessoryUnlockConfig>());
            // Exactly one icon clone exists after adding an unlockable, and it sits under the new
            // level's HUD rather than the old one.
            Assert.Equal(new[] { next.CollectedItemParent.transform }, GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == "Icon(Clone)").Select(g => g.transform.parent));
        }

        [Fact]
        public void ADeathOpensTheGameOverViewAndStopsTimeAfterTheRunOn()
        {
            StartGame();
            var level = Load();
            // A 1×3 block tagged as a block stands in the rocket's path at x 15.
            Object.Instantiate(Block("Rock", BlockStr, 1, 3), new Vector3(15, 2, 0), Quaternion.identity);
            var state = Rocket.GetComponent<MotionState>();
            Frames(100);
            Assert.Equal(Dead, state.GetMotionState);
            Assert.True(level.Ux.GameOverPanel.activeSelf);
            Assert.Equal("CONTINUE\r\n (0)", level.GameOver.ExtraLifeConsumableTextDisabled.text);
            Assert.Equal("CollectableIconEmptyPrefab(Clone)", level.GameOver.AtRiskCollectablesPanel.transform.Cast<Transform>().Single().name);
            // At the moment of death the game over view is open but time still runs.
            Assert.Equal(1, Time.timeScale);

            Frames(250);
            // Some 250 frames later time has been stopped.
            Assert.Equal(0, Time.timeScale);

            level.Ux.PlayAgain();
            // Playing again is what records the death in the player data.
            Assert.Equal(1, GlobalControl.Instance.GetPlayerData().TotalDeaths);
        }

        [Fact]
        public void APauseHoldsStateChangesUntilResumedAndWinningStopsTime()
        {
            StartGame();
            var ux = Load().Ux;
            Frames(5);
            var state = Rocket.GetComponent<MotionState>();
            // The first call pauses: time stops and the pause panel shows.
            ux.PauseControl();
            Assert.Equal((0, true), (Time.timeScale, ux.PausePanel.activeSelf));
            // A death while paused must not open the game over view yet.
            state.UpdateMotionState(Dead);
            Frames(1);
            Assert.False(ux.GameOverPanel.activeSelf);

            // The second call resumes, and the held death shows up one frame later.
            ux.PauseControl();
            Assert.Equal((1, false), (Time.timeScale, ux.PausePanel.activeSelf));
            Frames(1);
            Assert.True(ux.GameOverPanel.activeSelf);

            // Winning stops time without showing the game over view.
            state.UpdateMotionState(Won);
            Frames(1);
            Assert.Equal((0, false), (Time.timeScale, ux.GameOverPanel.activeSelf));
        }

        [Fact]
        public void LeavingTheLevelRecordsItsEndAndGoesThroughLoading()
        {
            var control = StartGame();
            // Each case gives how the level is left, the level expected next (null allows any
            // GameLevelType) and whether the level's end is recorded. Recording clears the 10
            // points added to the level score; NextLevel leaves them at 10.
            foreach (var (leave, next, recorded) in new (Action<InGameUXManager>, string, bool)[]
                     {
                         (u => u.NextLevel(), null, false), (u => u.PlayAgain(), null, true),
                         (u => u.QuitToMainMenu(), MainMenuSceneName, true), (u => u.RestartLevel(), Name, true)
                     })
            {
                // A fresh level is loaded for every case, each one left through the loading scene.
                var ux = Load().Ux;
                Frames(1);
                State.ChangeScore(10);
                leave(ux);
                Frames(1);
                Assert.Equal(LoadingScene, EngineHost.ActiveScene);
                Assert.Equal(recorded ? 0 : 10, State.LevelScore);
                var primed = control.GetNextLevel();
                // The primed level is passed as the message so a failure shows what was queued.
                Assert.True(next == null ? Enum.IsDefined(typeof(GameLevelType), primed) : next == primed, primed);
            }
        }

        [Fact]
        public void TheUxPanelsHideAndShowOnI()
        {
            StartGame();
            var level = Load();
            foreach (var shown in new[] { false, true })
            {
                EngineHost.SetKey(KeyCode.I, true);
                Frames(1);
                EngineHost.SetKey(KeyCode.I, false);
                Frames(1);
                Assert.Equal(shown, level.Hud.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ARocketRebornWhereItStuckRunsOn()
        {
            StartGame();
            // A speed override of 0 leaves the rocket stuck so that it dies.
            var level = Load(c => { c.OveridePlayerSpeed = true; c.PlayerSpeedOverride = 0; });
            // A level distance of 20 places the level's end near the start before the rocket dies
            // and is reborn.
            GameObject.FindWithTag(LevelConfiguration).GetComponent<LevelSpawning>().LevelDistance = 20;
            Frames(155);
            level.Ux.Reload();
            Frames(1);
            Assert.Equal(Running, Motion);
        }
    }
}
