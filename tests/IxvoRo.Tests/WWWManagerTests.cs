/*
 * Runs WWWManager's server calls against Game.Server and checks both the callback values and what
 * the server then holds. Register gives most tests a fresh anonymous player under a random device
 * ID, so their IDs do not clash. StartUp runs the start-up state until the player is logged in on
 * the main screen. Tests that change shared settings save them first and restore them in finally,
 * so later tests see the old values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using WelnoVioLib;
using Xunit;

namespace IxvoRo.Tests
{
    public class WWWManagerTests
    {
        [Fact]
        public void StartUp_RegistersNewDevice_LogsInWithItsID_AndLogsInWhenAlreadyExist()
        {
            Game.Start();
            string szUdid = Host.DeviceUniqueIdentifier;
            try
            {
                // A new random device ID makes the first StartUp after the restart register a new
                // player rather than find an existing one.
                Host.DeviceUniqueIdentifier = Guid.NewGuid().ToString("N");
                Game.Restart();
                string szID = StartUp();
                Assert.Equal(Host.DeviceUniqueIdentifier, Game.Server.FindPlayer(szID).UDID);
                Assert.True(GameInstance.Instance.LoadPlayerProfile());
                Assert.Equal(szID, GameInstance.Instance.Player.ID);

                // Social IDs are set on the server and StartUp runs again, so the login must copy
                // the server's FacebookID and GoogleID into the local profile.
                Assert.True(Game.Ask<bool>(h => WWWManager.UpdatePlayer(szID, "bt", "fb-" + szID, "gp-" + szID, h.Invoke)));
                StartUp();
                Assert.Equal("fb-" + szID, GameInstance.Instance.Player.FacebookID);
                Assert.Equal("gp-" + szID, GameInstance.Instance.Player.GoogleID);
            }
            finally
            {
                Host.DeviceUniqueIdentifier = szUdid;
            }

            // A device the server knows, with a profile whose ID is still "0".
            Game.Restart();
            Assert.Equal(szUdid, Game.Server.FindPlayer(StartUp()).UDID);
        }

        [Fact]
        public void PostResult_MakesLeaderBoards_FriendsOnlyInFriendBoard_GuestsAnsweredFalse()
        {
            Game.Start();
            // The three players post 10, 30 and 20 on board 901. Only a and b get social IDs, and
            // the friend list below matches on those.
            string a = Register(), b = Register(), c = Register();
            Assert.True(Game.Ask<bool>(h => WWWManager.UpdatePlayer(a, "", "fa" + a, "", h.Invoke)));
            Assert.True(Game.Ask<bool>(h => WWWManager.UpdatePlayer(b, "", "fb" + b, "", h.Invoke)));
            Assert.True(Game.Ask<bool>(h => WWWManager.PostResult("901", a, "10", h.Invoke)));
            Assert.True(Game.Ask<bool>(h => WWWManager.PostResult("901", b, "30", h.Invoke)));
            Assert.True(Game.Ask<bool>(h => WWWManager.PostResult("901", c, "20", h.Invoke)));

            CLeaderBoardResult all = Game.Ask<CLeaderBoardResult>(h => WWWManager.GetLeaderBoard("901", a, 0, 10, true, h.Invoke));
            // The board runs from high score to low: b (30), c (20), a (10). That puts a at rank
            // 3.
            Assert.Equal(new[] { b, c, a }, all.PL.Select(r => r.PID.ToString()));
            Assert.Equal(3, all.RANK);
            List<string> friends = new List<string> { "fa" + a, "fb" + b };
            // c has an empty social ID and matches no entry in the list, so only b and a remain,
            // and a with 10 ranks 2.
            CLeaderBoardResult mine = Game.Ask<CLeaderBoardResult>(h => WWWManager.GetFriendLeaderBoard("901", a, friends, h.Invoke));
            Assert.Equal(new[] { b, a }, mine.PL.Select(r => r.PID.ToString()));
            Assert.Equal(2, mine.RANK);

            bool? bResult = null;
            // The handler is called directly here, and the false for ID 0 is already set when
            // PostResult returns.
            WWWManager.PostResult("901", "0", "99", r => { bResult = r; return Game.Done(); });
            Assert.False(bResult);
        }

        [Fact]
        public void PostMessageContent_ComesBackInGetMessages_AdvertisementSetsLinks()
        {
            Game.Start();
            GameInstance game = GameInstance.Instance;
            string[] links = { game.CompanyWeb, game.PetManiacAndroidMarket, game.PetManiacAppsStore, game.CarrotRushAndroidMarket, game.CarrotRushAppsStore, game.Player.ID };
            CultureInfo culture = CultureInfo.CurrentCulture;
            string id = Register();
            try
            {
                // The advertisement holds five keys mapped to 0 to 4 and runs from yesterday to
                // tomorrow, so GetMessages for now must return it.
                Dictionary<string, int> content = Enumerable.Range(0, 5).ToDictionary(i => "http://link" + i + ".example/", i => i);
                Assert.True(Game.Ask<bool>(h => WWWManager.PostMessageContent("0", 0, "0", "advertisement", "ad", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), "", content, h.Invoke)));
                List<CMessage> messages = Game.Ask<List<CMessage>>(h => WWWManager.GetMessages(WWWManager.MSG_NATURE.ALL, id, DateTime.Now, DateTime.Now, 0, 100, h.Invoke));
                Assert.Contains(messages, m => m.CTN.Name == "advertisement" && m.CTN.CLIST.Count == 5 && m.CTN.CLIST["http://link4.example/"] == 4);

                // Dates go as yyyy/MM/dd whatever the device's date separator.
                CultureInfo.CurrentCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
                CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator = ".";
                // This message ended yesterday, so it posts fine but must not come back.
                Assert.True(Game.Ask<bool>(h => WWWManager.PostMessageContent("0", 0, "0", "expired", "ad", DateTime.Today.AddDays(-3), DateTime.Today.AddDays(-1), "", content, h.Invoke)));
                messages = Game.Ask<List<CMessage>>(h => WWWManager.GetMessages(WWWManager.MSG_NATURE.ALL, id, DateTime.Now, DateTime.Now, 0, 100, h.Invoke));
                Assert.DoesNotContain(messages, m => m.CTN.Name == "expired");

                // Entering MainScreen with the new ID fetches the advertisement, which fills the
                // five link fields in key order. The last field is emptied first, so when it
                // becomes non-empty again the fetch has finished.
                game.Player.ID = id;
                game.CarrotRushAppsStore = string.Empty;
                GameController.ChangeState(GameControllerHelper.GameState.MainScreen);
                Assert.True(Game.Wait(() => game.CarrotRushAppsStore.Length > 0));
                Assert.Equal(content.Keys, new[] { game.CompanyWeb, game.PetManiacAndroidMarket, game.PetManiacAppsStore, game.CarrotRushAndroidMarket, game.CarrotRushAppsStore });
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                game.CompanyWeb = links[0];
                game.PetManiacAndroidMarket = links[1];
                game.PetManiacAppsStore = links[2];
                game.CarrotRushAndroidMarket = links[3];
                game.CarrotRushAppsStore = links[4];
                game.Player.ID = links[5];
            }
        }

        [Fact]
        public void UpdateAccountInfo_And_ConvertGamePoints_ReachTheServer()
        {
            Game.Start();
            string id = Register();
            // Nulls fill the fields not under test. Afterwards the server must hold the new first
            // name, and converting 50 points must leave the player at 50.
            Assert.True(Game.Ask<bool>(h => WWWManager.UpdateAccountInfo(id, "login" + id, "Ann", null, null, null, "bt", null, null, h.Invoke)));
            Assert.Equal("Ann", Game.Server.FindPlayer(id).FirstName);
            Assert.True(Game.Ask<bool>(h => WWWManager.ConvertGamePoints(id, "50", "bt", null, null, h.Invoke)));
            Assert.Equal(50, Game.Server.GetPoints(id));
        }

        [Fact]
        public void PlayerGameData_RandomPlayer_AndLuckyDraw_ComeBack()
        {
            Game.Start();
            string id = Register();
            // The timeline is the player ID followed by comma-ended values. GetPlayerGameData
            // takes no ID yet must return exactly this string.
            string szTimeline = id + ",3,5,8,";
            Assert.True(Game.Ask<bool>(h => WWWManager.PostPlayerGameData(id, 8, szTimeline, h.Invoke)));
            Assert.Equal(szTimeline, Game.Ask<string>(h => WWWManager.GetPlayerGameData(h.Invoke)));

            CPlayerProfile other = Game.Ask<CPlayerProfile>(h => WWWManager.RandomGetPlayer(h.Invoke));
            Assert.NotNull(Game.Server.FindPlayer(other.ID));

            CLuckyDrawResult draw = Game.Ask<CLuckyDrawResult>(h => WWWManager.RequestLuckyDraw(id, "1", DateTime.Now.ToString("yyyy/MM/dd"), h.Invoke));
            Assert.False(string.IsNullOrEmpty(draw.RewardName));
        }

        [Fact]
        public void NoServer_UpdatePlayerHandlerGetsFalse()
        {
            Game.Start();
            string id = Register();
            string szUrl = Game.Www.RemoteServerURL;
            try
            {
                // An address where no server answers must give the handler false rather than
                // throw.
                Game.Www.RemoteServerURL = "127.0.0.2";
                Assert.False(Game.Ask<bool>(h => WWWManager.UpdatePlayer(id, "", "fb", "", h.Invoke)));
            }
            finally
            {
                Game.Www.RemoteServerURL = szUrl;
            }
        }

        // Runs StartUpUIController's flow until the main screen is back; gives the profile's ID.
        private static string StartUp()
        {
            // The flag is cleared first so that a login from an earlier run cannot satisfy the
            // wait below.
            GameInstance.Instance.Player.IsLoggedIntoServer = false;
            GameController.ChangeState(GameControllerHelper.GameState.StartUp);
            Assert.True(Game.Wait(() => GameInstance.Instance.Player.IsLoggedIntoServer && GameController.CurrentUIController is MainUIController));
            return GameInstance.Instance.Player.ID;
        }

        private static string Register()
        {
            // A new random device ID on each call registers a separate player and returns its
            // server ID.
            return Game.Ask<CPlayerProfile>(h => WWWManager.RegisterAnonymousPlayer(Guid.NewGuid().ToString("N"), h.Invoke)).ID;
        }
    }
}
