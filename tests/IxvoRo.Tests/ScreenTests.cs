/*
 * Checks the menu, login and result screens on hand-built panels. Each test makes a GameObject
 * tree with the components a panel reads, using Part to create any missing path. It lets a frame
 * pass so Start runs, then clicks through SendMessage("OnClick") and reads labels, game state and
 * the test server's records. Profile gives a test a copy of the player to change, and on dispose
 * puts the original back and saves it. Home and Registered bring the game to the main screen and
 * to a registered player. Store, ad and social libraries are driven through their test-side
 * counters and local accounts, which several tests reset before they end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using ChartboostSDK;
using IxvoRo.Platform_All;
using UnityEngine;
using UnityEngine.Advertisements;
using WelnoVioLib;
using Xunit;
using State = GameControllerHelper.GameState;

namespace IxvoRo.Tests
{
    public class ScreenTests
    {
        [Fact]
        public void MainPanel_ModeButtonsChangeTheState_OverlaysBlockTheMenu_BackQuitsOnlyWhileAllowed()
        {
            Game.Start();
            using Profile profile = new Profile();
            GameInstance.Instance.Player.RemoveAds = false;
            // Read before the menu is made; if the back button wasn't allowed before, it is
            // disallowed again at the end.
            bool bBack = GMEssentials.IsBackButtonAllowed();
            MainPanel menu = Menu();
            Assert.Equal("1 Player", menu.singleLabel.GetComponent<UILabel>().text);
            Host.PressKey(KeyCode.Escape);
            Host.Frame();
            // With only the menu open, Escape asks to quit; the flag is cleared by reflection so
            // later checks start from false.
            Assert.True(Host.QuitRequested);
            typeof(Host).GetProperty("QuitRequested").SetValue(null, false);

            Click(menu, "btn_setting");
            // With the settings overlay open, Escape no longer quits; SetClickAvailiable(true)
            // re-enables clicks before the next button.
            Click(menu, "btn_1player");
            Host.PressKey(KeyCode.Escape);
            Host.Frame();
            Assert.False(Host.QuitRequested);
            menu.SetClickAvailiable(true);
            Click(menu, "btn_ranking");
            Click(menu, "btn_1player");
            menu.SetClickAvailiable(true);
            Unibiller.Reset();
            // With the store reset, the IAP button opens the no-IAP panel. While that panel is
            // open the 1 Player button leaves the state at MainScreen, and its exit button closes
            // it.
            Click(menu, "btn_IAP");
            Assert.True(menu.IAPNOPanel.gameObject.activeSelf);
            Click(menu, "btn_1player");
            Assert.Equal(State.MainScreen, GameController.GetState());
            menu.ExitDialog.SendMessage("OnClick");
            Assert.False(menu.IAPNOPanel.gameObject.activeSelf);
            // Clears the store manager's private started flag and starts payment again, so the
            // store is set up anew for what follows.
            typeof(UnibillManager).GetField("m_bStarted", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            PaymentManager.InitPayment();

            foreach ((string szButton, State eState) in new[] { ("btn_1player", State.SinglePlayScreen), ("btn_2player", State.DoublePlayScreen), ("btn_Challenge", State.ChallengeMode) })
            {
                // The first pass uses this menu; after Home, menu is null, so each later pass
                // builds a new panel.
                Click(menu ?? Menu(), szButton);
                Assert.Equal(eState, GameController.GetState());
                Home();
                menu = null;
            }
            if (!bBack)
            {
                GMEssentials.DisallowBackButton();
            }
        }

        [Fact]
        public void LoginPanel_EmptyGuestNameReplaysTheTitle_ANameIsSavedAndSentWithTheAccount()
        {
            Game.Start();
            Registered();
            using (new Profile())
            {
                GameObject root = new GameObject("LoginPanel");
                LoginPanel panel = root.AddComponent<LoginPanel>();
                // Several fields below share one object wherever the test doesn't tell them apart.
                panel.inputPanel = Part<UIPanel>(root, "Input");
                panel.inputField = Part<UIInput>(root, "Input/Name");
                Part<UILabel>(root, "Input/Name");
                panel.GoBtn = Part<UIEventListener>(root, "Input/Go");
                panel.title = Part<UILabel>(root, "Input/Title");
                TweenScale title = Part<TweenScale>(root, "Input/Title");
                title.enabled = false;
                panel.buttonPanel = Part<UIPanel>(root, "Buttons");
                panel.GuestLogin = Part<UIEventListener>(root, "Buttons/Guest");
                panel.FBLogin = panel.GPLogin = panel.LikeBtn = panel.PMIcon = panel.GMBtn = Part<UIEventListener>(root, "Buttons/Other");
                panel.fbLogin = panel.gpLogin = panel.guestLogin = Part<UILabel>(root, "Buttons/Label");
                // After one frame Start has run and the input panel is hidden.
                Host.Frame();
                Assert.False(panel.inputPanel.gameObject.activeSelf);

                panel.GuestLogin.SendMessage("OnClick");
                Assert.True(panel.inputPanel.gameObject.activeSelf);
                Assert.False(panel.buttonPanel.gameObject.activeSelf);
                // Go with an empty name keeps the panel open and replays the title's scale tween.
                panel.GoBtn.SendMessage("OnClick");
                Assert.True(title.enabled);
                Assert.True(root.activeSelf);

                panel.inputField.value = "Bunny";
                int iLog = Host.Log.Count;
                panel.GoBtn.SendMessage("OnClick");
                Assert.False(root.activeSelf);
                // Waits for the result line this login logs, skipping entries written before the
                // click.
                Assert.True(Game.Wait(() => Host.Log.Skip(iLog).Contains("Result = True")));
                Assert.Equal("Bunny", Game.Server.FindPlayer(GameInstance.Instance.Player.ID).LoginID);
                PlayerProfile saved;
                // Reads the saved file back under this device's identifier to check that the name
                // reached the disk, not only memory.
                GameInstance.Instance.Deserialize(GameInstance.Instance.PlayerProfilePath, out saved, true, SystemInfo.deviceUniqueIdentifier);
                Assert.Equal("Bunny", saved.NickName);
            }
        }

        [Fact]
        public void ChooseToLoginPanel_GoogleOrFacebookLoginBindsTheAccount_ThenSharesAndCloses()
        {
            Game.Start();
            Registered();
            using (new Profile())
            {
                PlayerProfile player = GameInstance.Instance.Player;
                // Both social IDs are emptied so the chooser binds an account afresh.
                player.FacebookID = player.GoogleID = string.Empty;
                Host.SetLocalUser("gp-choose", "Gina");
                ChooseToLoginPanel panel = Chooser();
                panel.GPBtn.SendMessage("OnClick");
                // Unity's == treats a destroyed component as null, so this waits for the panel to
                // destroy itself.
                Assert.True(Game.Wait(() => panel == null));
                Assert.Equal("Gina", player.NickName);
                Assert.Equal("gp-choose", Game.Server.FindPlayer(player.ID).GP);

                // The post count is taken before, so the Facebook login must add exactly one
                // share.
                int iPosts = FB.Posts.Count;
                FB.SetLocalAccount("fb-choose", "Fay", null);
                panel = Chooser();
                panel.FBBtn.SendMessage("OnClick");
                Assert.True(Game.Wait(() => panel == null));
                Assert.Equal("fb-choose", player.FacebookID);
                Assert.Equal("fb-choose", Game.Server.FindPlayer(player.ID).FB);
                Assert.Equal(iPosts + 1, FB.Posts.Count);
            }
            // Local accounts are cleared after the using block has restored the profile.
            Host.SetLocalUser(null, null);
            FB.SetLocalAccount(null, null, null);
            FB.Logout();
        }

        [Fact]
        public void MainSceneUI_ShowsVersionAndCredits_StartButtonPlaysOnePlayer()
        {
            Game.Start();
            using (new Profile())
            {
                GameInstance.Instance.Player.RemoveAds = true;
                GameObject root = new GameObject("MainScene");
                MainSceneUI ui = root.AddComponent<MainSceneUI>();
                ui.mainPanel = Part<Transform>(root, "Main").gameObject;
                ui.blackCard = Part<Transform>(root, "BlackCard").gameObject;
                ui.versionLabel = Part<UILabel>(root, "Version");
                ui.copyRightLabel = Part<UILabel>(root, "CopyRight");
                CreditPanel credit = Part<CreditPanel>(root, "Credit");
                credit.creditTitle = Part<UILabel>(root, "Credit/Title");
                credit.gameTitle = Part<UILabel>(root, "Credit/Game");
                credit.creditContent = Part<UILabel>(root, "Credit/Content");
                // The credit panel's scale tween runs from zero and starts stopped, so the open
                // and close clicks below move its scale between 0 and 1.
                TweenScale tween = Part<TweenScale>(root, "Credit");
                tween.from = Vector3.zero;
                tween.enabled = false;
                ui.creditPanel = credit.gameObject;
                Host.Frame();
                Assert.Equal("ver " + CurrentBundleVersion.version, ui.versionLabel.text);
                Assert.StartsWith("COPYRIGHT", ui.copyRightLabel.text);
                Assert.False(ui.blackCard.activeSelf);
                Assert.Equal("Credits|IxvoRo|IxvoRo team", credit.creditTitle.text + "|" + credit.gameTitle.text + "|" + credit.creditContent.text);

                ui.CreditButtonClick();
                // The waits need the scale to reach exactly 1, then exactly 0.
                Assert.True(Game.Wait(() => credit.transform.localScale.x == 1f));
                ui.CreditCloseButtonClick();
                Assert.True(Game.Wait(() => credit.transform.localScale.x == 0f));
                ui.StartButtonClick();
                Assert.Equal(State.SinglePlayScreen, GameController.GetState());
            }
            // StartButtonClick left the single-player state; Home returns to the main screen for
            // the next test.
            Home();
        }

        [Fact]
        public void SinglePlayerResult_ShowsScoreBestScoresAndTotal_ButtonsReplayExitAndConvertThePoints()
        {
            Game.Start();
            Registered();
            using (new Profile())
            {
                PlayerProfile player = GameInstance.Instance.Player;
                // Past scores of -1 show as empty slots, as the one-line history after the first
                // result shows.
                Array.Fill(player.PastScores, -1);
                player.Experiences = 0;
                SinglePlayerResult result = Result();
                result.UpdateResult(120);
                // Each history line is a colour-tagged rank, ") " and the score, ending in \n\r;
                // best first after the second result.
                Assert.Equal("[FF4444]1[FF4444]) 120\n\r", Game.Text(result.ScoreHistory));
                result.UpdateResult(300);
                Assert.Equal("300", Game.Text(result.CurrentScore));
                Assert.Equal("[FF4444]1[FF4444]) 300\n\r[FF4444]2[FF4444]) 120\n\r", Game.Text(result.ScoreHistory));
                // The total adds both results, 120 + 300 = 420, from experience reset to 0.
                Assert.Equal("420", Game.Text(result.TotalScore));

                player.RemoveAds = false;
                // Counts ads shown through both libraries.
                Func<int> ads = () => Advertisement.Shown + Chartboost.Shown.Count;
                // An interstitial is cached before each click so one is ready to show.
                Chartboost.cacheInterstitial(CBLocation.GameOver);
                int iAds = ads();
                result.Replay.SendMessage("OnClick");
                // With ads on, replay shows exactly one ad and restarts single play; after
                // RemoveAds the exit shows none.
                Assert.Equal(iAds + 1, ads());
                Assert.Equal(State.SinglePlayScreen, GameController.GetState());
                Host.Run(0.5f, false);
                player.RemoveAds = true;
                Chartboost.cacheInterstitial(CBLocation.GameOver);
                Result().Exit.SendMessage("OnClick");
                Assert.Equal(iAds + 1, ads());
                Assert.Equal(State.MainScreen, GameController.GetState());
                Host.Run(0.5f, false);

                // A dialogue prefab with its text and dismiss button, registered at the path the
                // web manager loads it from and removed again after use.
                GameObject prefab = new GameObject("pfWWWDialogue");
                pfWWWDialogueScript script = prefab.AddComponent<pfWWWDialogueScript>();
                script.lblText = Part<UILabel>(prefab, "Text");
                script.bnDismiss = Part<UIEventListener>(prefab, "Dismiss").transform;
                Host.AddResource("Prefabs/WWW/pfWWWDialogue", prefab);
                result = Result();
                result.Convert.SendMessage("OnClick");
                pfWWWDialogueScript dialogue = Game.Www.WWWDialogueObject.GetComponent<pfWWWDialogueScript>();
                // Converting without a Facebook login shows this message and leaves experience
                // alone.
                Assert.Equal("Not logged in to Facebook yet.", dialogue.lblText.text);
                Host.Frame();
                dialogue.bnDismiss.SendMessage("OnClick");
                Assert.True(Game.Wait(() => dialogue == null));
                Host.AddResource("Prefabs/WWW/pfWWWDialogue", null);

                int iPoints = Game.Server.GetPoints(player.ID);
                FB.SetLocalAccount("fb-convert", "Cara", null);
                result.Convert.SendMessage("OnClick");
                // Once logged in, convert moves all 420 experience to the server's points and
                // binds the Facebook ID.
                Assert.True(Game.Wait(() => player.Experiences == 0));
                Assert.Equal(iPoints + 420, Game.Server.GetPoints(player.ID));
                Assert.Equal("fb-convert", Game.Server.FindPlayer(player.ID).FB);
            }
            FB.SetLocalAccount(null, null, null);
            FB.Logout();
            Home();
        }

        [Fact]
        public void TwoPlayerResult_MarksWinLoseOrDraw()
        {
            Game.Start();
            GameObject root = new GameObject("TwoPlayerResultPanel");
            // Kept inactive so none of the panel's Awake or Start runs; only UpdateResult is
            // exercised.
            root.SetActive(false);
            TwoPlayerResult result = root.AddComponent<TwoPlayerResult>();
            Transform[] marks = Array.ConvertAll(new[] { "P1Win", "P1Lose", "P1Draw", "P2Win", "P2Lose", "P2Draw" }, n => Part<UILabel>(root, n).transform);
            result.P1Win = marks[0];
            result.P1Lose = marks[1];
            result.P1Draw = marks[2];
            result.P2Win = marks[3];
            result.P2Lose = marks[4];
            result.P2Draw = marks[5];
            result.P1Score = Part<UILabel>(root, "P1Score").transform;
            result.P2Score = Part<UILabel>(root, "P2Score").transform;
            // For each pair exactly two of the six marks are active: 7:3 is a P1 win, 5:5 a draw
            // for both and 2:9 a P2 win.
            foreach ((int iP1, int iP2, string szShown) in new[] { (7, 3, "P1Win P2Lose"), (5, 5, "P1Draw P2Draw"), (2, 9, "P1Lose P2Win") })
            {
                result.UpdateResult(iP1, iP2);
                Assert.Equal(szShown, string.Join(" ", marks.Where(t => t.gameObject.activeSelf).Select(t => t.name)));
            }
            // After the last pair the scores read 2 and 9 and the lose mark reads LOSE.
            Assert.Equal("2:9 LOSE", Game.Text(result.P1Score) + ":" + Game.Text(result.P2Score) + " " + Game.Text(result.P1Lose));
            UnityEngine.Object.Destroy(root);
        }

        [Fact]
        public void FriendScrollView_ListsFriendsFromTheLeaderboard_OrInvitesWithNoFriends()
        {
            Game.Start();
            // Three players with Facebook IDs and scores; the local account's friends are only the
            // first two, so the stranger's 900 must not appear.
            Ranked("udid-ann", "fb-ann", 500);
            Ranked("udid-bob", "fb-bob", 300);
            Ranked("udid-stranger", "fb-stranger", 900);
            GameObject prefab = new GameObject("friendItem");
            FriendItem item = prefab.AddComponent<FriendItem>();
            item.Name = Part<UILabel>(prefab, "Name");
            item.Score = Part<UILabel>(prefab, "Score");
            item.Number = Part<UILabel>(prefab, "Number");
            item.Picture = Part<UITexture>(prefab, "Picture");
            Host.AddResource("Prefabs/NewUI/LeaderBoard/friendItem", prefab);
            // The social manager starts, then any earlier login is cleared before logging in with
            // two friends.
            SocialNetworkManager.Start();
            FB.Logout();
            FB.SetLocalAccount("fb-me", "Me", new Dictionary<string, string> { { "fb-ann", "Ann" }, { "fb-bob", "Bob" } });

            RankingPanel();
            MainPanel menu = Menu();
            FriendScrollView view = OpenRanking(menu);
            Assert.True(Game.Wait(() => view.FriendsGrid.childCount == 2));
            IEnumerable<FriendItem> rows = Enumerable.Range(0, 2).Select(i => view.FriendsGrid.GetChild(i).GetComponent<FriendItem>());
            // Rows come ordered by score, 500 then 300, each numbered and marked PT.
            Assert.Equal("NO. 1 500 PT Ann|NO. 2 300 PT Bob", string.Join("|", rows.Select(r => r.Number.text + " " + r.Score.text + " " + r.Name.text)));
            Assert.False(view.NoFriendsMsg.gameObject.activeSelf);

            FB.Logout();
            FB.SetLocalAccount("fb-me", "Me", null);
            // With no friends, the panel is opened twice, and each time shows the invite with an
            // empty grid.
            for (int i = 0; i < 2; i++)
            {
                view = OpenRanking(menu);
                Assert.True(Game.Wait(() => view.NoFriendsMsg.gameObject.activeSelf));
                Assert.True(view.BtnInvite.gameObject.activeSelf);
                Assert.Equal(0, view.FriendsGrid.childCount);
            }
            FB.SetLocalAccount(null, null, null);
            FB.Logout();
            // Null resources, so later tests don't load these prefabs.
            Host.AddResource("Prefabs/NewUI/LeaderBoard/friendItem", null);
            Host.AddResource("Prefabs/NewUI/RankingPanel", null);
        }

        /// <summary>
        /// Walks the slash-separated path from root, creating any missing child, and returns that
        /// object's T, adding one if absent. Calling it on one path with different T stacks
        /// components on one object, which the panels here rely on.
        /// </summary>
        internal static T Part<T>(GameObject root, string szPath) where T : Component
        {
            Transform t = root.transform;
            foreach (string szName in szPath.Split('/'))
            {
                Transform child = t.Find(szName);
                if (child == null)
                {
                    child = new GameObject(szName).transform;
                    child.parent = t;
                }
                t = child;
            }
            return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
        }

        internal static void Home()
        {
            // Half a second on either side of the state change, then waits until the main-menu
            // controller is current.
            Host.Run(0.5f, false);
            GameController.ChangeState(State.MainScreen);
            Host.Run(0.5f, false);
            Assert.True(Game.Wait(() => GameController.CurrentUIController is MainUIController));
        }

        private static void Registered()
        {
            // ID "0" marks a profile that hasn't registered; going through StartUp registers it
            // and ends at the main screen.
            if (GameInstance.Instance.Player.ID == "0")
            {
                GameController.ChangeState(State.StartUp);
                Assert.True(Game.Wait(() => GameController.CurrentUIController is MainUIController && GameInstance.Instance.Player.ID != "0"));
            }
        }

        private static void Click(MainPanel menu, string szButton)
        {
            // Array.Find gives null for an unknown name, so a misspelt button throws here.
            Array.Find(menu.buttons, b => b.name == szButton).SendMessage("OnClick");
        }

        private static MainPanel Menu()
        {
            // A UI Root is added only when the scene has none, so repeated calls don't stack them.
            if (GameObject.Find("UI Root") == null)
            {
                new GameObject("UI Root");
            }
            GameObject root = new GameObject("MainPanel");
            root.AddComponent<UIPanel>();
            MainPanel menu = root.AddComponent<MainPanel>();
            menu.singleLabel = Part<UILabel>(root, "Single").gameObject;
            // Every label the test doesn't read shares one object.
            menu.multiLabel = menu.challengeLabel = menu.settingLabel = menu.scoreLabel = menu.restoreLabel = menu.removeAdsLabel = Part<UILabel>(root, "Label").gameObject;
            // Each button gets a TweenScale beside its UIEventListener; IAPButton and
            // restoreButton are the sixth and seventh entries.
            menu.buttons = Array.ConvertAll(new[] { "btn_1player", "btn_2player", "btn_Challenge", "btn_ranking", "btn_setting", "btn_IAP", "btn_restore" }, n =>
            {
                Part<TweenScale>(root, n);
                return Part<UIEventListener>(root, n).gameObject;
            });
            menu.IAPButton = menu.buttons[5];
            menu.restoreButton = menu.buttons[6];
            menu.IAPNOPanel = Part<UIPanel>(root, "NoIAP");
            menu.ExitDialog = Part<UIEventListener>(root, "NoIAP/exitbtn");
            menu.NOIAPTitle = menu.NOIAPContent = Part<UILabel>(root, "NoIAP/Label");
            // One frame so the panel's Start runs before any click.
            Host.Frame();
            return menu;
        }

        private static ChooseToLoginPanel Chooser()
        {
            GameObject root = new GameObject("ChooseToLogin");
            ChooseToLoginPanel panel = root.AddComponent<ChooseToLoginPanel>();
            panel.GPBtn = Part<UIEventListener>(root, "GP");
            panel.FBBtn = Part<UIEventListener>(root, "FB");
            panel.title = panel.loginGoogle = panel.loginFacebook = Part<UILabel>(root, "Label");
            Host.Frame();
            return panel;
        }

        private static SinglePlayerResult Result()
        {
            GameObject root = new GameObject("SinglePlayerResultPanel");
            SinglePlayerResult result = root.AddComponent<SinglePlayerResult>();
            // Five buttons under Border, each with a TweenScale beside its listener, in the order
            // the fields below take them.
            Transform[] buttons = Array.ConvertAll(new[] { "btnReplay", "btnConvert", "btnScore", "btnExit", "btnVideo" }, n =>
            {
                Part<TweenScale>(root, "Border/" + n);
                return Part<UIEventListener>(root, "Border/" + n).transform;
            });
            result.Replay = buttons[0];
            result.Convert = buttons[1];
            result.Share = buttons[2];
            result.Exit = buttons[3];
            result.Video = buttons[4];
            result.VideoMask = Part<Transform>(root, "Border/Mask");
            result.CurrentScore = Part<UILabel>(root, "Border/Current").transform;
            result.ScoreHistory = Part<UILabel>(root, "Border/History").transform;
            result.TotalScore = Part<UILabel>(root, "Border/Total").transform;
            result.ShareLabel = Part<UILabel>(root, "Border/ShareLabel").transform;
            // Labels that no field points at, made at their paths under Border.
            foreach (string szPath in new[] { "TitleBorder/TitleLabel", "ScoreLabel", "HighScoreLabel", "TotalPointLabel", "btnConvert/Label", "btnScore/Label", "btnVideo/Label" })
            {
                Part<UILabel>(root, "Border/" + szPath);
            }
            Host.Frame();
            return result;
        }

        // The ranking panel's prefab, as MainPanel's ranking button loads it.
        private static void RankingPanel()
        {
            GameObject root = new GameObject("RankingPanel");
            FriendScrollView view = root.AddComponent<FriendScrollView>();
            view.NoFriendsMsg = Part<UILabel>(root, "NoFriends");
            view.LBInvite = Part<UILabel>(root, "Invite");
            view.LBFriendsTitle = Part<UILabel>(root, "Title");
            view.BtnInvite = Part<UIEventListener>(root, "BtnInvite").transform;
            view.FriendsGrid = Part<UIGrid>(root, "Grid").transform;
            view.NoFriendsMsg.gameObject.SetActive(false);
            view.LBInvite.gameObject.SetActive(false);
            view.BtnInvite.gameObject.SetActive(false);
            Host.AddResource("Prefabs/NewUI/RankingPanel", root);
        }

        private static FriendScrollView OpenRanking(MainPanel menu)
        {
            menu.SetClickAvailiable(true);
            Click(menu, "btn_ranking");
            Host.Frame();
            // The menu's newest child is taken as the ranking panel the click has just opened.
            return menu.transform.GetChild(menu.transform.childCount - 1).GetComponent<FriendScrollView>();
        }

        private static void Ranked(string szUdid, string szFB, int iScore)
        {
            // Registers through the web manager, sets the Facebook ID and posts the score to
            // leaderboard "23", asserting each step.
            string szID = Game.Ask<CPlayerProfile>(h => WWWManager.RegisterAnonymousPlayer(szUdid, h.Invoke)).ID;
            Assert.True(Game.Ask<bool>(h => WWWManager.UpdatePlayer(szID, string.Empty, szFB, string.Empty, h.Invoke)));
            Assert.True(Game.Ask<bool>(h => WWWManager.PostResult("23", szID, iScore.ToString(), h.Invoke)));
        }

        /// <summary>
        /// Plays the test on a copy of the player's profile and puts the original back (and saves it).
        /// </summary>
        internal sealed class Profile : IDisposable
        {
            /// <summary>
            /// Field initialisers run before the constructor body, so the original is held before
            /// Player is replaced.
            /// </summary>
            private readonly PlayerProfile m_hOld = GameInstance.Instance.Player;

            public Profile()
            {
                // A DataContract round trip through memory makes a new object graph, so the test's
                // changes don't reach the kept original.
                DataContractSerializer ser = new DataContractSerializer(typeof(PlayerProfile));
                MemoryStream stream = new MemoryStream();
                ser.WriteObject(stream, m_hOld);
                stream.Position = 0;
                GameInstance.Instance.Player = (PlayerProfile)ser.ReadObject(stream);
            }

            public void Dispose()
            {
                GameInstance.Instance.Player = m_hOld;
                // Saved so the file on disk matches the restored player again after a test has
                // saved its copy.
                GameInstance.Instance.SavePlayerProfile();
            }
        }
    }
}
