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

        [Fact]
        public void LevelEndBanksTokensWithTheSessionAndTokenMultipliers()
        {
            var control = StartGame();
            var state = control.CurrentPlayerState;

            Collect(state, 10);
            state.ChangeScore(100);
            state.UpdateDistanceRun(50);
            state.LevelEnd(true);
            Assert.Equal(10, control.TokenBalance);
            Assert.Equal(1.1, state.SessionMultiplier, 6);
            Assert.Equal(2, state.SessionZone);
            Assert.Equal(100, state.SessionScore);
            Assert.Equal(0, state.LevelTokenCount);

            Collect(state, 10);
            state.LevelEnd(true);
            Assert.Equal(21, control.TokenBalance);

            control.GetTokenMultiplier = true;
            Collect(state, 10);
            state.LevelEnd(false);
            Assert.Equal(21 + 24, control.TokenBalance);
            Assert.Equal(1.0, state.SessionMultiplier, 6);
            Assert.Equal(1, state.SessionZone);
            Assert.Equal(0, state.SessionScore);

            EngineHost.Reset();
            var saved = StartGame().GetPlayerData();
            Assert.Equal(45, saved.TokenBalance);
            Assert.Equal(50, saved.FurthestDistance, 6);
            Assert.Equal(4, saved.FurthestZone);
        }

        [Fact]
        public void EachRankHasAWidthAndTheNextGainStaysInIt()
        {
            var xp = StartGame().CurrentPlayerState.PlayerXP;

            xp.AddXP(250);
            Assert.Equal(1, xp.CurrentLevel);
            Assert.Equal(250, xp.XPForStartOfLevel);
            Assert.Equal(250 + 332, xp.MaxXPForCurrentLevel);
            Assert.Equal(0f, xp.CalculatePercentageThroughCurrentLevel());

            xp.AddXP(10);
            Assert.Equal(1, xp.CurrentLevel);
            Assert.Equal(10f / 332, xp.CalculatePercentageThroughCurrentLevel(), 5);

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

            xp.AddXP(50);

            Assert.Equal(100f, xp.TotalXP);
            Assert.Equal(100f, xp.SessionXP);
        }
    }
}
