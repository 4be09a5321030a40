/*
 * Checks the player profile store end to end. It covers the file written at start-up, the backup
 * of the previous file kept on each save, and a non-ASCII nickname surviving a save and load.
 * Loading under another device identifier must throw and leave no player, and a truncated file
 * must be replaced at start-up by a fresh profile. A second test checks that only the three best
 * scores are kept while experience adds up every score.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace IxvoRo.Tests
{
    public class PlayerProfileTests
    {
        [Fact]
        public void NewProfile_SavesEncrypted_LoadsBack_KeepsBackup_AndNeedsItsDevice()
        {
            Game.Restart();
            GameInstance game = GameInstance.Instance;
            string szPath = game.PlayerProfilePath;
            // Bytes written at start-up; the next save must leave exactly these in the backup
            // file.
            byte[] first = File.ReadAllBytes(szPath);

            Assert.True(game.LoadPlayerProfile());
            game.Player.NickName = "王小明";
            Assert.True(game.SavePlayerProfile());
            Assert.Equal(first, File.ReadAllBytes(szPath + ".backup"));
            Assert.True(game.LoadPlayerProfile());
            Assert.Equal("王小明", game.Player.NickName);

            string szDevice = Host.DeviceUniqueIdentifier;
            Host.DeviceUniqueIdentifier = "another-device";
            try
            {
                // Under another device identifier the load throws and clears Player rather than
                // keeping the old one.
                Assert.Throws<Exception>(() => game.LoadPlayerProfile());
                Assert.Null(game.Player);
            }
            finally
            {
                Host.DeviceUniqueIdentifier = szDevice;
                // Reloads under the real identifier so the steps below and later tests have a
                // player again.
                game.LoadPlayerProfile();
            }

            // A truncated file: the start-up load gives a new profile and saves it.
            File.WriteAllBytes(szPath, first[..^1]);
            game.LoadAssetData();
            // ID "0" marks the fresh, unregistered profile that start-up made in place of the
            // unreadable file.
            Assert.Equal("0", game.Player.ID);
            Assert.True(game.LoadPlayerProfile());
        }

        [Fact]
        public void AddPlayerScore_KeepsBestThreeAndPoints_ClearKeepsScores()
        {
            Game.Restart();
            GameInstance game = GameInstance.Instance;
            foreach (int iScore in new[] { 50, 120, 80, 30 })
            {
                game.AddPlayerScore(iScore);
            }
            Assert.True(game.LoadPlayerProfile());
            // Of four scores only the best three stay, so 30 drops out; experience is the sum of
            // all four, 50 + 120 + 80 + 30 = 280.
            Assert.Equal(new[] { 120, 80, 50 }, game.Player.PastScores);
            Assert.Equal(280, game.Player.Experiences);

            game.ClearAccumulatedPlayerScore();
            Assert.True(game.LoadPlayerProfile());
            Assert.Equal(0, game.Player.Experiences);
            Assert.Equal(new[] { 120, 80, 50 }, game.Player.PastScores);
        }
    }
}
