/*
 * Tests the social network manager's login, friend list, first-name lookup, invites and result
 * sharing. Each test seeds a local account through SignInAccount before calling the manager. The
 * assertions read back the manager's own fields and the FB.Posts and FB.Requests lists to see what
 * each call did.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace IxvoRo.Tests
{
    public class SocialTests
    {
        /// <summary>
        /// Gives each test the same start. FB is cleared and then seeded with account 100 and
        /// friends 200 and 300, and the manager is started last, so no account from an earlier test
        /// carries over.
        /// </summary>
        private static void SignInAccount()
        {
            Game.Start();
            FB.Reset();
            FB.SetLocalAccount("100", "Ann", new Dictionary<string, string> { { "200", "Bob" }, { "300", "Cid" } });
            SocialNetworkManager.Start();
        }

        [Fact]
        public void Login_LoadsOwnName_AndFailsWithoutAccount()
        {
            SignInAccount();
            bool? bResult = null;

            SocialNetworkManager.Login(true, false, true, result => bResult = result);
            Assert.True(bResult);
            Assert.Equal("Ann", SocialNetworkManager.mFBSelfName);

            // Clearing FB after the first login removes the seeded account, so the second login's
            // callback must get false.
            FB.Reset();
            SocialNetworkManager.Login(true, false, false, result => bResult = result);
            Assert.False(bResult);
        }

        [Fact]
        public void Ranking_GivesFriends_TheirFirstNames_AndInvites()
        {
            SignInAccount();
            // No callback is passed here; the calls below rely only on the logged-in state this
            // leaves.
            SocialNetworkManager.Login(false, false, false, null);
            List<string> friends = null;
            string szName = null;
            bool bInvited = false;

            SocialNetworkManager.FriendList(list => friends = list);
            SocialNetworkManager.FBFirstName("300", (id, name) => szName = name);
            SocialNetworkManager.InviteFriend("Play with me", result => bInvited = result);

            Assert.Equal(new[] { "200", "300" }, friends);
            Assert.Equal("Cid", szName);
            Assert.Equal("Cid", SocialNetworkManager.GetFriendInfo()["300"].firstName);
            Assert.True(bInvited);
            Assert.Equal(new[] { "Play with me" }, FB.Requests);
        }

        [Fact]
        public void ShareResult_PostsThroughFacebook_OrAsksHowToLogIn()
        {
            Game.Restart();
            SignInAccount();
            GameInstance.Instance.Player.FacebookID = "100";

            SocialNetworkManager.ShareResult();
            Assert.Single(FB.Posts);
            Assert.StartsWith("/me/feed: " + Localization.Get("ShareMessage"), FB.Posts[0]);

            // An empty FacebookID sends ShareResult down its other branch. Instead of posting, it
            // instantiates the ChooseToLogin prefab registered just above, and Unity names the
            // copy with a (Clone) suffix.
            GameInstance.Instance.Player.FacebookID = string.Empty;
            Host.AddResource("Prefabs/NewUI/ChooseToLogin", new GameObject("ChooseToLogin"));
            SocialNetworkManager.ShareResult();
            Assert.NotNull(GameObject.Find("ChooseToLogin(Clone)"));
        }
    }
}
