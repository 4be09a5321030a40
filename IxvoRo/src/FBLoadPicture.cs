/*
 * Downloads Facebook profile pictures through three waiting lists, each running one request at a
 * time, so up to three downloads overlap. LoadIcon adds a request to the list GetShortestList
 * picks and starts it only if that list was idle. Each finished or timed-out request removes
 * itself and starts the next entry of its own list.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using IxvoRo.Platform_All;
using Facebook;

public class FBLoadPicture : MonoBehaviour
{
	public  List<IconPicture> WaitForLoad_1 = new List<IconPicture>(); 
	public  List<IconPicture> WaitForLoad_2 = new List<IconPicture>();
	public  List<IconPicture> WaitForLoad_3 = new List<IconPicture>();
	
	public class IconPicture
	{
		public string FBID;
		public SocialDelegate.FB_PICTURE IconCallBack;
	}
	
	public void LoadIcon(string FBID, SocialDelegate.FB_PICTURE LoadIconCallback)
	{
		GMDebug.Log("FBLoadPicture::LoadIcon()--Called" + FBID);
		
            IconPicture tmp = new IconPicture();
            tmp.FBID = FBID;
            tmp.IconCallBack = LoadIconCallback;
		
		List<IconPicture> Current_WaitForLoad = GetShortestList();
        Current_WaitForLoad.Add(tmp);
		
		// A count of 1 means no download was running for this list; otherwise the running chain
		// reaches the new entry later.
		if(Current_WaitForLoad.Count == 1)
		{
			LoadIconThread(Current_WaitForLoad);
		}
	}
	
	public void LoadIconThread(List<IconPicture> currentList)
	{
			GMDebug.Log("FBLoadPicture::LoadIconThread()--Called");
		for (int i = 0; i < currentList.Count;i++)
		{
			if (currentList[i] != null)
			{
				StartCoroutine(LoadIconFromURL(currentList[i],currentList));
				break;
			}
		}
	}
	
	/// <summary>
	/// Ties go to WaitForLoad_1 over WaitForLoad_2, and then to WaitForLoad_3. With counts 0,0,0
	/// list 3 is chosen, and with counts 1,0,1 list 2 is.
	/// </summary>
	List<IconPicture> GetShortestList()
	{
		List<IconPicture> Current_WaitForLoad = null;
		if(WaitForLoad_1.Count <= WaitForLoad_2.Count)
		{
			Current_WaitForLoad = WaitForLoad_1;
		}
		else
		{
			Current_WaitForLoad = WaitForLoad_2;
		}
		if(Current_WaitForLoad.Count >= WaitForLoad_3.Count)
		{
			Current_WaitForLoad = WaitForLoad_3;
		}
		
		return Current_WaitForLoad;
	}
	
	public IEnumerator LoadIconFromURL(IconPicture current,List<IconPicture> currentList)
	{
			GMDebug.Log("FBLoadPicture::LoadIconFromURL()--Called" + current.FBID);
		int timer = 10;
        WWW url = new WWW (@"https://graph.facebook.com/"+ current.FBID +"/picture?type=large&redirect=true&width=140&height=140");
		
		// Polls once per second for up to 10 seconds. On a timeout the callback is never called,
		// but the entry is still removed and the list moves on to its next entry.
		while(timer > 0)
		{
		    if(url.isDone)
				{
				yield return url;
				timer = 0;
				if(current.IconCallBack != null)
				{
					StartCoroutine(current.IconCallBack(current.FBID,url.texture));
				}
			}
			else
			{
				timer--;
				yield return new WaitForSeconds(1);
			}
		}
		
		if(currentList.Contains(current))
		{
		    currentList.Remove(current);
		}
		
		if(currentList.Count != 0)
		{
			LoadIconThread(currentList);
		}
	
	    yield return true;
	}
}
