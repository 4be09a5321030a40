/*
 * Checks that one restart leaves localization, the player profile file, the level table and the
 * achievement list loaded, reading each back through the game instance.
 */
using System.IO;
using IxvoRo.Platform_All;
using UnityEngine;
using Xunit;

namespace IxvoRo.Tests
{
    public class StartUpTests
    {
        [Fact]
        public void GameStart_BuildsGameInstance_WithTextProfileLevelsAndAchievements()
        {
            Game.Restart();

            Assert.Equal("English", Localization.language);
            Assert.Equal("Results", Localization.Get("Results"));
            string szProfile = GameInstance.Instance.PlayerProfilePath;
            Assert.True(File.Exists(szProfile));
            // The profile file must not contain the text PlayerProfile as plain text, yet it must
            // still load and give ID 0.
            Assert.DoesNotContain("PlayerProfile", File.ReadAllText(szProfile));
            Assert.True(GameInstance.Instance.LoadPlayerProfile());
            Assert.Equal("0", GameInstance.Instance.Player.ID);

            CLevel level;
            GameInstance.Instance.LevelManager.GetCurrentLevel((int)CLevel.LVL_CAT.PLAYER, 1, out level);
            Assert.Equal(100, level.LevelConstraints["XP"]);
            Assert.Contains(AchievementDataReader.achievements, a => a.Type == "combo");
        }
    }
}
