/*
 * Builds the friends leaderboard panel. Start asks SocialNetworkManager for the Facebook friend
 * list, and a non-empty list leads to a leaderboard request. The reply is filtered to friends plus
 * the current user and turned into one FriendItem per entry under FriendsGrid. An empty friend
 * list or an empty leaderboard shows the invite message and button instead. FList and RankList
 * carry data between these callbacks, so friendListCallBack must run before
 * getLeaderBoardCallBack.
 */
using UnityEngine;
using System.Collections.Generic;
using WelnoVioLib;
using IxvoRo.Platform_All;
using System.Collections;
using Facebook;

public class FriendScrollView : MonoBehaviour 
{
	[Header("Labels")]
	public UILabel NoFriendsMsg;
    public UILabel LBInvite;
    public UILabel LBFriendsTitle;
  
	[Header("Transform")]
	public Transform FriendsGrid;
    public Transform BtnInvite;

    private Dictionary<string,string> test = new Dictionary<string, string>();
    private List<string> FList = new List<string>();
    private Dictionary<string,string> RankList = new Dictionary<string, string>(); 

    /// <summary>
    /// BtnInvite must already carry a UIEventListener component. The single entry added to test
    /// feeds only TestForItems.
    /// </summary>
    private void Start()
    {
        NoFriendsMsg.text = Localization.Get("Social_NoFriend");
        LBInvite.text = Localization.Get("Social_InviteFriend");
        LBFriendsTitle.text = Localization.Get("Social_FriendTitle");
        BtnInvite.GetComponent<UIEventListener>().onClick = InviteFriends;
        test.Add("100000000000001","100");
		
        SocialNetworkManager.FriendList(friendListCallBack);
    }
    
    void InviteFriends(GameObject go)
    {
        SocialNetworkManager.InviteFriend(Localization.Get("ShareMessage"),InviteCallBack);
    }
    
    private void friendListCallBack(List<string> friendList)
    {
        // With no friends, the leaderboard request is skipped entirely.
        if(friendList.Count <= 0)
        {
            DisplayInvite();
        }
        else
        {
            FList = friendList;
            for(int i = 0;i<friendList.Count;i++)
            {
                Debug.Log("FriendScrollView::friendListCallBack()"+friendList[i]);
            }
            // The reply is handled by getLeaderBoardCallBack, which filters it against the FList
            // stored just above.
            WWWManager.GetLeaderBoard("23",GameInstance.Instance.Player.ID,0,100,true,getLeaderBoardCallBack);
        }
        
    }

    private void DisplayInvite()
    {
        NoFriendsMsg.gameObject.SetActive(true);
        LBInvite.gameObject.SetActive(true);
        BtnInvite.gameObject.SetActive(true);
    }

    public IEnumerator getLeaderBoardCallBack(CLeaderBoardResult leaderBoard)
    {
        GMDebug.Log("FriendScrollView::getLeaderBoardCallBack()");
        // RankList is cleared so each reply rebuilds the ranking from scratch.
        RankList.Clear();
        if(leaderBoard.PL.Count <= 0)
        {
            DisplayInvite();
        }
        else
        {
            GMDebug.Log("FriendScrollView::getLeaderBoardCallBack()--PL count"+leaderBoard.PL.Count);
            for(int i = 0; i < leaderBoard.PL.Count;i++)
            {
                // Keeps entries whose FBID is in the friend list or belongs to the logged-in user,
                // so the player appears among the friends. A repeated FBID keeps its first score,
                // taken from REST.
                if (FList.Contains(leaderBoard.PL[i].FBID) || leaderBoard.PL[i].FBID.Equals(FB.UserId))
                {
                    if (!RankList.ContainsKey(leaderBoard.PL[i].FBID))
                    {
                        RankList.Add(leaderBoard.PL[i].FBID, leaderBoard.PL[i].REST);
                        GMDebug.Log("FriendScrollView::getLeaderBoardCallBack()" + leaderBoard.PL[i].FBID);
                    }
                }
            }
            DisplayRankList();
        }
        
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Rank numbers come from each key's position in RankList's key enumeration, starting at 1, so
    /// the second key gets "NO. 2". Each new row is reparented to FriendsGrid with scale 1 and zero
    /// position. repositionNow then lets UIGrid lay out the rows.
    /// </summary>
    public void DisplayRankList()
    {
        GameObject go = null;
        if(RankList.Count>0)
        {
            List<string> keyList = new List<string>();
            foreach (string key in RankList.Keys)
            {
                keyList.Add(key);
            }


            for (int i = 0; i < keyList.Count; i++)
            {
                go = Instantiate(Resources.Load("Prefabs/NewUI/LeaderBoard/friendItem")) as GameObject;
                if (go != null)
                {
                    go.transform.parent = FriendsGrid.transform;
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.transform.localPosition = new Vector3(0, 0, 0);
                    go.SetActive(true);
                    string key = keyList[i];
                    FriendItem friendItem = go.GetComponent<FriendItem>();
                    // Setting ThisID starts the row's name and picture lookup.
                    friendItem.ThisID = key;
                    friendItem.ThisNumber = (i + 1).ToString();
                    friendItem.ThisScore = RankList[key];
                    friendItem.ThisGrid = FriendsGrid;
                }
            }

            FriendsGrid.GetComponent<UIGrid>().repositionNow = true;
        }

    }

    private void InviteCallBack(bool result)
    {
       
    }
    
    /// <summary>
    /// Numbers the rows downward from test.Count, so the single test entry reads NO. 1.
    /// </summary>
    private void TestForItems()
    {
        GameObject go;
        int i = test.Count;
        foreach(string key in test.Keys )
        {
            GMDebug.Log("FriendScrollView::TestForItems"+i);
            go = Instantiate(Resources.Load("Prefabs/NewUI/LeaderBoard/friendItem")) as GameObject;
            if (go != null)
            {
                GMDebug.Log("FriendScrollView::TestForItems frienditem != null" + key);
                go.transform.parent = FriendsGrid.transform;
                go.transform.localScale = new Vector3(1, 1, 1);
                FriendItem friendItem = go.GetComponent<FriendItem>();
                friendItem.ThisID = key;
                friendItem.ThisNumber = i.ToString();
                friendItem.ThisScore = test[key];
                friendItem.ThisGrid = FriendsGrid;
                i--;
            }
        }
	}

    /// <summary>
    /// Adds three rows numbered 1 to 3 with no ID or score, so no name or picture lookup starts.
    /// repositionNow is set after each row.
    /// </summary>
    private void TestOnEditor()
    {

        for (int i = 0 ;i<3;i++)
        {
            GMDebug.Log("FriendScrollView::TestForItems" + i);
            GameObject go = NGUITools.AddChild(FriendsGrid.gameObject, Resources.Load<GameObject>("Prefabs/NewUI/LeaderBoard/friendItem"));
            if (go != null)
            {
                GMDebug.Log("FriendScrollView::TestForItems frienditem != null");
                go.transform.parent = FriendsGrid.transform;
                go.transform.localScale = new Vector3(1, 1, 1);
                FriendItem friendItem = go.GetComponent<FriendItem>();
                friendItem.ThisNumber = (i+1).ToString();
                friendItem.ThisGrid = FriendsGrid;
            }

            FriendsGrid.GetComponent<UIGrid>().repositionNow = true;
        }
    }
}
