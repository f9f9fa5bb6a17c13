/*
 * Checks the player's run state against GlobalControl: three levels are played in freshly loaded
 * scenes with tokens, score, distance, jumps and deaths, and a relaunch then reads the totals back
 * from the save. The XP tests drive PlayerXP straight through AddXP and read its rank bounds, its
 * progress fraction and the doubling that XPMultiplier sets.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerStateTests : EngineTest
    {
        private static void Collect(State.PlayerState state, int tokens)
        {
            for (var i = 0; i < tokens; i++) state.TokensCollected();
        }

        /// <summary>
        /// Each level runs in a newly loaded empty scene while the same PlayerState is kept across
        /// the loads, so the frames run here are the time a level lasts.
        /// </summary>
        private static void Zone(int frames)
        {
            EngineHost.RegisterScene("Zone", () => { });
            EngineHost.LoadScene("Zone");
            Frames(frames);
        }

        [Fact]
        public void LevelEndBanksTokensWithTheSessionAndTokenMultipliersAndAddsEachLevelToTheTotals()
        {
            var control = StartGame();
            var data = control.GetPlayerData();
            (data.TotalScore, data.TotalDistanceRun, data.TotalTokensCollected) = (4821, 5678, 1320);
            var state = control.CurrentPlayerState;

            Zone(50);
            Collect(state, 10);
            state.ChangeScore(100);
            state.UpdateDistanceRun(50);
            state.StartJump(0);
            state.PlayerDied();
            // The first level banks all 10 tokens as they are. Ending it with true then raises the
            // session multiplier to 1.1 and the session zone to 2, and empties the level's token
            // count.
            state.LevelEnd(true);
            Assert.Equal(10, control.TokenBalance);
            Assert.Equal(1.1, state.SessionMultiplier, 6);
            Assert.Equal(2, state.SessionZone);
            Assert.Equal(100, state.SessionScore);
            Assert.Equal(0, state.LevelTokenCount);

            control.TokenBalance += 47;
            Zone(100);
            Collect(state, 10);
            state.StartJump(0);
            state.LevelEnd(true);
            // The 47 added by hand make 57, and 10 tokens at the 1.1 session multiplier add 11.
            Assert.Equal(57 + 11, control.TokenBalance);

            control.GetTokenMultiplier = true;
            Zone(25);
            Collect(state, 10);
            state.PlayerDied();
            state.LevelEnd(false);
            // With the token multiplier on, 10 tokens add 24. Ending with false sets the session
            // multiplier, zone and score back to 1.0, 1 and 0.
            Assert.Equal(68 + 24, control.TokenBalance);
            Assert.Equal(1.0, state.SessionMultiplier, 6);
            Assert.Equal(1, state.SessionZone);
            Assert.Equal(0, state.SessionScore);

            EngineHost.Reset();
            var saved = StartGame().GetPlayerData();
            Assert.Equal(92, saved.TokenBalance);
            // The totals grow by this run's 100 score and 50 distance, and by the 45 tokens banked
            // (10 + 11 + 24) rather than the 30 collected. The 3.5 time played is the 175 frames
            // at 0.02 s each.
            Assert.Equal((4921, 5728, 1365), (saved.TotalScore, saved.TotalDistanceRun, saved.TotalTokensCollected));
            Assert.Equal((3, 2, 2), (saved.TotalZones, saved.TotalJumps, saved.TotalDeaths));
            Assert.Equal(3.5, saved.TimePlayed, 3);
            Assert.Equal(50, saved.FurthestDistance, 6);
            Assert.Equal(4, saved.FurthestZone);
        }

        [Fact]
        public void EachRankHasAWidthAndTheNextGainStaysInIt()
        {
            var xp = StartGame().CurrentPlayerState.PlayerXP;

            // 250 XP lands on a boundary: level 1 starts at 250 and is 332 wide, so progress
            // through it is 0.
            xp.AddXP(250);
            Assert.Equal(1, xp.CurrentLevel);
            Assert.Equal(250, xp.XPForStartOfLevel);
            Assert.Equal(250 + 332, xp.MaxXPForCurrentLevel);
            Assert.Equal(0f, xp.CalculatePercentageThroughCurrentLevel());

            xp.AddXP(10);
            Assert.Equal(1, xp.CurrentLevel);
            Assert.Equal(10f / 332, xp.CalculatePercentageThroughCurrentLevel(), 5);

            // 250 + 10 + 322 = 582 reaches level 2, which is 442 wide. LevelsGained lists every
            // level reached.
            xp.AddXP(322);
            Assert.Equal(2, xp.CurrentLevel);
            Assert.Equal(582 + 442, xp.MaxXPForCurrentLevel);
            Assert.Equal(new[] { 1, 2 }, xp.LevelsGained);
        }

        [Fact]
        public void DoubleXPDoublesEveryGain()
        {
            var control = StartGame();
            control.XPMultiplier = true;
            var xp = control.CurrentPlayerState.PlayerXP;

            // With XPMultiplier set, a gain of 50 counts as 100 in both the total and the session
            // XP.
            xp.AddXP(50);

            Assert.Equal(100f, xp.TotalXP);
            Assert.Equal(100f, xp.SessionXP);
        }
    }
}
