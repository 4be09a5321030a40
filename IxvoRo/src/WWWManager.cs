/*
 * A static front for the game's web calls. Each public method hands its arguments, as given or
 * with null strings turned into empty ones, to one shared WWWController component and returns
 * nothing, so any outcome reaches the caller only through the handler it passed. That component
 * sits on a GameObject built during type initialization. Start keeps that object alive across
 * scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Xml.Serialization;

using Newtonsoft.Json;

using WelnoVioLib;

internal static class WWWManager
{
    public const int GAME_ID = 2;

    /// <summary>
    /// Built by the static initializer, so the GameObject exists before any method here uses it;
    /// the field is never reassigned, and every call below goes through this one component.
    /// </summary>
    private static WWWController wwwcontrollerHelper = new GameObject("WWWManager").AddComponent<WWWController>();

    public enum MSG_NATURE { ALL = -1, SYSTEM = 0, PLAYER = 1, OTHERS = 2 };




    #region Public Methods

    /// <summary>
    /// Without DontDestroyOnLoad, Unity destroys this GameObject at the next scene load and the
    /// static field would then refer to a destroyed component, so call this once before any scene
    /// change.
    /// </summary>
    public static void Start()
    {
        GameObject.DontDestroyOnLoad(wwwcontrollerHelper);
    }

    #endregion

    #region Get Leader Board

    public static void GetFriendLeaderBoard(string szLeaderBoardID, string szPlayerID, List<string> friends, WWWControllerDelegate.GET_LEADER_BOARD handler)
    {
        wwwcontrollerHelper.DoGetFriendLeadingBoard(szLeaderBoardID, szPlayerID, friends, handler);
    }

    public static void GetLeaderBoard(string szLeaderBoardID, string szPlayerID, int iStart, int iNumOfRows, bool bIsDescOrder, WWWControllerDelegate.GET_LEADER_BOARD handler)
    {
        // iStart, iNumOfRows and bIsDescOrder are forwarded with no range check here.
        wwwcontrollerHelper.DoGetLeadingBoard(szLeaderBoardID, szPlayerID, iStart, iNumOfRows, bIsDescOrder, handler);
    }

    #endregion

    #region Player Account Management
    public static void RegisterAnonymousPlayer(string UDID, WWWControllerDelegate.PLAYER_RESULT handler)
    {
        wwwcontrollerHelper.DoRegisterAnonymous(UDID, handler);
    }

    public static void PlayerLogin(string UDID, WWWControllerDelegate.PLAYER_RESULT handler)
    {
        wwwcontrollerHelper.DoLoginSimple(UDID, handler);
    }

    #endregion

    #region Leader Board

    public static void PostResult(string szLeaderBoardID, string szPlayerID, string szResult, WWWControllerDelegate.WWW_RESULT handler)
    {
        wwwcontrollerHelper.DoPostResult(szLeaderBoardID, szPlayerID, szResult, handler);

    }

    #endregion

    #region Account Binding

    public static void UpdatePlayer(string PlayerID, string BToken, string FBID, string GPID, WWWControllerDelegate.WWW_RESULT handler)
    {
        //This is a special parameter in which the default value to be passed must be empty string
        if (FBID == null) FBID = string.Empty;
        if (GPID == null) GPID = string.Empty;
        wwwcontrollerHelper.DoUpdateAccount(PlayerID, BToken, FBID, GPID, handler);
    }

    /// <summary>
    /// PlayerID and BToken are the only strings not replaced, so either may still reach the
    /// controller as null.
    /// </summary>
    public static void UpdateAccountInfo(string PlayerID, string loginName, string firstName, string lastName, string email, string tel, string BToken, string FBID, string GPID, WWWControllerDelegate.WWW_RESULT handler)
    {
        //This is a special parameter in which the default value to be passed must be empty string
        if (loginName == null) loginName = string.Empty;
        if (firstName == null) firstName = string.Empty;
        if (lastName == null) lastName = string.Empty;
        if (email == null) email = string.Empty;
        if (tel == null) tel = string.Empty;
        if (FBID == null) FBID = string.Empty;
        if (GPID == null) GPID = string.Empty;
        wwwcontrollerHelper.DoUpdateAccountInfo(PlayerID, loginName, firstName, lastName, email, tel, BToken, FBID, GPID, handler);
    }
    #endregion

    #region Messages

    public static void GetMessages(MSG_NATURE eNature, string PlayerID, DateTime dtEffective, DateTime dtExpiredDate, int iStart, int iNumOfRows, WWWControllerDelegate.MSG_RESULT handler)
    {
        // GetHashCode on an int-based enum returns its numeric value, so ALL sends -1 and PLAYER
        // sends 1.
        wwwcontrollerHelper.DoGetMessages(eNature.GetHashCode(), PlayerID, dtEffective, dtExpiredDate, iStart, iNumOfRows, handler);
    }

    public static void GetMessagesWithFB(MSG_NATURE eNature, string PlayerID, DateTime dtEffective, DateTime dtExpiredDate, int iStart, int iNumOfRows, string FBID, string GPID, WWWControllerDelegate.MSG_RESULT handler)
    {
        // Same conversion as GetMessages; null FBID or GPID is forwarded as null here, unlike in
        // UpdatePlayer.
        wwwcontrollerHelper.DoGetMessagesWithFB(eNature.GetHashCode(), PlayerID, dtEffective, dtExpiredDate, iStart, iNumOfRows, FBID, GPID, handler);
    }



    /// <summary>
    /// Nature arrives as a raw int rather than MSG_NATURE, so any value, not only the four enum
    /// values, is passed on.
    /// </summary>
    public static void PostMessageContent(string szMsgID, int iNature, string szPlayerID, string szName, string szDesc, DateTime dfEffective, DateTime dtExpiryDate, string szConstraint, Dictionary<string,int> listContent, WWWControllerDelegate.WWW_RESULT handler)
    {
        wwwcontrollerHelper.DoPostMessageContent(szMsgID, iNature, szPlayerID, szName, szDesc, dfEffective, dtExpiryDate, szConstraint,listContent, handler);
    }

    #endregion


    #region Message Activity


    /// <summary>
    /// The current date and time comes as a preformatted string, unlike the DateTime arguments of
    /// the message methods.
    /// </summary>
    public static void RequestLuckyDraw(string PlayerID, string szLuckyDrawID, string szCurrentDT, WWWControllerDelegate.GET_LUCKYDRAW_RESULT handler)
    {
        wwwcontrollerHelper.DoRequestLuckyDraw(PlayerID, szLuckyDrawID, szCurrentDT, handler);
    }

    #endregion


    #region Lucky Draw
    public static void ConvertGamePoints(string PlayerID, string GamePoints, string szBusinessToken, string szFacebook, string szGoogle, WWWControllerDelegate.WWW_RESULT handler)
    {
        // Only the two social IDs get empty-string defaults; PlayerID, GamePoints and
        // szBusinessToken pass through as given.
        if (szFacebook == null) szFacebook = string.Empty;
        if (szGoogle == null) szGoogle = string.Empty;

        wwwcontrollerHelper.DoConvertGamePoints(PlayerID, GamePoints, szBusinessToken, szFacebook, szGoogle, handler);
    }
    #endregion

    #region Player Game Data
    /// <summary>
    /// GamePoints is an int here but a string in ConvertGamePoints.
    /// </summary>
    public static void PostPlayerGameData(string PlayerID, int GamePoints, string szPlayerGameData, WWWControllerDelegate.WWW_RESULT handler)
    {
        wwwcontrollerHelper.DoPostPlayerGameData(PlayerID, GamePoints, szPlayerGameData, handler);
    }
    /// <summary>
    /// Takes no player ID; the handler receives the data as one string.
    /// </summary>
    public static void GetPlayerGameData(WWWControllerDelegate.STREAMDATA_RESULT handler)
    {
        wwwcontrollerHelper.DoGetPlayerGameData(handler);
    }
    #endregion

    public static void RandomGetPlayer(WWWControllerDelegate.PLAYER_RESULT handler)
    {
        wwwcontrollerHelper.DoRandomGetPlayer(handler);
    }

    #region In Game Loading & Dialogue

    /// <summary>
    /// True starts the loading bar and false ends it; this method keeps no state and forwards each
    /// call as it comes.
    /// </summary>
    public static void ToggleLoadingIndicator(bool bVisible)
    {
        if (bVisible)
            wwwcontrollerHelper.StartLoadingBar();

        else
            wwwcontrollerHelper.EndLoadingBar();
    }

    /// <summary>
    /// szMessage is used only when bVisible is true; hiding ignores it.
    /// </summary>
    public static void ToggleShowDialogue(bool bVisible, string szMessage)
    {
        if (bVisible)
            wwwcontrollerHelper.ShowDialogue(szMessage);

        else
            wwwcontrollerHelper.HideDialogue();
    }
    #endregion

    
}
