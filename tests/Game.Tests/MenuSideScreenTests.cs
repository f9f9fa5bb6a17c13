/*
 * Tests for the main menu's side screens, each built with the base Create helper and driven
 * through EngineHost. They cover the stats labels after one frame, community buttons that reward a
 * visit and open an app link and then a web link, a restart button that reloads the menu scene,
 * and the audio manager's volumes and first track. Every link the code asks to open appears in the
 * host log as an OpenURL line, and Opened reads these back in order.
 */
using System.Globalization;
using System.Linq;
using Base;
using Game.Managers;
using Game.Managers.MainMenu;
using Music;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Stats, community, settings and sound screens of the main menu (jobs 19-21).</summary>
    public class MenuSideScreenTests : EngineTest
    {
        /// <summary>
        /// A bare button whose click calls the handler, so EngineHost.Click goes the same way a
        /// player's click would.
        /// </summary>
        private static Button ButtonFor(UnityAction onClick)
        {
            var button = new GameObject("Button").AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        private static CommunityManager Community() => Create<CommunityManager>(c =>
        {
            c.FacebookButton = ButtonFor(c.ClickFacebookButton);
            c.InstagramButton = ButtonFor(c.ClickInstagramButton);
            c.TwitterButton = ButtonFor(c.ClickTwitterButton);
        });

        /// <summary>
        /// Substring(8) removes the "OpenURL " prefix, which is eight characters including the
        /// space.
        /// </summary>
        private static string[] Opened() =>
            EngineHost.Log.Where(l => l.StartsWith("OpenURL ")).Select(l => l.Substring(8)).ToArray();

        [Fact]
        public void StatsScreenShowsSavedTotalsAndBestsAsFormatted()
        {
            var data = StartGame().GetPlayerData();
            data.TotalTokensCollected = 321;
            data.TotalDistanceRun = 1234.6;
            data.TotalZones = 9;
            data.PlayerXP.TotalXP = 1234.5f;
            data.TotalScore = 4500;
            data.TimePlayed = 90125;
            data.MostTokens = 77;
            data.FurthestDistance = 250.2;
            data.FurthestZone = 3;
            data.FurthestJump = 12.7f;
            data.TotalJumps = 40;
            data.TotalDeaths = 6;
            // The current culture is given a comma decimal separator, while the expected texts use
            // points such as 1234.5XP, so the labels are expected not to depend on the current
            // culture.
            var culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = comma;
            try
            {
                var stats = Create<StatsManager>(s =>
                {
                    foreach (var field in typeof(StatsManager).GetFields().Where(f => f.FieldType == typeof(Text)))
                        field.SetValue(s, new GameObject(field.Name).AddComponent<Text>());
                });
                Frames(1);

                // Worked values: 90125 s is 25 h (90000 s) plus 125 s, which gives 2m 5s.
                // Distances round to whole metres, so 1234.6 becomes 1235m and 12.7 becomes 13m,
                // while XP keeps its one decimal.
                Assert.Equal(new[] { "321", "1235m", "9", "1234.5XP", "4500", "25hr 2m 5s", "77", "250m", "3", "13m", "40", "6" },
                    new[] { stats.TotalTokens, stats.Distance, stats.Zones, stats.XP, stats.Score, stats.TimePlayed, stats.MostTokens,
                        stats.FurthestDistance, stats.FurthestZone, stats.FurthestJump, stats.TotalJumps, stats.TotalDeaths }.Select(t => t.text));
            }
            finally
            {
                // The culture is restored in finally so that later tests do not inherit the comma
                // separator.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void EachCommunityPagePaysOnceIsRememberedAndOpensTheAppThenTheWeb()
        {
            var control = StartGame();
            var community = Community();
            Frames(1);

            // The second Facebook click must pay nothing: with three distinct pages visited the
            // balances come to 1000 tokens and 6 cells, and each button is disabled after its
            // visit.
            EngineHost.Click(community.FacebookButton);
            EngineHost.Click(community.FacebookButton);
            EngineHost.Click(community.InstagramButton);
            EngineHost.Click(community.TwitterButton);

            Assert.Equal(1000, control.TokenBalance);
            Assert.Equal(6, control.FusionCellBalance);
            Assert.False(community.FacebookButton.interactable || community.InstagramButton.interactable || community.TwitterButton.interactable);
            Assert.Equal(new[] { "fb://profile/0000000000000000", "instagram://user?username=sample_game_studio",
                "twitter://user?user_id=000000000" }, Opened());
            // App links open at once, and within 55 frames each visit's web link follows in the
            // same order.
            Frames(55);
            Assert.Equal(new[] { "https://www.facebook.com/SampleGameStudio", "https://www.instagram.com/sample_game_studio/",
                "https://twitter.com/sample_game_studio" }, Opened().Skip(3));

            // After Reset, the visited flags, the disabled buttons and the balance are all
            // expected to come back from saved state.
            EngineHost.Reset();
            control = StartGame();
            community = Community();
            Assert.True(control.FacebookVisited && control.InstagramVisited && control.TwitterVisited);
            Assert.False(community.FacebookButton.interactable || community.InstagramButton.interactable || community.TwitterButton.interactable);
            Assert.Equal(1000, control.TokenBalance);
        }

        [Fact]
        public void LeavingForTheAppSkipsTheWebAddressOfThatVisitOnly()
        {
            StartGame();
            var community = Community();
            Frames(1);

            EngineHost.Click(community.FacebookButton);
            // A pause and resume after the Facebook app link keeps that visit's web link from
            // opening, while the later Twitter visit still opens both of its links.
            EngineHost.Send(community.gameObject, "OnApplicationPause", true);
            EngineHost.Send(community.gameObject, "OnApplicationPause", false);
            Frames(55);
            EngineHost.Click(community.TwitterButton);
            Frames(55);

            Assert.Equal(new[] { "fb://profile/0000000000000000", "twitter://user?user_id=000000000",
                "https://twitter.com/sample_game_studio" }, Opened());
        }

        [Fact]
        public void RestartProgressClearsTheSaveAndReloadsTheScene()
        {
            SettingsManager settings = null;
            Button restart = null;
            EngineHost.RegisterScene(StringLiterals.MainMenuSceneName, () =>
            {
                new GameObject("GlobalControl").AddComponent<GlobalControl>();
                settings = new GameObject("Settings").AddComponent<SettingsManager>();
                settings.MusicSlider = new GameObject("Music").AddComponent<Slider>();
                settings.SFXSlider = new GameObject("SFX").AddComponent<Slider>();
                restart = ButtonFor(settings.RestartProgressClicked);
            });
            EngineHost.LoadScene(StringLiterals.MainMenuSceneName);
            Frames(1);
            GlobalControl.Instance.TokenBalance = 50;
            var before = settings;

            EngineHost.Click(restart);
            Frames(1);

            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // this shows that the reload replaced the settings manager built before it.
            Assert.True(before == null);
            Assert.True(settings != null);
            Assert.Equal(0, GlobalControl.Instance.TokenBalance);
        }

        [Fact]
        public void MusicStartsAtTheSavedVolumeAndMovedSlidersSaveAndSetTheirPlayers()
        {
            // The saved volumes are written before the manager is created, so they are already
            // there when it first reads them.
            PlayerPrefs.SetFloat("MasterMusicVolume", 0.3f);
            PlayerPrefs.SetFloat("SFXMusicVolume", 0.6f);
            var first = EngineHost.AddResource("Music/LevelMusic/First", new AudioClip("", 0.5f));
            EngineHost.AddResource("Music/LevelMusic/Second", new AudioClip("", 10f));
            AudioSource music = null;
            var audio = Create<AudioManager>(a =>
            {
                var player = new GameObject("Music");
                music = player.AddComponent<AudioSource>();
                player.AddComponent<MusicPlayer>();
                a.MusicPlayer = music;
                a.EffectsPlayer = new[] { new GameObject("Jump").AddComponent<AudioSource>(), new GameObject("Coin").AddComponent<AudioSource>() };
                a.MusicVolume = new GameObject("MusicSlider").AddComponent<Slider>();
                a.EffectsVolume = new GameObject("SFXSlider").AddComponent<Slider>();
            });
            Frames(1);

            Assert.Same(first, music.clip);
            Assert.True(music.isPlaying);
            Assert.Equal((0.3f, 0.6f), (audio.MusicVolume.value, audio.EffectsVolume.value));
            Assert.Equal(new[] { 0.3f, 0.6f, 0.6f }, new[] { music }.Concat(audio.EffectsPlayer).Select(s => s.volume));

            // No frame passes between moving the sliders and the checks, so each move is expected
            // to set the players' volumes and save the prefs at once.
            audio.MusicVolume.value = 0.8f;
            audio.EffectsVolume.value = 0.1f;
            Assert.Equal(new[] { 0.8f, 0.1f, 0.1f }, new[] { music }.Concat(audio.EffectsPlayer).Select(s => s.volume));
            Assert.Equal((0.8f, 0.1f), (PlayerPrefs.GetFloat("MasterMusicVolume"), PlayerPrefs.GetFloat("SFXMusicVolume")));

            Frames(30);
            Assert.True(music.isPlaying);
        }
    }
}
