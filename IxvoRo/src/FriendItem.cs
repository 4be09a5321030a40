/*
 * Fills one friend row. Setting ThisID shows the friend's first name, taken from the shared cache
 * that GetFriendInfo returns or fetched through SocialNetworkManager. Only after the name is known
 * does it load the picture the same way, and fetched pictures are stored back into the cache so
 * later rows for the same ID reuse them.
 */
using UnityEngine;
using System.Collections.Generic;
using IxvoRo.Platform_All;
using Facebook;
using System.Collections;

public class FriendItem : MonoBehaviour 
{
    [Header("Labels")]
    public UILabel Name;
    public UILabel Score;
    public UILabel Number;
	
	[Header("Picture")]
	public UITexture Picture;
	
    [Header("Grid")]
	public Transform FriendGrid;

	private string fbid = string.Empty;
	private string score = string.Empty;
    private string number = string.Empty;

    public string ThisScore
    {
        get { return score; }
        // The score is shown with a PT suffix, so 100 becomes "100 PT".
        set { score = value; Score.text = score+" PT"; }
    }

    public Transform ThisGrid
    {
        get { return FriendGrid; }
        set{ FriendGrid = value; }
    }

    public string ThisNumber
    {
        get { return number; }
        set { number = value; Number.text = "NO. "+number; }
    }

	public string ThisID
	{
		get{return fbid;}
		// A missing cache entry or an empty first name both trigger a fetch. getNameCallBack then
		// continues with UpdatePicture, so if the fetch never answers, no picture is requested
		// either.
		set
        {
            fbid = value;
			Dictionary<string,FBFriendInfo>friendInfos = SocialNetworkManager.GetFriendInfo();
			if(!friendInfos.ContainsKey(fbid)||friendInfos[fbid].firstName.Length <= 0)
			{
                Debug.Log("FriendItem::ThisID()--load first name"+fbid);
				SocialNetworkManager.FBFirstName(fbid, getNameCallBack);
			}
			else
			{
                Debug.Log("FriendItem::ThisID()--display first name"+fbid);
				Name.text = friendInfos[fbid].firstName;
				UpdatePicture();
			}
		}
	}
	
	/// <summary>
	/// The fbid parameter, not the field, selects the cache entry. A null texture leaves the row
	/// unchanged, and an already cached picture is not replaced.
	/// </summary>
	public IEnumerator loadPictureCallBack(string fbid, Texture2D texture)
	{
		Dictionary<string,FBFriendInfo>friendInfos =SocialNetworkManager.GetFriendInfo();
        
        Debug.Log("FriendItem::loadPictureCallBack()");
		if(texture != null)
		{
			Picture.transform.localScale = new Vector3(1, 1, 1);
            Picture.mainTexture = texture;
            Debug.Log ("FriendItem::loadPictureCallBack() texture not null");
            if(friendInfos[fbid].picture ==null)
            {
                friendInfos[fbid].picture = texture;
            }
		}
		
        yield return new WaitForEndOfFrame();
	}
   
	private void UpdatePicture()
	{
		Dictionary<string,FBFriendInfo>friendInfos = SocialNetworkManager.GetFriendInfo();
		if(!friendInfos.ContainsKey(fbid)||friendInfos[fbid].picture == null)
		{
            Debug.Log("FriendItem::ThisID()--load pictures");
			SocialNetworkManager.FBLoadPicture(fbid,loadPictureCallBack);
		}
		else
		{
            Debug.Log ("FriendItem::ThisID()--display pictures");
			Picture.mainTexture = friendInfos[fbid].picture;
		}
	}
	
	public void getNameCallBack(string id, string name)
	{
        Debug.Log("FriendItem::getNameCallBack()"+id+name);
        Name.text = name;
		UpdatePicture();
	}
}
