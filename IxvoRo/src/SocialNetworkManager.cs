/*
 * Static entry point for Facebook, Google Play and Soomla social features, handing the actual work
 * to a SocialController and an FBLoadPicture on one shared GameObject. Each Facebook action checks
 * that FB is initialised and logged in. When not logged in, it stores its arguments in static
 * fields and logs in, and an On...Login handler replays the action on success. Start initialises
 * the SDKs and auto-logs in from the IDs saved in the player profile, and ShareResult chooses
 * Facebook, Google or a login panel by those same IDs.
 */
using UnityEngine;
using System.Collections.Generic;
using IxvoRo.Platform_All;
using System;
using WelnoVioLib;
using Soomla.Profile;
using Soomla;
using Facebook;

public class SocialNetworkManager
{
    /// <summary>
    /// These static initialisers run in order before the class is first used. The first creates the
    /// SocialNetwork GameObject, which the next two find by name to add their components.
    /// </summary>
    private static SocialController socialControllerHelper = new GameObject("SocialNetwork").AddComponent<SocialController>();
    private static FBLoadPicture facebookPictureLoader = GameObject.Find("SocialNetwork").AddComponent<FBLoadPicture>();
    private static NotificationMessage notificationMessage = GameObject.Find("SocialNetwork").AddComponent<NotificationMessage>();

    /// <summary>
    /// Each pending-action field holds one request. A second call while a login is still pending
    /// replaces the first, and a failed login leaves the stored callback uncalled.
    /// </summary>
    private static SocialDelegate.FRIEND_LIST mFriendListCallBack = null;
    private static SocialDelegate.BOOL_DELEGATE mShareCallBack = null;
    private static SocialDelegate.BOOL_DELEGATE mInviteCallBack = null;
    private static bool mIsFeed = false;
    private static string mMessage = string.Empty;
    private static string mInviteMessage = string.Empty;
    public static string mFBSelfName = string.Empty;
    public static Texture2D mFBSelfPicture = null;

    private static GameObject chooseLoginPanel = null;

    private static bool isSoomlaInit = false;

    public static void Start()
    {
		// The flag keeps Soomla from being initialised twice when Start is called again.
		if(!isSoomlaInit)
		{
			SoomlaProfile.Initialize();
			isSoomlaInit = true;
		}

		if(!FB.IsInitialized)
		{
			FB.Init(OnStartInit,null,null);
		}
		
        // DontDestroyOnLoad on a component keeps its whole GameObject, so the NotificationMessage
        // on the same object also survives scene loads.
        UnityEngine.Object.DontDestroyOnLoad(socialControllerHelper);
        UnityEngine.Object.DontDestroyOnLoad(facebookPictureLoader);

        // Auto login only happens for a player with a non-empty nickname, and a saved Facebook ID
        // takes priority over a Google ID.
        if (GameInstance.Instance.Player.NickName != null && !GameInstance.Instance.Player.NickName.Equals(string.Empty))
        {
            if (!GameInstance.Instance.Player.FacebookID.Equals(string.Empty))
            {
                socialControllerHelper.Login(true, false, false, AutoLoginCallBack, true, true, true);
            }
            else if (!GameInstance.Instance.Player.GoogleID.Equals(string.Empty))
            {
                LoginWithGooglePlus(OnLoginGooglePlusCallBack);
            }
        }

    }

    public static void Login(bool loadSelfName, bool loadSelfPicture, bool loadFriend, SocialDelegate.BOOL_DELEGATE loginCallBack)
    {

        socialControllerHelper.Login(true, false, false, loginCallBack, loadSelfName, loadSelfPicture, loadFriend);

    }

    /// <summary>
    /// On failure only a log line is written, so loginCallBack is only ever called with true.
    /// </summary>
    public static void LoginWithGooglePlus(SocialDelegate.BOOL_DELEGATE loginCallBack)
    {
        // Set to true for verbose debugging output.
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();

        //login
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                GMDebug.Log("Social __ Login with Google Play or Game Center Successful!");
                loginCallBack(true);
            }
            else
            {
                GMDebug.Log("Social __ Login with Google Play or Game Center Failed!");
            }
        });
    }


    //------------ FB SDK CALL BACK
    public static void FriendList(SocialDelegate.FRIEND_LIST friendListCallBack)
    {
        if (FB.IsInitialized)
        {
            if (FB.IsLoggedIn)
            {
                socialControllerHelper.FBFriendList(friendListCallBack);
            }
            else
            {
                mFriendListCallBack = friendListCallBack;
                socialControllerHelper.Login(true, false, false, OnFriendListLogin, false, false, false);
            }
        }
        else
        {
            // Without an initialised SDK the callback still fires, with an empty list, so callers
            // such as FriendScrollView can show their invite UI.
            List<string> friendList = new List<string>();
            friendListCallBack(friendList);      
        }
        
    }

    public static void InviteFriend(string inviteMessage, SocialDelegate.BOOL_DELEGATE inviteCallBack)
    {
        if (FB.IsInitialized)
        {
            if (FB.IsLoggedIn)
            {
                socialControllerHelper.FBInvite(inviteMessage, inviteCallBack);
            }
            else
            {
                mInviteCallBack = inviteCallBack;
                mInviteMessage = inviteMessage;
                socialControllerHelper.Login(true, false, false, OnInviteLogin, true, true, true);
            }
        }
        else
        {
            // When the SDK is not initialised, failure is reported right away instead of trying to
            // log in.
            inviteCallBack(false);
        }
    }

    public static void ShareResult()
    {
        // A saved Facebook ID is overwritten with the current FB.UserId before sharing, while a
        // saved Google ID refreshes the nickname, ID and picture from Social.localUser. With
        // neither ID, the ChooseToLogin panel is created once, kept in chooseLoginPanel and
        // reactivated on later calls.
        if (!GameInstance.Instance.Player.FacebookID.Equals(string.Empty))
        {
            GameInstance.Instance.Player.FacebookID = FB.UserId;
            GameInstance.Instance.SavePlayerProfile();
            SharePhoto(true, Localization.Get("ShareMessage") + "\n\n" + Localization.Get("GooglePlayStoreName") + GameInstance.Instance.CarrotRushAndroidMarket + "\n\n" + Localization.Get("AppleAppStoreName") + "https://itunes.apple.com/us/app/pet-maniac-carrot-rush/idYOUR_APP_STORE_ID?mt=8", OnFacebookShare);
        }
        else if (!GameInstance.Instance.Player.GoogleID.Equals(string.Empty))
        {
            GameInstance.Instance.Player.NickName = Social.localUser.userName;
            GameInstance.Instance.Player.GoogleID = Social.localUser.id;
            mFBSelfPicture = Social.localUser.image;
            GameInstance.Instance.SavePlayerProfile();
            SoomlaProfile.Login(Provider.GOOGLE);
            SharePhotoToGP(Localization.Get("ShareMessage") + "\n\n" + Localization.Get("GooglePlayStoreName") + GameInstance.Instance.CarrotRushAndroidMarket + "\n\n" + Localization.Get("AppleAppStoreName") + "https://itunes.apple.com/us/app/pet-maniac-carrot-rush/idYOUR_APP_STORE_ID?mt=8");
        }
        else
        {
            if (chooseLoginPanel == null)
            {
                chooseLoginPanel = GameObject.Instantiate(Resources.Load("Prefabs/NewUI/ChooseToLogin")) as GameObject;
            }

            chooseLoginPanel.SetActive(true);
        }
    }

    public static void SharePhoto(bool isFeed, string message, SocialDelegate.BOOL_DELEGATE shareCallBack)
    {
        if (FB.IsLoggedIn)
        {
            socialControllerHelper.FBSharePhoto(isFeed, message, shareCallBack);
        }
        else
        {
            mShareCallBack = shareCallBack;
            mIsFeed = isFeed;
            mMessage = message;
            socialControllerHelper.Login(true, false, false, OnShareLogin, false, false, false);
        }
    }

    /// <summary>
    /// When not logged in to Google through Soomla, Login is started and GPSharePhoto is called
    /// straight after, in the same call.
    /// </summary>
    public static void SharePhotoToGP(string message)
    {
        if (SoomlaProfile.IsLoggedIn(Provider.GOOGLE))
        {
            socialControllerHelper.GPSharePhoto(message);
        }
        else
        {
            SoomlaProfile.Login(Provider.GOOGLE);
            socialControllerHelper.GPSharePhoto(message);
        }
    }

    /// <summary>
    /// Without an initialised and logged-in Facebook SDK, the request is dropped and
    /// pictureCallBack is never called.
    /// </summary>
    public static void FBLoadPicture(string fbid, SocialDelegate.FB_PICTURE pictureCallBack)
    {
        if (FB.IsInitialized)
        {
            if (FB.IsLoggedIn)
            {
                facebookPictureLoader.LoadIcon(fbid, pictureCallBack);
            }
        }
    }

    /// <summary>
    /// The same rule as FBLoadPicture applies: without a login, firstNameCallBack is never called,
    /// which also stops FriendItem from requesting the picture.
    /// </summary>
    public static void FBFirstName(string fbid, SocialDelegate.STRING_DELEGATE firstNameCallBack)
    {
        if (FB.IsInitialized)
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("SocialNetworkManager::FBFirstName()");
                socialControllerHelper.FBFirstName(fbid, firstNameCallBack);
            }
        }
    }

    /// <summary>
    /// Replays the share with the stored feed flag, message and callback; on failure nothing is
    /// called.
    /// </summary>
    public static void OnShareLogin(bool result)
    {
        if (result)
        {
            socialControllerHelper.FBSharePhoto(mIsFeed, mMessage, mShareCallBack);
        }
    }

    public static void OnFriendListLogin(bool result)
    {
        if (result)
        {
            socialControllerHelper.FBFriendList(mFriendListCallBack);
        }
    }

    public static void OnInviteLogin(bool result)
    {
        if (result)
        {
            socialControllerHelper.FBInvite(mInviteMessage, mInviteCallBack);
        }

    }

    /// <summary>
    /// FriendItem reads names and stores pictures through this dictionary, so it acts as the shared
    /// friend cache.
    /// </summary>
    public static Dictionary<string, FBFriendInfo> GetFriendInfo()
    {
        return socialControllerHelper.FBFriendInfo;
    }

    static void AutoLoginCallBack(bool result)
    {
        if (result)
        {
            GMDebug.Log("SocialNetworkManager::Autologinfacebook successful");
        }
    }

    static void OnStartInit()
    {
        if (FB.IsInitialized)
        {
            GMDebug.Log("SocialNetworkManager::OnStartInit()");
        }
    }

    /// <summary>
    /// Ignores result. In this code it is reached only after a successful Google Play login, and it
    /// copies the user's name, ID and image into the profile before saving.
    /// </summary>
    static void OnLoginGooglePlusCallBack(bool result)
    {
        GameInstance.Instance.Player.NickName = Social.localUser.userName;
        GameInstance.Instance.Player.GoogleID = Social.localUser.id;
        mFBSelfPicture = Social.localUser.image;
        GameInstance.Instance.SavePlayerProfile();
    }

    private static void OnFacebookShare(bool result)
    {

    }
}
