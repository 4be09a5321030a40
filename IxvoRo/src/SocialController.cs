/*
 * Wraps the Facebook SDK's sign-in, Graph API and app-request calls, plus a Soomla status update
 * for Google. Every Facebook answer arrives later in a callback. Each answer goes through
 * ParseAnswer, which gives null for an error or an empty reply, so failures turn into empty lists,
 * unchanged values or false results. FBFriendList and FBFirstName share the FBFriendInfo cache
 * through GetInfo. Login can start the name, picture and friend loads, which write the player's
 * own name and picture into SocialNetworkManager's static fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook;
using Soomla.Profile;

/// <summary>
/// The component behind SocialNetworkManager: Facebook sign-in, the player's name, picture and
/// friends, invites and shares, and sharing through Google. Friends' first names are kept in
/// FBFriendInfo.
/// </summary>
public class SocialController : MonoBehaviour
{
    /// <summary>
    /// These permissions are passed to FB.Login as one comma-separated string. The friends and
    /// posting calls below need them to be granted.
    /// </summary>
    private const string FB_SCOPE = "public_profile,user_friends,publish_actions";

    /// <summary>
    /// The cache is keyed by Facebook ID. This class only ever adds entries, so a name learned once
    /// stays for later lookups.
    /// </summary>
    public Dictionary<string, FBFriendInfo> FBFriendInfo = new Dictionary<string, FBFriendInfo>();

    /// <summary>
    /// Callers ask for Facebook alone (true, false, false); after a sign-in, the player's first
    /// name, picture and friends are loaded as the last three flags ask.
    /// </summary>
    public void Login(bool bFacebook, bool bGoogle, bool bTwitter, SocialDelegate.BOOL_DELEGATE loginCallBack,
                      bool loadSelfName, bool loadSelfPicture, bool loadFriend)
    {
        FB.Login(FB_SCOPE, (FBResult result) =>
        {
            // Success needs both an empty Error and the SDK reporting a logged-in user. An empty
            // Error on its own counts as a failed sign-in.
            bool bLoggedIn = string.IsNullOrEmpty(result.Error) && FB.IsLoggedIn;
            if (bLoggedIn)
            {
                if (loadSelfName)
                {
                    FB.API("/me?fields=id,first_name", HttpMethod.GET, OnSelfName);
                }
                if (loadSelfPicture)
                {
                    SocialNetworkManager.FBLoadPicture(FB.UserId, OnSelfPicture);
                }
                if (loadFriend)
                {
                    // With no callback, this request only fills the first names in FBFriendInfo.
                    FBFriendList(null);
                }
            }

            // The loads started above are not awaited, so this callback runs before any of them
            // can answer. Callers cannot count on mFBSelfName, the picture or the friend names
            // being set yet.
            if (null != loginCallBack)
            {
                loginCallBack(bLoggedIn);
            }
        });
    }

    /// <summary>
    /// Gives the friends' Facebook IDs, an empty list when Facebook does not answer.
    /// </summary>
    public void FBFriendList(SocialDelegate.FRIEND_LIST friendListCallBack)
    {
        FB.API("/me/friends", HttpMethod.GET, (FBResult result) =>
        {
            List<string> friends = new List<string>();
            // A failed request gives null here, so the callback gets an empty list.
            Dictionary<string, object> answer = ParseAnswer(result);
            if (null != answer && answer.ContainsKey("data"))
            {
                // The "data" value is cast to MiniJSON's shapes: a list of dictionaries, each with
                // an "id" key.
                foreach (object entry in (List<object>)answer["data"])
                {
                    Dictionary<string, object> friend = (Dictionary<string, object>)entry;
                    string szID = friend["id"].ToString();
                    friends.Add(szID);
                    // This overwrites any cached name. When an entry has no first_name it stores
                    // null, so a later FBFirstName call asks Facebook again.
                    GetInfo(szID).firstName = friend.ContainsKey("first_name") ? friend["first_name"].ToString() : null;
                }
            }

            if (null != friendListCallBack)
            {
                friendListCallBack(friends);
            }
        });
    }

    /// <summary>
    /// Answers from FBFriendInfo when the name is known, otherwise asks Facebook and keeps it.
    /// </summary>
    public void FBFirstName(string fbid, SocialDelegate.STRING_DELEGATE firstNameCallBack)
    {
        FBFriendInfo info = GetInfo(fbid);
        // A null or empty cached name counts as unknown.
        if (!string.IsNullOrEmpty(info.firstName))
        {
            if (null != firstNameCallBack)
            {
                firstNameCallBack(fbid, info.firstName);
            }
            return;
        }

        // Only one pending callback is kept per ID. If a second call comes before the answer, it
        // replaces this callback. The first answer then calls the latest callback and clears it,
        // so the other answer calls nothing.
        info.firstNameCallBack = firstNameCallBack;
        FB.API("/" + fbid + "?fields=first_name", HttpMethod.GET, (FBResult result) =>
        {
            Dictionary<string, object> answer = ParseAnswer(result);
            if (null != answer && answer.ContainsKey("first_name"))
            {
                // On a failed request the callback still runs, with whatever name was cached
                // before, possibly null.
                info.firstName = answer["first_name"].ToString();
            }

            SocialDelegate.STRING_DELEGATE callBack = info.firstNameCallBack;
            info.firstNameCallBack = null;
            if (null != callBack)
            {
                callBack(fbid, info.firstName);
            }
        });
    }

    public void FBInvite(string inviteMessage, SocialDelegate.BOOL_DELEGATE inviteCallBack)
    {
        FB.AppRequest(inviteMessage, (FBResult result) =>
        {
            if (null != inviteCallBack)
            {
                // Success here means only that the result carries no error text.
                inviteCallBack(string.IsNullOrEmpty(result.Error));
            }
        });
    }

    /// <summary>
    /// Posts the message to the player's feed, or as a photo post.
    /// </summary>
    public void FBSharePhoto(bool isFeed, string message, SocialDelegate.BOOL_DELEGATE shareCallBack)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("message", message);

        // The message goes in the POST form. isFeed picks the endpoint: true posts to the feed,
        // false to photos.
        FB.API(isFeed ? "/me/feed" : "/me/photos", HttpMethod.POST, (FBResult result) =>
        {
            if (null != shareCallBack)
            {
                shareCallBack(string.IsNullOrEmpty(result.Error));
            }
        }, form);
    }

    public void GPSharePhoto(string message)
    {
        // No callback is given, so the caller never learns whether the update succeeded.
        SoomlaProfile.UpdateStatus(Provider.GOOGLE, message);
    }

    private void OnSelfName(FBResult result)
    {
        Dictionary<string, object> answer = ParseAnswer(result);
        if (null != answer && answer.ContainsKey("first_name"))
        {
            // When the request fails or has no first_name, the previous name is left in place.
            SocialNetworkManager.mFBSelfName = answer["first_name"].ToString();
        }
    }

    private IEnumerator OnSelfPicture(string szFBID, Texture2D hPicture)
    {
        // The single yield only gives the method the coroutine shape that FBLoadPicture's callback
        // needs.
        SocialNetworkManager.mFBSelfPicture = hPicture;
        yield return null;
    }

    private FBFriendInfo GetInfo(string szFBID)
    {
        // Any ID asked about gets an empty entry, so lookups alone grow the cache.
        if (!FBFriendInfo.ContainsKey(szFBID))
        {
            FBFriendInfo.Add(szFBID, new FBFriendInfo());
        }
        return FBFriendInfo[szFBID];
    }

    private static Dictionary<string, object> ParseAnswer(FBResult result)
    {
        // The result is null when Error is set or the reply is empty. It is also null when the
        // JSON top level is not an object, because the "as" cast fails.
        if (!string.IsNullOrEmpty(result.Error) || string.IsNullOrEmpty(result.Text))
        {
            return null;
        }
        return MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
    }
}
