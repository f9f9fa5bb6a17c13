/*
 * Checks what GlobalControl keeps across launches and scenes. Balances and flags survive
 * EngineHost.Reset, and a second GlobalControl from a reloaded scene is removed while the first
 * stays. ResetProgress clears the save and reloads, and an unreadable save file is replaced.
 */
using System.IO;
using Base;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartAndSaveTests : EngineTest
    {
        [Fact]
        public void BalancesAndFlagsSurviveTheNextLaunch()
        {
            var control = StartGame();
            control.TokenBalance = 120;
            control.FusionCellBalance = 4;
            control.PlayedTutorial = true;

            EngineHost.Reset();
            var next = StartGame();

            // The next StartGame makes a new GlobalControl, which becomes Instance and reads the
            // saved balances and flag.
            Assert.NotSame(control, next);
            Assert.Same(next, GlobalControl.Instance);
            Assert.Equal(120, next.TokenBalance);
            Assert.Equal(4, next.FusionCellBalance);
            Assert.True(next.PlayedTutorial);
        }

        [Fact]
        public void OneGlobalControlLivesAcrossScenes()
        {
            var built = new System.Collections.Generic.List<GlobalControl>();
            EngineHost.RegisterScene("MenuScreen", () => built.Add(new GameObject("GlobalControl").AddComponent<GlobalControl>()));
            EngineHost.LoadScene("MenuScreen");
            EngineHost.LoadScene("MenuScreen");
            Frames(1);

            // By the frame, the second load's GlobalControl is destroyed, which Unity's null
            // comparison reports. The first remains Instance.
            Assert.Same(built[0], GlobalControl.Instance);
            Assert.True(built[0] != null);
            Assert.True(built[1] == null);
        }

        [Fact]
        public void ResetProgressLeavesAFreshSaveAndReloadsTheScene()
        {
            EngineHost.RegisterScene("MenuScreen", () => new GameObject("GlobalControl").AddComponent<GlobalControl>());
            EngineHost.LoadScene("MenuScreen");
            var control = GlobalControl.Instance;
            control.TokenBalance = 500;
            PlayerPrefs.SetString("PlayDate", "01/01/2020 00:00:00");

            control.ResetProgress();
            Frames(1);

            // ResetProgress destroys the running control and reloads the scene, whose new
            // GlobalControl starts at zero. The PlayDate preference is emptied as well.
            Assert.True(control == null);
            Assert.NotNull(GlobalControl.Instance);
            Assert.Equal(0, GlobalControl.Instance.TokenBalance);
            Assert.Equal("", PlayerPrefs.GetString("PlayDate"));
        }

        [Fact]
        public void AnUnreadableSaveIsReplacedByACleanOne()
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(SaveFile, "not a save");

            var control = StartGame();

            // The bad text loads as a zero balance, and the next save overwrites it so that the
            // balance of 7 is read back.
            Assert.Equal(0, control.TokenBalance);
            control.TokenBalance = 7;
            EngineHost.Reset();
            Assert.Equal(7, StartGame().TokenBalance);
        }
    }
}
