/*
 * Tests of the game's helper components and managers. Each test first calls Game.Start, which
 * builds the shared game once per run, and then drives frames or game time through Host. Most
 * tests put back what they change (screen size, language, audio clips, data paths, the operating
 * system string) so later tests see the same state. Player-setting changes are made inside a
 * ScreenTests.Profile scope. Ad and recording checks read what BannerView, Chartboost,
 * Advertisement and Everyplay record, resetting them first where the counts are checked exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ChartboostSDK;
using GoogleMobileAds.Api;
using IxvoRo.Platform_All.Advertisement;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Op = GameControllerHelper.AudioPlaybackOperation;

namespace IxvoRo.Tests
{
    public class HelperTests
    {
        [Fact]
        public void PfLoadingScript_FillGoesUpOverTheDurationThenBackInverted()
        {
            Game.Start();
            GameObject go = new GameObject("pfLoading");
            pfLoadingScript loading = go.AddComponent<pfLoadingScript>();
            UISprite fill = ScreenTests.Part<UISprite>(go, "SpriteFG");
            loading.Init(1f);
            Host.Run(0.5f, false);
            Assert.InRange(fill.fillAmount, 0.45f, 0.55f);
            Assert.False(fill.invert);
            Host.Run(0.8f, false);
            Assert.InRange(fill.fillAmount, 0.6f, 0.8f);
            Assert.True(fill.invert);
            // The object is destroyed because every later test in the run shares this scene.
            UnityEngine.Object.Destroy(go);
        }

        [Fact]
        public void ControllingCameraAspect_LetterboxesNarrowerScreens_PillarboxesWiderOnes()
        {
            Game.Start();
            int iWidth = Screen.width, iHeight = Screen.height;
            // Both expected rects keep a 16:9 view. At 1024×768 (aspect 1.333) the view is 1024
            // wide and 576 high, so the height is 0.75 and y is (1 − 0.75)/2 = 0.125. At 2000×1000
            // (aspect 2) the width is 1.778/2 = 0.889 and x is (1 − 0.889)/2 = 0.056.
            foreach ((int iW, int iH, string szRect) in new[] { (1024, 768, "0.000 0.125 1.000 0.750"), (2000, 1000, "0.056 0.000 0.889 1.000") })
            {
                Screen.SetResolution(iW, iH, true);
                GameObject go = new GameObject("Camera");
                Camera camera = go.AddComponent<Camera>();
                go.AddComponent<ControllingCameraAspectScript>();
                // One frame lets the new script run and set camera.rect before it is read.
                Host.Frame();
                Rect r = camera.rect;
                // Invariant formatting keeps '.' as the decimal separator on any machine culture,
                // and F3 rounds each field to three places, as in the expected strings.
                Assert.Equal(szRect, FormattableString.Invariant($"{r.x:F3} {r.y:F3} {r.width:F3} {r.height:F3}"));
                UnityEngine.Object.Destroy(go);
            }
            Screen.SetResolution(iWidth, iHeight, true);
        }

        [Fact]
        public void Sound_EffectsPlayOnlyWithSoundSettingsOn_MusicAlways()
        {
            Game.Start();
            GameControllerHelper helper = GameObject.Find("GameControllerHelper").GetComponent<GameControllerHelper>();
            // The clip is registered as a resource so both toggles have something to load from
            // Audios/Test.
            Host.AddResource("Audios/Test", new AudioClip());
            using (new ScreenTests.Profile())
            {
                // With SoundSettings off, a played effect must stay silent while the music still
                // plays. Each check comes after a frame.
                GameInstance.Instance.Player.SoundSettings = false;
                GameController.ToggleSoundEffect("Audios/Test", Op.Play);
                GameController.ToggleBGM("Audios/Test", Op.Play);
                Host.Frame();
                Assert.False(helper.SoundEffect.isPlaying);
                Assert.True(helper.BGM.isPlaying);
                GameInstance.Instance.Player.SoundSettings = true;
                GameController.ToggleSoundEffect("Audios/Test", Op.Play);
                Host.Frame();
                Assert.True(helper.SoundEffect.isPlaying);
                GameController.ToggleSoundEffect("Audios/Test", Op.Stop);
                GameController.ToggleBGM("Audios/Test", Op.Stop);
                Host.Frame();
                Assert.False(helper.SoundEffect.isPlaying || helper.BGM.isPlaying);
            }
            // The clips and the test resource are removed so later tests in the shared game don't
            // find them.
            helper.SoundEffect.clip = helper.BGM.clip = null;
            Host.AddResource("Audios/Test", null);
        }

        [Fact]
        public void Ads_BannerIsRenewedOnEachShow_ChartboostCaches_FullscreenUsesBothNetworks()
        {
            Game.Start();
            // BannerView keeps every banner it creates, so resetting it limits the count to this
            // test's two Show calls. The first of those banners must be destroyed once the second
            // is made.
            BannerView.Reset();
            BannerAdManager.Show();
            BannerAdManager.Show();
            Assert.Equal(2, BannerView.Created.Count);
            Assert.True(BannerView.Created[0].Destroyed);
            BannerAdManager.Hide();
            Assert.False(BannerView.Created[1].Shown);
            BannerAdManager.Unhide();
            Assert.True(BannerView.Created[1].Loaded && BannerView.Created[1].Shown);

            Chartboost.Reset();
            // Caching must ask Chartboost for exactly one location, "Game Over".
            ChartboostAdController.CacheAd();
            Assert.Equal(new[] { "Game Over" }, Chartboost.Cached);
            // Advertisement's show count is not reset, so only its growth is checked.
            int iUnityAds = Advertisement.Shown;
            // A fixed seed makes the ten fullscreen picks repeat from run to run. The test expects
            // both Unity Ads and Chartboost among them.
            UnityEngine.Random.seed = 7;
            for (int i = 0; i < 10; i++)
            {
                GameController.ShowFullscreenAd();
            }
            Assert.True(Advertisement.Shown > iUnityAds);
            Assert.NotEmpty(Chartboost.Shown);
        }

        [Fact]
        public void Everyplay_RecordsAndOpensSharingOnlyWithRecordSetting()
        {
            Game.Start();
            using (new ScreenTests.Profile())
            {
                // With RecordSetting off, starting a recording and asking for the last one must
                // neither record nor open the share dialog, though the score still goes into the
                // metadata.
                Everyplay.Reset();
                GameInstance.Instance.Player.RecordSetting = false;
                EveryplayManager.EveryPlayStartRecording();
                EveryplayManager.PlayLastRecord("1 Player", "120");
                Assert.False(Everyplay.IsRecording);
                Assert.Equal(0, Everyplay.ShareModalShown);
                Assert.Equal("120", Everyplay.Metadata["score"]);
                GameInstance.Instance.Player.RecordSetting = true;
                EveryplayManager.EveryPlayStartRecording();
                Assert.True(Everyplay.IsRecording);
                EveryplayManager.PlayLastRecord("1 Player", "130");
                Assert.Equal(1, Everyplay.ShareModalShown);
                EveryplayManager.EveryPlayStopRecording();
                Assert.False(Everyplay.IsRecording);

                // For this one call the reported operating system is an iOS 9.3 string, under
                // which SetAutoRecord(true) must return true. The old value is put back
                // afterwards.
                string szOS = Host.OperatingSystem;
                Host.OperatingSystem = "iPhone OS 9.3";
                Assert.True(EveryplayManager.SetAutoRecord(true));
                Host.OperatingSystem = szOS;
            }
        }

        [Fact]
        public void LanguageSelection_ListsTheTextLanguages_AChoiceChangesTheLanguage()
        {
            Game.Start();
            // The language choices are a UIPopupList on the GameControllerHelper object. Its items
            // must match Localization.knownLanguages in the same order.
            UIPopupList list = GameObject.Find("GameControllerHelper").GetComponent<UIPopupList>();
            string szLanguage = Localization.language;
            Assert.Equal(Localization.knownLanguages, list.items.ToArray());
            list.value = "TraditionalChinese";
            Assert.Equal("TraditionalChinese", Localization.language);
            Assert.Equal("結果", Localization.Get("Results"));
            // The starting language is restored for later tests.
            list.value = szLanguage;
            Assert.Equal(szLanguage, Localization.language);
        }

        [Fact]
        public void CLevelManager_LoadsTheLevels_GivesCurrentAndNext_AddExpReportsEachLevelReached()
        {
            Game.Start();
            CLevelManager levels;
            CLevel level;
            Assert.True(CLevelManager.Load(out levels));
            levels.GetCurrentLevel((int)CLevel.LVL_CAT.PLAYER, 1, out level);
            Assert.Equal("Apprentice", level.LevelText);
            levels.GetNextLevel((int)CLevel.LVL_CAT.PLAYER, 1, out level);
            Assert.Equal("Hunter 300", level.LevelText + " " + level.LevelConstraints["XP"]);
            levels.GetNextLevel((int)CLevel.LVL_CAT.PLAYER, 4, out level);
            Assert.Equal("Master", level.LevelText);

            List<string> reached = new List<string>();
            // Each case is (current level, XP value, XP gained, expected reports), and the
            // callback writes old>new, the level text and the next value. A step from level 3 to 4
            // reports empty text and -1, and gaining 49 from 50 reports nothing.
            foreach ((int iLevel, int iExp, int iGained, string szReached) in new[] { (0, 500, 150, "0>1 Hunter 300|0>2 Expert 600|0>3 Master 1000"), (3, 900, 100, "3>4  -1"), (0, 50, 49, "") })
            {
                reached.Clear();
                levels.AddExp((int)CLevel.LVL_CAT.PLAYER, iLevel, new Dictionary<string, KeyValuePair<int, int>> { { "XP", new KeyValuePair<int, int>(iExp, iGained) } }, (o, n, szText, iNext, rewards) =>
                {
                    reached.Add(o + ">" + n + " " + szText + " " + iNext);
                    return 0;
                });
                Assert.Equal(szReached, string.Join("|", reached));
            }
        }

        [Fact]
        public void CLevelManager_SaveWritesWhatLoadReads()
        {
            Game.Start();
            string szDataPath = Host.DataPath, szResources = Host.ResourcesFolder;
            string szFolder = Game.NewFolder();
            // Save writes under Resources/XML of Host.DataPath, so that folder is made first.
            Directory.CreateDirectory(Path.Combine(szFolder, "Resources", "XML"));
            try
            {
                CLevelManager levels;
                CLevel level;
                CLevelManager.Load(out levels);
                levels.GetCurrentLevel((int)CLevel.LVL_CAT.PLAYER, 2, out level);
                level.LevelText = "Tracker";
                level.LevelConstraints["XP"] = 250;
                Host.DataPath = szFolder;
                // Saving twice gives the second save an existing file, and the test then expects
                // Game_HouseKeep.xml.backup to be present.
                levels.Save();
                levels.Save();
                Assert.True(File.Exists(Path.Combine(szFolder, "Resources", "XML", "Game_HouseKeep.xml.backup")));

                // Load now reads from the temporary Resources folder, so the edited text and XP
                // must come back with no rewards, while level 4's next entry is unchanged.
                Host.ResourcesFolder = Path.Combine(szFolder, "Resources");
                Assert.True(CLevelManager.Load(out levels));
                levels.GetCurrentLevel((int)CLevel.LVL_CAT.PLAYER, 2, out level);
                Assert.Equal("Tracker 250", level.LevelText + " " + level.LevelConstraints["XP"]);
                Assert.Empty(level.LevelRewards);
                levels.GetNextLevel((int)CLevel.LVL_CAT.PLAYER, 4, out level);
                Assert.Equal("Master", level.LevelText);
            }
            finally
            {
                // Both paths are shared by later tests, so they are restored even when an assert
                // fails.
                Host.DataPath = szDataPath;
                Host.ResourcesFolder = szResources;
            }
        }

        [Fact]
        public void WWWController_SerializeToFile_DeserializeFromFileReadsItBack()
        {
            Game.Start();
            string szPath = Path.Combine(Game.NewFolder(), "player.xml");
            // A profile with only its ID set goes to a fresh temporary file and must read back
            // with that ID.
            Game.Www.Serialize(szPath, true, new WelnoVioLib.CPlayerProfile { ID = "7" });
            Assert.True(WWWController.DeserializeFromFile(szPath, out WelnoVioLib.CPlayerProfile player));
            Assert.Equal("7", player.ID);
        }

        [Fact]
        public void GameInstance_LocalizedTokens_SetGetAndParse_OnlyForTheDeviceLanguage()
        {
            Game.Start();
            GameInstance game = GameInstance.Instance;
            // English acts as the device language here: setting it returns 0, and a second set
            // replaces the value. French returns 1 and stores nothing.
            Assert.Equal(0, game.SetLocalizedToken("English", "test.greet", "Hi"));
            Assert.Equal(0, game.SetLocalizedToken("English", "test.greet", "Hello"));
            Assert.Equal("Hello", game.GetLocalizedToken("English", "test.greet"));
            Assert.Equal(1, game.SetLocalizedToken("French", "test.greet", "Salut"));
            Assert.Equal(string.Empty, game.GetLocalizedToken("French", "test.greet"));
            // Parsing a comma-separated pair stores its first part, "Bye", under English.
            Assert.True(game.ParseLocalizedToken("Bye,再見", "test.bye"));
            Assert.Equal("Bye", game.GetLocalizedToken("English", "test.bye"));
            // An unknown key gives an empty string, not null.
            Assert.Equal(string.Empty, game.GetLocalizedToken("English", "test.none"));
        }
    }
}
